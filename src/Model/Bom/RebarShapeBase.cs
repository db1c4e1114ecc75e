/*
 * Empty serializable base class shared by the straight, bent and hooked rebar shapes.
 */
using PCBIM.Model.JsonData;
using System;

namespace PCBIM.Model.Bom
{
	[Serializable]
	public class RebarShapeBase
	{

	}
	
}
