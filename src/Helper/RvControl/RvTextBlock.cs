using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// TextBlock of the add-in's windows.
    /// </summary>
    public class RvTextBlock : TextBlock
    {
    }
}
