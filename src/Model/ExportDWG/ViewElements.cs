using PCBIM.Helper.RvControl;
using PCBIM.Helper.Wpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PCBIM.Model.ExportDWG
{
    /// <summary>
    /// The shapes drawn for one viewport, by kind; every list starts empty.
    /// </summary>
    public class ViewElements
    {
        /// <summary>
        /// Id of the viewport these shapes belong to
        /// </summary>
        public string ParentID { get; set; }
        /// <summary>
        /// Angle of the top view's arrow as text; empty in views without an arrow
        /// </summary>
        public string ArrowAngle { get; set; } = "";
        public List<Point> RebarBoundingBox { get; set; }

        public List<Path> Outlines { get; set; } = new List<Path>();
        public List<Path> Rebars { get; set; } = new List<Path>();
        public List<Path> Truss { get; set; } = new List<Path>();
        public List<Path> Hoist { get; set; } = new List<Path>();
        public List<Path> InFitting { get; set; } = new List<Path>();
        public List<TextBlock> InFittingText { get; set; } = new List<TextBlock>();
        public List<RvDWGTextBlock> Text { get; set; } = new List<RvDWGTextBlock>();
        public List<WpfDim> Dim { get; set; } = new List<WpfDim>();
    }
}
