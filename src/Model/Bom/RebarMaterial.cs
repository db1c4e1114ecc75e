/*
 * Rebar material line: grade, length and diameter as strings, an integer count and a shape.
 */
namespace PCBIM.Model.Bom
{
	public class RebarMaterial
	{
		public string Grade { get; set; }
		public string Length { get; set; }
		/// <summary>
		/// Can hold any RebarShapeBase subclass, such as StraightRebar, BendRebar or
		/// HookOrBendRebar.
		/// </summary>
		public RebarShapeBase RebarShape { get; set; }
		public int Num { get; set; }
		public string Diameter { get; set; }
	}
}
