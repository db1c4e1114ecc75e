using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// Button of the add-in's windows.
    /// </summary>
    public class RvButton : Button
    {
    }
}
