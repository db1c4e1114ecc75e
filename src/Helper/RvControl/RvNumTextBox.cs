using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// Text box for whole numbers; the windows read its Text with int.Parse.
    /// </summary>
    public class RvNumTextBox : TextBox
    {
    }
}
