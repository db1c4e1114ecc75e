/*
 * Serializable bend data for both ends of a bar: for each end, two straight lengths, a hypotenuse
 * length and a hypotenuse width as integers, plus one shared BendDir.
 */
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class Bend
	{
		public int StartStraightLength_1 { get; set; }
		public int StartHypotenuseLength { get; set; }
		public int StartHypotenuseWidth { get; set; }
		public int StartStraightLength_2 { get; set; }

		public int EndStraightLength_1 { get; set; }
		public int EndHypotenuseLength { get; set; }
		public int EndHypotenuseWidth { get; set; }
		public int EndStraightLength_2 { get; set; }
		public BomEnum.BendDir Dir { get; set; }
	}
}
