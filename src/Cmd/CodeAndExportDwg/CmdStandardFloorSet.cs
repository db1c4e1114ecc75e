using Autodesk.Revit.Attributes;
using PCBIM.ExApp;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdStandardFloorSet : CmdBase
    {
        public override string CommandName => "标准层设置";

        protected override void CmdExecute()
        {
            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            // The window saves the standard floors itself through SqlHelper, so it gets no event.
            Subscribe.GlobalWnd = new StandardFloorSetWnd(_document);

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
