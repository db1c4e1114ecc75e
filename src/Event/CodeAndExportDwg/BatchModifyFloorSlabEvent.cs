/*
 * Rebuilds each selected slab whose stored record is no longer in common mode with the settings in
 * the shared window. For each such slab it deletes the PC text at the slab's bounding-box center,
 * builds a replacement at the old location point and level with the old code number kept, joins
 * the void cuts and groups the new parts into an assembly. The old slabs are deleted after the
 * loop, all inside one transaction that is rolled back if any step throws.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Factory;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.Service;
using PCBIM.UI.FloorSlab;
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB.Structure;
using static PCBIM.ExApp.Subscribe;

namespace PCBIM.Event.CodeAndExportDwg {
    class BatchModifyFloorSlabEvent : BaseEvent {
        /// <summary>
        /// Selection captured when the multi-select command opened the window, so confirming the
        /// window acts on those same elements.
        /// </summary>
        private List<Element> _selElems;
        public override string EventName {
            get {
                return "批量修改楼板";
            }
        }
        public BatchModifyFloorSlabEvent(List<Element> selElems) {
            _selElems = selElems;
        }

        protected override void EventExecute() {
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document doc = uiDoc.Document;
            using (Transaction trans = new Transaction(doc, EventName)) {
                try {
                    trans.Start();
                    FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    trans.SetFailureHandlingOptions(failOpt);

                    string jsonStr = GlobalWnd.GetJsonString();
                    List<Element> delElems = new List<Element>();
                    foreach (Element elem in _selElems) {
                        string floorSlabJsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                        // Slabs already in common mode with the new settings are skipped, so only
                        // slabs that actually change are rebuilt.
                        if (!RvPublic.FloorSlabCommonMode(jsonStr, floorSlabJsonStr)) {
                            delElems.Add(elem);
                            XYZ pos = RvPublic.GetBoundingBoxCenter(doc, elem);
                            // The slab's PC text is found by position: the first text whose
                            // location point matches the bounding-box center on all three axes,
                            // with a tolerance argument of 1, is deleted. Numbering places the
                            // text at that same center.
                            foreach (Element pcTextElem in RvPublic.GetElementsFromDoc(doc, "PC文字")) {
                                XYZ textPos = ((LocationPoint)pcTextElem.Location).Point;
                                if (RvPublic.DoubleEquals(pos.X, textPos.X, 1) && RvPublic.DoubleEquals(pos.Y, textPos.Y, 1) &&
                                    RvPublic.DoubleEquals(pos.Z, textPos.Z, 1)) {
                                    doc.Delete(pcTextElem.Id);
                                    break;
                                }
                            }
                            FloorSlabInfoData oldFloorJsonObj =
                                JsonConvert.DeserializeObject<FloorSlabInfoData>(floorSlabJsonStr);
                            FloorSlabInfoData newFloorJsonObj =
                                JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                            // Carries the slab's existing number over so the rebuilt slab keeps
                            // its place in the numbering.
                            newFloorJsonObj.Code.CodeNum = oldFloorJsonObj.Code.CodeNum;
                            XYZ point = ((LocationPoint) elem.Location).Point;
                            newFloorJsonObj.LocationLevel = RvPublic.GetLevel(doc, elem).Name;
                            ComponentFactory factory = new CreateFloorSlab(uiDoc, newFloorJsonObj, point);
                            if (factory.Run()) {
                                // Element 0 is the host that each other cut element is joined to;
                                // with three cut elements the pairs are (0,1) and (0,2).
                                for (int i = 1; i <= factory.CutElements.Count - 1; i++) {
                                    InstanceVoidCutUtils.AddInstanceVoidCut(doc, factory.CutElements[0], factory.CutElements[i]);
                                }
                                AssemblyInstance.Create(doc, factory.AssemblyElemIds, factory.CutElements[0].Category.Id);
                            } else {
                                // A failed build aborts the whole batch, because the catch below
                                // rolls back every slab already rebuilt.
                                throw new Exception();
                            }
                        }
                    }

                    // Old slabs are removed only after the loop, once their location, level and
                    // record have been read.
                    if (delElems.Count != 0) {
                        RvCreate.DeleteElems(doc, delElems);
                    }
                    trans.Commit();
                    MessageBox.Show("修改完成");

                } catch (Exception e) {
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    trans.RollBack();
                }
            }
        }
    }
}
