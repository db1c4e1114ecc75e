/*
 * Builds the floor-slab drawing on the WPF canvas: the view outlines and titles, the rebar and
 * trusses in the front, left and right views, and the top-view outline dimensions and hole
 * reinforcement bars. All views share one coordinate frame centred on (5000, 5000). The side views
 * sit 1500 beyond the slab edges, and each bar or truss position is built by stacking the precast
 * thickness, the cover and the rebar diameters from that frame. CreateLeftView and CreateRightView
 * draw the outline first, then the rebar, then the trusses, and draw trusses only for the two
 * FloorSlabType values they test. GetRebarExtendInfoU/V turn the extension, hook and bend
 * checkboxes into RebarExtendData objects, which the view rebar builders receive as a U-then-V
 * list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Collections.Generic;
using System.Windows.Shapes;
using PCBIM.Enum;
using PCBIM.Helper;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using OutlineType = PCBIM.Enum.WpfEnum.OutlineType;
using PCBIM.Helper.Wpf;
using PCBIM.Model.JsonData;
using PCBIM.Config;

namespace PCBIM.UI.FloorSlab
{
    public partial class FloorSlabWnd
    {
        /// <summary>
        /// 创建正视图桁架
        /// </summary>
        private void CreateFrontViewTruss()
        {
            // pt is the truss anchor. drawLen is set only in the U branch, where one side-view
            // truss runs along the slab length.
            Point pt = new Point();
            double drawLen = 0;
            // One TrussGradeConfig is built from _trussGrade and shared by every truss drawn in
            // this view.
            TrussGradeConfig trussGradeConfig = new TrussGradeConfig(_trussGrade);

            // With U-direction trusses the front view shows one truss lengthwise plus its three
            // dimensions. With V-direction trusses it shows one cross-section at each placement in
            // _trussPlaceDisList.
            if (_trussDir == Direction.U.ToString())
            {
                // The anchor Y starts at the front view's centre line (5000 - width/2 - 1500),
                // moves to the precast face at +thickness/2, then moves back by the cover and the
                // diameters of the rebar layers under the truss. Which diameters are subtracted
                // depends on _rebarUBottom.
                if(_rebarUBottom)
                {
                    pt.X = 5000 - _floorSlabLength / 2;
                    pt.Y = 5000 - _floorSlabWidth / 2 - 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterU - _rebarDiameterV;
                }
                else
                {
                    pt.X = 5000 - _floorSlabLength / 2;
                    pt.Y = 5000 - _floorSlabWidth / 2 - 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV;
                }

                WpfTruss wpfTruss = new WpfTruss();
                // Rule 1 trims the truss so its drawn length is a multiple of 200. Any other
                // choice uses the fixed end distance at both ends.
                if((bool)_trussLengthRule1.IsChecked)
                {
                    double trussOffset = 0;
                    // Example: a length of 3650 leaves 50, so the offset is 25 and drawLen is
                    // 3600. A length of 3600 leaves 0, so the offset is 100 and drawLen is 3400.
                    // Either way, length minus twice the offset is a multiple of 200.
                    double restLen = _floorSlabLength % 200;
                    if (restLen == 0)
                        trussOffset = 100;
                    else
                        trussOffset = restLen / 2;
                    pt.X = pt.X + trussOffset;
                    drawLen = _floorSlabLength - trussOffset * 2;
                }
                else
                {
                    // Example: length 3600 with _trussEndDis 50 starts the truss 50 in and gives
                    // drawLen 3500. An end distance of half the length or more gives zero or
                    // negative drawLen.
                    pt.X = pt.X + _trussEndDis;
                    drawLen = _floorSlabLength - _trussEndDis * 2;
                }
                // Angle 0 draws the truss along X here. The left and right views pass -90 for
                // their lengthwise trusses.
                wpfTruss.CreateSideViewTruss(pt, drawLen, trussGradeConfig, 0, false);                

                // CreateSideViewTruss fills TrussPaths, and each resulting path is added to the
                // canvas.
                foreach (var item in wpfTruss.TrussPaths)
                {
                    CanvasAddIn(item);
                }

                // Three chained dimensions, 200 below the truss line and all tagged TrussFreeDimU:
                // from _minPt.X to the truss start, the truss itself, and the truss end to
                // _maxPt.X. Together they span _minPt.X to _maxPt.X.
                CreateLinearDim(new Point(_minPt.X, pt.Y), pt, DimDirection.Down, 200, DimTag.TrussFreeDimU);
                CreateLinearDim(pt, new Point(pt.X + drawLen, pt.Y), DimDirection.Down, 200, DimTag.TrussFreeDimU);
                CreateLinearDim(new Point(pt.X + drawLen, pt.Y), new Point(_maxPt.X, pt.Y), DimDirection.Down, 200, DimTag.TrussFreeDimU);
            }
            else if (_trussDir == Direction.V.ToString())
            {
                if (_rebarUBottom)
                {
                    pt.X = 5000 - _floorSlabLength / 2;
                    pt.Y = 5000 - _floorSlabWidth / 2 - 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterU;
                }
                else
                {
                    pt.X = 5000 - _floorSlabLength / 2;
                    pt.Y = 5000 - _floorSlabWidth / 2 - 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterU - _rebarDiameterV;
                }

                // Each placement key becomes the section's X directly, with the shared Y. A fresh
                // WpfTruss per placement keeps TrussPaths limited to that one section.
                foreach(var item in _trussPlaceDisList)
                {
                    WpfTruss wpfTruss = new WpfTruss();
                    pt.X = item.Key;
                    wpfTruss.CreateSectionViewTruss(pt, trussGradeConfig, 0);                
                    foreach (var pathItem in wpfTruss.TrussPaths)
                    {
                        CanvasAddIn(pathItem);
                    }
                }
            }
        }

        /// <summary>
        /// 创建左视图
        /// </summary>
        private void CreateLeftView()
        {
            // The outline and rebar are always drawn. Trusses are drawn only for the two truss
            // slab types listed.
            CreateOutline(OutlineType.LeftOutline);
            CreateLeftViewRebar();

            if (_floorSlabType == FloorSlabType.单向桁架叠合楼板 ||
                _floorSlabType == FloorSlabType.双向桁架叠合楼板)
            {
                CreateLeftViewTruss();
            }
        }

        /// <summary>
        /// 创建左视图钢筋
        /// </summary>
        private void CreateLeftViewRebar()
        {
            // In the left view X runs through the slab thickness and Y along the width. The V bar
            // centre X is the face at centre - thickness/2, plus the cover and the V radius. When
            // _rebarUBottom is true, the U diameter is added as well because the U layer lies
            // between that face and the V bar.
            Point ptStart = new Point();
            if (_rebarUBottom)
            {
                ptStart = new Point(5000 - _floorSlabLength / 2 - 1500 - _prefabricateThickness / 2 + _protectThickness + _rebarDiameterV / 2 + _rebarDiameterU, 
                                    5000 + _floorSlabWidth / 2 - _protectThickness);
            }
            else
            {
                ptStart = new Point(5000 - _floorSlabLength / 2 - 1500 - _prefabricateThickness / 2 + _protectThickness + _rebarDiameterV / 2,
                                    5000 + _floorSlabWidth / 2 - _protectThickness);
            }
            // The end lies the width minus twice the cover below the start. Example: width 2000
            // and cover 15 give a bar of 1970.
            Point ptEnd = new Point(ptStart.X, ptStart.Y - _floorSlabWidth + _protectThickness * 2);

            // An extension first restores the cover and then adds the extension length. Example:
            // cover 15 and extension 200 make the bar stick out 200 past the slab edge.
            if ((bool)_rebarStartExtendVChk.IsChecked)
                ptStart.Y = ptStart.Y + _protectThickness + _rebarStartExtendLenV;
            if ((bool)_rebarEndExtendVChk.IsChecked)
                ptEnd.Y = ptEnd.Y - _protectThickness - _rebarEndExtendLenV;

            var rebarWpf = new WpfRebar();
            // A hook pulls the end point back by one bar diameter plus half the hook diameter. The
            // hook diameter is converted to a length by ParseLengthContainsD, using the V bar
            // diameter.
            if ((bool)_rebarStartHookVChk.IsChecked)
                ptStart.Y = ptStart.Y - _rebarDiameterV - WpfPublicHelper.ParseLengthContainsD(_rebarStartHookDiameterV, _rebarDiameterV) / 2;
            if ((bool)_rebarEndHookVChk.IsChecked)
                ptEnd.Y = ptEnd.Y + _rebarDiameterV + WpfPublicHelper.ParseLengthContainsD(_rebarEndHookDiameterV, _rebarDiameterV) / 2;
            // Both extension records go to the path builder in U-then-V order, even though only
            // the V bar is drawn as a line here.
            RebarExtendData rebarExtendDataU = GetRebarExtendInfoU();
            RebarExtendData rebarExtendDataV = GetRebarExtendInfoV();
            List<RebarExtendData> rebarExtendDatas = new List<RebarExtendData>() { rebarExtendDataU, rebarExtendDataV }; 
            Path path = rebarWpf.CreateLeftViewRebarPath(ptStart, ptEnd, 
                                                         _rebarDiameterV, rebarExtendDatas, RebarType.LeftViewRebarV);
            CanvasAddIn(path);

            // 绘制上下钢筋U截面
            foreach (var disUItem in _rebarDisListU)
            {
                // Each U entry's Key is a distance measured from the Y of top-view corner 3.
                // Example: corner Y 6000 and key 100 place the section at 5900.
                double disU = _topViewOutlinePts[3].Y - disUItem.Key;
                Point ptArc = new Point();
                if (_rebarUBottom)
                {
                    // The U section touches the V bar, so its centre is offset by the two radii.
                    // It goes on the smaller-X side when U is bottom, matching the extra U
                    // diameter added to ptStart above.
                    ptArc = new Point(ptStart.X - _rebarDiameterU / 2 - _rebarDiameterV / 2, disU);
                }
                else
                {
                    ptArc = new Point(ptStart.X + _rebarDiameterU / 2 + _rebarDiameterV / 2, disU);
                }
                
                path = rebarWpf.CreateSingleRebarSection(ptArc, _rebarDiameterU, RebarType.LeftViewRebarU);
                CanvasAddIn(path);
            }

            // The start reinforcement bar is placed _reinforceRebarStartDisU in from the slab edge
            // at 5000 + width/2. It uses the same side rule as the regular U sections.
            if ((bool)_reinforceRebarStartUChk.IsChecked)
            {
                Point ptArc = new Point();
                if (_rebarUBottom)
                {
                    ptArc = new Point(ptStart.X - _reinforceRebarStartDiameterU / 2 - _rebarDiameterV / 2, 5000 + _floorSlabWidth / 2 - _reinforceRebarStartDisU);
                }
                else
                {
                    ptArc = new Point(ptStart.X + _reinforceRebarStartDiameterU / 2 + _rebarDiameterV / 2, 5000 + _floorSlabWidth / 2 - _reinforceRebarStartDisU);
                }
                
                path = rebarWpf.CreateSingleRebarSection(ptArc, _reinforceRebarStartDiameterU, RebarType.ReinforceRebarStartU);
                CanvasAddIn(path);
            }

            // The end reinforcement bar is measured upward from the opposite edge at 5000 -
            // width/2.
            if ((bool)_reinforceRebarEndUChk.IsChecked)
            {
                Point ptArc = new Point();
                if (_rebarUBottom)
                {
                    ptArc = new Point(ptStart.X - _reinforceRebarEndDiameterU / 2 - _rebarDiameterV / 2, 5000 - _floorSlabWidth / 2 + _reinforceRebarEndDisU);
                }
                else
                {
                    ptArc = new Point(ptStart.X + _reinforceRebarEndDiameterU / 2 + _rebarDiameterV / 2, 5000 - _floorSlabWidth / 2 + _reinforceRebarEndDisU);
                }

                path = rebarWpf.CreateSingleRebarSection(ptArc, _reinforceRebarEndDiameterU, RebarType.ReinforceRebarEndU);
                CanvasAddIn(path);
            }
        }

        /// <summary>
        /// 创建左视图桁架
        /// </summary>
        private void CreateLeftViewTruss()
        {
            // This mirrors the front view: U trusses appear as cross-sections at each placement
            // (rotated 90), and V trusses appear as one lengthwise truss along Y.
            Point pt = new Point();
            double drawLen = 0;
            TrussGradeConfig trussGradeConfig = new TrussGradeConfig(_trussGrade);

            if (_trussDir == Direction.U.ToString())
            {
                if (_rebarUBottom)
                {
                    // The truss seat X is the precast face plus the cover and the rebar layers
                    // beneath. In the U branch the U diameter is added only when _rebarUBottom is
                    // true; the V branch below uses the opposite case.
                    pt.X = 5000 - _floorSlabLength / 2 - 1500 - _prefabricateThickness / 2 + _protectThickness + _rebarDiameterV + _rebarDiameterU;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }
                else
                {
                    pt.X = 5000 - _floorSlabLength / 2 - 1500 - _prefabricateThickness / 2 + _protectThickness + _rebarDiameterV;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }

                foreach(var item in _trussPlaceDisList)
                {
                    WpfTruss wpfTruss = new WpfTruss();
                    // The placement key replaces the Y set above, so only X carries over between
                    // sections.
                    pt.Y = item.Key;
                    wpfTruss.CreateSectionViewTruss(pt, trussGradeConfig, 90);                
                    foreach (var pathItem in wpfTruss.TrussPaths)
                    {
                        CanvasAddIn(pathItem);
                    }
                }
            }
            else if (_trussDir == Direction.V.ToString())
            {
                if (_rebarUBottom)
                {
                    pt.X = 5000 - _floorSlabLength / 2 - 1500 - _prefabricateThickness / 2 + _protectThickness + _rebarDiameterV;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }
                else
                {
                    pt.X = 5000 - _floorSlabLength / 2 - 1500 - _prefabricateThickness / 2 + _protectThickness + _rebarDiameterV + _rebarDiameterU;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }

                WpfTruss wpfTruss = new WpfTruss();
                // Same rounding rule as the front view, applied to the width. The start moves
                // downward (Y decreases) because pt begins at the upper slab edge. Example: width
                // 2450 leaves 50, so the offset is 25 and drawLen is 2400.
                if ((bool)_trussLengthRule1.IsChecked)
                {
                    double trussOffset = 0;
                    double restLen = _floorSlabWidth % 200;
                    if (restLen == 0)
                        trussOffset = 100;
                    else
                        trussOffset = restLen / 2;
                    pt.Y = pt.Y - trussOffset;
                    drawLen = _floorSlabWidth - trussOffset * 2;
                }
                else
                {
                    pt.Y = pt.Y - _trussEndDis;
                    drawLen = _floorSlabWidth - _trussEndDis * 2;
                }
                // Angle -90 runs the truss along Y. This call passes true for the last flag, while
                // the right view passes false.
                wpfTruss.CreateSideViewTruss(pt, drawLen, trussGradeConfig, -90, true);                

                foreach (var item in wpfTruss.TrussPaths)
                {
                    CanvasAddIn(item);
                }
            }
        }

        /// <summary>
        /// 创建右视图
        /// </summary>
        private void CreateRightView()
        {
            // Mirrors CreateLeftView: the outline, then the rebar, then trusses for the two truss
            // slab types only.
            CreateOutline(OutlineType.RightOutline);
            CreateRightViewRebar();

            if (_floorSlabType == FloorSlabType.单向桁架叠合楼板 ||
                _floorSlabType == FloorSlabType.双向桁架叠合楼板)
            {
                CreateRightViewTruss();
            }
        }

        /// <summary>
        /// 创建右视图钢筋
        /// </summary>
        private void CreateRightViewRebar()
        {
            // Mirrored from the left view: centre X is 5000 + length/2 + 1500, the face is at
            // +thickness/2, and cover and diameters are subtracted so the bar lies inside the
            // slab.
            Point ptStart = new Point();
            if (_rebarUBottom)
            {
                ptStart = new Point(5000 + _floorSlabLength / 2 + 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV / 2 - _rebarDiameterU, 
                                    5000 + _floorSlabWidth / 2 - _protectThickness);
            }
            else
            {
                ptStart = new Point(5000 + _floorSlabLength / 2 + 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV / 2,
                                    5000 + _floorSlabWidth / 2 - _protectThickness);
            }
            // The end-point, extension and hook rules are the same as in CreateLeftViewRebar. Only
            // the X side is mirrored.
            Point ptEnd = new Point(ptStart.X, ptStart.Y - _floorSlabWidth + _protectThickness * 2);
            
            if ((bool)_rebarStartExtendVChk.IsChecked)
                ptStart.Y = ptStart.Y + _protectThickness + _rebarStartExtendLenV;
            if ((bool)_rebarEndExtendVChk.IsChecked)
                ptEnd.Y = ptEnd.Y - _protectThickness - _rebarEndExtendLenV;

            var rebarWpf = new WpfRebar();
            if ((bool)_rebarStartHookVChk.IsChecked)
                ptStart.Y = ptStart.Y - _rebarDiameterV - WpfPublicHelper.ParseLengthContainsD(_rebarStartHookDiameterV, _rebarDiameterV) / 2;
            if ((bool)_rebarEndHookVChk.IsChecked)
                ptEnd.Y = ptEnd.Y + _rebarDiameterV + WpfPublicHelper.ParseLengthContainsD(_rebarEndHookDiameterV, _rebarDiameterV) / 2;
            RebarExtendData rebarExtendDataU = GetRebarExtendInfoU();
            RebarExtendData rebarExtendDataV = GetRebarExtendInfoV();
            List<RebarExtendData> rebarExtendDatas = new List<RebarExtendData>() { rebarExtendDataU, rebarExtendDataV }; 
            Path path = rebarWpf.CreateRightViewRebarPath(ptStart, ptEnd, 
                                                          _rebarDiameterV, rebarExtendDatas, RebarType.LeftViewRebarV);
            CanvasAddIn(path);

            // 绘制上下钢筋U截面
            foreach (var disUItem in _rebarDisListU)
            {
                double disU = _topViewOutlinePts[3].Y - disUItem.Key;
                Point ptArc = new Point();
                if (_rebarUBottom)
                {
                    // Mirrored side rule: with U bottom the U section sits at larger X than the V
                    // bar.
                    ptArc = new Point(ptStart.X + _rebarDiameterU / 2 + _rebarDiameterV / 2, disU);
                }
                else
                {
                    ptArc = new Point(ptStart.X - _rebarDiameterU / 2 - _rebarDiameterV / 2, disU);
                }

                path = rebarWpf.CreateSingleRebarSection(ptArc, _rebarDiameterU, RebarType.RightViewRebarU);
                CanvasAddIn(path);
            }

            // The reinforcement bars use the same distances from the slab edges as in the left
            // view, with the side rule mirrored.
            if ((bool)_reinforceRebarStartUChk.IsChecked)
            {
                Point ptArc = new Point();
                if (_rebarUBottom)
                {
                    ptArc = new Point(ptStart.X + _reinforceRebarStartDiameterU / 2 + _rebarDiameterV / 2, 5000 + _floorSlabWidth / 2 - _reinforceRebarStartDisU);
                }
                else
                {
                    ptArc = new Point(ptStart.X - _reinforceRebarStartDiameterU / 2 - _rebarDiameterV / 2, 5000 + _floorSlabWidth / 2 - _reinforceRebarStartDisU);
                }

                path = rebarWpf.CreateSingleRebarSection(ptArc, _reinforceRebarStartDiameterU, RebarType.ReinforceRebarStartU);
                CanvasAddIn(path);
            }

            if ((bool)_reinforceRebarEndUChk.IsChecked)
            {
                Point ptArc = new Point();
                if (_rebarUBottom)
                {
                    ptArc = new Point(ptStart.X + _reinforceRebarEndDiameterU / 2 + _rebarDiameterV / 2, 5000 - _floorSlabWidth / 2 + _reinforceRebarEndDisU);
                }
                else
                {
                    ptArc = new Point(ptStart.X - _reinforceRebarEndDiameterU / 2 - _rebarDiameterV / 2, 5000 - _floorSlabWidth / 2 + _reinforceRebarEndDisU);
                }

                path = rebarWpf.CreateSingleRebarSection(ptArc, _reinforceRebarEndDiameterU, RebarType.ReinforceRebarEndU);
                CanvasAddIn(path);
            }

            // For the two-way truss type only, a hook checkbox is placed beside each extended V
            // bar end. The start box goes 150 right of the bar and 150 past corner 2's Y; the end
            // box goes 150 right and 250 before corner 1's Y.
            if (_floorSlabType == FloorSlabType.双向桁架叠合楼板)
            {
                if ((bool)_rebarStartExtendVChk.IsChecked)
                {
                    CreateHookCheckBox(new Point(ptStart.X + 150, _topViewOutlinePts[2].Y + 150), DimTag.RebarStartV);
                }
                if ((bool)_rebarEndExtendVChk.IsChecked)
                {
                    CreateHookCheckBox(new Point(ptEnd.X + 150, _topViewOutlinePts[1].Y - 250), DimTag.RebarEndV);
                }
            }
        }

        /// <summary>
        /// 创建右视图桁架
        /// </summary>
        private void CreateRightViewTruss()
        {
            Point pt = new Point();
            double drawLen = 0;
            TrussGradeConfig trussGradeConfig = new TrussGradeConfig(_trussGrade);

            // Mirrors CreateLeftViewTruss, but the U sections are rotated -90 instead of 90.
            if (_trussDir == Direction.U.ToString())
            {
                if (_rebarUBottom)
                {
                    // The seat X is measured inward from the mirrored face. For U trusses the U
                    // diameter is subtracted only when _rebarUBottom is true; the V branch does
                    // the reverse.
                    pt.X = 5000 + _floorSlabLength / 2 + 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV - _rebarDiameterU;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }
                else
                {
                    pt.X = 5000 + _floorSlabLength / 2 + 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }

                foreach(var item in _trussPlaceDisList)
                {
                    WpfTruss wpfTruss = new WpfTruss();
                    pt.Y = item.Key;
                    wpfTruss.CreateSectionViewTruss(pt, trussGradeConfig, -90);                
                    foreach (var pathItem in wpfTruss.TrussPaths)
                    {
                        CanvasAddIn(pathItem);
                    }
                }
            }
            else if (_trussDir == Direction.V.ToString())
            {
                if (_rebarUBottom)
                {
                    pt.X = 5000 + _floorSlabLength / 2 + 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }
                else
                {
                    pt.X = 5000 + _floorSlabLength / 2 + 1500 + _prefabricateThickness / 2 - _protectThickness - _rebarDiameterV - _rebarDiameterU;
                    pt.Y = 5000 + _floorSlabWidth / 2;
                }

                WpfTruss wpfTruss = new WpfTruss();
                // Same 200-multiple rounding on the width as in the left view, with the truss
                // moving down from the upper edge.
                if ((bool)_trussLengthRule1.IsChecked)
                {
                    double trussOffset = 0;
                    double restLen = _floorSlabWidth % 200;
                    if (restLen == 0)
                        trussOffset = 100;
                    else
                        trussOffset = restLen / 2;
                    pt.Y = pt.Y - trussOffset;
                    drawLen = _floorSlabWidth - trussOffset * 2;
                }
                else
                {
                    pt.Y = pt.Y - _trussEndDis;
                    drawLen = _floorSlabWidth - _trussEndDis * 2;
                }
                wpfTruss.CreateSideViewTruss(pt, drawLen, trussGradeConfig, -90, false);                

                foreach (var item in wpfTruss.TrussPaths)
                {
                    CanvasAddIn(item);
                }

                // Three chained dimensions, 200 to the left and tagged TrussFreeDimV: from
                // _maxPt.Y down to the truss start, the truss length, and from the truss end down
                // to _minPt.Y.
                CreateLinearDim(new Point(pt.X, _maxPt.Y), pt, DimDirection.Left, 200, DimTag.TrussFreeDimV);
                CreateLinearDim(pt, new Point(pt.X, pt.Y - drawLen), DimDirection.Left, 200, DimTag.TrussFreeDimV);
                CreateLinearDim(new Point(pt.X, pt.Y - drawLen), new Point(pt.X, _minPt.Y), DimDirection.Left, 200, DimTag.TrussFreeDimV);
            }
        }

        /// <summary>
        /// 绘制轮廓线
        /// </summary>
        /// <param name="outlineType"></param>
        private void CreateOutline(OutlineType outlineType)
        {
            // An unmatched outlineType leaves an empty Path and an untitled TextBox, but both are
            // still tagged and added below.
            Path path = new Path();
            TextBox txtBlkTitle = new TextBox();
        
            switch (outlineType)
            {
                case OutlineType.TopOutline:
                    path = WpfPublicHelper.CreatePathByPoints(_topViewOutlinePts, Brushes.Black, 5, true);
                    // Top and left are not set, so the Margin alone positions each title. The
                    // top-view title sits 1000 beyond the +width/2 edge and the front-view title
                    // 1000 beyond the -width/2 side. The side-view titles sit 300 before their
                    // view centres.
                    txtBlkTitle.Margin = new Thickness(4700, 5000 + _floorSlabWidth / 2 + 1000, 0, 0);
                    txtBlkTitle.Text = "俯视图";
                    break;
                case OutlineType.FrontOutline:
                    path = WpfPublicHelper.CreatePathByPoints(_frontViewOutlinePts, Brushes.Black, 5, true);
                    txtBlkTitle.Margin = new Thickness(4700, 5000 - _floorSlabWidth / 2 - 1000, 0, 0);
                    txtBlkTitle.Text = "正视图";
                    break;
                case OutlineType.LeftOutline:
                    path = WpfPublicHelper.CreatePathByPoints(_leftViewOutlinePts, Brushes.Black, 5, true);
                    txtBlkTitle.Margin = new Thickness(5000 - _floorSlabLength / 2 - 1500 - 300, 5000 + _floorSlabWidth / 2 + 1000 - 500, 0, 0);
                    txtBlkTitle.Text = "左视图";
                    break;
                case OutlineType.RightOutline:
                    path = WpfPublicHelper.CreatePathByPoints(_rightViewOutlinePts, Brushes.Black, 5, true);
                    txtBlkTitle.Margin = new Thickness(5000 + _floorSlabLength / 2 + 1500 - 300, 5000 + _floorSlabWidth / 2 + 1000 - 500, 0, 0);
                    txtBlkTitle.Text = "右视图";
                    break;
                default:
                    break;
            }

            // The outline path and its title get the same tag string, so both can be found by the
            // outline type.
            path.Tag = outlineType.ToString();
            txtBlkTitle.FontSize = 200;
            txtBlkTitle.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            txtBlkTitle.Tag = outlineType.ToString();

            CanvasAddIn(path);
            // The title goes straight into _canvas.Children rather than through CanvasAddIn.
            _canvas.Children.Add(txtBlkTitle);
        }

        /// <summary>
        /// 创建俯视图轧钢筋外框线尺寸
        /// </summary>
        private void CreateOutlineDim()
        {
            // Blue dimensions offset 600: corners 2 to 3 below the outline give the U span, and
            // corners 1 to 2 to the right give the V span.
            CreateLinearDim(_topViewOutlinePts[2], _topViewOutlinePts[3], DimDirection.Down, 600, DimTag.OutlineU, Brushes.Blue);
            CreateLinearDim(_topViewOutlinePts[1], _topViewOutlinePts[2], DimDirection.Right, 600, DimTag.OutlineV, Brushes.Blue);
        }

        /// <summary>
        /// 创建俯视图钢筋
        /// </summary>
        private void CreateTopViewRebar()
        {
            // The regular U and V bars are drawn first. Then the hole reinforcement bars are
            // rebuilt, then the extension dimensions.
            CreateRebarU();
            CreateRebarV();
            // The entries are copied and the shared dictionary is cleared because
            // _holeReinforceRebarPathGeoms is passed into CreateSingleRebarByGeom during the loop.
            // Iterating the copy keeps the loop independent of what that call does to the
            // dictionary.
            Dictionary<Path, RebarGeom> dicTemp = new Dictionary<Path, RebarGeom>();
            foreach (var item in _holeReinforceRebarPathGeoms)
            {
                dicTemp.Add(item.Key, item.Value);
            }
            _holeReinforceRebarPathGeoms.Clear();
            foreach (var item in dicTemp)
            {
                RebarGeom rebarGeom = item.Value;
                // Only HoleReinforceRebarU and HoleReinforceRebarV entries are redrawn. Entries of
                // any other type are dropped by the Clear above.
                if (rebarGeom.RebarType == RebarType.HoleReinforceRebarU ||
                    rebarGeom.RebarType == RebarType.HoleReinforceRebarV)
                {
                    Path path = CreateSingleRebarByGeom(_holeReinforceRebarPathGeoms, rebarGeom);
                    // Each rebuilt path gets its mouse handlers before it is added to the canvas.
                    RebarPathMouseEvent(path);
                    CanvasAddIn(path);
                }
            }
            CreateTopViewRebarExtendDim();
        }

        //对于U方向，左端钢筋O表示左侧
        //对于V方向，左端钢筋O表示右侧
        private RebarExtendData GetRebarExtendInfoU()
        {
            // Each end is read only when its extension box is checked. The hook takes precedence
            // over the bend when both are checked, and then the bend fields keep their
            // RebarExtendData defaults.
            RebarExtendData rebarExtendData = new RebarExtendData();

            if((bool)_rebarStartExtendUChk.IsChecked)
            {
                if ((bool)_rebarStartHookUChk.IsChecked)
                {
                    rebarExtendData.RebarStartHook = true;
                    rebarExtendData.RebarStartHookAng = _rebarStartHookAngU;
                    rebarExtendData.RebarStartHookDiameter = _rebarStartHookDiameterU;
                    rebarExtendData.RebarStartHookLen = _rebarStartHookLenU;
                }
                else if ((bool)_rebarStartBendUChk.IsChecked)
                {
                    rebarExtendData.RebarStartBend = true;
                    rebarExtendData.RebarStartBendWidth = _rebarStartOffsetWidthU;
                    rebarExtendData.RebarStartBendHeight = _rebarStartOffsetHeightU;
                    rebarExtendData.RebarStartBendLaLen = _rebarStartBendLaLenU;
                }
                else
                {
                    rebarExtendData.RebarStartHook = false;
                }

                rebarExtendData.RebarStartExtend = true;
                rebarExtendData.RebarStartExtendLen = _rebarStartExtendLenU;
            }
            else
            {
                rebarExtendData.RebarStartExtend = false;
                rebarExtendData.RebarStartHook = false;
            }

            // The end side follows the same precedence: hook, then bend, then plain extension.
            if ((bool)_rebarEndExtendUChk.IsChecked)
            {
                if ((bool)_rebarEndHookUChk.IsChecked)
                {
                    rebarExtendData.RebarEndHook = true;
                    rebarExtendData.RebarEndHookAng = _rebarEndHookAngU;
                    rebarExtendData.RebarEndHookDiameter = _rebarEndHookDiameterU;
                    rebarExtendData.RebarEndHookLen = _rebarEndHookLenU;
                }
                else if ((bool)_rebarEndBendUChk.IsChecked)
                {
                    rebarExtendData.RebarEndBend = true;
                    rebarExtendData.RebarEndBendWidth = _rebarEndOffsetWidthU;
                    rebarExtendData.RebarEndBendHeight = _rebarEndOffsetHeightU;
                    rebarExtendData.RebarEndBendLaLen = _rebarEndBendLaLenU;
                }
                else
                {
                    rebarExtendData.RebarEndHook = false;
                }

                rebarExtendData.RebarEndExtend = true;
                rebarExtendData.RebarEndExtendLen = _rebarEndExtendLenU;
            }
            else
            {
                rebarExtendData.RebarEndExtend = false;
                rebarExtendData.RebarEndHook = false;
            }

            return rebarExtendData;
        }

        /// <summary>
        /// Same rules as GetRebarExtendInfoU, applied to the V-direction checkboxes and values.
        /// </summary>
        private RebarExtendData GetRebarExtendInfoV()
        {
            RebarExtendData rebarExtendData = new RebarExtendData();

            // As for U, the hook fields are filled only when the extension is also checked, even
            // though the view rebar code checks the V hook box on its own.
            if ((bool)_rebarStartExtendVChk.IsChecked)
            {
                if ((bool)_rebarStartHookVChk.IsChecked)
                {
                    rebarExtendData.RebarStartHook = true;
                    rebarExtendData.RebarStartHookAng = _rebarStartHookAngV;
                    rebarExtendData.RebarStartHookDiameter = _rebarStartHookDiameterV;
                    rebarExtendData.RebarStartHookLen = _rebarStartHookLenV;
                }
                else if ((bool)_rebarStartBendVChk.IsChecked)
                {
                    rebarExtendData.RebarStartBend = true;
                    rebarExtendData.RebarStartBendWidth = _rebarStartOffsetWidthV;
                    rebarExtendData.RebarStartBendHeight = _rebarStartOffsetHeightV;
                    rebarExtendData.RebarStartBendLaLen = _rebarStartBendLaLenV;
                }
                else
                {
                    rebarExtendData.RebarStartHook = false;
                }

                rebarExtendData.RebarStartExtend = true;
                rebarExtendData.RebarStartExtendLen = _rebarStartExtendLenV;
            }
            else
            {
                rebarExtendData.RebarStartExtend = false;
                rebarExtendData.RebarStartHook = false;
            }

            // The end side follows the same hook-then-bend precedence, using the V end fields.
            if ((bool)_rebarEndExtendVChk.IsChecked)
            {
                if ((bool)_rebarEndHookVChk.IsChecked)
                {
                    rebarExtendData.RebarEndHook = true;
                    rebarExtendData.RebarEndHookAng = _rebarEndHookAngV;
                    rebarExtendData.RebarEndHookDiameter = _rebarEndHookDiameterV;
                    rebarExtendData.RebarEndHookLen = _rebarEndHookLenV;
                }
                else if ((bool)_rebarEndBendVChk.IsChecked)
                {
                    rebarExtendData.RebarEndBend = true;
                    rebarExtendData.RebarEndBendWidth = _rebarEndOffsetWidthV;
                    rebarExtendData.RebarEndBendHeight = _rebarEndOffsetHeightV;
                    rebarExtendData.RebarEndBendLaLen = _rebarEndBendLaLenV;
                }
                else
                {
                    rebarExtendData.RebarEndHook = false;
                }

                rebarExtendData.RebarEndExtend = true;
                rebarExtendData.RebarEndExtendLen = _rebarEndExtendLenV;
            }
            else
            {
                rebarExtendData.RebarEndExtend = false;
                rebarExtendData.RebarEndHook = false;
            }

            return rebarExtendData;
        }
    }
}
