/*
 * Opens the floor-slab window for the 预应力受力叠合楼板 slab type once the floor-plan and global-parameter
 * checks pass, and wires create and modify external events into it. Any window already in
 * Subscribe.GlobalWnd is closed and replaced, and the new one is shown only when its login check
 * passes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.Enum;
using PCBIM.Event;
using PCBIM.Event.FloorSlabEvent;
using PCBIM.ExApp;
using PCBIM.Helper.Revit;
using PCBIM.UI.FloorSlab;

namespace PCBIM.Cmd.CreateComponent
{
    [Transaction(TransactionMode.Manual)]
    class CmdPrestressStressFloorSlab : CmdBase
    {
        public override string CommandName => "预应力受力叠合楼板";

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document) || !RvPublic.CheckGlobalParam(_document))
            {
                return;
            }

            var createFloorSlabEvent = ExternalEvent.Create(new CreateFloorSlabEvent());
            var modifyFloorSlabEvent = ExternalEvent.Create(new ModifyFloorSlabEvent());

            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }
            // Only this FloorSlabType value sets the command apart from its sibling slab commands.
            Subscribe.GlobalWnd = new FloorSlabWnd(_document, FloorSlabType.预应力受力叠合楼板)
            {
                CreateEvent = createFloorSlabEvent,
                ModifyEvent = modifyFloorSlabEvent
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
