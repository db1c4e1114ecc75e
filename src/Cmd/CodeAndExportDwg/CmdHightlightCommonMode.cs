using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.Helper.Revit;

namespace PCBIM.Cmd.CodeAndExportDwg
{
    [Transaction(TransactionMode.Manual)]
    class CmdHightlightCommonMode : CmdBase
    {
        public override string CommandName => "查看共模构件";

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
                return;
            }

            // No window: the event asks for the slab itself and selects its common-mode slabs.
            ExternalEvent.Create(new HightlightCommonModeEvent()).Raise();
        }

        protected override void CmdExecuteEnd()
        {

        }
    }
}
