/*
 * Tags for dimension items, covering outline, reinforcing and regular rebar along U and V, holes,
 * truss, built-in fittings, hoists, drawing frame sides, viewport, free rebar and prestress.
 */
namespace PCBIM.Helper.Wpf
{
    public enum DimTag
    {
        OutlineU,
        OutlineV,
        ReinforceRebarStartU,
        ReinforceRebarEndU,
        ReinforceRebarEndV,
        ReinforceRebarStartV,
        /// <summary>
        /// Each rebar axis has six tags in the same order, from start extension to end extension,
        /// so a U tag and its V partner are six values apart.
        /// </summary>
        RebarStartExtendU,
        RebarStartU,
        RebarU,
        RebarMiddleU,
        RebarEndU,
        RebarEndExtendU,
        RebarStartExtendV,
        RebarStartV,
        RebarV,
        RebarMiddleV,
        RebarEndV,
        RebarEndExtendV,
        Equation,
        RectangleHoleDim,
        CircleHoleDim,
        CircleHoleDiaDim,
        TriangleHoleDim,
        TrussFreeDimU,
        TrussFreeDimV,
        BuiltInFittingDimU,
        BuiltInFittingDimV,
        HoistDim,
        HoistDimX,
        HoistDimY,
        DwgFrameLeft,
        DwgFrameRight,
        DwgFrameTop,
        DwgFrameBottom,
        ViewPortLeft,
        ViewPortTop,
        FreeRebarDimStartU,
        FreeRebarDimEndU,
        FreeRebarDimStartV,
        FreeRebarDimEndV,
        PrestressDim, 
        PrestressOffsetDim, 
        PrestressStartExtendDim, 
        PrestressEndExtendDim, 
    }
}
