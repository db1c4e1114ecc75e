/*
 * Two commands open the floor-slab window for a one-way slab kind, one plain and one truss, and
 * differ only in the FloorSlabType value they pass. Each first requires a floor plan and the
 * global parameters. It then creates external events for creating and for modifying slabs, and
 * replaces the shared global window with the new one. The new window is shown only if its login
 * check passes.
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
    class CmdCommonFloorSlabOneWay : CmdBase
    {
        public override string CommandName => "创建普通单向叠合楼板";

        protected override void CmdExecute()
        {
            // The condition short-circuits, so the global-parameter check does not run when the
            // floor-plan check fails.
            if (!RvPublic.CheckFloorPlan(_document) || !RvPublic.CheckGlobalParam(_document))
            {
                return;
            }

            // The events are created before the old window closes; the modeless window raises them
            // later from outside the Revit API context, which is why ExternalEvent wraps the
            // handlers.
            var createFloorSlabEvent = ExternalEvent.Create(new CreateFloorSlabEvent());
            var modifyFloorSlabEvent = ExternalEvent.Create(new ModifyFloorSlabEvent());

            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }
            Subscribe.GlobalWnd = new FloorSlabWnd(_document, FloorSlabType.普通单向叠合楼板)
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

    [Transaction(TransactionMode.Manual)]
    class CmdTrussFloorSlabOneWay : CmdBase
    {
        public override string CommandName => "创建单向桁架叠合楼板";

        /// <summary>
        /// Both overrides only defer to the base class, so behaviour is the same as not overriding
        /// them.
        /// </summary>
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
            if (!RvPublic.CheckFloorPlan(_document) || !RvPublic.CheckGlobalParam(_document))
            {
                return;
            }

            // These are the same create and modify handlers as in the plain command, typed as
            // BaseEvent before wrapping.
            BaseEvent bim3dCreateHandler = new CreateFloorSlabEvent();
            ExternalEvent exEvent = ExternalEvent.Create(bim3dCreateHandler);

            BaseEvent modifyHandler = new ModifyFloorSlabEvent();
            ExternalEvent modifyExEvent = ExternalEvent.Create(modifyHandler);

            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            Subscribe.GlobalWnd = new FloorSlabWnd(_document, FloorSlabType.单向桁架叠合楼板)
            {
                CreateEvent = exEvent,
                ModifyEvent = modifyExEvent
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
