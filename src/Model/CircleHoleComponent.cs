using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PCBIM.Model
{
    /// <summary>
    /// 圆孔属性
    /// </summary>
    public class CircleHoleComponent
    {
        /// <summary>
        /// 位置
        /// </summary>
        public Point Position { set; get; }
        /// <summary>
        /// X
        /// </summary>
        public double X { set; get; }
        /// <summary>
        /// Y
        /// </summary>
        public double Y { set; get; }
        /// <summary>
        /// 直径
        /// </summary>
        public double Diameter { set; get; }
        /// <summary>
        /// 是否避让桁架
        /// </summary>
        public bool IsTrussAvoid { set; get; }
        /// <summary>
        /// 是否避让钢筋
        /// </summary>
        public bool IsRebarAvoid { set; get; }

        /// <summary>
        /// These WPF visuals for drawing and editing a hole are held alongside its data.
        /// </summary>
        public Path HolePath { set; get; }
        public TextBox DimX { set; get; }
        public TextBox DimY { set; get; }
        public TextBox DimDiameter { set; get; }
    }
}
