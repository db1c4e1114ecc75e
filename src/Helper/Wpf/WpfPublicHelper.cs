/*
 * Static extension helpers for a WPF drawing canvas and its forms. They build Path and Line shapes
 * from point lists and read points back, either as plain points or as vertex tables with a bulge
 * value taken relative to a base point. Other helpers search the visual tree and DataGrid rows,
 * check and parse text-box input, merge integer lists into ranges, deduplicate and sort points,
 * look up rebar anchorage, seismic and concrete grades from an Excel sheet and SQL queries,
 * deep-copy objects, and compute rebar length and weight. Several helpers build on each other:
 * GetRectChildren uses GetChildObjects, GetPathPoints, GetMinPoint and GetMaxPoint; GetCell uses
 * GetRow and GetVisualChild; GetRebarLength uses ParseLengthContainsD. The class holds no mutable
 * state, only constants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PCBIM.Helper.ExcelHelper;
using PCBIM.Helper.Sql;
using PCBIM.Model;
using Autodesk.Revit.DB;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Public;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using altelor.pcbim;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using Line = System.Windows.Shapes.Line;
using Color = System.Windows.Media.Color;

namespace PCBIM.Helper.Wpf
{
    public static class WpfPublicHelper
    {
        public const double ELLIPSERATE = 0.707;
        public const int REBARPATHWIDTH = 2;
        public const int OUTLINEPATHWIDTH = 5;

        /// <summary>
        /// Builds an open or closed polyline of straight segments: points[0] becomes the figure
        /// start and each later point adds one LineSegment, so the list must hold at least one
        /// point or the indexer throws. When isClosed is true, WPF draws the closing edge back to
        /// the start; the points themselves are not repeated.
        /// </summary>
        public static Path CreatePathByPoints(this List<Point> points, Brush brush, double strokeThickness = 1, bool isClosed = true)
        {
            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            pathFigure.StartPoint = points[0];

            var pathSegmentCollection = new PathSegmentCollection();
            for (int i = 1; i < points.Count; i++)
            {
                var arcSegment = new LineSegment();
                arcSegment.Point = points[i];
                pathSegmentCollection.Add(arcSegment);
            }
            pathFigure.Segments = pathSegmentCollection;
            pathFigure.IsClosed = isClosed;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;
            var path = new Path();
            path.Stroke = brush;
            path.StrokeThickness = strokeThickness;
            path.Data = pathGeometry;
            return path;
        }

        /// <summary>
        /// Flattens every figure of a PathGeometry into one list: each figure's start point, then
        /// the end point of each Line or Arc segment in order. Other segment types add nothing. A
        /// Path whose Data is not a PathGeometry yields an empty list, and arc curvature is lost,
        /// so only the vertices remain.
        /// </summary>
        public static List<Point> GetPathPoints(this Path path)
        {
            List<Point> points = new List<Point>();
            PathGeometry geometry = path.Data as PathGeometry;
            if (geometry == null)
                return points;
            PathFigureCollection pathFigureCollection = geometry.Figures;
            foreach (var figure in pathFigureCollection)
            {
                points.Add(figure.StartPoint);
                PathSegmentCollection pathSegmentCollection = figure.Segments;
                foreach (var segment in pathSegmentCollection)
                {
                    if (segment is LineSegment)
                    {
                        LineSegment lineSegment = segment as LineSegment;
                        points.Add(lineSegment.Point);
                    }
                    else if (segment is ArcSegment)
                    {
                        ArcSegment arcSegment = segment as ArcSegment;
                        points.Add(arcSegment.Point);
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Produces one table per vertex with keys "point", "dBulge" and "isStroked". Each point is
        /// shifted by transPt, and Y is measured upward from transPt.Y, so the WPF Y-down axis
        /// becomes Y-up. The figure start always gets bulge 0 and isStroked true. Data must be a
        /// PathGeometry, because Figures is read without a null check.
        /// </summary>
        public static List<Hashtable> GetPathPoints(this Path path, Point transPt)
        {
            List<Hashtable> points = new List<Hashtable>();
            PathGeometry geometry = path.Data as PathGeometry;
            PathFigureCollection pathFigureCollection = geometry.Figures;
            foreach (var figure in pathFigureCollection)
            {
                Hashtable hashtable = new Hashtable();
                hashtable.Add("point", new Point(figure.StartPoint.X - transPt.X, transPt.Y - figure.StartPoint.Y));
                hashtable.Add("dBulge", 0);
                hashtable.Add("isStroked", true);
                points.Add(hashtable);
                PathSegmentCollection pathSegmentCollection = figure.Segments;
                // Counts segments within the current figure so an arc can find the end point of
                // the segment before it; it restarts at 0 for each figure.
                int index = 0;
                foreach (var segment in pathSegmentCollection)
                {
                    hashtable = new Hashtable();
                    if (segment is LineSegment)
                    {
                        LineSegment lineSegment = segment as LineSegment;
                        hashtable.Add("point", new Point(lineSegment.Point.X - transPt.X, transPt.Y - lineSegment.Point.Y));
                        hashtable.Add("dBulge", 0);
                        hashtable.Add("isStroked", lineSegment.IsStroked);
                        points.Add(hashtable);
                    }
                    else if (segment is ArcSegment)
                    {
                        ArcSegment arcSegment = segment as ArcSegment;
                        hashtable.Add("point", new Point(arcSegment.Point.X - transPt.X, transPt.Y - arcSegment.Point.Y));
                        //以及圆弧的起点与终点,并计算半径方向的值
                        double chordLength = 0;
                        // The chord runs from the arc's start to its end point. The first segment
                        // starts at the figure start; a later one starts at the previous Line or
                        // Arc end. Any other previous segment type leaves the chord at 0.
                        if (index == 0)
                        {
                            Point startPt = figure.StartPoint;
                            chordLength = Math.Sqrt(Math.Pow(arcSegment.Point.X - startPt.X, 2) + Math.Pow(arcSegment.Point.Y - startPt.Y, 2));
                        }
                        else
                        {
                            LineSegment prevLineSeg = pathSegmentCollection[index - 1] as LineSegment;
                            ArcSegment prevArcSeg = pathSegmentCollection[index - 1] as ArcSegment;
                            if (prevLineSeg != null)
                            {
                                chordLength = Math.Sqrt(Math.Pow(arcSegment.Point.X - prevLineSeg.Point.X, 2) + Math.Pow(arcSegment.Point.Y - prevLineSeg.Point.Y, 2));
                            }
                            else if (prevArcSeg != null)
                            {
                                chordLength = Math.Sqrt(Math.Pow(arcSegment.Point.X - prevArcSeg.Point.X, 2) + Math.Pow(arcSegment.Point.Y - prevArcSeg.Point.Y, 2));
                            }
                        }
                        // The larger of the two arc radii is used as the circle radius.
                        double r = Math.Max(arcSegment.Size.Height, arcSegment.Size.Width);
                        // Bulge is sagitta divided by half the chord, which equals the tangent of
                        // a quarter of the arc's included angle. Example: r = 10, chord = 10, half
                        // = 5; sqrt(100 - 25) = 8.660, so the sagitta is 1.340 and the bulge is
                        // 1.340 / 5 = 0.268, the tangent of 15 degrees for a 60-degree arc.
                        double bulgeCurve = (r - Math.Sqrt(Math.Pow(r, 2) - Math.Pow(chordLength / 2, 2))) / (chordLength / 2);
                        // NaN arises when the chord is 0 (0/0) or longer than the diameter (square
                        // root of a negative number); such arcs are written as straight segments.
                        if (double.IsNaN(bulgeCurve))
                        {
                            bulgeCurve = 0;
                        }
                        // A clockwise sweep gives a negative bulge, a counter-clockwise sweep a
                        // positive one.
                        if (arcSegment.SweepDirection == SweepDirection.Clockwise)
                        {
                            bulgeCurve = -bulgeCurve;
                        }
                        hashtable.Add("dBulge", bulgeCurve);
                        hashtable.Add("isStroked", arcSegment.IsStroked);
                        points.Add(hashtable);
                    }
                    index++;
                }
            }
            return points;
        }

        /// <summary>
        /// Returns the start of the first figure; Data must be a PathGeometry with at least one
        /// figure, otherwise a NullReferenceException or an index error results.
        /// </summary>
        public static Point GetPathStartPoint(this Path path)
        {
            PathGeometry geometry = path.Data as PathGeometry;
            PathFigureCollection pathFigureCollection = geometry.Figures;
            Point point = pathFigureCollection[0].StartPoint;
            return point;
        }

        /// <summary>
        /// The Stroke in the initializer is overwritten below; a null brush falls back to
        /// LightGray.
        /// </summary>
        public static Line CreateLine(Point p1, Point p2, double width = 1, Brush brush = null)
        {
            var line = new Line()
            {
                X1 = p1.X,
                Y1 = p1.Y,
                X2 = p2.X,
                Y2 = p2.Y,
                Stroke = brush,
                StrokeThickness = width
            };
            if (brush == null)
            {
                line.Stroke = Brushes.LightGray;
            }
            else
            {
                line.Stroke = brush;
            }
            return line;
        }

        /// <summary>
        /// Draws a circle as two 180-degree clockwise arcs, from the top point (pos.Y - radius,
        /// since WPF Y points down) to the bottom and back. Both use isLargeArc false, which is
        /// enough for an exact half circle. The transparent fill, unlike a null fill, makes the
        /// interior hit-testable, and the tag lets callers find the marker later.
        /// </summary>
        public static Path CreateDimPoint(Point pos, double diameter, string tag, double thickness, Brush brush = null)
        {
            var ellipse = new Path();
            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            var pathSegCollection = new PathSegmentCollection();
            double radius = diameter / 2;
            Point startPt = new Point(pos.X, pos.Y - radius);
            Point endPt = new Point(pos.X, pos.Y + radius);
            pathFigure.StartPoint = startPt;
            pathSegCollection.Add(new ArcSegment(endPt, new Size(radius, radius), 0, false, SweepDirection.Clockwise, true));
            pathSegCollection.Add(new ArcSegment(startPt, new Size(radius, radius), 0, false, SweepDirection.Clockwise, true));
            pathFigure.Segments = pathSegCollection;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;
            if (brush == null)
            {
                ellipse.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0f2350"));
            }
            else
            {
                ellipse.Stroke = brush;
            }
            ellipse.StrokeThickness = thickness;
            ellipse.Data = pathGeometry;
            ellipse.Fill = Brushes.Transparent;
            ellipse.Tag = tag;
            return ellipse;
        }

        /// <summary>
        /// The minimum starts at (100000, 100000), so an empty list returns that point and a result
        /// coordinate is never above 100000. X and Y are minimised independently, so the result
        /// need not be one of the input points.
        /// </summary>
        public static Point GetMinPoint(this List<Point> points)
        {
            Point point = new Point(100000, 100000);
            foreach (var pt in points)
            {
                if (point.X > pt.X)
                {
                    point.X = pt.X;
                }
            }
            foreach (var pt in points)
            {
                if (point.Y > pt.Y)
                {
                    point.Y = pt.Y;
                }
            }
            return point;
        }

        /// <summary>
        /// The maximum starts at (0, 0), so an empty list returns the origin and a result
        /// coordinate is never below 0. Like GetMinPoint, each axis is scanned separately.
        /// </summary>
        public static Point GetMaxPoint(this List<Point> points)
        {
            Point point = new Point(0, 0);
            foreach (var pt in points)
            {
                if (point.X < pt.X)
                {
                    point.X = pt.X;
                }
            }
            foreach (var pt in points)
            {
                if (point.Y < pt.Y)
                {
                    point.Y = pt.Y;
                }
            }
            return point;
        }

        /// <summary>
        /// Strips any "Φ" mark, then requires a non-empty string matching the regex: an optional
        /// minus sign, digits, dots and at most three digits after them. The string must also parse
        /// as a double and, unless isAllowZero is set, be non-zero. Each failure shows its own
        /// message box and returns false. Examples: "Φ12" passes as 12, "1.2345" fails the regex,
        /// and "0.0" fails as zero. inputStr must not be null, because Contains is called before
        /// the empty check.
        /// </summary>
        public static bool CheckTextBoxInputNumb(string inputStr, bool isAllowZero = false)
        {
            string normalNum = inputStr;
            if (inputStr.Contains("Φ"))
            {
                normalNum = inputStr.Replace("Φ", "");
            }
            if (string.IsNullOrEmpty(normalNum))
            {
                MessageBox.Show("输入值为空");
                return false;
            }
            Regex reg = new Regex(@"^(-?[0-9]*[.]*[0-9]{0,3})$");
            if (!reg.IsMatch(normalNum))
            {
                MessageBox.Show("输入格式错误");
                return false;
            }
            double num;
            if (!double.TryParse(normalNum, out num))
            {
                MessageBox.Show("输入格式错误");
                return false;
            }
            if (0 == num && !isAllowZero)
            {
                MessageBox.Show("输入值为0");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or empty text gives 0; any other text must parse, or double.Parse throws. The
        /// result is rounded to dec decimal places, so "3.14159" with dec 2 gives 3.14.
        /// </summary>
        public static double String2Double(this string inputStr, int dec = 0)
        {
            if (string.IsNullOrEmpty(inputStr))
            {
                return 0;
            }
            return Math.Round(double.Parse(inputStr), dec);
        }

        /// <summary>
        /// Null or empty text gives 0; non-integer text makes int.Parse throw.
        /// </summary>
        public static int Stringt2Int(this string inputStr)
        {
            if (string.IsNullOrEmpty(inputStr))
            {
                return 0;
            }
            return int.Parse(inputStr);
        }

        /// <summary>
        /// A value containing "d" is a multiple of the rebar diameter: "10d" with diameter 12 gives
        /// 120. Without "d" the text is a plain length. Empty text gives 0.
        /// </summary>
        public static double ParseLengthContainsD(string lengthStr, double diameter)
        {
            if (string.IsNullOrEmpty(lengthStr))
            {
                return 0;
            }
            if (lengthStr.Contains("d"))
            {
                return double.Parse(lengthStr.Replace("d", "")) * diameter;
            }
            else
            {
                return double.Parse(lengthStr);
            }
        }

        /// <summary>
        /// Returns the four corners of an axis-aligned rectangle centred on (centerU, centerV), in
        /// the order min-min, max-min, max-max, min-max. Example: 200 by 100 centred at the origin
        /// gives (-100,-50), (100,-50), (100,50), (-100,50).
        /// </summary>
        public static List<Point> GetOutlinePoints(double lengthU, double lengthV, double centerU, double centerV)
        {
            var points = new List<Point>();
            points.Add(new Point(centerU - lengthU / 2, centerV - lengthV / 2));
            points.Add(new Point(centerU + lengthU / 2, centerV - lengthV / 2));
            points.Add(new Point(centerU + lengthU / 2, centerV + lengthV / 2));
            points.Add(new Point(centerU - lengthU / 2, centerV + lengthV / 2));
            return points;
        }

        /// <summary>
        /// Joins the items with commas. Doubles are cast to int, which truncates toward zero (2.7
        /// becomes "2", -2.7 becomes "-2"); other types use ToString. An empty list returns null,
        /// not "".
        /// </summary>
        public static string List2String<T>(List<T> list) where T : IConvertible
        {
            string normalStr = null;
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    normalStr += ",";
                }
                if (list[i].GetType() == typeof(double))
                {
                    double doubleNum = double.Parse(list[i].ToString());
                    normalStr += ((int)doubleNum).ToString();
                }
                else
                {
                    normalStr += list[i].ToString();
                }
            }
            return normalStr;
        }

        /// <summary>
        /// Removes every "F" from each entry, so "3F" becomes 3, parses the rest as int (empty text
        /// becomes 0), then merges them with the integer overload.
        /// </summary>
        public static string List2StringMerge(List<string> list)
        {
            List<int> intlist = new List<int>();
            for (int i = 0; i < list.Count; i++)
            {
                string s = list[i];
                if (s.Contains("F"))
                {
                    s = s.Replace("F", "");
                }
                intlist.Add(Stringt2Int(s));
            }
            return List2StringMerge(intlist);
        }

        /// <summary>
        /// Compresses runs of consecutive ascending integers into "start-end" and joins the parts
        /// with commas. Input order is kept and not sorted. Example [1,2,3,5,7,8]: the run 1..3
        /// gives "1-3", 5 stands alone, and the run 7..8 reaches the last element and gives "7-8",
        /// so the result is "1-3,5,7-8". The list must not be empty: normalList would stay null and
        /// the final Remove would throw.
        /// </summary>
        public static string List2StringMerge(List<int> list)
        {
            string normalList = null;
            if (list.Count != 0)
            {
                if (list.Count == 1)
                {
                    // A single value skips the run logic; the trailing comma added here is removed
                    // at the end like all the others.
                    normalList = list[0].ToString() + ",";
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        int current = list[i];
                        if (i == list.Count - 1)
                        {
                            normalList = normalList + current.ToString() + ",";
                        }
                        else
                        {
                            var next = list[i + 1];
                            var runStart = current;
                            var runEnd = 0;
                            while (true)
                            {
                                if (current + 1 == next)
                                {
                                    // Advancing i inside the run consumes the merged elements, so
                                    // the outer loop resumes after the run's last value.
                                    i++;
                                    if (i == list.Count - 1)
                                    {
                                        runEnd = next;
                                        break;
                                    }
                                    current = next;
                                    next = list[i + 1];
                                    if (current + 1 != next)
                                    {
                                        runEnd = current;
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // A runEnd of 0 means no run was found. A run that really ends at 0 (for
                            // example -1,0) is therefore printed as its first value only.
                            if (runEnd == 0)
                            {
                                normalList = normalList + runStart.ToString() + ",";
                            }
                            else
                            {
                                normalList = normalList + runStart.ToString() + "-" + runEnd.ToString() + ",";
                            }
                        }
                    }
                }
            }
            // Every branch appends a trailing comma, which is stripped here.
            normalList = normalList.Remove(normalList.Length - 1, 1);
            return normalList;
        }

        /// <summary>
        /// Splits on commas and parses each part, so "1,2.5" gives [1, 2.5]. An empty or malformed
        /// part makes double.Parse throw.
        /// </summary>
        public static List<double> String2List(string str)
        {
            List<double> normallist = new List<double>();
            var splitStr = str.Split(',');
            foreach (var item in splitStr)
            {
                normallist.Add(double.Parse(item));
            }
            return normallist;
        }

        /// <summary>
        /// Rect's two-point constructor normalises the corners, so the order of MinPoint and
        /// MaxPoint does not affect the result.
        /// </summary>
        public static Rect GetBoxRect(WpfBox wpfBox)
        {
            return new Rect(wpfBox.MinPoint, wpfBox.MaxPoint);
        }

        /// <summary>
        /// A 90-degree angle uses an exact formula, u = ox - dy and v = oy + dx, with no
        /// trigonometric rounding; for example (2,0) around the origin becomes (0,2). Any other
        /// angle is converted from degrees to radians and rotated with the cosine/sine formula
        /// below.
        /// </summary>
        public static Point RotatesPoint(Point rtPt, Point oriPt, double angle = 90)
        {
            double u = 0, v = 0;
            if (angle == 90)
            {
                u = oriPt.X - (rtPt.Y - oriPt.Y);
                v = oriPt.Y + (rtPt.X - oriPt.X);
            }
            else
            {
                angle = 0.017453292519943295 * angle;
                u = (rtPt.X - oriPt.X) * Math.Cos(angle) + (rtPt.Y - oriPt.Y) * Math.Sin(angle) + oriPt.X;
                v = -(rtPt.X - oriPt.X) * Math.Sin(angle) + (rtPt.Y - oriPt.Y) * Math.Cos(angle) + oriPt.Y;
            }
            return new Point(u, v);
        }

        /// <summary>
        /// Applies the quarter-turn formula of the 90-degree branch above to each point and returns
        /// new points in input order.
        /// </summary>
        public static List<Point> RotatesPoint(List<Point> rtPts, Point oriPt, double angle = 90)
        {
            var points =new List<Point>();
            foreach (var rtPt in rtPts)
            {
                double u = oriPt.X - (rtPt.Y - oriPt.Y);
                double v = oriPt.Y + (rtPt.X - oriPt.X);
                points.Add(new Point(u, v));
            }
            return points;
        }

        /// <summary>
        /// Returns descendant Paths whose Tag text contains tagStr as a substring and whose point
        /// bounding box lies wholly inside rect. Paths without a tag, or with fewer than two points
        /// from GetPathPoints, are skipped. The box comes from GetMinPoint and GetMaxPoint, so
        /// their starting values affect it.
        /// </summary>
        public static List<Path> GetRectChildren(this DependencyObject dependencyObj,Rect rect,string tagStr)
        {
            List<Path> rtPaths = new List<Path>();
            List<Path> listChild = GetChildObjects<Path>(dependencyObj);
            foreach (var c in listChild)
            {
                if (c.Tag == null)
                {
                    continue;
                }
                if (c.Tag.ToString().Contains(tagStr))
                {
                    List<Point> pts = GetPathPoints(c);
                    if (pts.Count > 1)
                    {
                        Rect rectTmp = new Rect(GetMinPoint(pts), GetMaxPoint(pts));
                        if (rect.Contains(rectTmp))
                        {
                            rtPaths.Add(c);
                        }
                    }
                }
            }
            return rtPaths;
        }

        /// <summary>
        /// 获取当前封装类下所有子封装类
        /// </summary>
        public static List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            // Visits the tree depth-first, adding each matching child before its descendants; obj
            // itself is never included.
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child));
            }

            return childList;
        }

        /// <summary>
        /// Keeps the first point for each distinct X, dropping any later point whose X counts as
        /// equal to a kept X under RvPublic.DoubleEquals with argument 1. The kept points are then
        /// bubble-sorted by ascending X, and swaps happen only on a strict greater-than.
        /// </summary>
        public static List<Point> SortPointsByX(List<Point> pts)
        {
            List<double> listNum = new List<double>();
            List<Point> result = new List<Point>();
            foreach (var pt in pts)
            {
                bool isExist = false;
                foreach (var item in listNum)
                {
                    if (RvPublic.DoubleEquals(item, pt.X, 1))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    listNum.Add(pt.X);
                    result.Add(new Point(pt.X, pt.Y));
                }
            }
            for (int j = 0; j < result.Count; j++)
            {
                for (int i = 0; i < result.Count - j - 1; i++)
                {
                    if (result[i].X > result[i + 1].X)
                    {
                        var pt = result[i];
                        result[i] = result[i + 1];
                        result[i + 1] = pt;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same dedupe-then-sort as the Point overload, applied to Revit XYZ values; Y and Z of
        /// each kept point are carried along.
        /// </summary>
        public static List<XYZ> SortPointsByX(List<XYZ> pts)
        {
            List<double> listNum = new List<double>();
            List<XYZ> result = new List<XYZ>();
            foreach (var pt in pts)
            {
                bool isExist = false;
                foreach (var item in listNum)
                {
                    if (RvPublic.DoubleEquals(item, pt.X, 1))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    listNum.Add(pt.X);
                    result.Add(new XYZ(pt.X, pt.Y, pt.Z));
                }
            }
            for (int j = 0; j < result.Count; j++)
            {
                for (int i = 0; i < result.Count - j - 1; i++)
                {
                    if (result[i].X > result[i + 1].X)
                    {
                        var pt = result[i];
                        result[i] = result[i + 1];
                        result[i + 1] = pt;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deduplicates by Y, using the same rule as SortPointsByX, then sorts ascending by Y.
        /// </summary>
        public static List<Point> SortPointsByY(List<Point> pts)
        {
            List<double> listNum = new List<double>();
            List<Point> result = new List<Point>();
            foreach (var pt in pts)
            {
                bool isExist = false;
                foreach (var item in listNum)
                {
                    if (RvPublic.DoubleEquals(item, pt.Y, 1))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    listNum.Add(pt.Y);
                    result.Add(new Point(pt.X, pt.Y));
                }
            }
            for (int j = 0; j < result.Count; j++)
            {
                for (int i = 0; i < result.Count - j - 1; i++)
                {
                    if (result[i].Y > result[i + 1].Y)
                    {
                        var pt = result[i];
                        result[i] = result[i + 1];
                        result[i + 1] = pt;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deduplicates by Y like SortPointsByY but sorts descending, since swaps happen when the
        /// earlier Y is smaller.
        /// </summary>
        public static List<Point> SortPointsByYDe(List<Point> pts)
        {
            List<double> listNum = new List<double>();
            List<Point> result = new List<Point>();
            foreach (var pt in pts)
            {
                bool isExist = false;
                foreach (var item in listNum)
                {
                    if (RvPublic.DoubleEquals(item, pt.Y, 1))
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    listNum.Add(pt.Y);
                    result.Add(new Point(pt.X, pt.Y));
                }
            }
            for (int j = 0; j < result.Count; j++)
            {
                for (int i = 0; i < result.Count - j - 1; i++)
                {
                    if (result[i].Y < result[i + 1].Y)
                    {
                        var pt = result[i];
                        result[i] = result[i + 1];
                        result[i + 1] = pt;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first ComboBox found in the row's visual tree by GetVisualChild, or null
        /// when the row container cannot be obtained.
        /// </summary>
        public static ComboBox GetCell(this DataGrid dataGrid, int rowIndex)
        {
            DataGridRow row = GetRow(dataGrid, rowIndex);
            if (row != null)
            {
                ComboBox cell = GetVisualChild<ComboBox>(row);
                return cell;
            }
            return null;
        }

        public static DataGridRow GetRow(this DataGrid dataGrid, int rowIndex)
        {
            // A virtualised DataGrid may not have generated a container for an off-screen row, so
            // ContainerFromIndex returns null. Updating the layout and scrolling the item into
            // view forces generation before the retry, which can still return null. rowIndex must
            // be a valid item index, or Items[rowIndex] throws.
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            if (row == null)
            {
                dataGrid.UpdateLayout();
                dataGrid.ScrollIntoView(dataGrid.Items[rowIndex]);
                row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }
            return row;
        }

        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            // Children are scanned from last to first, and each one is searched depth-first before
            // the next, so the first match in that order wins. Null means no descendant of type T
            // exists.
            for (int i = numVisuals - 1; i >= 0; i--)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Tests only against the axis-aligned bounding box of pts, widened by 1 on every side, not
        /// against the polygon outline itself. A point 0.5 outside the box still counts as inside.
        /// </summary>
        public static bool PointInOutline(Point pt,List<Point> pts)
        {
            WpfBox wpfBox = new WpfBox(pts);
            Point boxMinPt = GetMinPoint(pts);
            Point boxMaxPt = GetMaxPoint(pts);
            if (pt.X >= boxMinPt.X - 1 && pt.X <= boxMaxPt.X + 1 && pt.Y >= boxMinPt.Y - 1 && pt.Y <= boxMaxPt.Y + 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks up the anchorage length in a spreadsheet in the config folder. The header row at
        /// MinRowNum is scanned for the first cell containing concreteGrade, and that gives the
        /// column. The first row whose rebar-grade cell equals rebarGrade and whose seismic cell
        /// text is contained in seismicGrade gives the value. An empty seismic cell reads as "",
        /// which Contains matches for any grade. No match returns "".
        /// </summary>
        public static string GetRebarAnchorageLength(string seismicGrade, string rebarGrade, string concreteGrade, double rebarDiameter)
        {
            string anchorageLength = "";

            //读取文档,通过抗震等级,钢筋等级以及混凝土等级来获取锚固长度
            string configPath = App.Instance.ConfigPath;
            string filePath = System.IO.Path.Combine(configPath, "钢筋锚固长度计算表.xlsx");
            WpfExcel wpfExcel = new WpfExcel(filePath, WpfExcel.ExcelOpenMode.OPEN);
            wpfExcel.ReadExcel(0);
            int concreteColumnNum = 0; //混凝土所在列号
            for (int i = wpfExcel.MinRowNum; i <= wpfExcel.MaxColumnNum; i++)
            {
                if (wpfExcel.ExcelSheet.Cells[wpfExcel.MinRowNum, i].Value != null)
                {
                    string valueStr = wpfExcel.ExcelSheet.Cells[wpfExcel.MinRowNum, i].Value.ToString();
                    if (valueStr.Contains(concreteGrade))
                    {
                        concreteColumnNum = i;
                        break;
                    }
                }
            }
            //如果钢筋直径大于25,则混凝土列数右偏
            if (rebarDiameter > 25)
            {
                // The column holding values for diameters above 25 sits directly right of the
                // concrete-grade column.
                concreteColumnNum += 1;
            }
            for (int i = wpfExcel.MinRowNum; i <= wpfExcel.MaxRowNum; i++)
            {
                string rebarGradeCell = "";
                if (wpfExcel.ExcelSheet.Cells[i, wpfExcel.MinRowNum].Value != null)
                {
                    rebarGradeCell = wpfExcel.ExcelSheet.Cells[i, wpfExcel.MinRowNum].Value.ToString();
                }
                string seismicLvCell = "";
                if (wpfExcel.ExcelSheet.Cells[i, wpfExcel.MinRowNum + 1].Value != null)
                {
                    seismicLvCell = wpfExcel.ExcelSheet.Cells[i, wpfExcel.MinRowNum + 1].Value.ToString();
                }
                if (rebarGradeCell.Equals(rebarGrade) && seismicGrade.Contains(seismicLvCell))
                {
                    var excel = wpfExcel.ExcelSheet.Cells[i, concreteColumnNum].Value;
                    if (excel != null)
                        anchorageLength = excel.ToString();
                    break;
                }
            }
            return anchorageLength;
        }

        /// <summary>
        /// Only the last returned row's "seismicgrade" value is kept, because the loop overwrites
        /// it. A missing key makes the Dictionary indexer throw. An empty result shows a message
        /// and returns "".
        /// </summary>
        public static string GetSeismicGrade(frmBase frmBase,string projectCode)
        {
            string seismicGrade = "";
            List<Dictionary<string, string>> listDics = SqlHelper.SearchProjectInfo(frmBase, projectCode);
            foreach (var item in listDics)
            {
                seismicGrade = item["seismicgrade"];
            }
            if (string.IsNullOrEmpty(seismicGrade))
            {
                MessageBox.Show("获取项目抗震等级失败!");
            }
            return seismicGrade;
        }

        /// <summary>
        /// The level name loses its "F" marks ("3F" becomes "3") before the query, and the
        /// component type is mapped to a type code. The first row whose "prefabricatetype" equals
        /// that code supplies the concrete label. When none matches, a message is shown and "" is
        /// returned.
        /// </summary>
        public static string GetConcreteGrade(frmBase frmBase, string componentType,string levelName, string projectCode, string buildNum)
        {
            string concreteGrade = "";
            string typeCode = SqlHelper.GetTypeCode(frmBase, componentType);
            if (levelName.Contains("F"))
            {
                levelName = levelName.Replace("F", "");
            }
            List<Dictionary<string, string>> listDics = SqlHelper.PrefabricateInfoGet(frmBase, levelName, projectCode, buildNum);
            foreach (var item in listDics)
            {
                if (typeCode.Equals(item["prefabricatetype"]))
                {
                    concreteGrade = item["concretelabel"];
                    break;
                }
            }
            if (string.IsNullOrEmpty(concreteGrade))
            {
                MessageBox.Show("获取楼层混凝土等级失败!");
            }
            return concreteGrade;
        }

        /// <summary>
        /// 通过反射获取深拷贝
        /// </summary>
        public static T DeepCopyByReflection<T>(T obj)
        {
            //如果是字符串或值类型则直接返回
            if (obj is string || obj.GetType().IsValueType) return obj;

            //数组没有无参构造函数,按元素复制
            Array sourceArray = obj as Array;
            // Clone copies the array shell; for one-dimensional arrays each non-null element is
            // then replaced by its own deep copy. Arrays of higher rank keep the cloned shallow
            // elements.
            if (sourceArray != null)
            {
                Array arrayCopy = (Array)sourceArray.Clone();
                if (arrayCopy.Rank == 1)
                {
                    for (int i = arrayCopy.GetLowerBound(0); i <= arrayCopy.GetUpperBound(0); i++)
                    {
                        object item = arrayCopy.GetValue(i);
                        if (item != null)
                        {
                            arrayCopy.SetValue(DeepCopyByReflection(item), i);
                        }
                    }
                }
                return (T)(object)arrayCopy;
            }

            // Non-array reference types need a public parameterless constructor, or
            // Activator.CreateInstance throws. Every instance and static field then gets a
            // recursive copy. Any field whose copy throws is skipped and keeps the constructor's
            // value; a null field value throws on GetType inside the recursion, so that field is
            // simply left as constructed.
            object retval = Activator.CreateInstance(obj.GetType());
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (var field in fields)
            {
                try
                {
                    field.SetValue(retval, DeepCopyByReflection(field.GetValue(obj)));
                }
                catch { }
            }
            return (T)retval;
        }

        /// <summary>
        /// 通过二进制方式获取拷贝
        /// </summary>
        public static T DeepCopyByBinary<T>(this T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                // Serialising then deserialising through memory yields an independent object
                // graph; every type in the graph must be marked serializable for BinaryFormatter.
                BinaryFormatter bf = new BinaryFormatter();
                //SerializationBinder如果序列化对象的所在程序集版本不一致
                bf.Binder = new UBinder();
                //序列化成流
                bf.Serialize(ms, obj);
                // Serialize leaves the stream position at the end, so it is reset before reading,
                // or Deserialize would find no data.
                ms.Seek(0, SeekOrigin.Begin);
                //反序列化成对象
                retval = bf.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// Weight is diameter squared times 0.00617, rounded to three decimals: diameter 12 gives
        /// 144 × 0.00617 = 0.88848, which rounds to 0.888.
        /// </summary>
        public static double GetRebarWeight(double diameter)
        {
            var weight = Math.Round(Math.Pow(diameter, 2) * 0.00617, 3);
            return weight;
        }

        /// <summary>
        /// Totals a rebar's length: the straight distance from the first to the last location point
        /// (intermediate points do not add length), plus either a hook or a bend at each end, plus
        /// a mid-bend allowance. The total is rounded to a whole number.
        /// </summary>
        public static double GetRebarLength(this Model.JsonData.RebarGeom rebarGeom)
        {
            double rebarLen = 0;
            //计算钢筋起点和终点的直线距离
            var beginPt = rebarGeom.LocationPts.FirstOrDefault();
            var endPt = rebarGeom.LocationPts.LastOrDefault();
            rebarLen += Math.Sqrt(Math.Pow(endPt.X - beginPt.X, 2) + Math.Pow(endPt.Y - beginPt.Y, 2));
            //计算两个end的钢筋筋长
            var rebarExtendData = rebarGeom.RebarExtendData;
            if (rebarExtendData.RebarStartHook)
            {
                //计算弯钩半径部分
                double ratio1 = ParseLengthContainsD(rebarExtendData.RebarStartHookDiameter,rebarGeom.RebarDia);
                // The hook arc spans 180 minus the hook angle in degrees, and its length is
                // angle·π·diameter/360. Example: hook diameter "5d" on a 10 bar gives 50; a hook
                // angle of 45 gives 135 degrees, so 135·π·50/360 ≈ 58.9 is added.
                double angle1 = 180 - rebarExtendData.RebarStartHookAng;
                double arcLen1 = angle1 * Math.PI * ratio1 / 360;
                rebarLen += arcLen1;
                //计算平直长度
                rebarLen += ParseLengthContainsD(rebarExtendData.RebarStartHookLen, rebarGeom.RebarDia);
            }
            else if(rebarExtendData.RebarStartBend)
            {
                // A bend is counted only when there is no hook at that end, and its stored length
                // is added unchanged.
                rebarLen += rebarExtendData.RebarStartBendLaLen;
            }

            if (rebarExtendData.RebarEndHook)
            {
                //计算弯钩半径部分
                double ratio2 = ParseLengthContainsD(rebarExtendData.RebarEndHookDiameter, rebarGeom.RebarDia);
                double angle2 = 180 - rebarExtendData.RebarEndHookAng;
                double arcLen2 = angle2 * Math.PI * ratio2 / 360;
                rebarLen += arcLen2;
                //计算平直长度
                rebarLen += ParseLengthContainsD(rebarExtendData.RebarEndHookLen, rebarGeom.RebarDia);
            }
            else if (rebarExtendData.RebarEndBend)
            {
                rebarLen += rebarExtendData.RebarEndBendLaLen;
            }

            if (rebarExtendData.RebarMidBend)
            {
                //计算斜线长度
                var oblique = Math.Sqrt(Math.Pow(rebarExtendData.RebarMidBendHeight, 2) + Math.Pow(rebarExtendData.RebarMidBendWidth, 2));
                //减去平直段部分
                rebarLen += (oblique - rebarExtendData.RebarMidBendWidth) * 2;
            }
            return Math.Round(rebarLen);
        }

        public static int FormatNumZeroOrFive(double num)
        {
            // Raises a value to the next multiple of 5 using its remainder modulo 10: 123 becomes
            // 125, 127 becomes 130, 125 stays 125, and 120 (remainder 0) becomes 125. Fractions
            // follow the same rule, so 122.5 becomes 125.
            double ratio = num % 10;
            if (ratio <= 5)
            {
                return (int)(num - ratio + 5);
            }
            else
            {
                return (int)(num - ratio + 10);
            }
        }
    }
}
