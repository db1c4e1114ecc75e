using System.Windows.Controls;

namespace PCBIM.Helper.RvControl
{
    /// <summary>
    /// Text placed on the drawing canvas and written into the exported drawing with its Margin, size and Text.
    /// </summary>
    public class RvDWGTextBlock : TextBlock
    {
    }
}
