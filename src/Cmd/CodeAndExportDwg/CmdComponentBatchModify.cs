/*
 * Lets the user pick several floor slabs, checks that their stored slab data matches, and opens
 * the slab window with that shared data so one edit can apply to all of them. The picking and
 * checks run inside a manual transaction that uses a custom failures preprocessor. The actual
 * change is made later by BatchModifyFloorSlabEvent, which holds the picked elements and is raised
 * from the window through a Revit external event. Any exception shows its message and rolls the
 * transaction back.
 */
using System;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.ExApp;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.UI.CodeAndExportDwg;
using PCBIM.UI.FloorSlab;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentBatchModify : CmdBase
    {
        public override string CommandName => "多选修改";

        protected override void CmdExecute()
        {
            // Stops silently when the floor-plan check fails; any feedback is left to that check.
            if (!RvPublic.CheckFloorPlan(_document))
            {
               
                return;
            }
            
            using (var transcation = new Transaction(_document, CommandName))
            {
                try {
                    transcation.Start();
                    var opts = transcation.GetFailureHandlingOptions();
                    opts.SetFailuresPreprocessor(new RvFailuresPreprocessor());
                    transcation.SetFailureHandlingOptions(opts);

                    // This only reads slab data and opens a modeless window; edits requested in
                    // that window run later through the external event, not inside this
                    // transaction.
                    ComponentBatchModify(_uiDocument);

                    transcation.Commit();

                } catch (Exception ex) {
                    MessageBox.Show(CommandName + "\n" + ex.Message);
                    transcation.RollBack();
                }
            }
        }

        protected override void CmdExecuteEnd()
        {

        }

        private void ComponentBatchModify(UIDocument uiDoc) {

            var elements = RvPublic.GetSelFloorSlabs(uiDoc, "请选择需要修改的构件");
            if (elements.Count == 0) {
                MessageBox.Show("所选构件为空!");
                return;
            }
            // The first non-empty data string becomes the reference for the others. For slabs A, B
            // and C where A has data, B and C are each checked against A, and the first mismatch
            // aborts the whole command. If the first slab has no data, the next slab's data
            // becomes the reference.
            string commonInstanceDataStr = "";
            foreach (Element element in elements) {
                //从实例中读取
                var instanceInfoFromInstance = RvModify.ReadDataInInstance(element, Helper.Public.FloorSlabPublic.SCHEMADATANAME);

                if (!string.IsNullOrEmpty(commonInstanceDataStr))
                {
                    //共模判断
                    if (!RvPublic.FloorSlabCommonMode(commonInstanceDataStr, instanceInfoFromInstance))
                    {
                        MessageBox.Show("所选构件不共模，无法多选修改");
                        return;
                    }
                }
                else
                {
                    commonInstanceDataStr = instanceInfoFromInstance;
                }
            }
            //实例信息是否存在

            if (string.IsNullOrEmpty(commonInstanceDataStr))
            {
                MessageBox.Show("部件中不包含叠合楼板");
                return;
            }
            var instanceInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(commonInstanceDataStr);

            //判断是否编号
            var fileName = instanceInfo.ComponentCode;
            // A slab with an empty component code has not been numbered yet, so the edit is
            // refused.
            if (string.IsNullOrEmpty(fileName))
            {
                MessageBox.Show("请先进行构件编号");
                return;
            }
            //重新生成编号
            instanceInfo.Code.IsAlteration = true;

            // Only one global window is kept, so the previous one is closed before it is replaced.
            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            // Unlike the other commands, no login check gates Show here.
            Subscribe.GlobalWnd = new FloorSlabWnd(uiDoc.Document, JsonConvert.SerializeObject(instanceInfo), true)
            {
                ModifyEvent = ExternalEvent.Create(new BatchModifyFloorSlabEvent(elements))
            };
            Subscribe.GlobalWnd.Show();

        }

    }
}
