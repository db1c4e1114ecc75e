using Newtonsoft.Json;
using System.Collections.Generic;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// All data of one slab, stored as JSON on its family instance; the JsonProperty names are the
	/// keys the stored data is read back by.
	/// </summary>
	public class FloorSlabInfoData
	{
		[JsonProperty("id")]
		public string Id { get; set; }
		/// <summary>
		/// 构件号
		/// </summary>
		[JsonProperty("componentCode")]
		public string ComponentCode { get; set; }
		/// <summary>
		/// 共模编号
		/// </summary>
		[JsonProperty("pnCodeNum")]
		public string PnCodeNum { get; set; }
		/// <summary>
		/// 单构件编号
		/// </summary>
		[JsonProperty("snCodeNum")]
		public string SnCodeNum { get; set; }
		[JsonProperty("locationLevel")]
		public string LocationLevel { get; set; }
		[JsonProperty("floorSlabType")]
		public TypeData FloorSlabType { get; set; }
		[JsonProperty("code")]
		public CodeData Code { get; set; }
		[JsonProperty("projectInfo")]
		public ProjectInfoData ProjectInfo { get; set; }
		[JsonProperty("outline")]
		public OutlineData Outline { get; set; }
		[JsonProperty("holes")]
		public HolesData Holes { get; set; }
		[JsonProperty("rebar")]
		public RebarData Rebar { get; set; }
		[JsonProperty("rebarGeoms")]
		public List<RebarGeom> RebarGeoms { get; set; }
		[JsonProperty("freeRebar")]
		public List<FreeRebarData> FreeRebar { get; set; }
		[JsonProperty("truss")]
		public TrussData Truss { get; set; }
		[JsonProperty("trussGeoms")]
		public List<TrussGeom> TrussGeoms { get; set; }
		[JsonProperty("hoist")]
		public HoistData Hoist { get; set; }
		[JsonProperty("builtInFitting")]
		public List<BuiltInFittingInfoData> BuiltInFitting { get; set; }
	}
}
