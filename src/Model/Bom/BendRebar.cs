/*
 * Rebar shape derived from RebarShapeBase with a straight length and start, end and middle bends,
 * each paired with a boolean Exist flag.
 */
using PCBIM.Model.JsonData;
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class BendRebar: RebarShapeBase
	{
		public int StraightLength { get; set; }
		public bool ExistStartBend { get; set; }
		public Bend StartBend { get; set; }
		public bool ExistEndBend { get; set; }
		public Bend EndBend { get; set; }
		public bool ExistMidBend { get; set; }
		public MiddleBend MidBend { get; set; }
	}
}
