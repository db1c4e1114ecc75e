using PCBIM.Helper.Wpf;
using System;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// A bar drawn freely on the slab: a straight bar of StraightLength centred on (CenterX,
	/// CenterY), running in RebarDir. It is placed in the model like any other bar geometry.
	/// </summary>
	[Serializable]
	public class FreeRebarData : RebarGeom
	{
		public FreeRebarData()
		{
			RebarType = RebarType.FreeRebar;
		}

		public double CenterX { get; set; }
		public double CenterY { get; set; }
		public double StraightLength { get; set; }
		public string StrType { get; set; }
	}
}
