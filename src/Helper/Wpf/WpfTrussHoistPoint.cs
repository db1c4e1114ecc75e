/*
 * Builds the WPF shapes for one reserved hoist point centered on insertPt: a circle of radius 40,
 * an X across it and, depending on trussDir, two reinforcement bars of the given length and
 * diameter set 50 units either side of the center. The circle and the X are built here as Path
 * objects. Each bar comes from WpfRebar.CreateSingleRebar, which also receives rebarPathGeoms and
 * rebarGrade. All shapes are returned in one list: circle first, then the X, then any bars.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using PCBIM.Model.JsonData;

namespace PCBIM.Helper.Wpf
{
    /// <summary>
    /// 吊点
    /// </summary>
    public class WpfTrussHoistPoint
    {
        public const int HOISTPOINT_PATH_WIDTH = 2;
        /// <summary>
        /// Scale applied to the radius for the X's ends. 40 × 0.707 ≈ 28.28 on each axis puts each
        /// end about 40 from the center, so it lies on the circle at a 45° diagonal.
        /// </summary>
        public const double OFFSET = 0.707;
        /// <summary>
        /// 创建预留吊点
        /// </summary>
        public List<Path> CreatePath(Dictionary<Path, RebarGeom> rebarPathGeoms,string rebarGrade, string trussDir, double diameter, double length, Point insertPt)
        {
            List<Path> paths = new List<Path>();
            Path path = new Path();
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            // Circle radius, also the reach of the X. It stays fixed whatever the diameter or
            // length passed in.
            double radio = 40;
            Point currPt = insertPt;
            pathFigure.StartPoint = currPt;
            // The figure starts at the center, so this unstroked line moves the pen to the
            // circle's left edge without drawing a radius.
            currPt = new Point(currPt.X - radio, currPt.Y);
            LineSegment lineSegment = new LineSegment(currPt, false);
            pathSegmentCollection.Add(lineSegment);
            currPt = new Point(currPt.X + radio * 2, currPt.Y);
            // Two half-circle arcs of radius 40, from the left edge to the right edge and back,
            // together close the full circle.
            ArcSegment arcSegment = new ArcSegment(currPt, new Size(radio, radio), 0, false,
                SweepDirection.Clockwise, true);
            pathSegmentCollection.Add(arcSegment);
            currPt = new Point(currPt.X - radio * 2, currPt.Y);
            arcSegment = new ArcSegment(currPt, new Size(radio, radio), 0, false,
                SweepDirection.Clockwise, true);
            pathSegmentCollection.Add(arcSegment);
            pathFigure.Segments = pathSegmentCollection;
            var pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            pathGeometry.Figures = pathFigureCollection;
            path.Stroke = Brushes.Black;
            path.StrokeThickness = HOISTPOINT_PATH_WIDTH;
            path.Data = pathGeometry;
            path.Tag = "HoistPoint";
            // A transparent fill, unlike no fill, lets the circle's interior take mouse hits in
            // WPF.
            path.Fill = Brushes.Transparent;
            paths.Add(path);

            Path pathX = new Path();
            PathGeometry pathGeometryX = new PathGeometry();
            PathFigure pathFigureX = new PathFigure();
            PathSegmentCollection pathSegmentCollectionX = new PathSegmentCollection();
            // The first diagonal runs from upper right to lower left, since WPF's Y grows
            // downward. The unstroked segment then jumps to the upper left so the second diagonal
            // can be drawn to the lower right.
            pathFigureX.StartPoint = new Point(insertPt.X+radio*OFFSET,insertPt.Y-radio*OFFSET);
            currPt = new Point(insertPt.X - radio * OFFSET, insertPt.Y + radio * OFFSET);
            lineSegment = new LineSegment(currPt, true);
            pathSegmentCollectionX.Add(lineSegment);
            currPt = new Point(insertPt.X - radio * OFFSET, insertPt.Y - radio * OFFSET);
            lineSegment = new LineSegment(currPt, false);
            pathSegmentCollectionX.Add(lineSegment);
            currPt = new Point(insertPt.X + radio * OFFSET, insertPt.Y + radio * OFFSET);
            lineSegment = new LineSegment(currPt, true);
            pathSegmentCollectionX.Add(lineSegment);
            pathFigureX.Segments = pathSegmentCollectionX;
            var pathFigureCollectionX = new PathFigureCollection();
            pathFigureCollectionX.Add(pathFigureX);
            pathGeometryX.Figures = pathFigureCollectionX;
            pathX.Stroke = Brushes.Black;
            pathX.StrokeThickness = HOISTPOINT_PATH_WIDTH;
            pathX.Data = pathGeometryX;
            pathX.Tag = "HoistX";
            paths.Add(pathX);

            // "U" adds two vertical bars at X−50 and X+50. With a length of 600, each runs from
            // Y+300 to Y−300. "V" adds two horizontal bars at Y−50 and Y+50 spanning X±length/2.
            // Any other value leaves only the circle and the X. A null trussDir throws here.
            if (trussDir.Equals("U"))
            {
                var wpfRebar = new WpfRebar();
                Point insertPt1 = new Point(insertPt.X - 50, insertPt.Y + length / 2);
                Point insertPt2 = new Point(insertPt.X - 50, insertPt.Y - length / 2);
                var path1 = wpfRebar.CreateSingleRebar(rebarPathGeoms,rebarGrade, insertPt1, insertPt2, diameter, Direction.V, RebarType.HoistReinforceRebar);
                paths.Add(path1);
                insertPt1 = new Point(insertPt.X + 50, insertPt.Y + length / 2);
                insertPt2 = new Point(insertPt.X + 50, insertPt.Y - length / 2);
                var path2 = wpfRebar.CreateSingleRebar(rebarPathGeoms, rebarGrade, insertPt1, insertPt2, diameter, Direction.V, RebarType.HoistReinforceRebar);
                paths.Add(path2);
            }
            else if (trussDir.Equals("V"))
            {
                var wpfRebar = new WpfRebar();
                Point insertPt1 = new Point(insertPt.X - length/2, insertPt.Y - 50);
                Point insertPt2 = new Point(insertPt.X + length/2, insertPt.Y - 50);
                var path1 = wpfRebar.CreateSingleRebar(rebarPathGeoms, rebarGrade, insertPt1, insertPt2, diameter, Direction.U, RebarType.HoistReinforceRebar);
                paths.Add(path1);
                insertPt1 = new Point(insertPt.X - length / 2, insertPt.Y + 50);
                insertPt2 = new Point(insertPt.X + length / 2, insertPt.Y + 50);
                var path2 = wpfRebar.CreateSingleRebar(rebarPathGeoms, rebarGrade, insertPt1, insertPt2, diameter, Direction.U, RebarType.HoistReinforceRebar);
                paths.Add(path2);
            }

            // The list holds two paths, or four when trussDir is "U" or "V".
            return paths;
        }
    }
}
