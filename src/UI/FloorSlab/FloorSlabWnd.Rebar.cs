/*
 * Draws the slab's top-view reinforcement on the WPF canvas. It covers U-direction bars, which are
 * placed by Y, and V-direction bars, which are placed by X, along with their dimension lines and
 * the plate-end reinforcement toggles. CreateRebarU and CreateRebarV fill the offset-keyed
 * dictionaries _rebarDisListU/V when they are empty, then drop the bars hidden by trusses. They
 * then call CreateRebarPathAndDim to draw the remaining bars, and, unless _isDoubleClick is set,
 * add the end reinforcement bars. Clicking a toggle flips its checkbox, strips the canvas down to
 * its first child and rebuilds the view through CreateView(false). ClearList empties the shared
 * lists, so the next pass regenerates the bars from the spacing values.
 */
using Microsoft.Win32;
using PCBIM.Enum;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using altelor.pcbim;
using Path = System.Windows.Shapes.Path;

namespace PCBIM.UI.FloorSlab
{
    public partial class FloorSlabWnd : frmBase, IWnd
    {
        /// <summary>
        /// Builds the U bars. Each key in _rebarDisListU is the offset from the slab's top edge,
        /// and the matching world Y is that top edge minus the key.
        /// </summary>
        private void CreateRebarU()
        {
            Point minPt = _wpfBox.MinPoint;
            Point maxPt = _wpfBox.MaxPoint;
            // Bars are generated only when the dictionary is empty, so an existing layout (for
            // example one edited freely) is kept and only filtered and redrawn.
            if (_rebarDisListU.Count == 0)
            {
                // Walks downward in world Y from the top edge. For example, with maxPt.Y 3000,
                // minPt.Y 0, start 50, spacing 200 and protection 15, keys run 50, 250 … 2850,
                // giving 15 bars, because the next Y would be -50, which is below the 15 cover.
                double dis = maxPt.Y - _rebarStartDisU;
                double value = _rebarStartDisU;
                RebarGeom geoMid = CreateRebarGeomU(GetRebarExtendInfoU(), dis);//创建中间钢筋集合                
                _rebarDisListU.Add(value, new List<RebarGeom>() { geoMid });
                while (true)
                {
                    // The key and the world Y move together, one up and one down, so key + dis
                    // stays equal to maxPt.Y.
                    value += _rebarSpaceU;
                    dis -= _rebarSpaceU;
                    if (dis < minPt.Y + _protectThickness)
                    {
                        break;
                    }
                    RebarGeom geo = CreateRebarGeomU(GetRebarExtendInfoU(), dis);
                    _rebarDisListU.Add(value, new List<RebarGeom>() { geo });
                }
            }
            // Covered keys are gathered first and removed after the loop, because removing entries
            // from the dictionary while enumerating it would throw InvalidOperationException.
            List<double> plcaeDisKeys = new List<double>();
            //遍历_trussPlaceDisList进行钢筋遮挡
            foreach (KeyValuePair<double, List<RebarGeom>> kv in _rebarDisListU)
            {
                // Truss shielding applies only when trusses run in the U direction. Otherwise
                // every generated U bar is kept.
                if (_trussDir.Equals("U"))
                {
                    // Turns the offset key back into the world Y of the bar so it can be compared
                    // with the truss placement positions.
                    double dis = _maxPt.Y - kv.Key;//钢筋的世界坐标
                    // The "middle bar omitted" option takes precedence. The box-omit test runs
                    // only when that option is unchecked.
                    if (_trussMidRebarOmitChk.IsChecked == true)
                    {
                        foreach (var plcaeKV in _trussPlaceDisList)
                        {
                            double plcaeDis = plcaeKV.Key;
                            // This is exact double equality, so a bar is dropped only when its Y
                            // coincides exactly with a truss placement.
                            if (dis == plcaeDis)
                            {
                                plcaeDisKeys.Add(kv.Key);
                                break;
                            }
                        }
                    }
                    else if (_trussBoxRebarOmitChk.IsChecked == true)
                    {
                        foreach (var plcaeKV in _trussPlaceDisList)
                        {
                            double plcaeDis = plcaeKV.Key;
                            // Drops a bar whose whole width lies within 40 of a truss position.
                            // With diameter 8 and a truss at 1000, bar centres from 964 to 1036
                            // are removed.
                            if (dis-_rebarDiameterU/2 >= plcaeDis - 40 && dis+_rebarDiameterU/2 <= plcaeDis + 40)
                            {
                                plcaeDisKeys.Add(kv.Key);
                                break;
                            }
                        }
                    }
                }
            }
            for (int j = 0; j < plcaeDisKeys.Count; j++)
            {
                _rebarDisListU.Remove(plcaeDisKeys[j]);
            }
            // Draws the bars that survived the filter and their dimensions. This also recomputes
            // _rebarEndDisU when dimensions are shown.
            CreateRebarPathAndDim(Direction.U);
            // In double-click mode, only the regular bars are drawn. The end reinforcement bars
            // and the toggle box are skipped.
            if(_isDoubleClick)
            {
                return;
            }
            if (_reinforceRebarStartUChk.IsChecked == true)
            {
                CreateReinforceRebarStartU();
                if (_DisplayRebarDim.IsChecked == true)
                {
                    // The dimension runs from the corner point 2 down to the start reinforcement
                    // bar, matching the Y used by CreateReinforceRebarStartU.
                    CreateLinearDim(new Point(_topViewOutlinePts[2].X, _topViewOutlinePts[2].Y - _reinforceRebarStartDisU), _topViewOutlinePts[2], DimDirection.Right, HOLE_DIM_OFFSET_TEXT, DimTag.ReinforceRebarStartU, Brushes.Blue);
                }
            }
            //板中部 板端钢筋位置不同的转换
            int x = 120;
            // The toggle box is placed 120 to the right of outline point 1 and 120 lower in Y.
            Point ptReinforceU = new Point(_topViewOutlinePts[1].X+x, _topViewOutlinePts[1].Y-x);
            CreateReinforceRebarCheckBox(ptReinforceU, DimTag.ReinforceRebarEndU);
            if (_reinforceRebarEndUChk.IsChecked == true)
            {
                CreateReinforceRebarEndU();
                if (_DisplayRebarDim.IsChecked == true)
                {
                    CreateLinearDim(_topViewOutlinePts[1], new Point(_topViewOutlinePts[1].X, _topViewOutlinePts[1].Y + _reinforceRebarEndDisU), DimDirection.Right, HOLE_DIM_OFFSET_TEXT, DimTag.ReinforceRebarEndU, Brushes.Blue);
                }
            }
        }
        //板中部 板端钢筋
        private void CreateReinforceRebarCheckBox(Point pt1,DimTag dimTag)
        {
            // The box spans X from pt1.X - 30 to pt1.X - HOLE_DIM_FONT_SIZE and Y from pt1.Y + 25
            // to pt1.Y + 75, so it sits just left of the label.
            List<Point> pts = new List<Point>()
            {
                new Point(pt1.X - HOLE_DIM_FONT_SIZE, pt1.Y + 25),
                new Point(pt1.X - 30, pt1.Y + 25),
                new Point(pt1.X - 30, pt1.Y + 75),
                new Point(pt1.X - HOLE_DIM_FONT_SIZE, pt1.Y + 75)
            };
            Path path = WpfPublicHelper.CreatePathByPoints(pts, Brushes.Black, 1,true);
            // && binds tighter than ||, so the box is filled only when the checkbox matching this
            // dimTag is checked.
            if (_reinforceRebarEndUChk.IsChecked == true && dimTag==DimTag.ReinforceRebarEndU
                || _reinforceRebarEndVChk.IsChecked==true && dimTag == DimTag.ReinforceRebarEndV)
            {
                // The fill brush doubles as the toggle state. The click handler compares against
                // these same static brushes by reference.
                path.Fill = Brushes.DodgerBlue;
            }
            else 
            {
                 path.Fill= Brushes.White;
            }
            // The tag string is what the click handler uses to decide which checkbox to flip.
            path.Tag = dimTag.ToString();
            path.PreviewMouseLeftButtonDown += ReinForceRebarPath_PreviewMouseLeftButtonDown;
            CanvasAddIn(path);
            TextBlock textBlock = new TextBlock();
            textBlock.Text = "板端加强";
            textBlock.FontSize = 75;
            textBlock.Tag = dimTag.ToString();
            textBlock.PreviewMouseLeftButtonDown += ReinForceRebarPath_PreviewMouseLeftButtonDown;
            // The label must be added to the canvas immediately after its box. The click handler
            // finds the box at the index just before the label.
            _canvas.Children.Add(textBlock);
            Canvas.SetLeft(textBlock, pt1.X);
            Canvas.SetTop(textBlock, pt1.Y);
        }
        //板中部 板端钢筋位置转换
        private void ReinForceRebarPath_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = sender as TextBlock;
            Path path = sender as Path;
            string tag = "";
            if (block != null)
            {
                tag = block.Tag.ToString();
                int dex = _canvas.Children.IndexOf(block);
                // A click on the label is redirected to the box path, which is assumed to be the
                // child just before it (see CreateReinforceRebarCheckBox).
                path=_canvas.Children[dex - 1] as Path;
            }
            else if (path != null)
            {
                tag = path.Tag.ToString();
            }
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }
            if (path == null)
            {
                return;
            }
            bool bo = false;
            // A White fill means the toggle is currently off, so the click turns it on
            // (DodgerBlue) and records that in bo.
            if (path.Fill == Brushes.White)
            {
                path.Fill = Brushes.DodgerBlue;
                bo = true;
            }
            else
            {
                path.Fill=Brushes.White;
            }
            if (tag.Equals(DimTag.ReinforceRebarEndU.ToString()))
            {
                if (bo)
                {
                    _reinforceRebarEndUChk.IsChecked=true;
                }
                else
                {
                    _reinforceRebarEndUChk.IsChecked = false;
                }
            }
            else if (tag.Equals(DimTag.ReinforceRebarEndV.ToString()))
            {
                if (bo)
                {
                    _reinforceRebarEndVChk.IsChecked = true;
                }
                else
                {
                    _reinforceRebarEndVChk.IsChecked = false;
                }
            }
            // Every canvas child except the first is removed, and the geometry lists are emptied,
            // before CreateView redraws. This prevents shapes from being duplicated by the
            // rebuild.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        /// <summary>
        /// 创建Rebar路径图形
        /// </summary>
        /// <param name="dir"></param>
        private void CreateRebarPathAndDim(Direction dir)
        {
            WpfRebar rebarGH = new WpfRebar();
            if (dir == Direction.U)
            {
                // The per-direction geometry list is cleared first so that a redraw does not
                // accumulate old bar geometry.
                _rebarPathGeomsU.Clear();
                rebarGH.CreateTopViewRebar(_rebarPathGeomsU, _rebarGradeU, _wpfBox, _rebarDisListU, _rebarDiameterU, Direction.U);

            }
            else if (dir == Direction.V)
            {
                _rebarPathGeomsV.Clear();
                rebarGH.CreateTopViewRebar(_rebarPathGeomsV, _rebarGradeV, _wpfBox, _rebarDisListV, _rebarDiameterV, Direction.V);
            }
            // Only the paths produced by this call are added, because rebarGH is a new WpfRebar
            // for each call.
            foreach (Path path in rebarGH.RebarPaths)
            {
                CanvasAddIn(path);
            }
            if (_DisplayRebarDim.IsChecked == true)
            {
                Point ptSt = new Point();
                Point ptEnd = new Point();
                if (dir == Direction.U)
                {
                    _rebarDimNumListU.Clear();
                    // U dimensions run downward along the edge at outline point 2. The first
                    // dimension covers the start distance to the first bar.
                    ptSt = _topViewOutlinePts[2];
                    ptEnd = new Point(ptSt.X, ptSt.Y - _rebarStartDisU);
                    TextBox textBox = CreateLinearDim(ptSt, ptEnd, DimDirection.Right, 450, DimTag.RebarStartU, Brushes.Blue);
                    _rebarDimNumListU.Add(textBox);
                    if (_rebarFreeEditUChk.IsChecked == true)
                    {
                        // In free-edit mode, there is one dimension per gap between consecutive
                        // keys. The first key is skipped because the start dimension already ends
                        // at it.
                        int i = 0;
                        foreach (KeyValuePair<double, List<RebarGeom>> kv in _rebarDisListU)
                        {
                            if (i != 0)
                            {
                                ptSt = ptEnd;
                                ptEnd = new Point(ptEnd.X, _topViewOutlinePts[2].Y - kv.Key);
                                TextBox textBox2 = CreateLinearDim(ptSt, ptEnd, DimDirection.Right, 450, DimTag.RebarU, Brushes.Blue);
                                _rebarDimNumListU.Add(textBox2);
                            }
                            i++;
                        }
                    }
                    else
                    {
                        // Without free edit, one dimension spans all regular spacings. Both
                        // operands are cast to int before dividing, so _rebarSpaceU must be at
                        // least 1. For example, BoxVertical 3000, start 50 and spacing 200 give
                        // 2950/200 = 14.
                        int middleIndex = (int)(_wpfBox.BoxVertical - _rebarStartDisU) / (int)_rebarSpaceU;
                        // If the leftover after the last spacing is below the protection cover,
                        // one spacing is removed. In the example above, 3000 − 2800 − 50 = 150 is
                        // at least a cover of 15, so 14 is kept.
                        if ((_wpfBox.BoxVertical - middleIndex * _rebarSpaceU - _rebarStartDisU) < _protectThickness)
                        {
                            middleIndex--;
                        }
                        ptSt = ptEnd;
                        ptEnd = new Point(ptEnd.X, ptEnd.Y - middleIndex * _rebarSpaceU);
                        TextBox textBox2 = CreateLinearDim(ptSt, ptEnd, DimDirection.Right, 450, DimTag.RebarMiddleU, Brushes.Blue);
                    }
                    // The last dimension runs from the last bar to outline point 1. Its length
                    // becomes the end distance, for example 3000 − 50 − 2800 = 150.
                    ptSt = ptEnd;
                    ptEnd = _topViewOutlinePts[1];
                    TextBox textBox3 = CreateLinearDim(ptSt, ptEnd, DimDirection.Right, 450, DimTag.RebarEndU);
                    _rebarDimNumListU.Add(textBox3);
                    // This writes the derived end distance back into the field and the textbox.
                    // CreateRebarV later reads _rebarEndDisV, the V counterpart of this value.
                    _rebarEndDisU = ptSt.Y - ptEnd.Y;
                    _rebarEndDisUTxt.Text = _rebarEndDisU.ToString();
                }
                else if (dir == Direction.V)
                {
                    _rebarDimNumListV.Clear();
                    // V dimensions run rightward along the edge at outline point 3, mirroring the
                    // U chain but in X.
                    ptSt = _topViewOutlinePts[3];
                    ptEnd = new Point(ptSt.X + _rebarStartDisV, ptSt.Y);
                    TextBox textBox = CreateLinearDim(ptSt, ptEnd, DimDirection.Down, 450, DimTag.RebarStartV, Brushes.Blue);
                    _rebarDimNumListV.Add(textBox);
                    if (_rebarFreeEditVChk.IsChecked == true)
                    {
                        int i = 0;
                        foreach (KeyValuePair<double, List<RebarGeom>> kv in _rebarDisListV)
                        {
                            if (i != 0)
                            {
                                ptSt = ptEnd;
                                ptEnd = new Point(_topViewOutlinePts[3].X + kv.Key, ptEnd.Y);
                                TextBox textBox2 = CreateLinearDim(ptSt, ptEnd, DimDirection.Down, 450, DimTag.RebarV, Brushes.Blue);
                                _rebarDimNumListV.Add(textBox2);
                            }
                            i++;
                        }
                    }
                    else
                    {
                        // This is the same truncating count as in the U branch, using
                        // BoxHorizontal and _rebarSpaceV. _rebarSpaceV likewise must be at least
                        // 1.
                        int middleIndex = (int)(_wpfBox.BoxHorizontal - _rebarStartDisV) / (int)_rebarSpaceV;
                        if ((_wpfBox.BoxHorizontal - middleIndex * _rebarSpaceV - _rebarStartDisV) < _protectThickness)
                        {
                            middleIndex--;
                        }
                        ptSt = ptEnd;
                        ptEnd = new Point(ptEnd.X + middleIndex * _rebarSpaceV, ptEnd.Y);
                        TextBox textBox2 = CreateLinearDim(ptSt, ptEnd, DimDirection.Down, 450, DimTag.RebarMiddleV, Brushes.Blue);
                    }
                    ptSt = ptEnd;
                    ptEnd = _topViewOutlinePts[2];
                    TextBox textBox3 = CreateLinearDim(ptSt, ptEnd, DimDirection.Down, 450, DimTag.RebarEndV);
                    _rebarDimNumListV.Add(textBox3);
                    // The V end distance is measured in X from the last bar to outline point 2.
                    _rebarEndDisV = ptEnd.X - ptSt.X;
                    _rebarEndDisVTxt.Text = _rebarEndDisV.ToString();
                }
            }
        }

