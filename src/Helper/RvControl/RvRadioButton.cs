using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// RadioButton of the add-in's windows.
    /// </summary>
    public class RvRadioButton : RadioButton
    {
    }
}
