using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// ComboBox of the add-in's windows.
    /// </summary>
    public class RvComboBox : ComboBox
    {
    }
}
