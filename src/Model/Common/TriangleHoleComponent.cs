using PCBIM.Helper.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PCBIM.Model.Common
{
    /// <summary>
    /// Right-angled triangular opening as drawn in the slab editor: the right angle sits at
    /// Position and Dir tells which way the legs run.
    /// </summary>
    public class TriangleHoleComponent
    {
        /// <summary>
        /// 直角点坐标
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
        public double Y { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public Direction Dir { get; set; }

        /// <summary>
        /// 洞口图形
        /// </summary>
        public Path HolePath { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public TextBox DimLength { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public TextBox DimWidth { get; set; }
    }
}
