/*
 * Serializable settings for a layer of rebar: grade, diameter, spacing, start distance and
 * placement text. It also holds start and end reinforcing-bar groups, each a flag with its own
 * diameter and distance, plus extension data.
 */
using PCBIM.Model.JsonData;
using System;

namespace PCBIM.Model.JsonData
{
	[Serializable]
	public class RebarUVData
	{
		public bool IsRebarUBottom { get; set; }
		public string RebarGrade { get; set; }
		public double RebarDiameter { get; set; }
		public double RebarSpace { get; set; }
		public double RebarStartDis { get; set; }
		public string RebarPlace { get; set; }
		public bool ReinforceRebarStart { get; set; }
		public double ReinforceRebarStartDiameter { get; set; }
		public double ReinforceRebarStartDis { get; set; }
		public bool ReinforceRebarEnd { get; set; }
		public double ReinforceRebarEndDiameter { get; set; }
		public double ReinforceRebarEndDis { get; set; }
		public RebarExtendData ExtendData { get; set; }
	}
}
