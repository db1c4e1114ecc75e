using PCBIM.Model.JsonData;
using System.Collections.Generic;
using System.Windows;

namespace PCBIM.Helper.Wpf
{
	/// <summary>
	/// Axis-aligned bounding box of a point set, with its width and height.
	/// </summary>
	public class WpfBox
	{
		/// <summary>
		/// 边界点集中最小点，左下角点
		/// </summary>
		public Point MinPoint { get; set; }
		/// <summary>
		/// 边界点集中最大点，右上角点
		/// </summary>
		public Point MaxPoint { get; set; }
		/// <summary>
		/// 横向长度
		/// </summary>
		public double BoxHorizontal { get; set; }
		/// <summary>
		/// 纵向长度
		/// </summary>
		public double BoxVertical { get; set; }
		/// <summary>
		/// 构造函数，通过点集获取外接矩形
		/// </summary>
		/// <param name="points"></param>
		public WpfBox(List<Point> points)
		{
			MinPoint = WpfPublicHelper.GetMinPoint(points);
			MaxPoint = WpfPublicHelper.GetMaxPoint(points);
			// E.g. points (1,2) and (4,7) give a horizontal 3 and vertical 5.
			BoxHorizontal = MaxPoint.X - MinPoint.X;
			BoxVertical = MaxPoint.Y - MinPoint.Y;
		}
	}
}
