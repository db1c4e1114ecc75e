/*
 * Truss type record: id, grade and material code, the upper, lower and web bar diameters, height,
 * width and weight per meter.
 */
namespace PCBIM.Model.Common
{
	public class TrussTypeInfo
	{
		public string Id { set; get; }
		public string Grade { set; get; }
		public string MaterialCode { set; get; }
		public double UpRebarDiameter { set; get; }
		public double DownRebarDiameter { set; get; }
		public double WebMemberDiameter { set; get; }
		public double Height { set; get; }
		public double Width { set; get; }
		public double WeightPerMeter { set; get; }
	}
}
