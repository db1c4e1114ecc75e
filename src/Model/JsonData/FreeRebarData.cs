using PCBIM.Helper.Wpf;
using System.Collections.Generic;
using System.Windows;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// A bar drawn freely on the slab: a straight bar of StraightLength centred on (CenterX,
	/// CenterY), running in RebarDir.
	/// </summary>
	public class FreeRebarData
	{
		public int ID { get; set; }
		public double CenterX { get; set; }
		public double CenterY { get; set; }
		public double StraightLength { get; set; }
		public List<Point> LocationPts { get; set; }
		public Direction RebarDir { get; set; }
		public RebarType RebarType { get; set; } = RebarType.FreeRebar;
		public string StrType { get; set; }
		public string RebarGrade { get; set; }
		public double RebarDia { get; set; }
		public RebarExtendData RebarExtendData { get; set; }
	}
}
