/*
 * Replaces any open global window with a component viewer built on the active UI document, and
 * shows it only when the viewer's login check passes.
 */
using Autodesk.Revit.Attributes;
using PCBIM.ExApp;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentInfoShow : CmdBase
    {
        public override string CommandName => "查看器";

        protected override void CmdExecute()
        {
            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            Subscribe.GlobalWnd = new ComponentInfoShowWnd(_uiDocument);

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
