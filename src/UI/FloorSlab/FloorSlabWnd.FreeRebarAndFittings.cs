/*
 * Handles clicks and hovering on the floor slab top-view canvas. It hit-tests trusses, hoist
 * points and built-in fittings near a clicked point and toggles their fill against
 * `_selectedBrush`. It places free rebars and built-in fittings inside the slab outline and gives
 * each its linear dimensions. It also fills or hides the right-hand property editors for rebars
 * and holes. Shared state sits in the partial class's dictionaries from each canvas Path to its
 * data, in the "selected" Path fields and in the dimension collections. Placement only runs while
 * a creation flag is set, and each click clears that flag whether or not anything was placed.
 */
using static PCBIM.Enum.WpfEnum;
using PCBIM.Helper.RvControl;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : IWnd
    {
        /// <summary>
        /// 选中桁架
        /// </summary>
        private void SelectedTruss(Point point)
        {
            // A 10-unit half-size gives a 20×20 hit window; a click at (100,100) tests the
            // rectangle from (90,90) to (110,110).
            const int disOffset = 10;
            Rect selectRect = new Rect(new Point(point.X - disOffset, point.Y - disOffset),
                new Point(point.X + disOffset, point.Y + disOffset));

            // Every registered truss is visited on each click, so any truss the window misses
            // loses its highlight.
            foreach (KeyValuePair<Path, TrussGeom> kv in _trussGeoms)
            {
                Path path = kv.Key;
                List<Point> pathPts = path.GetPathPoints();
                // Paths with fewer than two points have no usable bounding box, so they are
                // skipped and their fill is left as it is.
                if (pathPts.Count > 1)
                {
                    // The hit test uses the axis-aligned bounding box of the path points, not the
                    // drawn shape, so a click inside the box but off the outline still counts.
                    Rect rect = new Rect(pathPts.GetMinPoint(), pathPts.GetMaxPoint());
                    if (selectRect.IntersectsWith(rect))
                    {
                        // A truss that is hit and already filled is toggled back off;
                        // `_selectedTruss` is only assigned when a truss is turned on.
                        if (path.Fill == Brushes.Transparent)
                        {
                            path.Fill = _selectedBrush;
                            _selectedTruss = path;
                        }
                        else
                        {
                            path.Fill = Brushes.Transparent;
                        }
                    }
                    else
                    {
                        path.Fill = Brushes.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// 吊点/吊环属性赋值
        /// </summary>
        private void SelectedHoist(Point point)
        {
            // The 80-unit half-size makes a 160×160 window around the click, much wider than the
            // truss window.
            const int disOffset = 80;
            Rect selectRect = new Rect(new Point(point.X - disOffset, point.Y - disOffset),
                new Point(point.X + disOffset, point.Y + disOffset));
            // Only children returned for this rectangle and the "HoistPoint" key are considered.
            var paths = _canvas.GetRectChildren(selectRect, "HoistPoint");
            if (paths.Count > 0)
            {
                foreach (Path path in paths)
                {
                    // The state is read from the brushes. A transparent fill is an unselected
                    // hoist point, and a red stroke is an unselected hoist ring. Anything else is
                    // already selected and gets deselected.
                    if (path.Fill == Brushes.Transparent)
                    {
                        path.Fill = _selectedBrush;
                        _selectedHoistPoint = path;
                        // Temporary X and Y dimensions are drawn from the slab edges to the newly
                        // selected point.
                        CreateTempDim(_selectedHoistPoint);
                    }
                    else if (path.Stroke == Brushes.Red)
                    {
                        path.Stroke = _selectedBrush;
                        _selectedHoistPoint = path;
                        CreateTempDim(_selectedHoistPoint);
                    }
                    else
                    {
                        // On deselect, `_hoistType` decides whether the fill or the stroke is
                        // restored, because the two styles mark selection differently.
                        if (_hoistType == HoistData.HoistType.HoistPoint)
                        {
                            path.Fill = Brushes.Transparent;
                        }
                        else
                        {
                            path.Stroke = Brushes.Red;
                        }
                        _selectedHoistPoint = null;
                        // Both temporary dimensions are removed with the same count argument, and
                        // removal is skipped if they were never created.
                        ClearTempDim(_hoistDimX, 6);
                        ClearTempDim(_hoistDimY, 6);
                    }
                }
            }
            else
            {
                // A click that misses every hoist path only forgets the selection and leaves
                // existing fills untouched.
                _selectedHoistPoint = null;
            }
        }

        /// <summary>
        /// Draws two blue dimensions, each 150 units away from the hoist point, toward the nearer
        /// slab edge on each axis. Ties go to the left and lower edges. Example with `_minPt`
        /// (0,0), `_maxPt` (3000,1200) and a point at (500,300): 500 &lt;= 2500 and 300 &lt;= 900,
        /// so the first branch runs. The X dimension goes from (500,150) to (0,150) and the Y
        /// dimension from (350,300) to (350,0).
        /// </summary>
        private void CreateTempDim(Path path)
        {
            const int distance = 150;
            Point point = path.GetPathStartPoint();
            // 距离板块左，下侧边缘近
            if (point.X - _minPt.X <= _maxPt.X - point.X &&
                point.Y - _minPt.Y <= _maxPt.Y - point.Y)
            {
                 // The horizontal dimension runs 150 below the point to the left edge.
                 _hoistDimX = CreateLinearDim(new Point(point.X, point.Y - distance),
                    new Point(_minPt.X, point.Y - distance), DimDirection.Down, 250,
                    DimTag.HoistDimX, Brushes.Blue);
                 // `point.X + -distance` is simply `point.X - distance`, which puts the vertical
                 // dimension 150 to the left of the point.
                 _hoistDimY = CreateLinearDim(new Point(point.X + -distance, point.Y),
                    new Point(point.X - distance, _minPt.Y), DimDirection.Right, 250,
                    DimTag.HoistDimY, Brushes.Blue);
            }
            // 距离板块右，下侧边缘近
            else if (point.X - _minPt.X > _maxPt.X - point.X &&
                     point.Y - _minPt.Y <= _maxPt.Y - point.Y)
            {
                // Nearer the right edge, the horizontal dimension measures to `_maxPt.X`, and the
                // vertical one moves to the right side of the point.
                _hoistDimX = CreateLinearDim(new Point(point.X, point.Y - distance),
                    new Point(_maxPt.X, point.Y - distance), DimDirection.Down, 250,
                    DimTag.HoistDimX, Brushes.Blue);
                _hoistDimY = CreateLinearDim(new Point(point.X + distance, point.Y),
                    new Point(point.X + distance, _minPt.Y), DimDirection.Left, 250,
                    DimTag.HoistDimY, Brushes.Blue);
            }
            // 距离板块左，上侧边缘近
            else if (point.X - _minPt.X <= _maxPt.X - point.X &&
                     point.Y - _minPt.Y > _maxPt.Y - point.Y)
            {
                // Nearer the top edge, both dimensions are placed 150 above or to the left of the
                // point, and the vertical one measures up to `_maxPt.Y`.
                _hoistDimX = CreateLinearDim(new Point(point.X, point.Y + distance),
                    new Point(_minPt.X, point.Y + distance), DimDirection.Up, 250,
                    DimTag.HoistDimX, Brushes.Blue);
                _hoistDimY = CreateLinearDim(new Point(point.X - distance, point.Y),
                    new Point(point.X - distance, _maxPt.Y), DimDirection.Right, 250,
                    DimTag.HoistDimY, Brushes.Blue);
            }
            // 距离板块右，上侧边缘近
            else
            {
                // This is the remaining quadrant: nearer the right and the top, so both dimensions
                // measure to `_maxPt`.
                _hoistDimX = CreateLinearDim(new Point(point.X, point.Y + distance),
                    new Point(_maxPt.X, point.Y + distance), DimDirection.Up, 250,
                    DimTag.HoistDimX, Brushes.Blue);
                _hoistDimY = CreateLinearDim(new Point(point.X + distance, point.Y),
                    new Point(point.X + distance, _maxPt.Y), DimDirection.Left, 250,
                    DimTag.HoistDimY, Brushes.Blue);
            }
        }

        /// <summary>
        /// The null guard lets a deselect run before any temporary dimension exists.
        /// </summary>
        private void ClearTempDim(TextBox textBox, int num)
        {
            if (textBox != null)
            {
                RemoveDim(textBox, num);
            }
        }

        /// <summary>
        /// 创建右侧修改属性对应的控件
        /// </summary>
        private void CreateRightViewControl(ControlType controlType, Path selPath)
        {
            // For a plain rebar only the editor group and apply button are shown, and no field
            // values are loaded.
            if (controlType == ControlType.Rebar)
            {
                _rebaEditGroupBox.Visibility = Visibility.Visible;
                _rebarExtendEditApplyBtn.Visibility = Visibility.Visible;
            }
            else if (controlType == ControlType.RectangleHole)
            {
                // Holes are matched by reference to the clicked Path, and the first match fills
                // the editor. If nothing matches, the group box is still shown with whatever
                // values it held before.
                foreach (RectangleHoleComponent component in _rectHoles)
                {
                    if (component.HolePath == selPath)
                    {
                        // Length and width are rounded to whole units for display, while the
                        // circle diameter below is shown unrounded.
                        _rectHoleLenEditTxt.Text = Math.Round(component.Length).ToString();
                        _rectHoleWidthEditTxt.Text = Math.Round(component.Width).ToString();
                        if (component.IsRebarAvoid)
                        {
                            _rectHoleRebarAvoidChk.IsChecked = true;
                        }
                        else
                        {
                            _rectHoleRebarAvoidChk.IsChecked = false;
                        }

                        if (component.IsTrussAvoid)
                        {
                            _rectHoleTrussAvoidChk.IsChecked = true;
                        }
                        else
                        {
                            _rectHoleTrussAvoidChk.IsChecked = false;
                        }

                        break;
                    }
                }
                _rectHoleEditGroupBox.Visibility = Visibility.Visible;
            }
            else if (controlType == ControlType.CircleHole)
            {
                foreach (CircleHoleComponent component in _cirHoles)
                {
                    if (component.HolePath == selPath)
                    {
                        _cirHoleDiaEditTxt.Text = component.Diameter.ToString();
                        if (component.IsRebarAvoid)
                        {
                            _cirHoleRebarAvoidChk.IsChecked = true;
                        }
                        else
                        {
                            _cirHoleRebarAvoidChk.IsChecked = false;
                        }
                        if (component.IsTrussAvoid)
                        {
                            _cirHoleTrussAvoidChk.IsChecked = true;
                        }
                        else
                        {
                            _cirHoleTrussAvoidChk.IsChecked = false;
                        }

                        break;
                    }
                }
                _cirHoleEditGroupBox.Visibility = Visibility.Visible;
            }
            else if (controlType == ControlType.HoleReinforceRebar)
            {
                // The dictionary is searched linearly by comparing keys with the selected Path
                // rather than indexed, so an unregistered path simply leaves the fields unchanged.
                foreach (KeyValuePair<Path, RebarGeom> kv in _holeReinforceRebarPathGeoms)
                {
                    if (kv.Key == selPath)
                    {
                        RebarGeom rebarGeom = kv.Value;
                        _holeReinforceRebarGradeEditTxt.Text = rebarGeom.RebarGrade;
                        _holeReinforceRebarDiaEditTxt.Text = rebarGeom.RebarDia.ToString();
                        double length = 0;
                        // The length is the span between the first and last location points along
                        // the rebar's axis. For example, a U bar from X=100 to X=1300 gives 1200.
                        // Any other direction keeps 0, and an empty point list yields default
                        // points, so the length is also 0.
                        if (rebarGeom.RebarDir == Direction.U)
                        {
                            length = Math.Abs(rebarGeom.LocationPts.FirstOrDefault().X -
                                              rebarGeom.LocationPts.LastOrDefault().X);
                        }
                        else if (rebarGeom.RebarDir == Direction.V)
                        {
                            length = Math.Abs(rebarGeom.LocationPts.FirstOrDefault().Y -
                                              rebarGeom.LocationPts.LastOrDefault().Y);
                        }
                        _holeReinforceRebarLenEditTxt.Text = Math.Round(length).ToString();
                        break;
                    }
                }
                _holeReinforceRebaEditGroupBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 清除右侧修改属性对应的控件
        /// </summary>
        private void ClearRightViewControl(ControlType controlType)
        {
            // Mirrors `CreateRightViewControl` by collapsing the same controls, but leaves the
            // text and check values in place.
            if (controlType == ControlType.Rebar)
            {
                _rebaEditGroupBox.Visibility = Visibility.Collapsed;
                _rebarExtendEditApplyBtn.Visibility = Visibility.Collapsed;
            }
            else if (controlType == ControlType.RectangleHole)
            {
                _rectHoleEditGroupBox.Visibility = Visibility.Collapsed;
            }
            else if (controlType == ControlType.CircleHole)
            {
                _cirHoleEditGroupBox.Visibility = Visibility.Collapsed;
            }
            else if (controlType == ControlType.HoleReinforceRebar)
            {
                _holeReinforceRebaEditGroupBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 创建自由线
        /// </summary>
        private void CreateFreeRebar(Point pt)
        {
            // Creation is one-shot: the flag is cleared at the end of this block even when the
            // click falls outside the slab.
            if (_isCreateFreeRebar)
            {
                // The point must lie strictly inside the outline, using corner 0 as the minimum
                // and corners 1 and 2 for the X and Y maxima. A click exactly on an edge is
                // rejected.
                if (pt.X > _topViewOutlinePts[0].X && pt.X < _topViewOutlinePts[1].X &&
                    pt.Y > _topViewOutlinePts[0].Y && pt.Y < _topViewOutlinePts[2].Y)
                {
                    // 钢筋伸入钢筋数据
                    RebarExtendData rebarExtendData = GetFreeRebarExtendInfo();

                    // 自由线数据模型
                    FreeRebarData freeRebarData = new FreeRebarData();
                    // The default is a V bar at the clicked X. Its other centre coordinate is set
                    // to a fixed constant rather than taken from the click.
                    Direction direction = Direction.V;
                    freeRebarData.CenterX = pt.X;
                    freeRebarData.CenterY = 5000;
                    // The straight length is the slab width minus the cover on both sides, plus
                    // each enabled extension together with one cover. For example, width 1200,
                    // cover 15 and a start extension of 90 give 1170 + 105 = 1275.
                    freeRebarData.StraightLength = _floorSlabWidth - _protectThickness * 2;
                    if (rebarExtendData.RebarStartExtend)
                    {
                        freeRebarData.StraightLength += rebarExtendData.RebarStartExtendLen + _protectThickness;
                    }
                    if (rebarExtendData.RebarEndExtend)
                    {
                        freeRebarData.StraightLength += rebarExtendData.RebarEndExtendLen + _protectThickness;
                    }

                    // When the U radio button is checked, the V values are overwritten with a
                    // horizontal bar at the clicked Y, and its length is based on
                    // `_floorSlabLength`.
                    if (_freeRebarDirURbtn.IsChecked == true)
                    {
                        direction = Direction.U;
                        freeRebarData.CenterX = 5000;
                        freeRebarData.CenterY = pt.Y;
                        freeRebarData.StraightLength = _floorSlabLength - _protectThickness * 2;
                        if (rebarExtendData.RebarStartExtend)
                        {
                            freeRebarData.StraightLength += rebarExtendData.RebarStartExtendLen + _protectThickness;
                        }
                        if (rebarExtendData.RebarEndExtend)
                        {
                            freeRebarData.StraightLength += rebarExtendData.RebarEndExtendLen + _protectThickness;
                        }
                    }

                    freeRebarData.RebarDir = direction;
                    freeRebarData.StrType = _freeRebarTypeComb.Text;
                    freeRebarData.RebarGrade = _freeRebarGradeComb.Text;
                    // An unparsable diameter text is converted with 0 passed as the fallback
                    // value.
                    freeRebarData.RebarDia = WpfPublicHelper.String2Double(_freeRebarDiameterTxt.Text, 0);
                    freeRebarData.RebarExtendData = rebarExtendData;

                    // 添加自由线以及对应的尺寸标注
                    CreateFreeRebarAndDim(freeRebarData);
                }

                _isCreateFreeRebar = false;
            }
        }

        /// <summary>
        /// 根据 预制混凝土楼板自由线类 创建自由线
        /// </summary>
        private Path CreateFreeRebarAndDim(FreeRebarData freeRebarData, bool isAdd = true)
        {
            // This empty Path is only kept if the direction is neither U nor V. In that case it
            // still gets the events, tag and canvas insertion below.
            Path path = new Path();

            Point centralPt = new Point(freeRebarData.CenterX, freeRebarData.CenterY);
            Direction direction = freeRebarData.RebarDir;
            double rebarDia = freeRebarData.RebarDia;
            double straightLength = freeRebarData.StraightLength;
            RebarExtendData rebarExtendData = freeRebarData.RebarExtendData;

            // Defaults put the dimensions above and to the left with positive offsets. They flip
            // to below or right, with negative offsets, when the centre is nearer the lower or
            // left edge, ties included.
            DimDirection coordinatesDim1DimDirection = DimDirection.Up;
            DimDirection coordinatesDim2DimDirection = DimDirection.Left;

            // `dimOffset1` shifts X positions of the vertical dimensions and `dimOffset2` shifts Y
            // positions of the horizontal ones, despite the numbering of the direction variables.
            int dimOffset1 = DIM_LEADLINE_OFFSET;
            int dimOffset2 = DIM_LEADLINE_OFFSET;
            if (centralPt.X - _topViewOutlinePts[0].X <= _topViewOutlinePts[1].X - centralPt.X)
            {
                coordinatesDim2DimDirection = DimDirection.Right;
                dimOffset1 = -DIM_LEADLINE_OFFSET;
            }

            // This vertical test uses outline corner 3 as the upper bound, while the click test in
            // `CreateFreeRebar` uses corner 2.
            if (centralPt.Y - _topViewOutlinePts[0].Y <= _topViewOutlinePts[3].Y - centralPt.Y)
            {
                coordinatesDim1DimDirection = DimDirection.Down;
                dimOffset2 = -DIM_LEADLINE_OFFSET;
            }

            WpfRebar wpfRebar = new WpfRebar();
            Point startPt = new Point();
            Point endPt = new Point();
            if (direction == Direction.U)
            {
                // The U bar is centred on the centre point, extending half the straight length to
                // each side horizontally.
                startPt = new Point(centralPt.X - straightLength / 2, centralPt.Y);
                endPt = new Point(centralPt.X + straightLength / 2, centralPt.Y);
                path = wpfRebar.CreateTopViewRebarUPath(startPt, endPt, rebarDia, rebarExtendData, direction);
                // Four dimensions are recorded against the same rebar path: start to left edge,
                // end to right edge, and the centre to the upper and to the lower edge. Each
                // dimension is the entry being added, with the path as its paired value.
                _freeRebarDims.Add(CreateLinearDim(new Point(startPt.X, startPt.Y + dimOffset2),
                    new Point(_topViewOutlinePts[0].X, startPt.Y + dimOffset2),
                    coordinatesDim1DimDirection, 250, DimTag.FreeRebarDimStartU,
                    Brushes.Blue), path);
                _freeRebarDims.Add(CreateLinearDim(new Point(endPt.X, endPt.Y + dimOffset2),
                    new Point(_topViewOutlinePts[1].X, endPt.Y + dimOffset2),
                    coordinatesDim1DimDirection, 250, DimTag.FreeRebarDimEndU,
                    Brushes.Blue), path);
                _freeRebarDims.Add(CreateLinearDim(new Point(centralPt.X + dimOffset1, centralPt.Y),
                    new Point(centralPt.X + dimOffset1, _topViewOutlinePts[3].Y),
                    coordinatesDim2DimDirection, 250, DimTag.FreeRebarDimStartV,
                    Brushes.Blue), path);
                _freeRebarDims.Add(CreateLinearDim(new Point(centralPt.X + dimOffset1, centralPt.Y),
                    new Point(centralPt.X + dimOffset1, _topViewOutlinePts[0].Y),
                    coordinatesDim2DimDirection, 250, DimTag.FreeRebarDimEndV,
                    Brushes.Blue), path);
            }
            else if (direction == Direction.V)
            {
                // For V bars the start point is above the centre, with larger Y, and the end point
                // is below it.
                startPt = new Point(centralPt.X, centralPt.Y + straightLength / 2);
                endPt = new Point(centralPt.X, centralPt.Y - straightLength / 2);
                path = wpfRebar.CreateTopViewRebarVPath(startPt, endPt, rebarDia, rebarExtendData, direction);
                // The horizontal dimensions for a V bar both start at the centre and measure to
                // the left and right outline edges.
                _freeRebarDims.Add(CreateLinearDim(new Point(centralPt.X, centralPt.Y + dimOffset2),
                    new Point(_topViewOutlinePts[0].X, centralPt.Y + dimOffset2),
                    coordinatesDim1DimDirection, 250, DimTag.FreeRebarDimStartU,
                    Brushes.Blue), path);
                _freeRebarDims.Add(CreateLinearDim(new Point(centralPt.X, centralPt.Y + dimOffset2),
                    new Point(_topViewOutlinePts[1].X, centralPt.Y + dimOffset2),
                    coordinatesDim1DimDirection, 250, DimTag.FreeRebarDimEndU,
                    Brushes.Blue), path);
                _freeRebarDims.Add(CreateLinearDim(new Point(startPt.X + dimOffset1, startPt.Y),
                    new Point(startPt.X + dimOffset1, _topViewOutlinePts[3].Y),
                    coordinatesDim2DimDirection, 250, DimTag.FreeRebarDimStartV,
                    Brushes.Blue), path);
                _freeRebarDims.Add(CreateLinearDim(new Point(endPt.X + dimOffset1, endPt.Y),
                    new Point(endPt.X + dimOffset1, _topViewOutlinePts[0].Y),
                    coordinatesDim2DimDirection, 250, DimTag.FreeRebarDimEndV,
                    Brushes.Blue), path);
            }

            // Mouse handling is attached before the stroke and tag are set. The tag written below
            // is what `RebarPath_MouseLeave` and `RebarPath_MouseDown` read.
            RebarPathMouseEvent(path);
            // Only the two type strings checked here get a colour; any other type keeps the stroke
            // the path was created with.
            if (freeRebarData.StrType.Equals("楼板底筋"))
            {
                path.Stroke = Brushes.Red;
            }
            else if (freeRebarData.StrType.Equals("洞口加强筋"))
            {
                path.Stroke = Brushes.Magenta;
            }
            // The enum value is converted to its name and concatenated with the type, for example
            // "FreeRebar:楼板底筋". The mouse handlers match substrings of this string.
            path.Tag = (RebarType.FreeRebar + ":" + freeRebarData.StrType).ToString();
            // A transparent fill is required because the selection logic treats
            // `Brushes.Transparent` as "not selected".
            path.Fill = Brushes.Transparent;
            CanvasAddIn(path);

            // With `isAdd` false the path and its dimensions are still drawn, but the rebar data
            // is not registered in `_freeRebarPathInfos`.
            if(isAdd)
            {
                _freeRebarPathInfos.Add(path, freeRebarData);
            }
            return path;
        }

        /// <summary>
        /// Hover highlight: the sender is assumed to be a Path, and it is drawn blue at thickness
        /// 3.
        /// </summary>
        private void RebarPath_MouseEnter(object sender, MouseEventArgs e)
        {
            Path path = sender as Path;
            path.Stroke = Brushes.Blue;
            path.StrokeThickness = 3;
        }

        /// <summary>
        /// The colour is restored from the Tag substrings; a tag matching neither type stays blue,
        /// but its thickness still returns to 2.
        /// </summary>
        private void RebarPath_MouseLeave(object sender, MouseEventArgs e)
        {
            Path path = sender as Path;
            if (path.Tag.ToString().Contains("楼板底筋"))
            {
                path.Stroke = Brushes.Red;
            }
            else if (path.Tag.ToString().Contains("洞口加强筋")
                     || path.Tag.ToString().Contains("HoleReinforceRebar"))
            {
                path.Stroke = Brushes.Magenta;
            }

            path.StrokeThickness = 2;
        }

        /// <summary>
        /// Fills the clicked path with the selection brush before classifying it by tag, so every
        /// clicked rebar path shows as selected.
        /// </summary>
        private void RebarPath_MouseDown(object sender, MouseEventArgs e)
        {
            Path path = sender as Path;
            path.Fill = _selectedBrush;

            // Only free rebars of the bottom-bar type are remembered, and a previously selected
            // free rebar keeps its fill.
            if (path.Tag.ToString().Contains("FreeRebar")
                     && path.Tag.ToString().Contains("楼板底筋"))
            {
                _selectedFreeRebar = path;
            }
            else if (path.Tag.ToString().Contains("洞口加强筋")
                     || path.Tag.ToString().Contains("HoleReinforceRebar"))
            {
                // For reinforcement bars the previous selection is un-filled first, so only one
                // keeps the selection fill. The editor is then loaded through
                // `CreateRightViewControl`.
                if (_selectedReinforceRebar != null)
                {
                    _selectedReinforceRebar.Fill = Brushes.Transparent;
                }
                _selectedReinforceRebar = path;
                CreateRightViewControl(ControlType.HoleReinforceRebar, path);
            }
        }

        /// <summary>
        /// 创建预埋件
        /// </summary>
        private void CreateBuiltInFitting(Point pt)
        {
            // Placement follows the same one-shot pattern and strict-interior test as
            // `CreateFreeRebar`.
            if (_isCreateBuiltInFitting)
            {
                if (pt.X > _topViewOutlinePts[0].X && pt.X < _topViewOutlinePts[1].X &&
                    pt.Y > _topViewOutlinePts[0].Y && pt.Y < _topViewOutlinePts[2].Y)
                {
                    CreateBuiltInFittingAndDim(_createBuiltInFittingItem, pt);
                }

                _isCreateBuiltInFitting = false;
            }
        }

        /// <summary>
        /// Draws the fitting outline and registers it unless `isAdd` is false. Dimensions are drawn
        /// only while the display checkbox is checked, but the name label is always added. Corners
        /// 0 and 2 of the outline serve as minimum and maximum.
        /// </summary>
        private Path CreateBuiltInFittingAndDim(BuiltInFittingItem builtInFittingItem,
            Point pt, bool isAdd = true)
        {
            WpfBuiltInFitting wpfBuiltInFitting = new WpfBuiltInFitting();

            Path path = wpfBuiltInFitting.CreateOutline(builtInFittingItem.MaterialOtherName, pt);
            CanvasAddIn(path);
            if(isAdd)
            {
                _builtInFittingPaths.Add(path, builtInFittingItem);
            }

            Point minPtOffSetFalse = _topViewOutlinePts[0];
            Point maxPtOffSetFalse = _topViewOutlinePts[2];

            if (_DisplayBuiltInFittingDim.IsChecked == true)
            {
                // The quadrant choice matches `CreateTempDim` with a 150 offset. For example,
                // minimum (0,0), maximum (3000,1200) and pt (2800,1000) fall in the last branch.
                // The dimensions are measured 150 to the right and 150 above the point, toward
                // `maxPtOffSetFalse`.
                if (pt.X - minPtOffSetFalse.X <= maxPtOffSetFalse.X - pt.X && pt.Y - minPtOffSetFalse.Y <= maxPtOffSetFalse.Y - pt.Y)
                {
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X - 150, pt.Y),
                        new Point(pt.X - 150, minPtOffSetFalse.Y), DimDirection.Right, 300,
                        DimTag.BuiltInFittingDimV, Brushes.Blue));
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X, pt.Y - 150),
                        new Point(minPtOffSetFalse.X, pt.Y - 150), DimDirection.Down, 300,
                        DimTag.BuiltInFittingDimU, Brushes.Blue));
                }
                else if (pt.X - minPtOffSetFalse.X > maxPtOffSetFalse.X - pt.X && pt.Y - minPtOffSetFalse.Y <= maxPtOffSetFalse.Y - pt.Y)
                {
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X + 150, pt.Y),
                        new Point(pt.X + 150, minPtOffSetFalse.Y), DimDirection.Left, 300,
                        DimTag.BuiltInFittingDimV, Brushes.Blue));
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X, pt.Y - 150),
                        new Point(maxPtOffSetFalse.X, pt.Y - 150), DimDirection.Down, 300,
                        DimTag.BuiltInFittingDimU, Brushes.Blue));
                }
                else if (pt.X - minPtOffSetFalse.X <= maxPtOffSetFalse.X - pt.X && pt.Y - minPtOffSetFalse.Y > maxPtOffSetFalse.Y - pt.Y)
                {
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X - 150, pt.Y),
                        new Point(pt.X - 150, maxPtOffSetFalse.Y), DimDirection.Right, 300,
                        DimTag.BuiltInFittingDimV, Brushes.Blue));
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X, pt.Y + 150),
                        new Point(minPtOffSetFalse.X, pt.Y + 150), DimDirection.Up, 300,
                        DimTag.BuiltInFittingDimU, Brushes.Blue));
                }
                else
                {
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X + 150, pt.Y),
                        new Point(pt.X + 150, maxPtOffSetFalse.Y), DimDirection.Left, 300,
                        DimTag.BuiltInFittingDimV, Brushes.Blue));
                    _builtInFittingDims.Add(CreateLinearDim(new Point(pt.X, pt.Y + 150),
                        new Point(maxPtOffSetFalse.X, pt.Y + 150), DimDirection.Up, 300,
                        DimTag.BuiltInFittingDimU, Brushes.Blue));
                }
            }

            // The label is added straight to `_canvas.Children` rather than through `CanvasAddIn`.
            TextBlock textBlock = wpfBuiltInFitting.CreateText(builtInFittingItem.MaterialOtherName, pt);
            _canvas.Children.Add(textBlock);
            return path;
        }

        private void SelectBuiltInFitting(Point point)
        {
            // The hit window is 200×200, centred on the click.
            Rect selectRect = new Rect(new Point(point.X - 100, point.Y - 100), new Point(point.X + 100, point.Y + 100));
            var paths = _canvas.GetRectChildren(selectRect, "BuiltInFitting");
            if (paths.Count > 0)
            {
                foreach (Path path in paths)
                {
                    // The fill toggles the selection, but the code after it runs in both cases.
                    if (path.Fill == Brushes.Transparent)
                    {
                        path.Fill = _selectedBrush;
                        _selectedBuiltInFitting = path;
                    }
                    else
                    {
                        path.Fill = Brushes.Transparent;
                        _selectedBuiltInFitting = null;
                    }
                    // Every matched path must be a key in `_builtInFittingPaths`; the indexer
                    // throws `KeyNotFoundException` otherwise.
                    _selBuiltInFittingItem = _builtInFittingPaths[path];
                    // Dragging state starts from this click whether the fitting was just selected
                    // or deselected.
                    _movingBuiltInFitting = path;
                    _UIElemMovingStartPt = point;
                    _UIElemMovingFlag = true;
                }
            }
            else
            {
                // A miss clears the selection and the drag target but leaves `_UIElemMovingFlag`
                // as it was.
                _selectedBuiltInFitting = null;
                _movingBuiltInFitting = null;
            }
        }

        private void RestoreHolesButton()
        {
            // Re-enables both hole creation buttons together.
            _rectHoleBtn.IsEnabled = true;
            _circHoleBtn.IsEnabled = true;
        }
    }
}
