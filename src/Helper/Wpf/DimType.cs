/*
 * Three dimension styles, where LeadLineDim is zero and the default.
 */
namespace PCBIM.Helper.Wpf
{
    public enum DimType
    {
        LeadLineDim,
        AlignDim,
        LeadsDim
    }
}
