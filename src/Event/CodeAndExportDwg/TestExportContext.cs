/*
 * Stores the Revit document passed to its constructor, as a class implementing Revit's
 * IExportContext.
 */
using Autodesk.Revit.DB;
using static Autodesk.Revit.DB.DisplayUnit;

namespace PCBIM.Event.CodeAndExportDwg
{
    internal class TestExportContext : IExportContext
    {
        private Document document;

        public TestExportContext(Document document)
        {
            this.document = document;
        }
    }
}
