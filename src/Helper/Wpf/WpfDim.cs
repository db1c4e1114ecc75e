using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace PCBIM.Helper.Wpf
{
    /// <summary>
    /// One dimension on the canvas: its lines and its number box. The caller adds Dimlines to the
    /// canvas first and DimNum last, so a linear dim is 5 lines then the box (6 children), a
    /// leader dim 2 lines then the box (3 children). The box's Tag holds the dim tag as text.
    /// </summary>
    public class WpfDim
    {
        private const double DIM_FONT_SIZE = 60;
        private const double DIM_NUM_WIDTH = 150;
        private const double DIM_NUM_HEIGHT = 80;
        private const double EQUATION_WIDTH = 400;
        private const double DIM_LINE_WIDTH = 2;
        /// <summary>
        /// 尺寸界线超出尺寸线的长度
        /// </summary>
        private const double DIM_EXTEND_LENGTH = 30;
        /// <summary>
        /// 45°短斜线的半长
        /// </summary>
        private const double DIM_TICK_LENGTH = 30;

        public DimType DimType { get; set; }

        public DimDirection DimDirection { get; set; }

        /// <summary>
        /// 被标注的点
        /// </summary>
        public List<Point> Points { get; set; }

        /// <summary>
        /// 尺寸线与被标注点的偏移
        /// </summary>
        public double Offset { get; set; }

        /// <summary>
        /// 引出线文字位置
        /// </summary>
        public Point LeadPosition { get; set; }

        public string DimTagStr { get; set; }

        public List<Line> Dimlines { get; set; } = new List<Line>();

        public TextBox DimNum { get; set; }

        public List<TextBox> DimNums { get; set; }

        public List<Path> DimPoints { get; set; }

        /// <summary>
        /// 线性尺寸: the dimension line lies offset away from the points towards dir; the number
        /// is the distance along it.
        /// </summary>
        public void CreateLinearDim(Point pt1, Point pt2, DimDirection dir, double offset, DimTag dimTag, Brush brush)
        {
            CreateAlignDim(pt1, pt2, dir, offset, dimTag.ToString(), brush);
        }

        /// <summary>
        /// 桁架尺寸: a linear dim whose tag is free text ("TrussDim0"...).
        /// </summary>
        public void CreateTurssDim(Point pt1, Point pt2, DimDirection dir, double offset, string dimTag, Brush brush)
        {
            CreateAlignDim(pt1, pt2, dir, offset, dimTag, brush);
        }

        /// <summary>
        /// 引出线尺寸: pt1 on the object, pt2 the bend, pt3 the end; the text sits on the segment
        /// from pt2 to pt3.
        /// </summary>
        public void CreateLeadLineDim(Point pt1, Point pt2, Point pt3, string text, DimTag dimTag, Brush brush)
        {
            DimType = DimType.LeadLineDim;
            DimTagStr = dimTag.ToString();
            Points = new List<Point>() { pt1, pt2, pt3 };
            Dimlines.Add(WpfPublicHelper.CreateLine(pt1, pt2, DIM_LINE_WIDTH, brush));
            Dimlines.Add(WpfPublicHelper.CreateLine(pt2, pt3, DIM_LINE_WIDTH, brush));

            LeadPosition = new Point((pt2.X + pt3.X) / 2, pt2.Y);
            DimNum = CreateDimText(text, DimTagStr, brush);
            DimNum.Width = Math.Max(Math.Abs(pt3.X - pt2.X), DIM_NUM_WIDTH);
            Canvas.SetLeft(DimNum, LeadPosition.X - DimNum.Width / 2);
            Canvas.SetTop(DimNum, pt2.Y - DIM_NUM_HEIGHT);
            DimNums = new List<TextBox>() { DimNum };
        }

        /// <summary>
        /// 钢筋等分算式 "根数×间距=总长" for the dimension of pt1 to pt2, put on the inner side of
        /// its dimension line, where the number is on the outer side. The box has no Tag.
        /// </summary>
        public static TextBox CreateEquation(Point pt1, Point pt2, string dimText, double offset, double rebarSpace, DimDirection dir)
        {
            double count = Math.Round(double.Parse(dimText) / rebarSpace);
            TextBox equation = CreateDimText(count + "×" + rebarSpace + "=" + dimText, null, null);
            equation.Width = EQUATION_WIDTH;
            Point center = GetDimLineCenter(pt1, pt2, dir, offset);
            PlaceText(equation, center, dir, false);
            return equation;
        }

        private void CreateAlignDim(Point pt1, Point pt2, DimDirection dir, double offset, string tag, Brush brush)
        {
            DimType = DimType.AlignDim;
            DimDirection = dir;
            Offset = offset;
            DimTagStr = tag;
            Points = new List<Point>() { pt1, pt2 };

            bool isHorizontal = dir == DimDirection.Up || dir == DimDirection.Down;
            Point center = GetDimLineCenter(pt1, pt2, dir, offset);
            Vector toLine = GetDirVector(dir);
            Point dimPt1 = isHorizontal ? new Point(pt1.X, center.Y) : new Point(center.X, pt1.Y);
            Point dimPt2 = isHorizontal ? new Point(pt2.X, center.Y) : new Point(center.X, pt2.Y);

            // 两条尺寸界线, 尺寸线, 两端短斜线
            Dimlines.Add(WpfPublicHelper.CreateLine(pt1, dimPt1 + toLine * DIM_EXTEND_LENGTH, DIM_LINE_WIDTH, brush));
            Dimlines.Add(WpfPublicHelper.CreateLine(pt2, dimPt2 + toLine * DIM_EXTEND_LENGTH, DIM_LINE_WIDTH, brush));
            Dimlines.Add(WpfPublicHelper.CreateLine(dimPt1, dimPt2, DIM_LINE_WIDTH, brush));
            Vector tick = new Vector(DIM_TICK_LENGTH, -DIM_TICK_LENGTH);
            Dimlines.Add(WpfPublicHelper.CreateLine(dimPt1 - tick, dimPt1 + tick, DIM_LINE_WIDTH, brush));
            Dimlines.Add(WpfPublicHelper.CreateLine(dimPt2 - tick, dimPt2 + tick, DIM_LINE_WIDTH, brush));

            double length = isHorizontal ? Math.Abs(pt2.X - pt1.X) : Math.Abs(pt2.Y - pt1.Y);
            DimNum = CreateDimText(Math.Round(length, 1).ToString(), tag, brush);
            DimNum.Width = DIM_NUM_WIDTH;
            PlaceText(DimNum, center, dir, true);
            DimNums = new List<TextBox>() { DimNum };
        }

        /// <summary>
        /// Middle of the dimension line: offset beyond the outermost of the two points towards
        /// dir.
        /// </summary>
        private static Point GetDimLineCenter(Point pt1, Point pt2, DimDirection dir, double offset)
        {
            double x = (pt1.X + pt2.X) / 2;
            double y = (pt1.Y + pt2.Y) / 2;
            switch (dir)
            {
                case DimDirection.Up:
                    y = Math.Min(pt1.Y, pt2.Y) - offset;
                    break;
                case DimDirection.Down:
                    y = Math.Max(pt1.Y, pt2.Y) + offset;
                    break;
                case DimDirection.Left:
                    x = Math.Min(pt1.X, pt2.X) - offset;
                    break;
                case DimDirection.Right:
                    x = Math.Max(pt1.X, pt2.X) + offset;
                    break;
            }
            return new Point(x, y);
        }

        private static Vector GetDirVector(DimDirection dir)
        {
            switch (dir)
            {
                case DimDirection.Up:
                    return new Vector(0, -1);
                case DimDirection.Down:
                    return new Vector(0, 1);
                case DimDirection.Left:
                    return new Vector(-1, 0);
                default:
                    return new Vector(1, 0);
            }
        }

        private static TextBox CreateDimText(string text, string tag, Brush brush)
        {
            TextBox textBox = new TextBox();
            textBox.Text = text;
            textBox.Tag = tag;
            textBox.FontSize = DIM_FONT_SIZE;
            textBox.Height = DIM_NUM_HEIGHT;
            textBox.Padding = new Thickness(0);
            textBox.BorderThickness = new Thickness(0);
            textBox.Background = Brushes.Transparent;
            textBox.Foreground = brush ?? Brushes.Black;
            textBox.TextAlignment = TextAlignment.Center;
            return textBox;
        }

        /// <summary>
        /// Centres the box on the dimension line, on its outer side (away from the points) or its
        /// inner side; on vertical dims the box is turned to read upwards.
        /// </summary>
        private static void PlaceText(TextBox textBox, Point center, DimDirection dir, bool isOuter)
        {
            double width = textBox.Width;
            double height = textBox.Height;
            bool isBefore = (dir == DimDirection.Up || dir == DimDirection.Left) == isOuter;
            if (dir == DimDirection.Up || dir == DimDirection.Down)
            {
                Canvas.SetLeft(textBox, center.X - width / 2);
                Canvas.SetTop(textBox, isBefore ? center.Y - height : center.Y);
            }
            else
            {
                // Turned by -90° about its top left corner, the box covers x from left to
                // left + height and y from top - width to top.
                textBox.RenderTransform = new RotateTransform(-90);
                Canvas.SetLeft(textBox, isBefore ? center.X - height : center.X);
                Canvas.SetTop(textBox, center.Y + width / 2);
            }
        }
    }
}
