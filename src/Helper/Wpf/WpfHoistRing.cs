using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Controls = System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Color = System.Drawing.Color;
using PCBIM.Model.JsonData;
using Point = System.Windows.Point;

namespace PCBIM.Helper.Wpf {
    /// <summary>
    /// Draws a lifting ring in plan as three collinear horizontal segments centered on insertPt.
    /// They are gray side bars, a red middle of length ringLength, and a second gray bar, all
    /// rotated together by the given angle.
    /// </summary>
    class WpfHoistRing {
        /// <summary>
        /// prefabricateThickness is not used, so the side bar lengths come only from the ring type.
        /// </summary>
        public List<Path> CreatePath(HoistData.HoistType hoistRingType,
            double prefabricateThickness,
            Point insertPt,
            double angle) {

            List<Path> pathRet = new List<Path>();

            int thickness = 0;

            //吊环厚度
            int ringThicknesss = 0;

            //吊环长度
            int ringLength = 60;

            // An unlisted ring type leaves thickness at 0, and the segments are drawn with zero
            // stroke width, so they are invisible.
            if(hoistRingType == HoistData.HoistType.HoistRing_Φ8) {
                thickness = 8;
                ringThicknesss = 210;
            } else if(hoistRingType == HoistData.HoistType.HoistRing_Φ10) {
                thickness = 10;
                ringThicknesss = 270;
            } else if(hoistRingType == HoistData.HoistType.HoistRing_Φ12) {
                thickness = 12;
                ringThicknesss = 330;
            }

            //1生成预制墙厚路径

            //画路径
            Path path1 = new Path();
            PathGeometry geometry1 = new PathGeometry();

            PathFigure figure1 = new PathFigure();
            PathSegmentCollection segmentCollection1 = new PathSegmentCollection();

            // The left bar ends where the red middle starts. For Φ8 (ringLength 60, bar 210), it
            // runs from.
            Point insertPoint1 = new Point(insertPt.X - (ringLength / 2) - ringThicknesss, insertPt.Y);
            figure1.StartPoint = insertPoint1;

            insertPoint1 = new Point(insertPoint1.X + ringThicknesss, insertPoint1.Y);

            LineSegment lineSegment1 = new LineSegment(insertPoint1, true);
            segmentCollection1.Add(lineSegment1);
            figure1.Segments = segmentCollection1;

            PathFigureCollection figureCollection1 = new PathFigureCollection();
            figureCollection1.Add(figure1);

            geometry1.Figures = figureCollection1;

            path1.Stroke = System.Windows.Media.Brushes.Gray;
            path1.StrokeThickness = thickness;
            path1.Data = geometry1;
            pathRet.Add(path1);

            //2生成吊环路径

            //画路径
            Path path2 = new Path();
            PathGeometry geometry2 = new PathGeometry();

            PathFigure figure = new PathFigure();
            PathSegmentCollection segmentCollection2 = new PathSegmentCollection();

            // The figure starts at insertPt, and an unstroked move takes it to X-30 so that the
            // red part is exactly ringLength wide and centered.
            figure.StartPoint = insertPt;

            LineSegment lineSegment2 = new LineSegment(insertPoint1, false);
            segmentCollection2.Add(lineSegment2);

            // insertPoint1 now sits at the right end of the red segment, and the next gray bar
            // starts from there.
            insertPoint1 = new Point(insertPoint1.X + ringLength, insertPoint1.Y);

            LineSegment lineSegment3 = new LineSegment(insertPoint1, true);
            segmentCollection2.Add(lineSegment3);
            figure.Segments = segmentCollection2;

            PathFigureCollection figureCollection2 = new PathFigureCollection();
            figureCollection2.Add(figure);

            geometry2.Figures = figureCollection2;

            path2.Stroke = System.Windows.Media.Brushes.Red;
            path2.StrokeThickness = thickness;
            path2.Data = geometry2;
            path2.Fill = System.Windows.Media.Brushes.Red;
            path2.Tag = "HoistPointRing";
            pathRet.Add(path2);

            //3生成预制墙厚路径

            //画路径
            Path path3 = new Path();
            PathGeometry geometry3 = new PathGeometry();

            PathFigure figure3 = new PathFigure();
            PathSegmentCollection segmentCollection3 = new PathSegmentCollection();

            figure3.StartPoint = insertPoint1;
            // For Φ8, the right bar runs from X+30 to X+240, matching the left one.
            insertPoint1 = new Point(insertPoint1.X + ringThicknesss, insertPoint1.Y);

            LineSegment lineSegment4 = new LineSegment(insertPoint1, true);
            segmentCollection3.Add(lineSegment4);
            figure3.Segments = segmentCollection3;

            PathFigureCollection figureCollection3 = new PathFigureCollection();
            figureCollection3.Add(figure3);

            geometry3.Figures = figureCollection3;

            path3.Stroke = System.Windows.Media.Brushes.Gray;
            path3.StrokeThickness = thickness;
            path3.Data = geometry3;
            pathRet.Add(path3);

            //角度变换
            if(angle != 0) {
                foreach(Path path in pathRet) {
                    RotateTransform rotateTransform = new RotateTransform(angle, insertPt.X, insertPt.Y);
                    path.RenderTransform = rotateTransform;
                }
            }

            return pathRet;
        }
    }
}
