/*
 * Builds the WPF geometry for the outline parts of a slab drawing: rebar bounding boxes for the
 * top and left views, truss paths, rectangular and circular hole paths, dimension chains for the
 * outline and holes, and the chamfered front-view profile. Most helpers take a four-point
 * rectangle and treat corners 0 and 2 as its minimum and maximum corners. Every Path or dimension
 * they create goes into a shared ViewElements collector, and is also added to _canvas only while
 * _draw is set. CreateFrontView ties several helpers together: it orients the slab with the longer
 * side along X, then draws the profile with its dimension, the rebar and, when there are any, the
 * trusses. GetRebarExtendInfo changes the slab data passed to it when width exceeds length, so
 * later readers of that data see U and V swapped.
 */
using Newtonsoft.Json;
using PCBIM.Config;
using static PCBIM.Enum.WpfEnum;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WForms = System.Windows.Forms;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ExportDwgWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDwgWnd : altelor.pcbim.frmBase, IWnd
    {
        #region 后台创建UI

        #region 获取钢筋包围盒
        /// <summary>
        /// 获取包围盒
        /// </summary>
        /// <param name="topViewOutlinePts">顶视图矩形轮廓</param>
        /// <param name="rebars">钢筋数据</param>
        /// <param name="rebarGeoms">点数组</param>
        /// <returns></returns>
        List<Point> GetRebarBoundingBoxTopview(List<Point> topViewOutlinePts, RebarData rebars, List<RebarGeom> rebarGeoms)
        {
            // Starts from the outline rectangle and only widens it: U bars move the X limits and V
            // bars move the Y limits, each through Math.Min or Math.Max against the current value.
            // A bar is looked at only when at least one of its extend flags is set, so bars with
            // no extension leave the box unchanged. For each end the order is hook first, then
            // bend, then a plain end at the bar's location point.
            List<Point> pts = new List<Point>();
            RebarExtendData RebarU = rebars.RebarU.ExtendData;
            RebarExtendData RebarV = rebars.RebarV.ExtendData;
            ///四个方向的外边界
            double xmin = topViewOutlinePts[0].X;
            // Corner 0 supplies the minimum values and corner 2 the maximum values; the loop never
            // moves a limit inward.
            double xmax = topViewOutlinePts[2].X;
            double ymin = topViewOutlinePts[0].Y;
            double ymax = topViewOutlinePts[2].Y;

            ///获得包围盒
            foreach (RebarGeom geom in rebarGeoms)
            {
                ///U向钢筋
                if (geom.RebarDir == Direction.U)
                {
                    ///钢筋延伸部分
                    if (geom.RebarExtendData.RebarEndExtend || geom.RebarExtendData.RebarStartExtend)
                    {
                        ///钢筋通长或顺时针两端延伸钢筋
                        if (geom.RebarExtendData.RebarStartHook) xmin = Math.Min(topViewOutlinePts[0].X - geom.RebarExtendData.RebarStartExtendLen, xmin);
                        ///钢筋两端有弯折部分
                        else if (geom.RebarExtendData.RebarStartBend)
                        {
                            // Bent start: the bar's first location X, measured from corner 0,
                            // minus the bend width, minus whatever anchor length LaLen is left
                            // after the sloped leg sqrt(w²+h²). Example: corner X 1000, location X
                            // 0, width 30, height 40 gives a leg of 50; LaLen 80 leaves 30, so
                            // 1000-30-30 = 940. Floor rounds down to a whole unit. An empty
                            // LocationPts yields the default Point (0,0), so the bar is then
                            // measured from the corner itself.
                            xmin = Math.Floor(Math.Min(topViewOutlinePts[0].X + geom.LocationPts.FirstOrDefault().X - geom.RebarExtendData.RebarStartBendWidth - (geom.RebarExtendData.RebarStartBendLaLen - Math.Sqrt(Math.Pow(geom.RebarExtendData.RebarStartBendWidth, 2) + Math.Pow(geom.RebarExtendData.RebarStartBendHeight, 2))), xmin));

                        }
                        else xmin = Math.Min(topViewOutlinePts[0].X + geom.LocationPts.FirstOrDefault().X, xmin);
                        // The end side mirrors the start. A hook pushes corner 2's X out by
                        // RebarEndExtendLen; a bend or a plain end is measured from the last
                        // location point, again relative to corner 0.
                        if (geom.RebarExtendData.RebarEndHook) xmax = Math.Max(topViewOutlinePts[2].X + geom.RebarExtendData.RebarEndExtendLen, xmax);
                        ///钢筋两端有弯折部分
                        else if (geom.RebarExtendData.RebarEndBend)
                        {
                            // Example: corner X 1000, last location X 3000, width 30, height 40,
                            // LaLen 80 gives 1000+3000+30+(80-50) = 4060, kept only if it exceeds
                            // the current xmax.
                            xmax = Math.Floor(Math.Max(topViewOutlinePts[0].X + geom.LocationPts.LastOrDefault().X + geom.RebarExtendData.RebarEndBendWidth + (geom.RebarExtendData.RebarEndBendLaLen - Math.Sqrt(Math.Pow(geom.RebarExtendData.RebarEndBendWidth, 2) + Math.Pow(geom.RebarExtendData.RebarEndBendHeight, 2))), xmax));
                        }
                        else xmax = Math.Max(topViewOutlinePts[0].X + geom.LocationPts.LastOrDefault().X, xmax);
                    }
                }
                ///V向钢筋
                if (geom.RebarDir == Direction.V)
                {
                    ///钢筋延伸部分
                    if (geom.RebarExtendData.RebarEndExtend || geom.RebarExtendData.RebarStartExtend)
                    {
                        ///钢筋通长或顺时针两端延伸钢筋
                        if (geom.RebarExtendData.RebarEndHook) ymin = Math.Min(topViewOutlinePts[0].Y - geom.RebarExtendData.RebarEndExtendLen, ymin);
                        ///钢筋两端有弯折部分
                        else if (geom.RebarExtendData.RebarEndBend)
                        {
                            // V bars are measured downward from corner 2's Y, so the end of the
                            // bar (its last location point) sets ymin. Example: corner Y 2000,
                            // last Y 1900, width 30, height 40, LaLen 80 gives 2000-1900-30-30 =
                            // 40. A hook on this end instead lowers corner 0's Y by
                            // RebarEndExtendLen.
                            ymin = Math.Floor(Math.Min(topViewOutlinePts[2].Y - geom.LocationPts.LastOrDefault().Y - geom.RebarExtendData.RebarEndBendWidth - (geom.RebarExtendData.RebarEndBendLaLen - Math.Sqrt(Math.Pow(geom.RebarExtendData.RebarEndBendWidth, 2) + Math.Pow(geom.RebarExtendData.RebarEndBendHeight, 2))), ymin));
                        }
                        else ymin = Math.Min(topViewOutlinePts[2].Y - geom.LocationPts.LastOrDefault().Y, ymin);
                        // The start of a V bar sets ymax: a hook raises corner 2's Y by
                        // RebarStartExtendLen, and a bend or a plain start uses the first location
                        // point measured down from corner 2.
                        if (geom.RebarExtendData.RebarStartHook) ymax = Math.Max(topViewOutlinePts[2].Y + geom.RebarExtendData.RebarStartExtendLen, ymax);
                        ///钢筋两端有弯折部分
                        else if (geom.RebarExtendData.RebarStartBend)
                        {
                            // Example: corner Y 2000, first Y 100, width 30, height 40, LaLen 80
                            // gives 2000-100+30+30 = 1960, kept only if it exceeds the current
                            // ymax.
                            ymax = Math.Floor(Math.Max(topViewOutlinePts[2].Y - geom.LocationPts.FirstOrDefault().Y + geom.RebarExtendData.RebarStartBendWidth + (geom.RebarExtendData.RebarStartBendLaLen - Math.Sqrt(Math.Pow(geom.RebarExtendData.RebarStartBendWidth, 2) + Math.Pow(geom.RebarExtendData.RebarStartBendHeight, 2))), ymax));
                        }
                        else ymax = Math.Max(topViewOutlinePts[2].Y - geom.LocationPts.FirstOrDefault().Y, ymax);
                    }
                }
            }
            // Corner order is (xmin,ymin), (xmin,ymax), (xmax,ymax), (xmax,ymin), so index 0 is
            // again the minimum corner and index 2 the maximum, which matches what the other
            // helpers expect.
            pts = new List<Point>() { new Point(xmin, ymin), new Point(xmin, ymax), new Point(xmax, ymax), new Point(xmax, ymin) };
            return pts;
        }
        /// <summary>
        /// 获取包围盒
        /// </summary>
        /// <param name="leftViewOutlinePts">左视图矩形轮廓</param>
        /// <param name="rebar">钢筋数据</param>
        /// <returns></returns>
        List<Point> GetRebarBoundingBoxLeftview(List<Point> leftViewOutlinePts, RebarData rebar)
        {
            // Only the V bar's extend data changes this box. The X extent stays that of the
            // outline. Unlike the top view, each limit is set directly rather than compared with
            // Min or Max, the full anchor length is added with no Floor, and a bend counts only
            // when that end's extend flag is set.
            List<Point> pts = new List<Point>();
            RebarExtendData RebarU = rebar.RebarU.ExtendData;
            RebarExtendData RebarV = rebar.RebarV.ExtendData;
            ///四个方向的外边界
            double xmin = leftViewOutlinePts[0].X;
            double xmax = leftViewOutlinePts[2].X;
            double ymin = leftViewOutlinePts[0].Y;
            double ymax = leftViewOutlinePts[2].Y;

            //获得包围盒
            if (RebarV.RebarStartExtend)
            {
                // Example: outline top Y 200, start extension 100 and bend anchor length 50 give
                // ymax = 350.
                ymax = leftViewOutlinePts[2].Y + RebarV.RebarStartExtendLen;
                if (RebarV.RebarStartBend)
                    ymax += RebarV.RebarStartBendLaLen;
            }

            if (RebarV.RebarEndExtend)
            {
                // The bottom limit mirrors the top: corner 0's Y minus the end extension, then
                // minus the end anchor length when the end is bent.
                ymin = leftViewOutlinePts[0].Y - RebarV.RebarEndExtendLen;
                if (RebarV.RebarEndBend)
                    ymin -= RebarV.RebarEndBendLaLen;
            }
            pts = new List<Point>() { new Point(xmin, ymin), new Point(xmin, ymax), new Point(xmax, ymax), new Point(xmax, ymin) };
            return pts;
        }
        /// <summary>
        /// 获取钢筋延伸信息
        /// </summary>
        /// <param name="data">楼板数据</param>
        /// <returns></returns>
        List<RebarExtendData> GetRebarExtendInfo(FloorSlabInfoData data)
        {

            // Returns [U, V] extend data taken from data.Rebar itself, so callers receive the live
            // objects and not copies. Because the swap below writes into data, a second call on
            // the same data reverses the first.
            List<RebarExtendData> _rebars = new List<RebarExtendData>();
            ///若钢筋方向为横向，则调换底筋数据与顶筋数据，在生成钢筋时进行转置180°
            if (data.Outline.Width > data.Outline.Length)
            {
                // Deep copies are taken before the assignments so that, after the exchange, the U
                // and V slots hold separate objects and neither overwrite reads a value that has
                // already changed.
                RebarUVData tempRebarU = WpfPublicHelper.DeepCopyByBinary(data.Rebar.RebarV);
                RebarUVData tempRebarV = WpfPublicHelper.DeepCopyByBinary(data.Rebar.RebarU);
                data.Rebar.RebarV = tempRebarV;
                data.Rebar.RebarU = tempRebarU;
                // The swap turns the V bar end for end, so every start field is exchanged with its
                // end field. The snapshot is needed because the fields are overwritten in pairs.
                // Hook length and bend width and height are swapped as well.
                RebarExtendData tempRebarData = WpfPublicHelper.DeepCopyByBinary(data.Rebar.RebarV.ExtendData);
                data.Rebar.RebarV.ExtendData.RebarEndExtend = tempRebarData.RebarStartExtend;
                data.Rebar.RebarV.ExtendData.RebarEndExtendLen = tempRebarData.RebarStartExtendLen;
                data.Rebar.RebarV.ExtendData.RebarStartExtend = tempRebarData.RebarEndExtend;
                data.Rebar.RebarV.ExtendData.RebarStartExtendLen = tempRebarData.RebarEndExtendLen;
                data.Rebar.RebarV.ExtendData.RebarEndHook = tempRebarData.RebarStartHook;
                data.Rebar.RebarV.ExtendData.RebarEndHookDiameter = tempRebarData.RebarStartHookDiameter;
                data.Rebar.RebarV.ExtendData.RebarStartHook = tempRebarData.RebarEndHook;
                data.Rebar.RebarV.ExtendData.RebarStartHookDiameter = tempRebarData.RebarEndHookDiameter;
                data.Rebar.RebarV.ExtendData.RebarEndHookLen = tempRebarData.RebarStartHookLen;
                data.Rebar.RebarV.ExtendData.RebarStartHookLen = tempRebarData.RebarEndHookLen;
                data.Rebar.RebarV.ExtendData.RebarEndBend = tempRebarData.RebarStartBend;
                data.Rebar.RebarV.ExtendData.RebarEndBendLaLen = tempRebarData.RebarStartBendLaLen;
                data.Rebar.RebarV.ExtendData.RebarStartBend = tempRebarData.RebarEndBend;
                data.Rebar.RebarV.ExtendData.RebarStartBendLaLen = tempRebarData.RebarEndBendLaLen;
                data.Rebar.RebarV.ExtendData.RebarEndBendWidth = tempRebarData.RebarStartBendWidth;
                data.Rebar.RebarV.ExtendData.RebarEndBendHeight = tempRebarData.RebarStartBendHeight;
                data.Rebar.RebarV.ExtendData.RebarStartBendWidth = tempRebarData.RebarEndBendWidth;
                data.Rebar.RebarV.ExtendData.RebarStartBendHeight = tempRebarData.RebarEndBendHeight;
            }
            // Index 0 is always the U data and index 1 the V data, whether or not a swap took
            // place.
            _rebars.Add(data.Rebar.RebarU.ExtendData);
            _rebars.Add(data.Rebar.RebarV.ExtendData);
            return _rebars;
        }


        /// <summary>
        /// 生成桁架
        /// </summary>
        /// <param name="wpfBox"></param>
        /// <param name="infoData"></param>
        /// <param name="topViewOutlinePts"></param>
        void CreateTopViewTruss(WpfBox wpfBox, FloorSlabInfoData infoData, List<Point> topViewOutlinePts, ViewElements elements, Point pos, bool isPlan)
        {
            // The loop works on deep copies of infoData.TrussGeoms; nothing below writes back to
            // infoData.
            List<TrussGeom> trussGeoms = new List<TrussGeom>();
            foreach (TrussGeom trussGeom in infoData.TrussGeoms)
            {
                trussGeoms.Add(WpfPublicHelper.DeepCopyByBinary(trussGeom));
            }
            WpfTruss wpfTruss = new WpfTruss();
            foreach (TrussGeom truss in trussGeoms)
            {
                // Truss coordinates are offsets from outline corner 3, with Y negated so that
                // positive truss Y moves toward smaller canvas Y. Example: StartPt (100,50) with
                // corner 3 at (1000,800) maps to (1100,750).
                Point start = new Point(truss.StartPt.X + topViewOutlinePts[3].X, -truss.StartPt.Y + topViewOutlinePts[3].Y);
                Point end = new Point(truss.EndPt.X + topViewOutlinePts[3].X, -truss.EndPt.Y + topViewOutlinePts[3].Y);
                Direction trussDir = truss.TrussDir;
                TrussGradeConfig gradeConfig = new TrussGradeConfig(truss.Grade);
                // A new dictionary is passed for each truss. A single WpfTruss instance serves the
                // whole loop, and its TrussPaths are read once, after the loop.
                Dictionary<Path, TrussGeom> trussPathS = new Dictionary<Path, TrussGeom>();
                // Outside plan mode, a slab wider than long is drawn rotated. Both endpoints turn
                // 90° about pos, start and end trade places (tempPoint keeps the original start),
                // and the direction flips between U and V. In the branch that turns V into U, the
                // rotated points are passed end first.
                if (infoData.Outline.Width > infoData.Outline.Length && !isPlan)
                {
                    Point tempPoint = new Point(start.X, start.Y);
                    start = WpfPublicHelper.RotatesPoint(end, pos, 90);
                    end = WpfPublicHelper.RotatesPoint(tempPoint, pos, 90);
                    if (trussDir == Direction.U)
                    {
                        trussDir = Direction.V;
                        wpfTruss.CreateTopViewTruss(trussPathS, start, end, gradeConfig, trussDir);
                    }
                    else
                    {
                        trussDir = Direction.U;
                        wpfTruss.CreateTopViewTruss(trussPathS, end, start, gradeConfig, trussDir);
                    }
                }
                else
                    wpfTruss.CreateTopViewTruss(trussPathS, start, end, gradeConfig, trussDir);
            }
            // Every path is recorded in elements.Truss whether or not it is drawn; the canvas
            // receives it only when _draw is set.
            foreach (Path p in wpfTruss.TrussPaths)
            {
                if (_draw)                
                    this._canvas.Children.Add(p);
                elements.Truss.Add(p);
            }
        }

        List<WpfDim> CreateOutlineDim(List<Point> _topViewOutlinePts, ViewElements elements)
        {
            // Each dimension row is placed further out than existing rows: the offset starts at
            // 300 and grows by 150 for every existing dim that has a TextBox tagged "bottom" (or
            // "right" for the side row). The two checks are separate, so one dim can add to both.
            // Example: two existing dims with bottom tags give a bottom offset of 600. Every
            // TextBox Tag must be non-null for ToString to succeed.
            List<WpfDim> dims = new List<WpfDim>();
            double bottomOffset = 300, sideOffset = 300;
            foreach (var dim in elements.Dim)
            {
                if (dim.DimNums != null)
                {
                    foreach (TextBox t in dim.DimNums)
                    {
                        if (t.Tag.ToString().Contains("bottom"))
                        {
                            bottomOffset += 150;
                            break;
                        }
                    }
                    foreach (TextBox t in dim.DimNums)
                    {
                        if (t.Tag.ToString().Contains("right"))
                        {
                            sideOffset += 150;
                            break;
                        }
                    }
                }
            }
            //外轮廓外围标注始终在最外端
            dims.Add(CreateDim(new List<Point>() { _topViewOutlinePts[2], _topViewOutlinePts[3] }, DimDirection.Down, bottomOffset, "outline_bottom", null));
            // The bottom row spans corners 2 to 3 and the side row corners 1 to 2. Both are
            // returned to the caller and not added to elements.Dim here.
            dims.Add(CreateDim(new List<Point>() { _topViewOutlinePts[1], _topViewOutlinePts[2] }, DimDirection.Right, sideOffset, "outline_left", null));
            return dims;
        }

        RectangleHoleComponent CreateRectHole(Point pt, Point endPt, bool isAvoid,ViewElements elements)
        {
            // Length and Width are signed differences from pt to endPt. Example: pt (100,200) and
            // endPt (400,350) give Length 300 and Width 150; an endPt left of or above pt gives
            // negative values. The hole path goes into elements.Outlines even when it is not
            // drawn.
            RectangleHoleComponent rectHole = new RectangleHoleComponent();
            rectHole.Position = pt;
            rectHole.Length = endPt.X - pt.X;
            rectHole.Width = endPt.Y - pt.Y;
            WpfHole wpfHole = new WpfHole();
            rectHole.HolePath = wpfHole.CreateRectangleHole(rectHole);
            //外轮廓空洞
            if (_draw)
                this._canvas.Children.Add(rectHole.HolePath);
            elements.Outlines.Add(rectHole.HolePath);

            rectHole.IsRebarAvoid = isAvoid;
            return rectHole;
        }

        CircleHoleComponent CreateCirHole(Point pt, Point endPt, bool isAvoid, ViewElements elements)
        {
            // pt is the centre. The radius comes only from the horizontal distance to endPt,
            // rounded and made positive, and endPt.Y is ignored. Example: pt.X 500 and endPt.X
            // 437.6 give -62.4, which rounds to -62, so the radius is 62 and the diameter 124.
            CircleHoleComponent circleHole = new CircleHoleComponent();
            circleHole.Position = pt;
            double radius = Math.Abs(Math.Round(endPt.X - pt.X));
            circleHole.Diameter = radius * 2;            
            WpfHole wpfHole = new WpfHole();
            circleHole.HolePath = wpfHole.CreateCircleHole(circleHole);
            //外轮廓空洞
            if (_draw)
                this._canvas.Children.Add(circleHole.HolePath);
            elements.Outlines.Add(circleHole.HolePath);

            circleHole.IsRebarAvoid = isAvoid;
            return circleHole;
        }

        /// <summary>
        /// 创建孔洞标注
        /// </summary>
        /// <param name="rectangleHoles"></param>
        /// <param name="circleHoles"></param>
        /// <param name="_topViewOutlinePts"></param>
        /// <param name="elements"></param>
        void CreateHoleDim(List<RectangleHoleComponent> rectangleHoles, List<CircleHoleComponent> circleHoles, List<Point> _topViewOutlinePts, ViewElements elements)
        {
            // The centre of the rectangle between corners 0 and 2 decides which side each hole is
            // dimensioned on. Holes left of centre go to the left chain and the rest to the right;
            // holes with smaller Y go to the top chain and the rest to the bottom. A hole on the
            // centre line counts as right or bottom.
            Point centerPt = new Point(_topViewOutlinePts[0].X + (_topViewOutlinePts[2].X - _topViewOutlinePts[0].X) / 2, _topViewOutlinePts[0].Y + (_topViewOutlinePts[2].Y - _topViewOutlinePts[0].Y) / 2);
            #region 标注四个方向的孔洞
            List<Point> topDimPts = new List<Point>();
            topDimPts.Add(_topViewOutlinePts[0]);
            List<Point> leftDimPts = new List<Point>();
            leftDimPts.Add(_topViewOutlinePts[0]);
            List<Point> rightDimPts = new List<Point>();
            rightDimPts.Add(_topViewOutlinePts[1]);
            List<Point> bottomDimPts = new List<Point>();
            bottomDimPts.Add(_topViewOutlinePts[3]);
            // A rectangle's Position is its minimum corner, so it contributes its two edges
            // Position and Position plus Length or Width, projected onto the outline edge of its
            // side.
            foreach (RectangleHoleComponent rectHole in rectangleHoles)
            {
                if (rectHole.Position.X < centerPt.X)
                {
                    leftDimPts.Add(new Point(_topViewOutlinePts[0].X, rectHole.Position.Y));
                    leftDimPts.Add(new Point(_topViewOutlinePts[0].X, rectHole.Position.Y + rectHole.Width));
                }
                else
                {
                    rightDimPts.Add(new Point(_topViewOutlinePts[1].X, rectHole.Position.Y));
                    rightDimPts.Add(new Point(_topViewOutlinePts[1].X, rectHole.Position.Y + rectHole.Width));
                }
                if (rectHole.Position.Y < centerPt.Y)
                {
                    topDimPts.Add(new Point(rectHole.Position.X, _topViewOutlinePts[0].Y));
                    topDimPts.Add(new Point(rectHole.Position.X + rectHole.Length, _topViewOutlinePts[0].Y));
                }
                else
                {
                    bottomDimPts.Add(new Point(rectHole.Position.X, _topViewOutlinePts[3].Y));
                    bottomDimPts.Add(new Point(rectHole.Position.X + rectHole.Length, _topViewOutlinePts[3].Y));
                }
            }
            // A circle's Position is its centre, so its edges are centre ± Diameter/2 on each
            // axis.
            foreach (CircleHoleComponent circleHole in circleHoles)
            {
                if (circleHole.Position.X < centerPt.X)
                {
                    leftDimPts.Add(new Point(_topViewOutlinePts[0].X, circleHole.Position.Y - circleHole.Diameter / 2));
                    leftDimPts.Add(new Point(_topViewOutlinePts[0].X, circleHole.Position.Y + circleHole.Diameter / 2));
                }
                else
                {
                    rightDimPts.Add(new Point(_topViewOutlinePts[1].X, circleHole.Position.Y - circleHole.Diameter / 2));
                    rightDimPts.Add(new Point(_topViewOutlinePts[1].X, circleHole.Position.Y + circleHole.Diameter / 2));
                }
                if (circleHole.Position.Y < centerPt.Y)
                {
                    topDimPts.Add(new Point(circleHole.Position.X - circleHole.Diameter / 2, _topViewOutlinePts[0].Y));
                    topDimPts.Add(new Point(circleHole.Position.X + circleHole.Diameter / 2, _topViewOutlinePts[0].Y));
                }
                else
                {
                    bottomDimPts.Add(new Point(circleHole.Position.X - circleHole.Diameter / 2, _topViewOutlinePts[3].Y));
                    bottomDimPts.Add(new Point(circleHole.Position.X + circleHole.Diameter / 2, _topViewOutlinePts[3].Y));
                }
            }
            // Unlike CreateOutlineDim, the else-if chain lets each existing dim raise at most one
            // offset. The first TextBox whose tag matches decides which one, with bottom, right,
            // left and top tested in that order, and each such dim adds 150.
            double bottomOffset = 300, rightOffset = 300, leftOffset = 300, topOffset = 300;
            foreach (var dim in elements.Dim)
            {
                if (dim.DimNums != null)
                {
                    foreach (TextBox t in dim.DimNums)
                    {
                        if (t.Tag.ToString().Contains("bottom"))
                        {
                            bottomOffset += 150;
                            break;
                        }
                        else if (t.Tag.ToString().Contains("right"))
                        {
                            rightOffset += 150;
                            break;
                        }
                        else if (t.Tag.ToString().Contains("left"))
                        {
                            leftOffset += 150;
                            break;
                        }
                        else if (t.Tag.ToString().Contains("top"))
                        {
                            topOffset += 150;
                            break;
                        }
                    }
                }
            }
            // The closing corners are added after the holes so that each sorted chain runs from
            // one end of its outline edge to the other.
            topDimPts.Add(_topViewOutlinePts[1]);
            leftDimPts.Add(_topViewOutlinePts[3]);
            rightDimPts.Add(_topViewOutlinePts[2]);
            bottomDimPts.Add(_topViewOutlinePts[2]);
            topDimPts = SortListPoints(topDimPts, true);
            leftDimPts = SortListPoints(leftDimPts, false);
            rightDimPts = SortListPoints(rightDimPts, false);
            bottomDimPts = SortListPoints(bottomDimPts, true);

            topDimPts = topDimPts.Distinct().ToList();
            leftDimPts = leftDimPts.Distinct().ToList();
            rightDimPts = rightDimPts.Distinct().ToList();
            bottomDimPts = bottomDimPts.Distinct().ToList();           

            // A chain with only its two corners has no hole on that side, so no dimension is made;
            // more than two points means at least one distinct hole edge.
            if (topDimPts.Count > 2)
                elements.Dim.Add(CreateDim(topDimPts, DimDirection.Up, topOffset, "top_hole", null));
            if (leftDimPts.Count > 2)
                elements.Dim.Add(CreateDim(leftDimPts, DimDirection.Left, leftOffset, "left_hole", null));
            if (rightDimPts.Count > 2)
                elements.Dim.Add(CreateDim(rightDimPts, DimDirection.Right, rightOffset, "right_hole", null));
            if (bottomDimPts.Count > 2)
                elements.Dim.Add(CreateDim(bottomDimPts, DimDirection.Down, bottomOffset, "bottom_hole", null));
            #endregion
        }
        /// <summary>
        /// Returns 300 plus 150 for each count in num, which is the same spacing used by the offset
        /// loops. Example: num 3 gives 750; zero or a negative num gives 300.
        /// </summary>
        double GetOffset(int num)
        {
            double offset = 300;
            for (int i = num - 1; i >= 0; i--)
            {
                offset += 150;
            }
            return offset;
        }

        /// <summary>
        /// 按升序(或降序)将Points中的坐标进行排序
        /// </summary>
        /// <param name="pts"></param>
        /// <param name="sortX">是否对X轴坐标排序，否则对Y排序</param>
        /// <returns></returns>
        List<Point> SortListPoints(List<Point> pts, bool sortX = true)
        {
            // Sorts on one axis only; OrderBy is stable, so points with equal keys keep their
            // input order. A new list is returned and the input list is left unchanged.
            if (sortX)
                pts = pts.OrderBy(p => p.X).ToList();
            else
                pts = pts.OrderBy(p => p.Y).ToList();
            // Distinct compares both coordinates, so two points with the same X but different Y
            // both stay in an X-sorted list.
            pts = pts.Distinct().ToList();
            return pts;
        }

        /// <summary>
        /// 生成轮廓
        /// </summary>
        /// <returns></returns>
        Path CreateOutline(OutlineType outlineType, List<Point> outlinePts, List<Point> boundingBoxPts, ViewElements elements)
        {
            // All four outline types draw the same closed black path with stroke 5. The front and
            // left types also add one dimension to elements.Dim, tagged with the DimTag name. An
            // unmatched type leaves an empty Path. The path is returned and not added to
            // elements.Outlines here; CreateFrontView does that.
            Path path = new Path();
            switch (outlineType)
            {
                case OutlineType.TopOutline:
                    path = WpfPublicHelper.CreatePathByPoints(outlinePts, Brushes.Black, 5, true);
                    break;
                case OutlineType.FrontOutline:
                    path = WpfPublicHelper.CreatePathByPoints(outlinePts, Brushes.Black, 5, true);
                    DimTag tag = DimTag.OutlineU;
                    // The front dimension spans bounding-box corners 0 and 3 and sits 300 to the
                    // left.
                    elements.Dim.Add(CreateDim(new List<Point>() { boundingBoxPts[0], boundingBoxPts[3] }, DimDirection.Left, 300, tag.ToString(), null));
                    break;
                case OutlineType.LeftOutline:
                    path = WpfPublicHelper.CreatePathByPoints(outlinePts, Brushes.Black, 5, true);
                    DimTag tag1 = DimTag.OutlineV;
                    // The left-view dimension spans bounding-box corners 2 and 3 and sits 300
                    // below.
                    elements.Dim.Add(CreateDim(new List<Point>() { boundingBoxPts[2], boundingBoxPts[3] }, DimDirection.Down, 300, tag1.ToString(), null));
                    break;
                case OutlineType.RightOutline:
                    path = WpfPublicHelper.CreatePathByPoints(outlinePts, Brushes.Black, 5, true);
                    break;
                default:
                    break;
            }
            path.Tag = outlineType.ToString();
            if (_draw)
                this._canvas.Children.Add(path);
            return path;
        }
        /// <summary>
        /// 创建立面视图
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        ViewElements CreateFrontView(double length, double width, double thickness, Point pos, bool isDim)
        {
            // Chamfers, rebar and trusses come from _currentInfo, while the size and position come
            // from the parameters.
            FloorSlabInfoData info = _currentInfo;
            // The longer side always runs along X. Example: length 2000 and width 3000 become
            // length 3000 and width 2000.
            if (width > length)
            {
                double temp = width;
                width = length;
                length = temp;
            }
            // The top rectangle (length × width) places the rebar and trusses; the front profile
            // is built from the length × thickness rectangle.
            List<Point> _topViewOutlinePts = WpfPublicHelper.GetOutlinePoints(length, width, pos.X, pos.Y);
            List<Point> _leftViewOutlinePts = WpfPublicHelper.GetOutlinePoints(length, thickness, pos.X, pos.Y);
            List<Point> _leftViewOutlinePtsDim = WpfPublicHelper.GetOutlinePoints(thickness, width, pos.X - length / 2, pos.Y);
            List<Point> _rightViewOutlinePts = WpfPublicHelper.GetOutlinePoints(thickness, width, pos.X + length / 2, pos.Y);
            ViewElements elements = new ViewElements();

            // The profile and its dimension are created first, then the rebar box, then any
            // trusses, all collected in the same elements instance.
            elements.Outlines.Add(CreateOutline(OutlineType.FrontOutline, GetFrontViewOutlinePts(_leftViewOutlinePts, info), _leftViewOutlinePts, elements));
            //创建钢筋盒子
            WpfBox wpfBox = new WpfBox(_topViewOutlinePts);
            CreateFrontViewRebar(wpfBox, info, _topViewOutlinePts, pos, elements);
            //创建桁架
            if (info.TrussGeoms.Count > 0)
            {
                // Trusses are drawn only when the slab has at least one truss geometry.
                CreateFrontViewTruss(wpfBox, info, _topViewOutlinePts, elements, pos);
            }
            return elements;
        }

        List<Point> GetFrontViewOutlinePts(List<Point> oldPts, FloorSlabInfoData info)
        {
            // Builds the front profile as one point list: the left end runs from corner 3 to
            // corner 0, then the right end from corner 1 to corner 2. For each end, A keeps the
            // corners, B cuts corner 3 (right: corner 2), C cuts corner 0 (right: corner 1), D
            // cuts both, and E shifts one corner inward along X. Any other chamfer value adds no
            // points for that end. Example: left B with corner 3 at (0,100) adds (20,100), (0,80)
            // and then corner 0.
            List<Point> pS = new List<Point>();
            ChamferType left = info.Outline.LeftChamfer;
            ChamferType right = info.Outline.RightChamfer;
            // B, C and D cut both legs of a corner by aOrCLength; E moves a single corner by
            // eLength along X only.
            int aOrCLength = 20;
            int eLength = 12;

            if (left == ChamferType.A)
            {
                pS.Add(oldPts[3]);
                pS.Add(oldPts[0]);
            }
            else if (left == ChamferType.B)
            {
                pS.Add(new Point(oldPts[3].X + aOrCLength, oldPts[3].Y));
                pS.Add(new Point(oldPts[3].X, oldPts[3].Y - aOrCLength));
                pS.Add(oldPts[0]);
            }
            else if (left == ChamferType.C)
            {
                pS.Add(oldPts[3]);
                pS.Add(new Point(oldPts[0].X, oldPts[0].Y + aOrCLength));
                pS.Add(new Point(oldPts[0].X + aOrCLength, oldPts[0].Y));
            }
            else if (left == ChamferType.D)
            {
                pS.Add(new Point(oldPts[3].X + aOrCLength, oldPts[3].Y));
                pS.Add(new Point(oldPts[3].X, oldPts[3].Y - aOrCLength));
                pS.Add(new Point(oldPts[0].X, oldPts[0].Y + aOrCLength));
                pS.Add(new Point(oldPts[0].X + aOrCLength, oldPts[0].Y));
            }
            else if (left == ChamferType.E)
            {
                pS.Add(new Point(oldPts[3].X + eLength, oldPts[3].Y));
                pS.Add(oldPts[0]);
            }
            // The right end mirrors the left, with the X offsets subtracted so that the cuts point
            // back toward the slab.
            if (right == ChamferType.A)
            {
                pS.Add(oldPts[1]);
                pS.Add(oldPts[2]);
            }
            else if (right == ChamferType.B)
            {
                pS.Add(oldPts[1]);
                pS.Add(new Point(oldPts[2].X, oldPts[2].Y - aOrCLength));
                pS.Add(new Point(oldPts[2].X - aOrCLength, oldPts[2].Y));
            }
            else if (right == ChamferType.C)
            {
                pS.Add(new Point(oldPts[1].X - aOrCLength, oldPts[1].Y));
                pS.Add(new Point(oldPts[1].X, oldPts[1].Y + aOrCLength));
                pS.Add(oldPts[2]);
            }
            else if (right == ChamferType.D)
            {
                pS.Add(new Point(oldPts[1].X - aOrCLength, oldPts[1].Y));
                pS.Add(new Point(oldPts[1].X, oldPts[1].Y + aOrCLength));
                pS.Add(new Point(oldPts[2].X, oldPts[2].Y - aOrCLength));
                pS.Add(new Point(oldPts[2].X - aOrCLength, oldPts[2].Y));
            }
            else if (right == ChamferType.E)
            {
                pS.Add(oldPts[1]);
                pS.Add(new Point(oldPts[2].X - eLength, oldPts[2].Y));
            }
            return pS;
        }
        #endregion
        #endregion
    }
}
