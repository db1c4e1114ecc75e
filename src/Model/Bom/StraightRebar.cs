/*
 * Straight rebar shape: a main length, extension lengths at the start and end, and a middle bend
 * paired with ExistMidBend.
 */
using PCBIM.Model.JsonData;
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class StraightRebar: RebarShapeBase
	{
		public int StraightLength { get; set; }
		public int StartExtendLength { get; set; }
		public int EndExtendLength { get; set; }
		public bool ExistMidBend { get; set; }
		public MiddleBend MidBend { get; set; }
	}
}
