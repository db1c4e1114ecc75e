/*
 * Lists six floor slab kinds, valued from zero in declaration order.
 */
namespace PCBIM.Enum
{
    public enum FloorSlabType
    {
        普通单向叠合楼板,
        普通双向叠合楼板,
        单向桁架叠合楼板,
        双向桁架叠合楼板,
        预应力抗裂叠合楼板,
        预应力受力叠合楼板
    }
}
