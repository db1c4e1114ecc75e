/*
 * Bend partway along a bar: straight, hypotenuse-length and hypotenuse-width values for the start
 * and end sides, a middle straight length, and a BendDir.
 */
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class MiddleBend
	{
		public int StartStraightLength { get; set; }
		public int StartHypotenuseLength { get; set; }
		public int StartHypotenuseWidth { get; set; }

		public int MidStraightLength { get; set; }

		public int EndStraightLength { get; set; }
		public int EndHypotenuseLength { get; set; }
		public int EndHypotenuseWidth { get; set; }
		public BomEnum.BendDir Dir { get; set; }
	}
}
