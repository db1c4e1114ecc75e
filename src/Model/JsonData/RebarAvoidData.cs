using Newtonsoft.Json;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// How bars cut by an opening are handled, and the reinforcing bars added beside it.
	/// </summary>
	public class RebarAvoidData
	{
		[JsonProperty("limitLen")]
		public double LimitLen { get; set; }
		[JsonProperty("reinforceRebarGrade")]
		public string ReinforceRebarGrade { get; set; }
		[JsonProperty("reinforceRebarDia")]
		public double ReinforceRebarDia { get; set; }
	}
}
