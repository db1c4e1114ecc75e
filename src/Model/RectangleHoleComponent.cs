using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PCBIM.Model
{
    /// <summary>
    /// Rectangular opening as drawn in the slab editor, pairing its numeric size and offsets with
    /// the shape and dimension text boxes shown for it.
    /// </summary>
    public class RectangleHoleComponent
    {
        /// <summary>
        /// 起点坐标
        /// </summary>
        public Point Position { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public double Length { get; set; }

        /// <summary>
        /// X轴偏移
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y轴偏移
        /// </summary>
        public double Y { get;set; }

        /// <summary>
        /// 洞口图形
        /// </summary>
        public Path HolePath { get; set; }

        /// <summary>
        /// 距离板左侧边距离
        /// </summary>
        public TextBox DimX { get;set; }

        /// <summary>
        /// 距离板底部距离
        /// </summary>
        public TextBox DimY { get;set; }

        /// <summary>
        /// 长度
        /// </summary>
        public TextBox DimLength { get;set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public TextBox DimWidth { get; set; }

        /// <summary>
        /// 规避钢筋
        /// </summary>
        public bool IsRebarAvoid { get; set; }

        /// <summary>
        /// 规避桁架筋
        /// </summary>
        public bool IsTrussAvoid { get; set; }
    }
}
