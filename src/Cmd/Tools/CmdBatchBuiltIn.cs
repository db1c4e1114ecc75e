/*
 * Opens the batch embedding window once the floor plan check on the active document passes, wiring
 * it to an external event that wraps BatchBuiltInEvent. Any window in the shared GlobalWnd is
 * closed first, and the new window is shown only when IsLogin returns true.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Event.Tools;
using static PCBIM.ExApp.Subscribe;
using PCBIM.Helper.Revit;
using PCBIM.UI.Tools;

namespace PCBIM.Cmd.Tools
{
    [Transaction(TransactionMode.Manual)]
    class CmdBatchBuiltIn : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "批量预埋";
            }
        }

        protected override bool CmdCanExecute()
        {
            return base.CmdCanExecute();
        }
        protected override void CmdExecuteBefore()
        {
            base.CmdExecuteBefore();
        }
        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
                return;
            }

            var ev = new BatchBuiltInEvent();
            ExternalEvent ee = ExternalEvent.Create(ev);
            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }
            // This window gets the UI document rather than the Document, unlike the settings
            // windows.
            GlobalWnd = new BatchBuiltInWnd(_uiDocument);
            GlobalWnd.CreateEvent = ee;
            if (GlobalWnd.IsLogin())
            {
                GlobalWnd.Show();
            }

        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }
}
