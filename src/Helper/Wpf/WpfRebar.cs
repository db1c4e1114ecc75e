/*
 * Builds WPF Path shapes that draw reinforcing bars in plan, front, left and right views, and
 * reads the list of bar grades from a JSON config file. Plan-view bars are either laid out at a
 * fixed spacing inside a WpfBox or redrawn from stored RebarGeom entries. Each bar's outline comes
 * from CreateTopViewRebarPath, which sends bars running along X (Direction.U) or along Y
 * (Direction.V) to their own builder; each of those hands bars without hooks to a bend-only
 * builder. Every outline is a single PathFigure that traces the bar's edges one radius from its
 * centre line, using unstroked line segments to move the pen between separate strokes. The layout
 * methods refill RebarPaths and add each new Path, paired with a RebarGeom holding its end points,
 * diameter, grade, direction, type and extension data, to a dictionary owned by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Newtonsoft.Json.Linq;
using PCBIM.Model.JsonData;
using Path = System.Windows.Shapes.Path;

namespace PCBIM.Helper.Wpf
{
    /// <summary>
    /// Holds the shared drawing constants and the RebarPaths list; the other members build a new
    /// Path on every call and keep no state. Only the two CreateTopViewRebar overloads write
    /// RebarPaths, and each call replaces the list instead of appending to it, so one instance can
    /// be reused between layouts.
    /// </summary>
    public class WpfRebar
    {
        #region "私有字段"

        /// <summary>
        /// Used in two ways: as the factor that narrows one radius of the small ellipses marking
        /// hook boundaries in plan views, and as an approximation of sin 45° and cos 45° when
        /// placing the 135° hook turns in the front, left and right views. The literal 1.707 used
        /// next to it in those views equals 1 + ELLIPSERATE.
        /// </summary>
        public const double ELLIPSERATE = 0.707; //椭圆方程中百分之45位置处a和b对应的值

        /// <summary>
        /// Stroke thickness given to every bar outline and every section circle built in this
        /// class, so changing it alters all views at once.
        /// </summary>
        public const int REBARPATHWIDTH = 2; //钢筋的路径宽度

        public const int OUTLINEPATHWIDTH = 5; //外轮廓的路径宽度

        /// <summary>
        /// Offset of 3 that is added or subtracted along the bar at the corners of a mid-bend kink
        /// in plan views and at the top corners of sloped bends in the front view. Several front,
        /// left and right view branches write the literal 3 with the same effect, so changing this
        /// constant alone does not move those corners.
        /// </summary>
        public const int BENDARC = 3; //暗弯的弧形3

        #endregion

        #region "公共字段"

        /// <summary>
        /// Replaced by a new list at the start of each CreateTopViewRebar call and filled with
        /// every Path that call creates, in drawing order; CreateSingleRebar and the view builders
        /// return their Path without adding it here.
        /// </summary>
        public List<Path> RebarPaths { get; set; } //钢筋路径集合

        #endregion

        #region "公共方法"

        /// <summary>
        /// 获取钢筋等级
        /// </summary>
        /// <returns></returns>
        public static List<string> GetRebarGradeList()
        {
            var rebarGradeList = new List<string>();
            // The whole file is read synchronously on every call. File.ReadAllText throws if the
            // folder in App.Instance.ConfigPath or the file is missing, and JArray.Parse throws
            // unless the text is a JSON array at the top level.
            string strRebarGrade = File.ReadAllText(System.IO.Path.Combine(App.Instance.ConfigPath, "RebarGradeConfig.json"));
            var rebarGradeArry = JArray.Parse(strRebarGrade);

            foreach (var item in rebarGradeArry)
            {
                // Each array element must be an object with a Grade property. An element without
                // it makes the indexer return null, and the ToString call then throws. Values are
                // turned into text with ToString, so a numeric grade becomes its string form, and
                // the file's order is kept in the returned list.
                rebarGradeList.Add(item["Grade"].ToString());
            }

            return rebarGradeList;
        }

        /// <summary>
        /// 根据几何尺寸绘制顶视图钢筋
        /// </summary>
        /// <param name="rebarPathGeom"></param>
        /// <param name="wpfBox"></param>
        public void CreateTopViewRebar(Dictionary<Path, RebarGeom> rebarPathGeom, string rebarGrade, WpfBox wpfBox,
            double diameter, double space, double protectThickness, double edgeOffset, Direction dir, RebarExtendData rebarExtendInfo)
        {
            // Starting a new list here drops the RebarPaths of any earlier call, while the
            // caller's rebarPathGeom dictionary keeps every entry it already had; the two
            // collections therefore only match for the bars of this call.
            RebarPaths = new List<Path>();

            var minPoint = wpfBox.MinPoint;
            var maxPoint = wpfBox.MaxPoint;

            // Only Direction.U and Direction.V draw anything. For any other value the method
            // returns with RebarPaths empty and the dictionary untouched.
            if (dir == Direction.U)
            {
                //从上往下绘制
                var y = maxPoint.Y - edgeOffset;

                // The exit test comes after a bar is drawn, so at least one bar is always placed,
                // even when edgeOffset already lies below the lower limit. space must be positive,
                // or y never decreases and the loop never ends. Example: MinPoint (0,0), MaxPoint
                // (1000,600), edgeOffset 50, space 200, protectThickness 25 gives bars at y = 550,
                // 350 and 150; y then becomes -50, which is below 25, and the loop stops.
                while (true)
                {
                    Path rebarPath = new Path();

                    var point1 = new Point();
                    var point2 = new Point();

                    // The two extension flags choose how far each end reaches. An end without
                    // extension stops protectThickness inside the box; an extended end runs past
                    // the box edge by its extension length, and protectThickness is not applied to
                    // it. Example: box X from 0 to 1000, protectThickness 25, end extension 300
                    // only gives point1 (25,y) and point2 (1300,y).
                    if (!rebarExtendInfo.RebarStartExtend && !rebarExtendInfo.RebarEndExtend)
                    {
                        //直得钢筋
                        point1 = new Point(minPoint.X + protectThickness, y);
                        point2 = new Point(maxPoint.X - protectThickness, y);
                    }
                    else if (!rebarExtendInfo.RebarStartExtend && rebarExtendInfo.RebarEndExtend)
                    {
                        //加长钢筋
                        point1 = new Point(minPoint.X + protectThickness, y);
                        point2 = new Point(maxPoint.X + rebarExtendInfo.RebarEndExtendLen, y);
                    }
                    else if (rebarExtendInfo.RebarStartExtend && !rebarExtendInfo.RebarEndExtend)
                    {
                        //加长钢筋
                        point1 = new Point(minPoint.X - rebarExtendInfo.RebarStartExtendLen, y);
                        point2 = new Point(maxPoint.X - protectThickness, y);
                    }
                    else if (rebarExtendInfo.RebarStartExtend && rebarExtendInfo.RebarEndExtend)
                    {
                        //加长钢筋
                        point1 = new Point(minPoint.X - rebarExtendInfo.RebarStartExtendLen, y);
                        point2 = new Point(maxPoint.X + rebarExtendInfo.RebarEndExtendLen, y);
                    }

                    // point1 is the smaller-X end here. The U builder measures the start hook and
                    // the mid bend from point1 toward larger X, and draws the start bend outward
                    // from point1 toward smaller X.
                    rebarPath = CreateTopViewRebarPath(point1, point2, diameter, rebarExtendInfo, Direction.U);

                    // The Tag is set after the builder returns, so the Path's Tag and the stored
                    // RebarType agree for every bar of the row.
                    rebarPath.Tag = RebarType.RebarU;
                    RebarPaths.Add(rebarPath);

                    // The geometry records the centre-line end points rather than the outline, and
                    // every bar in the row is given the same rebarExtendInfo, grade and diameter.
                    var rebarGeom = new RebarGeom();
                    rebarGeom.LocationPts = new List<Point>
                    {
                        point1,
                        point2
                    };
                    rebarGeom.RebarDia = diameter;
                    rebarGeom.RebarGrade = rebarGrade;
                    rebarGeom.RebarDir = dir;
                    rebarGeom.RebarType = RebarType.RebarU;
                    rebarGeom.RebarExtendData = rebarExtendInfo;
                    // Dictionary.Add throws on a duplicate key; each key here is a Path created in
                    // this iteration, so no key can repeat.
                    rebarPathGeom.Add(rebarPath, rebarGeom);

                    // Rows step toward smaller Y by space and stop once y falls below minPoint.Y +
                    // protectThickness; a row that lands exactly on that limit is still drawn.
                    y = y - space;
                    if (y < minPoint.Y + protectThickness)
                    {
                        break;
                    }
                }
            }
            else if (Direction.V == dir)
            {
                // 从左往右绘制
                var x = minPoint.X + edgeOffset;

                // Columns start edgeOffset in from the left edge and step toward larger X. As in
                // the U loop, one bar is always drawn and space must be positive. Example:
                // MinPoint.X 0, MaxPoint.X 500, edgeOffset 40, space 150, protectThickness 25
                // draws x = 40, 190 and 340; x then becomes 490, which is above 475, and the loop
                // ends.
                while (true)
                {
                    Path rebarPath = new Path();

                    var point1 = new Point();
                    var point2 = new Point();

                    // Without extensions point1 is the smaller-Y end. When either extension flag
                    // is set, point1 sits at the larger-Y end and point2 at the smaller-Y end. An
                    // extended start runs past maxPoint.Y by RebarStartExtendLen, and an extended
                    // end runs past minPoint.Y by RebarEndExtendLen. The V builder measures the
                    // start hook and the mid bend from point1 toward smaller Y.
                    if (!rebarExtendInfo.RebarStartExtend && !rebarExtendInfo.RebarEndExtend)
                    {
                        //直得钢筋
                        point1 = new Point(x, minPoint.Y + protectThickness);
                        point2 = new Point(x, maxPoint.Y - protectThickness);
                    }
                    else if (!rebarExtendInfo.RebarStartExtend && rebarExtendInfo.RebarEndExtend)
                    {
                        //加长钢筋
                        point2 = new Point(x, minPoint.Y - rebarExtendInfo.RebarEndExtendLen);
                        point1 = new Point(x, maxPoint.Y - protectThickness);
                    }
                    else if (rebarExtendInfo.RebarStartExtend && !rebarExtendInfo.RebarEndExtend)
                    {
                        //加长钢筋
                        point2 = new Point(x, minPoint.Y + protectThickness);
                        point1 = new Point(x, maxPoint.Y + rebarExtendInfo.RebarStartExtendLen);
                    }
                    else if (rebarExtendInfo.RebarStartExtend && rebarExtendInfo.RebarEndExtend)
                    {
                        //加长钢筋
                        point2 = new Point(x, minPoint.Y - rebarExtendInfo.RebarEndExtendLen);
                        point1 = new Point(x, maxPoint.Y + rebarExtendInfo.RebarStartExtendLen);
                    }

                    rebarPath = CreateTopViewRebarPath(point1, point2, diameter, rebarExtendInfo, Direction.V);

                    rebarPath.Tag = RebarType.RebarV;
                    RebarPaths.Add(rebarPath);

                    var rebarGeom = new RebarGeom();
                    rebarGeom.LocationPts = new List<Point>
                    {
                        point1,
                        point2
                    };
                    rebarGeom.RebarDia = diameter;
                    rebarGeom.RebarGrade = rebarGrade;
                    rebarGeom.RebarDir = dir;
                    rebarGeom.RebarType = RebarType.RebarV;
                    rebarGeom.RebarExtendData = rebarExtendInfo;
                    rebarPathGeom.Add(rebarPath, rebarGeom);

                    // A column that lands exactly on maxPoint.X - protectThickness is still drawn,
                    // because the loop only stops when x is strictly greater than that limit.
                    x = x + space;
                    if (x > maxPoint.X - protectThickness)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// 分段绘制顶视图钢筋
        /// </summary>
        /// <param name="rebarPathGeom"></param>
        /// <param name="wpfBox"></param>
        public void CreateTopViewRebar(Dictionary<Path, RebarGeom> rebarPathGeom, string rebarGrade, WpfBox wpfBox,
            Dictionary<double, List<RebarGeom>> rebarDisList, double diameter, Direction dir)
        {
            // This overload draws bars whose end points were worked out earlier. It takes point1
            // and point2 from the first and last entries of each stored RebarGeom's LocationPts,
            // in the order they were stored.
            RebarPaths = new List<Path>();

            //从上往下绘制
            var minPoint = wpfBox.MinPoint;
            var maxPoint = wpfBox.MaxPoint;

            // Each source RebarGeom is copied into a new RebarGeom that takes the diameter and
            // grade passed to this call, not its own, while keeping its own extension data; the
            // entries in rebarDisList are read but not changed.
            if (dir == Direction.U)
            {
                foreach (var item in rebarDisList)
                {
                    var y = item.Key;

                    var rebarList = item.Value;

                    foreach (var rebar in rebarList)
                    {
                        var rebarExtendInfo = rebar.RebarExtendData;
                        var rebarPath = new Path();

                        // For an empty list, FirstOrDefault and LastOrDefault return the default
                        // Point (0,0). A list with one point gives the same point for both ends,
                        // and a null LocationPts throws.
                        var point1 = rebar.LocationPts.FirstOrDefault();
                        var point2 = rebar.LocationPts.LastOrDefault();

                        // Bars in one group can carry different hooks or bends because each keeps
                        // its own RebarExtendData. A null value is replaced by a default inside
                        // CreateTopViewRebarPath for drawing, but the null itself is what goes
                        // into the new RebarGeom.
                        rebarPath = CreateTopViewRebarPath(point1, point2, diameter, rebarExtendInfo, Direction.U);

                        rebarPath.Tag = RebarType.RebarU;
                        RebarPaths.Add(rebarPath);

                        var rebarGeom = new RebarGeom();
                        rebarGeom.LocationPts = new List<Point>
                        {
                            point1,
                            point2
                        };
                        rebarGeom.RebarDia = diameter;
                        rebarGeom.RebarGrade = rebarGrade;
                        rebarGeom.RebarDir = dir;
                        rebarGeom.RebarType = RebarType.RebarU;
                        rebarGeom.RebarExtendData = rebarExtendInfo;
                        rebarPathGeom.Add(rebarPath, rebarGeom);
                    }
                }
            }
            else if (Direction.V == dir)
            {
                // Mirrors the U branch with Direction.V and RebarType.RebarV. The stored points
                // are used in their stored order, so that order decides which end receives the
                // start hook or bend.
                foreach (var item in rebarDisList)
                {
                    var x = item.Key;
                    var rebarList = item.Value;

                    foreach (var rebar in rebarList)
                    {
                        var rebarExtendInfo = rebar.RebarExtendData;
                        var rebarPath = new Path();

                        var point1 = rebar.LocationPts.FirstOrDefault();
                        var point2 = rebar.LocationPts.LastOrDefault();
                        rebarPath = CreateTopViewRebarPath(point1, point2, diameter, rebarExtendInfo, Direction.V);

                        rebarPath.Tag = RebarType.RebarV;
                        RebarPaths.Add(rebarPath);

                        var rebarGeom = new RebarGeom();
                        rebarGeom.LocationPts = new List<Point>
                        {
                            point1,
                            point2
                        };
                        rebarGeom.RebarDia = diameter;
                        rebarGeom.RebarGrade = rebarGrade;
                        rebarGeom.RebarDir = dir;
                        rebarGeom.RebarType = RebarType.RebarV;
                        rebarGeom.RebarExtendData = rebarExtendInfo;
                        rebarPathGeom.Add(rebarPath, rebarGeom);
                    }
                }
            }
        }

        /// <summary>
        /// 绘制单个钢筋
        /// </summary>
        /// <param name="rebarPathGeom"></param>
        /// <param name="rebarGrade"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="diameter"></param>
        /// <param name="dir"></param>
        /// <param name="rebarType"></param>
        /// <param name="rebarExtendData"></param>
        /// <returns></returns>
        public Path CreateSingleRebar(Dictionary<Path, RebarGeom> rebarPathGeom, string rebarGrade, Point pt1, Point pt2,
            double diameter, Direction dir, RebarType rebarType, RebarExtendData rebarExtendData = null)
        {
            // A missing extension object becomes a default RebarExtendData. That default is both
            // stored in the geometry and used for the outline, so bars added here never carry a
            // null extension in the dictionary.
            if (rebarExtendData == null)
            {
                rebarExtendData = new RebarExtendData();
            }
            var rebarGeom = new RebarGeom();
            rebarGeom.LocationPts = new List<Point>
            {
                pt1,
                pt2
            };
            rebarGeom.RebarDia = diameter;
            rebarGeom.RebarGrade = rebarGrade;
            rebarGeom.RebarDir = dir;
            rebarGeom.RebarType = rebarType;
            rebarGeom.RebarExtendData = rebarExtendData;

            // dir must be U or V. For any other value CreateTopViewRebarPath returns null, and
            // setting Fill on the next line throws.
            var rebarPath = CreateTopViewRebarPath(pt1, pt2, diameter, rebarExtendData, dir);
            // In WPF a transparent fill, unlike a null one, makes the inside of the outline
            // respond to mouse hit tests while staying invisible.
            rebarPath.Fill = Brushes.Transparent;
            rebarPath.Tag = rebarType;

            // Start, end and hole reinforcement bars in either direction are recoloured magenta;
            // every other type keeps the red stroke set by the builders.
            if (rebarType == RebarType.ReinforceRebarStartU || rebarType == RebarType.ReinforceRebarStartV ||
                rebarType == RebarType.ReinforceRebarEndU || rebarType == RebarType.ReinforceRebarEndV ||
                rebarType == RebarType.HoleReinforceRebarU || rebarType == RebarType.HoleReinforceRebarV)
            {
                rebarPath.Stroke = Brushes.Magenta;
            }

            // The Path goes into the caller's dictionary but not into RebarPaths. The returned
            // object is the same Path used as the key, so the caller can look its geometry up
            // again.
            rebarPathGeom.Add(rebarPath, rebarGeom);

            return rebarPath;
        }



        /// <summary>
        /// 绘制单个钢筋
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="diameter"></param>
        /// <param name="dir"></param>
        /// <param name="rebarType"></param>
        /// <param name="rebarExtendData"></param>
        /// <returns></returns>
        public Path CreateSingleRebar(Point pt1, Point pt2,
            double diameter, Direction dir, RebarType rebarType, RebarExtendData rebarExtendData)
        {
            // This overload only builds the shape and records no geometry, so the caller must keep
            // any bar data itself.
            if (rebarExtendData == null)
            {
                rebarExtendData = new RebarExtendData();
            }

            var rebarPath = CreateTopViewRebarPath(pt1, pt2, diameter, rebarExtendData, dir);
            rebarPath.Fill = Brushes.Transparent;
            rebarPath.Tag = rebarType;

            // Reinforcement types are coloured magenta as in the other overload. Here prestress
            // bars also get a fixed colour, parsed from a hex string on every call; the other
            // types keep the builders' red.
            if (rebarType == RebarType.ReinforceRebarStartU || 
                rebarType == RebarType.ReinforceRebarStartV ||
                rebarType == RebarType.ReinforceRebarEndU || 
                rebarType == RebarType.ReinforceRebarEndV ||
                rebarType == RebarType.HoleReinforceRebarU || 
                rebarType == RebarType.HoleReinforceRebarV)
            {
                rebarPath.Stroke = Brushes.Magenta;
            }
            else if (rebarType == RebarType.PrestressRebar)
            {
                rebarPath.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0095d9"));
            }
           
            return rebarPath;
        }




        /// <summary>
        /// 绘制单个钢筋截面图
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="diameter"></param>
        /// <param name="rebarType"></param>
        /// <returns></returns>
        public Path CreateSingleRebarSection(Point pt1,
            double diameter, RebarType rebarType)
        {
            // Draws the bar's cross-section as a red circle of the bar's diameter centred on pt1,
            // with the same stroke width as the plan-view bars. It sets no fill, so only the ring
            // itself is visible.
            var rebarPath = CreateRebarSectionByPoints(pt1, diameter, Brushes.Red, REBARPATHWIDTH);
            rebarPath.Tag = rebarType;

            return rebarPath;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 钢筋截面的绘制
        /// </summary>
        /// <param name="point"></param>
        /// <param name="diameter"></param>
        private Path CreateRebarSectionByPoints(Point point, double diameter, Brush brush, double strokeThickness = 1)
        {
            //外径大小
            double outerIntactLen = diameter / 2;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            // The circle is made of two half-circle arcs, top to bottom and back, because a single
            // WPF ArcSegment whose end point equals its start point draws nothing. Example: point
            // (50,50) and diameter 12 give radius 6, a start at (50,44), a first arc to (50,56)
            // and a second arc back to (50,44).
            pathFigure.StartPoint = new Point(point.X, point.Y - outerIntactLen);
            ArcSegment arcSegment = new ArcSegment(new Point(point.X, point.Y + outerIntactLen),
                new Size(outerIntactLen, outerIntactLen), 0, true, SweepDirection.Clockwise, true);
            pathSegmentCollection.Add(arcSegment);

            arcSegment = new ArcSegment(new Point(point.X, point.Y - outerIntactLen),
                new Size(outerIntactLen, outerIntactLen), 0, true, SweepDirection.Clockwise, true);
            pathSegmentCollection.Add(arcSegment);

            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = brush;
            path.StrokeThickness = strokeThickness;
            path.Data = pathGeometry;

            return path;
        }

        /// <summary>
        /// 钢筋的俯视图绘制
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        private Path CreateTopViewRebarPath(Point point1, Point point2, double diameter, RebarExtendData rebarExtendData,
            Direction dir)
        {
            // The default is set before dispatch, so both direction builders get a non-null
            // extension object on this route; they repeat the check for callers that reach them
            // directly.
            if (rebarExtendData == null)
            {
                rebarExtendData = new RebarExtendData();
            }

            // Direction values other than U and V return null. Every caller in this class then
            // sets properties on the result, so they all need U or V.
            if (Direction.V == dir)
            {
                return CreateTopViewRebarVPath(point1, point2, diameter, rebarExtendData, dir);
            }
            else if (dir == Direction.U)
            {
                return CreateTopViewRebarUPath(point1, point2, diameter, rebarExtendData, dir);
            }
            else return null;
        }

        /// <summary>
        /// 钢筋的俯视图绘制
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        public Path CreateTopViewRebarUPath(Point point1, Point point2, double diameter,
            RebarExtendData rebarExtendDataU, Direction dir)
        {
            if (rebarExtendDataU == null)
            {
                rebarExtendDataU = new RebarExtendData();
            }

            //外径大小
            double outerIntactLen = diameter / 2;

            // outerIntactLen is the bar radius. The outline runs along point1.Y - radius (top
            // edge) and point1.Y + radius (bottom edge), and the round end caps use the same
            // radius. Example: a diameter of 12 puts the edges 6 on each side of the centre line.
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            // Hook lengths are stored as strings and converted by
            // WpfPublicHelper.ParseLengthContainsD together with the diameter. Both are converted
            // even when the matching hook flag is off.
            double rebarStartHookLen = WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookLen, diameter);
            double rebarEndHookLen = WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookLen, diameter);
            // The straight tail of a bend is RebarStartBendLaLen minus the length of the sloped
            // part, which is the hypotenuse of the bend width and height. Example: LaLen 500,
            // width 30, height 40 gives sqrt(900 + 1600) = 50 and a tail of 450. When LaLen is
            // shorter than the hypotenuse, the tail length becomes negative.
            var rebarStartBenHorizontalLength = rebarExtendDataU.RebarStartBendLaLen -
                                                Math.Sqrt(Math.Pow(rebarExtendDataU.RebarStartBendWidth, 2) +
                                                          Math.Pow(rebarExtendDataU.RebarStartBendHeight, 2));
            var rebarEndBenHorizontalLength = rebarExtendDataU.RebarEndBendLaLen -
                                              Math.Sqrt(Math.Pow(rebarExtendDataU.RebarEndBendWidth, 2) +
                                                        Math.Pow(rebarExtendDataU.RebarEndBendHeight, 2));
            // The eight mid-bend points start at (0,0). They are only set when RebarMidBend is
            // true, and every later use of them also sits inside a RebarMidBend check.
            Point point4 = new Point();
            Point point5 = new Point();
            Point point6 = new Point();
            Point point7 = new Point();
            Point point8 = new Point();
            Point point9 = new Point();
            Point point10 = new Point();
            Point point11 = new Point();
            if (rebarExtendDataU.RebarMidBend)
            {
                // Points 4 to 7 trace the kink on the top edge and points 8 to 11 the same kink on
                // the bottom edge. The kink starts RebarMidBendStartLen along X from point1,
                // shifts toward smaller Y by RebarMidBendHeight over RebarMidBendWidth, runs
                // RebarMidBendMidLen, and comes back. BENDARC pulls the first two corners back by
                // 3 and pushes the last two out by 3. Example: point1 (100,200), diameter 10,
                // start 200, width 50, height 40, mid 100 gives point4 (297,195), point5
                // (347,155), point6 (453,155), point7 (503,195).
                if (rebarExtendDataU.RebarMidBendDir.Equals("上"))
                {
                    point4 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen - BENDARC,
                        point1.Y - outerIntactLen);
                    point5 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                       rebarExtendDataU.RebarMidBendWidth - BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point6 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                       rebarExtendDataU.RebarMidBendWidth + rebarExtendDataU.RebarMidBendMidLen +
                                       BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point7 = new Point(
                        point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                        rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y - outerIntactLen);
                    point8 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen - BENDARC,
                        point1.Y + outerIntactLen);
                    point9 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                       rebarExtendDataU.RebarMidBendWidth - BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point10 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                        rebarExtendDataU.RebarMidBendWidth + rebarExtendDataU.RebarMidBendMidLen +
                                        BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point11 = new Point(
                        point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                        rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y + outerIntactLen);
                }
                else if (rebarExtendDataU.RebarMidBendDir.Equals("下"))
                {
                    point4 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen, point1.Y - outerIntactLen);
                    point5 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point6 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth +
                                       rebarExtendDataU.RebarMidBendMidLen + BENDARC,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point7 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                                       rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y - outerIntactLen);
                    point8 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen, point1.Y + outerIntactLen);
                    point9 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point10 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth +
                                        rebarExtendDataU.RebarMidBendMidLen + BENDARC,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point11 = new Point(
                        point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                        rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y + outerIntactLen);
                }
            }

            // A hook takes precedence over a bend at the same end. A start hook is drawn even if
            // RebarStartBend is also set, and only bars with no hook at either end go to the bend
            // builder.
            if (rebarExtendDataU.RebarStartHook && rebarExtendDataU.RebarEndHook)
            {
                //1、起始钩头和结束钩头
                var point31 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen);
                // Points 31 to 38 go clockwise round the outline from the top-left. The ends are
                // pulled in by the radius so the round caps stay between point1 and point2, and
                // the hook lengths mark where each hook meets the straight part. Example: point1
                // (0,0), point2 (1000,0), diameter 10 and both hook lengths 60 give top points at
                // x = 5, 65, 935 and 995.
                var point32 = new Point(point1.X + outerIntactLen + rebarStartHookLen, point1.Y - outerIntactLen);
                var point33 = new Point(point2.X - outerIntactLen - rebarEndHookLen, point2.Y - outerIntactLen);
                var point34 = new Point(point2.X - outerIntactLen, point2.Y - outerIntactLen);
                var point35 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen);
                var point36 = new Point(point2.X - outerIntactLen - rebarEndHookLen, point2.Y + outerIntactLen);
                var point37 = new Point(point1.X + outerIntactLen + rebarStartHookLen, point1.Y + outerIntactLen);
                var point38 = new Point(point1.X + outerIntactLen, point1.Y + outerIntactLen);

                // The top edge is drawn first. At point32, two half-ellipse arcs go across to
                // point37 and back. They leave a narrow ellipse across the bar (X radius: bar
                // radius times ELLIPSERATE; Y radius: bar radius) that marks the hook end, and
                // they return the pen to point32 so the top edge can continue.
                pathFigure.StartPoint = point31;
                pathSegmentCollection.Add(new LineSegment(point32, true));
                pathSegmentCollection.Add(new ArcSegment(point37, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                // With a mid bend, the top edge detours through points 4 to 7 before reaching the
                // end hook. The kink is placed only by its own lengths from point1, with no regard
                // to where the hooks are.
                if (rebarExtendDataU.RebarMidBend)
                {
                    pathSegmentCollection.Add(new LineSegment(point4, true));
                    pathSegmentCollection.Add(new LineSegment(point5, true));
                    pathSegmentCollection.Add(new LineSegment(point6, true));
                    pathSegmentCollection.Add(new LineSegment(point7, true));
                }

                pathSegmentCollection.Add(new LineSegment(point33, true));
                pathSegmentCollection.Add(new ArcSegment(point36, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point33, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point34, true));
                // The end cap is a full circle drawn as two half arcs from point34 to point35 and
                // back. The unstroked line then moves the pen to point35, so the bottom edge
                // starts there without drawing a second line across the bar.
                pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point34, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point35, false));
                // The bottom edge is traced from point2 back toward point1, so the bottom kink
                // points are visited in reverse order: 11, 10, 9, 8.
                if (rebarExtendDataU.RebarMidBend)
                {
                    pathSegmentCollection.Add(new LineSegment(point11, true));
                    pathSegmentCollection.Add(new LineSegment(point10, true));
                    pathSegmentCollection.Add(new LineSegment(point9, true));
                    pathSegmentCollection.Add(new LineSegment(point8, true));
                }

                // The figure ends with a line to point38 and then a full circle from point38 to
                // point31 and back; that circle is the round cap at point1 and also joins the two
                // edges.
                pathSegmentCollection.Add(new LineSegment(point38, true));
                pathSegmentCollection.Add(new ArcSegment(point31, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point38, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
            }
            else if (rebarExtendDataU.RebarStartHook)
            {
                // Start hook with an end bend. In plan, the bend appears as a straight strip
                // beyond point2 whose length is RebarEndBendWidth plus the end tail, with a cross
                // line at point2.X + RebarEndBendWidth where the sloped part meets the tail.
                if (rebarExtendDataU.RebarEndBend)
                {
                    //2、起始钩头和结束暗弯
                    var point31 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen);
                    var point32 = new Point(point1.X + outerIntactLen + rebarStartHookLen, point2.Y - outerIntactLen);
                    var point33 = new Point(point2.X, point2.Y - outerIntactLen);
                    var point34 = new Point(point2.X, point2.Y + outerIntactLen);
                    var point35 = new Point(point1.X + outerIntactLen + rebarStartHookLen, point1.Y + outerIntactLen);
                    var point36 = new Point(point1.X + outerIntactLen, point1.Y + outerIntactLen);
                    var point37 = new Point(point2.X + rebarExtendDataU.RebarEndBendWidth, point2.Y - outerIntactLen);
                    var point38 = new Point(point2.X + rebarExtendDataU.RebarEndBendWidth + rebarEndBenHorizontalLength,
                        point2.Y - outerIntactLen);
                    var point39 = new Point(point2.X + rebarExtendDataU.RebarEndBendWidth + rebarEndBenHorizontalLength,
                        point2.Y + outerIntactLen);
                    var point40 = new Point(point2.X + rebarExtendDataU.RebarEndBendWidth, point2.Y + outerIntactLen);

                    // The figure starts at point33 and draws the strip first: along the top to
                    // point38, across the end to point39, and back along the bottom to point34. An
                    // unstroked move to point40 follows, then the cross line to point37, and a
                    // second unstroked move to point31 begins the bar itself.
                    pathFigure.StartPoint = point33;
                    pathSegmentCollection.Add(new LineSegment(point38, true));
                    pathSegmentCollection.Add(new LineSegment(point39, true));
                    pathSegmentCollection.Add(new LineSegment(point34, true));
                    pathSegmentCollection.Add(new LineSegment(point40, false));
                    pathSegmentCollection.Add(new LineSegment(point37, true));
                    pathSegmentCollection.Add(new LineSegment(point31, false));
                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point4, true));
                        pathSegmentCollection.Add(new LineSegment(point5, true));
                        pathSegmentCollection.Add(new LineSegment(point6, true));
                        pathSegmentCollection.Add(new LineSegment(point7, true));
                    }

                    // At point2 the bar ends square, with a straight line from point33 to point34
                    // instead of a round cap, so it joins the bend strip drawn earlier.
                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new LineSegment(point34, true));
                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point11, true));
                        pathSegmentCollection.Add(new LineSegment(point10, true));
                        pathSegmentCollection.Add(new LineSegment(point9, true));
                        pathSegmentCollection.Add(new LineSegment(point8, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new ArcSegment(point31, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point36, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                }
                else
                {
                    //3、单起始钩头
                    var point31 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen);
                    var point32 = new Point(point1.X + outerIntactLen + rebarStartHookLen, point2.Y - outerIntactLen);
                    var point33 = new Point(point2.X, point2.Y - outerIntactLen);
                    var point34 = new Point(point2.X, point2.Y + outerIntactLen);
                    var point35 = new Point(point1.X + outerIntactLen + rebarStartHookLen, point1.Y + outerIntactLen);
                    var point36 = new Point(point1.X + outerIntactLen, point1.Y + outerIntactLen);

                    // Start hook with a plain end. It uses the same points as the previous branch
                    // but no bend strip, so point2 gets the square end from point33 to point34 and
                    // no round cap.
                    pathFigure.StartPoint = point31;
                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point4, true));
                        pathSegmentCollection.Add(new LineSegment(point5, true));
                        pathSegmentCollection.Add(new LineSegment(point6, true));
                        pathSegmentCollection.Add(new LineSegment(point7, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new LineSegment(point34, true));
                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point11, true));
                        pathSegmentCollection.Add(new LineSegment(point10, true));
                        pathSegmentCollection.Add(new LineSegment(point9, true));
                        pathSegmentCollection.Add(new LineSegment(point8, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new ArcSegment(point31, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point36, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                }
            }
            else if (rebarExtendDataU.RebarEndHook)
            {
                // End hook with a start bend, the mirror of the start-hook-with-end-bend branch.
                // The strip runs from point1 toward smaller X for RebarStartBendWidth plus the
                // start tail, with its cross line at point1.X - RebarStartBendWidth.
                if (rebarExtendDataU.RebarStartBend)
                {
                    //4、结束钩头和起始暗弯
                    var point31 = new Point(point1.X, point1.Y - outerIntactLen);
                    var point32 = new Point(point2.X - outerIntactLen - rebarEndHookLen, point2.Y - outerIntactLen);
                    var point33 = new Point(point2.X - outerIntactLen, point2.Y - outerIntactLen);
                    var point34 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen);
                    var point35 = new Point(point2.X - outerIntactLen - rebarEndHookLen, point2.Y + outerIntactLen);
                    var point36 = new Point(point1.X, point2.Y + outerIntactLen);
                    var point37 = new Point(point1.X - rebarExtendDataU.RebarStartBendWidth, point1.Y + outerIntactLen);
                    var point38 = new Point(
                        point1.X - rebarExtendDataU.RebarStartBendWidth - rebarStartBenHorizontalLength,
                        point1.Y + outerIntactLen);
                    var point39 = new Point(
                        point1.X - rebarExtendDataU.RebarStartBendWidth - rebarStartBenHorizontalLength, point1.Y - outerIntactLen);
                    var point40 = new Point(point1.X - rebarExtendDataU.RebarStartBendWidth, point1.Y - outerIntactLen);

                    // The figure begins on the top edge at point1 itself, since this end has no
                    // round cap; the top mid-bend detour, if any, follows straight away.
                    pathFigure.StartPoint = point31;

                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point4, true));
                        pathSegmentCollection.Add(new LineSegment(point5, true));
                        pathSegmentCollection.Add(new LineSegment(point6, true));
                        pathSegmentCollection.Add(new LineSegment(point7, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new ArcSegment(point34, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point33, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point34, false));
                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point11, true));
                        pathSegmentCollection.Add(new LineSegment(point10, true));
                        pathSegmentCollection.Add(new LineSegment(point9, true));
                        pathSegmentCollection.Add(new LineSegment(point8, true));
                    }

                    // After the bottom edge reaches point36, the path draws the strip: along the
                    // bottom to point38, across to point39, along the top back to point31, then
                    // across the square end to point36. It then runs along the bottom to point37
                    // and draws the cross line to point40.
                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new LineSegment(point38, true));
                    pathSegmentCollection.Add(new LineSegment(point39, true));
                    pathSegmentCollection.Add(new LineSegment(point31, true));
                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new LineSegment(point37, true));
                    pathSegmentCollection.Add(new LineSegment(point40, true));
                }
                else
                {
                    //5、只有结束头
                    var point31 = new Point(point1.X, point1.Y - outerIntactLen);
                    var point32 = new Point(point2.X - outerIntactLen - rebarEndHookLen, point2.Y - outerIntactLen);
                    var point33 = new Point(point2.X - outerIntactLen, point2.Y - outerIntactLen);
                    var point34 = new Point(point2.X - outerIntactLen, point1.Y + outerIntactLen);
                    var point35 = new Point(point2.X - outerIntactLen - rebarEndHookLen, point2.Y + outerIntactLen);
                    var point36 = new Point(point1.X, point2.Y + outerIntactLen);

                    // End hook only. The start is a square end at point1.X, drawn last when the
                    // path returns from the bottom edge at point36 to point31.
                    pathFigure.StartPoint = point31;

                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point4, true));
                        pathSegmentCollection.Add(new LineSegment(point5, true));
                        pathSegmentCollection.Add(new LineSegment(point6, true));
                        pathSegmentCollection.Add(new LineSegment(point7, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen * ELLIPSERATE, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new ArcSegment(point34, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point33, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    if (rebarExtendDataU.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point11, true));
                        pathSegmentCollection.Add(new LineSegment(point10, true));
                        pathSegmentCollection.Add(new LineSegment(point9, true));
                        pathSegmentCollection.Add(new LineSegment(point8, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point34, false));
                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new LineSegment(point31, true));
                }
            }
            else
            {
                //6、两端暗弯
                return CreateTopViewRebarBendUPath(point1, point2, diameter, dir, rebarExtendDataU);
            }

            // Only the hook branches reach this point. Bars without hooks have already returned
            // the Path built by the bend builder, which uses the same red stroke and width.
            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            // No fill is set here. CreateSingleRebar adds a transparent one afterwards, while the
            // spacing layouts leave the Path unfilled.
            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;

            return path;
        }

        /// <summary>
        /// 钢筋的俯视图绘制
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        public Path CreateTopViewRebarVPath(Point point1, Point point2, double diameter,
            RebarExtendData rebarExtendDataV, Direction dir)
        {
            // Same structure as the U builder, turned a quarter turn. The edges lie at point1.X -
            // radius (left) and point1.X + radius (right). The start hook and the mid bend are
            // measured from point1 toward smaller Y, and the end hook from point2 toward larger Y.
            if (rebarExtendDataV == null)
            {
                rebarExtendDataV = new RebarExtendData();
            }

            //外径大小
            double outerIntactLen = diameter / 2;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            // Hook lengths and the two bend tail lengths are worked out exactly as in the U
            // builder, whether or not the matching flags are set.
            double rebarStartHookLen = WpfPublicHelper.ParseLengthContainsD(rebarExtendDataV.RebarStartHookLen, diameter);
            double rebarEndHookLen = WpfPublicHelper.ParseLengthContainsD(rebarExtendDataV.RebarEndHookLen, diameter);
            var rebarStartBenHorizontalLength = rebarExtendDataV.RebarStartBendLaLen -
                                                Math.Sqrt(Math.Pow(rebarExtendDataV.RebarStartBendWidth, 2) +
                                                          Math.Pow(rebarExtendDataV.RebarStartBendHeight, 2));
            var rebarEndBenHorizontalLength = rebarExtendDataV.RebarEndBendLaLen -
                                              Math.Sqrt(Math.Pow(rebarExtendDataV.RebarEndBendWidth, 2) +
                                                        Math.Pow(rebarExtendDataV.RebarEndBendHeight, 2));
            Point point4 = new Point();
            Point point5 = new Point();
            Point point6 = new Point();
            Point point7 = new Point();
            Point point8 = new Point();
            Point point9 = new Point();
            Point point10 = new Point();
            Point point11 = new Point();
            // Left and right kinks shift the left-edge points 4 to 7 and the right-edge points 8
            // to 11 in X by RebarMidBendHeight: toward smaller X for a left kink and larger X for
            // a right one. Along the bar the points step toward smaller Y, with BENDARC applied to
            // all four corners in both directions. Example, left kink: point1 (100,1000), diameter
            // 10, start 200, width 50, height 40, mid 100 gives point4 (95,803), point5 (55,753),
            // point6 (55,647), point7 (95,597).
            if (rebarExtendDataV.RebarMidBend)
            {
                if (rebarExtendDataV.RebarMidBendDir.Equals("左"))
                {
                    point4 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point5 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point6 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point7 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point8 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point9 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point10 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point11 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                }
                else if (rebarExtendDataV.RebarMidBendDir.Equals("右"))
                {
                    point4 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point5 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point6 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point7 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point8 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point9 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point10 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point11 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                }
            }

            // Both hooks. Points 31 to 38 run down the left edge from point1 to point2 and back up
            // the right edge. The hook ellipses lie across the bar with their narrowed radius in
            // Y. Example: point1 (0,1000), point2 (0,0), diameter 10, hook lengths 60 give
            // left-edge points at (-5,995), (-5,935), (-5,65) and (-5,5).
            if (rebarExtendDataV.RebarStartHook && rebarExtendDataV.RebarEndHook)
            {
                //1、竖直
                var point31 = new Point(point1.X - outerIntactLen, point1.Y - outerIntactLen);
                var point32 = new Point(point1.X - outerIntactLen, point1.Y - outerIntactLen - rebarStartHookLen);
                var point33 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen + rebarEndHookLen);
                var point34 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen);
                var point35 = new Point(point2.X + outerIntactLen, point2.Y + outerIntactLen);
                var point36 = new Point(point2.X + outerIntactLen, point2.Y + outerIntactLen + rebarEndHookLen);
                var point37 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen - rebarStartHookLen);
                var point38 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen);

                pathFigure.StartPoint = point31;

                pathSegmentCollection.Add(new LineSegment(point32, true));
                pathSegmentCollection.Add(new ArcSegment(point37, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                    SweepDirection.Clockwise, true));
                if (rebarExtendDataV.RebarMidBend)
                {
                    pathSegmentCollection.Add(new LineSegment(point4, true));
                    pathSegmentCollection.Add(new LineSegment(point5, true));
                    pathSegmentCollection.Add(new LineSegment(point6, true));
                    pathSegmentCollection.Add(new LineSegment(point7, true));
                }

                pathSegmentCollection.Add(new LineSegment(point33, true));
                pathSegmentCollection.Add(new ArcSegment(point36, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point33, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point34, true));
                pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point34, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                // The unstroked move to point35 starts the right edge after the end cap. The right
                // edge then runs back toward point1, visiting the kink points in reverse order, 11
                // to 8.
                pathSegmentCollection.Add(new LineSegment(point35, false));
                if (rebarExtendDataV.RebarMidBend)
                {
                    pathSegmentCollection.Add(new LineSegment(point11, true));
                    pathSegmentCollection.Add(new LineSegment(point10, true));
                    pathSegmentCollection.Add(new LineSegment(point9, true));
                    pathSegmentCollection.Add(new LineSegment(point8, true));
                }

                pathSegmentCollection.Add(new LineSegment(point38, true));
                pathSegmentCollection.Add(new ArcSegment(point31, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new ArcSegment(point38, new Size(outerIntactLen, outerIntactLen), 0, true,
                    SweepDirection.Clockwise, true));
            }
            else if (rebarExtendDataV.RebarStartHook)
            {
                // The repeated StartHook test is always true inside this branch, so the choice
                // depends on RebarEndBend alone.
                if (rebarExtendDataV.RebarStartHook && rebarExtendDataV.RebarEndBend)
                {
                    //2、起始钩头和结构弯头
                    var point31 = new Point(point1.X - outerIntactLen, point1.Y - outerIntactLen);
                    var point32 = new Point(point1.X - outerIntactLen, point1.Y - outerIntactLen - rebarStartHookLen);
                    var point33 = new Point(point2.X - outerIntactLen, point2.Y);
                    var point34 = new Point(point2.X + outerIntactLen, point2.Y);
                    var point35 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen - rebarStartHookLen);
                    var point36 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen);
                    // The end bend strip runs from point2 toward smaller Y for RebarEndBendWidth
                    // plus the end tail, one diameter wide, with its cross line at point2.Y -
                    // RebarEndBendWidth.
                    var point37 = new Point(point2.X - outerIntactLen, point2.Y - rebarExtendDataV.RebarEndBendWidth);
                    var point38 = new Point(point2.X - outerIntactLen,
                        point2.Y - rebarExtendDataV.RebarEndBendWidth - rebarEndBenHorizontalLength);
                    var point39 = new Point(point2.X + outerIntactLen,
                        point2.Y - rebarExtendDataV.RebarEndBendWidth - rebarEndBenHorizontalLength);
                    var point40 = new Point(point2.X + outerIntactLen, point2.Y - rebarExtendDataV.RebarEndBendWidth);

                    // Drawing order matches the U branch: the strip first, starting at point33,
                    // then an unstroked move to point31 for the bar. The bar is squared off at
                    // point2 by the line from point33 to point34.
                    pathFigure.StartPoint = point33;
                    pathSegmentCollection.Add(new LineSegment(point38, true));
                    pathSegmentCollection.Add(new LineSegment(point39, true));
                    pathSegmentCollection.Add(new LineSegment(point34, true));
                    pathSegmentCollection.Add(new LineSegment(point40, false));
                    pathSegmentCollection.Add(new LineSegment(point37, true));
                    pathSegmentCollection.Add(new LineSegment(point31, false));
                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));

                    if (rebarExtendDataV.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point4, true));
                        pathSegmentCollection.Add(new LineSegment(point5, true));
                        pathSegmentCollection.Add(new LineSegment(point6, true));
                        pathSegmentCollection.Add(new LineSegment(point7, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new LineSegment(point34, true));
                    if (rebarExtendDataV.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point11, true));
                        pathSegmentCollection.Add(new LineSegment(point10, true));
                        pathSegmentCollection.Add(new LineSegment(point9, true));
                        pathSegmentCollection.Add(new LineSegment(point8, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new ArcSegment(point31, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point36, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                }
                else
                {
                    //3、只有起始头
                    var point31 = new Point(point1.X - outerIntactLen, point1.Y - outerIntactLen);
                    var point32 = new Point(point1.X - outerIntactLen, point1.Y - outerIntactLen - rebarStartHookLen);
                    var point33 = new Point(point2.X - outerIntactLen, point2.Y);
                    var point34 = new Point(point2.X + outerIntactLen, point2.Y);
                    var point35 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen - rebarStartHookLen);
                    var point36 = new Point(point1.X + outerIntactLen, point1.Y - outerIntactLen);

                    // Start hook only. Unlike the U counterpart, this branch adds no mid-bend
                    // points even when RebarMidBend is set; point2 gets a square end from point33
                    // to point34.
                    pathFigure.StartPoint = point31;
                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new LineSegment(point34, true));
                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new ArcSegment(point31, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point36, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                }
            }
            else if (rebarExtendDataV.RebarEndHook)
            {
                // Start bend with an end hook. The start strip runs from point1 toward larger Y,
                // away from point2, with its cross line at point1.Y + RebarStartBendWidth, and the
                // bar starts square at point1.Y. The EndHook part of this test is always true
                // inside this branch.
                if (rebarExtendDataV.RebarStartBend && rebarExtendDataV.RebarEndHook)
                {
                    //4、起始暗弯和结束钩头
                    var point31 = new Point(point1.X - outerIntactLen, point1.Y);
                    var point32 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen + rebarEndHookLen);
                    var point33 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen);
                    var point34 = new Point(point2.X + outerIntactLen, point2.Y + outerIntactLen);
                    var point35 = new Point(point2.X + outerIntactLen, point2.Y + outerIntactLen + rebarEndHookLen);
                    var point36 = new Point(point1.X + outerIntactLen, point1.Y);
                    var point37 = new Point(point1.X - outerIntactLen, point1.Y + rebarExtendDataV.RebarStartBendWidth);
                    var point38 = new Point(point1.X - outerIntactLen,
                        point1.Y + rebarExtendDataV.RebarStartBendWidth + rebarStartBenHorizontalLength);
                    var point39 = new Point(point1.X + outerIntactLen,
                        point1.Y + rebarExtendDataV.RebarStartBendWidth + rebarStartBenHorizontalLength);
                    var point40 = new Point(point1.X + outerIntactLen, point1.Y + rebarExtendDataV.RebarStartBendWidth);

                    // The strip is drawn first: along the left edge to point38, across to point39,
                    // and back along the right edge to point36. Then come the cross line from
                    // point37 to point40 and an unstroked move back to point31 to start the bar.
                    pathFigure.StartPoint = point31;

                    pathSegmentCollection.Add(new LineSegment(point38, true));
                    pathSegmentCollection.Add(new LineSegment(point39, true));
                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new LineSegment(point37, false));
                    pathSegmentCollection.Add(new LineSegment(point40, true));
                    pathSegmentCollection.Add(new LineSegment(point31, false));
                    if (rebarExtendDataV.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point4, true));
                        pathSegmentCollection.Add(new LineSegment(point5, true));
                        pathSegmentCollection.Add(new LineSegment(point6, true));
                        pathSegmentCollection.Add(new LineSegment(point7, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new ArcSegment(point34, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point33, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point34, false));
                    if (rebarExtendDataV.RebarMidBend)
                    {
                        pathSegmentCollection.Add(new LineSegment(point11, true));
                        pathSegmentCollection.Add(new LineSegment(point10, true));
                        pathSegmentCollection.Add(new LineSegment(point9, true));
                        pathSegmentCollection.Add(new LineSegment(point8, true));
                    }

                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new LineSegment(point31, true));
                }
                else
                {
                    //5、只有结构头
                    var point31 = new Point(point1.X - outerIntactLen, point1.Y);
                    var point32 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen + rebarEndHookLen);
                    var point33 = new Point(point2.X - outerIntactLen, point2.Y + outerIntactLen);
                    var point34 = new Point(point2.X + outerIntactLen, point2.Y + outerIntactLen);
                    var point35 = new Point(point2.X + outerIntactLen, point2.Y + outerIntactLen + rebarEndHookLen);
                    var point36 = new Point(point1.X + outerIntactLen, point1.Y);

                    // End hook only. As in the start-hook-only branch, no mid-bend points are
                    // drawn, and the start is squared off by the final lines from point36 to
                    // point31.
                    pathFigure.StartPoint = point31;
                    pathSegmentCollection.Add(new LineSegment(point32, true));
                    pathSegmentCollection.Add(new ArcSegment(point35, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point32, new Size(outerIntactLen, outerIntactLen * ELLIPSERATE), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point33, true));
                    pathSegmentCollection.Add(new ArcSegment(point34, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new ArcSegment(point33, new Size(outerIntactLen, outerIntactLen), 0, true,
                        SweepDirection.Clockwise, true));
                    pathSegmentCollection.Add(new LineSegment(point34, false));
                    pathSegmentCollection.Add(new LineSegment(point36, true));
                    pathSegmentCollection.Add(new LineSegment(point31, true));
                }
            }
            else
            {
                //6、两端暗弯
                return CreateTopViewRebarBendVPath(point1, point2, diameter, dir, rebarExtendDataV);
            }

            // Bars without hooks have already returned from CreateTopViewRebarBendVPath, so these
            // lines only finish the hook branches.
            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;

            return path;
        }

        /// <summary>
        /// U方向两端为暗弯钢筋配筋路径
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="diameter"></param>
        /// <param name="dir"></param>
        /// <param name="rebarExtendDataU"></param>
        /// <returns></returns>
        private Path CreateTopViewRebarBendUPath(Point point1, Point point2, double diameter, Direction dir,
            RebarExtendData rebarExtendDataU)
        {
            //外径大小
            double outerIntactLen = diameter / 2;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            Point point4 = new Point();
            Point point5 = new Point();
            Point point6 = new Point();
            Point point7 = new Point();
            Point point8 = new Point();
            Point point9 = new Point();
            Point point10 = new Point();
            Point point11 = new Point();
            // Mid-bend points are worked out exactly as in the U builder. This method handles
            // every U bar without hooks, including completely straight ones, and checks each bend
            // flag itself.
            if (rebarExtendDataU.RebarMidBend)
            {
                if (rebarExtendDataU.RebarMidBendDir.Equals("上"))
                {
                    point4 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen - BENDARC,
                        point1.Y - outerIntactLen);
                    point5 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                       rebarExtendDataU.RebarMidBendWidth - BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point6 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                       rebarExtendDataU.RebarMidBendWidth + rebarExtendDataU.RebarMidBendMidLen +
                                       BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point7 = new Point(
                        point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                        rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y - outerIntactLen);
                    point8 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen - BENDARC,
                        point1.Y + outerIntactLen);
                    point9 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                       rebarExtendDataU.RebarMidBendWidth - BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point10 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen +
                                        rebarExtendDataU.RebarMidBendWidth + rebarExtendDataU.RebarMidBendMidLen +
                                        BENDARC,
                        point1.Y - rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point11 = new Point(
                        point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                        rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y + outerIntactLen);
                }
                else if (rebarExtendDataU.RebarMidBendDir.Equals("下"))
                {
                    point4 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen, point1.Y - outerIntactLen);
                    point5 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point6 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth +
                                       rebarExtendDataU.RebarMidBendMidLen + BENDARC,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight - outerIntactLen);
                    point7 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                                       rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y - outerIntactLen);
                    point8 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen, point1.Y + outerIntactLen);
                    point9 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point10 = new Point(point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth +
                                        rebarExtendDataU.RebarMidBendMidLen + BENDARC,
                        point1.Y + rebarExtendDataU.RebarMidBendHeight + outerIntactLen);
                    point11 = new Point(
                        point1.X + rebarExtendDataU.RebarMidBendStartLen + rebarExtendDataU.RebarMidBendWidth * 2 +
                        rebarExtendDataU.RebarMidBendMidLen + BENDARC, point1.Y + outerIntactLen);
                }
            }

            // The core of the bar is a rectangle with square ends at point1.X and point2.X and
            // edges one radius from the centre line; the corners at point2 use point2.Y.
            var point1_1 = new Point(point1.X, point1.Y - outerIntactLen);
            var point1_2 = new Point(point1.X, point1.Y + outerIntactLen);
            var point2_1 = new Point(point2.X, point2.Y + outerIntactLen);
            var point2_2 = new Point(point2.X, point2.Y - outerIntactLen);

            // Drawing order: across the start end, along the bottom edge (through kink points 8 to
            // 11 when present), across the far end, back along the top through points 7 to 4, and
            // back to the start. The pen is left at point1_1, where the start-bend strokes begin.
            pathFigure.StartPoint = point1_1;
            //1、上边
            pathSegmentCollection.Add(new LineSegment(point1_2, true));
            //2、中间

            if (rebarExtendDataU.RebarMidBend)
            {
                pathSegmentCollection.Add(new LineSegment(point8, true));
                pathSegmentCollection.Add(new LineSegment(point9, true));
                pathSegmentCollection.Add(new LineSegment(point10, true));
                pathSegmentCollection.Add(new LineSegment(point11, true));
            }

            pathSegmentCollection.Add(new LineSegment(point2_1, true));
            pathSegmentCollection.Add(new LineSegment(point2_2, true));

            if (rebarExtendDataU.RebarMidBend)
            {
                pathSegmentCollection.Add(new LineSegment(point7, true));
                pathSegmentCollection.Add(new LineSegment(point6, true));
                pathSegmentCollection.Add(new LineSegment(point5, true));
                pathSegmentCollection.Add(new LineSegment(point4, true));
            }

            pathSegmentCollection.Add(new LineSegment(point1_1, true));

            // The start bend strip reaches RebarStartBendWidth plus the tail beyond point1 toward
            // smaller X and is one diameter wide. Example: point1 (100,200), diameter 10, width
            // 30, height 40, RebarStartBendLaLen 500 gives a tail of 450 and the points point3_2
            // (70,205), point3_3 (-380,205), point3_4 (-380,195) and point3_5 (70,195).
            if (rebarExtendDataU.RebarStartBend)
            {
                //3、起始暗弯
                var rebarStartBenHorizontalLength = rebarExtendDataU.RebarStartBendLaLen -
                                                    Math.Sqrt(Math.Pow(rebarExtendDataU.RebarStartBendWidth, 2) +
                                                              Math.Pow(rebarExtendDataU.RebarStartBendHeight, 2));
                var point3_2 = new Point(point1_2.X - rebarExtendDataU.RebarStartBendWidth, point1_2.Y);
                var point3_3 = new Point(point3_2.X - rebarStartBenHorizontalLength, point3_2.Y);
                var point3_4 = new Point(point3_3.X, point3_3.Y - diameter);
                var point3_5 = new Point(point3_4.X + rebarStartBenHorizontalLength, point3_4.Y);

                // From point1_1 the top edge is extended to point3_4, crosses the end to point3_3
                // and returns along the bottom to point1_2. An unstroked move to point3_2 then
                // lets the cross line to point3_5 be drawn on its own.
                pathSegmentCollection.Add(new LineSegment(point3_4, true));
                pathSegmentCollection.Add(new LineSegment(point3_3, true));
                pathSegmentCollection.Add(new LineSegment(point1_2, true));
                pathSegmentCollection.Add(new LineSegment(point3_2, false));
                pathSegmentCollection.Add(new LineSegment(point3_5, true));
            }

            // The end bend mirrors the start bend beyond point2 toward larger X. The pen first
            // makes an unstroked move to point2_1, because it was left wherever the previous
            // strokes ended.
            if (rebarExtendDataU.RebarEndBend)
            {
                //4、结束暗弯
                var rebarEndBenHorizontalLength = rebarExtendDataU.RebarEndBendLaLen -
                                                  Math.Sqrt(Math.Pow(rebarExtendDataU.RebarEndBendWidth, 2) +
                                                            Math.Pow(rebarExtendDataU.RebarEndBendHeight, 2));
                var point4_1 = new Point(point2_1.X + rebarExtendDataU.RebarEndBendWidth, point2_1.Y);
                var point4_2 = new Point(point4_1.X + rebarEndBenHorizontalLength, point4_1.Y);
                var point4_3 = new Point(point4_2.X, point4_2.Y - diameter);
                var point4_4 = new Point(point4_3.X - rebarEndBenHorizontalLength, point4_3.Y);

                pathSegmentCollection.Add(new LineSegment(point2_1, false));
                pathSegmentCollection.Add(new LineSegment(point4_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_3, true));
                pathSegmentCollection.Add(new LineSegment(point2_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_4, false));
                pathSegmentCollection.Add(new LineSegment(point4_1, true));
            }

            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;

            return path;
        }

        /// <summary>
        /// V方向两端为暗弯钢筋配筋路径
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="diameter"></param>
        /// <param name="dir"></param>
        /// <param name="rebarExtendDataV"></param>
        /// <returns></returns>
        private Path CreateTopViewRebarBendVPath(Point point1, Point point2, double diameter, Direction dir,
            RebarExtendData rebarExtendDataV)
        {
            //外径大小
            double outerIntactLen = diameter / 2;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            Point point4 = new Point();
            Point point5 = new Point();
            Point point6 = new Point();
            Point point7 = new Point();
            Point point8 = new Point();
            Point point9 = new Point();
            Point point10 = new Point();
            Point point11 = new Point();
            if (rebarExtendDataV.RebarMidBend)
            {
                if (rebarExtendDataV.RebarMidBendDir.Equals("左"))
                {
                    point4 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point5 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point6 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point7 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point8 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point9 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point10 = new Point(point1.X - rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point11 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                }
                else if (rebarExtendDataV.RebarMidBendDir.Equals("右"))
                {
                    point4 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point5 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point6 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point7 = new Point(point1.X - outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point8 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen + BENDARC);
                    point9 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth +
                        BENDARC);
                    point10 = new Point(point1.X + rebarExtendDataV.RebarMidBendHeight + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                    point11 = new Point(point1.X + outerIntactLen,
                        point1.Y - rebarExtendDataV.RebarMidBendStartLen - rebarExtendDataV.RebarMidBendWidth * 2 -
                        rebarExtendDataV.RebarMidBendMidLen - BENDARC);
                }
            }

            // Quarter-turn form of the U bend builder. The end lines run across the bar in X at
            // point1.Y and point2.Y; the start strip runs from point1 toward larger Y and the end
            // strip from point2 toward smaller Y.
            var point1_1 = new Point(point1.X - outerIntactLen, point1.Y);
            var point1_2 = new Point(point1.X + outerIntactLen, point1.Y);
            var point2_1 = new Point(point2.X + outerIntactLen, point2.Y);
            var point2_2 = new Point(point2.X - outerIntactLen, point2.Y);

            pathFigure.StartPoint = point1_1;
            //1、上边
            pathSegmentCollection.Add(new LineSegment(point1_2, true));
            //2、中间

            if (rebarExtendDataV.RebarMidBend)
            {
                pathSegmentCollection.Add(new LineSegment(point8, true));
                pathSegmentCollection.Add(new LineSegment(point9, true));
                pathSegmentCollection.Add(new LineSegment(point10, true));
                pathSegmentCollection.Add(new LineSegment(point11, true));
            }

            pathSegmentCollection.Add(new LineSegment(point2_1, true));
            pathSegmentCollection.Add(new LineSegment(point2_2, true));

            if (rebarExtendDataV.RebarMidBend)
            {
                pathSegmentCollection.Add(new LineSegment(point7, true));
                pathSegmentCollection.Add(new LineSegment(point6, true));
                pathSegmentCollection.Add(new LineSegment(point5, true));
                pathSegmentCollection.Add(new LineSegment(point4, true));
            }

            pathSegmentCollection.Add(new LineSegment(point1_1, true));

            // This strip begins with an unstroked move to point1_2, so it starts on the right
            // edge, and its cross line runs from point3_5 to point3_2 at point1.Y +
            // RebarStartBendWidth. Example: point1 (100,1000), diameter 10, width 30, tail 450
            // gives point3_2 (105,1030), point3_3 (105,1480), point3_4 (95,1480) and point3_5
            // (95,1030).
            if (rebarExtendDataV.RebarStartBend)
            {
                //3、起始暗弯
                var rebarStartBenHorizontalLength = rebarExtendDataV.RebarStartBendLaLen -
                                                    Math.Sqrt(Math.Pow(rebarExtendDataV.RebarStartBendWidth, 2) +
                                                              Math.Pow(rebarExtendDataV.RebarStartBendHeight, 2));
                var point3_2 = new Point(point1_2.X, point1_2.Y + rebarExtendDataV.RebarStartBendWidth);
                var point3_3 = new Point(point3_2.X, point3_2.Y + rebarStartBenHorizontalLength);
                var point3_4 = new Point(point3_3.X - diameter, point3_3.Y);
                var point3_5 = new Point(point3_4.X, point3_4.Y - rebarStartBenHorizontalLength);

                pathSegmentCollection.Add(new LineSegment(point1_2, false));
                pathSegmentCollection.Add(new LineSegment(point3_3, true));
                pathSegmentCollection.Add(new LineSegment(point3_4, true));
                pathSegmentCollection.Add(new LineSegment(point1_1, true));
                pathSegmentCollection.Add(new LineSegment(point3_5, false));
                pathSegmentCollection.Add(new LineSegment(point3_2, true));
            }

            // The end strip runs from point2 toward smaller Y for RebarEndBendWidth plus the end
            // tail; point4_1 and point4_4 are the ends of its cross line.
            if (rebarExtendDataV.RebarEndBend)
            {
                //4、结束暗弯
                var rebarEndBenHorizontalLength = rebarExtendDataV.RebarEndBendLaLen -
                                                  Math.Sqrt(Math.Pow(rebarExtendDataV.RebarEndBendWidth, 2) +
                                                            Math.Pow(rebarExtendDataV.RebarEndBendHeight, 2));
                var point4_1 = new Point(point2_1.X, point2_1.Y - rebarExtendDataV.RebarEndBendWidth);
                var point4_2 = new Point(point4_1.X, point4_1.Y - rebarEndBenHorizontalLength);
                var point4_3 = new Point(point4_2.X - diameter, point4_2.Y);
                var point4_4 = new Point(point4_3.X, point4_3.Y + rebarEndBenHorizontalLength);

                pathSegmentCollection.Add(new LineSegment(point2_1, false));
                pathSegmentCollection.Add(new LineSegment(point4_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_3, true));
                pathSegmentCollection.Add(new LineSegment(point2_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_4, false));
                pathSegmentCollection.Add(new LineSegment(point4_1, true));
            }

            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;

            return path;
        }

        /// <summary>
        /// 绘制钢筋的正面配筋图
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="diameter"></param>
        /// <returns></returns>
        public Path CreateFrontViewRebarPath(Point point1, Point point2, double diameter,
            RebarExtendData rebarExtendDataU, RebarType rebarType)
        {
            // Draws a bar along X in elevation, with hooks and bends leaving the bar toward
            // smaller Y. Unlike the plan builders, rebarExtendDataU must not be null here, and
            // there is no mid-bend handling.
            double outerIntactLen = diameter / 2; //外径大小

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            // The bend tail lengths use the same formula as in the plan views and are worked out
            // on every call, though only the bend branches read them.
            var rebarStartBenHorizontalLength = rebarExtendDataU.RebarStartBendLaLen -
                                                Math.Sqrt(Math.Pow(rebarExtendDataU.RebarStartBendWidth, 2) +
                                                          Math.Pow(rebarExtendDataU.RebarStartBendHeight, 2));
            var rebarEndBenHorizontalLength = rebarExtendDataU.RebarEndBendLaLen -
                                              Math.Sqrt(Math.Pow(rebarExtendDataU.RebarEndBendWidth, 2) +
                                                        Math.Pow(rebarExtendDataU.RebarEndBendHeight, 2));

            // Branches are tested in order and the first match wins, so two hooks beat any bend
            // flags. A combination that matches none, such as a single hook with nothing set at
            // the other end, falls through to the plain rectangle at the end.
            if (rebarExtendDataU.RebarStartHook && rebarExtendDataU.RebarEndHook)
            {
                //1、起始钩头和结束钩头
                var startHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookDiameter, diameter) / 2;
                // Each parsed hook diameter is halved, so startHookDiameter and endHookDiameter
                // hold the inner bend radius R used for the arcs below.
                var startHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookLen, diameter);
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookDiameter, diameter) / 2;
                var endHookLen = WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookLen, diameter);

                var point1_1 = new Point(point1.X, point1.Y - outerIntactLen);
                var point1_2 = new Point(point2.X, point1.Y - outerIntactLen);
                // Each hook turns 135° around a centre one radius beyond the bar edge. The inner
                // end-hook arc leaves point1_2 and ends at point1_3, which lies 0.707 R toward
                // larger X and 1.707 R toward smaller Y of point1_2. That is 45° past the
                // rightmost point of a circle of radius R centred at (point2.X, top edge - R).
                // Example: R 20 puts point1_3 at point1_2 + (14.14, -34.14).
                var point1_3 = new Point(point1_2.X + endHookDiameter * ELLIPSERATE,
                    point1_2.Y - endHookDiameter * 1.707);
                // The straight hook tail runs from point1_3 at 45° toward smaller X and smaller Y
                // for the hook length. point1_5 and point1_6 lie one diameter across the tail,
                // which turns the tail into a strip as wide as the bar.
                var point1_4 = new Point(point1_3.X - endHookLen * ELLIPSERATE, point1_3.Y - endHookLen * ELLIPSERATE);
                var point1_5 = new Point(point1_4.X + diameter * ELLIPSERATE, point1_4.Y - diameter * ELLIPSERATE);
                var point1_6 = new Point(point1_3.X + diameter * ELLIPSERATE, point1_3.Y - diameter * ELLIPSERATE);
                var point1_7 = new Point(point2.X, point2.Y + outerIntactLen);
                var point1_8 = new Point(point1.X, point2.Y + outerIntactLen);
                // The start hook mirrors this about point1. Its outer point point1_9 sits (R + d)
                // × 0.707 toward smaller X and (R + d) × 1.707 toward smaller Y of the bottom
                // corner point1_8, and its tail runs toward larger X.
                var point1_9 = new Point(point1_8.X - (startHookDiameter + diameter) * ELLIPSERATE,
                    point1_8.Y - (startHookDiameter + diameter) * 1.707);
                var point1_10 = new Point(point1_9.X + startHookLen * ELLIPSERATE, point1_9.Y - startHookLen * ELLIPSERATE);
                var point1_11 = new Point(point1_10.X + diameter * ELLIPSERATE, point1_10.Y + diameter * ELLIPSERATE);
                var point1_12 = new Point(point1_9.X + diameter * ELLIPSERATE, point1_9.Y + diameter * ELLIPSERATE);
                //2、下侧钩头
                pathFigure.StartPoint = point1_1;
                // The outline is one loop: top edge, inner end-hook arc, round the tail strip, and
                // the outer end-hook arc of radius R + d down to the bottom edge. It then runs
                // back along the bottom edge, takes the outer start-hook arc, goes round the start
                // tail, and returns along the inner start arc to point1_1.
                pathSegmentCollection.Add(new LineSegment(point1_2, true));
                pathSegmentCollection.Add(new ArcSegment(point1_3, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_4, true));
                pathSegmentCollection.Add(new LineSegment(point1_5, true));
                pathSegmentCollection.Add(new LineSegment(point1_6, true));
                pathSegmentCollection.Add(new ArcSegment(point1_7,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_8, true));
                pathSegmentCollection.Add(new ArcSegment(point1_9,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_10, true));
                pathSegmentCollection.Add(new LineSegment(point1_11, true));
                pathSegmentCollection.Add(new LineSegment(point1_12, true));
                pathSegmentCollection.Add(new ArcSegment(point1_1, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
            }
            else if (rebarExtendDataU.RebarStartBend && rebarExtendDataU.RebarEndBend)
            {
                //3、起始暗弯和结构暗弯
                var point3_1 = new Point(point1.X + BENDARC, point1.Y - outerIntactLen);
                // Both bends. Each end shifts toward smaller Y by its bend height over its bend
                // width and then runs straight for its tail. point3_1 and point3_4 pull the top
                // corners in by BENDARC, so the sloped top edge starts inside the bottom one.
                var point3_2 = new Point(point1.X, point1.Y + outerIntactLen);
                var point3_3 = new Point(point2.X, point2.Y + outerIntactLen);
                var point3_4 = new Point(point2.X - BENDARC, point2.Y - outerIntactLen);
                // The tail beyond point2 uses the end bend's width and height, and the tail
                // before point1 uses the start bend's.
                var point3_5 = new Point(point3_3.X + rebarExtendDataU.RebarEndBendWidth,
                    point3_3.Y - rebarExtendDataU.RebarEndBendHeight);
                var point3_6 = new Point(point3_5.X + rebarEndBenHorizontalLength, point3_5.Y);
                var point3_7 = new Point(point3_6.X, point3_6.Y - diameter);
                var point3_8 = new Point(point3_7.X - rebarEndBenHorizontalLength - BENDARC, point3_7.Y);
                // Example: point1 (0,0), diameter 10, start width 30, height 40 and a tail of 450
                // give point3_2 (0,5), point3_9 (-30,-35), point3_10 (-480,-35), point3_11
                // (-480,-45), point3_12 (-27,-45) and point3_1 (3,-5).
                var point3_9 = new Point(point3_2.X - rebarExtendDataU.RebarStartBendWidth,
                    point3_2.Y - rebarExtendDataU.RebarStartBendHeight);
                var point3_10 = new Point(point3_9.X - rebarStartBenHorizontalLength, point3_9.Y);
                var point3_11 = new Point(point3_10.X, point3_10.Y - diameter);
                var point3_12 = new Point(point3_11.X + rebarStartBenHorizontalLength + BENDARC, point3_11.Y);

                // The loop starts at the top corner near point1 and runs out along the top of the
                // start bend to its tail end. It comes back along the bend's bottom to the bar,
                // runs along the bottom edge to point2, goes out along the end bend and back along
                // its top to point3_4, then closes. The last segment, to point3_12, retraces the
                // first edge.
                pathFigure.StartPoint = point3_1;
                pathSegmentCollection.Add(new LineSegment(point3_12, true));
                pathSegmentCollection.Add(new LineSegment(point3_11, true));
                pathSegmentCollection.Add(new LineSegment(point3_10, true));
                pathSegmentCollection.Add(new LineSegment(point3_9, true));
                pathSegmentCollection.Add(new LineSegment(point3_2, true));
                pathSegmentCollection.Add(new LineSegment(point3_3, true));
                pathSegmentCollection.Add(new LineSegment(point3_5, true));
                pathSegmentCollection.Add(new LineSegment(point3_6, true));
                pathSegmentCollection.Add(new LineSegment(point3_7, true));
                pathSegmentCollection.Add(new LineSegment(point3_8, true));
                pathSegmentCollection.Add(new LineSegment(point3_4, true));
                pathSegmentCollection.Add(new LineSegment(point3_1, true));
                pathSegmentCollection.Add(new LineSegment(point3_12, true));
            }
            else if (rebarExtendDataU.RebarStartHook && rebarExtendDataU.RebarEndBend)
            {
                //4、起始钩头和结束暗弯
                var rebarStartHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var rebarStartHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookLen, diameter); //弯钩长度
                // Start hook with an end bend. The end bend is built from point4_3 as in the
                // both-bends branch; the start hook is built from point4_4 as in the both-hooks
                // branch, with outer radius R + d and inner radius R.
                var point4_1 = new Point(point1.X, point1.Y - outerIntactLen);
                var point4_2 = new Point(point2.X - BENDARC, point2.Y - outerIntactLen);
                var point4_3 = new Point(point2.X, point2.Y + outerIntactLen);
                var point4_4 = new Point(point1.X, point1.Y + outerIntactLen);
                var point4_5 = new Point(point4_4.X - (rebarStartHookDiameter + diameter) * ELLIPSERATE,
                    point4_4.Y - (rebarStartHookDiameter + diameter) * 1.707);
                var point4_6 = new Point(point4_5.X + rebarStartHookLen * ELLIPSERATE,
                    point4_5.Y - rebarStartHookLen * ELLIPSERATE);
                var point4_7 = new Point(point4_6.X + diameter * ELLIPSERATE, point4_6.Y + diameter * ELLIPSERATE);
                var point4_8 = new Point(point4_5.X + diameter * ELLIPSERATE, point4_5.Y + diameter * ELLIPSERATE);
                var point4_9 = new Point(point4_3.X + rebarExtendDataU.RebarEndBendWidth,
                    point4_3.Y - rebarExtendDataU.RebarEndBendHeight);
                var point4_10 = new Point(point4_9.X + rebarEndBenHorizontalLength, point4_9.Y);
                var point4_11 = new Point(point4_10.X, point4_10.Y - diameter);
                var point4_12 = new Point(point4_11.X - rebarEndBenHorizontalLength - BENDARC, point4_11.Y);

                // Path order: top edge to the end bend's top corner, out along the bend's top and
                // back along its bottom to point4_3, bottom edge to point4_4, outer start arc,
                // round the tail strip, and the inner arc back to point4_1.
                pathFigure.StartPoint = point4_1;
                pathSegmentCollection.Add(new LineSegment(point4_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_12, true));
                pathSegmentCollection.Add(new LineSegment(point4_11, true));
                pathSegmentCollection.Add(new LineSegment(point4_10, true));
                pathSegmentCollection.Add(new LineSegment(point4_9, true));
                pathSegmentCollection.Add(new LineSegment(point4_3, true));
                pathSegmentCollection.Add(new LineSegment(point4_4, true));
                pathSegmentCollection.Add(new ArcSegment(point4_5,
                    new Size(rebarStartHookDiameter + diameter, rebarStartHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point4_6, true));
                pathSegmentCollection.Add(new LineSegment(point4_7, true));
                pathSegmentCollection.Add(new LineSegment(point4_8, true));
                pathSegmentCollection.Add(new ArcSegment(point4_1, new Size(rebarStartHookDiameter, rebarStartHookDiameter), 0,
                    false, SweepDirection.Counterclockwise, true));
            }
            else if (rebarExtendDataU.RebarStartBend && rebarExtendDataU.RebarEndHook)
            {
                //5、起始暗弯和结束钩头
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen = WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookLen, diameter); //弯钩长度
                // Start bend with an end hook. The end hook uses endHookDiameter / 2 for its inner
                // arc and that value plus the diameter for its outer arc. The start bend is built
                // from the bottom corner point5_8, and its top corner point5_1 is pulled in by
                // BENDARC.
                var point5_1 = new Point(point1.X + BENDARC, point1.Y - outerIntactLen);
                var point5_2 = new Point(point2.X, point2.Y - outerIntactLen);
                var point5_3 = new Point(point5_2.X + endHookDiameter * ELLIPSERATE,
                    point5_2.Y - endHookDiameter * 1.707);
                var point5_4 = new Point(point5_3.X - endHookLen * ELLIPSERATE, point5_3.Y - endHookLen * ELLIPSERATE);
                var point5_5 = new Point(point5_4.X + diameter * ELLIPSERATE, point5_4.Y - diameter * ELLIPSERATE);
                var point5_6 = new Point(point5_3.X + diameter * ELLIPSERATE, point5_3.Y - diameter * ELLIPSERATE);
                var point5_7 = new Point(point2.X, point2.Y + outerIntactLen);
                var point5_8 = new Point(point1.X, point2.Y + outerIntactLen);
                var point5_9 = new Point(point5_8.X - rebarExtendDataU.RebarStartBendWidth,
                    point5_8.Y - rebarExtendDataU.RebarStartBendHeight);
                var point5_10 = new Point(point5_9.X - rebarStartBenHorizontalLength, point5_9.Y);
                var point5_11 = new Point(point5_10.X, point5_10.Y - diameter);
                var point5_12 = new Point(point5_11.X + rebarStartBenHorizontalLength + BENDARC, point5_11.Y);

                // One loop: top edge, end hook round its tail to the bottom edge, bottom edge back
                // to point5_8, out along the bottom of the start bend, across its end, and back
                // along its top to point5_1.
                pathFigure.StartPoint = point5_1;
                pathSegmentCollection.Add(new LineSegment(point5_2, true));
                pathSegmentCollection.Add(new ArcSegment(point5_3, new Size(endHookDiameter, endHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point5_4, true));
                pathSegmentCollection.Add(new LineSegment(point5_5, true));
                pathSegmentCollection.Add(new LineSegment(point5_6, true));
                pathSegmentCollection.Add(new ArcSegment(point5_7, new Size(endHookDiameter + diameter, endHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point5_8, true));
                pathSegmentCollection.Add(new LineSegment(point5_9, true));
                pathSegmentCollection.Add(new LineSegment(point5_10, true));
                pathSegmentCollection.Add(new LineSegment(point5_11, true));
                pathSegmentCollection.Add(new LineSegment(point5_12, true));
                pathSegmentCollection.Add(new LineSegment(point5_1, true));
            }
            else if (rebarExtendDataU.RebarStartHook && rebarExtendDataU.RebarEndExtend)
            {
                //6、起始钩头和结束加长
                var startHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var startHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarStartHookLen, diameter); //弯钩长度
                // Start hook with an extended end. The end needs no extra shape: it is a square
                // line across point2 from point6_2 to point6_3, and the start hook is built as in
                // the both-hooks branch.
                var point6_1 = new Point(point1.X, point1.Y - outerIntactLen);
                var point6_2 = new Point(point2.X, point2.Y - outerIntactLen);
                var point6_3 = new Point(point2.X, point2.Y + outerIntactLen);
                var point6_4 = new Point(point1.X, point1.Y + outerIntactLen);
                var point6_5 = new Point(point6_4.X - (startHookDiameter + diameter) * ELLIPSERATE,
                    point6_4.Y - (startHookDiameter + diameter) * 1.707);
                var point6_6 = new Point(point6_5.X + startHookLen * ELLIPSERATE,
                    point6_5.Y - startHookLen * ELLIPSERATE);
                var point6_7 = new Point(point6_6.X + diameter * ELLIPSERATE, point6_6.Y + diameter * ELLIPSERATE);
                var point6_8 = new Point(point6_5.X + diameter * ELLIPSERATE, point6_5.Y + diameter * ELLIPSERATE);

                pathFigure.StartPoint = point6_1;
                pathSegmentCollection.Add(new LineSegment(point6_2, true));
                pathSegmentCollection.Add(new LineSegment(point6_3, true));
                pathSegmentCollection.Add(new LineSegment(point6_4, true));
                pathSegmentCollection.Add(new ArcSegment(point6_5,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point6_6, true));
                pathSegmentCollection.Add(new LineSegment(point6_7, true));
                pathSegmentCollection.Add(new LineSegment(point6_8, true));
                pathSegmentCollection.Add(new ArcSegment(point6_1, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
            }
            else if (rebarExtendDataU.RebarStartExtend && rebarExtendDataU.RebarEndHook)
            {
                //7、起始加长和结构钩头
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendDataU.RebarEndHookLen, diameter); //弯钩长度
                // Extended start with an end hook. The hook matches the end hook of the both-hooks
                // branch, and the start is a square end drawn by the return from point7_8 to
                // point7_1.
                var point7_1 = new Point(point1.X, point1.Y - outerIntactLen);
                var point7_2 = new Point(point2.X, point1.Y - outerIntactLen);
                var point7_3 = new Point(point7_2.X + endHookDiameter * ELLIPSERATE,
                    point7_2.Y - endHookDiameter * 1.707);
                var point7_4 = new Point(point7_3.X - endHookLen * ELLIPSERATE, point7_3.Y - endHookLen * ELLIPSERATE);
                var point7_5 = new Point(point7_4.X + diameter * ELLIPSERATE, point7_4.Y - diameter * ELLIPSERATE);
                var point7_6 = new Point(point7_3.X + diameter * ELLIPSERATE, point7_3.Y - diameter * ELLIPSERATE);
                var point7_7 = new Point(point2.X, point2.Y + outerIntactLen);
                var point7_8 = new Point(point1.X, point2.Y + outerIntactLen);

                pathFigure.StartPoint = point7_1;
                pathSegmentCollection.Add(new LineSegment(point7_2, true));
                pathSegmentCollection.Add(new ArcSegment(point7_3, new Size(endHookDiameter, endHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point7_4, true));
                pathSegmentCollection.Add(new LineSegment(point7_5, true));
                pathSegmentCollection.Add(new LineSegment(point7_6, true));
                pathSegmentCollection.Add(new ArcSegment(point7_7, new Size(endHookDiameter + diameter, endHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point7_8, true));
                pathSegmentCollection.Add(new LineSegment(point7_1, true));
            }
            else if (rebarExtendDataU.RebarStartBend && rebarExtendDataU.RebarEndExtend)
            {
                //8、起始暗弯和结构加长
                var point8_1 = new Point(point1.X + 3, point1.Y - outerIntactLen);
                // Start bend with an extended end. It uses the same construction as the start half
                // of the both-bends branch, but writes the literal 3 where that branch uses
                // BENDARC; point2 gets a square end.
                var point8_2 = new Point(point1.X, point1.Y + outerIntactLen);
                var point8_3 = new Point(point2.X, point2.Y + outerIntactLen);
                var point8_4 = new Point(point2.X, point2.Y - outerIntactLen);
                var point8_5 = new Point(point8_2.X - rebarExtendDataU.RebarStartBendWidth,
                    point8_2.Y - rebarExtendDataU.RebarStartBendHeight);
                var point8_6 = new Point(point8_5.X - rebarStartBenHorizontalLength, point8_5.Y);
                var point8_7 = new Point(point8_6.X, point8_6.Y - diameter);
                var point8_8 = new Point(point8_7.X + rebarStartBenHorizontalLength + 3, point8_7.Y);

                pathFigure.StartPoint = point8_1;
                pathSegmentCollection.Add(new LineSegment(point8_8, true));
                pathSegmentCollection.Add(new LineSegment(point8_7, true));
                pathSegmentCollection.Add(new LineSegment(point8_6, true));
                pathSegmentCollection.Add(new LineSegment(point8_5, true));
                pathSegmentCollection.Add(new LineSegment(point8_2, true));
                pathSegmentCollection.Add(new LineSegment(point8_3, true));
                pathSegmentCollection.Add(new LineSegment(point8_4, true));
                pathSegmentCollection.Add(new LineSegment(point8_1, true));
            }
            else if (rebarExtendDataU.RebarStartExtend && rebarExtendDataU.RebarEndBend)
            {
                //9、起始加长和结构暗弯
                var point9_1 = new Point(point1.X, point1.Y - outerIntactLen);
                // Extended start with an end bend. It is the end half of the both-bends branch,
                // again with the literal 3 for the top-corner offset; point1 gets a square end.
                var point9_2 = new Point(point1.X, point1.Y + outerIntactLen);
                var point9_3 = new Point(point2.X, point2.Y + outerIntactLen);
                var point9_4 = new Point(point2.X - 3, point2.Y - outerIntactLen);
                var point9_5 = new Point(point9_3.X + rebarExtendDataU.RebarEndBendWidth,
                    point9_3.Y - rebarExtendDataU.RebarEndBendHeight);
                var point9_6 = new Point(point9_5.X + rebarEndBenHorizontalLength, point9_5.Y);
                var point9_7 = new Point(point9_6.X, point9_6.Y - diameter);
                var point9_8 = new Point(point9_7.X - rebarEndBenHorizontalLength - 3, point9_7.Y);

                pathFigure.StartPoint = point9_1;
                pathSegmentCollection.Add(new LineSegment(point9_2, true));
                pathSegmentCollection.Add(new LineSegment(point9_3, true));
                pathSegmentCollection.Add(new LineSegment(point9_5, true));
                pathSegmentCollection.Add(new LineSegment(point9_6, true));
                pathSegmentCollection.Add(new LineSegment(point9_7, true));
                pathSegmentCollection.Add(new LineSegment(point9_8, true));
                pathSegmentCollection.Add(new LineSegment(point9_4, true));
                pathSegmentCollection.Add(new LineSegment(point9_1, true));
            }
            else
            {
                //10、都是直头
                var point10_1 = new Point(point1.X, point1.Y - outerIntactLen);
                // Straight bar, and the fallback for every combination not matched above: a
                // rectangle from point1 to point2, one diameter tall, traced from the top-left
                // corner.
                var point10_2 = new Point(point1.X, point1.Y + outerIntactLen);
                var point10_3 = new Point(point2.X, point2.Y + outerIntactLen);
                var point10_4 = new Point(point2.X, point2.Y - outerIntactLen);

                pathFigure.StartPoint = point10_1;
                pathSegmentCollection.Add(new LineSegment(point10_2, true));
                pathSegmentCollection.Add(new LineSegment(point10_3, true));
                pathSegmentCollection.Add(new LineSegment(point10_4, true));
                pathSegmentCollection.Add(new LineSegment(point10_1, true));
            }

            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;
            // The bar type is stored in Tag here; in the plan-view builders the callers set Tag
            // instead.
            path.Tag = rebarType;

            return path;
        }

        /// <summary>
        /// 绘制左视图配筋图
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="diameter"></param>
        /// <param name="rebarExtendInfo"></param> 
        public Path CreateLeftViewRebarPath(Point point1, Point point2, double diameter,
            List<RebarExtendData> rebarExtendInfo, RebarType rebarType)
        {
            //外径大小
            double outerIntactLen = diameter / 2;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            // Only the last entry of rebarExtendInfo is used. An empty list makes LastOrDefault
            // return null and the next line throws, so callers must pass at least one entry.
            var rebarExtendData = rebarExtendInfo.LastOrDefault();
            var rebarStartBenHorizontalLength = rebarExtendData.RebarStartBendLaLen -
                                                Math.Sqrt(Math.Pow(rebarExtendData.RebarStartBendWidth, 2) +
                                                          Math.Pow(rebarExtendData.RebarStartBendHeight, 2));
            var rebarEndBenHorizontalLength = rebarExtendData.RebarEndBendLaLen -
                                              Math.Sqrt(Math.Pow(rebarExtendData.RebarEndBendWidth, 2) +
                                                        Math.Pow(rebarExtendData.RebarEndBendHeight, 2));

            // Left view of a bar running along Y, with edges at point1.X ± radius; hooks and bends
            // leave the bar toward larger X. Branch order and the fallback rectangle follow the
            // front view.
            if (rebarExtendData.RebarStartHook && rebarExtendData.RebarEndHook)
            {
                //1、起始钩头和结束钩头
                var startHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var startHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter); //弯钩长度
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter); //弯钩长度
                var point1_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point1_2 = new Point(point2.X - outerIntactLen, point2.Y);
                // The end hook is the front-view construction turned a quarter turn: the 1.707
                // factor applies to X and 0.707 to Y. With R + d = 30, point1_3 lies (51.21,
                // -21.21) from point1_2, and the tail runs toward larger X and larger Y.
                var point1_3 = new Point(point1_2.X + (endHookDiameter + diameter) * 1.707,
                    point1_2.Y - (endHookDiameter + diameter) * ELLIPSERATE);
                var point1_4 = new Point(point1_3.X + endHookLen * ELLIPSERATE, point1_3.Y + endHookLen * ELLIPSERATE);
                var point1_5 = new Point(point1_4.X - diameter * ELLIPSERATE, point1_4.Y + diameter * ELLIPSERATE);
                var point1_6 = new Point(point1_3.X - diameter * ELLIPSERATE, point1_3.Y + diameter * ELLIPSERATE);
                var point1_7 = new Point(point2.X + outerIntactLen, point2.Y);
                var point1_8 = new Point(point1.X + outerIntactLen, point1.Y);
                // At the start, the hook is anchored on the right-edge point point1_8 with the
                // inner radius. point1_9 lies R × 1.707 toward larger X and R × 0.707 toward
                // larger Y of point1_8, and the tail runs toward larger X and smaller Y.
                var point1_9 = new Point(point1_8.X + startHookDiameter * 1.707,
                    point1_8.Y + startHookDiameter * ELLIPSERATE);
                var point1_10 = new Point(point1_9.X + startHookLen * ELLIPSERATE,
                    point1_9.Y - startHookLen * ELLIPSERATE);
                var point1_11 = new Point(point1_10.X + diameter * ELLIPSERATE, point1_10.Y + diameter * ELLIPSERATE);
                var point1_12 = new Point(point1_9.X + diameter * ELLIPSERATE, point1_9.Y + diameter * ELLIPSERATE);

                // Loop order: left edge to point2, outer end arc, round the tail strip, inner arc
                // to the right edge, right edge back toward point1, inner start arc, round the
                // start tail, and the outer arc back to point1_1.
                pathFigure.StartPoint = point1_1;
                pathSegmentCollection.Add(new LineSegment(point1_2, true));
                pathSegmentCollection.Add(new ArcSegment(point1_3,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_4, true));
                pathSegmentCollection.Add(new LineSegment(point1_5, true));
                pathSegmentCollection.Add(new LineSegment(point1_6, true));
                pathSegmentCollection.Add(new ArcSegment(point1_7, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_8, true));
                pathSegmentCollection.Add(new ArcSegment(point1_9, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_10, true));
                pathSegmentCollection.Add(new LineSegment(point1_11, true));
                pathSegmentCollection.Add(new LineSegment(point1_12, true));
                pathSegmentCollection.Add(new ArcSegment(point1_1,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
            }
            else if (rebarExtendData.RebarStartBend && rebarExtendData.RebarEndBend)
            {
                //3、起始暗弯和结构暗弯
                var point3_1 = new Point(point1.X - outerIntactLen, point1.Y);
                // Both bends. Each bend shifts toward larger X by its height over its width along
                // Y and then runs straight for its tail; the start bend goes toward larger Y from
                // point1 and the end bend toward smaller Y from point2. Example: point1 (0,0),
                // diameter 10, start width 30, height 40, tail 450 gives point3_5 (35,30),
                // point3_6 (35,480), point3_7 (45,480), point3_8 (45,27) and point3_2 (5,-3).
                var point3_2 = new Point(point1.X + outerIntactLen, point1.Y - 3);
                var point3_3 = new Point(point2.X + outerIntactLen, point2.Y + 3);
                var point3_4 = new Point(point2.X - outerIntactLen, point2.Y);
                var point3_5 = new Point(point3_1.X + rebarExtendData.RebarStartBendHeight,
                    point3_1.Y + rebarExtendData.RebarStartBendWidth);
                var point3_6 = new Point(point3_5.X, point3_5.Y + rebarStartBenHorizontalLength);
                var point3_7 = new Point(point3_6.X + diameter, point3_6.Y);
                var point3_8 = new Point(point3_7.X, point3_7.Y - rebarStartBenHorizontalLength - 3);
                var point3_9 = new Point(point3_4.X + rebarExtendData.RebarEndBendHeight,
                    point3_4.Y - rebarExtendData.RebarEndBendWidth);
                var point3_10 = new Point(point3_9.X, point3_9.Y - rebarEndBenHorizontalLength);
                var point3_11 = new Point(point3_10.X + diameter, point3_10.Y);
                var point3_12 = new Point(point3_11.X, point3_11.Y + rebarEndBenHorizontalLength + 3);

                // The loop goes out along the start bend from the left edge, back along its far
                // side to the right edge shifted by 3, then along the right edge to the end bend.
                // It goes round that bend and back along the left edge to point3_1.
                pathFigure.StartPoint = point3_1;
                pathSegmentCollection.Add(new LineSegment(point3_5, true));
                pathSegmentCollection.Add(new LineSegment(point3_6, true));
                pathSegmentCollection.Add(new LineSegment(point3_7, true));
                pathSegmentCollection.Add(new LineSegment(point3_8, true));
                pathSegmentCollection.Add(new LineSegment(point3_2, true));
                pathSegmentCollection.Add(new LineSegment(point3_3, true));
                pathSegmentCollection.Add(new LineSegment(point3_12, true));
                pathSegmentCollection.Add(new LineSegment(point3_11, true));
                pathSegmentCollection.Add(new LineSegment(point3_10, true));
                pathSegmentCollection.Add(new LineSegment(point3_9, true));
                pathSegmentCollection.Add(new LineSegment(point3_4, true));
                pathSegmentCollection.Add(new LineSegment(point3_1, true));
            }
            else if (rebarExtendData.RebarStartHook && rebarExtendData.RebarEndBend)
            {
                //4、起始钩头和结束暗弯
                var rebarStartHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var rebarStartHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter); //弯钩长度
                // Start hook with an end bend. The end bend is built from point4_2 as in the
                // both-bends branch and the start hook from the right edge as in the both-hooks
                // branch; point4_3 is the right-edge corner shifted 3 along the bar.
                var point4_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point4_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point4_3 = new Point(point2.X + outerIntactLen, point2.Y + 3);
                var point4_4 = new Point(point1.X + outerIntactLen, point1.Y);
                var point4_5 = new Point(point4_4.X + rebarStartHookDiameter * 1.707,
                    point4_4.Y + rebarStartHookDiameter * ELLIPSERATE);
                var point4_6 = new Point(point4_5.X + rebarStartHookLen * ELLIPSERATE,
                    point4_5.Y - rebarStartHookLen * ELLIPSERATE);
                var point4_7 = new Point(point4_6.X + diameter * ELLIPSERATE, point4_6.Y + diameter * ELLIPSERATE);
                var point4_8 = new Point(point4_5.X + diameter * ELLIPSERATE, point4_5.Y + diameter * ELLIPSERATE);
                var point4_9 = new Point(point4_2.X + rebarExtendData.RebarEndBendHeight,
                    point4_2.Y - rebarExtendData.RebarEndBendWidth);
                var point4_10 = new Point(point4_9.X, point4_9.Y - rebarEndBenHorizontalLength);
                var point4_11 = new Point(point4_10.X + diameter, point4_10.Y);
                var point4_12 = new Point(point4_11.X, point4_11.Y + rebarEndBenHorizontalLength + 3);

                pathFigure.StartPoint = point4_1;
                pathSegmentCollection.Add(new LineSegment(point4_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_9, true));
                pathSegmentCollection.Add(new LineSegment(point4_10, true));
                pathSegmentCollection.Add(new LineSegment(point4_11, true));
                pathSegmentCollection.Add(new LineSegment(point4_12, true));
                pathSegmentCollection.Add(new LineSegment(point4_3, true));
                pathSegmentCollection.Add(new LineSegment(point4_4, true));
                pathSegmentCollection.Add(new ArcSegment(point4_5, new Size(rebarStartHookDiameter, rebarStartHookDiameter), 0,
                    false, SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point4_6, true));
                pathSegmentCollection.Add(new LineSegment(point4_7, true));
                pathSegmentCollection.Add(new LineSegment(point4_8, true));
                pathSegmentCollection.Add(new ArcSegment(point4_1,
                    new Size(rebarStartHookDiameter + diameter, rebarStartHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
            }
            else if (rebarExtendData.RebarStartBend && rebarExtendData.RebarEndHook)
            {
                //5、起始暗弯和结束钩头
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter); //弯钩长度
                // Start bend with an end hook. The end hook is built as in the both-hooks branch
                // and the start bend from point5_1 as in the both-bends branch; the last segment,
                // back to point5_2, retraces the first edge of the loop.
                var point5_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point5_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point5_3 = new Point(point5_2.X + (endHookDiameter + diameter) * 1.707,
                    point5_2.Y - (endHookDiameter + diameter) * ELLIPSERATE);
                var point5_4 = new Point(point5_3.X + endHookLen * ELLIPSERATE, point5_3.Y + endHookLen * ELLIPSERATE);
                var point5_5 = new Point(point5_4.X - diameter * ELLIPSERATE, point5_4.Y + diameter * ELLIPSERATE);
                var point5_6 = new Point(point5_3.X - diameter * ELLIPSERATE, point5_3.Y + diameter * ELLIPSERATE);
                var point5_7 = new Point(point2.X + outerIntactLen, point2.Y);
                var point5_8 = new Point(point1.X + outerIntactLen, point1.Y);
                var point5_9 = new Point(point5_1.X + rebarExtendData.RebarStartBendHeight,
                    point5_1.Y + rebarExtendData.RebarStartBendWidth);
                var point5_10 = new Point(point5_9.X, point5_9.Y + rebarStartBenHorizontalLength);
                var point5_11 = new Point(point5_10.X + diameter, point5_10.Y);
                var point5_12 = new Point(point5_11.X, point5_11.Y - rebarStartBenHorizontalLength - 3);

                pathFigure.StartPoint = point5_1;
                pathSegmentCollection.Add(new LineSegment(point5_2, true));
                pathSegmentCollection.Add(new ArcSegment(point5_3, new Size(endHookDiameter + diameter, endHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point5_4, true));
                pathSegmentCollection.Add(new LineSegment(point5_5, true));
                pathSegmentCollection.Add(new LineSegment(point5_6, true));
                pathSegmentCollection.Add(new ArcSegment(point5_7, new Size(endHookDiameter, endHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point5_8, true));
                pathSegmentCollection.Add(new LineSegment(point5_12, true));
                pathSegmentCollection.Add(new LineSegment(point5_11, true));
                pathSegmentCollection.Add(new LineSegment(point5_10, true));
                pathSegmentCollection.Add(new LineSegment(point5_9, true));
                pathSegmentCollection.Add(new LineSegment(point5_1, true));
                pathSegmentCollection.Add(new LineSegment(point5_2, true));
            }
            else if (rebarExtendData.RebarStartHook && rebarExtendData.RebarEndExtend)
            {
                //6、起始钩头和结构加长
                var startHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var startHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter); //弯钩长度
                // Start hook with an extended end. point2 is squared off by the line from point6_2
                // to point6_3, and the start hook is anchored on the right edge with the inner
                // radius.
                var point6_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point6_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point6_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point6_4 = new Point(point1.X + outerIntactLen, point1.Y);
                var point6_5 = new Point(point6_4.X + startHookDiameter * 1.707,
                    point6_4.Y + startHookDiameter * ELLIPSERATE);
                var point6_6 = new Point(point6_5.X + startHookLen * ELLIPSERATE,
                    point6_5.Y - startHookLen * ELLIPSERATE);
                var point6_7 = new Point(point6_6.X + diameter * ELLIPSERATE, point6_6.Y + diameter * ELLIPSERATE);
                var point6_8 = new Point(point6_5.X + diameter * ELLIPSERATE, point6_5.Y + diameter * ELLIPSERATE);

                pathFigure.StartPoint = point6_1;
                pathSegmentCollection.Add(new LineSegment(point6_2, true));
                pathSegmentCollection.Add(new LineSegment(point6_3, true));
                pathSegmentCollection.Add(new LineSegment(point6_4, true));
                pathSegmentCollection.Add(new ArcSegment(point6_5, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point6_6, true));
                pathSegmentCollection.Add(new LineSegment(point6_7, true));
                pathSegmentCollection.Add(new LineSegment(point6_8, true));
                pathSegmentCollection.Add(new ArcSegment(point6_1,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
            }
            else if (rebarExtendData.RebarStartExtend && rebarExtendData.RebarEndHook)
            {
                //7、起始加长和结构钩头
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter); //弯钩长度
                // Extended start with an end hook. The hook matches the both-hooks end hook, and
                // point1 is squared off by the return from point7_8 to point7_1.
                var point7_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point7_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point7_3 = new Point(point7_2.X + (endHookDiameter + diameter) * 1.707,
                    point7_2.Y - (endHookDiameter + diameter) * ELLIPSERATE);
                var point7_4 = new Point(point7_3.X + endHookLen * ELLIPSERATE, point7_3.Y + endHookLen * ELLIPSERATE);
                var point7_5 = new Point(point7_4.X - diameter * ELLIPSERATE, point7_4.Y + diameter * ELLIPSERATE);
                var point7_6 = new Point(point7_3.X - diameter * ELLIPSERATE, point7_3.Y + diameter * ELLIPSERATE);
                var point7_7 = new Point(point2.X + outerIntactLen, point2.Y);
                var point7_8 = new Point(point1.X + outerIntactLen, point1.Y);

                pathFigure.StartPoint = point7_1;
                pathSegmentCollection.Add(new LineSegment(point7_2, true));
                pathSegmentCollection.Add(new ArcSegment(point7_3, new Size(endHookDiameter + diameter, endHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point7_4, true));
                pathSegmentCollection.Add(new LineSegment(point7_5, true));
                pathSegmentCollection.Add(new LineSegment(point7_6, true));
                pathSegmentCollection.Add(new ArcSegment(point7_7, new Size(endHookDiameter, endHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point7_8, true));
                pathSegmentCollection.Add(new LineSegment(point7_1, true));
            }
            else if (rebarExtendData.RebarStartBend && rebarExtendData.RebarEndExtend)
            {
                //8、起始暗弯和结构加长
                var point8_1 = new Point(point1.X - outerIntactLen, point1.Y);
                // Start bend with an extended end. The right-edge corner at point1 is shifted 3
                // along the bar, and the final segment, to point8_5, retraces the start of the
                // bend.
                var point8_2 = new Point(point1.X + outerIntactLen, point1.Y - 3);
                var point8_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point8_4 = new Point(point2.X - outerIntactLen, point2.Y);
                var point8_5 = new Point(point8_1.X + rebarExtendData.RebarStartBendHeight,
                    point8_1.Y + rebarExtendData.RebarStartBendWidth);
                var point8_6 = new Point(point8_5.X, point8_5.Y + rebarStartBenHorizontalLength);
                var point8_7 = new Point(point8_6.X + diameter, point8_6.Y);
                var point8_8 = new Point(point8_7.X, point8_7.Y - rebarStartBenHorizontalLength - 3);
                pathFigure.StartPoint = point8_1;
                pathSegmentCollection.Add(new LineSegment(point8_5, true));
                pathSegmentCollection.Add(new LineSegment(point8_6, true));
                pathSegmentCollection.Add(new LineSegment(point8_7, true));
                pathSegmentCollection.Add(new LineSegment(point8_8, true));
                pathSegmentCollection.Add(new LineSegment(point8_2, true));
                pathSegmentCollection.Add(new LineSegment(point8_3, true));
                pathSegmentCollection.Add(new LineSegment(point8_4, true));
                pathSegmentCollection.Add(new LineSegment(point8_1, true));
                pathSegmentCollection.Add(new LineSegment(point8_5, true));
            }
            else if (rebarExtendData.RebarStartExtend && rebarExtendData.RebarEndBend)
            {
                //9、起始加长和结构暗弯
                var point9_1 = new Point(point1.X - outerIntactLen, point1.Y);
                // Extended start with an end bend. The bend is built from the left-edge corner
                // point9_4, and the right-edge corner point9_3 is shifted 3 along the bar.
                var point9_2 = new Point(point1.X + outerIntactLen, point1.Y);
                var point9_3 = new Point(point2.X + outerIntactLen, point2.Y + 3);
                var point9_4 = new Point(point2.X - outerIntactLen, point2.Y);
                var point9_5 = new Point(point9_4.X + rebarExtendData.RebarEndBendHeight,
                    point9_4.Y - rebarExtendData.RebarEndBendWidth);
                var point9_6 = new Point(point9_5.X, point9_5.Y - rebarEndBenHorizontalLength);
                var point9_7 = new Point(point9_6.X + diameter, point9_6.Y);
                var point9_8 = new Point(point9_7.X, point9_7.Y + rebarEndBenHorizontalLength + 3);

                pathFigure.StartPoint = point9_1;
                pathSegmentCollection.Add(new LineSegment(point9_2, true));
                pathSegmentCollection.Add(new LineSegment(point9_3, true));
                pathSegmentCollection.Add(new LineSegment(point9_8, true));
                pathSegmentCollection.Add(new LineSegment(point9_7, true));
                pathSegmentCollection.Add(new LineSegment(point9_6, true));
                pathSegmentCollection.Add(new LineSegment(point9_5, true));
                pathSegmentCollection.Add(new LineSegment(point9_4, true));
                pathSegmentCollection.Add(new LineSegment(point9_1, true));
            }
            else
            {
                //10、都是直头
                var point10_1 = new Point(point1.X - outerIntactLen, point1.Y);
                // Straight bar and fallback for every combination not matched above: a rectangle
                // one diameter wide between point1 and point2, traced from the left edge at
                // point1.
                var point10_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point10_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point10_4 = new Point(point1.X + outerIntactLen, point1.Y);
                pathFigure.StartPoint = point10_1;
                pathSegmentCollection.Add(new LineSegment(point10_2, true));
                pathSegmentCollection.Add(new LineSegment(point10_3, true));
                pathSegmentCollection.Add(new LineSegment(point10_4, true));
                pathSegmentCollection.Add(new LineSegment(point10_1, true));
            }

            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;
            // The type is stored in Tag, as in the front view.
            path.Tag = rebarType;

            return path;
        }

        /// <summary>
        /// 绘制右视图配筋图
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="diameter"></param>
        /// <param name="rebarExtendInfo"></param> 
        public Path CreateRightViewRebarPath(Point point1, Point point2, double diameter,
            List<RebarExtendData> rebarExtendInfo, RebarType rebarType)
        {
            //外径大小
            double outerIntactLen = diameter / 2;

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();

            // Mirror image of the left view: hooks and bends leave the bar toward smaller X, so
            // every X offset the left view adds is subtracted here. Only the last list entry is
            // read, and the branch order is the same.
            var rebarExtendData = rebarExtendInfo.LastOrDefault();
            var rebarStartBenHorizontalLength = rebarExtendData.RebarStartBendLaLen -
                                                Math.Sqrt(Math.Pow(rebarExtendData.RebarStartBendWidth, 2) +
                                                          Math.Pow(rebarExtendData.RebarStartBendHeight, 2));
            var rebarEndBenHorizontalLength = rebarExtendData.RebarEndBendLaLen -
                                              Math.Sqrt(Math.Pow(rebarExtendData.RebarEndBendWidth, 2) +
                                                        Math.Pow(rebarExtendData.RebarEndBendHeight, 2));

            if (rebarExtendData.RebarStartHook && rebarExtendData.RebarEndHook)
            {
                //1、起始钩头和结束钩头
                var startHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var startHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter); //弯钩长度
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter); //弯钩长度
                var point1_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point1_2 = new Point(point2.X - outerIntactLen, point2.Y);
                // The end hook is anchored on the left edge at point2 with the inner radius R.
                // point1_3 lies R × 1.707 toward smaller X and R × 0.707 toward smaller Y of
                // point1_2, so R = 20 gives an offset of (-34.14, -14.14); the tail runs toward
                // smaller X and larger Y.
                var point1_3 = new Point(point1_2.X - endHookDiameter * 1.707,
                    point1_2.Y - endHookDiameter * ELLIPSERATE);
                var point1_4 = new Point(point1_3.X - endHookLen * ELLIPSERATE, point1_3.Y + endHookLen * ELLIPSERATE);
                var point1_5 = new Point(point1_4.X - diameter * ELLIPSERATE, point1_4.Y - diameter * ELLIPSERATE);
                var point1_6 = new Point(point1_3.X - diameter * ELLIPSERATE, point1_3.Y - diameter * ELLIPSERATE);
                var point1_7 = new Point(point2.X + outerIntactLen, point2.Y);
                var point1_8 = new Point(point1.X + outerIntactLen, point1.Y);
                // The start hook is anchored on the right edge at point1 with the outer radius R +
                // d. It is offset toward smaller X and larger Y, and its tail runs toward smaller
                // X and smaller Y.
                var point1_9 = new Point(point1_8.X - (startHookDiameter + diameter) * 1.707,
                    point1_8.Y + (startHookDiameter + diameter) * ELLIPSERATE);
                var point1_10 = new Point(point1_9.X - startHookLen * ELLIPSERATE,
                    point1_9.Y - startHookLen * ELLIPSERATE);
                var point1_11 = new Point(point1_10.X + diameter * ELLIPSERATE, point1_10.Y - diameter * ELLIPSERATE);
                var point1_12 = new Point(point1_9.X + diameter * ELLIPSERATE, point1_9.Y - diameter * ELLIPSERATE);

                pathFigure.StartPoint = point1_1;
                pathSegmentCollection.Add(new LineSegment(point1_2, true));
                pathSegmentCollection.Add(new ArcSegment(point1_3, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_4, true));
                pathSegmentCollection.Add(new LineSegment(point1_5, true));
                pathSegmentCollection.Add(new LineSegment(point1_6, true));
                pathSegmentCollection.Add(new ArcSegment(point1_7, new Size(startHookDiameter + diameter, startHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_8, true));
                pathSegmentCollection.Add(new ArcSegment(point1_9, new Size(startHookDiameter + diameter, startHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point1_10, true));
                pathSegmentCollection.Add(new LineSegment(point1_11, true));
                pathSegmentCollection.Add(new LineSegment(point1_12, true));
                pathSegmentCollection.Add(new ArcSegment(point1_1, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
            }
            else if (rebarExtendData.RebarStartBend && rebarExtendData.RebarEndBend)
            {
                //3、起始暗弯和结构暗弯
                var point3_1 = new Point(point1.X - outerIntactLen, point1.Y - 3);
                // Both bends, toward smaller X. The left-edge corners carry the shift of 3 along
                // the bar, and the bends are measured from the right-edge corners point3_2 and
                // point3_3. Example: point1 (0,0), diameter 10, start width 30, height 40, tail
                // 450 gives point3_5 (-35,30), point3_6 (-35,480), point3_7 (-45,480) and point3_8
                // (-45,27).
                var point3_2 = new Point(point1.X + outerIntactLen, point1.Y);
                var point3_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point3_4 = new Point(point2.X - outerIntactLen, point2.Y + 3);
                var point3_5 = new Point(point3_2.X - rebarExtendData.RebarStartBendHeight,
                    point3_2.Y + rebarExtendData.RebarStartBendWidth);
                var point3_6 = new Point(point3_5.X, point3_5.Y + rebarStartBenHorizontalLength);
                var point3_7 = new Point(point3_6.X - diameter, point3_6.Y);
                var point3_8 = new Point(point3_7.X, point3_7.Y - rebarStartBenHorizontalLength - 3);
                var point3_9 = new Point(point3_3.X - rebarExtendData.RebarEndBendHeight,
                    point3_3.Y - rebarExtendData.RebarEndBendWidth);
                var point3_10 = new Point(point3_9.X, point3_9.Y - rebarEndBenHorizontalLength);
                var point3_11 = new Point(point3_10.X - diameter, point3_10.Y);
                var point3_12 = new Point(point3_11.X, point3_11.Y + rebarEndBenHorizontalLength + 3);

                // The loop starts at the shifted left corner near point1, runs round the start
                // bend strip to the right edge and on to the end bend, then returns. The final
                // segment, to point3_8, retraces the first edge.
                pathFigure.StartPoint = point3_1;
                pathSegmentCollection.Add(new LineSegment(point3_8, true));
                pathSegmentCollection.Add(new LineSegment(point3_7, true));
                pathSegmentCollection.Add(new LineSegment(point3_6, true));
                pathSegmentCollection.Add(new LineSegment(point3_5, true));
                pathSegmentCollection.Add(new LineSegment(point3_2, true));
                pathSegmentCollection.Add(new LineSegment(point3_3, true));
                pathSegmentCollection.Add(new LineSegment(point3_9, true));
                pathSegmentCollection.Add(new LineSegment(point3_10, true));
                pathSegmentCollection.Add(new LineSegment(point3_11, true));
                pathSegmentCollection.Add(new LineSegment(point3_12, true));
                pathSegmentCollection.Add(new LineSegment(point3_4, true));
                pathSegmentCollection.Add(new LineSegment(point3_1, true));
                pathSegmentCollection.Add(new LineSegment(point3_8, true));
            }
            else if (rebarExtendData.RebarStartHook && rebarExtendData.RebarEndBend)
            {
                //4、起始钩头和结构暗弯
                var rebarStartHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var rebarStartHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter); //弯钩长度
                // Start hook with an end bend. The end bend hangs off the right-edge corner
                // point4_3, point4_2 is the left corner shifted 3, and the start hook uses outer
                // radius R + d and then inner radius R.
                var point4_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point4_2 = new Point(point2.X - outerIntactLen, point2.Y + 3);
                var point4_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point4_4 = new Point(point1.X + outerIntactLen, point1.Y);
                var point4_5 = new Point(point4_4.X - (rebarStartHookDiameter + diameter) * 1.707,
                    point4_4.Y + (rebarStartHookDiameter + diameter) * ELLIPSERATE);
                var point4_6 = new Point(point4_5.X - rebarStartHookLen * ELLIPSERATE,
                    point4_5.Y - rebarStartHookLen * ELLIPSERATE);
                var point4_7 = new Point(point4_6.X + diameter * ELLIPSERATE, point4_6.Y - diameter * ELLIPSERATE);
                var point4_8 = new Point(point4_5.X + diameter * ELLIPSERATE, point4_5.Y - diameter * ELLIPSERATE);
                var point4_9 = new Point(point4_3.X - rebarExtendData.RebarEndBendHeight,
                    point4_3.Y - rebarExtendData.RebarEndBendWidth);
                var point4_10 = new Point(point4_9.X, point4_9.Y - rebarEndBenHorizontalLength);
                var point4_11 = new Point(point4_10.X - diameter, point4_10.Y);
                var point4_12 = new Point(point4_11.X, point4_11.Y + rebarEndBenHorizontalLength + 3);

                pathFigure.StartPoint = point4_1;
                pathSegmentCollection.Add(new LineSegment(point4_2, true));
                pathSegmentCollection.Add(new LineSegment(point4_12, true));
                pathSegmentCollection.Add(new LineSegment(point4_11, true));
                pathSegmentCollection.Add(new LineSegment(point4_10, true));
                pathSegmentCollection.Add(new LineSegment(point4_9, true));
                pathSegmentCollection.Add(new LineSegment(point4_3, true));
                pathSegmentCollection.Add(new LineSegment(point4_4, true));
                pathSegmentCollection.Add(new ArcSegment(point4_5,
                    new Size(rebarStartHookDiameter + diameter, rebarStartHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point4_6, true));
                pathSegmentCollection.Add(new LineSegment(point4_7, true));
                pathSegmentCollection.Add(new LineSegment(point4_8, true));
                pathSegmentCollection.Add(new ArcSegment(point4_1, new Size(rebarStartHookDiameter, rebarStartHookDiameter), 0,
                    false, SweepDirection.Counterclockwise, true));
            }
            else if (rebarExtendData.RebarStartBend && rebarExtendData.RebarEndHook)
            {
                //5、起始暗弯和结构钩头
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter); //弯钩长度

                // Start bend with an end hook. point5_1 is the left corner at point1 shifted 3,
                // the start bend is built from the right-edge point5_8, and the final segment, to
                // point5_2, retraces the first edge.
                var point5_1 = new Point(point1.X - outerIntactLen, point1.Y - 3);
                var point5_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point5_3 = new Point(point5_2.X - endHookDiameter * 1.707,
                    point5_2.Y - endHookDiameter * ELLIPSERATE);
                var point5_4 = new Point(point5_3.X - endHookLen * ELLIPSERATE, point5_3.Y + endHookLen * ELLIPSERATE);
                var point5_5 = new Point(point5_4.X - diameter * ELLIPSERATE, point5_4.Y - diameter * ELLIPSERATE);
                var point5_6 = new Point(point5_3.X - diameter * ELLIPSERATE, point5_3.Y - diameter * ELLIPSERATE);
                var point5_7 = new Point(point2.X + outerIntactLen, point2.Y);
                var point5_8 = new Point(point1.X + outerIntactLen, point1.Y);
                var point5_9 = new Point(point5_8.X - rebarExtendData.RebarStartBendHeight,
                    point5_8.Y + rebarExtendData.RebarStartBendWidth);
                var point5_10 = new Point(point5_9.X, point5_9.Y + rebarStartBenHorizontalLength);
                var point5_11 = new Point(point5_10.X - diameter, point5_10.Y);
                var point5_12 = new Point(point5_11.X, point5_11.Y - rebarStartBenHorizontalLength - 3);

                pathFigure.StartPoint = point5_1;
                pathSegmentCollection.Add(new LineSegment(point5_2, true));
                pathSegmentCollection.Add(new ArcSegment(point5_3, new Size(endHookDiameter, endHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point5_4, true));
                pathSegmentCollection.Add(new LineSegment(point5_5, true));
                pathSegmentCollection.Add(new LineSegment(point5_6, true));
                pathSegmentCollection.Add(new ArcSegment(point5_7, new Size(endHookDiameter + diameter, endHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point5_8, true));
                pathSegmentCollection.Add(new LineSegment(point5_9, true));
                pathSegmentCollection.Add(new LineSegment(point5_10, true));
                pathSegmentCollection.Add(new LineSegment(point5_11, true));
                pathSegmentCollection.Add(new LineSegment(point5_12, true));
                pathSegmentCollection.Add(new LineSegment(point5_1, true));
                pathSegmentCollection.Add(new LineSegment(point5_2, true));
            }
            else if (rebarExtendData.RebarStartHook && rebarExtendData.RebarEndExtend)
            {
                //6、起始钩头和结构加长
                var startHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter, diameter) / 2; //弯钩半径
                var startHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarStartHookLen, diameter); //弯钩长度
                // Start hook with an extended end, squared off across point2 by the line from
                // point6_2 to point6_3; the hook is built as in the both-hooks branch.
                var point6_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point6_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point6_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point6_4 = new Point(point1.X + outerIntactLen, point1.Y);
                var point6_5 = new Point(point6_4.X - (startHookDiameter + diameter) * 1.707,
                    point6_4.Y + (startHookDiameter + diameter) * ELLIPSERATE);
                var point6_6 = new Point(point6_5.X - startHookLen * ELLIPSERATE,
                    point6_5.Y - startHookLen * ELLIPSERATE);
                var point6_7 = new Point(point6_6.X + diameter * ELLIPSERATE, point6_6.Y - diameter * ELLIPSERATE);
                var point6_8 = new Point(point6_5.X + diameter * ELLIPSERATE, point6_5.Y - diameter * ELLIPSERATE);

                pathFigure.StartPoint = point6_1;
                pathSegmentCollection.Add(new LineSegment(point6_2, true));
                pathSegmentCollection.Add(new LineSegment(point6_3, true));
                pathSegmentCollection.Add(new LineSegment(point6_4, true));
                pathSegmentCollection.Add(new ArcSegment(point6_5,
                    new Size(startHookDiameter + diameter, startHookDiameter + diameter), 0, false,
                    SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point6_6, true));
                pathSegmentCollection.Add(new LineSegment(point6_7, true));
                pathSegmentCollection.Add(new LineSegment(point6_8, true));
                pathSegmentCollection.Add(new ArcSegment(point6_1, new Size(startHookDiameter, startHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
            }
            else if (rebarExtendData.RebarStartExtend && rebarExtendData.RebarEndHook)
            {
                //7、起始加长和结构钩头
                var endHookDiameter =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, diameter) / 2; //弯钩半径
                var endHookLen =
                    WpfPublicHelper.ParseLengthContainsD(rebarExtendData.RebarEndHookLen, diameter); //弯钩长度
                // Extended start with an end hook. The hook matches the both-hooks end hook, and
                // point1 is squared off by the return from point7_8 to point7_1.
                var point7_1 = new Point(point1.X - outerIntactLen, point1.Y);
                var point7_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point7_3 = new Point(point7_2.X - endHookDiameter * 1.707,
                    point7_2.Y - endHookDiameter * ELLIPSERATE);
                var point7_4 = new Point(point7_3.X - endHookLen * ELLIPSERATE, point7_3.Y + endHookLen * ELLIPSERATE);
                var point7_5 = new Point(point7_4.X - diameter * ELLIPSERATE, point7_4.Y - diameter * ELLIPSERATE);
                var point7_6 = new Point(point7_3.X - diameter * ELLIPSERATE, point7_3.Y - diameter * ELLIPSERATE);
                var point7_7 = new Point(point2.X + outerIntactLen, point2.Y);
                var point7_8 = new Point(point1.X + outerIntactLen, point1.Y);

                pathFigure.StartPoint = point7_1;
                pathSegmentCollection.Add(new LineSegment(point7_2, true));
                pathSegmentCollection.Add(new ArcSegment(point7_3, new Size(endHookDiameter, endHookDiameter), 0, false,
                    SweepDirection.Counterclockwise, true));
                pathSegmentCollection.Add(new LineSegment(point7_4, true));
                pathSegmentCollection.Add(new LineSegment(point7_5, true));
                pathSegmentCollection.Add(new LineSegment(point7_6, true));
                pathSegmentCollection.Add(new ArcSegment(point7_7, new Size(endHookDiameter + diameter, endHookDiameter + diameter),
                    0, false, SweepDirection.Clockwise, true));
                pathSegmentCollection.Add(new LineSegment(point7_8, true));
                pathSegmentCollection.Add(new LineSegment(point7_1, true));
            }
            else if (rebarExtendData.RebarStartBend && rebarExtendData.RebarEndExtend)
            {
                //8、起始暗弯和结构加长
                var point8_1 = new Point(point1.X - outerIntactLen, point1.Y - 3);
                // Start bend with an extended end. The loop starts at the shifted left corner near
                // point1, runs down the left edge to point2 first, and ends by retracing that edge
                // to point8_4.
                var point8_2 = new Point(point1.X + outerIntactLen, point1.Y);
                var point8_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point8_4 = new Point(point2.X - outerIntactLen, point2.Y);
                var point8_5 = new Point(point8_2.X - rebarExtendData.RebarStartBendHeight,
                    point8_2.Y + rebarExtendData.RebarStartBendWidth);
                var point8_6 = new Point(point8_5.X, point8_5.Y + rebarStartBenHorizontalLength);
                var point8_7 = new Point(point8_6.X - diameter, point8_6.Y);
                var point8_8 = new Point(point8_7.X, point8_7.Y - rebarStartBenHorizontalLength - 3);
                pathFigure.StartPoint = point8_1;
                pathSegmentCollection.Add(new LineSegment(point8_4, true));
                pathSegmentCollection.Add(new LineSegment(point8_3, true));
                pathSegmentCollection.Add(new LineSegment(point8_2, true));
                pathSegmentCollection.Add(new LineSegment(point8_5, true));
                pathSegmentCollection.Add(new LineSegment(point8_6, true));
                pathSegmentCollection.Add(new LineSegment(point8_7, true));
                pathSegmentCollection.Add(new LineSegment(point8_8, true));
                pathSegmentCollection.Add(new LineSegment(point8_1, true));
                pathSegmentCollection.Add(new LineSegment(point8_4, true));
            }
            else if (rebarExtendData.RebarStartExtend && rebarExtendData.RebarEndBend)
            {
                //9、起始加长和结构暗弯
                var point9_1 = new Point(point1.X - outerIntactLen, point1.Y);
                // Extended start with an end bend. The bend hangs off the right-edge corner
                // point9_3, point9_4 is the left corner shifted 3, and the last segment, to
                // point9_2, retraces the start end.
                var point9_2 = new Point(point1.X + outerIntactLen, point1.Y);
                var point9_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point9_4 = new Point(point2.X - outerIntactLen, point2.Y + 3);
                var point9_5 = new Point(point9_3.X - rebarExtendData.RebarEndBendHeight,
                    point9_3.Y - rebarExtendData.RebarEndBendWidth);
                var point9_6 = new Point(point9_5.X, point9_5.Y - rebarEndBenHorizontalLength);
                var point9_7 = new Point(point9_6.X - diameter, point9_6.Y);
                var point9_8 = new Point(point9_7.X, point9_7.Y + rebarEndBenHorizontalLength + 3);
                pathFigure.StartPoint = point9_1;
                pathSegmentCollection.Add(new LineSegment(point9_2, true));
                pathSegmentCollection.Add(new LineSegment(point9_3, true));
                pathSegmentCollection.Add(new LineSegment(point9_5, true));
                pathSegmentCollection.Add(new LineSegment(point9_6, true));
                pathSegmentCollection.Add(new LineSegment(point9_7, true));
                pathSegmentCollection.Add(new LineSegment(point9_8, true));
                pathSegmentCollection.Add(new LineSegment(point9_4, true));
                pathSegmentCollection.Add(new LineSegment(point9_1, true));
                pathSegmentCollection.Add(new LineSegment(point9_2, true));
            }
            else
            {
                //10、都是直头
                var point10_1 = new Point(point1.X - outerIntactLen, point1.Y);
                // Straight bar and fallback for every unmatched combination, drawn exactly as in
                // the left view.
                var point10_2 = new Point(point2.X - outerIntactLen, point2.Y);
                var point10_3 = new Point(point2.X + outerIntactLen, point2.Y);
                var point10_4 = new Point(point1.X + outerIntactLen, point1.Y);
                pathFigure.StartPoint = point10_1;
                pathSegmentCollection.Add(new LineSegment(point10_2, true));
                pathSegmentCollection.Add(new LineSegment(point10_3, true));
                pathSegmentCollection.Add(new LineSegment(point10_4, true));
                pathSegmentCollection.Add(new LineSegment(point10_1, true));
            }

            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;

            Path path = new Path();
            path.Stroke = Brushes.Red;
            path.StrokeThickness = REBARPATHWIDTH;
            path.Data = pathGeometry;
            // The type is stored in Tag, as in the front and left views.
            path.Tag = rebarType;

            return path;
        }

        #endregion
    }
}
