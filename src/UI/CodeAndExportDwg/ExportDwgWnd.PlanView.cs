/*
 * Builds the floor-slab plan drawing for DWG export on a WPF canvas. GetSiteplanData groups the
 * slab records in _floorSlabInfosListSitePlan by level into _planeData, keyed by SnCodeNum,
 * holding code, millimetre position, rotation, a weight figure and a parent code.
 * CreatePlanViewElements turns one slab record into a ViewElements bundle of arrow, embedded
 * fittings, hoist points, holes, truss, rebar, outline and dimensions placed at pos, turning the
 * drawing 90 degrees about pos when the outline is wider than long, except in plan mode.
 * CreateArrow, CreateFlooSlabCode and CreateBuiltInFittingAndDim add shapes to _canvas only when
 * _draw is set, yet return or record them either way. RemoveAllPlanAndList takes drawn viewports
 * and drawing lists off the canvas again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Autodesk.Revit.DB;
using PCBIM.Enum;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;

namespace PCBIM.UI.CodeAndExportDwg
{
    public partial class ExportDwgWnd
    {
        #region 拼出平面图用的属性及方法

        /// <summary>
        /// 获取平面图的属性并储存
        /// </summary>
        private void GetSiteplanData()
        {
            List<Element> floorSlabs = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB);
            List<FloorSlabInfoData> planeData = new List<FloorSlabInfoData>();
            List<string> levels = new List<string>();
            Dictionary<string, Hashtable> data = new Dictionary<string, Hashtable>();

            //获取所有标高
            foreach (var infoData in _floorSlabInfosListSitePlan)
            {
                // Collects each distinct level name once, in first-seen order, so the outer loop
                // below visits every level a single time and data.Add never meets a duplicate key.
                if (!levels.Contains(infoData.LocationLevel))
                {
                    levels.Add(infoData.LocationLevel);
                }
            }

            //遍历所有标高下的预制板数据
            foreach (var level in levels)
            {
                // One Hashtable per level, keyed by SnCodeNum; each value is the componentData
                // table built below.
                Hashtable levelData = new Hashtable();

                // Scans the whole slab list again for every level, so the cost is levels times
                // slabs; records on other levels are passed over.
                foreach (var infoData in _floorSlabInfosListSitePlan)
                {
                    Hashtable componentData = new Hashtable();
                    if (level.Equals(infoData.LocationLevel))
                    {
                        var testInfoData = infoData;
                        // Id is held as text and turned into an integer ElementId to fetch the
                        // Revit element for its location and volume.
                        var element = _doc.GetElement(new ElementId(infoData.Id.Stringt2Int()));
                        // Skips a slab with an empty ComponentCode and goes on with the later
                        // slabs on the same level.
                        if (string.IsNullOrEmpty(testInfoData.ComponentCode)) continue;
                        //组装平面图需要的数据
                        componentData.Add("code", testInfoData.ComponentCode);
                        // Location is read as a LocationPoint; rotation is kept as Revit gives it,
                        // while the point is converted from feet to millimetres on each axis.
                        LocationPoint locationPoint = element.Location as LocationPoint;
                        Hashtable transformData = new Hashtable();
                        transformData.Add("rotation", locationPoint.Rotation);
                        transformData.Add("position", new XYZ(locationPoint.Point.X.Feet2MM(), locationPoint.Point.Y.Feet2MM(), locationPoint.Point.Z.Feet2MM()));
                        componentData.Add("transform", transformData);
                        // The element volume is multiplied by 2.5 and stored under "weight";
                        // CreateFlooSlabCode computes the same figure for its label.
                        var volume = RvModify.GetElemVolume(element) * 2.5;
                        componentData.Add("weight", volume );
                        // Looks up the reuse group by PnCodeNum; a Dictionary indexer throws
                        // KeyNotFoundException when the key is absent, so every slab with a code
                        // needs an entry there.
                        Dictionary<string, string> parentComponentCodeData = _componentReuseData[testInfoData.PnCodeNum];
                        // Only the first enumerated pair of the group is used: if its key is
                        // another slab's SnCodeNum, that pair's value becomes this slab's
                        // parentCode; if the key is this slab itself, parentCode is the empty
                        // string.
                        if (!parentComponentCodeData.ToList()[0].Key.Equals(testInfoData.SnCodeNum))
                        {
                            componentData.Add("parentCode", parentComponentCodeData.ToList()[0].Value);
                        }
                        else
                        {
                            componentData.Add("parentCode", "");
                        }
                        // The full record is kept under "jsonStr" as the object itself, not as
                        // serialized text.
                        componentData.Add("jsonStr", testInfoData);
                        // Hashtable.Add throws ArgumentException if two slabs on one level share a
                        // SnCodeNum.
                        levelData.Add(testInfoData.SnCodeNum, componentData);
                    }
                }

                data.Add(level, levelData);
            }

            // Replaces the whole plan data each call rather than merging into the previous result.
            _planeData = data;
        }

        /// <summary>
        /// 生成箭头
        /// </summary>
        private Path CreateArrow(Point pos, double angle = 0)
        {
            // Draws a single line with an open head: the figure starts at pos, jumps unstroked to
            // highPoint, strokes to start and on to lowPoint, jumps back to start and strokes the
            // shaft to end.
            Path arrow = new Path();
            // Unrotated, the head tip sits 150 left of pos with barbs at pos plus and minus 40 in
            // Y, and the shaft runs to 170 right of pos, 320 in all; every point is turned by
            // angle about pos.
            Point start = WpfPublicHelper.RotatesPoint(new Point(pos.X - 150, pos.Y), pos, angle);
            Point highPoint = WpfPublicHelper.RotatesPoint(new Point(pos.X, pos.Y - 40), pos, angle);
            Point lowPoint = WpfPublicHelper.RotatesPoint(new Point(pos.X, pos.Y + 40), pos, angle);
            Point end = WpfPublicHelper.RotatesPoint(new Point(pos.X + 170, pos.Y), pos, angle);
            PathGeometry pathGeo = new PathGeometry();
            PathFigure pathFig = new PathFigure();
            PathSegmentCollection lines = new PathSegmentCollection();
            pathFig.StartPoint = pos;
            lines.Add(new LineSegment(highPoint, false));
            lines.Add(new LineSegment(start, true));
            lines.Add(new LineSegment(lowPoint, true));
            lines.Add(new LineSegment(start, false));
            lines.Add(new LineSegment(end, true));
            pathFig.Segments = lines;
            PathFigureCollection figures = new PathFigureCollection();
            figures.Add(pathFig);
            pathGeo.Figures = figures;
            arrow.Data = pathGeo;
            arrow.StrokeThickness = 6;
            arrow.Stroke = Brushes.Green;
            // Tag records the angle, e.g. angle -90 gives "arrow-90", so the arrow's direction can
            // be read back from the shape.
            arrow.Tag = "arrow" + angle.ToString();
            if (_draw)
            {
                _canvas.Children.Add(arrow);
            }

            return arrow;
        }

        /// <summary>
        /// 生成预制板编号
        /// </summary>
        private TextBlock CreateFlooSlabCode(Point pos, Point trPt, FloorSlabInfoData infoData, Element elem, double angle)
        {
            TextBlock block = new TextBlock();
            // Label text is the component code, a blank line, then the weight figure with a "t"
            // suffix, e.g. a volume of 2 gives "\n\n 5t" after the code.
            string text = infoData.ComponentCode.ToString();
            var volume = RvModify.GetElemVolume(elem) * 2.5;
            text += "\n\n " + volume.ToString() + "t";
            block.Text = text;
            // Unrotated, the block's top-left is placed 510 left of and 330 above pos through its
            // Margin on the canvas.
            block.Margin = new Thickness(pos.X - 510, pos.Y - 330, 0, 0);
            if (angle != 0)
            {
                // For a non-zero angle the text is turned by a LayoutTransform and given a
                // different offset, 330 left of and 800 below pos, in place of the unrotated one.
                RotateTransform rt = new RotateTransform(angle, pos.X, pos.Y);
                TransformGroup tfg = new TransformGroup();
                tfg.Children.Add(rt);
                block.LayoutTransform = tfg;
                block.Margin = new Thickness(pos.X - 330, pos.Y + 800, 0, 0);
            }

            // Tag keeps the weight figure as text, apart from the displayed label.
            block.Tag = volume.ToString();
            block.FontSize = 220;
            if (_draw)
            {
                _canvas.Children.Add(block);
            }

            return block;
        }
        /// <summary>
        /// 清空平面图数据及所有构件
        /// </summary>
        private void RemoveAllPlanAndList()
        {
            if (_sitePlan != null)
            {
                // Walks from the end, which keeps indexes valid if RemoveViewport takes the entry
                // out of the list it is given; Clear afterwards empties the list either way.
                for (int i = _sitePlan.Count - 1; i >= 0; i--)
                {
                    RemoveViewport(_sitePlan[i], _sitePlan);
                }

                _sitePlan.Clear();
            }

            if (_drawingList != null)
            {
                // Only removes the shapes from the canvas; the lists are emptied afterwards so the
                // same shapes are not removed twice on a later call.
                foreach (Path path in _drawingList)
                {
                    _canvas.Children.Remove(path);
                }

                // Entries of _drawingListData are cast to TextBox by the foreach, and this list is
                // cleared only when _drawingList is non-null.
                foreach (TextBox tb in _drawingListData)
                {
                    _canvas.Children.Remove(tb);
                }

                _drawingList.Clear();
                _drawingListData.Clear();
            }
        }

        /// <summary>
        /// 创建视口元素
        /// </summary>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <param name="pos"></param>
        /// <param name="infoData"></param>
        /// <param name="rebarView">是否是钢筋视口</param>
        /// <returns></returns>
        private ViewElements CreatePlanViewElements(double length, double width, double thickness, Point pos, FloorSlabInfoData infoData, bool rebarView,string id, bool isPlan = false)
        {
            // Top view is length by width at pos; the other three outlines use thickness, with the
            // north and south ones centred half a length left and right of pos.
            List<Point> topViewOutlinePts =
                WpfPublicHelper.GetOutlinePoints(length, width, pos.X, pos.Y);

            List<Point> eastViewOutlinePts =
                WpfPublicHelper.GetOutlinePoints(length, thickness, pos.X, pos.Y);

            List<Point> northViewOutlinePts =
                WpfPublicHelper.GetOutlinePoints(thickness, width, pos.X - length / 2, pos.Y);

            List<Point> southViewOutlinePts =
                WpfPublicHelper.GetOutlinePoints(thickness, width, pos.X + length / 2, pos.Y);

            ViewElements elements = new ViewElements();
            elements.ParentID = id;
            // Rebar bounding box is computed from the unrotated top-view corners, before any
            // 90-degree turn below.
            elements.RebarBoundingBox = GetRebarBoundingBoxTopview(
                topViewOutlinePts, infoData.Rebar, infoData.RebarGeoms);

            // 创建顶视图箭头
            if (!rebarView | isPlan)
            {
                // The arrow points along the long side: a wide slab gets -90 outside plan mode, so
                // it matches the turned drawing; in plan mode it stays 0.
                double angle = 0;
                if (infoData.Outline.Width > infoData.Outline.Length)
                {
                    if (!isPlan)
                    {
                        angle = -90;
                    }
                }
                elements.Outlines.Add(CreateArrow(pos, angle));
                elements.ArrowAngle = angle.ToString();
            }
            

            //创建预埋件
            CreateBuiltInFittingByPath(infoData, topViewOutlinePts, elements, rebarView ,pos, isPlan);

            //创建吊点
            if (!isPlan)
            CreateHoistPoint(infoData, topViewOutlinePts, pos,  elements, !rebarView);

            //创建孔洞
            HolesData holesData = infoData.Holes;
            #region 孔洞数据准备阶段
            // Corner index 3 is the origin for slab-local hole coordinates; X adds to it and Y
            // subtracts from it because canvas Y grows downward.
            Point refPt = topViewOutlinePts[3];
            List<RectangleHoleComponent> rectangleHoleComponents = new List<RectangleHoleComponent>();
            List<CircleHoleComponent> circleHoleComponents = new List<CircleHoleComponent>();
            //矩形孔洞
            foreach (HoleInfoData holeInfoData in holesData.RectangleHoles)
            {

                Point p1 = new Point(holeInfoData.X1, holeInfoData.Y1);
                Point p2 = new Point(holeInfoData.X2, holeInfoData.Y2);

                // Offsets are the hole's size along each axis, always positive whatever order the
                // two corners come in.
                double offset_x = Math.Abs(p1.X - p2.X);
                double offset_y = Math.Abs(p1.Y - p2.Y);

                p1 = new Point(refPt.X + p1.X, refPt.Y - p1.Y);
                p2 = new Point(refPt.X + p2.X, refPt.Y - p2.Y);

                if (infoData.Outline.Width > infoData.Outline.Length &&  !isPlan)
                {
                    // For a wide slab both corners are moved down by the hole height, turned 90
                    // degrees about pos, and then p2 alone is shifted right by twice the height;
                    // e.g. Y1=100, Y2=300 gives offset_y 200, a 200 shift before the turn and 400
                    // on p2 after it.
                    p1 = new Point(p1.X, p1.Y + offset_y);
                    p2 = new Point(p2.X, p2.Y + offset_y);
                    p1 = WpfPublicHelper.RotatesPoint(p1, pos, 90);
                    p2 = WpfPublicHelper.RotatesPoint(p2, pos, 90);
                    p2 = new Point(p2.X + offset_y * 2, p2.Y);
                }
                rectangleHoleComponents.Add(CreateRectHole(p1, p2, holeInfoData.IsRebarAvoid, elements));
            }
            //圆孔洞
            foreach (HoleInfoData holeInfoData in holesData.CircleHoles)
            {

                Point p1 = new Point(holeInfoData.X1, holeInfoData.Y1);
                Point p2 = new Point(holeInfoData.X2, holeInfoData.Y2);
                // Signed horizontal distance between the two circle points; it is reapplied after
                // the turn so the pair stays horizontal.
                double offset_x = p2.X - p1.X;

                p1 = new Point(refPt.X + p1.X, refPt.Y - p1.Y);
                p2 = new Point(refPt.X + p2.X, refPt.Y - p2.Y);

                if (infoData.Outline.Width > infoData.Outline.Length && !isPlan)
                {
                 
                    // Only p1 is turned; p2 is rebuilt offset_x to the right of it instead of
                    // being rotated.
                    p1 = WpfPublicHelper.RotatesPoint(p1, pos, 90);
                    p2 = new Point(p1.X + offset_x, p1.Y);
                }
                circleHoleComponents.Add(CreateCirHole(p1, p2, holeInfoData.IsRebarAvoid, elements));
            }
            #endregion
            // WpfBox is built from the unrotated corners and shared by the truss and rebar steps.
            WpfBox box = new WpfBox(topViewOutlinePts);

            //创建桁架
            if (infoData.TrussGeoms.Count > 0)
            {
                // Truss drawing runs only when the record has truss geometry.
                CreateTopViewTruss(box, infoData, topViewOutlinePts, elements, pos, isPlan);
            }

            //创建钢筋
            if (rebarView && !isPlan)
            {
                // Rebar runs only in a rebar view outside plan mode, after the holes so it
                // receives both hole lists.
                CreateTopViewRebar(box, infoData, topViewOutlinePts, pos, elements, rebarView, isPlan, rectangleHoleComponents, circleHoleComponents);
            }

            if (infoData.Outline.Width > infoData.Outline.Length && !isPlan)
            {
                // The outline is turned only after the steps above that took the unrotated
                // corners; hole dimensions and the outline shape below use the turned corners.
                topViewOutlinePts = WpfPublicHelper.RotatesPoint(topViewOutlinePts, pos, 90);
                // Insert then RemoveAt(4) moves the last of the four turned corners to the front,
                // e.g. [a,b,c,d] becomes [d,a,b,c], so later code reading [0] and [2] picks
                // corners by position after the turn.
                topViewOutlinePts.Insert(0, topViewOutlinePts[3]);
                topViewOutlinePts.RemoveAt(4);
            }

            //孔洞标注
            if (!rebarView)
            {
                // Hole dimensions and outline dimensions are drawn only in the plain view, never
                // in a rebar view.
                CreateHoleDim(rectangleHoleComponents, circleHoleComponents, topViewOutlinePts, elements);
            }

            //轮廓及轮廓标注
            elements.Outlines.Add(CreateOutline(WpfEnum.OutlineType.TopOutline, topViewOutlinePts, topViewOutlinePts, elements));
            if (!rebarView)
            {
                elements.Dim.AddRange(CreateOutlineDim(topViewOutlinePts, elements));
            }

            return elements;
        }

        /// <summary>
        /// 按材质分组创建预埋件
        /// </summary>
        private void CreateBuiltInFittingByPath(FloorSlabInfoData data, List<Point> topViewOutlinePts, ViewElements elements, bool isDim, Point pos, bool isPlan)
        {
            // Turning follows the same rule as the caller: a wide outline outside plan mode.
            bool isRot = false;
            if (data.Outline.Width > data.Outline.Length && !isPlan)
            {
                isRot = true;
            }

            List<BuiltInFittingInfoData> fittings = data.BuiltInFitting;
            if (data.BuiltInFitting.Count > 0)
            {
                List<BuiltInFittingItem> fittingItems = new List<BuiltInFittingItem>();
                foreach (BuiltInFittingInfoData fitting in fittings)
                {
                    // Distinct fitting items are found through List.Contains, so their equality
                    // decides which items count as the same.
                    BuiltInFittingItem item = fitting.BuiltInFittingItem;
                    if (!fittingItems.Contains(item))
                    {
                        fittingItems.Add(item);
                    }
                }

                // Materials are then taken once each, in first-seen order; each material gets its
                // own dimension set below.
                List<string> materialNames = new List<string>();
                foreach (BuiltInFittingItem item in fittingItems)
                {
                    if (!materialNames.Contains(item.MaterialName))
                    {
                        materialNames.Add(item.MaterialName);
                    }
                }

                foreach (string materialName in materialNames)
                {
                    Dictionary<Point, string> insertData = new Dictionary<Point, string>();
                    foreach (BuiltInFittingInfoData fitting in fittings)
                    {
                        if (materialName == fitting.BuiltInFittingItem.MaterialName)
                        {
                            // Fitting coordinates are slab-local from corner index 3, with Y
                            // flipped, then turned about pos when the slab is rotated.
                            Point insertPt = new Point(topViewOutlinePts[3].X + fitting.X, topViewOutlinePts[3].Y - fitting.Y);
                            if (isRot)
                            {
                                insertPt = WpfPublicHelper.RotatesPoint(insertPt, pos, 90);
                            }
                            // Points are dictionary keys, so two fittings of one material at the
                            // same spot make Add throw ArgumentException.
                            insertData.Add(insertPt, fitting.BuiltInFittingItem.MaterialOtherName);
                        }
                    }

                    // Receives the unrotated outline together with isRot, and turns the outline
                    // itself.
                    CreateBuiltInFittingAndDim(insertData, topViewOutlinePts, elements, isDim, isRot, pos, false);
                }
            }
        }

        /// <summary>
        /// 创建预埋件及其标注
        /// </summary>
        private void CreateBuiltInFittingAndDim(Dictionary<Point, string> insertData, List<Point> topViewOutlinePts, ViewElements elements, bool isDim, bool isRot, Point pos, bool isAdd = true)
        {
            if (isRot)
            {
                // The turn and corner shift repeat the caller's logic on the reassigned parameter,
                // so [0] and [2] name corners after the turn.
                topViewOutlinePts = WpfPublicHelper.RotatesPoint(topViewOutlinePts, pos, 90);
                topViewOutlinePts.Insert(0, topViewOutlinePts[3]);
                topViewOutlinePts.RemoveAt(4);
            }

            // Corners [0] and [2] bound the slab; every quadrant test and dimension chain below is
            // measured against them.
            Point topLeft = topViewOutlinePts[0];
            Point bottomRight = topViewOutlinePts[2];

            foreach (Point pt in insertData.Keys)
            {
                WpfBuiltInFitting builtInFitting = new WpfBuiltInFitting();
                // Each fitting gets an outline and a text keyed by its MaterialOtherName; both go
                // into the bundle, but only the outline is in InFitting and the text goes to
                // InFittingText.
                Path outline = builtInFitting.CreateOutline(insertData[pt], pt);
                elements.InFitting.Add(outline);
                TextBlock text = builtInFitting.CreateText(insertData[pt], pt);
                if (_draw)
                {
                    _canvas.Children.Add(outline);
                    _canvas.Children.Add(text);
                }
                elements.InFittingText.Add(text);
            }

            //只对第一个预埋件标注名称
            if (!isDim && insertData.Keys.Count > 0)
            {
                // The name label is attached only to the first enumerated key; its text comes from
                // _builtInFittingNameToIndex, which must hold the MaterialOtherName, and gains "x"
                // plus the count when there are two or more, e.g. three fittings give label +
                // "x3".
                Point first = insertData.Keys.First();
                string label = _builtInFittingNameToIndex[insertData[first]];
                if (insertData.Keys.Count >= 2)
                {
                    label += "x" + insertData.Keys.Count.ToString();
                }

                // Quadrant is chosen by comparing distances to the two bounding corners; ties go
                // left and top, e.g. topLeft.X 0, bottomRight.X 3000 and pt.X 1500 gives 1500 <=
                // 1500, so left.
                bool isLeft = first.X - topLeft.X <= bottomRight.X - first.X;
                bool isTop = first.Y - topLeft.Y <= bottomRight.Y - first.Y;
                if (isLeft && isTop)
                {
                    elements.Dim.Add(CreateDim(first, DimDirection.LT, label, "infitt_lt"));
                }
                else if (!isLeft && isTop)
                {
                    elements.Dim.Add(CreateDim(first, DimDirection.RT, label, "infitt_rt"));
                }
                else if (isLeft && !isTop)
                {
                    elements.Dim.Add(CreateDim(first, DimDirection.LB, label, "infitt_lb"));
                }
                else
                {
                    elements.Dim.Add(CreateDim(first, DimDirection.RB, label, "infitt_rb"));
                }
            }

            if (!isDim)
            {
                //按所在象限分组
                List<Point> leftTopPts = new List<Point>();
                // Each quadrant gets one horizontal and one vertical chain, running from its
                // nearest outline edges to the fittings in it.
                List<Point> rightTopPts = new List<Point>();
                List<Point> leftBottomPts = new List<Point>();
                List<Point> rightBottomPts = new List<Point>();
                foreach (Point pt in insertData.Keys)
                {
                    bool isLeft = pt.X - topLeft.X <= bottomRight.X - pt.X;
                    bool isTop = pt.Y - topLeft.Y <= bottomRight.Y - pt.Y;
                    if (isLeft && isTop)
                    {
                        leftTopPts.Add(pt);
                    }
                    else if (!isLeft && isTop)
                    {
                        rightTopPts.Add(pt);
                    }
                    else if (isLeft && !isTop)
                    {
                        leftBottomPts.Add(pt);
                    }
                    else
                    {
                        rightBottomPts.Add(pt);
                    }
                }

                //左上
                if (leftTopPts.Count > 0)
                {
                    // Upper-left group: dimX and dimY become the largest X and Y among its points,
                    // not below 0, so the chains run along the fitting nearest the slab centre.
                    double dimX = 0;
                    double dimY = 0;
                    List<double> xs = new List<double>();
                    List<double> ys = new List<double>();
                    foreach (Point pt in leftTopPts)
                    {
                        if (dimX < pt.X) dimX = pt.X;
                        if (dimY < pt.Y) dimY = pt.Y;
                        xs.Add(pt.X);
                        ys.Add(pt.Y);
                    }
                    xs.Sort();
                    ys.Sort();
                    List<Point> horizontalPts = new List<Point>();
                    List<Point> verticalPts = new List<Point>();
                    // The horizontal chain starts at the left edge and the vertical chain at the
                    // top edge, followed by the sorted fitting coordinates.
                    horizontalPts.Add(new Point(topLeft.X, dimY));
                    foreach (double x in xs)
                    {
                        horizontalPts.Add(new Point(x, dimY));
                    }
                    verticalPts.Add(new Point(dimX, topLeft.Y));
                    foreach (double y in ys)
                    {
                        verticalPts.Add(new Point(dimX, y));
                    }
                    // Distinct drops repeated points, e.g. two fittings sharing an X, or a fitting
                    // lying on the edge.
                    horizontalPts = horizontalPts.Distinct().ToList();
                    verticalPts = verticalPts.Distinct().ToList();
                    // Chains are offset 150 and point down and right, towards the slab's inside;
                    // tags carry quadrant number 1 and u for horizontal, v for vertical.
                    elements.Dim.Add(CreateDim(horizontalPts, DimDirection.Down, 150, "infitt_1_u", null));
                    elements.Dim.Add(CreateDim(verticalPts, DimDirection.Right, 150, "infitt_1_v", null));
                }

                //右上
                if (rightTopPts.Count > 0)
                {
                    // Upper-right group: dimX starts at the right edge and takes the smallest X,
                    // while dimY takes the largest Y.
                    double dimX = bottomRight.X;
                    double dimY = 0;
                    List<double> xs = new List<double>();
                    List<double> ys = new List<double>();
                    foreach (Point pt in rightTopPts)
                    {
                        if (dimX > pt.X) dimX = pt.X;
                        if (dimY < pt.Y) dimY = pt.Y;
                        xs.Add(pt.X);
                        ys.Add(pt.Y);
                    }
                    xs.Sort();
                    ys.Sort();
                    List<Point> horizontalPts = new List<Point>();
                    List<Point> verticalPts = new List<Point>();
                    foreach (double x in xs)
                    {
                        horizontalPts.Add(new Point(x, dimY));
                    }
                    // Here the horizontal chain ends at the right edge instead of starting at the
                    // left.
                    horizontalPts.Add(new Point(bottomRight.X, dimY));
                    verticalPts.Add(new Point(dimX, topLeft.Y));
                    foreach (double y in ys)
                    {
                        verticalPts.Add(new Point(dimX, y));
                    }
                    horizontalPts = horizontalPts.Distinct().ToList();
                    verticalPts = verticalPts.Distinct().ToList();
                    elements.Dim.Add(CreateDim(horizontalPts, DimDirection.Down, 150, "infitt_2_u", null));
                    elements.Dim.Add(CreateDim(verticalPts, DimDirection.Left, 150, "infitt_2_v", null));
                }

                //左下
                if (leftBottomPts.Count > 0)
                {
                    // Lower-left group: dimX takes the largest X, and dimY starts at the bottom
                    // edge and takes the smallest Y.
                    double dimX = 0;
                    double dimY = bottomRight.Y;
                    List<double> xs = new List<double>();
                    List<double> ys = new List<double>();
                    foreach (Point pt in leftBottomPts)
                    {
                        if (dimX < pt.X) dimX = pt.X;
                        if (dimY > pt.Y) dimY = pt.Y;
                        xs.Add(pt.X);
                        ys.Add(pt.Y);
                    }
                    xs.Sort();
                    ys.Sort();
                    List<Point> horizontalPts = new List<Point>();
                    List<Point> verticalPts = new List<Point>();
                    horizontalPts.Add(new Point(topLeft.X, dimY));
                    foreach (double x in xs)
                    {
                        horizontalPts.Add(new Point(x, dimY));
                    }
                    foreach (double y in ys)
                    {
                        verticalPts.Add(new Point(dimX, y));
                    }
                    // The vertical chain ends at the bottom edge, and both chains point up and
                    // right.
                    verticalPts.Add(new Point(dimX, bottomRight.Y));
                    horizontalPts = horizontalPts.Distinct().ToList();
                    verticalPts = verticalPts.Distinct().ToList();
                    elements.Dim.Add(CreateDim(horizontalPts, DimDirection.Up, 150, "infitt_3_u", null));
                    elements.Dim.Add(CreateDim(verticalPts, DimDirection.Right, 150, "infitt_3_v", null));
                }

                //右下
                if (rightBottomPts.Count > 0)
                {
                    // Lower-right group: both dimX and dimY start at the bottom-right corner and
                    // take the smallest values.
                    double dimX = bottomRight.X;
                    double dimY = bottomRight.Y;
                    List<double> xs = new List<double>();
                    List<double> ys = new List<double>();
                    foreach (Point pt in rightBottomPts)
                    {
                        if (dimX > pt.X) dimX = pt.X;
                        if (dimY > pt.Y) dimY = pt.Y;
                        xs.Add(pt.X);
                        ys.Add(pt.Y);
                    }
                    xs.Sort();
                    ys.Sort();
                    List<Point> horizontalPts = new List<Point>();
                    List<Point> verticalPts = new List<Point>();
                    foreach (double x in xs)
                    {
                        horizontalPts.Add(new Point(x, dimY));
                    }
                    // Both chains end at the bottom-right corner and point up and left.
                    horizontalPts.Add(new Point(bottomRight.X, dimY));
                    foreach (double y in ys)
                    {
                        verticalPts.Add(new Point(dimX, y));
                    }
                    verticalPts.Add(new Point(dimX, bottomRight.Y));
                    horizontalPts = horizontalPts.Distinct().ToList();
                    verticalPts = verticalPts.Distinct().ToList();
                    elements.Dim.Add(CreateDim(horizontalPts, DimDirection.Up, 150, "infitt_4_u", null));
                    elements.Dim.Add(CreateDim(verticalPts, DimDirection.Left, 150, "infitt_4_v", null));
                }
            }
        }

        /// <summary>
        /// 创建吊点
        /// </summary>
        private void CreateHoistPoint(FloorSlabInfoData floorSlab, List<Point> topViewOutlinePts, Point pos, ViewElements elements, bool isDim)
        {
            List<Point> hoistPts = new List<Point>();
            // Hoist points are copied into a new list before being moved, leaving the record's own
            // points unchanged.
            foreach (Point pt in floorSlab.Hoist.HoistPoints)
            {
                hoistPts.Add(new Point(pt.X, pt.Y));
            }

            Point refPt = topViewOutlinePts[3];
            for (int i = 0; i < hoistPts.Count; i++)
            {
                // Same slab-local rule as holes and fittings: X from corner index 3, Y subtracted
                // from it.
                hoistPts[i] = new Point(hoistPts[i].X + refPt.X, refPt.Y - hoistPts[i].Y);
            }

            // Unlike the fitting and hole steps this test has no plan-mode check; the caller
            // reaches this method only outside plan mode.
            if (floorSlab.Outline.Width > floorSlab.Outline.Length)
            {
                hoistPts = WpfPublicHelper.RotatesPoint(hoistPts, pos, 90);
            }

            if (floorSlab.Outline.Width > floorSlab.Outline.Length)
            {
                topViewOutlinePts = WpfPublicHelper.RotatesPoint(topViewOutlinePts, pos, 90);
                topViewOutlinePts.Insert(0, topViewOutlinePts[3]);
                topViewOutlinePts.RemoveAt(4);
            }

            // HoistPoint type draws point dimensions, any other non-default type draws ring
            // dimensions, and the default value draws nothing.
            if (floorSlab.Hoist.Type == HoistData.HoistType.HoistPoint)
            {
                CreateHoistPointDimAndPath(floorSlab, hoistPts, topViewOutlinePts, elements, isDim);
            }
            else if (floorSlab.Hoist.Type != default(HoistData.HoistType))
            {
                CreateHoistRingDimAndPath(floorSlab, hoistPts, topViewOutlinePts, elements, isDim);
            }
        }

        #endregion
    }
}
