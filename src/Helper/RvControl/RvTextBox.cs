using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// TextBox of the add-in's windows.
    /// </summary>
    public class RvTextBox : TextBox
    {
    }
}
