/*
 * Truss material line: grade, single length, count and total length.
 */
namespace PCBIM.Model.Bom
{
	public class TrussMaterial
	{
		public string TrussGrade { get; set; }
		public double SingleLength { get; set; }
		public int num { get; set; }
		public double TotalLength { get; set; }
	}
}
