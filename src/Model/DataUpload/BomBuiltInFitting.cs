using System;

namespace PCBIM.Model.DataUpload
{
	/// <summary>
	/// One built-in fitting or material row of a bill of materials for upload, linked to its
	/// component by PnCode.
	/// </summary>
	public class BomBuiltInFitting
	{
		/// <summary>
		/// 构件号
		/// </summary>
		public string PnCode { get; set; }
		/// <summary>
		/// 材料编号
		/// </summary>
		public string MaterialCode { get; set; }
		/// <summary>
		/// 材料名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 材料规格
		/// </summary>
		public string Specification { get; set; }
		/// <summary>
		/// 材料单位
		/// </summary>
		public string Unit { get; set; }
		/// <summary>
		/// 数量
		/// </summary>
		public double Num { get; set; }
		/// <summary>
		/// 用量
		/// </summary>
		public double Quantity { get; set; }
		/// <summary>
		/// 材料类型
		/// </summary>
		public string Type { get; set; }
		/// <summary>
		/// 材料分类
		/// </summary>
		public string Classification { get; set; }
		/// <summary>
		/// 用于箍筋下料
		/// </summary>
		public string Size { get; set; }
		/// <summary>
		/// 创建时间
		/// </summary>
		public string CreateTime { get; set; }
		/// <summary>
		/// Bom版本
		/// </summary>
		public int Version { get; set; }
		/// <summary>
		/// 项目ID
		/// </summary>
		public string ProjectId { get; set; }
	}
}
