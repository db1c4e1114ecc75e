// Plain stand-in for the host's API: the few members the add-in's Revit helpers (RvCreate,
// RvFailuresPreprocessor) call beyond what the rest of the add-in calls. Partial parts of the stand-in's classes.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB
{
	/// <summary>The named references of a family instance (only those the add-in asks for).</summary>
	public enum FamilyInstanceReferenceType { Bottom = 6, Top = 8 }

	public partial class FamilyInstance
	{
		/// <summary>
		/// The instance's top or bottom reference, on which face-based families are placed. The stand-in's
		/// families have no faces, so the reference names the instance; the caller gives the point on the face.
		/// </summary>
		public IList<Reference> GetReferences(FamilyInstanceReferenceType referenceType) =>
			new List<Reference> { new Reference(this) };
	}

	public partial class FailuresAccessor
	{
		/// <summary>The stand-in's model raises no warnings, so there is none to delete.</summary>
		public void DeleteAllWarnings() { }
	}
}

namespace Autodesk.Revit.Creation
{
	public partial class Document
	{
		/// <summary>Places a face-based instance on the referenced element's face, its X axis along referenceDirection.</summary>
		public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
		{
			Element host = _document.GetElement(reference.ElementId);
			FamilyInstance instance = Place(symbol, location, null, host);
			((LocationPoint)instance.Location).Rotate(Line.CreateBound(location, location + XYZ.BasisZ),
				Math.Atan2(referenceDirection.Y, referenceDirection.X));
			return instance;
		}
	}
}
