/*
 * Supplies a shared, fixed-order palette of WPF brushes; nothing here picks or cycles through
 * colors.
 */
using System.Windows.Media;
using System.Windows;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using Autodesk.Revit.UI.Selection;
using System.Drawing;
using Color = System.Windows.Media.Color;

namespace PCBIM.Helper.Wpf {
    public class WpfColor {
        public WpfColor() { }

        /// <summary>
        /// Twenty brushes arranged as ten pairs, each a base color followed by a Light-named
        /// counterpart, so indices 2k and 2k+1 belong together. The list is static and mutable and
        /// is shared by every caller.
        /// </summary>
        public static List<System.Windows.Media.Brush> Colors = new List<System.Windows.Media.Brush>() {
            System.Windows.Media.Brushes.Yellow, System.Windows.Media.Brushes.LightYellow,
            System.Windows.Media.Brushes.SteelBlue, System.Windows.Media.Brushes.LightSteelBlue,
            System.Windows.Media.Brushes.Pink, System.Windows.Media.Brushes.LightPink,
            System.Windows.Media.Brushes.Green, System.Windows.Media.Brushes.LightGreen,
            System.Windows.Media.Brushes.Gray, System.Windows.Media.Brushes.LightGray,
            System.Windows.Media.Brushes.SeaGreen, System.Windows.Media.Brushes.LightSeaGreen,
            System.Windows.Media.Brushes.Goldenrod, System.Windows.Media.Brushes.LightGoldenrodYellow,
            System.Windows.Media.Brushes.Cyan, System.Windows.Media.Brushes.LightCyan,
            System.Windows.Media.Brushes.SkyBlue, System.Windows.Media.Brushes.LightSkyBlue,
            System.Windows.Media.Brushes.DodgerBlue, System.Windows.Media.Brushes.LightBlue,
        };
    }
}
