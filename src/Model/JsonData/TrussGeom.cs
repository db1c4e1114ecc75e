/*
 * Geometry of one placed truss: WPF start and end points, grade, direction, length and a Z value.
 */
using PCBIM.Helper.Wpf;
using System;
using System.Windows;

namespace PCBIM.Model.JsonData
{
	[Serializable]
	public class TrussGeom
	{
		public Point StartPt { get; set; }
		public Point EndPt { get; set; }
		public string Grade { get; set; }
		public Direction TrussDir { set; get; }
		public double Length { set; get; }
		public double ValueZ { set; get; }
	}
}
