using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// CheckBox of the add-in's windows.
    /// </summary>
    public class RvCheckBox : CheckBox
    {
    }
}
