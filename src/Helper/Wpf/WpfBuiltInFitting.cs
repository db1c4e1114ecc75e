using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Color = System.Drawing.Color;
using Point = System.Windows.Point;

namespace PCBIM.Helper.Wpf { 
    /// <summary>
    /// Builds canvas symbols for embedded fittings from a fixed table keyed by family type name.
    /// Circles use Diameter, squares use Width and Length, and every symbol is labeled with a short
    /// abbreviation.
    /// </summary>
    class WpfBuiltInFitting {
        // 预埋件配置表
        private Dictionary<string, BuiltInFittingOutline> _builtInFittingConfig =
            new Dictionary<string, BuiltInFittingOutline>()
            {
                { "预埋地漏DN75*100",
                    new BuiltInFittingOutline(
                        "预埋地漏DN75*100",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 75,
                        width: 0,
                        length: 0,
                        abbreviation: "DL",
                        abbreviationSize: 40)
                },
                { "排漏宝DN110",
                    new BuiltInFittingOutline(
                        "排漏宝DN110",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 110,
                        width: 0,
                        length: 0,
                        abbreviation: "PLB",
                        abbreviationSize: 40)
                },
                { "排漏宝DN75",
                    new BuiltInFittingOutline(
                        "排漏宝DN75",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 75,
                        width: 0,
                        length: 0,
                        abbreviation: "PLB",
                        abbreviationSize: 40)
                },
                { "排漏宝DN50",
                    new BuiltInFittingOutline(
                        "排漏宝DN50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 50,
                        width: 0,
                        length: 0,
                        abbreviation: "PLB",
                        abbreviationSize: 40)
                },
                { "密封型排漏宝DN100",
                    new BuiltInFittingOutline(
                        "密封型排漏宝DN100",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 100,
                        width: 0,
                        length: 0,
                        abbreviation: "PLB",
                        abbreviationSize: 40)
                },
                { "空调专用排漏宝DN50",
                    new BuiltInFittingOutline(
                        "空调专用排漏宝DN50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 50,
                        width: 0,
                        length: 0,
                        abbreviation: "PLB",
                        abbreviationSize: 40)
                },
                { "PVC锁母Ф20",
                    new BuiltInFittingOutline(
                        "PVC锁母Ф20",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 20,
                        width: 0,
                        length: 0,
                        abbreviation: "PVC",
                        abbreviationSize: 40)
                },
                { "PVC锁母Ф25",
                    new BuiltInFittingOutline(
                        "PVC锁母Ф25",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 25,
                        width: 0,
                        length: 0,
                        abbreviation: "PVC",
                        abbreviationSize: 40)
                },
                { "PVC锁母Ф32",
                    new BuiltInFittingOutline(
                        "PVC锁母Ф32",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 32,
                        width: 0,
                        length: 0,
                        abbreviation: "PVC",
                        abbreviationSize: 40)
                },
                { "PVC锁母Ф40",
                    new BuiltInFittingOutline(
                        "PVC锁母Ф40",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 40,
                        width: 0,
                        length: 0,
                        abbreviation: "PVC",
                        abbreviationSize: 40)
                },
                { "JDG锁母Ф20",
                    new BuiltInFittingOutline(
                        "JDG锁母Ф20",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 20,
                        width: 0,
                        length: 0,
                        abbreviation: "JDG",
                        abbreviationSize: 40)
                },
                { "止水节Φ75*120",
                    new BuiltInFittingOutline(
                        "止水节Φ75*120",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 75,
                        width: 0,
                        length: 0,
                        abbreviation: "ZSJ",
                        abbreviationSize: 40)
                },
                { "止水节Φ50*120",
                    new BuiltInFittingOutline(
                        "止水节Φ50*120",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 50,
                        width: 0,
                        length: 0,
                        abbreviation: "ZSJ",
                        abbreviationSize: 40)
                },
                { "止水节Φ110*120",
                    new BuiltInFittingOutline(
                        "止水节Φ110*120",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 110,
                        width: 0,
                        length: 0,
                        abbreviation: "ZSJ",
                        abbreviationSize: 40)
                },
                { "JDG底盒86#100",
                    new BuiltInFittingOutline(
                        "JDG底盒86#100",
                        BuiltInFittingOutlineType.Rect,
                        diameter: 0,
                        width: 86,
                        length: 86,
                        abbreviation: "JDG",
                        abbreviationSize: 40)
                },
                { "JDG底盒86#45",
                    new BuiltInFittingOutline(
                        "JDG底盒86#45",
                        BuiltInFittingOutlineType.Rect,
                        diameter: 0,
                        width: 86,
                        length: 86,
                        abbreviation: "JDG",
                        abbreviationSize: 40)
                },
                { "PVC底盒86#48",
                    new BuiltInFittingOutline(
                        "JDG底盒86#48",
                        BuiltInFittingOutlineType.Rect,
                        diameter: 0,
                        width: 86,
                        length: 86,
                        abbreviation: "PVC",
                        abbreviationSize: 40)
                },
                { "PVC底盒86#50",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Rect,
                        diameter: 0,
                        width: 86,
                        length: 86,
                        abbreviation: "PVC",
                        abbreviationSize: 40)
                },
                { "钢套管DN50",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 50,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN80",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 80,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN100",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 100,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN125",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 125,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN150",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 150,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN32",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 32,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN89",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 89,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "钢套管DN110",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 110,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "镀锌钢套管DN75",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 75,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "PVC排水管Ф75",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 75,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "PVC排水管Ф110",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 110,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "PVC排水管Ф125",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 125,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "PVC排水管Ф150",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 150,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "PVC排水管Ф160",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 160,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
                { "PVC排水管Φ200",
                    new BuiltInFittingOutline(
                        "JDG底盒86#50",
                        BuiltInFittingOutlineType.Cir,
                        diameter: 200,
                        width: 0,
                        length: 0,
                        abbreviation: "TG",
                        abbreviationSize: 40)
                },
            };