        /// <summary>
        /// 创建V向钢筋
        /// </summary>
        private void CreateRebarV()
        {
            Point minPt = _wpfBox.MinPoint;
            Point maxPt = _wpfBox.MaxPoint;
            if (_rebarDisListV.Count == 0)
            {
                double dis = minPt.X + _rebarStartDisV;
                double value = _rebarStartDisV;
                RebarGeom geoMid = CreateRebarGeomV(GetRebarExtendInfoV(), dis);//创建中间钢筋集合
                _rebarDisListV.Add(value, new List<RebarGeom>() { geoMid });
                while (true)
                {
                    value += _rebarSpaceV;
                    dis += _rebarSpaceV;
                    // The loop stops once a bar would lie inside the right-hand protection cover.
                    // The last bar kept is the one at or before maxPt.X − _protectThickness.
                    if (dis > maxPt.X - _protectThickness)
                    {
                        break;
                    }
                    RebarGeom geo = CreateRebarGeomV(GetRebarExtendInfoV(), dis);
                    _rebarDisListV.Add(value, new List<RebarGeom>() { geo });
                }
            }
            List<double> plcaeDisKeys = new List<double>();
            //遍历_trussPlaceDisList进行钢筋遮挡
            foreach (KeyValuePair<double, List<RebarGeom>> kv in _rebarDisListV)
            {
                //钢筋的世界坐标
                double dis = _minPt.X + kv.Key;
                // Truss shielding for V bars applies only when trusses run in the V direction. The
                // omit rules are the same as for U bars.
                if (_trussDir.Equals("V"))
                {
                    if (_trussMidRebarOmitChk.IsChecked == true)
                    {
                        foreach (var plcaeKV in _trussPlaceDisList)
                        {
                            double plcaeDis = plcaeKV.Key;
                            if (dis == plcaeDis)
                            {
                                plcaeDisKeys.Add(kv.Key);
                                break;
                            }
                        }
                    }
                    else if (_trussBoxRebarOmitChk.IsChecked == true)
                    {
                        foreach (var plcaeKV in _trussPlaceDisList)
                        {
                            double plcaeDis = plcaeKV.Key;
                            // A V bar is removed when its full width lies within 40 of a truss
                            // position. For example, with diameter 10 and a truss at 500, bar
                            // centres from 465 to 535 are removed.
                            if (dis-_rebarDiameterV/2 >= plcaeDis - 40 && dis+_rebarDiameterV/2 <= plcaeDis + 40)
                            {
                                plcaeDisKeys.Add(kv.Key);
                                break;
                            }
                        }
                    }
                }
            }
            //删除被桁架遮挡的钢筋
            for (int j = 0; j < plcaeDisKeys.Count; j++)
            {
                _rebarDisListV.Remove(plcaeDisKeys[j]);
            }
            CreateRebarPathAndDim(Direction.V);
            if (_isDoubleClick)
            {
                return;
            }
            // For a prestressed load-bearing composite slab, three fixed V bars are drawn at each
            // end instead of the optional end reinforcement. No toggle box is drawn in that case.
            if (_floorSlabType == FloorSlabType.预应力受力叠合楼板)
            {
                WpfRebar rebarGH = new WpfRebar();
                // The first start bar sits at the protection cover from the left edge and spans
                // the full height inside the top and bottom cover.
                Point iPt1 = new Point(_minPt.X + _protectThickness, _maxPt.Y - _protectThickness);
                Point iPt2 = new Point(iPt1.X, _minPt.Y + _protectThickness);
                Path path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarStartV);
                CanvasAddIn(path);
                // The bars are spaced 30 apart. With _minPt.X 0 and cover 15, the start bars sit
                // at X 15, 45 and 75.
                int WYDIS_top = 30;
                iPt1 = new Point(iPt1.X + WYDIS_top, _maxPt.Y - _protectThickness);
                iPt2 = new Point(iPt1.X, _minPt.Y + _protectThickness);
                path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarStartV);
                CanvasAddIn(path);
                iPt1 = new Point(iPt1.X + WYDIS_top, _maxPt.Y - _protectThickness);
                iPt2 = new Point(iPt1.X, _minPt.Y + _protectThickness);
                path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarStartV);
                CanvasAddIn(path);
                // Dimensions the gap from the innermost start bar to the first regular bar at
                // _minPt.X + _rebarStartDisV.
                CreateLinearDim(new Point(iPt1.X, _maxPt.Y), new Point(_minPt.X + _rebarStartDisV, _maxPt.Y), DimDirection.Down, HOLE_DIM_OFFSET_TEXT, DimTag.ReinforceRebarEndV);

                // The end group mirrors the start group, stepping leftward by 30 from the
                // right-hand cover.
                iPt1 = new Point(_maxPt.X - _protectThickness, _maxPt.Y - _protectThickness);
                iPt2 = new Point(iPt1.X, _minPt.Y + _protectThickness);
                path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarEndV);
                CanvasAddIn(path);
                iPt1 = new Point(iPt1.X - WYDIS_top, _maxPt.Y - _protectThickness);
                iPt2 = new Point(iPt1.X, _minPt.Y + _protectThickness);
                path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarEndV);
                CanvasAddIn(path);
                
                iPt1 = new Point(iPt1.X - WYDIS_top, _maxPt.Y - _protectThickness);
                iPt2 = new Point(iPt1.X, _minPt.Y + _protectThickness);
                path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarEndV);
                CanvasAddIn(path);
                // Uses _rebarEndDisV, which CreateRebarPathAndDim has just refreshed, but only
                // when dimensions were displayed.
                CreateLinearDim(new Point(iPt1.X, _maxPt.Y), new Point(_maxPt.X - _rebarEndDisV, _maxPt.Y), DimDirection.Down, HOLE_DIM_OFFSET_TEXT, DimTag.ReinforceRebarEndV);

            }
            else
            {
                if (_reinforceRebarStartVChk.IsChecked == true)
                {
                    CreateReinforceRebarStartV();
                    if (_DisplayRebarDim.IsChecked == true)
                    {
                        CreateLinearDim(_topViewOutlinePts[3], new Point(_topViewOutlinePts[3].X + _reinforceRebarStartDisV, _topViewOutlinePts[3].Y), DimDirection.Down, HOLE_DIM_OFFSET_TEXT, DimTag.ReinforceRebarStartV, Brushes.Blue);
                    }
                }
                // The V toggle box is placed 120 to the right of outline point 2, at 20 past the Y
                // of outline point 3.
                Point ptReinforceV = new Point(_topViewOutlinePts[2].X+120, _topViewOutlinePts[3].Y+20);
                CreateReinforceRebarCheckBox(ptReinforceV, DimTag.ReinforceRebarEndV);
                if (_reinforceRebarEndVChk.IsChecked == true)
                {
                    CreateReinforceRebarEndV();
                    if (_DisplayRebarDim.IsChecked == true)
                    {
                        CreateLinearDim(new Point(_topViewOutlinePts[2].X - _reinforceRebarEndDisV, _topViewOutlinePts[2].Y), _topViewOutlinePts[2], DimDirection.Down, HOLE_DIM_OFFSET_TEXT, DimTag.ReinforceRebarEndV, Brushes.Blue);
                    }
                }
            }
        }
        /// <summary>
        /// 清空绘图及相关参数
        /// </summary>
        private void ClearList()
        {
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _trussPlaceDisList.Clear();
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            _rebarDisListU.Clear();
            _rebarDisListV.Clear();
            _hoistPoints.Clear();
        }
        //添加V向端部加强筋
        private void CreateReinforceRebarStartV()
        {
            Point iPt1 = new Point(_topViewOutlinePts[3].X + _reinforceRebarStartDisV, _topViewOutlinePts[3].Y - _protectThickness);
            Point iPt2 = new Point(iPt1.X, _topViewOutlinePts[0].Y + _protectThickness);
            WpfRebar rebarGH = new WpfRebar();
            Path path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarStartV);
            CanvasAddIn(path);
        }
        //添加V向端部加强筋
        private void CreateReinforceRebarEndV()
        {
            Point iPt1 = new Point(_topViewOutlinePts[2].X - _reinforceRebarEndDisV, _topViewOutlinePts[2].Y - _protectThickness);
            Point iPt2 = new Point(iPt1.X, _topViewOutlinePts[1].Y + _protectThickness);
            WpfRebar rebarGH = new WpfRebar();
            Path path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, iPt1, iPt2, _reinforceRebarEndDiameterV, Direction.V, RebarType.ReinforceRebarEndV);
            CanvasAddIn(path);
        }
        //CreateReinforceRebarStart
        private void CreateReinforceRebarStartU()
        {
            Point iPt1 = new Point(_topViewOutlinePts[2].X - _protectThickness, _topViewOutlinePts[2].Y - _reinforceRebarStartDisU);
            Point iPt2 = new Point(_topViewOutlinePts[3].X + _protectThickness, iPt1.Y);
            WpfRebar rebarGH = new WpfRebar();
            Path path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeU, iPt1, iPt2, _reinforceRebarStartDiameterU, Direction.U, RebarType.ReinforceRebarStartU);
            CanvasAddIn(path);
        }
        //CreateReinforceRebarEnd
        private void CreateReinforceRebarEndU()
        {
            Point iPt1 = new Point(_topViewOutlinePts[1].X - _protectThickness, _topViewOutlinePts[1].Y + _reinforceRebarEndDisU);
            Point iPt2 = new Point(_topViewOutlinePts[0].X + _protectThickness, iPt1.Y);
            WpfRebar rebarGH = new WpfRebar();
            Path path = rebarGH.CreateSingleRebar(_rebarPathGeoms, _rebarGradeU, iPt1, iPt2, _reinforceRebarEndDiameterU, Direction.U, RebarType.ReinforceRebarEndU);
            CanvasAddIn(path);
        }
        //CreateTopViewRebarExtendDim
        private void CreateTopViewRebarExtendDim()
        {
            if (_DisplayRebarDim.IsChecked == true)
            {
                Point iPt1 = new Point();
                Point iPt2 = new Point();
                if (_rebarStartExtendUChk.IsChecked == true)
                {
                    // The U start extension is measured leftward from outline point 3, and the U
                    // end extension rightward from outline point 2.
                    iPt1 = _topViewOutlinePts[3];
                    iPt2 = new Point(iPt1.X - _rebarStartExtendLenU, iPt1.Y);
                    CreateLinearDim(iPt1, iPt2, DimDirection.Down, HOLE_DIM_OFFSET_TEXT*2, DimTag.RebarStartExtendU, Brushes.Blue);
                }
                if (_rebarEndExtendUChk.IsChecked == true)
                {
                    iPt1 = _topViewOutlinePts[2];
                    iPt2 = new Point(iPt1.X + _rebarEndExtendLenU, iPt1.Y);
                    CreateLinearDim(iPt1, iPt2, DimDirection.Down, HOLE_DIM_OFFSET_TEXT*2, DimTag.RebarEndExtendU, Brushes.Blue);
                }
                //V向
                if (_rebarStartExtendVChk.IsChecked == true)
                {
                    // The V start extension is measured from outline point 2 toward +Y, and the V
                    // end extension from outline point 1 toward −Y.
                    iPt1 = _topViewOutlinePts[2];
                    iPt2 = new Point(iPt1.X, iPt1.Y + _rebarStartExtendLenV);
                    CreateLinearDim(iPt1, iPt2, DimDirection.Right, HOLE_DIM_OFFSET_TEXT * 2, DimTag.RebarStartExtendV, Brushes.Blue);
                }
                if (_rebarEndExtendVChk.IsChecked == true)
                {
                    iPt1 = _topViewOutlinePts[1];
                    iPt2 = new Point(iPt1.X, iPt1.Y - _rebarEndExtendLenV);
                    CreateLinearDim(iPt1, iPt2, DimDirection.Right, HOLE_DIM_OFFSET_TEXT * 2, DimTag.RebarEndExtendV, Brushes.Blue);
                }
            }
        }
    }
}
