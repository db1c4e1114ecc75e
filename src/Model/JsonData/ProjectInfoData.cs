/*
 * Holds the project a slab belongs to (id, code, name, building number) under the camelCase JSON
 * keys given.
 */
using Newtonsoft.Json;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Project a slab belongs to.
	/// </summary>
	public class ProjectInfoData
	{
		[JsonProperty("projectId")]
		public string ProjectId { get; set; }
		[JsonProperty("projectCode")]
		public string ProjectCode { get; set; }
		[JsonProperty("projectName")]
		public string ProjectName { get; set; }
		[JsonProperty("buildingNum")]
		public string BuildingNum { get; set; }
	}
}
