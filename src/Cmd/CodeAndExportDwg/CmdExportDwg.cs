using Autodesk.Revit.Attributes;
using PCBIM.ExApp;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdExportDwg : CmdBase
    {
        public override string CommandName => "出图";

        protected override void CmdExecute()
        {
            if (Subscribe.GlobalWnd != null)
            {
                Subscribe.GlobalWnd.Close();
            }

            // The window exports by itself through ExportDwgEvent, so it is given no events.
            Subscribe.GlobalWnd = new ExportDwgWnd(_document);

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
