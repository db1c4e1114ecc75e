using Newtonsoft.Json;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Bottom rebar of a slab: the U and V layers and how bars avoid openings.
	/// </summary>
	public class RebarData
	{
		[JsonProperty("rebarU")]
		public RebarUVData RebarU { get; set; }
		[JsonProperty("rebarV")]
		public RebarUVData RebarV { get; set; }
		[JsonProperty("rebarAvoidData")]
		public RebarAvoidData RebarAvoidData { get; set; }
	}
}
