/*
 * Rebar shape derived from RebarShapeBase with a straight length plus start and end hooks, start
 * and end bends and a middle bend, each paired with a boolean Exist flag.
 */
using PCBIM.Model.JsonData;
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class HookOrBendRebar : RebarShapeBase
	{
		public int StraightLength { get; set; }
		public bool ExistStartHook { get; set; }
		public Hook StartHook { get; set; }
		public bool ExistEndHook { get; set; }
		public Hook EndHook { get; set; }
		public bool ExistStartBend { get; set; }
		public Bend StartBend { get; set; }
		public bool ExistEndBend { get; set; }
		public Bend EndBend { get; set; }
		public bool ExistMidBend { get; set; }
		public MiddleBend MidBend { get; set; }
	}
}
