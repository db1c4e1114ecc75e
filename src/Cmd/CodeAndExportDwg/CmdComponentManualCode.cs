/*
 * Lets the user pick a single floor slab for manual numbering and opens the manual-code window.
 * The window's create action is ComponentManualCodeEvent, raised as a Revit external event, and
 * the window is shown only after its login check passes.
 */
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.ExApp;
using PCBIM.Helper.Revit;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentManualCode : CmdBase
    {
        public override string CommandName => "手动编号";

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
               
                return;
            }

            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            // The picked slab goes into the shared Subscribe.GlobalElement, and neither the event
            // nor the window is handed it here, so that field is the only link to it. When nothing
            // is picked, the field is left null.
            Subscribe.GlobalElement = RvPublic.GetSelFloorSlab(_uiDocument, "请选择需要手动编号的构件");
            if (Subscribe.GlobalElement == null) {
                MessageBox.Show("请选择构件");
                return;
            }

            ExternalEvent componentManualCodeEvent =  ExternalEvent.Create(new ComponentManualCodeEvent());
            Subscribe.GlobalWnd = new ComponentManualCodeWnd(_document)
            {
                CreateEvent = componentManualCodeEvent
            };
            if (Subscribe.GlobalWnd.IsLogin())
            {
                Subscribe.GlobalWnd.Show();
            }
        }

        protected override void CmdExecuteEnd()
        {

        }
    }
}
