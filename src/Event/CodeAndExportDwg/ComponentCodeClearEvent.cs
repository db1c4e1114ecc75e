/*
 * Removes the numbering for one slab type, named by "selType" in the shared window's JSON. Inside
 * one transaction it first deletes every PC text whose owning-type parameter equals that type. It
 * then rewrites the record of each slab of that type with the component, SN and PN codes cleared
 * and the alteration flag reset. A failure in either step rolls both back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.UI.FloorSlab;
using System;
using System.Collections.Generic;
using System.Windows;
using static PCBIM.ExApp.Subscribe;

namespace PCBIM.Event.CodeAndExportDwg {
    class ComponentCodeClearEvent : BaseEvent {

        public override string EventName {
            get {
                return "清空编号";
            }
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

                    string jsonString = GlobalWnd.GetJsonString();
                    ClearPCTextModel(doc, jsonString);                  
                    ClearFloorSlabData(doc, jsonString);                 
                    trans.Commit();
                    MessageBox.Show("清空编号完成");

                } catch (Exception e) {
                    MessageBox.Show(EventName + "\n" + e.StackTrace);
                    trans.RollBack();
                }
            }
        }

        /// <summary>
        /// Text is matched on its "所属构件类型" parameter, the same value the numbering step writes when
        /// it creates the text.
        /// </summary>
        private void ClearPCTextModel(Document doc, string jsonStr) {
            List<Element> elems = RvPublic.GetElementsFromDoc(doc, "PC文字");
            if (elems.Count != 0) {
                foreach (Element elem in elems) {
                    string selType = RvModify.GetParameters(elem, "所属构件类型");
                    string inputSelType = RvPublic.GetStringFromJsonString(jsonStr, "selType");
                    if (selType.Equals(inputSelType)) {
                        doc.Delete(elem.Id);
                    }
                }
            }
        }

        private void ClearFloorSlabData(Document doc, string jsonStr) {
            List<Element> floorSlabElems = RvPublic.GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB);
            if (floorSlabElems.Count != 0) {
                foreach (Element floorSlabElem in floorSlabElems) {
                    FloorSlabInfoData dataObj = RvPublic.GetFloorSlabInfoData(floorSlabElem);
                    // Slabs without a readable record are skipped rather than failing the whole
                    // clear.
                    if (dataObj == null) {
                        continue;
                    }
                    string nowFloorSlabType = dataObj.FloorSlabType.Name;
                    string inputFloorSlabType = RvPublic.GetStringFromJsonString(jsonStr, "selType");
                    if (nowFloorSlabType.Equals(inputFloorSlabType)) {
                        // Only the code fields are reset; the rest of the record, including the
                        // code number, is written back unchanged.
                        dataObj.Code.IsAlteration = false;
                        dataObj.ComponentCode = null;
                        dataObj.SnCodeNum = null;
                        dataObj.PnCodeNum = null;
                        RvModify.WriteDataInInstance(floorSlabElem, JsonConvert.SerializeObject(dataObj),
                            FloorSlabPublic.SCHEMADATANAME);
                    }
                }
            }
        }
    }
}
