/*
 * Restores a saved floor slab's reinforcement into the editing window. The stored rebar settings
 * are written into the U, V and hole reinforcement controls, and ReadRebarParams then copies those
 * controls back into the working fields that the drawing code reads. Each stored rebar segment is
 * moved into canvas coordinates and handled by type: ordinary U and V bars are grouped by their
 * distance from the slab edge to recover the first and last bar offsets, hole bars are queued, and
 * edge reinforcement bars are drawn with their dimensions and toggle boxes. Free rebar segments
 * are shifted relative to an outline corner, with their Y axis flipped, and drawn last. The
 * controls must be filled before ReadRebarParams runs, and it must run before any bar is drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using altelor.pcbim;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Enum;
using PCBIM.Model.JsonData;

using Application = Autodesk.Revit.ApplicationServices.Application;
using Dimension = Autodesk.Revit.DB.Dimension;
using Document = Autodesk.Revit.DB.Document;
using Line = Autodesk.Revit.DB.Line;
using Point =Autodesk.Revit.DB.Point;
using WpfPoint = System.Windows.Point;
using Path = System.Windows.Shapes.Path;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    ///FloorSlabWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : frmBase, IWnd
    {
        #region 参数化编辑生成配筋信息

        /// <summary>
        /// Changes the passed data in place: LocationPts, CenterX and CenterY of its segments are
        /// overwritten with canvas coordinates. Calling it twice on the same object would add the
        /// free rebar offsets again and pass RebarGeoms through ConvertToCanvasPt a second time.
        /// </summary>
        private void ParseRebar(FloorSlabInfoData floorSlabInfo)
        {
            // Rebar, RebarAvoidData, RebarU, RebarV and their ExtendData are used without null
            // checks, so the saved data must carry all of them.
            RebarData rebarData = floorSlabInfo.Rebar;
            //楼板开洞加强筋
            RebarAvoidData rebarAvoidData = rebarData.RebarAvoidData;
            // Hole reinforcement settings are only shown here; ReadRebarParams does not read these
            // three boxes back into fields.
            _holeReinforceRebarGradeCombx.Text = rebarAvoidData.ReinforceRebarGrade;
            _holeReinforceRebarDiameterTxt.Text = rebarAvoidData.ReinforceRebarDia.ToString();
            _rebarAvoidLenTxt.Text = rebarAvoidData.LimitLen.ToString();

            //U方向编辑参数
            RebarUVData rebarUData = rebarData.RebarU;
            // Numeric values are shown through ToString, while RebarPlace and the hook diameter
            // and length are strings in the data and are copied as they are.
            _rebarGradeUCombx.Text = rebarUData.RebarGrade;
            _rebarDiameterUTxt.Text = rebarUData.RebarDiameter.ToString();
            _rebarSpaceUTxt.Text = rebarUData.RebarSpace.ToString();
            _rebarPlaceUTxt.Text = rebarUData.RebarPlace;
            _reinforceRebarStartUChk.IsChecked = rebarUData.ReinforceRebarStart;
            _reinforceRebarStartDiameterUTxt.Text = rebarUData.ReinforceRebarStartDiameter.ToString();
            _reinforceRebarStartDisUTxt.Text = rebarUData.ReinforceRebarStartDis.ToString();
            _reinforceRebarEndUChk.IsChecked = rebarUData.ReinforceRebarEnd;
            _reinforceRebarEndDiameterUTxt.Text = rebarUData.ReinforceRebarEndDiameter.ToString();
            _reinforceRebarEndDisUTxt.Text = rebarUData.ReinforceRebarEndDis.ToString();
            _rebarStartExtendUChk.IsChecked = rebarUData.ExtendData.RebarStartExtend;
            _rebarStartExtendLenUTxt.Text = rebarUData.ExtendData.RebarStartExtendLen.ToString();
            _rebarEndExtendUChk.IsChecked = rebarUData.ExtendData.RebarEndExtend;
            _rebarEndExtendLenUTxt.Text = rebarUData.ExtendData.RebarEndExtendLen.ToString();
            _rebarStartHookUChk.IsChecked = rebarUData.ExtendData.RebarStartHook;
            _rebarStartHookAngUTxt.Text = rebarUData.ExtendData.RebarStartHookAng.ToString();
            // Hook diameter and length stay strings here and in ReadRebarParams, so no number
            // conversion happens for them on the way in or out.
            _rebarStartHookDiameterUTxt.Text = rebarUData.ExtendData.RebarStartHookDiameter;
            _rebarStartHookLenUTxt.Text = rebarUData.ExtendData.RebarStartHookLen;
            _rebarEndHookUChk.IsChecked = rebarUData.ExtendData.RebarEndHook;
            _rebarEndHookAngUTxt.Text = rebarUData.ExtendData.RebarEndHookAng.ToString();
            _rebarEndHookDiameterUTxt.Text = rebarUData.ExtendData.RebarEndHookDiameter;
            _rebarEndHookLenUTxt.Text = rebarUData.ExtendData.RebarEndHookLen;
            _rebarStartBendUChk.IsChecked = rebarUData.ExtendData.RebarStartBend;
            _rebarStartOffsetWidthUTxt.Text = rebarUData.ExtendData.RebarStartBendWidth.ToString();
            _rebarStartOffsetHeightUTxt.Text = rebarUData.ExtendData.RebarStartBendHeight.ToString();
            _rebarStartBendLaLenUTxt.Text = rebarUData.ExtendData.RebarStartBendLaLen.ToString();
            _rebarEndBendUChk.IsChecked = rebarUData.ExtendData.RebarEndBend;
            _rebarEndOffsetWidthUTxt.Text = rebarUData.ExtendData.RebarEndBendWidth.ToString();
            _rebarEndOffsetHeightUTxt.Text = rebarUData.ExtendData.RebarEndBendHeight.ToString();
            _rebarEndBendLaLenUTxt.Text = rebarUData.ExtendData.RebarEndBendLaLen.ToString();

            //V方向编辑参数
            RebarUVData rebarVData = rebarData.RebarV;
            // Mirrors the U block field for field against the V controls.
            _rebarGradeVCombx.Text = rebarVData.RebarGrade;
            _rebarDiameterVTxt.Text = rebarVData.RebarDiameter.ToString();
            _rebarSpaceVTxt.Text = rebarVData.RebarSpace.ToString();
            _rebarPlaceVTxt.Text = rebarVData.RebarPlace;
            _reinforceRebarStartVChk.IsChecked = rebarVData.ReinforceRebarStart;
            _reinforceRebarStartDiameterVTxt.Text = rebarVData.ReinforceRebarStartDiameter.ToString();
            _reinforceRebarStartDisVTxt.Text = rebarVData.ReinforceRebarStartDis.ToString();
            _reinforceRebarEndVChk.IsChecked = rebarVData.ReinforceRebarEnd;
            _reinforceRebarEndDiameterVTxt.Text = rebarVData.ReinforceRebarEndDiameter.ToString();
            _reinforceRebarEndDisVTxt.Text = rebarVData.ReinforceRebarEndDis.ToString();
            _rebarStartExtendVChk.IsChecked = rebarVData.ExtendData.RebarStartExtend;
            _rebarStartExtendLenVTxt.Text = rebarVData.ExtendData.RebarStartExtendLen.ToString();
            _rebarEndExtendVChk.IsChecked = rebarVData.ExtendData.RebarEndExtend;
            _rebarEndExtendLenVTxt.Text = rebarVData.ExtendData.RebarEndExtendLen.ToString();
            _rebarStartHookVChk.IsChecked = rebarVData.ExtendData.RebarStartHook;
            _rebarStartHookAngVTxt.Text = rebarVData.ExtendData.RebarStartHookAng.ToString();
            _rebarStartHookDiameterVTxt.Text = rebarVData.ExtendData.RebarStartHookDiameter;
            _rebarStartHookLenVTxt.Text = rebarVData.ExtendData.RebarStartHookLen;
            _rebarEndHookVChk.IsChecked = rebarVData.ExtendData.RebarEndHook;
            _rebarEndHookAngVTxt.Text = rebarVData.ExtendData.RebarEndHookAng.ToString();
            _rebarEndHookDiameterVTxt.Text = rebarVData.ExtendData.RebarEndHookDiameter;
            _rebarEndHookLenVTxt.Text = rebarVData.ExtendData.RebarEndHookLen;
            _rebarStartBendVChk.IsChecked = rebarVData.ExtendData.RebarStartBend;
            _rebarStartOffsetWidthVTxt.Text = rebarVData.ExtendData.RebarStartBendWidth.ToString();
            _rebarStartOffsetHeightVTxt.Text = rebarVData.ExtendData.RebarStartBendHeight.ToString();
            _rebarStartBendLaLenVTxt.Text = rebarVData.ExtendData.RebarStartBendLaLen.ToString();
            _rebarEndBendVChk.IsChecked = rebarVData.ExtendData.RebarEndBend;
            _rebarEndOffsetWidthVTxt.Text = rebarVData.ExtendData.RebarEndBendWidth.ToString();
            _rebarEndOffsetHeightVTxt.Text = rebarVData.ExtendData.RebarEndBendHeight.ToString();
            _rebarEndBendLaLenVTxt.Text = rebarVData.ExtendData.RebarEndBendLaLen.ToString();

            //伸出时允许设置弯钩
            if (_rebarStartExtendUChk.IsChecked == true)
            {
                // A hook is only offered on an extended end, so each hook box is enabled when its
                // extend box came back checked. Nothing here disables a hook box when extension is
                // off, so in that case it keeps whatever enabled state it had.
                _rebarStartHookUChk.IsEnabled = true;
            }
            if (_rebarEndExtendUChk.IsChecked == true)
            {
                _rebarEndHookUChk.IsEnabled = true;
            }
            if (_rebarStartExtendVChk.IsChecked == true)
            {
                _rebarStartHookVChk.IsEnabled = true;
            }
            if (_rebarEndExtendVChk.IsChecked == true)
            {
                _rebarEndHookVChk.IsEnabled = true;
            }

            // Must follow the control assignments above and come before the loop below, because
            // the grades and reinforcement diameters passed to CreateSingleRebar are the fields
            // this call fills from the boxes.
            ReadRebarParams();


            //解析Json文件外部配筋线段位置点
            Dictionary<double, List<RebarGeom>> rebarListU = new Dictionary<double, List<RebarGeom>>();
            // Keys are distances from the slab edge, and values hold every segment at that
            // distance. Keys are exact doubles, so two bars that differ only by a rounding error
            // land in separate groups.
            Dictionary<double, List<RebarGeom>> rebarListV = new Dictionary<double, List<RebarGeom>>();
            int flag = 0;
            foreach (var rebarGeom in floorSlabInfo.RebarGeoms)
            {
                // Only the first and last stored points survive, each converted to canvas
                // coordinates. An empty list yields two default (0,0) points passed through
                // ConvertToCanvasPt. Because the segment is changed in place, later users of
                // RebarGeoms see canvas points.
                rebarGeom.LocationPts = new List<WpfPoint>()
                {
                    ConvertToCanvasPt(rebarGeom.LocationPts.FirstOrDefault()),
                    ConvertToCanvasPt(rebarGeom.LocationPts.LastOrDefault()),
                };
                WpfPoint startRebarPt = rebarGeom.LocationPts.FirstOrDefault();//楼板配筋线段起点
                WpfPoint endRebarPt = rebarGeom.LocationPts.LastOrDefault();//楼板配筋线段终点
                // Types that match no branch below are skipped without drawing or grouping.
                if (rebarGeom.RebarType == RebarType.RebarU)//U向配筋
                {
                    // U bars are keyed by the vertical distance of their start point from _maxPt.
                    // For example, _maxPt.Y 900 and a start Y of 750 give key 150.
                    double dis = Math.Abs(_maxPt.Y - startRebarPt.Y);
                    if (!rebarListU.ContainsKey(dis))
                    {
                        rebarListU.Add(dis, new List<RebarGeom> { rebarGeom });
                    }
                    else
                    {
                        rebarListU[dis].Add(rebarGeom);
                    }
                }
                else if (rebarGeom.RebarType == RebarType.RebarV)//V向配筋
                {
                    // V bars are keyed by the horizontal distance of their start point from
                    // _minPt. For example, _minPt.X 100 and a start X of 400 give key 300.
                    double dis = Math.Abs(startRebarPt.X - _minPt.X);
                    if (!rebarListV.ContainsKey(dis))
                    {
                        rebarListV.Add(dis, new List<RebarGeom> { rebarGeom });
                    }
                    else
                    {
                        rebarListV[dis].Add(rebarGeom);
                    }
                }
                else if (rebarGeom.RebarType == RebarType.HoleReinforceRebarU || rebarGeom.RebarType == RebarType.HoleReinforceRebarV)//开洞配筋
                {
                    // Hole bars are not drawn here. Each is stored against a newly created empty
                    // Path, and every new Path is a distinct key, so several hole bars never
                    // collide.
                    _holeReinforceRebarPathGeoms.Add(new Path(), rebarGeom);
                }
                else if (rebarGeom.RebarType == RebarType.ReinforceRebarStartU)//起始U加强筋
                {
                    // The bar is drawn with the U grade and start reinforcement diameter taken
                    // from the working fields, not from the segment itself.
                    WpfRebar wr = new WpfRebar();
                    Path rebarPath = wr.CreateSingleRebar(_rebarPathGeoms, _rebarGradeU, startRebarPt, endRebarPt, _reinforceRebarStartDiameterU, Direction.U, RebarType.ReinforceRebarStartU);
                    CanvasAddIn(rebarPath);
                    // The dimension runs from the point on the vertical through outline point 2 at
                    // the bar's Y to outline point 2 itself, placed 300 to the right, in blue.
                    if (_DisplayRebarDim.IsChecked == true)
                    {
                        /// 创建配筋U方向标注
                        CreateLinearDim(new WpfPoint(_topViewOutlinePts[2].X, startRebarPt.Y), _topViewOutlinePts[2], DimDirection.Right, 300, DimTag.ReinforceRebarStartU, Brushes.Blue);
                    }
                }
                else if (rebarGeom.RebarType == RebarType.ReinforceRebarEndU)//结束U加强筋
                {
                    // The end U bar also gets a toggle check box, placed 120 right of and 120
                    // above outline point 1, since canvas Y grows downward.
                    int offsetToX = 120;
                    WpfPoint dragCanvasLocation = new WpfPoint(_topViewOutlinePts[1].X + offsetToX, _topViewOutlinePts[1].Y - offsetToX);
                    CreateReinforceRebarCheckBox(dragCanvasLocation, DimTag.ReinforceRebarEndU);
                    WpfRebar wr = new WpfRebar();
                    Path rebarPath = wr.CreateSingleRebar(_rebarPathGeoms, _rebarGradeU, startRebarPt, endRebarPt, _reinforceRebarEndDiameterU, Direction.U, RebarType.ReinforceRebarEndU);
                    CanvasAddIn(rebarPath);
                    // The dimension runs from outline point 1 down the same vertical to the bar's
                    // Y.
                    if (_DisplayRebarDim.IsChecked == true)
                    {
                        /// 创建配筋U方向标注
                        CreateLinearDim(_topViewOutlinePts[1], new WpfPoint(_topViewOutlinePts[1].X, startRebarPt.Y), DimDirection.Right, 300, DimTag.ReinforceRebarEndU, Brushes.Blue);
                    }
                }
                else if (rebarGeom.RebarType == RebarType.ReinforceRebarStartV)//起始V加强筋
                {
                    // For this slab type the start V bar is drawn with no dimension, whatever
                    // _DisplayRebarDim says.
                    if (_floorSlabType == FloorSlabType.预应力受力叠合楼板)
                    {
                        flag++;
                        WpfRebar wr = new WpfRebar();
                        Path rebarPath = wr.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, startRebarPt, endRebarPt, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarStartV);
                        CanvasAddIn(rebarPath);
                    }
                    else
                    {
                        WpfRebar wr = new WpfRebar();
                        Path rebarPath = wr.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, startRebarPt, endRebarPt, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarStartV);
                        CanvasAddIn(rebarPath);
                        // The dimension runs from outline point 3 along the same horizontal to the
                        // bar's X, placed 300 downward.
                        if (_DisplayRebarDim.IsChecked == true)
                        {
                            /// 创建配筋V方向标注
                            CreateLinearDim(_topViewOutlinePts[3], new WpfPoint(startRebarPt.X, _topViewOutlinePts[3].Y), DimDirection.Down, 300, DimTag.ReinforceRebarStartV, Brushes.Blue);
                        }
                    }


                }
                else if (rebarGeom.RebarType == RebarType.ReinforceRebarEndV)//结束V加强筋
                {
                    // Same split as the start V bar: for this slab type only the bar is drawn,
                    // with no toggle box and no dimension.
                    if (_floorSlabType == FloorSlabType.预应力受力叠合楼板)
                    {
                        flag++;
                        WpfRebar wr = new WpfRebar();
                        Path rebarPath = wr.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, startRebarPt, endRebarPt, _reinforceRebarStartDiameterV, Direction.V, RebarType.ReinforceRebarEndV);
                        CanvasAddIn(rebarPath);
                    }
                    else
                    {
                        // The toggle box sits 120 right of and 20 below _maxPt and is tagged
                        // DimTag.ReinforceRebarEndV.
                        int offsetToX = 120;
                        int offsetToY = 20;
                        WpfPoint dragCanvasLocation = new WpfPoint(_maxPt.X + offsetToX, _maxPt.Y + offsetToY);
                        CreateReinforceRebarCheckBox(dragCanvasLocation, DimTag.ReinforceRebarEndV);
                        WpfRebar wr = new WpfRebar();
                        Path rebarPath = wr.CreateSingleRebar(_rebarPathGeoms, _rebarGradeV, startRebarPt, endRebarPt, _reinforceRebarEndDiameterV, Direction.V, RebarType.ReinforceRebarEndV);
                        CanvasAddIn(rebarPath);
                        // The dimension runs from the bar's X at _maxPt.Y to _maxPt.
                        if (_DisplayRebarDim.IsChecked == true)
                        {
                            /// 创建配筋V方向标注
                            CreateLinearDim(new WpfPoint(startRebarPt.X, _maxPt.Y), _maxPt, DimDirection.Down, 300, DimTag.ReinforceRebarEndV, Brushes.Blue);
                        }
                    }

                }
            }
            // When no U bars were found, this block is skipped, so the start and end distance
            // fields keep their earlier values.
            if (rebarListU.Count != 0)
            {
                // Keys are inserted in ascending order, so the first entry is the bar nearest
                // _maxPt and the last is the farthest. For example, keys 50, 200 and 2950 with
                // _floorSlabWidth 3000 give a start distance of 50 and an end distance of 3000 -
                // 2950 = 50.
                _rebarDisListU = rebarListU.OrderBy(o => o.Key).ToDictionary(o => o.Key, o => o.Value);
                _rebarStartDisUTxt.Text = _rebarDisListU.FirstOrDefault().Key.ToString();
                _rebarStartDisU = _rebarDisListU.FirstOrDefault().Key;
                _rebarEndDisUTxt.Text = (_floorSlabWidth - _rebarDisListU.LastOrDefault().Key).ToString();
                _rebarEndDisU = _floorSlabWidth - _rebarDisListU.LastOrDefault().Key;
            }
            if (rebarListV.Count != 0)
            {
                // Same as U, but the end distance is measured against _floorSlabLength. For
                // example, keys 40 and 5960 with a length of 6000 give 40 and 40.
                _rebarDisListV = rebarListV.OrderBy(o => o.Key).ToDictionary(o => o.Key, o => o.Value);
                _rebarStartDisVTxt.Text = _rebarDisListV.FirstOrDefault().Key.ToString();
                _rebarStartDisV = _rebarDisListV.FirstOrDefault().Key;
                _rebarEndDisVTxt.Text = (_floorSlabLength - _rebarDisListV.LastOrDefault().Key).ToString();
                _rebarEndDisV = _floorSlabLength - _rebarDisListV.LastOrDefault().Key;
            }
            /// 解析自由配筋线段
            WpfPoint offsetPt = _topViewOutlinePts[3];
            // Free rebar points are not passed through ConvertToCanvasPt. They are offsets from
            // outline point 3 with Y pointing up, so X is added and Y subtracted. For example,
            // offset (100, 800) and stored point (250, 300) become (350, 500).
            foreach (var item in floorSlabInfo.FreeRebar)
            {
                WpfPoint firstPt = item.LocationPts.FirstOrDefault();
                WpfPoint lastPt = item.LocationPts.LastOrDefault();
                List<WpfPoint> freeRebarPath = new List<WpfPoint>();
                freeRebarPath.Add(new WpfPoint(offsetPt.X + firstPt.X, offsetPt.Y - firstPt.Y));
                freeRebarPath.Add(new WpfPoint(offsetPt.X + lastPt.X, offsetPt.Y - lastPt.Y));
                // Only the first and last points are kept, and they replace the item's list in
                // place, as the centre values do below.
                item.LocationPts = freeRebarPath;
                item.CenterX = offsetPt.X + item.CenterX;
                item.CenterY = offsetPt.Y - item.CenterY;
                // Called once per item, after its points and centre are already in canvas
                // coordinates.
                CreateFreeRebarAndDim(item, true);
            }
        }
        /// <summary>
        /// Reads the outline thickness, rebar and hoist bar boxes into the working fields.
        /// </summary>
        private void ReadRebarParams()
        {
            //读取界面参数
            _protectThickness = WpfPublicHelper.String2Double(_protectThicknessTxt.Text, 0);
            // Each numeric box goes through WpfPublicHelper.String2Double with 0 as its second
            // argument. Grade, placement and hook diameter and length are copied as typed.
            _prefabricateThickness = WpfPublicHelper.String2Double(_prefabricateThicknessTxt.Text, 0);
            _rebarGradeU = _rebarGradeUCombx.Text.ToString();
            _rebarDiameterU = WpfPublicHelper.String2Double(_rebarDiameterUTxt.Text, 0);
            _rebarSpaceU = WpfPublicHelper.String2Double(_rebarSpaceUTxt.Text, 0);
            _rebarPlaceU = _rebarPlaceUTxt.Text;
            _reinforceRebarStartDiameterU = WpfPublicHelper.String2Double(_reinforceRebarStartDiameterUTxt.Text, 0);
            _reinforceRebarStartDisU = WpfPublicHelper.String2Double(_reinforceRebarStartDisUTxt.Text, 0);
            _reinforceRebarEndDiameterU = WpfPublicHelper.String2Double(_reinforceRebarEndDiameterUTxt.Text, 0);
            _reinforceRebarEndDisU = WpfPublicHelper.String2Double(_reinforceRebarEndDisUTxt.Text, 0);
            _rebarStartExtendLenU = WpfPublicHelper.String2Double(_rebarStartExtendLenUTxt.Text, 0);
            _rebarEndExtendLenU = WpfPublicHelper.String2Double(_rebarEndExtendLenUTxt.Text, 0);
            _rebarStartHookAngU = WpfPublicHelper.String2Double(_rebarStartHookAngUTxt.Text, 0);
            _rebarStartHookDiameterU = _rebarStartHookDiameterUTxt.Text;
            _rebarStartHookLenU = _rebarStartHookLenUTxt.Text;
            _rebarEndHookAngU = WpfPublicHelper.String2Double(_rebarEndHookAngUTxt.Text, 0);
            _rebarEndHookDiameterU = _rebarEndHookDiameterUTxt.Text;
            _rebarEndHookLenU = _rebarEndHookLenUTxt.Text;
            _rebarStartOffsetWidthU = WpfPublicHelper.String2Double(_rebarStartOffsetWidthUTxt.Text, 0);
            _rebarStartOffsetHeightU = WpfPublicHelper.String2Double(_rebarStartOffsetHeightUTxt.Text, 0);
            _rebarStartBendLaLenU = WpfPublicHelper.String2Double(_rebarStartBendLaLenUTxt.Text, 0);
            _rebarEndOffsetWidthU = WpfPublicHelper.String2Double(_rebarEndOffsetWidthUTxt.Text, 0);
            _rebarEndOffsetHeightU = WpfPublicHelper.String2Double(_rebarEndOffsetHeightUTxt.Text, 0);
            _rebarEndBendLaLenU = WpfPublicHelper.String2Double(_rebarEndBendLaLenUTxt.Text, 0);
            _rebarGradeV = _rebarGradeVCombx.Text.ToString();
            _rebarDiameterV = WpfPublicHelper.String2Double(_rebarDiameterVTxt.Text, 0);
            _rebarSpaceV = WpfPublicHelper.String2Double(_rebarSpaceVTxt.Text, 0);
            _rebarPlaceV = _rebarPlaceVTxt.Text;
            // IsChecked.Value throws InvalidOperationException when the box is in the
            // indeterminate (null) state, so these two boxes must stay two-state.
            _reinforceRebarStartV = _reinforceRebarStartVChk.IsChecked.Value;
            _reinforceRebarStartDiameterV = WpfPublicHelper.String2Double(_reinforceRebarStartDiameterVTxt.Text, 0);
            _reinforceRebarStartDisV = WpfPublicHelper.String2Double(_reinforceRebarStartDisVTxt.Text, 0);
            _reinforceRebarEndV = _reinforceRebarEndVChk.IsChecked.Value;
            _reinforceRebarEndDiameterV = WpfPublicHelper.String2Double(_reinforceRebarEndDiameterVTxt.Text, 0);
            _reinforceRebarEndDisV = WpfPublicHelper.String2Double(_reinforceRebarEndDisVTxt.Text, 0);
            _rebarStartExtendLenV = WpfPublicHelper.String2Double(_rebarStartExtendLenVTxt.Text, 0);
            _rebarEndExtendLenV = WpfPublicHelper.String2Double(_rebarEndExtendLenVTxt.Text, 0);
            _rebarStartHookAngV = WpfPublicHelper.String2Double(_rebarStartHookAngVTxt.Text, 0);
            _rebarStartHookDiameterV = _rebarStartHookDiameterVTxt.Text;
            _rebarStartHookLenV = _rebarStartHookLenVTxt.Text;
            _rebarEndHookAngV = WpfPublicHelper.String2Double(_rebarEndHookAngVTxt.Text, 0);
            _rebarEndHookDiameterV = _rebarEndHookDiameterVTxt.Text;
            _rebarEndHookLenV = _rebarEndHookLenVTxt.Text;
            _rebarStartOffsetWidthV = WpfPublicHelper.String2Double(_rebarStartOffsetWidthVTxt.Text, 0);
            _rebarStartOffsetHeightV = WpfPublicHelper.String2Double(_rebarStartOffsetHeightVTxt.Text, 0);
            _rebarStartBendLaLenV = WpfPublicHelper.String2Double(_rebarStartBendLaLenVTxt.Text, 0);
            _rebarEndOffsetWidthV = WpfPublicHelper.String2Double(_rebarEndOffsetWidthVTxt.Text, 0);
            _rebarEndOffsetHeightV = WpfPublicHelper.String2Double(_rebarEndOffsetHeightVTxt.Text, 0);
            _rebarEndBendLaLenV = WpfPublicHelper.String2Double(_rebarEndBendLaLenVTxt.Text, 0);
            // ParseRebar does not fill the hoist reinforcement boxes, so these two fields take
            // whatever the window already shows.
            _hoistReinforceRebarDiameter = WpfPublicHelper.String2Double(_hoistReinforceRebarDiameterTxt.Text, 0);
            _hoistReinforceRebarLength = WpfPublicHelper.String2Double(_hoistReinforceRebarLengthTxt.Text, 0);
        }

        #endregion
    }
}
