/*
 * Copies one selected floor slab to a point the user picks. The slab's stored data is read and,
 * when it already has a component code, the copy gets the next free code number so it does not
 * reuse that code. Inside one transaction, CreateFloorSlab builds the copy from the data and the
 * point. Each extra cut element is then joined to the first by a void cut, and the created
 * elements are grouped into an assembly. A failed Run rolls everything back.
 */
using System;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Factory;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.Service;
using Element = Autodesk.Revit.DB.Element;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentCopy : CmdBase
    {
        public override string CommandName => "构件复制";

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
                return;
            }

            Element modelElement = RvPublic.GetSelFloorSlab(_uiDocument, "请选择要复制的构件");
            if (modelElement == null) {
                MessageBox.Show("请选择构件");
                return;
            }

            var instanceInfoData = RvModify.ReadDataInInstance(modelElement, Helper.Public.FloorSlabPublic.SCHEMADATANAME);
            FloorSlabInfoData info = JsonConvert.DeserializeObject<FloorSlabInfoData>(instanceInfoData);
            var code = info.ComponentCode;
            if (!string.IsNullOrEmpty(code))
            {
                var floorSlabTypeName = info.FloorSlabType.Name;
                var codePrifix = info.Code.CodePrifix;
                // The next number is one more than the largest found for this slab type and prefix
                // length; if the largest existing number is 12, the copy gets 13.
                var maxCodeNum = RvPublic.GetMaxCodeNum(_document, floorSlabTypeName, codePrifix.Length, 600);
                info.Code.CodeNum = maxCodeNum + 1;
                info.Code.IsAlteration = true;
            }

            using (var transcation = new Transaction(_document, CommandName))
            {
                try {
                    transcation.Start();
                    var opts = transcation.GetFailureHandlingOptions();
                    opts.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    transcation.SetFailureHandlingOptions(opts);

                    // The point is picked after Start, so cancelling the pick throws into the
                    // catch, which rolls back the open transaction.
                    XYZ pickedPoint = _uiDocument.Selection.PickPoint("请选择放置点(左下角)");

                    ComponentFactory componentFactory = new CreateFloorSlab(_uiDocument, JsonConvert.SerializeObject(info), pickedPoint);
                    if (componentFactory.Run()) {
                        // The loop runs for indices 1 to Count-1, so element 0 receives a void cut
                        // from each of the others; with three cut elements it adds cuts 0–1 and
                        // 0–2.
                        for (int i = 1; !(i> componentFactory.CutElements.Count-1) ; i++) {
                            InstanceVoidCutUtils.AddInstanceVoidCut(_document, componentFactory.CutElements[0], componentFactory.CutElements[i]);
                        }

                        // The assembly's naming category is taken from the first cut element.
                        AssemblyInstance assembly = AssemblyInstance.Create(_document, componentFactory.AssemblyElemIds, componentFactory.CutElements[0].Category.Id);

                        transcation.Commit();
                    }
                    else {
                        transcation.RollBack();
                    }

                } catch (Exception ex) {

                    // A cancelled pick is recognised by its exception message and rolled back
                    // without a message box; any other error shows its stack trace.
                    if (!ex.Message.Equals("The user aborted the pick operation."))
                    {
                        MessageBox.Show(CommandName + "\n" + ex.StackTrace);
                    }
                    transcation.RollBack();
                }
            }
        }

        protected override void CmdExecuteEnd()
        {

        }
    }
}
