/*
 * Holds a parent type and a concrete grade, both as strings.
 */
namespace PCBIM.Model
{
    public class PCType
    {
        public string ParentType { set; get; }
        public string ConcreteGrade { set; get; }
    }
}
