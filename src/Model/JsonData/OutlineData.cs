using Newtonsoft.Json;
using static PCBIM.Enum.WpfEnum;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Outline of a slab in mm, with the chamfer type of each edge.
	/// </summary>
	public class OutlineData
	{
		/// <summary>
		/// 长度
		/// </summary>
		[JsonProperty("length")]
		public double Length { get; set; }
		/// <summary>
		/// 宽度
		/// </summary>
		[JsonProperty("width")]
		public double Width { get; set; }
		/// <summary>
		/// 预制层厚度
		/// </summary>
		[JsonProperty("prefabricateThickness")]
		public double PrefabricateThickness { get; set; }
		/// <summary>
		/// 叠合层厚度
		/// </summary>
		[JsonProperty("compositeThickness")]
		public double CompositeThickness { get; set; }
		/// <summary>
		/// 保护层厚度
		/// </summary>
		[JsonProperty("protectThickness")]
		public double ProtectThickness { get; set; }
		[JsonProperty("riseOrDown")]
		public double RiseOrDown { get; set; }
		[JsonProperty("upChamfer")]
		public ChamferType UpChamfer { get; set; }
		[JsonProperty("downChamfer")]
		public ChamferType DownChamfer { get; set; }
		[JsonProperty("leftChamfer")]
		public ChamferType LeftChamfer { get; set; }
		[JsonProperty("rightChamfer")]
		public ChamferType RightChamfer { get; set; }
	}
}
