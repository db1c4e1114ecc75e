using System;

namespace PCBIM.Model.JsonData
{
	/// <summary>
	/// How a bar runs on beyond its straight part at the start, middle and end: extension, hook
	/// and bend. Lengths are in mm; hook diameter and length are text such as "10d", in bar
	/// diameters.
	/// </summary>
	[Serializable]
	public class RebarExtendData
	{
		public bool RebarStartExtend { get; set; }
		public double RebarStartExtendLen { get; set; }
		public bool RebarStartHook { get; set; }
		public double RebarStartHookAng { get; set; }
		public string RebarStartHookDiameter { get; set; }
		public string RebarStartHookLen { get; set; }
		public bool RebarStartBend { get; set; }
		public double RebarStartBendWidth { get; set; }
		public double RebarStartBendHeight { get; set; }
		public double RebarStartBendLaLen { get; set; }

		public bool RebarMidBend { get; set; }
		public string RebarMidBendDir { get; set; }
		public double RebarMidBendStartLen { get; set; }
		public double RebarMidBendMidLen { get; set; }
		public double RebarMidBendWidth { get; set; }
		public double RebarMidBendHeight { get; set; }

		public bool RebarEndExtend { get; set; }
		public double RebarEndExtendLen { get; set; }
		public bool RebarEndHook { get; set; }
		public double RebarEndHookAng { get; set; }
		public string RebarEndHookDiameter { get; set; }
		public string RebarEndHookLen { get; set; }
		public bool RebarEndBend { get; set; }
		public double RebarEndBendWidth { get; set; }
		public double RebarEndBendHeight { get; set; }
		public double RebarEndBendLaLen { get; set; }
	}
}
