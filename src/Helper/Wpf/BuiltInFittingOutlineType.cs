/*
 * Internal two-value outline shape, where Cir is zero and the default.
 */
namespace PCBIM.Helper.Wpf
{
    internal enum BuiltInFittingOutlineType
    {
        Cir,
        Rect
    }
}
