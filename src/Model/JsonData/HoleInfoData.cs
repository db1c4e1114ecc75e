using Newtonsoft.Json;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// One opening in mm from the slab corner: (X1, Y1) and (X2, Y2) are its two defining points.
	/// </summary>
	public class HoleInfoData
	{
		[JsonProperty("x1")]
		public double X1 { get; set; }
		[JsonProperty("y1")]
		public double Y1 { get; set; }
		[JsonProperty("x2")]
		public double X2 { get; set; }
		[JsonProperty("y2")]
		public double Y2 { get; set; }
		[JsonProperty("isRebarAvoid")]
		public bool IsRebarAvoid { get; set; }
		[JsonProperty("isTrussAvoid")]
		public bool IsTrussAvoid { get; set; }
	}
}
