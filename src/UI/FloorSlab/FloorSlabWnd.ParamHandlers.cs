/*
 * Event handlers for the floor slab editing window, which keep the canvas drawing in step with
 * user input. Mouse-down hit testing (SelectHole) toggles hole selection and records the drag
 * state: _UIElemMovingStartPt, _holeIsMoving and _movingHolePath. The mouse-move handler reads
 * that state to move a hole or built-in fitting by deleting it and recreating it at the new spot,
 * and mouse-up clears the drag flags. The parameter text boxes and check boxes re-read a value and
 * trigger a redraw through CreateView only when that value has changed. Changes that affect rebar
 * first clear the cached rebar geometry and position lists, so that CreateView rebuilds them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using log4net;
using Microsoft.Win32;
using PCBIM.Enum;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.JsonData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Point = System.Windows.Point;
using ControlType = PCBIM.Enum.WpfEnum.ControlType;

namespace PCBIM.UI.FloorSlab
{
    public partial class FloorSlabWnd : altelor.pcbim.frmBase, IWnd
    {

        #region 孔洞相关
        /// <summary>
        /// 选择孔洞
        /// </summary>
        /// <param name="e"></param>
        private void SelectHole(MouseButtonEventArgs e)
        {
            // Only a press of the left button does anything. Other buttons leave the selection and
            // the drag state as they are.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Set when any hole of any kind lies under the mouse. The blank-click branch at
                // the end runs only when this stays false.
                bool isExitSelectHole = false;
                #region 矩形孔
                // Scans the rectangular holes in order. Each hole passed over before the one under
                // the mouse is deselected and its side panel controls cleared. Holes after the hit
                // one are never reached because of the break, so they keep their state. When no
                // hole is hit, every rectangular hole ends up transparent.
                foreach (RectangleHoleComponent rectHole in _rectHoles)
                {
                    Path rectHolePath = rectHole.HolePath;
                    // IsMouseOver is WPF's own hit-test state, so the test depends on where the
                    // cursor is when this runs, not on the event's position.
                    if (rectHole.HolePath.IsMouseOver)
                    {
                        //单击矩形孔洞
                        isExitSelectHole = true;
                        //矩形孔洞为选中状态
                        if (rectHolePath.Fill == Brushes.Transparent || rectHolePath.Fill == null)
                        {
                            // Selection is stored only in the path's Fill. Transparent or null
                            // means unselected, and any other fill counts as selected. Clicking a
                            // hole therefore flips its state, and clicking an already selected
                            // hole deselects it.
                            rectHolePath.Fill = (Brush)_selectedBrush;
                            _selectedRectHole = rectHole;
                            //生成孔洞名称控件项
                            CreateRightViewControl(ControlType.RectangleHole, rectHole.HolePath);
                        }
                        else//矩形孔洞为未选中状态
                        {
                            rectHolePath.Fill = Brushes.Transparent;
                            _selectedRectHole = null;
                            //清除孔洞名称控件项
                            ClearRightViewControl(ControlType.RectangleHole);
                        }
                        // The drag state is recorded whether the click selected or deselected the
                        // hole. A hole can therefore still be dragged on the click that deselects
                        // it. The mouse-move handler uses these three fields.
                        _UIElemMovingStartPt = e.GetPosition(_canvas);
                        _holeIsMoving = true;
                        _movingHolePath = rectHolePath;
                        // Stops at the first hit, so overlapping rectangular holes give the click
                        // to the one earliest in _rectHoles.
                        break;
                    }

                    // Reached only for rectangular holes not under the mouse. The name controls
                    // are cleared once for each such hole.
                    ClearRightViewControl(ControlType.RectangleHole);
                    rectHolePath.Fill = Brushes.Transparent;
                    _selectedRectHole = null;
                }
                #endregion

                #region 圆形孔
                // Runs even when a rectangular hole was hit. Clicking a rectangle therefore also
                // deselects every circular hole not under the mouse.
                foreach (CircleHoleComponent cirHole in _cirHoles)
                {
                    Path cirHolePath = cirHole.HolePath;
                    if (cirHole.HolePath.IsMouseOver)
                    {
                        //单击圆形孔洞
                        isExitSelectHole = true;
                        //圆形孔洞为选中状态
                        if (cirHolePath.Fill == Brushes.Transparent || cirHolePath.Fill == null)
                        {
                            cirHolePath.Fill = (Brush)_selectedBrush;
                            _selectedCirHole = cirHole;
                            //生成孔洞名称控件项
                            CreateRightViewControl(ControlType.CircleHole, _selectedCirHole.HolePath);
                        }
                        else//圆形孔洞为未选中状态
                        {
                            cirHolePath.Fill = Brushes.Transparent;
                            _selectedCirHole = null;
                            //清除孔洞名称控件项
                            ClearRightViewControl(ControlType.CircleHole);
                        }
                        // If a rectangle and a circle are both under the mouse, this overwrites
                        // the rectangle's drag target, so the circle is the one that moves.
                        _UIElemMovingStartPt = e.GetPosition(_canvas);
                        _holeIsMoving = true;
                        _movingHolePath = cirHolePath;
                        break;
                    }
                    ClearRightViewControl(ControlType.CircleHole);
                    cirHolePath.Fill = Brushes.Transparent;
                    _selectedCirHole = null;
                }
                #endregion

                #region 三角形孔
                // Triangular holes only toggle their fill. They create no side panel controls and
                // set no drag fields, so they cannot be moved by dragging here.
                foreach (TriangleHoleComponent triHole in _triangleHoles)
                {
                    Path triHolePath = triHole.HolePath;
                    if (triHole.HolePath.IsMouseOver)
                    {
                        //单击三角形孔洞
                        isExitSelectHole = true;
                        //三角形孔洞为选中状态
                        if (triHolePath.Fill == Brushes.Transparent || triHolePath.Fill == null)
                        {
                            triHolePath.Fill = (Brush)_selectedBrush;
                            _selectedTriHole = triHole;
                        }
                        else//三角形孔洞为未选中状态
                        {
                            triHolePath.Fill = Brushes.Transparent;
                            _selectedTriHole = null;
                        }
                        break;
                    }
                    triHolePath.Fill = Brushes.Transparent;
                    _selectedTriHole = null;
                }
                #endregion

                #region 单击空白位置
                // On a blank click, only the first recorded selection is reset, checked in the
                // order rectangle, circle, triangle. The drag target is dropped with it.
                if (!isExitSelectHole)
                {
                    if (_selectedRectHole != null)
                    {
                        _selectedRectHole.HolePath.Fill = Brushes.Transparent;
                        _selectedRectHole = null;
                        _movingHolePath = null;
                    }
                    else if (_selectedCirHole != null)
                    {
                        _selectedCirHole.HolePath.Fill = Brushes.Transparent;
                        _selectedCirHole = null;
                        _movingHolePath = null;
                    }
                    else if (_selectedTriHole != null)
                    {
                        _selectedTriHole.HolePath.Fill = Brushes.Transparent;
                        _selectedTriHole = null;
                        _movingHolePath = null;
                    }
                }
                #endregion

            }
        }
        #endregion

        #region 鼠标移动事件
        /// <summary>
        /// Moves the item grabbed in SelectHole, or a built-in fitting, while the left button is
        /// held. Both kinds are moved in steps by deleting and recreating them.
        /// </summary>
        private void _canvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // _holeIsMoving is set on mouse-down over a hole and cleared on mouse-up.
            if (_holeIsMoving)
            {
                _isMoving = false;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point startPt = _UIElemMovingStartPt;
                    // Moves of less than 10 units on both axes are ignored, so the hole jumps in
                    // steps. For example, with a start of (100,100), a cursor at (105,108) does
                    // nothing, while (112,100) triggers a rebuild.
                    if ((Math.Abs(startPt.X - e.GetPosition(_canvas).X) >= 10) ||
                       (Math.Abs(startPt.Y - e.GetPosition(_canvas).Y) >= 10))
                    {
                        startPt = e.GetPosition(_canvas);
                        if (_movingHolePath != null)
                        {
                            // Stays at (0,0) if the moving path belongs to neither a rectangular
                            // nor a circular hole.
                            var temp = new Point();
                            // A fresh component whose HolePath is null serves as the "no rectangle
                            // matched" marker. The circle search below runs only in that case.
                            RectangleHoleComponent selectedHole = new RectangleHoleComponent();
                            foreach (RectangleHoleComponent rectHole in _rectHoles)
                            {
                                if (rectHole.HolePath == _movingHolePath)
                                {
                                    selectedHole = rectHole;
                                    temp = rectHole.Position;
                                    break;
                                }
                            }
                            CircleHoleComponent selectedCirHole = new CircleHoleComponent();
                            if (selectedHole.HolePath == null)
                            {
                                foreach (CircleHoleComponent cirHole in _cirHoles)
                                {
                                    if (cirHole.HolePath == _movingHolePath)
                                    {
                                        selectedCirHole = cirHole;
                                        temp = cirHole.Position;
                                        break;
                                    }
                                }
                            }
                            double difX = _UIElemMovingStartPt.X - temp.X;// 记录点击文字到控件左上角的水平距离
                            double difY = _UIElemMovingStartPt.Y - temp.Y;// 记录点击文字到控件左上角的垂直距离
                            // Applies the grab offset so the hole keeps the same position relative
                            // to the cursor. For example, with Position (50,40) grabbed at
                            // (60,45), the offset is (10,5), and a cursor at (80,70) gives a new
                            // point of (70,65).
                            Point newPt = new Point(startPt.X - difX, startPt.Y - difY);// 控件的新坐标
                            // The path's Tag decides the kind of hole. A tag other than the two
                            // handled here moves nothing, but the start point is still advanced at
                            // the end.
                            string type = _movingHolePath.Tag.ToString();
                            if (type.Equals("RectangleHoleDim"))
                            {
                                // The hole is not moved in place. It is removed and a new
                                // component is created, and every reference to the old one is
                                // replaced below.
                                RemoveHole(selectedHole);
                                // Clamps the top-left corner so the whole rectangle stays inside
                                // the outline. Point 0 acts as the minimum corner, point 1 gives
                                // the maximum X and point 3 the maximum Y. For example, with an
                                // outline spanning 0 to 1000 in X and a length of 200, a new X of
                                // 900 becomes 800.
                                newPt.X = (newPt.X <= _topViewOutlinePts[0].X) ? _topViewOutlinePts[0].X : newPt.X;
                                newPt.X = (newPt.X >= _topViewOutlinePts[1].X - selectedHole.Length)
                                    ? _topViewOutlinePts[1].X - selectedHole.Length
                                    : newPt.X;
                                newPt.Y = (newPt.Y <= _topViewOutlinePts[0].Y) ? _topViewOutlinePts[0].Y : newPt.Y;
                                newPt.Y = (newPt.Y >= _topViewOutlinePts[3].Y - selectedHole.Width)
                                    ? _topViewOutlinePts[3].Y - selectedHole.Width
                                    : newPt.Y;
                                // The corner diagonally opposite, found by adding the hole's
                                // length and width.
                                Point endPt = new Point(newPt.X + selectedHole.Length, newPt.Y + selectedHole.Width);
                                // The rebuilt hole keeps the rebar-avoid and truss-avoid flags of
                                // the hole it replaces.
                                RectangleHoleComponent newHole = CreateRectHoleAndDim(newPt, endPt,
                                    selectedHole.IsRebarAvoid, selectedHole.IsTrussAvoid, true);
                                // The drag target and selection are rebound to the new path, so
                                // the next step of this drag looks up the new component by its
                                // path and it stays highlighted.
                                _movingHolePath = newHole.HolePath;
                                _selectedRectHole = newHole;
                                _selectedRectHole.HolePath.Fill = (Brush)_selectedBrush;
                                CreateRightViewControl(ControlType.RectangleHole, _selectedRectHole.HolePath);

                            }
                            else if (type.Equals("CircleHoleDim"))
                            {
                                RemoveHole(selectedCirHole);
                                // For circles, newPt is the centre, so every edge is clamped by
                                // the radius. For example, with an outline from 0 to 1000 and a
                                // diameter of 100, a centre X of 20 becomes 50 and 990 becomes
                                // 950.
                                newPt.X = (newPt.X <= _topViewOutlinePts[0].X + selectedCirHole.Diameter / 2)
                                    ? _topViewOutlinePts[0].X + selectedCirHole.Diameter / 2
                                    : newPt.X;
                                newPt.X = (newPt.X >= _topViewOutlinePts[1].X - selectedCirHole.Diameter / 2)
                                    ? _topViewOutlinePts[1].X - selectedCirHole.Diameter / 2
                                    : newPt.X;
                                newPt.Y = (newPt.Y <= _topViewOutlinePts[0].Y + selectedCirHole.Diameter / 2)
                                    ? _topViewOutlinePts[0].Y + selectedCirHole.Diameter / 2
                                    : newPt.Y;
                                newPt.Y = (newPt.Y >= _topViewOutlinePts[3].Y - selectedCirHole.Diameter / 2)
                                    ? _topViewOutlinePts[3].Y - selectedCirHole.Diameter / 2
                                    : newPt.Y;
                                // The second point lies one radius to the right at the same
                                // height. This centre and rim pair is what CreateCirHoleAndDim
                                // receives.
                                Point endPt = new Point(newPt.X + selectedCirHole.Diameter / 2, newPt.Y);
                                CircleHoleComponent newHole = CreateCirHoleAndDim(newPt, endPt,
                                    selectedCirHole.IsRebarAvoid, selectedCirHole.IsTrussAvoid, true);
                                _movingHolePath = newHole.HolePath;
                                _selectedCirHole = newHole;
                                _selectedCirHole.HolePath.Fill = (Brush)_selectedBrush;
                                CreateRightViewControl(ControlType.CircleHole, _selectedCirHole.HolePath);
                            }
                            // The threshold is measured from the last rebuild, not from the
                            // original press.
                            _UIElemMovingStartPt = startPt;
                        }
                    }
                }
            }
            // Built-in fitting drag. It is independent of the hole branch, and both could run on
            // the same move if both flags were set.
            if (_UIElemMovingFlag)
            {
                _isMoving = false;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point startPt = _UIElemMovingStartPt;
                    if ((Math.Abs(startPt.X - e.GetPosition(_canvas).X) >= 10) ||
                       (Math.Abs(startPt.Y - e.GetPosition(_canvas).Y) >= 10))
                    {
                        startPt = e.GetPosition(_canvas);
                        if (_movingBuiltInFitting != null)
                        {
                            // Relies on the fixed order in which a fitting's labels follow its
                            // path in _canvas.Children. With dimensions shown, the function label
                            // is at +13, the width box at +6 and the length box at +12. Without
                            // dimensions, the name label is at +1.
                            int index = _canvas.Children.IndexOf(_movingBuiltInFitting);
                            if (_DisplayBuiltInFittingDim.IsChecked == true)
                            {
                                // The label at +13 is removed before the boxes at +6 and +12 are
                                // read. Removing a later child does not shift earlier indices, so
                                // those two offsets stay valid.
                                TextBlock functionTB = (TextBlock)_canvas.Children[index + 13];
                                _canvas.Children.Remove(functionTB);
                                TextBox widthTextTB = (TextBox)_canvas.Children[index + 6];
                                TextBox lengthTextTB = (TextBox)_canvas.Children[index + 12];
                                // Each dimension is removed from the canvas and also dropped from
                                // _builtInFittingDims, so the list does not keep boxes that are no
                                // longer displayed.
                                RemoveDim(lengthTextTB, 6);
                                RemoveDim(widthTextTB, 6);
                                _builtInFittingDims.Remove(lengthTextTB);
                                _builtInFittingDims.Remove(widthTextTB);
                            }
                            else
                            {
                                TextBlock nameTB = (TextBlock)_canvas.Children[index + 1];
                                _canvas.Children.Remove(nameTB);
                            }
                            // Unlike holes, a fitting is rebuilt with the cursor point itself, so
                            // no grab offset is applied.
                            _canvas.Children.Remove(_movingBuiltInFitting);
                            _builtInFittingPaths.Remove(_movingBuiltInFitting);
                            _movingBuiltInFitting = CreateBuiltInFittingAndDim(_selBuiltInFittingItem, startPt, true);
                            _movingBuiltInFitting.Fill = Brushes.Transparent;
                            _UIElemMovingStartPt = startPt;
                        }
                    }
                }
            }
        }
        #endregion

        #region 结束鼠标事件
        /// <summary>
        /// Ends both kinds of drag. The selection and _movingHolePath stay as they are, so the next
        /// press starts fresh in SelectHole.
        /// </summary>
        private void _canvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _holeIsMoving = false;
            _UIElemMovingFlag = false;
        }
        #endregion

        #region 文本框数值变更
        /// <summary>
        /// 板长文本框键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _floorSlabLengthTxt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the value. LostFocus does the same, and the comparison below stops the
            // pair from redrawing twice.
            if (e.Key == Key.Return)
            {
                // The parse passes 0 as the second argument of String2Double. The view is rebuilt
                // only when the parsed length differs from the stored one.
                if (WpfPublicHelper.String2Double(_floorSlabLengthTxt.Text, 0) != _floorSlabLength)
                {
                    _floorSlabLength = WpfPublicHelper.String2Double(_floorSlabLengthTxt.Text, 0);
                    // The U bottom flag follows the slab's shape: it is off when length is at
                    // least width and on otherwise. For example, 3000×1200 turns it off, 1200×3000
                    // turns it on, and equal sides turn it off.
                    if (_floorSlabLength >= _floorSlabWidth)
                    {
                        _rebarUBottom = false;
                        _rebarUBottomChk.IsChecked = false;
                    }
                    else
                    {
                        _rebarUBottom = true;
                        _rebarUBottomChk.IsChecked = true;
                    }
                    // ClearList runs before CreateView, so the view is rebuilt from an empty
                    // state.
                    ClearList();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// 板长文本框失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _floorSlabLengthTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same commit logic as the Enter handler, run when the length box loses focus.
            if (WpfPublicHelper.String2Double(_floorSlabLengthTxt.Text, 0) != _floorSlabLength)
            {
                _floorSlabLength = WpfPublicHelper.String2Double(_floorSlabLengthTxt.Text, 0);
                if (_floorSlabLength >= _floorSlabWidth)
                {
                    _rebarUBottom = false;
                    _rebarUBottomChk.IsChecked = false;
                }
                else
                {
                    _rebarUBottom = true;
                    _rebarUBottomChk.IsChecked = true;
                }
                ClearList();
                CreateView(false);
            }
        }

        /// <summary>
        /// 板宽文本框键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _floorSlabWidthTxt_KeyDown(object sender, KeyEventArgs e)
        {
            // Width changes apply the same U bottom rule as length changes, comparing length with
            // width.
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_floorSlabWidthTxt.Text, 0) != _floorSlabWidth)
                {
                    _floorSlabWidth = WpfPublicHelper.String2Double(_floorSlabWidthTxt.Text, 0);
                    if (_floorSlabLength >= _floorSlabWidth)
                    {
                        _rebarUBottom = false;
                        _rebarUBottomChk.IsChecked = false;
                    }
                    else
                    {
                        _rebarUBottom = true;
                        _rebarUBottomChk.IsChecked = true;
                    }
                    ClearList();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// 板宽文本框失去焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _floorSlabWidthTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            // Loss of focus on the width box, with the same comparison and redraw as its Enter
            // handler.
            if (WpfPublicHelper.String2Double(_floorSlabWidthTxt.Text, 0) != _floorSlabWidth)
            {
                _floorSlabWidth = WpfPublicHelper.String2Double(_floorSlabWidthTxt.Text, 0);
                if (_floorSlabLength >= _floorSlabWidth)
                {
                    _rebarUBottom = false;
                    _rebarUBottomChk.IsChecked = false;
                }
                else
                {
                    _rebarUBottom = true;
                    _rebarUBottomChk.IsChecked = true;
                }
                ClearList();
                CreateView(false);
            }
        }
        #endregion

        #region 钢筋多参数单击事件
        /// <summary>
        /// 钢筋多参数单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rebarDetailParamChk_Click(object sender, RoutedEventArgs e)
        {
            // The sender is assumed to be a CheckBox. Its state is read after the click has
            // toggled it.
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked == false)
            {
                _rebarGroupU1.Visibility = Visibility.Collapsed;
                _rebarGroupU2.Visibility = Visibility.Collapsed;
                _rebarGroupV1.Visibility = Visibility.Collapsed;
                _rebarGroupV2.Visibility = Visibility.Collapsed;
                // Collapsed groups use a height of 142. Expanded groups use 260 for one-way slabs
                // and 500 for two-way slabs. Other slab types keep their previous height when
                // expanded.
                _rebarUGroupBox.Height = 142;
                _rebarVGroupBox.Height = 142;
            }
            else
            {
                _rebarGroupU1.Visibility = Visibility.Visible;
                _rebarGroupU2.Visibility = Visibility.Visible;
                _rebarGroupV1.Visibility = Visibility.Visible;
                _rebarGroupV2.Visibility = Visibility.Visible;
                if (_floorSlabType == FloorSlabType.单向桁架叠合楼板)
                {
                    _rebarUGroupBox.Height = 260;
                    _rebarVGroupBox.Height = 260;
                }
                else if (_floorSlabType == FloorSlabType.双向桁架叠合楼板)
                {
                    _rebarUGroupBox.Height = 500;
                    _rebarVGroupBox.Height = 500;
                }
            }
        }
        #endregion

        #region 钢筋参数复选框
        /// <summary>
        /// U向钢筋自由编辑复选框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rebarFreeEditUChk_Click(object sender, RoutedEventArgs e)
        {
            // Free editing disables every supported control in the U panel, then turns the
            // checkbox itself back on. If the checkbox sits in that panel, the user could
            // otherwise not switch the mode back.
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked == true)
            {
                SetControlState(_rebarUWrapPanel.Children, false);
                chk.IsEnabled = true;
            }
            else
            {
                SetControlState(_rebarUWrapPanel.Children, true);
            }
            // Removes every canvas child except the first. The canvas must hold at least one
            // child. The cached rebar geometry and the U positions are cleared so that CreateView
            // recalculates them.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            _rebarDisListU.Clear();
            CreateView(false);
        }

        /// <summary>
        /// V向钢筋自由编辑复选框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rebarFreeEditVChk_Click(object sender, RoutedEventArgs e)
        {
            // The V counterpart of the U free-edit handler. It clears _rebarDisListV instead of
            // the U list.
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked == true)
            {
                SetControlState(_rebarVWrapPanel.Children, false);
                chk.IsEnabled = true;
            }
            else
            {
                SetControlState(_rebarVWrapPanel.Children, true);
            }
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            _rebarDisListV.Clear();
            CreateView(false);
        }
        #endregion

        #region 钢筋名称间距直径方法
        /// <summary>
        /// 设置UI控件状态
        /// </summary>
        /// <param name="elems"></param>
        /// <param name="state"></param>
        private void SetControlState(UIElementCollection elems, bool state)
        {
            // Only CheckBox, ComboBox, TextBox, GroupItem and WrapPanel children are toggled, and
            // other elements keep their state. Because IsEnabled is inherited in WPF, disabling a
            // nested panel or group also disables what it contains.
            foreach (var ui in elems)
            {
                if (ui is CheckBox)
                {
                    ((CheckBox)ui).IsEnabled = state;
                }
                else if (ui is ComboBox)
                {
                    ((ComboBox)ui).IsEnabled = state;
                }
                else if (ui is TextBox)
                {
                    ((TextBox)ui).IsEnabled = state;
                }
                else if (ui is GroupItem)
                {
                    ((GroupItem)ui).IsEnabled = state;
                }
                else if (ui is WrapPanel)
                {
                    ((WrapPanel)ui).IsEnabled = state;
                }
            }
        }
        #endregion

        #region 孔洞按钮点击事件
        /// <summary>
        /// 矩形孔洞按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _rectHoleBtn_Click(object sender, RoutedEventArgs e)
        {
            // The three creation modes exclude one another: choosing one clears the other two.
            // Dropping the drag target keeps a later mouse move from dragging a hole while a new
            // one is being placed.
            _movingHolePath = null;
            _isCreateRectHole = true;
            if (_isCreateCirHole)
            {
                _isCreateCirHole = false;
            }
            if (_isCreateTriangleHole)
            {
                _isCreateTriangleHole = false;
            }
        }

        /// <summary>
        /// 圆形孔洞按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _circHoleBtn_Click(object sender, RoutedEventArgs e)
        {
            _movingHolePath = null;
            _isCreateCirHole = true;
            if (_isCreateRectHole)
            {
                _isCreateRectHole = false;
            }


            if (_isCreateTriangleHole)
            {
                _isCreateTriangleHole = false;
            }
        }
        /// <summary>
        /// The triangle mode turns off the rectangle and circle modes, in the same way as the other
        /// two buttons.
        /// </summary>
        private void _triangleHoleBtn_Click(object sender, RoutedEventArgs e)
        {
            _movingHolePath = null;
            _isCreateTriangleHole = true;
            if (_isCreateRectHole)
            {
                _isCreateRectHole = false;
            }
            if (_isCreateCirHole)
            {
                _isCreateCirHole = false;
            }
        }
        #endregion

        #region 参数设置
        /// <summary>
        /// Cover thickness. A change clears everything through ClearList and then redraws.
        /// </summary>
        private void _protectThicknessTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_protectThicknessTxt.Text, 0) != _protectThickness)
                {
                    _protectThickness = WpfPublicHelper.String2Double(_protectThicknessTxt.Text, 0);
                    ClearList();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// The loss-of-focus form of the cover thickness commit. It compares against the stored
        /// value so nothing is redrawn when the value is unchanged.
        /// </summary>
        private void _protectThicknessTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_protectThicknessTxt.Text, 0) != _protectThickness)
            {
                _protectThickness = WpfPublicHelper.String2Double(_protectThicknessTxt.Text, 0);
                ClearList();
                CreateView(false);
            }
        }

        /// <summary>
        /// Precast layer thickness, handled in the same way as cover thickness.
        /// </summary>
        private void _prefabricateThicknessTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_prefabricateThicknessTxt.Text, 0) != _prefabricateThickness)
                {
                    _prefabricateThickness = WpfPublicHelper.String2Double(_prefabricateThicknessTxt.Text, 0);
                    ClearList();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the precast thickness box, with the same comparison before ClearList
        /// and the redraw.
        /// </summary>
        private void _prefabricateThicknessTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_prefabricateThicknessTxt.Text, 0) != _prefabricateThickness)
            {
                _prefabricateThickness = WpfPublicHelper.String2Double(_prefabricateThicknessTxt.Text, 0);
                ClearList();
                CreateView(false);
            }
        }
        #endregion

        #region 钢筋参数设置
        /// <summary>
        /// The diameter is parsed with 1 as the second argument to String2Double, where the other
        /// fields pass 0.
        /// </summary>
        private void _rebarDiameterUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_rebarDiameterUTxt.Text, 1) != _rebarDiameterU)
                {
                    _rebarDiameterU =
                        WpfPublicHelper.String2Double(_rebarDiameterUTxt.Text, 1);
                    // Rebar changes do not use ClearList. They strip the canvas down to its first
                    // child and clear only the rebar lists, including the U positions, so the bars
                    // are laid out again.
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _prestressRebarPathGeoms.Clear();
                    _rebarDisListU.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the U diameter box, with the same clearing and redraw as its Enter
        /// handler.
        /// </summary>
        private void _rebarDiameterUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_rebarDiameterUTxt.Text, 1) != _rebarDiameterU)
            {
                _rebarDiameterU =
                    WpfPublicHelper.String2Double(_rebarDiameterUTxt.Text, 1);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                _rebarDisListU.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// Spacing changes clear the plain rebar geometry and the U positions but leave
        /// _prestressRebarPathGeoms untouched, unlike the diameter and start-distance handlers.
        /// </summary>
        private void _rebarSpaceUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_rebarSpaceUTxt.Text, 0) != _rebarSpaceU)
                {
                    _rebarSpaceU = WpfPublicHelper.String2Double(_rebarSpaceUTxt.Text, 0);
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _rebarDisListU.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the U spacing box, with the same partial clearing as its Enter handler.
        /// </summary>
        private void _rebarSpaceUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_rebarSpaceUTxt.Text, 0) != _rebarSpaceU)
            {
                _rebarSpaceU = WpfPublicHelper.String2Double(_rebarSpaceUTxt.Text, 0);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _rebarDisListU.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// The U start distance also clears the U position list, so the bar positions are laid out
        /// again from the new start.
        /// </summary>
        private void _rebarStartDisUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_rebarStartDisUTxt.Text, 0) != _rebarStartDisU)
                {
                    _rebarStartDisU = WpfPublicHelper.String2Double(_rebarStartDisUTxt.Text, 0);
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _prestressRebarPathGeoms.Clear();
                    _rebarDisListU.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the U start distance box, with the same clearing as its Enter handler.
        /// </summary>
        private void _rebarStartDisUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_rebarStartDisUTxt.Text, 0) != _rebarStartDisU)
            {
                _rebarStartDisU = WpfPublicHelper.String2Double(_rebarStartDisUTxt.Text, 0);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                _rebarDisListU.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// U向钢筋起点加强筋复选框单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _reinforceRebarStartUChk_Click(object sender, RoutedEventArgs e)
        {
            // Toggling a reinforcing bar redraws without clearing _rebarDisListU, so the existing
            // U positions are reused.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        /// <summary>
        /// The diameter of the start reinforcing bar. A change redraws, and the U position list is
        /// kept.
        /// </summary>
        private void _reinforceRebarStartDiameterUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_reinforceRebarStartDiameterUTxt.Text, 0) !=
                    _reinforceRebarStartDiameterU)
                {
                    _reinforceRebarStartDiameterU =
                        WpfPublicHelper.String2Double(_reinforceRebarStartDiameterUTxt.Text, 0);
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _prestressRebarPathGeoms.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the start reinforcing bar diameter box. It compares against the stored
        /// value before redrawing.
        /// </summary>
        private void _reinforceRebarStartDiameterUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_reinforceRebarStartDiameterUTxt.Text, 0) !=
                _reinforceRebarStartDiameterU)
            {
                _reinforceRebarStartDiameterU =
                    WpfPublicHelper.String2Double(_reinforceRebarStartDiameterUTxt.Text, 0);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// The distance of the start reinforcing bar. The redraw leaves the U positions in place.
        /// </summary>
        private void _reinforceRebarStartDisUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_reinforceRebarStartDisUTxt.Text, 0) != _reinforceRebarStartDisU)
                {
                    _reinforceRebarStartDisU = WpfPublicHelper.String2Double(_reinforceRebarStartDisUTxt.Text, 0);
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _prestressRebarPathGeoms.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the start reinforcing bar distance box. It is committed only when the
        /// value changed.
        /// </summary>
        private void _reinforceRebarStartDisUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_reinforceRebarStartDisUTxt.Text, 0) != _reinforceRebarStartDisU)
            {
                _reinforceRebarStartDisU = WpfPublicHelper.String2Double(_reinforceRebarStartDisUTxt.Text, 0);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// U向钢筋终点加强筋复选框单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _reinforceRebarEndUChk_Click(object sender, RoutedEventArgs e)
        {
            // The end reinforcing bar checkbox, which behaves like the start one and keeps the U
            // positions.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        /// <summary>
        /// The diameter of the end reinforcing bar. It compares against the stored value, then
        /// clears only the geometry lists before redrawing.
        /// </summary>
        private void _reinforceRebarEndDiameterUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_reinforceRebarEndDiameterUTxt.Text, 0) !=
                    _reinforceRebarEndDiameterU)
                {
                    _reinforceRebarEndDiameterU =
                        WpfPublicHelper.String2Double(_reinforceRebarEndDiameterUTxt.Text, 0);
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _prestressRebarPathGeoms.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the end reinforcing bar diameter box, with the same steps as its Enter
        /// handler.
        /// </summary>
        private void _reinforceRebarEndDiameterUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_reinforceRebarEndDiameterUTxt.Text, 0) != _reinforceRebarEndDiameterU)
            {
                _reinforceRebarEndDiameterU =
                    WpfPublicHelper.String2Double(_reinforceRebarEndDiameterUTxt.Text, 0);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// The distance of the end reinforcing bar. It is handled like the start distance.
        /// </summary>
        private void _reinforceRebarEndDisUTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (WpfPublicHelper.String2Double(_reinforceRebarEndDisUTxt.Text, 0) != _reinforceRebarEndDisU)
                {
                    _reinforceRebarEndDisU = WpfPublicHelper.String2Double(_reinforceRebarEndDisUTxt.Text, 0);
                    _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                    _rebarPathGeoms.Clear();
                    _prestressRebarPathGeoms.Clear();
                    CreateView(false);
                }
            }
        }

        /// <summary>
        /// Loss of focus on the end reinforcing bar distance box. It redraws only when the value
        /// changed.
        /// </summary>
        private void _reinforceRebarEndDisUTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            if (WpfPublicHelper.String2Double(_reinforceRebarEndDisUTxt.Text, 0) != _reinforceRebarEndDisU)
            {
                _reinforceRebarEndDisU = WpfPublicHelper.String2Double(_reinforceRebarEndDisUTxt.Text, 0);
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                CreateView(false);
            }
        }
        #endregion

        #region V向钢筋、排数、伸出参数及吊装
        /// <summary>
        /// V向钢筋、两向排数、伸出参数及吊点加强筋文本框：回车或失去焦点时重读界面参数，有变化才重绘
        /// </summary>
        private void _rebarParamTxt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reuses the loss-of-focus logic, passing its own sender and arguments.
            if (e.Key == Key.Return)
            {
                _rebarParamTxt_LostFocus(sender, e);
            }
        }

        private void _rebarParamTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            // Snapshots the rebar and hoist parameters as one JSON string before re-reading the
            // form. Comparing the two strings detects a change in any field with a single
            // comparison. The V start distance is read separately before ReadRebarParams.
            string oldParams = JsonConvert.SerializeObject(new object[] { GetRebarParams(), GetHoistParams() });
            _rebarStartDisV = WpfPublicHelper.String2Double(_rebarStartDisVTxt.Text, 0);
            ReadRebarParams();
            if (JsonConvert.SerializeObject(new object[] { GetRebarParams(), GetHoistParams() }) != oldParams)
            {
                // The original sender is passed on so the click handler can tell which control
                // changed and which direction's positions to clear.
                _rebarParamChk_Click(sender, e);
            }
        }

        /// <summary>
        /// 与U向相同：V向直径、间距、起始距离及各向伸出、弯钩、弯折参数变化时该向钢筋重算，其余参数只重绘
        /// </summary>
        private void _rebarParamChk_Click(object sender, RoutedEventArgs e)
        {
            // Reads the form again, because this handler is also wired directly to check boxes and
            // does not only run after the loss-of-focus handler.
            ReadRebarParams();
            // The sender's parent identifies which group of detailed parameters changed. A null
            // sender yields a null group, so neither position list is cleared by the group test.
            var group = (sender as FrameworkElement)?.Parent;
            if (group == _rebarGroupU1 || group == _rebarGroupU2)
            {
                _rebarDisListU.Clear();
            }
            // The V positions are cleared for the V diameter, spacing and start-distance boxes or
            // for any control in a V group. Other changes keep both position lists.
            if (sender == _rebarDiameterVTxt || sender == _rebarSpaceVTxt || sender == _rebarStartDisVTxt || group == _rebarGroupV1 || group == _rebarGroupV2)
            {
                _rebarDisListV.Clear();
            }
            // The actual redraw is handed to the hoist-point dimension handler.
            _DisplayHoistPointDim_Click(sender, e);
        }

        /// <summary>
        /// 桁架型号：桁架按新型号重新布置
        /// </summary>
        private void _trussGradeCombx_DropDownClosed(object sender, EventArgs e)
        {
            // Compares the combo box text, not an index. Clearing the truss placement list makes
            // the trusses be placed again for the new grade.
            if (_trussGradeCombx.Text != _trussGrade)
            {
                _trussGrade = _trussGradeCombx.Text;
                _trussPlaceDisList.Clear();
                _DisplayHoistPointDim_Click(null, null);
            }
        }

        /// <summary>
        /// 吊装类型：吊点按新类型重新布置
        /// </summary>
        private void _hoistTypeCombx_DropDownClosed(object sender, EventArgs e)
        {
            // The selected index is cast straight to HoistType, so the combo box items must be in
            // the same order as the enum values.
            if ((HoistData.HoistType)_hoistTypeCombx.SelectedIndex != _hoistType)
            {
                _hoistType = (HoistData.HoistType)_hoistTypeCombx.SelectedIndex;
                // Hoist points are cleared so that the redraw places them again for the new type.
                _hoistPoints.Clear();
                _DisplayHoistPointDim_Click(null, null);
            }
        }
        #endregion
    }
}
