using System;

namespace PCBIM.Model.DataUpload
{
	/// <summary>
	/// One component row of a bill of materials for upload.
	/// </summary>
	public class BomComponent
	{
		/// <summary>
		/// 单构件Id
		/// </summary>
		public string SnCode { get; set; }
		/// <summary>
		/// 编号
		/// </summary>
		public string PnCode { get; set; }
		/// <summary>
		/// 构件号
		/// </summary>
		public string ComponentCode { get; set; }
		/// <summary>
		/// 项目编号
		/// </summary>
		public string ProjectCode { get; set; }
		/// <summary>
		/// 项目名称
		/// </summary>
		public string ProjectName { get; set; }
		/// <summary>
		/// 栋号
		/// </summary>
		public string BuildingNum { get; set; }
		/// <summary>
		/// 楼层号
		/// </summary>
		public string LayerNum { get; set; }
		/// <summary>
		/// 类型
		/// </summary>
		public string TypeCode { get; set; }
		/// <summary>
		/// 类型名称
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// 长度
		/// </summary>
		public double Length { get; set; }
		/// <summary>
		/// 宽度
		/// </summary>
		public double Width { get; set; }
		/// <summary>
		/// 厚度
		/// </summary>
		public double Thickness { get; set; }
		/// <summary>
		/// 重量
		/// </summary>
		public double Weight { get; set; }
		/// <summary>
		/// 体积
		/// </summary>
		public double Volume { get; set; }
		/// <summary>
		/// 混凝土净体积，用于计算钢筋下料长度
		/// </summary>
		public double NetVolume { get; set; }
		/// <summary>
		/// 混凝土净面积，用于计算钢筋下料长度
		/// </summary>
		public double NetArea { get; set; }
		/// <summary>
		/// 创建时间
		/// </summary>
		public string CreateTime { get; set; }
		/// <summary>
		/// Bom版本
		/// </summary>
		public int Version { get; set; }
		/// <summary>
		/// Revit构件的Id
		/// </summary>
		public long RevitId { get; set; }
		/// <summary>
		/// 项目ID
		/// </summary>
		public string ProjectId { get; set; }
	}
}
