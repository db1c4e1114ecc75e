using PCBIM.Helper.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// Geometry of one placed bar: its points in the plane, plus a height in ValueZ.
	/// </summary>
	[Serializable]
	public class RebarGeom
	{
		public int ID { get; set; }
		public List<Point> LocationPts { get; set; }
		public double Length { get; set; }
		public double ValueZ { get; set; }
		public Direction RebarDir { get; set; }
		public RebarType RebarType { get; set; }
		public string RebarGrade { get; set; }
		public double RebarDia { get; set; }
		public RebarExtendData RebarExtendData { get; set; }
	}
}
