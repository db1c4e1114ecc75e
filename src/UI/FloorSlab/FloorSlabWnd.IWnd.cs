/*
 * Implements the IWnd show and close members explicitly by calling the base window's versions, so
 * code that holds FloorSlabWnd only as IWnd can open it modeless or modal and close it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using altelor.pcbim;

using PCBIM.Helper.RvControl;
using System.Windows.Controls;

using System.Windows.Shapes;

using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using Line = System.Windows.Shapes.Line;
using TextBox = System.Windows.Controls.TextBox;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : frmBase, IWnd
    {
        void IWnd.Show()
        {
            base.Show();
        }

        /// <summary>
        /// Passes on the base dialog result unchanged, null included.
        /// </summary>
        bool? IWnd.ShowDialog()
        {
            return base.ShowDialog();
        }

        void IWnd.Close()
        {
            base.Close();
        }
    }
}
