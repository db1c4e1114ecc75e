/*
 * Draws the front and left section views of a prefabricated floor slab onto the window's canvas
 * for DWG export, as WPF Path objects collected into a ViewElements result. CreateLeftView is the
 * left-view entry point: it builds the chamfered outline through GetLeftViewOutlinePts, then calls
 * CreateLeftViewRebar and, when truss geometry exists, CreateLeftViewTruss. The front-view rebar
 * and truss methods fill a ViewElements they are given. Every drawing method treats a slab whose
 * Width exceeds its Length as rotated, and swaps the U/V rebar data, the truss direction and the
 * two plan sizes so that Length is the longer side. The shared _draw flag decides whether each
 * path is also put on _canvas, while elements always records it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCBIM.Config;
using PCBIM.Enum;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Wpf;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using ChamferType = PCBIM.Enum.WpfEnum.ChamferType;
using OutlineType = PCBIM.Enum.WpfEnum.OutlineType;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;

namespace PCBIM.UI.CodeAndExportDwg
{
    partial class ExportDwgWnd
    {
        /// <summary>
        /// 绘制前视图钢筋
        /// </summary>
        /// <param name="wpfBox"></param>
        /// <param name="data"></param>
        /// <param name="_topViewOutlinePts"></param>
        /// <param name="pos">插入点</param>
        /// <param name="elements"></param>
        private void CreateFrontViewRebar(WpfBox wpfBox, FloorSlabInfoData data, List<Point> _topViewOutlinePts, Point pos,
            ViewElements elements)
        {
            // In the front view, the U bar appears as one long line along Length and the V bars
            // appear as circular cross-sections next to it.
            var irisU = data.Rebar.RebarU;
            var irisV = data.Rebar.RebarV;

            var isUbottom = irisU.IsRebarUBottom;
            var length = data.Outline.Length;
            var protectThinckness = data.Outline.ProtectThickness;
            var width = data.Outline.Width;
            // When Width exceeds Length, the slab is treated as rotated: U and V data swap roles,
            // the bottom-layer flag inverts, and Length and Width swap so the horizontal axis
            // stays the longer side. Binary deep copies keep the swap from touching data.Rebar.
            if (data.Outline.Width > data.Outline.Length)
            {
                //偶然情况下出现的情况
                //不知道为什么会有这种数据
                var tmp = WpfPublicHelper.DeepCopyByBinary(data.Rebar.RebarV);
                var tmp2 = WpfPublicHelper.DeepCopyByBinary(data.Rebar.RebarU);
                irisV = tmp2;
                irisU = tmp;
                isUbottom = !isUbottom;
                length = data.Outline.Width;
                width = data.Outline.Length;
            }

            //板厚
            var thickness = data.Outline.PrefabricateThickness;
            // Extension and hook settings come from the line (U) bar itself. Spacing, diameter and
            // reinforcement settings come from the V bars, because those are drawn as sections
            // along this line. The hook size is the U bar's own diameter.
            var isStartU = irisU.ExtendData.RebarStartExtend;
            var startValueU = irisU.ExtendData.RebarStartExtendLen;
            var isEndU = irisU.ExtendData.RebarEndExtend;
            var endValueU = irisU.ExtendData.RebarEndExtendLen;
            var isStartHookU = irisU.ExtendData.RebarStartHook;
            var startHookLenU = irisU.RebarDiameter;
            var diaStartU = irisU.ExtendData.RebarStartHookDiameter;
            var isEndHookU = irisU.ExtendData.RebarEndHook;
            var diaEndU = irisU.ExtendData.RebarEndHookDiameter;
            var spaceStartU = irisV.RebarStartDis;
            var spaceEndU = irisV.ReinforceRebarEndDis;
            var diaU = irisV.RebarDiameter;
            var uSpace = irisV.RebarSpace;
            var isUsprstart = irisV.ReinforceRebarStart;
            var usprSpaceStart = irisV.ReinforceRebarStartDis;
            var diaUsprStart = irisV.ReinforceRebarStartDiameter;
            var isUsprEnd = irisV.ReinforceRebarEnd;
            var usprSpaceEnd = irisV.ReinforceRebarEndDis;
            var diaUsprEnd = irisV.ReinforceRebarEndDiameter;
            if (data.Outline.Width > data.Outline.Length)
            {
                // In the rotated case the U bar is read from its other end, so the start and end
                // extension and hook settings trade places. Without this, an extended or hooked
                // end would be drawn on the wrong side.
                var r = WpfPublicHelper.DeepCopyByBinary(irisU.ExtendData);
                isStartU = r.RebarEndExtend;
                startValueU = r.RebarEndExtendLen;
                isEndU = r.RebarStartExtend;
                endValueU = r.RebarStartExtendLen;
                isStartHookU = r.RebarEndHook;
                startHookLenU = irisU.RebarDiameter;
                diaStartU = r.RebarEndHookDiameter;
                isEndHookU = r.RebarStartHook;
                diaEndU = r.RebarStartHookDiameter;
            }


            // The U line sits at cover depth from the larger-Y face, pulled back by half its
            // diameter. When U is not the bottom layer, it moves a further V diameter toward
            // smaller Y. Example: pos (0,0), Length 3000, thickness 60, cover 15, U diameter 8, U
            // bottom gives startpt (-1485, 11) and endpt (1485, 11).
            var startpt = new Point();
            //设置初始插入点
            if (isUbottom)
            {
                startpt = new Point(pos.X - length / 2 + protectThinckness, pos.Y + thickness / 2 - protectThinckness - startHookLenU / 2);
            }
            else
            {
                startpt = new Point(pos.X - length / 2 + protectThinckness, pos.Y + thickness / 2 - protectThinckness - startHookLenU / 2 - diaU);
            }
            var endpt = new Point(startpt.X + length - protectThinckness * 2, startpt.Y);
            // An extension moves an end outward past the cover by its length. With cover 15 and
            // extension 200, the start goes from -1485 to -1700, which is 200 beyond the slab edge
            // at -1500.
            if (isStartU)
            {
                startpt.X = startpt.X - protectThinckness - startValueU;
            }
            if (isEndU)
            {
                endpt.X = endpt.X + protectThinckness + endValueU;
            }
            var wpfRebar = new WpfRebar();
            //钩子
            if (isStartHookU)
            {
                // A hook pulls its end back inward by one bar diameter plus half the hook
                // diameter, as returned by ParseLengthContainsD for that bar diameter.
                startpt.X = startpt.X + startHookLenU + WpfPublicHelper.ParseLengthContainsD(diaStartU, startHookLenU) / 2;
            }
            if (isEndHookU)
            {
                endpt.X = endpt.X - startHookLenU - WpfPublicHelper.ParseLengthContainsD(diaEndU, startHookLenU) / 2;
            }

            //绘制UHPath
            var path = new Path();
            // Only the first extend-info entry is passed to the front-view path; FirstOrDefault
            // gives the type's default value when the list is empty.
            var rebarExtendList = GetRebarExtendInfo(data);
            path = wpfRebar.CreateFrontViewRebarPath(startpt, endpt, startHookLenU, rebarExtendList.FirstOrDefault(), RebarType.FrontViewRebarU);
            if (_draw) _canvas.Children.Add(path);
            elements.Rebars.Add(path);
            //绘制V向钢筋
            for (var x = pos.X - length / 2 + spaceStartU; x <= pos.X + length / 2 - spaceEndU; x += uSpace)
            {
                // V sections run from the left edge plus the start distance up to the right edge
                // minus the end distance, stepping by the V spacing. With Length 3000, 50 at each
                // end and spacing 200, x runs -1450, -1250, ... 1350, giving 15 sections. Each
                // section touches the U line: on its smaller-Y side when U is the bottom layer,
                // otherwise on its larger-Y side.
                var rebarStartPt = new Point();
                if (isUbottom)
                {
                    rebarStartPt = new Point(x, startpt.Y - startHookLenU / 2 - diaU / 2);
                }
                else
                {
                    rebarStartPt = new Point(x, startpt.Y + startHookLenU / 2 + diaU / 2);
                }
                path = wpfRebar.CreateSingleRebarSection(rebarStartPt, diaU, RebarType.FrontViewRebarV);
                if (_draw) _canvas.Children.Add(path);
                elements.Rebars.Add(path);
            }
            //补强筋
            if (isUsprstart)
            {
                // End reinforcing bars are single sections measured from the slab edge rather than
                // the cover, and each uses its own diameter. In this view they are collected in
                // Outlines, not Rebars.
                var usprStartPath = new Point();
                if (isUbottom)
                {
                    usprStartPath = new Point(pos.X - length / 2 + usprSpaceStart, startpt.Y - startHookLenU / 2 - diaUsprStart / 2);
                }
                else
                {
                    usprStartPath = new Point(pos.X - length / 2 + usprSpaceStart, startpt.Y + startHookLenU / 2 + diaUsprStart / 2);
                }
                path = wpfRebar.CreateSingleRebarSection(usprStartPath, diaUsprStart, RebarType.ReinforceRebarStartV);
                if (_draw) _canvas.Children.Add(path);
                elements.Outlines.Add(path);
            }
            if (isUsprEnd)
            {
                var usprEndPath = new Point();
                if (isUbottom)
                {
                    usprEndPath = new Point(pos.X + length / 2 - usprSpaceEnd, startpt.Y - startHookLenU / 2 - diaUsprEnd / 2);
                }
                else
                {
                    usprEndPath = new Point(pos.X + length / 2 - usprSpaceEnd, startpt.Y + startHookLenU / 2 + diaUsprEnd / 2);
                }
                path = wpfRebar.CreateSingleRebarSection(usprEndPath, diaUsprEnd, RebarType.ReinforceRebarEndV);
                if (_draw) _canvas.Children.Add(path);
                elements.Outlines.Add(path);
            }
        }

        /// <summary>
        /// 绘制前视图桁架
        /// </summary>
        /// <param name="wpfBox"></param>
        /// <param name="infoData"></param>
        /// <param name="topViewOutlinePts"></param>
        /// <param name="elements"></param>
        /// <param name="pos"></param>
        private void CreateFrontViewTruss(WpfBox wpfBox, FloorSlabInfoData infoData,
            List<Point> topViewOutlinePts, ViewElements elements, Point pos)
        {
            // This is the slab section rectangle, Length by PrefabricateThickness, centred on pos.
            // Points 0 and 3 lie on the smaller-Y face, points 1 and 2 on the larger-Y face, and
            // points 0 and 1 on the left edge.
            var topViewPoints = new List<Point>()
            {
                new Point(pos.X-infoData.Outline.Length/2,pos.Y-infoData.Outline.PrefabricateThickness/2),
                new Point(pos.X-infoData.Outline.Length/2,pos.Y+infoData.Outline.PrefabricateThickness/2),
                new Point(pos.X+infoData.Outline.Length/2,pos.Y+infoData.Outline.PrefabricateThickness/2),
                new Point(pos.X+infoData.Outline.Length/2,pos.Y-infoData.Outline.PrefabricateThickness/2),
            };
            // The truss geometry is deep-copied so that flipping TrussDir for a rotated slab does
            // not change infoData.
            var trussInfoList = new List<TrussGeom>();
            foreach (var item in infoData.TrussGeoms)  //把每榀桁架的信息放进一个列表里
            {
                trussInfoList.Add(WpfPublicHelper.DeepCopyByBinary(item));
            }
            var dir = Direction.U;
            TrussGradeConfig grade = null; double length = 0;
            var offsetPt = new Point(infoData.Outline.Length / 2, infoData.Outline.Width / 2);
            double valueZ = 0;
            // In the rotated case, each copied truss has its direction flipped and the rectangle
            // is rebuilt with Width as its horizontal size. The rebuilt rectangle is identical on
            // every pass.
            foreach (var item in trussInfoList)
            {
                if (infoData.Outline.Width > infoData.Outline.Length)
                {
                    if (item.TrussDir == Direction.U)
                    {
                        item.TrussDir = Direction.V;
                    }
                    else
                    {
                        item.TrussDir = Direction.U;
                    }

                    topViewPoints = new List<Point>()
                    {
                        new Point(pos.X-infoData.Outline.Width/2,pos.Y-infoData.Outline.PrefabricateThickness/2),
                        new Point(pos.X-infoData.Outline.Width/2,pos.Y+infoData.Outline.PrefabricateThickness/2),
                        new Point(pos.X+infoData.Outline.Width/2,pos.Y+infoData.Outline.PrefabricateThickness/2),
                        new Point(pos.X+infoData.Outline.Width/2,pos.Y-infoData.Outline.PrefabricateThickness/2),
                    };
                }
                length = Math.Max(length, item.Length);//所有桁架中最长的长度
            }
            // Direction, grade and height offset valueZ are taken from the first truss only. With
            // no trusses, dir stays U, grade stays null and valueZ stays 0.
            if (trussInfoList.Count > 0)
            {
                dir = trussInfoList.FirstOrDefault().TrussDir;
                grade = new TrussGradeConfig(trussInfoList.FirstOrDefault().Grade);
                valueZ = trussInfoList.FirstOrDefault().ValueZ;
            }
            // A U-direction truss runs along this view, so all trusses collapse into one side-view
            // truss that spans their common overlap.
            if (dir == Direction.U)
            {
                // 绘制U向桁架
                var truss = new WpfTruss();
                var startx = 0d;
                var endx = topViewOutlinePts[2].X;
                // startx takes the largest end offset and endx the smallest start offset, each
                // added to the left edge; the rotated case uses plan Y offsets instead. Example:
                // left edge -1500 and a truss from 200 to 2800 give endx -1300, startx 1300 and a
                // truss 2600 long. startx begins at 0, so it is never below 0.
                foreach (var item in trussInfoList)
                {
                    if (infoData.Outline.Width > infoData.Outline.Length)
                    {
                        startx = Math.Max(startx, topViewPoints[1].X + item.EndPt.Y);
                        endx = Math.Min(endx, topViewPoints[1].X + item.StartPt.Y);
                    }
                    else
                    {
                        startx = Math.Max(startx, topViewPoints[1].X + item.EndPt.X);
                        endx = Math.Min(endx, topViewPoints[1].X + item.StartPt.X);
                    }
                }
                // The truss is placed valueZ in from the larger-Y face, starts at endx and is
                // startx - endx long.
                var startPt = new Point(endx, topViewPoints[2].Y - valueZ);
                truss.CreateSideViewTruss(startPt, startx - endx, grade, 0, false);

                // The dimension chain reads left edge, truss start, truss end, right edge, drawn
                // with DimDirection.Up at offset 300.
                var dimlist = new List<Point>();
                dimlist.Add(topViewPoints[0]);
                dimlist.Add(new Point(endx, topViewPoints[0].Y));
                dimlist.Add(new Point(startx, topViewPoints[0].Y));
                dimlist.Add(topViewPoints[3]);
                elements.Dim.Add(CreateDim(dimlist, DimDirection.Up, 300, "top_truss"));

                foreach (var item in truss.TrussPaths)
                {
                    if (_draw) _canvas.Children.Add(item);
                    elements.Truss.Add(item);
                }
            }
            else if (dir == Direction.V)
            {
                // 绘制V向桁架
                //从左往右绘制桁架标注
                var dimlist = new List<Point>() { topViewPoints[0] };
                // A V-direction truss crosses this view, so each truss is drawn as its own
                // cross-section at the left edge plus its start offset (plan Y in the rotated
                // case). The section is also added to the dimension chain.
                foreach (var item in trussInfoList)
                {
                    //看是什么方式的截面桁架，我这是竖着的
                    var startPt = new Point(topViewPoints[0].X + item.StartPt.X, topViewPoints[2].Y - valueZ);
                    if (infoData.Outline.Width > infoData.Outline.Length)
                    {
                        startPt = new Point(topViewPoints[0].X + item.StartPt.Y, topViewPoints[2].Y - valueZ);
                    }
                    WpfTruss truss = new WpfTruss();
                    truss.CreateSectionViewTruss(startPt, grade, 0);
                    foreach (var it in truss.TrussPaths)
                    {
                        if (_draw) _canvas.Children.Add(it);
                        elements.Truss.Add(it);
                    }

                    dimlist.Add(new Point(startPt.X, topViewPoints[0].Y));
                }
                dimlist.Add(topViewPoints[3]);
                // Trusses at the same X, or a truss at an edge, would repeat a point. Distinct
                // removes the repeats, and the sort puts the chain in left-to-right order.
                dimlist = dimlist.Distinct().ToList();
                dimlist = dimlist.OrderBy(p => p.X).ToList();
                elements.Dim.Add(CreateDim(dimlist, DimDirection.Up, 300, "top_truss"));
            }
        }

        /// <summary>
        /// 绘制左视图
        /// </summary>
        /// <param name="length">轴线3方向长度</param>
        /// <param name="width">轴线2方向长度</param>
        /// <param name="thickness">轴线1方向厚度</param>
        /// <param name="pos">插入点</param>
        /// <returns></returns>
        private ViewElements CreateLeftView(double length, double width, double thickness, Point pos, bool isDim)
        {
            // The left view reads the slab from _currentInfo, not from a parameter, and swaps
            // length and width so that length is the longer plan side.
            var info = _currentInfo;
            if (width > length)
            {
                //偶然情况下出现的情况
                //不知道为什么会有这种数据
                var tempLength = width;
                width = length;
                length = tempLength;
            }
            // topViewOutlinePts is a plan rectangle that serves as the reference box for placing
            // rebar and truss. The left-view outline itself is a thickness-by-width rectangle at
            // the same centre.
            var topViewOutlinePts = WpfPublicHelper.GetOutlinePoints(length, width, pos.X, pos.Y);
            var leftViewOutlinePts1 = WpfPublicHelper.GetOutlinePoints(length, thickness, pos.X, pos.Y);
            var leftViewOutlinePts2 = WpfPublicHelper.GetOutlinePoints(thickness, width, pos.X, pos.Y);
            var leftViewOutlinePts3 = WpfPublicHelper.GetOutlinePoints(thickness, width, pos.X, pos.Y);
            var elements = new ViewElements();
            //绘制轮廓线
            var newPts = GetLeftViewOutlinePts(leftViewOutlinePts2, info);
            // The chamfered polygon is passed to CreateOutline together with the unchamfered
            // rectangle.
            elements.Outlines.Add(CreateOutline(OutlineType.LeftOutline, newPts, leftViewOutlinePts2, elements));

            //绘制钢筋
            var wpfBox = new WpfBox(topViewOutlinePts);
            CreateLeftViewRebar(wpfBox, info, topViewOutlinePts, pos, elements);
            // The truss is drawn only when TrussGeoms has entries, although CreateLeftViewTruss
            // reads its settings from infoData.Truss.
            if (info.TrussGeoms.Count > 0)
            {
                //绘制桁架
                CreateLeftViewTruss(wpfBox, info, topViewOutlinePts, elements, pos);
            }
            return elements;
        }

        /// <summary>
        /// 按倒角类型获取左视图轮廓点
        /// </summary>
        /// <param name="oldPts">原始轮廓点</param>
        /// <param name="info"></param>
        /// <returns></returns>
        private List<Point> GetLeftViewOutlinePts(List<Point> oldPts, FloorSlabInfoData info)
        {
            // The polygon is rebuilt corner by corner: UpChamfer decides what replaces points 0
            // and 1, and DownChamfer decides what replaces points 2 and 3. The output keeps the
            // input corner order.
            var newPts = new List<Point>();
            // Types B, C and D cut a corner by 20 along each edge. Type E shifts a single point by
            // 12 along Y only.
            var chamferHeight = 20;
            var ducoChamferHeight = 12;
            var upType = info.Outline.UpChamfer;
            var downType = info.Outline.DownChamfer;
            // Type A keeps both corners, B cuts corner 0, C cuts corner 1 and D cuts both. A cut
            // corner becomes two points, one moved 20 along Y and one moved 20 along X. A type
            // that matches none of these adds no points for that side.
            if (upType == ChamferType.A)
            {
                newPts.Add(oldPts[0]);
                newPts.Add(oldPts[1]);
            }
            else if (upType == ChamferType.B)
            {
                newPts.Add(new Point(oldPts[0].X, oldPts[0].Y + chamferHeight));
                newPts.Add(new Point(oldPts[0].X + chamferHeight, oldPts[0].Y));
                newPts.Add(oldPts[1]);
            }
            else if (upType == ChamferType.C)
            {
                newPts.Add(oldPts[0]);
                newPts.Add(new Point(oldPts[1].X - chamferHeight, oldPts[1].Y));
                newPts.Add(new Point(oldPts[1].X, oldPts[1].Y + chamferHeight));
            }
            else if (upType == ChamferType.D)
            {
                newPts.Add(new Point(oldPts[0].X, oldPts[0].Y + chamferHeight));
                newPts.Add(new Point(oldPts[0].X + chamferHeight, oldPts[0].Y));
                newPts.Add(new Point(oldPts[1].X - chamferHeight, oldPts[1].Y));
                newPts.Add(new Point(oldPts[1].X, oldPts[1].Y + chamferHeight));
            }
            else if (upType == ChamferType.E)
            {
                newPts.Add(new Point(oldPts[0].X, oldPts[0].Y + ducoChamferHeight));
                newPts.Add(oldPts[1]);
            }

            // On the lower side, B cuts corner 3, C cuts corner 2 and D cuts both, while E moves
            // point 3 by 12 toward smaller Y. A four-corner input yields between 0 and 8 points.
            if (downType == ChamferType.A)
            {
                newPts.Add(oldPts[2]);
                newPts.Add(oldPts[3]);
            }
            else if (downType == ChamferType.B)
            {
                newPts.Add(oldPts[2]);
                newPts.Add(new Point(oldPts[3].X + chamferHeight, oldPts[3].Y));
                newPts.Add(new Point(oldPts[3].X, oldPts[3].Y - chamferHeight));
            }
            else if (downType == ChamferType.C)
            {
                newPts.Add(new Point(oldPts[2].X, oldPts[2].Y - chamferHeight));
                newPts.Add(new Point(oldPts[2].X - chamferHeight, oldPts[2].Y));
                newPts.Add(oldPts[3]);
            }
            else if (downType == ChamferType.D)
            {
                newPts.Add(new Point(oldPts[2].X, oldPts[2].Y - chamferHeight));
                newPts.Add(new Point(oldPts[2].X - chamferHeight, oldPts[2].Y));
                newPts.Add(new Point(oldPts[3].X + chamferHeight, oldPts[3].Y));
                newPts.Add(new Point(oldPts[3].X, oldPts[3].Y - chamferHeight));
            }
            else if (downType == ChamferType.E)
            {
                newPts.Add(oldPts[2]);
                newPts.Add(new Point(oldPts[3].X, oldPts[3].Y - ducoChamferHeight));
            }

            return newPts;
        }

        /// <summary>
        /// 绘制左视图的钢筋
        /// </summary>
        /// <param name="wpfBox"></param>
        /// <param name="data"></param>
        /// <param name="pos"></param>
        /// <param name="_topViewOutlinePts"></param>
        /// <param name="elements"></param>
        private void CreateLeftViewRebar(WpfBox wpfBox, FloorSlabInfoData data, List<Point> _topViewOutlinePts, Point pos, ViewElements elements)
        {
            // Here the bottom flag is read from RebarV, and the rotated case swaps references
            // without copying. No code in this method writes to the rebar data.
            var isBottom = data.Rebar.RebarV.IsRebarUBottom;
            var length = data.Outline.Length;
            var protectThinckness = data.Outline.ProtectThickness;
            var width = data.Outline.Width;

            var rebarU = data.Rebar.RebarU;
            var rebarV = data.Rebar.RebarV;

            if (data.Outline.Width > data.Outline.Length)
            {
                rebarU = data.Rebar.RebarV;
                rebarV = data.Rebar.RebarU;
                isBottom = !isBottom;
                length = data.Outline.Width;
                width = data.Outline.Length;
            }
            // 板厚
            var thickness = data.Outline.PrefabricateThickness;
            // In this view the V bar is the continuous line along Y and the U bars appear as
            // sections, and the hook size is the V bar's own diameter. Start and end extension and
            // hook settings are not exchanged in the rotated case.
            var isStartV = rebarV.ExtendData.RebarStartExtend;
            var startValueV = rebarV.ExtendData.RebarStartExtendLen;
            var isEndV = rebarV.ExtendData.RebarEndExtend;
            var endValueV = rebarV.ExtendData.RebarEndExtendLen;
            var isStartHookV = rebarV.ExtendData.RebarStartHook;
            var startHookLenV = rebarV.RebarDiameter;
            var diaStartV = rebarV.ExtendData.RebarStartHookDiameter;
            var isEndHookV = rebarV.ExtendData.RebarEndHook;
            var diaEndV = rebarV.ExtendData.RebarEndHookDiameter;
            var spaceStartV = rebarU.RebarStartDis;
            var spaceEndV = rebarU.ReinforceRebarEndDis;
            var diaV = rebarU.RebarDiameter;
            var vSpace = rebarU.RebarSpace;
            var isUsprstartV = rebarU.ReinforceRebarStart;
            var usprSpaceStartV = rebarU.ReinforceRebarStartDis;
            var diaUsprStartV = rebarU.ReinforceRebarStartDiameter;
            var isUsprEndV = rebarU.ReinforceRebarEnd;
            var usprSpaceEndV = rebarU.ReinforceRebarEndDis;
            var diaUsprEndV = rebarU.ReinforceRebarEndDiameter;

            // The V line sits at cover plus half its diameter from the smaller-X face, plus a U
            // diameter when the flag is set, and runs between the two covers along Y. Example: pos
            // (0,0), thickness 60, cover 15, V diameter 8, U diameter 10, flag set and Width 1200
            // give startpt (-1, 585) and endpt (-1, -585).
            var startpt = new Point();
            //设置初始插入点
            if (isBottom)
            {
                startpt = new Point(pos.X - thickness / 2 + protectThinckness + startHookLenV / 2 + diaV, pos.Y + width / 2 - protectThinckness);
            }
            else
            {
                startpt = new Point(pos.X - thickness / 2 + protectThinckness + startHookLenV / 2, pos.Y + width / 2 - protectThinckness);
            }
            var endpt = new Point(startpt.X, startpt.Y - width + protectThinckness * 2);
            // Extensions push the ends outward along Y: the start toward larger Y and the end
            // toward smaller Y. Hooks then pull each hooked end inward by one diameter plus half
            // the parsed hook diameter.
            if (isStartV)
            {
                startpt.Y = startpt.Y + protectThinckness + startValueV;
            }
            if (isEndV)
            {
                endpt.Y = endpt.Y - protectThinckness - endValueV;
            }

            var wpfRebar = new WpfRebar();
            //钩子
            if (isStartHookV)
            {
                startpt.Y = startpt.Y - startHookLenV - WpfPublicHelper.ParseLengthContainsD(diaStartV, startHookLenV) / 2;
            }
            if (isEndHookV)
            {
                endpt.Y = endpt.Y + startHookLenV + WpfPublicHelper.ParseLengthContainsD(diaEndV, startHookLenV) / 2;
            }

            //绘制VHPath
            var path = new System.Windows.Shapes.Path();
            var rebarExtendList = GetRebarExtendInfo(data);
            // Unlike the front view, the left view receives the whole extend-info list.
            path = wpfRebar.CreateLeftViewRebarPath(startpt, endpt, startHookLenV, rebarExtendList, RebarType.LeftViewRebarV);

            if (_draw) _canvas.Children.Add(path);
            elements.Rebars.Add(path);
            // 绘制U向主筋
            for (var y = pos.Y + width / 2 - spaceStartV; y >= pos.Y - width / 2 + spaceEndV; y -= vSpace)
            {
                // U sections step from the larger-Y edge minus the start distance down to the
                // smaller-Y edge plus the end distance. With Width 1200, 50 at each end and
                // spacing 200, they fall at y 550, 350, 150, -50, -250 and -450, six in all. Each
                // touches the V line on its smaller-X side when the flag is set, otherwise on its
                // larger-X side.
                var rebarStartPt = new Point();
                if (isBottom)
                {
                    rebarStartPt = new Point(startpt.X - diaV / 2 - startHookLenV / 2, y);
                }
                else
                {
                    rebarStartPt = new Point(startpt.X + diaV / 2 + startHookLenV / 2, y);
                }
                path = wpfRebar.CreateSingleRebarSection(rebarStartPt, diaV, RebarType.LeftViewRebarU);
                if (_draw) _canvas.Children.Add(path);
                elements.Rebars.Add(path);

            }
            //补强筋
            if (isUsprstartV)
            {
                // End reinforcing bars are positioned from the slab edges by their own distances
                // and diameters, and here they are collected in Rebars.
                var usprStartPath = new Point();
                if (isBottom)
                {
                    usprStartPath = new Point(startpt.X - diaUsprStartV / 2 - startHookLenV / 2, pos.Y + width / 2 - usprSpaceStartV);
                }
                else
                {
                    usprStartPath = new Point(startpt.X + diaUsprStartV / 2 + startHookLenV / 2, pos.Y + width / 2 - usprSpaceStartV);
                }
                path = wpfRebar.CreateSingleRebarSection(usprStartPath, diaUsprStartV, RebarType.ReinforceRebarStartU);
                if (_draw) _canvas.Children.Add(path);
                elements.Rebars.Add(path);
            }
            if (isUsprEndV)
            {
                var usprEndPath = new Point();
                if (isBottom)
                {
                    usprEndPath = new Point(startpt.X - diaUsprEndV / 2 - startHookLenV / 2, pos.Y - width / 2 + usprSpaceEndV);
                }
                else
                {
                    usprEndPath = new Point(startpt.X + diaUsprEndV / 2 + startHookLenV / 2, pos.Y - width / 2 + usprSpaceEndV);
                }
                path = wpfRebar.CreateSingleRebarSection(usprEndPath, diaUsprEndV, RebarType.ReinforceRebarEndU);
                if (_draw) _canvas.Children.Add(path);
                elements.Rebars.Add(path);
            }
        }

        /// <summary>
        /// 绘制左视图桁架
        /// </summary>
        /// <param name="wpfBox"></param>
        /// <param name="infoData"></param>
        /// <param name="_topViewOutlinePts"></param>
        /// <param name="elements"></param>
        /// <param name="pos"></param>
        private void CreateLeftViewTruss(WpfBox wpfBox, FloorSlabInfoData infoData, List<Point> _topViewOutlinePts, ViewElements elements, Point pos)
        {
            var startPt = new Point();
            var endPt = new Point();
            var trussHeight = 0d;
            // Truss settings come from infoData.Truss, where the direction is a string. In the
            // rotated case, any direction containing U becomes "V" and any containing V becomes
            // "U", and the rebar roles and plan sizes swap.
            var gradeString = infoData.Truss.TrussGrade;
            var grade = new TrussGradeConfig(gradeString);
            var dir = infoData.Truss.TrussDir;
            var udir = infoData.Rebar.RebarU;
            var vdir = infoData.Rebar.RebarV;

            var width = infoData.Outline.Width;
            var length = infoData.Outline.Length;
            if (infoData.Outline.Width > infoData.Outline.Length)
            {
                if (dir.Contains("U"))
                {
                    dir = "V";
                }
                else if (dir.Contains("V"))
                {
                    dir = "U";
                }
                udir = infoData.Rebar.RebarV;
                vdir = infoData.Rebar.RebarU;
                width = infoData.Outline.Length;
                length = infoData.Outline.Width;
            }
            //存储桁架入座距离顶面长度
            var tmpLengthList = infoData.Truss.TrussPlaceDisList.Split(',');
            // TrussPlaceDisList holds comma-separated gaps, each parsed with String2Double. The U
            // branch walks these gaps in order from the larger-Y edge.
            var lengthList = new List<double>();
            foreach (var i in tmpLengthList)
            {
                lengthList.Add(i.String2Double());
            }



            var trussLengthRule1 = infoData.Truss.TrussLengthRule1;
            var trussEndDis = infoData.Truss.TrussEndDis;

            var isUdrirBottom = udir.IsRebarUBottom;
            var udirDia = udir.RebarDiameter;
            var vdirDia = vdir.RebarDiameter;
            var protectThinckness = infoData.Outline.ProtectThickness;
            var thickness = infoData.Outline.PrefabricateThickness;
            var trussPlaceRule1 = infoData.Truss.TrussPlaceRule1;
            // Direction.U.ToString() is "U", so the comparison needs an exact "U" or "V". Any
            // other string draws nothing.
            if (dir == Direction.U.ToString())
            {
                //绘制U向 
                if (isUdrirBottom)
                {
                    // U trusses are drawn as cross-sections rotated 90, placed the cover plus the
                    // V diameter from the smaller-X face. The U diameter is added as well when U
                    // is the bottom layer.
                    startPt.X = pos.X - thickness / 2 + protectThinckness + udirDia + vdirDia;
                    startPt.Y = pos.Y + width / 2;
                }
                else
                {
                    startPt.X = pos.X - thickness / 2 + protectThinckness + vdirDia;
                    startPt.Y = pos.Y + width / 2;
                }
                //遍历入座距离
                for (int i = 0; i < lengthList.Count - 1; i++)
                {
                    // Each truss sits one more gap below the previous one, and the last gap is
                    // never used, so n gaps give n-1 trusses. Example: "300,600,300" with the edge
                    // at y 600 places trusses at y 300 and y -300.
                    var truss = new WpfTruss();
                    startPt.Y = startPt.Y - lengthList[i];
                    truss.CreateSectionViewTruss(startPt, grade, 90);
                    foreach (var item in truss.TrussPaths)
                    {
                        if (_draw) _canvas.Children.Add(item);
                        elements.Truss.Add(item);
                    }

                }
                // Every gap, including the last one to the far edge, gets a left-side dimension
                // tagged TrussFreeDimU. Each starts at _topViewOutlinePts[2].Y minus the running
                // total dis and spans that gap.
                var dis = 0d;
                for (int i = 0; i < lengthList.Count; i++)
                {
                    startPt = new Point(_topViewOutlinePts[0].X + length / 2, _topViewOutlinePts[2].Y - dis);
                    endPt = new Point(startPt.X, startPt.Y - lengthList[i]);
                    var tag = DimTag.TrussFreeDimU;

                    if (i == lengthList.Count - 1 || i == lengthList.Count - 2)
                    {
                        //在底下几道桁架标注
                        elements.Dim.Add(CreateDim(startPt, endPt, DimDirection.Left, 300, tag));
                    }
                    else
                    {
                        //绘制中间的桁架标注
                        if (!trussPlaceRule1)
                        {
                            elements.Dim.Add(CreateDim(startPt, endPt, DimDirection.Left, 300, tag));
                        }
                        else
                        {
                            elements.Dim.Add(CreateDim(startPt, endPt, DimDirection.Left, 300, tag));
                        }
                    }
                    dis += lengthList[i];
                }
            }
            else if (dir == Direction.V.ToString())
            {
                //绘制V向 
                if (isUdrirBottom)
                {
                    // A V truss runs along this view as one side-view truss on the centre line X =
                    // pos.X, starting from the larger-Y edge.
                    startPt.X = pos.X;
                    startPt.Y = pos.Y + width / 2;
                }
                else
                {
                    startPt.X = pos.X;
                    startPt.Y = pos.Y + width / 2;

                }
                //计算桁架左视图的长度
                //如果桁架绘制规则说明是1的话,两边留一段长度不绘制桁架
                var truss = new WpfTruss();
                // With rule 1, each end is inset by half of width modulo 200, or by 100 when width
                // is a multiple of 200. Example: width 1250 leaves 50, so the inset is 25 and the
                // truss is 1200 long; width 1200 gives inset 100 and a truss 1000 long. Otherwise
                // each end is inset by trussEndDis.
                if (trussLengthRule1)
                {
                    //本次桁架起始偏移
                    var statrt = 0d;
                    var available = width % 200;
                    if (available == 0)
                    {
                        statrt = 100;
                    }
                    else
                    {
                        statrt = available / 2;
                    }
                    startPt.Y = startPt.Y - statrt;
                    trussHeight = width - statrt * 2;
                }
                else
                {
                    startPt.Y = startPt.Y - trussEndDis;
                    trussHeight = width - trussEndDis * 2;
                }
                truss.CreateSideViewTruss(startPt, trussHeight, grade, -90, true);

                //绘制桁架标注
                var dimPt1 = new Point(startPt.X, startPt.Y + (width - trussHeight) / 2);
                // dimPt1 and dimPt2 recover the two slab edges by adding back the inset. The chain
                // therefore reads edge, truss start, truss end, edge along X - thickness/2 and is
                // tagged left_truss.
                endPt = new Point(startPt.X, startPt.Y - trussHeight);
                var dimPt2 = new Point(endPt.X, endPt.Y - (width - trussHeight) / 2);

                var dimList = new List<Point>();
                dimList.Add(new Point(startPt.X - thickness / 2, dimPt1.Y));
                dimList.Add(new Point(startPt.X - thickness / 2, startPt.Y));
                dimList.Add(new Point(startPt.X - thickness / 2, endPt.Y));
                dimList.Add(new Point(startPt.X - thickness / 2, dimPt2.Y));

                elements.Dim.Add(CreateDim(dimList, DimDirection.Up, 300, "left_truss"));

                foreach (var item in truss.TrussPaths)
                {
                    if (_draw) _canvas.Children.Add(item);
                    elements.Truss.Add(item);
                }
            }
        }
    }
}
