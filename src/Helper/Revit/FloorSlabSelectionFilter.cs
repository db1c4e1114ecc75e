/*
 * Limits an interactive pick to elements whose Name equals FamilySymbolName.FLOORSLAB, and rejects
 * every sub-element reference.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using PCBIM.Helper.Public;
using System;

namespace PCBIM.Helper.Revit
{
	public class FloorSlabSelectionFilter : ISelectionFilter
	{
		public bool AllowElement(Element elem) => elem.Name.Equals(FamilySymbolName.FLOORSLAB);

		public bool AllowReference(Reference reference, XYZ position) => false;
	}
}
