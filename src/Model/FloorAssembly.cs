/*
 * Holds a number, floor numbers, storey height, StrElevation and a strengthen-area value, all as
 * strings.
 */
namespace PCBIM.Model
{
    public class FloorAssembly
    {
        public string Number { set; get; }
        public string FloorNums { set; get; }
        public string StoreyHeight { set; get; }
        public string StrElevation { set; get; }
        public string IsStrengthenArea { set; get; }
    }
}
