/*
 * Hook data: a numeric angle, with diameter and straight length kept as strings.
 */
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class Hook
	{
		public double Angle { get; set; }
		public  string Diameter { get; set; }
		public string StraightLength { get; set; }
	}
}
