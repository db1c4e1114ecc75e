using System;

namespace PCBIM.Model.DataUpload
{
	/// <summary>
	/// One rebar row of a bill of materials for upload.
	/// </summary>
	public class BomRebar
	{
		/// <summary>
		/// PN码
		/// </summary>
		public string PnCode { get; set; }
		/// <summary>
		/// 钢筋编码
		/// </summary>
		public string MaterialCode { get; set; }
		/// <summary>
		/// 钢筋名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 钢筋规格
		/// </summary>
		public string Specification { get; set; }
		/// <summary>
		/// 单位
		/// </summary>
		public string Unit { get; set; }
		/// <summary>
		/// 钢筋体积(m3)
		/// </summary>
		public double Quantity { get; set; }
		/// <summary>
		/// 钢筋数量
		/// </summary>
		public int Num { get; set; }
		/// <summary>
		/// 材料细分类
		/// </summary>
		public string Type { get; set; }
		/// <summary>
		/// 材料分类
		/// </summary>
		public string Classification { get; set; }
		/// <summary>
		/// 等级
		/// </summary>
		public string Grade { get; set; }
		/// <summary>
		/// 直径
		/// </summary>
		public double Diameter { get; set; }
		/// <summary>
		/// 长度
		/// </summary>
		public double Length { get; set; }
		/// <summary>
		/// 钢筋形状说明
		/// </summary>
		public string ShapeDiscrible { get; set; }
		/// <summary>
		/// 钢筋形状图片
		/// </summary>
		public string PicturePath { get; set; }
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
