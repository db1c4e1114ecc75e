using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using PCBIM.Model;
using PCBIM.Model.Common;
using Point = System.Windows.Point;

namespace PCBIM.Helper.Wpf
{
    /// <summary>
    /// Draws the openings of a slab. The fill is Transparent, not null, so the inside also takes
    /// mouse hits; a selected hole gets another fill.
    /// </summary>
    public class WpfHole
    {
        /// <summary>
        /// 矩形洞口: Position is one corner, Length runs along X and Width along Y (either may be
        /// negative).
        /// </summary>
        public Path CreateRectangleHole(RectangleHoleComponent hole)
        {
            Point pt = hole.Position;
            List<Point> points = new List<Point>()
            {
                pt,
                new Point(pt.X + hole.Length, pt.Y),
                new Point(pt.X + hole.Length, pt.Y + hole.Width),
                new Point(pt.X, pt.Y + hole.Width)
            };
            return CreateHolePath(points);
        }

        /// <summary>
        /// 三角形洞口: the right angle sits at Position; Dir names that corner of the slab, and the
        /// legs (Length along X, Width along Y) run inwards from it.
        /// </summary>
        public Path CreateTriangleHole(TriangleHoleComponent hole)
        {
            Point pt = hole.Position;
            double length = hole.Dir == Direction.RightUp || hole.Dir == Direction.RightDown ? -hole.Length : hole.Length;
            double width = hole.Dir == Direction.LeftDown || hole.Dir == Direction.RightDown ? -hole.Width : hole.Width;
            List<Point> points = new List<Point>()
            {
                pt,
                new Point(pt.X + length, pt.Y),
                new Point(pt.X, pt.Y + width)
            };
            return CreateHolePath(points);
        }

        /// <summary>
        /// 圆形洞口: Position is the centre. Four quarter arcs from the left point, clockwise, so
        /// the path's points span the whole circle.
        /// </summary>
        public Path CreateCircleHole(CircleHoleComponent hole)
        {
            Point pt = hole.Position;
            double r = hole.Diameter / 2;
            Size size = new Size(r, r);
            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(pt.X - r, pt.Y);
            figure.Segments.Add(new ArcSegment(new Point(pt.X, pt.Y - r), size, 0, false, SweepDirection.Clockwise, true));
            figure.Segments.Add(new ArcSegment(new Point(pt.X + r, pt.Y), size, 0, false, SweepDirection.Clockwise, true));
            figure.Segments.Add(new ArcSegment(new Point(pt.X, pt.Y + r), size, 0, false, SweepDirection.Clockwise, true));
            figure.Segments.Add(new ArcSegment(figure.StartPoint, size, 0, false, SweepDirection.Clockwise, true));
            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);

            Path path = new Path();
            path.Data = geometry;
            path.Stroke = Brushes.Black;
            path.StrokeThickness = WpfPublicHelper.OUTLINEPATHWIDTH;
            path.Fill = Brushes.Transparent;
            return path;
        }

        private Path CreateHolePath(List<Point> points)
        {
            Path path = WpfPublicHelper.CreatePathByPoints(points, Brushes.Black, WpfPublicHelper.OUTLINEPATHWIDTH, true);
            path.Fill = Brushes.Transparent;
            return path;
        }
    }
}
