using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Lifting points of a slab and the bars that reinforce them.
	/// </summary>
	public class HoistData
	{
		/// <summary>
		/// None comes first: it is the default of an unset type.
		/// </summary>
		public enum HoistType
		{
			None,
			HoistPoint,
			HoistRing_Φ8,
			HoistRing_Φ10,
			HoistRing_Φ12
		}

		[JsonProperty("type")]
		public HoistType Type { get; set; }
		[JsonProperty("hoistPoints")]
		public List<Point> HoistPoints { get; set; }
		[JsonProperty("angle")]
		public double Angle { get; set; }
		[JsonProperty("reinforceRebarDiameter")]
		public double ReinforceRebarDiameter { get; set; }
		[JsonProperty("reinforceRebarLength")]
		public double ReinforceRebarLength { get; set; }
	}
}
