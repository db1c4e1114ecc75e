/*
 * Handles two drawing-option checkboxes on the slab top-view canvas and the hole-avoidance pass
 * that reroutes rebar and truss paths around holes. Avoidance runs in two stages, rebar first and
 * then truss. Rebar avoidance collects the holes flagged for rebar avoidance and splits the bar
 * paths into U (wider than tall) and V (the rest). For each hole it bends or breaks the bars that
 * cross it, and adds reinforcing bars wherever a bar was broken. Truss avoidance cuts each truss
 * around the currently selected hole into separate segments. The passes share canvas state (the
 * path-to-geometry maps, `_handledRebarPaths` and the reinforced-hole sets); cancelling clears
 * that state and redraws the whole view from scratch.
 */
using Newtonsoft.Json;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PCBIM.Helper.Wpf;
using System.IO;
using Autodesk.Revit.UI;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows;
using Autodesk.Revit.DB;
using System.Linq;
using PCBIM.Helper;
using PCBIM.Config;
using altelor.pcbim;
using altelor.pcbim.common;
using w = System.Windows;
using d = System.Drawing;
using ExcelHelper = PCBIM.Helper.ExcelHelper;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Arc = Autodesk.Revit.DB.Arc;
using System.Windows.Shapes;
using Curve = Autodesk.Revit.DB.Curve;
using Document = Autodesk.Revit.DB.Document;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace PCBIM.UI.FloorSlab
{
    public partial class FloorSlabWnd:frmBase,IWnd
    {
        #region  菜单选择
        /// <summary>
        /// Toggles the dimensions of free rebars. Unchecking removes each dimension shape and
        /// forgets it. Checking redraws every free rebar together with its dimensions.
        /// </summary>
        private void _DisplayFreeRebarDim_Click(object sender, w.RoutedEventArgs e)
        {
            var cb = sender as System.Windows.Controls.CheckBox;
            if (cb.IsChecked == false)
            {
                // Each key of `_freeRebarDims` is passed to RemoveDim, and the map is then emptied
                // so that a later check starts with no stale entries.
                foreach (var item in _freeRebarDims)
                {
                    RemoveDim(item.Key,6);
                }
                _freeRebarDims.Clear();
            }
            else
            {
                // The free-rebar data is first copied to a separate list, so the path dictionary
                // can be emptied and its shapes taken off the canvas before each rebar is drawn
                // again.
                List<FreeRebarData> values = new List<FreeRebarData>();
                foreach (KeyValuePair<System.Windows.Shapes.Path, FreeRebarData> item in _freeRebarPathInfos)
                {
                    _canvas.Children.Remove(item.Key);
                    values.Add(item.Value);
                }
                _freeRebarPathInfos.Clear();
                // Each saved rebar is recreated with the second argument set to true, the only
                // case in this method that draws dimensions.
                foreach (var item in values)
                {
                    CreateFreeRebarAndDim(item, true);
                }
            }
        }


        /// <summary>
        /// The whole drawing is rebuilt instead of toggling single shapes: every canvas child
        /// except the first is removed, the rebar path maps are cleared, and CreateView(false)
        /// draws everything again.
        /// </summary>
        private void _DisplayHoistPointDim_Click(object sender, w.RoutedEventArgs e)
        {
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }
        #endregion

        #region 返建规则


        /// <summary>
        /// 取消规避
        /// </summary>
        private void CancelRebarAvoid()
        {
            // Forgets which bars were already handled as crossing several holes and which holes
            // already got reinforcement, so the next avoidance pass starts fresh.
            _handledRebarPaths.Clear();
            _reinforcedUHoles.Clear();
            _reinforcedVHoles.Clear();

            //简单粗暴的处理方式,直接重绘Path
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);

            // The path-to-geometry maps must be emptied together with the canvas children, so that
            // no entry points at a Path that is no longer drawn before CreateView refills them.
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();

            // The view is redrawn in its plain state, with no avoidance applied.
            CreateView(false);
        }

        /// <summary>
        /// 规避
        /// </summary>
        private void AvoidRbtnClick()
        {
            //钢筋规避
            RebarAvoidOrBreakHandle();
            //桁架开断处理
            TrussBreakHandle();
        }

        /// <summary>
        /// 钢筋规避或断开
        /// </summary>
        private void RebarAvoidOrBreakHandle(bool isCreateReinforceRebar=true)
        {
            // Holes come from the full hole lists filtered by their rebar-avoid flag. Bar paths
            // include the main U and V bars plus any reinforcing bars already on the canvas.
            List<Rect> holeRects = GetAllRebarAvoidHoleRect("Rebar");
            List<System.Windows.Shapes.Path> rebarPaths = GetCanvasRebarPath();
            // Each bar's bounding box decides its direction: boxes wider than tall go to U, the
            // others to V, so one path list feeds both calls.
            var uRebarPathRect = GetPathRect(rebarPaths, Direction.U);
            var vRebarPathRect = GetPathRect(rebarPaths, Direction.V);
            // A direction is processed only when it has at least one bar and there is at least one
            // avoid hole.
            if (uRebarPathRect.Count != 0 && holeRects.Count != 0)
            {
                RebarAvoidHandle(holeRects, uRebarPathRect, "U", isCreateReinforceRebar);
            }
            if (vRebarPathRect.Count != 0 && holeRects.Count != 0)
            {
                RebarAvoidHandle(holeRects, vRebarPathRect, "V", isCreateReinforceRebar);
            }
        }

        /// <summary>
        /// 桁架开断处理
        /// </summary>
        private void TrussBreakHandle()
        {
            // Only the selected hole is used here, not every truss-avoid hole. A selected
            // rectangular hole takes precedence over a selected circular one, and with neither
            // selected the list stays empty and nothing is cut.
            List<Rect> rects = new List<Rect>();
            if (_selectedRectHole != null)
            {
                // When the selected hole is not flagged for truss avoidance, GetAvoidHoleRect
                // returns a zero-size rect at the origin, and that rect is still added.
                rects.Add(GetAvoidHoleRect(_selectedRectHole.HolePath, "Truss"));
            }
            else if (_selectedCirHole != null)
            {
                rects.Add(GetAvoidHoleRect(_selectedCirHole.HolePath, "Truss"));
            }
            List<System.Windows.Shapes.Path> paths = new List<System.Windows.Shapes.Path>();
            // `dir` ends up as the direction of the last truss enumerated. With no trusses it
            // stays U and the path map comes back empty, so TrussBreak is skipped.
            Direction dir = Direction.U;
            foreach (var item in _trussGeoms)
            {
                paths.Add(item.Key);
                dir = item.Value.TrussDir;
            }
            // Only truss paths whose bounding box fits `dir` are kept (wider than tall for U,
            // otherwise V).
            var trussPathRect = GetPathRect(paths, dir);
            if (trussPathRect.Count != 0 && rects.Count != 0)
            {
                TrussBreak(trussPathRect, rects, dir);
            }
        }

        /// <summary>
        /// 桁架打断处理
        /// </summary>
        /// <param name="trussPathRect"></param>
        /// <param name="holeRects"></param>
        private void TrussBreak(Dictionary<Rect, System.Windows.Shapes.Path> trussPathRect, List<Rect> holeRects, Direction dir)
        {
            // A segment left after cutting is drawn only when its length along the truss is at
            // least this offset.
            int offset = TRUSS_FREE_DIM_OFFSET;
            foreach (var item in trussPathRect)
            {
                Rect key = (item.Key);
                System.Windows.Shapes.Path value = (item.Value);
                bool breakTruss = false;//是否打断
                WpfTruss wpfTruss = new WpfTruss();
                TrussGradeConfig grade = new TrussGradeConfig(_trussGrade);
                List<Point> points = new List<Point>();
                Point topLeft = key.TopLeft; Point btmRight = key.BottomRight;
                Point center = new Point((topLeft.X + btmRight.X) / 2.0, (topLeft.Y + btmRight.Y) / 2.0);
                // The lower chord bar beside a hole is extended 35 bar diameters beyond each hole
                // edge. For example, a 10 mm diameter gives 350.
                double rebarExtendLen = grade.DownRebarDiameter * 35;//下弦筋延伸长度
                //顶视图中,桁架位于u方向
                if (dir == Direction.U)
                {
                    // The truss start is the first cut point. Cut points are collected along the
                    // truss centre line, and after sorting they pair up into the segments to keep.
                    points.Add(new Point(topLeft.X, center.Y));

                    foreach (Rect hRect in holeRects)
                    {
                        // The hole is grown by the protective thickness on every side. A truss is
                        // cut whenever its box touches this grown area, not only the bare hole.
                        Rect hr = new Rect(new Point(hRect.TopLeft.X - _protectThickness, hRect.TopLeft.Y - _protectThickness),
                            new Point(hRect.BottomRight.X + _protectThickness, hRect.BottomRight.Y + _protectThickness));
                        if (key.IntersectsWith(hr))
                        {
                            //桁架在开洞区域开断
                            Point left = new Point(hRect.TopLeft.X - _protectThickness, center.Y);
                            Point right = new Point(hRect.BottomRight.X + _protectThickness, center.Y);
                            // A cut spans the grown hole. For example, with a truss from X 0 to
                            // 3000, a hole from 1000 to 1400 and thickness 15, the points are 0,
                            // 985, 1415 and 3000, which leaves segments 0–985 and 1415–3000.
                            points.Add(left);
                            points.Add(right);

                            //左右下弦筋绘图点
                            if (left.Y < 5000)
                            {
                                // Point is a struct, so changing `left` and `right` here leaves
                                // the cut points already added to the list untouched. The chord
                                // bar runs from 35 diameters before the hole to 35 after, clamped
                                // to the truss ends. It sits 40 beyond the grown hole, below it or
                                // above it depending on how the centre line compares with 5000.
                                left.X = (hRect.TopLeft.X - rebarExtendLen < topLeft.X) ? topLeft.X : hRect.TopLeft.X - rebarExtendLen;
                                left.Y = hRect.BottomRight.Y + _protectThickness + 40;
                                right.X = (hRect.BottomRight.X + rebarExtendLen > btmRight.X) ? btmRight.X : hRect.BottomRight.X + rebarExtendLen;
                                right.Y = left.Y;
                            }
                            else
                            {
                                left.X = (hRect.TopLeft.X - rebarExtendLen < topLeft.X) ? topLeft.X : hRect.TopLeft.X - rebarExtendLen;
                                left.Y = hRect.TopLeft.Y - _protectThickness - 40;
                                right.X = (hRect.BottomRight.X + rebarExtendLen > btmRight.X) ? btmRight.X : hRect.BottomRight.X + rebarExtendLen;
                                right.Y = left.Y;
                            }
                            // Adds the extra chord bar to the truss geometry. Its path is only put
                            // on the canvas later if the truss is actually cut.
                            wpfTruss.CreateTopViewTruss(_trussGeoms, left, right, grade, dir);
                        }
                    }

                    // The truss end closes the last pair of points. The list always holds an even
                    // count here: two ends plus two per intersecting hole.
                    points.Add(new Point(btmRight.X, center.Y));
                    // Points are put in increasing X, so consecutive pairs (0,1), (2,3) and so on
                    // are the solid pieces between holes.
                    List<Point> sortedPts = WpfPublicHelper.SortPointsByX(points);
                    // Only the two end points means no hole touched this truss, so it is left as
                    // drawn.
                    if (sortedPts.Count < 4)
                    {
                        continue;
                    }
                    // Each pair becomes a new truss segment only if it is long enough. Pieces
                    // shorter than `offset` are dropped, and the gap stays empty.
                    for (var i = 0; i < sortedPts.Count; i += 2)
                    {
                        Point p1 = sortedPts[i];
                        Point p2 = sortedPts[i + 1];
                        //打断处理使画布上出现特殊情况
                        if (Math.Abs(p1.X - p2.X) >= offset)
                        {
                            // At least one segment was drawn, so the original truss will be
                            // replaced below.
                            wpfTruss.CreateTopViewTruss(_trussGeoms, sortedPts[i], sortedPts[i + 1], grade, dir);
                            breakTruss = true;
                        }
                    }
                }
                //顶视图中,桁架位于v方向
                else if (dir == Direction.V)
                {
                    // For V trusses the walk starts at the end with the larger Y, because the
                    // points are later sorted by Y in descending order.
                    points.Add(new Point(center.X, btmRight.Y));

                    foreach (Rect hRect in holeRects)
                    {
                        Rect hr = new Rect(new Point(hRect.TopLeft.X - _protectThickness, hRect.TopLeft.Y - _protectThickness),
                            new Point(hRect.BottomRight.X + _protectThickness, hRect.BottomRight.Y + _protectThickness));
                        if (key.IntersectsWith(hr))
                        {
                            //桁架在开洞区域开断
                            Point up = new Point(center.X, hRect.BottomRight.Y + _protectThickness);
                            // `up` is the grown hole's edge with larger Y and `down` its edge with
                            // smaller Y. In the descending order, each hole puts `up` before
                            // `down`, which closes one segment and opens the next.
                            Point down = new Point(center.X, hRect.TopLeft.Y - _protectThickness);
                            points.Add(up);
                            points.Add(down);

                            //上下下弦筋绘图点
                            if (up.X < 5000)
                            {
                                // The chord bar lies 40 beyond the grown hole on its right or its
                                // left, depending on how the centre X compares with 5000. It runs
                                // from 35 diameters past the hole's larger-Y edge to 35 before its
                                // smaller-Y edge, clamped to the truss ends.
                                up.X = hRect.BottomRight.X + _protectThickness + 40;
                                up.Y = (hRect.BottomRight.Y + rebarExtendLen > btmRight.Y) ? btmRight.Y : hRect.BottomRight.Y + rebarExtendLen;
                                down.X = up.X;
                                down.Y = (hRect.TopLeft.Y - rebarExtendLen < topLeft.Y) ? topLeft.Y : hRect.TopLeft.Y - rebarExtendLen;
                            }
                            else
                            {
                                up.X = hRect.TopLeft.X - _protectThickness - 40;
                                up.Y = (hRect.BottomRight.Y + rebarExtendLen > btmRight.Y) ? btmRight.Y : hRect.BottomRight.Y + rebarExtendLen;
                                down.X = up.X;
                                down.Y = (hRect.TopLeft.Y - rebarExtendLen < topLeft.Y) ? topLeft.Y : hRect.TopLeft.Y - rebarExtendLen;
                            }
                            wpfTruss.CreateTopViewTruss(_trussGeoms, up, down, grade, dir);
                        }
                    }

                    // The truss end with the smaller Y closes the last pair.
                    points.Add(new Point(center.X, topLeft.Y));
                    // Sorting by Y in descending order makes consecutive pairs run from larger Y
                    // to smaller Y, matching the start point added above.
                    List<Point> sortedPts = WpfPublicHelper.SortPointsByYDe(points);
                    if (sortedPts.Count < 4)
                    {
                        continue;
                    }
                    for (var i = 0; i < sortedPts.Count; i += 2)
                    {
                        Point p1 = sortedPts[i];
                        Point p2 = sortedPts[i + 1];
                        //打断处理使画布上出现特殊情况
                        if (Math.Abs(p1.Y - p2.Y) >= offset)
                        {
                            wpfTruss.CreateTopViewTruss(_trussGeoms, sortedPts[i], sortedPts[i + 1], grade, dir);
                            breakTruss = true;
                        }
                    }
                }
                // Replacement happens only when a segment was drawn. The new segment and chord
                // paths are added to the canvas, and the original truss path is removed from both
                // the canvas and `_trussGeoms`.
                if (breakTruss)
                {
                    foreach (var path in wpfTruss.TrussPaths)
                    {
                        CanvasAddIn(path);
                    }
                    _canvas.Children.Remove(value);
                    _trussGeoms.Remove(value);
                }
            }
        }

        /// <summary>
        /// 获得所有规避洞口集合
        /// </summary>
        /// <param name="avoidType"></param>
        /// <returns></returns>
        private List<Rect> GetAllRebarAvoidHoleRect(string avoidType)
        {
            // Builds one bounding rect per hole whose flag matches `avoidType` ("Rebar" or
            // "Truss"). Any other string gives an empty list.
            List<Rect> rects = new List<Rect>();
            foreach (RectangleHoleComponent hole in _rectHoles)
            {
                if (avoidType.Equals("Rebar"))
                {
                    if (hole.IsRebarAvoid)
                    {
                        // A rectangular hole's Position is its minimum corner, with Length along X
                        // and Width along Y. For example, Position (100,200), Length 300, Width
                        // 150 gives the rect from (100,200) to (400,350).
                        Rect rect = new Rect(new Point(hole.Position.X, hole.Position.Y),
                          new Point(hole.Position.X + hole.Length, hole.Position.Y + hole.Width));
                        rects.Add(rect);
                    }
                }
                else if (avoidType.Equals("Truss"))
                {
                    if (hole.IsTrussAvoid)
                    {
                        Rect rect = new Rect(new Point(hole.Position.X, hole.Position.Y),
                           new Point(hole.Position.X + hole.Length, hole.Position.Y + hole.Width));
                        rects.Add(rect);
                    }
                }
            }
            foreach (CircleHoleComponent hole in _cirHoles)
            {
                if (avoidType.Equals("Rebar"))
                {
                    if (hole.IsRebarAvoid)
                    {
                        // A circular hole becomes its bounding square. For example, centre
                        // (500,500) and diameter 200 give the rect from (400,400) to (600,600).
                        double radius = hole.Diameter / 2.0;
                        Rect rect = new Rect(new Point(hole.Position.X - radius, hole.Position.Y - radius),
                            new Point(hole.Position.X + radius, hole.Position.Y + radius));
                        rects.Add(rect);
                    }
                }
                else if (avoidType.Equals("Truss"))
                {
                    if (hole.IsTrussAvoid)
                    {
                        double radius = hole.Diameter / 2.0;
                        Rect rect = new Rect(new Point(hole.Position.X - radius, hole.Position.Y - radius),
                         new Point(hole.Position.X + radius, hole.Position.Y + radius));
                        rects.Add(rect);
                    }
                }
            }
            return rects;
        }

        /// <summary>
        /// 获得当前需要规避的洞口矩形
        /// </summary>
        /// <returns></returns>
        private Rect GetAvoidHoleRect(System.Windows.Shapes.Path holePath, string avoidType)
        {
            // Finds the hole whose drawn Path is this exact object and whose avoid flag matches.
            // With no match the result is the default rect: zero size at the origin.
            Rect rect = new Rect();
            foreach (RectangleHoleComponent hole in _rectHoles)
            {
                if (avoidType.Equals("Rebar"))
                {
                    if (hole.IsRebarAvoid && holePath == hole.HolePath)
                    {
                        Rect r = new Rect(new Point(hole.Position.X, hole.Position.Y),
                          new Point(hole.Position.X + hole.Length, hole.Position.Y + hole.Width));
                        rect = r;
                    }
                }
                else if (avoidType.Equals("Truss"))
                {
                    if (hole.IsTrussAvoid && holePath == hole.HolePath)
                    {
                        Rect r = new Rect(new Point(hole.Position.X, hole.Position.Y),
                           new Point(hole.Position.X + hole.Length, hole.Position.Y + hole.Width));
                        rect = r;
                    }
                }
            }
            // Circular holes are checked after rectangular ones, so if several holes matched, the
            // last one found wins.
            foreach (CircleHoleComponent hole in _cirHoles)
            {
                if (avoidType.Equals("Rebar"))
                {
                    if (hole.IsRebarAvoid && holePath == hole.HolePath)
                    {
                        double radius = hole.Diameter / 2.0;
                        Rect r = new Rect(new Point(hole.Position.X - radius, hole.Position.Y - radius),
                            new Point(hole.Position.X + radius, hole.Position.Y + radius));
                        rect = r;
                    }
                }
                else if (avoidType.Equals("Truss"))
                {
                    if (hole.IsTrussAvoid && holePath == hole.HolePath)
                    {
                        double radius = hole.Diameter / 2.0;
                        Rect r = new Rect(new Point(hole.Position.X - radius, hole.Position.Y - radius),
                         new Point(hole.Position.X + radius, hole.Position.Y + radius));
                        rect = r;
                    }
                }
            }
            // The caller cannot tell "not found" from a real hole apart except by the zero-size
            // rect at the origin.
            return rect;
        }

        /// <summary>
        /// 获取路径
        /// </summary>
        private Dictionary<Rect, System.Windows.Shapes.Path> GetPathRect(List<System.Windows.Shapes.Path> paths, Direction dir)
        {
            // Keys are bounding boxes, so two paths with identical bounds cannot both be stored;
            // Add throws for the second one.
            Dictionary<Rect, System.Windows.Shapes.Path> rectPath = new Dictionary<Rect, System.Windows.Shapes.Path>();
            foreach (System.Windows.Shapes.Path path in paths)
            {
                var pathPoints = WpfPublicHelper.GetPathPoints(path);
                if (pathPoints.Count > 1)
                {
                    var minPt = WpfPublicHelper.GetMinPoint(pathPoints);
                    var maxPt = WpfPublicHelper.GetMaxPoint(pathPoints);
                    Rect rect = new Rect(minPt, maxPt);
                    if (dir == Direction.U)
                    {
                        // U keeps paths strictly wider than tall. Paths with equal width and
                        // height fall to V, so every path with at least two points lands in
                        // exactly one direction.
                        if((maxPt.X-minPt.X)>(maxPt.Y-minPt.Y))
                        {
                            rectPath.Add(rect, path);
                        }
                    }
                    else if (dir == Direction.V)
                    {
                        if ((maxPt.X - minPt.X) <= (maxPt.Y - minPt.Y))
                        {
                            rectPath.Add(rect, path);
                        }
                    }
                }
            }
            return rectPath;
        }

        /// <summary>
        /// 获取矩形
        /// </summary>
        /// <param name="path"></param>
        private Rect GetPathRect(System.Windows.Shapes.Path path)
        {
            // The result is the bounding box of the path's points. A path with fewer than two
            // points gives a zero-size rect at the origin.
            Rect rect = new Rect();
            var pathPoints = WpfPublicHelper.GetPathPoints(path);
            if (pathPoints.Count > 1)
            {
                var minPt = WpfPublicHelper.GetMinPoint(pathPoints);
                var maxPt = WpfPublicHelper.GetMaxPoint(pathPoints);
                rect = new Rect(minPt, maxPt);
            }
            return rect;
        }

        /// <summary>
        /// 获取画布中钢筋路径
        /// </summary>
        /// <returns></returns>
        private List<System.Windows.Shapes.Path> GetCanvasRebarPath()
        {
            List<System.Windows.Shapes.Path> rebarPaths = new List<System.Windows.Shapes.Path>();
            foreach (var item in _rebarPathGeoms)
            {
                // From the general rebar map, only the four reinforcing-bar types are taken.
                // Reinforcement drawn by an earlier pass therefore also takes part in the next
                // avoidance pass.
                if (item.Value.RebarType == RebarType.ReinforceRebarStartU ||
                    item.Value.RebarType == RebarType.ReinforceRebarEndU ||
                    item.Value.RebarType == RebarType.ReinforceRebarStartV ||
                    item.Value.RebarType == RebarType.ReinforceRebarEndV)
                    rebarPaths.Add(item.Key);
            }
            // All main U and V bars are included regardless of their type.
            rebarPaths.AddRange(GetRebarPaths(_rebarPathGeomsU));
            rebarPaths.AddRange(GetRebarPaths(_rebarPathGeomsV));
            return rebarPaths;
        }

        /// <summary>
        /// 获取钢筋路径
        /// </summary>
        /// <param name="keyValuePairs"></param>
        /// <returns></returns>
        private List<System.Windows.Shapes.Path> GetRebarPaths(Dictionary<System.Windows.Shapes.Path, RebarGeom> keyValuePairs)
        {
            // Returns the dictionary keys in enumeration order.
            List<System.Windows.Shapes.Path> paths = new List<System.Windows.Shapes.Path>();
            foreach (var item in keyValuePairs)
            {
                paths.Add(item.Key);
            }
            return paths;
        }

        /// <summary>
        /// 钢筋规避处理
        /// </summary>
        /// <param name="holeRects"></param>
        /// <param name="rebarRectPaths"></param>
        /// <returns></returns>
        private void RebarAvoidHandle(List<Rect> holeRects, Dictionary<Rect, System.Windows.Shapes.Path> rebarRectPaths, string dir, bool isCreateReinforceRebar = true)
        {
            // The anchorage length depends on the hole reinforcement grade, the seismic grade and
            // the concrete grade of the slab on the active view's level. A view with no level
            // finds no concrete grade.
            string grade = _holeReinforceRebarGradeCombx.Text;
            string seismicGrade = WpfPublicHelper.GetSeismicGrade(this, _projectCodeTxt.Text);
            string levelName = _doc.ActiveView.GenLevel?.Name ?? "";
            string concreteGrade = WpfPublicHelper.GetConcreteGrade(this, "楼板", levelName, _projectCodeTxt.Text, _buildingNumbTxt.Text);
            double diameter = WpfPublicHelper.String2Double(_holeReinforceRebarDiameterTxt.Text);
            string rebarAnchorageLength = WpfPublicHelper.GetRebarAnchorageLength(seismicGrade, grade, concreteGrade, diameter);
            // The anchorage length is looked up before this check. If the hole rebar grade,
            // seismic grade or concrete grade is empty, nothing is bent, broken or reinforced.
            if (string.IsNullOrEmpty(grade) || string.IsNullOrEmpty(seismicGrade) || string.IsNullOrEmpty(concreteGrade))
            {
                return;
            }

            // First pass: find bars that cross more than one hole. Such a bar is treated as a
            // whole in BendOrBreakRebar instead of per hole.
            Dictionary<KeyValuePair<Rect, System.Windows.Shapes.Path>, List<Rect>> rebarAcrossHoles = new Dictionary<KeyValuePair<Rect, System.Windows.Shapes.Path>, List<Rect>>();
            //判断每个钢筋是否存在跨洞情况
            foreach (var rebarPath in rebarRectPaths)
            {
                double offset = 1.0;
                List<Rect> holesCollects = new List<Rect>();
                foreach (var holeRect in holeRects)
                {
                    // The hole is grown by the protective thickness minus 1 on each side. With a
                    // hole from 1000 to 1400 and thickness 15, the band tested is 986–1414, so a
                    // bar that only touches the outer edge of the protective band does not count.
                    Rect hRect = new Rect(new Point(holeRect.TopLeft.X - _protectThickness + offset, holeRect.TopLeft.Y - _protectThickness + offset),
                   new Point(holeRect.BottomRight.X + _protectThickness - offset, holeRect.BottomRight.Y + _protectThickness - offset));
                    if (rebarPath.Key.IntersectsWith(hRect))
                    {
                        holesCollects.Add(holeRect);
                    }
                }
                // One intersecting hole is handled in the per-hole pass below. Only bars with two
                // or more holes are stored here.
                if (holesCollects.Count > 1)
                {
                    rebarAcrossHoles.Add(rebarPath, holesCollects);
                }
            }

            //对每个洞口查找相交的钢筋路径
            foreach (var holeRect in holeRects)
            {
                // Second pass: for each hole, collect every bar of this direction that touches its
                // grown area, using the same 1-unit inset as above.
                double offset = 1.0;
                Dictionary<KeyValuePair<Rect, System.Windows.Shapes.Path>, Rect> intersectPathsRect
                    = new Dictionary<KeyValuePair<Rect, System.Windows.Shapes.Path>, Rect>();
                foreach (var item in rebarRectPaths)
                {
                    Rect hRect = new Rect(new Point(holeRect.TopLeft.X - _protectThickness + offset, holeRect.TopLeft.Y - _protectThickness + offset),
                        new Point(holeRect.BottomRight.X + _protectThickness - offset, holeRect.BottomRight.Y + _protectThickness - offset));
                    if (hRect.IntersectsWith(item.Key))
                    {
                        intersectPathsRect.Add(item, holeRect);
                    }
                }
                bool isMadeRebarAvoid = false;
                // The limit from the avoidance-length box decides whether every crossing bar may
                // be bent or only those close to the hole edge.
                double limit = WpfPublicHelper.String2Double(_rebarAvoidLenTxt.Text);
                // The hole extent across the bars is compared: its Y size for U bars and its X
                // size for V bars. At or under the limit, BendOrBreakRebar gets `false` and may
                // bend any crossing bar; above it, only bars within 30 of the hole's nearer edge
                // may bend and the rest are broken.
                if ((holeRect.Height <= limit && dir.Equals("U")) || (holeRect.Width <= limit && dir.Equals("V")))
                {
                    foreach (var item in intersectPathsRect)
                    {
                        Rect rebarRect = item.Key.Key;
                        System.Windows.Shapes.Path rebarPath = item.Key.Value;
                        bool isMade = BendOrBreakRebar(rebarAnchorageLength, grade, rebarAcrossHoles, rebarRect, rebarPath, holeRect, dir, false, isCreateReinforceRebar);
                        if (isMade)
                        {
                            isMadeRebarAvoid = true;
                        }

                    }
                    // Reinforcing bars are added around the hole only if at least one bar was
                    // actually broken. Bending alone returns false and adds no reinforcement.
                    if (isMadeRebarAvoid)
                    {
                        if (dir.Equals("U"))
                        {
                            CreateReinforceRebar(rebarAnchorageLength, grade, holeRect, diameter, Direction.U, isCreateReinforceRebar);
                        }
                        else if (dir.Equals("V"))
                        {
                            CreateReinforceRebar(rebarAnchorageLength, grade, holeRect, diameter, Direction.V, isCreateReinforceRebar);
                        }
                    }
                }
                else
                {
                    foreach (var item in intersectPathsRect)
                    {
                        Rect rebarRect = item.Key.Key;
                        System.Windows.Shapes.Path rebarPath = item.Key.Value;
                        bool isMade = BendOrBreakRebar(rebarAnchorageLength, grade, rebarAcrossHoles, rebarRect, rebarPath, holeRect, dir, true, isCreateReinforceRebar);
                        if (isMade)
                        {
                            isMadeRebarAvoid = true;
                        }
                    }
                    if (isMadeRebarAvoid)
                    {
                        if (dir.Equals("U"))
                        {
                            CreateReinforceRebar(rebarAnchorageLength, grade, holeRect, diameter, Direction.U, isCreateReinforceRebar);
                        }
                        else if (dir.Equals("V"))
                        {
                            CreateReinforceRebar(rebarAnchorageLength, grade, holeRect, diameter, Direction.V, isCreateReinforceRebar);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 钢筋打断或弯曲处理
        /// </summary>
        /// <param name="rebarAnchorageLength"></param>
        /// <param name="rebarGrade"></param>
        /// <param name="rebarAcrossHoles"></param>
        /// <param name="rebarRect"></param>
        /// <param name="rebarPath"></param>
        /// <param name="holeRect"></param>
        /// <param name="dir"></param>
        /// <returns>是否打断</returns>
        private bool BendOrBreakRebar(string rebarAnchorageLength, string rebarGrade, Dictionary<KeyValuePair<Rect, System.Windows.Shapes.Path>,
            List<Rect>> rebarAcrossHoles, Rect rebarRect, System.Windows.Shapes.Path rebarPath, Rect holeRect, string dir, bool isGreateThanLimit, bool isCreateReinforceRebar = true)
        {
            // Returns true only when the bar was broken. Bending, skipping, and multi-hole bars
            // all return false.
            bool isMade = false;
            // `uDistance` is the clearance kept from the slab outline, and `vDistance` the largest
            // gap to the hole's near edge that still allows bending when the hole is over the
            // limit.
            double uDistance = 50;
            double vDistance = 30;//安全距离
            Point rebarTopLeft = rebarRect.TopLeft; Point rebarBtmRight = rebarRect.BottomRight;
            Point rebarCenter = new Point((rebarTopLeft.X + rebarBtmRight.X) / 2.0, (rebarTopLeft.Y + rebarBtmRight.Y) / 2.0);
            Point holeTopLeft = holeRect.TopLeft; Point holeBtmRight = holeRect.BottomRight;
            RebarExtendData rebarExtendData = new RebarExtendData();
            rebarExtendData.RebarMidBend = true;//是否弯曲
            if (dir.Equals("U"))
            {
                rebarExtendData.RebarMidBendMidLen = holeRect.Width;
                // Free length between the hole and the outline on the left and on the right, each
                // less the 50 clearance. Outline point 0 gives the left X and point 1 the right X.
                double lidaoBianDistance = holeTopLeft.X - (_topViewOutlinePts[0].X + uDistance);
                double youdaoBianDistance = _topViewOutlinePts[1].X - holeBtmRight.X - uDistance;
                foreach (var item in rebarAcrossHoles)
                {
                    // A bar crossing several holes is processed once for all of them.
                    // `_handledRebarPaths` stops later holes from repeating it, and each of its
                    // holes gets reinforcement at the U bar diameter.
                    if (rebarPath == item.Key.Value)
                    {
                        if (!_handledRebarPaths.Contains(rebarPath))
                        {
                            RebarAcrossHolesHandle(item, Direction.U);
                            _handledRebarPaths.Add(rebarPath);
                            for (int i = 0; i < item.Value.Count; i++)
                            {
                                CreateReinforceRebar(rebarAnchorageLength, rebarGrade, item.Value[i], _rebarDiameterU, Direction.U, isCreateReinforceRebar);
                            }
                        }
                        // Returns false even on first handling, so the caller does not add
                        // reinforcement for this bar a second time.
                        return false;
                    }
                }
                //说明钢筋在开洞上半部分
                if (rebarCenter.Y - holeTopLeft.Y <= holeBtmRight.Y - rebarCenter.Y)
                {
                    // The bar is nearer the hole's smaller-Y edge, so it is moved past that edge.
                    // `distance` is the shift needed to clear the hole plus cover. For example,
                    // hole edge 1000, bar band 1005–1015 and thickness 15 give 1015 − 1000 + 15 =
                    // 30.
                    double distance = rebarBtmRight.Y - holeTopLeft.Y + _protectThickness;
                    // A bend needs a run of six times the shift on both sides of the hole. With
                    // distance 30, each side needs at least 180 of free length, otherwise the bar
                    // is broken.
                    if (lidaoBianDistance >= distance * 6 && youdaoBianDistance >= distance * 6)
                    {
                        // Bending is allowed for every bar when the hole is within the limit.
                        // Above it, a bar may bend only if its near side is within 30 of the hole
                        // edge.
                        if ((isGreateThanLimit && rebarTopLeft.Y - holeTopLeft.Y <= vDistance) || !isGreateThanLimit)
                        {
                            // A hole within 50 of the outline on this side leaves no room to bend
                            // around it, so the bar is broken.
                            if (holeTopLeft.Y - _topViewOutlinePts[0].Y <= uDistance)
                            {
                                RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                isMade = true;
                            }
                            else
                            {
                                // A bar whose stored data already shows a mid bend is left as it
                                // is. The new bend starts six shifts before the hole, measured
                                // from outline point 0.
                                var midBend = _rebarPathGeomsU[rebarPath].RebarExtendData;
                                if (!midBend.RebarMidBend)
                                {
                                    rebarExtendData.RebarMidBendDir = "上";
                                    rebarExtendData.RebarMidBendStartLen = holeTopLeft.X - _topViewOutlinePts[0].X - distance * 6;
                                    rebarExtendData.RebarMidBendHeight = distance;
                                    rebarExtendData.RebarMidBendWidth = distance * 6;
                                    RebarBend(rebarPath, rebarExtendData, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                }
                            }
                        }
                        else
                        {
                            RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                            isMade = true;
                        }
                    }
                    else
                    {
                        RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                        isMade = true;
                    }
                }
                //说明钢筋在开洞下半部分
                else
                {
                    // The bar is nearer the hole's larger-Y edge. The shift is measured from the
                    // bar's smaller-Y side to the grown hole edge, and outline point 3 gives the
                    // larger-Y limit checked below.
                    double distance = holeBtmRight.Y + _protectThickness - rebarTopLeft.Y;
                    if (lidaoBianDistance >= distance * 6 && youdaoBianDistance >= distance * 6)
                    {
                        if ((isGreateThanLimit && holeBtmRight.Y - rebarTopLeft.Y <= vDistance) || !isGreateThanLimit)
                        {
                            // The hole is too close to the outline on the larger-Y side to leave
                            // room for a bend.
                            if (_topViewOutlinePts[3].Y - holeBtmRight.Y <= uDistance)
                            {
                                RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                isMade = true;
                            }
                            else
                            {
                                var midBend = _rebarPathGeomsU[rebarPath].RebarExtendData;
                                if (!midBend.RebarMidBend)
                                {
                                    rebarExtendData.RebarMidBendDir = "下";
                                    rebarExtendData.RebarMidBendStartLen = holeTopLeft.X - _topViewOutlinePts[0].X - distance * 6;
                                    rebarExtendData.RebarMidBendHeight = distance;
                                    rebarExtendData.RebarMidBendWidth = distance * 6;
                                    RebarBend(rebarPath, rebarExtendData, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                }
                            }
                        }
                        else
                        {
                            RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                            isMade = true;
                        }
                    }
                    else
                    {
                        RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                        isMade = true;
                    }
                }

            }
            else if (dir.Equals("V"))
            {
                // For V bars the bend spans the hole's X size. The free lengths are measured along
                // Y, from the hole to outline point 3 (larger Y) and to outline point 0 (smaller
                // Y), each less 50.
                rebarExtendData.RebarMidBendMidLen = holeRect.Height;
                // Free length from the hole's larger-Y edge up to outline point 3, less the 50
                // clearance.
                double shangdaobianDistance = _topViewOutlinePts[3].Y - uDistance - holeBtmRight.Y;
                double xiadaobianDistance = holeTopLeft.Y - uDistance - _topViewOutlinePts[0].Y;
                foreach (var item in rebarAcrossHoles)
                {
                    if (rebarPath == item.Key.Value)
                    {
                        if (!_handledRebarPaths.Contains(rebarPath))
                        {
                            RebarAcrossHolesHandle(item, Direction.V);
                            _handledRebarPaths.Add(rebarPath);
                            for (int i = 0; i < item.Value.Count; i++)
                            {
                                CreateReinforceRebar(rebarAnchorageLength, rebarGrade, item.Value[i], _rebarDiameterV, Direction.V, isCreateReinforceRebar);
                            }
                        }

                        // As in the U branch, a multi-hole V bar is handled once, with
                        // reinforcement at the V bar diameter, and never reported as broken.
                        return false;
                    }
                }
                //说明钢筋在开洞左半部分
                if (rebarCenter.X - holeTopLeft.X <= holeBtmRight.X - rebarCenter.X)
                {
                    // The bar is nearer the hole's smaller-X edge. The shift to clear it is the
                    // bar's larger-X side minus the hole edge plus cover, and it must fit six
                    // times on both the larger-Y and smaller-Y sides.
                    double distance = rebarBtmRight.X - holeTopLeft.X + _protectThickness;
                    if (shangdaobianDistance >= distance * 6 && xiadaobianDistance >= distance * 6)
                    {
                        if ((isGreateThanLimit && rebarTopLeft.X - holeTopLeft.X <= vDistance) || !isGreateThanLimit)
                        {
                            if (holeTopLeft.X - _topViewOutlinePts[0].X <= uDistance)
                            {
                                RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                isMade = true;
                            }
                            else
                            {
                                var midBend = _rebarPathGeomsV[rebarPath].RebarExtendData;
                                if (!midBend.RebarMidBend)
                                {
                                    rebarExtendData.RebarMidBendDir = "左";
                                    // For V bars the bend start is measured from outline point 3
                                    // down to the hole's larger-Y edge, less six shifts, in both
                                    // halves.
                                    rebarExtendData.RebarMidBendStartLen = _topViewOutlinePts[3].Y - holeBtmRight.Y - distance * 6;
                                    rebarExtendData.RebarMidBendHeight = distance;
                                    rebarExtendData.RebarMidBendWidth = distance * 6;
                                    RebarBend(rebarPath, rebarExtendData, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                }
                            }
                        }
                        else
                        {
                            RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                            isMade = true;
                        }

                    }
                    else
                    {
                        RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                        isMade = true;
                    }
                }
                //说明钢筋在开洞右半部分
                else
                {
                    // The bar is nearer the hole's larger-X edge. The shift runs from the bar's
                    // smaller-X side to the grown edge, and proximity to outline point 1 decides
                    // between a break and a bend.
                    double distance = holeBtmRight.X - rebarTopLeft.X + _protectThickness;
                    if (shangdaobianDistance >= distance * 6 && xiadaobianDistance >= distance * 6)
                    {
                        // Above the limit, bending is allowed here only when the bar's larger-X
                        // side is within 30 of the hole's larger-X edge.
                        if ((isGreateThanLimit && holeBtmRight.X - rebarBtmRight.X <= vDistance) || !isGreateThanLimit)
                        {
                            if (_topViewOutlinePts[1].X - holeBtmRight.X <= uDistance)
                            {
                                RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                isMade = true;
                            }
                            else
                            {
                                var midBend = _rebarPathGeomsV[rebarPath].RebarExtendData;
                                if (!midBend.RebarMidBend)
                                {
                                    rebarExtendData.RebarMidBendDir = "右";
                                    rebarExtendData.RebarMidBendStartLen = _topViewOutlinePts[3].Y - holeBtmRight.Y - distance * 6;
                                    rebarExtendData.RebarMidBendHeight = distance;
                                    rebarExtendData.RebarMidBendWidth = distance * 6;
                                    RebarBend(rebarPath, rebarExtendData, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                                }
                            }
                        }
                        else
                        {
                            RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                            isMade = true;
                        }
                    }
                    else
                    {
                        RebarBreak(rebarPath, rebarTopLeft, rebarBtmRight, holeTopLeft, holeBtmRight);
                        isMade = true;
                    }
                }

            }
            // True tells RebarAvoidHandle that this hole needs reinforcing bars.
            return isMade;
        }



        #endregion
    }
}
