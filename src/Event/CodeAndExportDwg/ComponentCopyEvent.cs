/*
 * Copies an already numbered slab to a picked point as a new slab with the next free code number.
 * The selected slab's record is read, its code block gets a number one past the highest found for
 * that type and prefix and is marked as altered, and the edited record is written back into the
 * outer JSON. Inside a transaction the user picks the placement point, a slab is built from the
 * record, its void cuts are joined and the parts grouped into an assembly. A failed build or a
 * cancelled pick rolls back.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Factory;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Service;
using System;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PCBIM.Event.CodeAndExportDwg {
    class ComponentCopyEvent : BaseEvent {

        public override string EventName {
            get {
                return "构件复制";
            }
        }

        protected override void EventExecute() {
            UIDocument uiDoc = _baseApp.ActiveUIDocument;
            Document doc = uiDoc.Document;
            // The copy stops here when CheckFloorPlan reports the active view is unsuitable; any
            // message comes from that helper.
            if (!RvPublic.CheckFloorPlan(doc)) {
                return;
            }

            Element elem = RvPublic.GetSelFloorSlab(uiDoc, "请选择要复制的构件");
            if (elem == null) {
                MessageBox.Show("请选择构件");
                return;
            }

            string jsonString = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
            string oldComponentCode = RvPublic.GetStringFromJsonString(jsonString, "componentCode");
            // Copying needs a numbered source, since the copy's number is derived from existing
            // codes.
            if (String.IsNullOrEmpty(oldComponentCode)) {
                MessageBox.Show("请先进行构件编号");
                return;
            }

            string floorSlabType = RvPublic.GetStringFromJsonString(jsonString, "floorSlabType");
            string floorSlabCode = RvPublic.GetStringFromJsonString(jsonString, "code");
            var floorSlabCodeDic = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(floorSlabCode);
            string prefix = floorSlabCodeDic["codePrifix"];
            // The prefix length and the value 600 are passed to GetMaxCodeNum; the copy is
            // numbered one past the maximum it returns.
            int maxCodeNum = RvPublic.GetMaxCodeNum(doc, floorSlabType, prefix.Length, 600);
            floorSlabCodeDic["codeNum"] = (maxCodeNum + 1).ToString();
            floorSlabCodeDic["isAlteration"] = "True";
            var elemJsonDic = JObject.Parse(jsonString);
            // The code block is a nested object, so it is replaced as an object within the outer
            // record.
            elemJsonDic["code"] = JObject.FromObject(floorSlabCodeDic);
            string newJsonStr = JsonConvert.SerializeObject(elemJsonDic);

            using (Transaction trans = new Transaction(doc, EventName)) {
                try {
                    trans.Start();
                    FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    trans.SetFailureHandlingOptions(failOpt);

                    // The pick happens inside the open transaction, so cancelling it lands in the
                    // catch and rolls back.
                    XYZ pos = uiDoc.Selection.PickPoint("请选择放置点(左下角)");
                    ComponentFactory factory = new CreateFloorSlab(uiDoc, newJsonStr, pos);
                    if (factory.Run()) {
                        // Element 0 is the host that each other cut element is joined to.
                        for (int i = 1; i <= factory.CutElements.Count - 1; i++) {
                            InstanceVoidCutUtils.AddInstanceVoidCut(doc, factory.CutElements[0], factory.CutElements[i]);
                        }
                        AssemblyInstance.Create(doc, factory.AssemblyElemIds, factory.CutElements[0].Category.Id);
                        trans.Commit();
                    } else {
                        // A build that returns false is rolled back silently, with no message.
                        trans.RollBack();
                    }
                } catch (Exception e) {
                    // Cancelling the pick is recognised by this exact message text and is not
                    // reported as an error.
                    if (!e.Message.Equals(
                        "The user aborted the pick operation.")) {
                        MessageBox.Show(EventName + "\n" + e.StackTrace);
                    }
                    trans.RollBack();
                }
            }
        }
    }
}
