using Newtonsoft.Json;
using PCBIM.Model.TreeViewItem;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// One built-in fitting placed on a slab, at (X, Y) in mm.
	/// </summary>
	public class BuiltInFittingInfoData
	{
		[JsonProperty("builtInFittingItem")]
		public BuiltInFittingItem BuiltInFittingItem { get; set; }
		[JsonProperty("x")]
		public double X { get; set; }
		[JsonProperty("y")]
		public double Y { get; set; }
	}
}
