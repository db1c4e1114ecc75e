/*
 * Two rebar categories for a floor slab and its reinforcing rebar.
 */
namespace PCBIM.Enum
{
    public enum RvRebarType
    {
        FloorSlabRebar, 
        FloorSlabReinforceRebar,
    }
}
