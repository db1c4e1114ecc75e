using System.Collections.Generic;

namespace PCBIM.Model.Bom
{
	/// <summary>
	/// One BOM schedule entry, with materials kept as parallel string lists.
	/// </summary>
	public class BomInfo
	{
		/// <summary>
		/// 序号
		/// </summary>
		public int Sequence { get; set; }
		/// <summary>
		/// 楼号
		/// </summary>
		public string FloorNum { get; set; }
		/// <summary>
		/// 构件号
		/// </summary>
		public string ComponentCode { get; set; }
		/// <summary>
		/// 构件唯一编号
		/// </summary>
		public string PnCode { get; set; }
		/// <summary>
		/// 单构件唯一编号
		/// </summary>
		public string SnCode { get; set; }
		/// <summary>
		/// 构件类型
		/// </summary>
		public string ComponentType { get; set; }
		/// <summary>
		/// 构件长
		/// </summary>
		public double Length { get; set; }
		/// <summary>
		/// 构件宽
		/// </summary>
		public double Width { get; set; }
		/// <summary>
		/// 构件厚
		/// </summary>
		public double Thickness { get; set; }
		/// <summary>
		/// 施工信息
		/// </summary>
		public List<string> ConstructionInfo { get; set; }
		/// <summary>
		/// 预留孔洞标识列表【因列表记录list数量不一致会导致明细表报错，用string记录，多条孔信息中间用@分割】
		/// </summary>
		public List<string> Holes { get; set; }
		/// <summary>
		/// 材料类型列表
		/// </summary>
		public List<string> MaterialsType { get; set; }
		/// <summary>
		/// 材料编号列表
		/// </summary>
		public List<string> MaterialsCode { get; set; }
		/// <summary>
		/// 材料描述列表
		/// </summary>
		public List<string> MaterialsDescribe { get; set; }
		/// <summary>
		/// 材料规格列表
		/// </summary>
		public List<string> MaterialsSize { get; set; }
		/// <summary>
		/// 钢筋加工信息【记录B的值】
		/// </summary>
		public List<string> RebarsDescribe { get; set; }
		/// <summary>
		/// 材料数量列表
		/// </summary>
		public List<string> MaterialsNum { get; set; }
		/// <summary>
		/// 材料用量列表
		/// </summary>
		public List<string> MaterialsMeasure { get; set; }
		/// <summary>
		/// 材料单位
		/// </summary>
		public List<string> MaterialsUnit { get; set; }
	}
}
