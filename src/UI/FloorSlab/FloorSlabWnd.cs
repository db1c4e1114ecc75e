/*
 * Draws parts of a floor-slab drawing onto the shared WPF canvas. It covers the prestressed wires
 * and their spacing dimensions, the prestress layout band, the truss bars in top view, and the
 * front-view bottom rebar with cross-bar and extra-bar sections. Coordinates are built around the
 * point (5000, 5000), using the top-view outline points and the _minPt/_maxPt bounds computed
 * elsewhere in the class. CreatePrestressOutline returns the band corners that
 * CreatePrestressRebar expects. The clickable "是否弯钩" boxes sync the hook and bend checkboxes, then
 * clear the canvas except its first child and rebuild everything through CreateView(false).
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using System;
using PCBIM.Model;
using PCBIM.Enum;
using PCBIM.Model.JsonData;
using PCBIM.Config;
using static PCBIM.Enum.WpfEnum;
using altelor.pcbim.common;
using altelor.pcbim;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : frmBase, IWnd
    {
        #region Part1 前立面形式配筋
        /// <summary>
        /// 创建预应力钢丝
        /// </summary>
        private void CreatePrestressRebar(List<Point> prestressOutlinePts)
        {
            //画钢丝
            var rebar = new WpfRebar();
            // Goes in the same argument slot that CreatePrestressOutline fills with its line
            // thickness of 5.
            double scaleZoom = 2;
            double sumDis = 0;
            for (int i = 0; i < _prestressDisList.Count - 1; i++)
            {
                var dis = _prestressDisList[i];
                sumDis += dis;
                var pt1 = new Point(prestressOutlinePts[3].X, prestressOutlinePts[3].Y - sumDis);
                // Both ends take their Y from corner 3, so each guide line is horizontal and spans
                // the band's full length.
                var pt2 = new Point(prestressOutlinePts[2].X, prestressOutlinePts[3].Y - sumDis);
                var l = WpfPublicHelper.CreateLine(pt1, pt2, scaleZoom, Brushes.Black);
                l.StrokeDashArray = new DoubleCollection { 20, 20 };
                CanvasAddIn(l);
            }
            // The sum is reset so this second pass recomputes the same Y positions for the actual
            // wires and their dimensions.
            sumDis = 0;
            for (int i = 0; i < _prestressDisList.Count - 1; i++)
            {
                var dis = _prestressDisList[i];
                sumDis += dis;
                double extLenLeft = 0;
                double extLenRight = 0;
                if (_prestressStartExtendChk.IsChecked == true)
                {
                    // Extension lengths are stored negated, so adding this to corner 3's X moves
                    // the start left. For example, 300 puts the start 300 left of the slab edge.
                    // An unchecked box leaves the wire ending at the slab edge.
                    extLenLeft = -WpfPublicHelper.String2Double(_prestressStartExtendLenTxt.Text, 0);
                }
                if (_prestressEndExtendChk.IsChecked == true)
                {
                    extLenRight = -WpfPublicHelper.String2Double(_prestressEndExtendLenTxt.Text, 0);
                }
                var pt1 = new Point(_topViewOutlinePts[3].X + extLenLeft, prestressOutlinePts[3].Y - sumDis);
                var pt2 = new Point(_topViewOutlinePts[2].X - extLenRight, prestressOutlinePts[3].Y - sumDis);
                // A wire is created only when its Y lies inside the slab's top-view outline,
                // between corner 0 and corner 3 inclusive. Guide lines outside that range are
                // still drawn.
                if (pt1.Y <= _topViewOutlinePts[3].Y && pt1.Y >= _topViewOutlinePts[0].Y)
                {
                    // String2Double is given 1 here, where the length fields are given 0.
                    double diameter = WpfPublicHelper.String2Double(_prestressDiaTxt.Text, 1);//钢筋直径
                    // The same _prestressRebarPathGeoms collection is read after the loop for the
                    // first and last wire positions. The offset dimensions therefore depend on
                    // what this call records there.
                    var path = rebar.CreateSingleRebar(_prestressRebarPathGeoms, "预应力螺旋肋钢丝", pt1, pt2, diameter, Direction.U, RebarType.PrestressRebar, null);
                    path.Stroke = Brushes.Cyan;
                    path.Fill = Brushes.Cyan;
                    CanvasAddIn(path);
                }
                //显示钢丝距离
                pt1 = new Point(prestressOutlinePts[3].X, prestressOutlinePts[3].Y - sumDis + dis);
                // The dimension spans from the previous cumulative line down to the current one.
                // With [50, 100], the second dimension runs from 50 to 150 above corner 3.
                pt2 = new Point(pt1.X, pt1.Y - dis);
                // Even and odd gaps alternate between the left and right sides, so neighbouring
                // dimensions sit on opposite sides of the band.
                if(i%2 == 0)
                {
                    CreateLinearDim(pt1, pt2, DimDirection.Left, 150, DimTag.OutlineV);
                }
                else
                {
                    CreateLinearDim(pt1, pt2, DimDirection.Right, 150, DimTag.OutlineV);
                }
            }
            // The remaining gap, from the last drawn line to band corner 0, is dimensioned on the
            // left.
            if(_prestressDisList.Count % 2 == 0)
            {
                CreateLinearDim(new Point(prestressOutlinePts[3].X, prestressOutlinePts[3].Y - sumDis), prestressOutlinePts[0], DimDirection.Left, 150, DimTag.OutlineV);
            }
            else
            {
                CreateLinearDim(new Point(prestressOutlinePts[3].X, prestressOutlinePts[3].Y - sumDis), prestressOutlinePts[0], DimDirection.Left, 150, DimTag.OutlineV);
            }

            //显示预应力偏移距离
            var st = _topViewOutlinePts[3];
            Point en;
            // With no recorded wires, the offset dimensions are skipped. The first and last
            // entries follow the collection's enumeration order.
            if (_prestressRebarPathGeoms.Any())
            {
                var pt1_end = _prestressRebarPathGeoms.First().Value.LocationPts.First();
                var pt2_end = _prestressRebarPathGeoms.Last().Value.LocationPts.First();
                en = new Point(st.X, pt1_end.Y);
                // Dimensions the offset from slab corner 3 to the first wire, and then from corner
                // 0 to the last wire, both 450 out on the left.
                CreateLinearDim(st, en, DimDirection.Left, 450, DimTag.PrestressOffsetDim);
                st = _topViewOutlinePts[0];
                en = new Point(st.X, pt2_end.Y);
                CreateLinearDim(st, en, DimDirection.Left, 450, DimTag.PrestressOffsetDim);
            }

            //先右后左
            if (_prestressStartExtendChk.IsChecked == true)
            {
                // Start and end extensions are dimensioned horizontally in blue. The start runs
                // left from corner 3 and the end runs right from corner 2.
                st = _topViewOutlinePts[3];
                en = new Point(st.X - WpfPublicHelper.String2Double(_prestressStartExtendLenTxt.Text, 0), st.Y);
                CreateLinearDim(st, en, DimDirection.Down, 450, DimTag.PrestressStartExtendDim, Brushes.Blue);
            }
            if (_prestressEndExtendChk.IsChecked == true)
            {
                st = _topViewOutlinePts[2];
                en = new Point(st.X + WpfPublicHelper.String2Double(_prestressEndExtendLenTxt.Text, 0), st.Y);
                CreateLinearDim(st, en, DimDirection.Down, 450, DimTag.PrestressEndExtendDim, Brushes.Blue);
            }
        }
        /// <summary>
        /// 添加图形元素
        /// </summary>
        /// <param name="shape"></param>
        private void CanvasAddIn(Shape shape)
        {
            // Children are appended in drawing order. The hook-box handler relies on this, because
            // it finds a box path at the index just before its label.
            _canvas.Children.Add(shape);
        }
        private void CanvasRemove(Shape shape)
        {
            _canvas.Children.Remove(shape);
        }
        private void CanvasRemove(int index)
        {
            _canvas.Children.RemoveAt(index);
        }
        /// <summary>
        /// 创建预应力布置区域
        /// </summary>
        /// <returns></returns>
        private List<Point> CreatePrestressOutline()
        {
            //预应力边缘至楼板距离
            double disToOutline = (_prestressModelWidth - _floorSlabWidth) / 2 - _prestressWidthOffset;
            // Band corners: 0 and 1 are the upper edge (smaller Y), 2 and 3 the lower edge. The
            // band extends 800 past each slab end. For example, length 3000, model width 1200,
            // slab width 1000 and offset 0 give disToOutline 100, X from 2700 to 7300, and Y from
            // 4300 to 5500.
            List<Point> prestressOutlinePts = new List<Point>();
            prestressOutlinePts.Add(new Point(5000 - _floorSlabLength / 2 - 800, 5000 - disToOutline - _prestressModelWidth / 2));
            prestressOutlinePts.Add(new Point(5000 + _floorSlabLength / 2 + 800, 5000 - disToOutline - _prestressModelWidth / 2));
            prestressOutlinePts.Add(new Point(5000 + _floorSlabLength / 2 + 800, 5000 - disToOutline + _prestressModelWidth / 2));
            prestressOutlinePts.Add(new Point(5000 - _floorSlabLength / 2 - 800, 5000 - disToOutline + _prestressModelWidth / 2));

            // Only the two long edges, 0-1 and 3-2, are drawn. The short ends stay open.
            var thickNess = 5;
            var l1 = WpfPublicHelper.CreateLine(prestressOutlinePts[0], prestressOutlinePts[1], thickNess, Brushes.YellowGreen);
            var l2 = WpfPublicHelper.CreateLine(prestressOutlinePts[3], prestressOutlinePts[2], thickNess, Brushes.YellowGreen);
            CanvasAddIn(l1);
            CanvasAddIn(l2);

            // The band width is dimensioned on the right. The blue dimension below gives the
            // distance from slab corner 3 to the band's lower edge.
            CreateLinearDim(prestressOutlinePts[1], prestressOutlinePts[2], DimDirection.Right, 150, DimTag.OutlineV);

            var pt1 = _topViewOutlinePts[3];
            var pt2 = new Point(pt1.X, prestressOutlinePts[3].Y);
            CreateLinearDim(pt1, pt2, DimDirection.Right, 150, DimTag.PrestressOffsetDim, Brushes.Blue);

            return prestressOutlinePts;
        }
        /// <summary>
        /// 创建桁架筋顶视图路径
        /// </summary>
        private void CreateTopViewTruss()
        {
            // _trussGeoms is rebuilt on every call. _trussPlaceDisList is kept between calls: when
            // it already holds entries, those positions are reused instead of being recomputed.
            _trussGeoms.Clear();
            List<double> disList = new List<double>();
            WpfTruss wpfTruss = new WpfTruss();
            TrussGradeConfig trussConfig = new TrussGradeConfig(_trussGrade);
            //桁架筋放置方式1
            if (_trussDir.Equals(Direction.U.ToString()))
            {
                // Auto placement puts the first truss _trussEdgeDis from the edge and spreads the
                // rest evenly. For example, width 1200, edge distance 150 and 3 trusses give a
                // spacing of 450 and distances 150, 600 and 1050. Keys are absolute Y values
                // measured down from _maxPt.Y.
                if (_trussPlaceDisList.Count == 0)
                {
                    //动态计算桁架筋摆放位置
                    TrussGeom geom = CreateNewTrussGeom(_trussEdgeDis, Direction.U, _trussGrade);
                    _trussPlaceDisList.Add(_maxPt.Y - _trussEdgeDis, new List<TrussGeom> { geom });
                    double disSpace = (_floorSlabWidth - _trussEdgeDis * 2) / (_trussNumber - 1);
                    for (int i = 0; i < _trussNumber - 1; i++)
                    {
                        double dis = disSpace * (i + 1) + _trussEdgeDis;
                        TrussGeom newGeom = CreateNewTrussGeom(dis, Direction.U, _trussGrade);
                        _trussPlaceDisList.Add(_maxPt.Y - dis, new List<TrussGeom> { newGeom });
                    }
                }
                // One position key can carry several truss geometries. Each one adds its top-view
                // path to wpfTruss, and those paths are put on the canvas only at the end of the
                // method.
                foreach (var pt in _trussPlaceDisList)
                {
                    disList.Add(pt.Key);
                    var geoms = pt.Value;
                    foreach (var geom in geoms)
                    {
                        wpfTruss.CreateTopViewTruss(_trussGeoms, geom.StartPt, geom.EndPt, trussConfig, geom.TrussDir);
                    }
                }
                //标注桁架放置距离
                if (_DisplayTrussDim.IsChecked == true)
                {
                    // Dimensions form a chain that starts at _maxPt and steps through each key in
                    // enumeration order. The chain ends with a closing dimension to _minPt.Y
                    // tagged plain "TrussDim". The others are tagged TrussDim0, TrussDim1 and so
                    // on.
                    int j = 0;
                    Point lastPt = _maxPt;
                    foreach (var pt in _trussPlaceDisList)
                    {
                        double y = pt.Key;
                        var p = new Point(lastPt.X, y);
                        string tag = "TrussDim" + j.ToString();
                        // The last indexed dimension is always drawn in the default colour. The
                        // earlier ones turn blue when placement rule 2 is checked.
                        if (j == _trussPlaceDisList.Count - 1)
                        {
                            CreateTrussDim(lastPt, p, DimDirection.Left, 200, tag);
                        }
                        else
                        {

                            if (_trussPlaceRule2.IsChecked == true)
                            {
                                CreateTrussDim(lastPt, p, DimDirection.Left, 200, tag, Brushes.Blue);
                            }
                            else
                            {
                                CreateTrussDim(lastPt, p, DimDirection.Left, 200, tag);
                            }

                        }
                        j++;
                        lastPt = p;
                    }
                    CreateTrussDim(lastPt, new Point(_maxPt.X, _minPt.Y), DimDirection.Left, 200, "TrussDim");
                }
            }
            else if (_trussDir.Equals(Direction.V.ToString()))
            {
                // The V direction mirrors the U branch. It uses the slab length, and its keys are
                // X values measured right from _minPt.X.
                if (_trussPlaceDisList.Count == 0)
                {
                    //动态计算桁架筋摆放位置
                    TrussGeom geom = CreateNewTrussGeom(_trussEdgeDis, Direction.V, _trussGrade);
                    _trussPlaceDisList.Add(_minPt.X + _trussEdgeDis, new List<TrussGeom> { geom });
                    double disSpace = (_floorSlabLength - _trussEdgeDis * 2) / (_trussNumber - 1);
                    for (int i = 0; i < _trussNumber - 1; i++)
                    {
                        double dis = disSpace * (i + 1) + _trussEdgeDis;
                        TrussGeom newGeom = CreateNewTrussGeom(dis, Direction.V, _trussGrade);
                        _trussPlaceDisList.Add(_minPt.X + dis, new List<TrussGeom> { newGeom });
                    }
                }
                foreach (var pt in _trussPlaceDisList)
                {
                    disList.Add(pt.Key);
                    var geoms = pt.Value;
                    foreach (var geom in geoms)
                    {
                        wpfTruss.CreateTopViewTruss(_trussGeoms, geom.StartPt, geom.EndPt, trussConfig, geom.TrussDir);
                    }
                }
                //标注桁架放置距离
                if (_DisplayTrussDim.IsChecked == true)
                {
                    int j = 0;
                    // The chain starts at the top-left corner, runs rightwards above the slab
                    // through each key, and closes at _maxPt.
                    Point lastPt = new Point(_minPt.X, _maxPt.Y);
                    foreach (var pt in _trussPlaceDisList)
                    {
                        double x = pt.Key;
                        var p = new Point(x, lastPt.Y);
                        string tag = "TrussDim" + j.ToString();
                        if (j == _trussPlaceDisList.Count - 1)
                        {
                            CreateTrussDim(lastPt, p, DimDirection.Up, 200, tag);
                        }
                        else
                        {
                            if (_trussPlaceRule2.IsChecked == true)
                            {
                                CreateTrussDim(lastPt, p, DimDirection.Up, 200, tag, Brushes.Blue);
                            }
                            else
                            {
                                CreateTrussDim(lastPt, p, DimDirection.Up, 200, tag);
                            }
                        }
                        j++;
                        lastPt = p;
                    }
                    CreateTrussDim(lastPt, _maxPt, DimDirection.Up, 200, "TrussDim");
                }

            }
            // The text box shows the keys, which are absolute canvas coordinates rather than
            // distances from the slab edge.
            _trussPlaceTxt.Text = WpfPublicHelper.List2String(disList);
            foreach (var path in wpfTruss.TrussPaths)
            {
                CanvasAddIn(path);
            }
        }

        /// <summary>
        /// Builds one truss, dis away from the top edge (U) or the left edge (V). Its end points
        /// come from whichever length rule is checked. If neither rule is checked, both points stay
        /// at (0,0) and Length is 0.
        /// </summary>
        private TrussGeom CreateNewTrussGeom(double dis, Direction dir, string grade)
        {
            var geom = new TrussGeom();
            Point startPt = new Point();
            Point endPt = new Point();
            if (_trussLengthRule1.IsChecked == true)
            {
                //计算桁架长度:按200模数调整
                double offset = 0;
                if (dir == Direction.U)
                {
                    // Rule 1 trims the truss to a multiple of 200. Length 3050 leaves a remainder
                    // of 50, so the offset is 25 per end and the truss is 3000. Length 3000 has no
                    // remainder, so 100 is trimmed per end and the truss is 2800.
                    double remain = _floorSlabLength % 200d;
                    if (remain == 0)
                    {
                        offset = 100;
                    }
                    else
                    {
                        offset = remain / 2;
                    }
                    startPt = new Point(_minPt.X + offset, _maxPt.Y - dis);
                    endPt = new Point(_maxPt.X - offset, _maxPt.Y - dis);//桁架筋终点
                }
                else if (dir == Direction.V)
                {
                    double remain = _floorSlabWidth % 200d;
                    if (remain == 0)
                    {
                        offset = 100;
                    }
                    else
                    {
                        offset = remain / 2;
                    }
                    startPt = new Point(_minPt.X + dis, _maxPt.Y - offset);
                    endPt = new Point(_minPt.X + dis, _minPt.Y + offset);//桁架筋终点
                }
            }
            else if (_trussLengthRule2.IsChecked == true)
            {
                //计算桁架长度:伸至板端减端部距离
                if (dir == Direction.U)
                {
                    // Rule 2 keeps the truss _trussEndDis short of each slab end.
                    startPt = new Point(_minPt.X + _trussEndDis, _maxPt.Y - dis);
                    endPt = new Point(_maxPt.X - _trussEndDis, _maxPt.Y - dis);
                }
                else if (dir == Direction.V)
                {
                    startPt = new Point(_minPt.X + dis, _maxPt.Y - _trussEndDis);
                    endPt = new Point(_minPt.X + dis, _minPt.Y + _trussEndDis);
                }
            }
            geom.StartPt = startPt;
            geom.EndPt = endPt;
            geom.TrussDir = dir;
            geom.Grade = grade;
            geom.ValueZ = 0;//三角形顶立面钢筋参数需要
            //立面钢筋参数
            if (dir == Direction.U)
            {
                // Length is the span along the truss direction: the X difference for U and the Y
                // difference for V.
                geom.Length = Math.Abs(startPt.X - endPt.X);
            }
            else if (dir == Direction.V)
            {
                geom.Length = Math.Abs(startPt.Y - endPt.Y);
            }
            return geom;
        }

        /// <summary>
        /// The outline is drawn before the rebar so the bars are added after it. Trusses are added
        /// only for the two truss slab types.
        /// </summary>
        private void CreateFrontView()
        {
            //绘制钢筋构件
            CreateOutline(OutlineType.FrontOutline);//制作型板板长板宽的矩形框
            CreateFrontViewRebar();
            if (_floorSlabType == FloorSlabType.单向桁架叠合楼板 || _floorSlabType == FloorSlabType.双向桁架叠合楼板)
            {
                //显示上部桁架筋
                CreateFrontViewTruss();
            }
        }

        private void CreateFrontViewRebar()
        {
            Point p1 = new Point();
            Point p2 = new Point();
            //底部钢筋起始坐标
            if (_rebarUBottom)
            {
                // The front view's centre line sits 1500 above the top view's upper edge. The bar
                // centre rises from the bottom face by the cover plus half the U diameter, for
                // example 15 + 4 = 19. When U is not the bottom layer, it rises by a further V
                // diameter so the V bars fit beneath.
                p1 = new Point(5000 - _floorSlabLength / 2 + _protectThickness, 5000 - _floorSlabWidth / 2 - 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterU / 2);
            }
            else
            {
                p1 = new Point(5000 - _floorSlabLength / 2 + _protectThickness, 5000 - _floorSlabWidth / 2 - 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterU / 2 - _rebarDiameterV);
            }

            // 结束点
            p2 = new Point(p1.X + _floorSlabLength - _protectThickness * 2, p1.Y);
            if (_rebarStartExtendUChk.IsChecked == true)
            {
                // 起点延伸，则起点减去保护层厚度和延伸长度
                p1.X = p1.X - _protectThickness - _rebarStartExtendLenU;
            }
            if (_rebarEndExtendUChk.IsChecked == true)
            {
                p2.X = p2.X + _protectThickness + _rebarEndExtendLenU;
            }
            var rebar = new WpfRebar();
            if (_rebarStartHookUChk.IsChecked == true)
            {
                //起始点需要添加钢筋直径，因为钢筋是从轮廓线开始布置的
                p1.X = p1.X + _rebarDiameterU + WpfPublicHelper.ParseLengthContainsD(_rebarStartHookDiameterU, _rebarDiameterU) / 2;
            }
            if (_rebarEndHookUChk.IsChecked == true)
            {
                p2.X = p2.X - _rebarDiameterU - WpfPublicHelper.ParseLengthContainsD(_rebarEndHookDiameterU, _rebarDiameterU) / 2;
            }

            // The extension and hook details are passed to the path builder together with the
            // already adjusted end points.
            var data = GetRebarExtendInfoU();
            //绘制U向底部钢筋
            var path1 = rebar.CreateFrontViewRebarPath(p1, p2, _rebarDiameterU, data, RebarType.FrontViewRebarU);
            CanvasAddIn(path1);

            //绘制V向底部钢筋
            foreach (var v in _rebarDisListV)
            {
                // Each V bar is drawn as a section at its key offset from slab corner 3. It
                // touches the U bar: it sits above when U is the bottom layer and below otherwise,
                // with centres dU/2 + dV/2 apart.
                var x = _topViewOutlinePts[3].X + v.Key;
                Point pt = new Point();
                if (_rebarUBottom)
                {
                    pt = new Point(x, p1.Y - _rebarDiameterU / 2 - _rebarDiameterV / 2);
                }
                else
                {
                    pt = new Point(x, p1.Y + _rebarDiameterU / 2 + _rebarDiameterV / 2);
                }
                var path = rebar.CreateSingleRebarSection(pt, _rebarDiameterV, RebarType.FrontViewRebarV);
                CanvasAddIn(path);
            }
            //起始点附加钢筋
            if (_reinforceRebarStartVChk.IsChecked == true)
            {
                Point pt = new Point();
                if (_rebarUBottom)
                {
                    // Extra start bars sit _reinforceRebarStartDisV in from the left slab end.
                    // They follow the same above/below rule, using their own diameter.
                    pt = new Point(5000 - _floorSlabLength / 2 + _reinforceRebarStartDisV, p1.Y - _rebarDiameterU / 2 - _reinforceRebarStartDiameterV / 2);
                }
                else
                {
                    pt = new Point(5000 - _floorSlabLength / 2 + _reinforceRebarStartDisV, p1.Y + _rebarDiameterU / 2 + _reinforceRebarStartDiameterV / 2);
                }
                var path = rebar.CreateSingleRebarSection(pt, _reinforceRebarStartDiameterV, RebarType.ReinforceRebarStartV);
                CanvasAddIn(path);
            }
            //终点附加钢筋
            if (_reinforceRebarEndVChk.IsChecked == true)
            {
                Point pt = new Point();
                if (_rebarUBottom)
                {
                    // Extra end bars are measured inward from the right slab end.
                    pt = new Point(5000 + _floorSlabLength / 2 - _reinforceRebarEndDisV, p1.Y - _rebarDiameterU / 2 - _reinforceRebarEndDiameterV / 2);
                }
                else
                {
                    pt = new Point(5000 + _floorSlabLength / 2 - _reinforceRebarEndDisV, p1.Y + _rebarDiameterU / 2 + _reinforceRebarEndDiameterV / 2);
                }
                var path = rebar.CreateSingleRebarSection(pt, _reinforceRebarEndDiameterV, RebarType.ReinforceRebarEndV);
                CanvasAddIn(path);
            }
            

            // Hook toggle boxes appear only on the two-way truss slab, and only next to ends whose
            // U extension is checked.
            if (_floorSlabType == FloorSlabType.双向桁架叠合楼板)
            {
                //底部Ｕ向弯钩选项
                if (_rebarStartExtendUChk.IsChecked == true)
                {
                    CreateHookCheckBox(new Point(_topViewOutlinePts[0].X - 400, p1.Y + 50), DimTag.RebarStartU);
                }
                //底部Ｕ向弯钩选项
                if (_rebarEndExtendUChk.IsChecked == true)
                {
                    CreateHookCheckBox(new Point(_topViewOutlinePts[1].X + 200, p2.Y + 50), DimTag.RebarEndU);
                }
            }
        }

        private void CreateHookCheckBox(Point pt1, DimTag dimTag)
        {
            // A small square sits to the left of the label, between 25 and 75 below pt1.
            List<Point> points = new List<Point> {
                        new Point(pt1.X - HOLE_DIM_FONT_SIZE, pt1.Y + 25),
                        new Point(pt1.X - 30, pt1.Y + 25),
                        new Point(pt1.X - 30, pt1.Y + 75),
                        new Point(pt1.X - HOLE_DIM_FONT_SIZE, pt1.Y + 75)
                    };
            var path1 = WpfPublicHelper.CreatePathByPoints(points, Brushes.Black, 1, true);
            // The fill shows the current hook state: blue when the matching hook checkbox is
            // checked, white otherwise.
            if ((_rebarStartHookUChk.IsChecked == true && dimTag == DimTag.RebarStartU) ||
                (_rebarEndHookUChk.IsChecked == true && dimTag == DimTag.RebarEndU) ||
                (_rebarStartHookVChk.IsChecked == true && dimTag == DimTag.RebarStartV) ||
                (_rebarEndHookVChk.IsChecked == true && dimTag == DimTag.RebarEndV))
            {
                path1.Fill = Brushes.DodgerBlue;
            }
            else
            {
                path1.Fill = Brushes.White;
            }
            // The box and its label share the tag and the handler, so clicking either one toggles
            // the same end.
            path1.Tag = dimTag.ToString();
            path1.PreviewMouseLeftButtonDown += HookPath_PreviewMouseLeftButtonDown;
            // The box is added immediately before its label. The click handler finds the box at
            // the label's index minus one.
            CanvasAddIn(path1);

            var txt = new TextBlock();
            txt.Text = "是否弯钩";
            txt.FontSize = 75;
            txt.Tag = dimTag.ToString();
            txt.PreviewMouseLeftButtonDown += HookPath_PreviewMouseLeftButtonDown;
            _canvas.Children.Add(txt);
            Canvas.SetLeft(txt, pt1.X);
            Canvas.SetTop(txt, pt1.Y);
        }

        private void HookPath_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A label click is resolved to its box, which is the canvas child just before it. A
            // click with no tag or no box is ignored.
            TextBlock textBlock = sender as TextBlock;
            Path path = sender as Path;
            string type = "";
            if (textBlock != null)
            {
                type = textBlock.Tag.ToString();
                int index = _canvas.Children.IndexOf(textBlock);
                path = _canvas.Children[index - 1] as Path;
            }
            else if (path != null)
            {
                type = path.Tag.ToString();
            }
            if (string.IsNullOrEmpty(type) || path == null)
            {
                return;
            }
            bool isHook = false;
            // A white fill means hook off, so clicking turns it on. Any other fill is treated as
            // on and turned off.
            if (path.Fill == Brushes.White)
            {
                path.Fill = Brushes.DodgerBlue;
                isHook = true;
            }
            else
            {
                path.Fill = Brushes.White;
            }
            if (type.Equals(DimTag.RebarStartU.ToString()))
            {
                if (isHook)
                {
                    // Turning a hook on checks and enables the hook box, clears the bend box and
                    // disables it. Turning it off unchecks the hook and re-enables the bend
                    // option. The same pattern repeats for each of the four ends.
                    _rebarStartHookUChk.IsEnabled = true;
                    _rebarStartHookUChk.IsChecked = true;
                    _rebarStartBendUChk.IsChecked = false;
                    _rebarStartBendUChk.IsEnabled = false;
                }
                else
                {
                    _rebarStartHookUChk.IsChecked = false;
                    _rebarStartBendUChk.IsEnabled = true;
                }
            }
            else if (type.Equals(DimTag.RebarEndU.ToString()))
            {
                if (isHook)
                {
                    _rebarEndHookUChk.IsEnabled = true;
                    _rebarEndHookUChk.IsChecked = true;
                    _rebarEndBendUChk.IsChecked = false;
                    _rebarEndBendUChk.IsEnabled = false;
                }
                else
                {
                    _rebarEndHookUChk.IsChecked = false;
                    _rebarEndBendUChk.IsEnabled = true;
                }
            }
            else if (type.Equals(DimTag.RebarStartV.ToString()))
            {
                if (isHook)
                {
                    _rebarStartHookVChk.IsEnabled = true;
                    _rebarStartHookVChk.IsChecked = true;
                    _rebarStartBendVChk.IsChecked = false;
                    _rebarStartBendVChk.IsEnabled = false;
                }
                else
                {
                    _rebarStartHookVChk.IsChecked = false;
                    _rebarStartBendVChk.IsEnabled = true;
                }
            }
            else if (type.Equals(DimTag.RebarEndV.ToString()))
            {
                if (isHook)
                {
                    _rebarEndHookVChk.IsEnabled = true;
                    _rebarEndHookVChk.IsChecked = true;
                    _rebarEndBendVChk.IsChecked = false;
                    _rebarEndBendVChk.IsEnabled = false;
                }
                else
                {
                    _rebarEndHookVChk.IsChecked = false;
                    _rebarEndBendVChk.IsEnabled = true;
                }
            }

            // Every canvas child except the first is removed and the path collections are emptied
            // before the full redraw. CreateHookCheckBox then recreates the boxes with fills read
            // from the updated checkboxes.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);//创建
        }
        #endregion
    }
}
