/*
 * Checks that a multi-selection of slabs can be edited together, then opens the slab window in
 * batch mode. The first non-empty slab record becomes the reference, and every later record must
 * be in common mode with it. The reference must already carry a component code; its code block is
 * flagged as altered before being handed to the window. The window's modify event is bound to a
 * batch-modify event that holds the same selection, so confirming applies the edits to exactly
 * those elements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.UI.FloorSlab;
using System;
using System.Collections.Generic;
using System.Windows;
using static PCBIM.ExApp.Subscribe;

namespace PCBIM.Event.CodeAndExportDwg {
    class ComponentBatchModityEvent : BaseEvent {
        public override string EventName {
            get {
                return "多选修改";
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

                    ComponentBatchModify(uiDoc);
                    trans.Commit();

                } catch (Exception e) {
                    MessageBox.Show(EventName + "\n" + e.Message);
                    trans.RollBack();
                }
            }
        }

        private void ComponentBatchModify(UIDocument uiDoc) {
            List<Element> selElems = RvPublic.GetSelFloorSlabs(uiDoc, "请选择需要修改的构件");
            if (selElems.Count == 0) {
                MessageBox.Show("所选构件为空!");
                return;
            }
            string jsonString = "";
            // Elements with an empty record do not become the reference. If the first has no data
            // and the second has, the second is the reference and later elements are compared with
            // it.
            foreach (Element elem in selElems) {
                string nowJsonString = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                if (!String.IsNullOrEmpty(jsonString)) {
                    if (!RvPublic.FloorSlabCommonMode(jsonString, nowJsonString)) {
                        MessageBox.Show("所选构件不共模，无法多选修改");
                        return;
                    }
                } else {
                    jsonString = nowJsonString;
                }
            }
            // Still empty here means no selected element carried a slab record.
            if (String.IsNullOrEmpty(jsonString)) {
                MessageBox.Show("部件中不包含叠合楼板");
                return;
            }
            // Batch editing is refused until the slabs have been numbered.
            string componentCode= RvPublic.GetStringFromJsonString(jsonString, "componentCode");
            if (String.IsNullOrEmpty(componentCode)) {
                MessageBox.Show("请先进行构件编号");
                return;
            }

            // The code block is a nested object, so it is decoded, changed and put back as an
            // object inside the outer record.
            string codeJsonString = RvPublic.GetStringFromJsonString(jsonString, "code");
            Dictionary<string,string> codeDic= JsonConvert.DeserializeObject<Dictionary<string, string>>(codeJsonString);
            // Flagging the code as altered is the same step the copy command performs before
            // building a slab from a record.
            codeDic["isAlteration"] = "True";
            var jsonDic=
                JObject.Parse(jsonString);
            jsonDic["code"] =
                JObject.FromObject(codeDic);
            jsonString = JsonConvert.SerializeObject(jsonDic);

            // Only one global window is kept, so any open one is closed before the new one
            // replaces it.
            if (GlobalWnd != null) {
                GlobalWnd.Close();
            }
            GlobalWnd = new FloorSlabWnd(uiDoc.Document, jsonString, true);
            GlobalWnd.ModifyEvent = ExternalEvent.Create(new BatchModifyFloorSlabEvent(selElems));
            GlobalWnd.Show();
        }
    }
}
