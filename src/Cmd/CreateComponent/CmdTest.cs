/*
 * Selects each floor slab on the active view's level whose stored code has a given prefix and
 * number. CreateTargetView prepares a named isometric 3D view that isolates given elements and
 * makes one instance partly transparent. It creates and edits a view, so it needs an open
 * transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using System.Collections.Generic;
using System.Linq;

namespace PCBIM.Cmd.CreateComponent
{
    [Transaction(TransactionMode.Manual)]
    class CmdTest : CmdBase
    {
        public override string CommandName => "测试命令";

        protected override void CmdExecute()
        {
            var ids = new List<ElementId>();
            // Views without an associated level, such as 3D views, return null here, and the
            // command then does nothing.
            if (_document.ActiveView.GenLevel == null) {
                return;
            }
            var floorSlabs = RvPublic.GetElementsFromDoc(_document, FamilySymbolName.FLOORSLAB, _document.ActiveView.GenLevel.Name);
            foreach (var floorSlab in floorSlabs) {
                FloorSlabInfoData floorSlabInfoData1 = RvPublic.GetFloorSlabInfoData(floorSlab);
                // Slabs with no readable slab data are skipped.
                if (floorSlabInfoData1 == null) {
                    continue;
                }
                var info1prifix = floorSlabInfoData1.Code.CodePrifix;
                // The number is formatted with width 3 so it can be compared as text against the
                // three-character string below.
                var info1num = RvPublic.FormatNumb2Str(floorSlabInfoData1.Code.CodeNum, 3);
                if (info1prifix.Equals("DBS") && info1num.Equals("009")) {
                    ids.Add(floorSlab.Id);
                }
                // The selection is reset to the growing list on each pass, so after the loop it
                // holds all matches. When slabs exist but none match, the selection is cleared;
                // when no slabs exist, it is left untouched.
                _uiDocument.Selection.SetElementIds(ids);
            }

        }

        /// <summary>
        /// Reuses a 3D view found by its fixed name, or creates an isometric one from the view
        /// family type with the given name; First throws if no such type exists.
        /// </summary>
        private static View3D CreateTargetView(Document doc, List<ElementId> elementIds, FamilyInstance familyInstance)
        {
               var views1 = new FilteredElementCollector(doc)
                   .OfClass(typeof(View3D))

                   .ToElements()
                   .Select(x => x as View3D)
                   .ToList();


               var view1 = views1.FirstOrDefault(x => x.ViewName == "darkColumnRebar");
               if (view1 == null)
               {

                   var viewFamilyType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).ToElements()
                       .OfType<ViewFamilyType>().Where(y => y.Name == "三维视图").ToList().First();

                   view1 = View3D.CreateIsometric(doc, viewFamilyType.Id);
                   view1.Name = "darkColumnRebar";
               }
               // Temporary isolation hides everything else in this view without changing the
               // elements themselves.
               view1.IsolateElementsTemporary(elementIds);
               // The two vectors are perpendicular, since (-1)(-1)+1·1+2·(-1)=0, as
               // ViewOrientation3D requires. Its constructor takes eye position, up direction and
               // forward direction in that order, and the eye sits 100 feet out along the first
               // vector.
               var viewDirection = new XYZ(-1, 1, 2).Normalize();
               var upDirection = new XYZ(-1, 1, -1).Normalize();
               var vecLength = 100 * viewDirection;
               var viewOrientation3D = new ViewOrientation3D(vecLength, viewDirection, upDirection);
               view1.SetOrientation(viewOrientation3D);
               view1.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).Set(4);
               var overrideGraphicSettings = view1.GetElementOverrides(familyInstance.Id);
               // Surface transparency uses a 0–100 scale, so 20 leaves the instance mostly opaque.
               overrideGraphicSettings.SetSurfaceTransparency(20);
               view1.SetElementOverrides(familyInstance.Id, overrideGraphicSettings);

               return view1;
        }


        protected override void CmdExecuteEnd()
        {

        }
    }
}