        /// <summary>
        /// Stroke thickness shared by every fitting outline. It is in the same canvas units as the
        /// table sizes.
        /// </summary>
        public const int BUILTINFITTING_PATH_WIDTH = 2;

        /// <summary>
        /// 生成预埋件图块
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public Path CreateOutline(string name, Point pt) {
            // An unknown name still returns an empty Path, not null, so callers can add the result
            // to a canvas without a check.
            Path pathBuiltInFitting = new Path();

            //判断预埋件配置表中是否包含此预埋件
            if(!_builtInFittingConfig.ContainsKey(name)) {
                TaskDialog.Show("Revit", "预埋件配置表中不包含此类型");
                return pathBuiltInFitting;
            }

            // The table value's Name field is never read here, so only the dictionary key has to
            // match the requested name.
            BuiltInFittingOutline outline = _builtInFittingConfig[name];

            PathGeometry geometry = new PathGeometry();
            PathFigure figure = new PathFigure();

            PathSegmentCollection segmentCollection = new PathSegmentCollection();
            // A type other than Cir or Rect leaves the segment list empty, and the result is a
            // Path with no visible geometry.
            switch(outline.Type) { 
                case BuiltInFittingOutlineType.Cir:
                    // For example, Diameter 75 gives r = 37.5, so the circle runs from to
                    // X+37.5 around the center.
                    double r = outline.Diameter / 2.0;

                    //画圆形
                    figure.StartPoint = pt;

                    //画上半圆弧
                    pt = new Point(pt.X - r, pt.Y);

                    // The move to the left edge is unstroked, so no radius line is drawn from the
                    // center.
                    LineSegment lineSegment1 = new LineSegment(pt, false);
                    segmentCollection.Add(lineSegment1);

                    pt = new Point(pt.X + outline.Diameter, pt.Y);

                    // Two half arcs are needed because a single ArcSegment cannot close a full
                    // circle when its start and end points are the same. Both are clockwise, so
                    // together they trace the whole circle. For Diameter 50, they run from X-25 to
                    // X+25 and back.
                    ArcSegment arcSegment1 = new ArcSegment(pt, 
                        new System.Windows.Size(r, r),
                        0,
                        false,
                        SweepDirection.Clockwise, 
                        true);
                    segmentCollection.Add(arcSegment1);

                    //画下半圆弧
                    pt = new Point(pt.X - outline.Diameter, pt.Y);

                    ArcSegment arcSegment2 = new ArcSegment(pt,
                        new System.Windows.Size(r, r),
                        0,
                        false,
                        SweepDirection.Clockwise,
                        true);
                    segmentCollection.Add(arcSegment2);

                    break;
                // pt is the square's center. Length runs along X and Width along Y.
                case BuiltInFittingOutlineType.Rect:
                    double width = outline.Width;
                    double length = outline.Length;

                    //画矩形
                    figure.StartPoint = pt;
                    // This moves to the top-left corner. For an 86×86 box, that is (X-43, Y-43).
                    pt = new Point(pt.X - length / 2, pt.Y - width / 2);

                    // The move to the first corner is unstroked. The four stroked sides that
                    // follow return to this corner.
                    LineSegment l1 = new LineSegment(pt, false);
                    segmentCollection.Add(l1);
                    pt = new Point(pt.X + length, pt.Y);
                    l1 = new LineSegment(pt, true);
                    segmentCollection.Add(l1);
                    pt = new Point(pt.X, pt.Y + width);
                    l1 = new LineSegment(pt, true);
                    segmentCollection.Add(l1);
                    pt = new Point(pt.X - length, pt.Y);
                    l1 = new LineSegment(pt, true);
                    segmentCollection.Add(l1);
                    pt = new Point(pt.X, pt.Y - width);
                    l1 = new LineSegment(pt, true);
                    segmentCollection.Add(l1);

                    break;
            }

            figure.Segments = segmentCollection;

            PathFigureCollection figureCollections = new PathFigureCollection();
            figureCollections.Add(figure);

            geometry.Figures = figureCollections;

            pathBuiltInFitting.Stroke = System.Windows.Media.Brushes.Black;
            pathBuiltInFitting.StrokeThickness = BUILTINFITTING_PATH_WIDTH;
            pathBuiltInFitting.Data = geometry;
            // The tag holds the requested name, so canvas code can tell which fitting type a shape
            // belongs to.
            pathBuiltInFitting.Tag = "BuiltInFitting-" + name;

            return pathBuiltInFitting;
        }

