using PCBIM.Helper.Wpf;
using PCBIM.Model.ExportDWG;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PCBIM.Model
{
    /// <summary>
    /// One viewport on the drawing canvas: its frame, name label, position dimensions and the
    /// shapes drawn in it.
    /// </summary>
    public class ViewportDWG
    {
        public string ID { get; set; }

        /// <summary>
        /// 视口外框角点, in the order the frame is drawn
        /// </summary>
        public List<Point> OutLinePoints { get; set; }

        /// <summary>
        /// 视口外框; its Tag holds the view type ("planView", "rebarView", "listView"...)
        /// </summary>
        public Path BoundingBox { get; set; }

        /// <summary>
        /// 视口名称
        /// </summary>
        public TextBlock ViewPortName { get; set; }

        /// <summary>
        /// 视口定位尺寸
        /// </summary>
        public WpfDim PosDimLeft { get; set; }
        public WpfDim PosDimTop { get; set; }

        public ViewElements Elements { get; set; }
    }
}
