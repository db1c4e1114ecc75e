/*
 * Holds the four-value BendDir enumeration used by Bend and MiddleBend.
 */
namespace PCBIM.Model.Bom
{
	public class BomEnum
	{
		public enum BendDir
		{
			Left, Right, Up, Down
		}
	}
}
