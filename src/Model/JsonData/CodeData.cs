using Newtonsoft.Json;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Component code of a slab: prefix and number, and whether the number was set by hand.
	/// </summary>
	public class CodeData
	{
		[JsonProperty("codePrifix")]
		public string CodePrifix { get; set; }
		[JsonProperty("codeNum")]
		public int CodeNum { get; set; }
		[JsonProperty("isAlteration")]
		public bool IsAlteration { get; set; }
	}
}
