using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.ExApp;
using PCBIM.Helper.Revit;
using PCBIM.UI.CodeAndExportDwg;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdComponentSingleModify : CmdBase
    {
        public override string CommandName => "单选修改";

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
                return;
            }

            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            // The window only picks the range; the event then asks for the slab and opens the slab
            // form with the modify event that fits that range.
            ExternalEvent componentSingleModifyEvent = ExternalEvent.Create(new ComponentSingleModifyEvent());
            Subscribe.GlobalWnd = new ComponentSingleModifyWnd()
            {
                ModifyEvent = componentSingleModifyEvent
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
