/*
 * Truss layout settings mapped to camelCase JSON keys through JsonProperty attributes, so the keys
 * stay fixed even if the C# property names change.
 */
using Newtonsoft.Json;
using System;

namespace PCBIM.Model.JsonData
{
	[Serializable]
	public class TrussData
	{
		[JsonProperty("trussDir")]
		public string TrussDir { get; set; }
		[JsonProperty("trussGrade")]
		public string TrussGrade { get; set; }
		[JsonProperty("trussNumber")]
		public int TrussNumber { get; set; }
		[JsonProperty("trussEdgeDis")]
		public double TrussEdgeDis { get; set; }
		[JsonProperty("trussLengthRule1")]
		public bool TrussLengthRule1 { get; set; }
		[JsonProperty("trussEndDis")]
		public double TrussEndDis { get; set; }
		[JsonProperty("trussPlaceRule1")]
		public bool TrussPlaceRule1 { get; set; }
		/// <summary>
		/// Both the key and the property are spelled "trussPalce"; changing the attribute would
		/// stop existing JSON from filling this property.
		/// </summary>
		[JsonProperty("trussPalce")]
		public string TrussPalce { get; set; }
		/// <summary>
		/// The placement distances are held as one string, not as a list.
		/// </summary>
		[JsonProperty("trussPlaceDisList")]
		public string TrussPlaceDisList { get; set; }
		[JsonProperty("trussMidRebarOmit")]
		public bool TrussMidRebarOmit { get; set; }
		[JsonProperty("trussBoxRebarOmit")]
		public bool TrussBoxRebarOmit { get; set; }
	}
}