        /// <summary>
        /// 生成预埋件图块简称
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public TextBlock CreateText(string name, Point pt) {
            // An unknown name returns an empty TextBlock, so callers can still place it without a
            // null check.
            TextBlock textBlock = new TextBlock();

            //判断预埋件配置表中是否包含此预埋件
            if (!_builtInFittingConfig.ContainsKey(name)) {
                TaskDialog.Show("Revit", "预埋件配置表中不包含此类型");
                return textBlock;
            }

            BuiltInFittingOutline outline = _builtInFittingConfig[name];
            
            textBlock.Text = outline.Abbreviation;
            textBlock.FontSize = outline.AbbreviationSize;
            textBlock.TextAlignment = TextAlignment.Center;

            // These offsets roughly center the label horizontally on the fitting point at the
            // table's font size of 40. Labels of other lengths get no Left value and stay at the
            // canvas default.
            if(textBlock.Text.Length == 2) {
                Canvas.SetLeft(textBlock, pt.X - 25);
            } else if(textBlock.Text.Length == 3) {
                Canvas.SetLeft(textBlock, pt.X - 36);
            }

            // The fixed offset of 25 lifts the label so it sits around the center point at font
            // size 40.
            Canvas.SetTop(textBlock, pt.Y - 25);

            return textBlock;
        }
    }

    /// <summary>
    /// Holds the size and label settings for one fitting symbol. Only the fields that match Type
    /// are used: Diameter for circles, Width and Length for rectangles.
    /// </summary>
    internal class BuiltInFittingOutline {
        public BuiltInFittingOutline(string name, BuiltInFittingOutlineType type, int diameter, int width, int length, string abbreviation, int abbreviationSize) {
            Name             = name;
            Type             = type;
            Diameter         = diameter;
            Width            = width;
            Length           = length;
            Abbreviation     = abbreviation;
            AbbreviationSize = abbreviationSize;
        }

        public string Name { get; set; }
        public BuiltInFittingOutlineType Type { get; set; }
        public int Diameter { get; set; }
        public int Width { get; set; }
        public int Length { get; set; }
        public string Abbreviation { get; set; }
        public int AbbreviationSize { get; set; }
    }
}
