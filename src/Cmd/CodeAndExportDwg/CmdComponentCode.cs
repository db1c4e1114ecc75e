/*
 * Opens the component-code window after closing any window already held in Subscribe.GlobalWnd,
 * and wires two external events into it: one as the window's create action and one as its modify
 * action.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.ExApp;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentCode : CmdBase
    {
        public override string CommandName => "构件编号";

        protected override void CmdExecute()
        {

            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            var componentCodeEvent = ExternalEvent.Create(new ComponentCodeEvent());
            var componentCodeClearEvent = ExternalEvent.Create(new ComponentCodeClearEvent());

            Subscribe.GlobalWnd = new ComponentCodeWnd(_document)
            {
                CreateEvent = componentCodeEvent,
                ModifyEvent = componentCodeClearEvent
            };
            // The window is stored globally before the login check, so when IsLogin fails it stays
            // referenced but is never shown.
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
