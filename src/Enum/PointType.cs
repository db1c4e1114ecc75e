/*
 * Names three point groups: outlines, rectangle holes and circle holes.
 */
namespace PCBIM.Enum
{
    public enum PointType
    {
        Outlines, 
        RectangleHoles,
        CircleHoles, 
    }
}
