// Plain stand-in for the host's API: the imported CAD drawing that the batch embedding window scans.
// Partial part of the stand-in's classes.
namespace Autodesk.Revit.DB
{
	/// <summary>An imported drawing placed in the model at a point.</summary>
	public partial class ImportInstance : Element
	{
		/// <summary>The stand-in imports no drawings, so none is made.</summary>
		private ImportInstance(Document document) : base(document, null, null) { }

		/// <summary>The drawing's placement: a translation to its insertion point.</summary>
		public Transform GetTransform() => new Transform(((LocationPoint)Location).Point);
	}
}
