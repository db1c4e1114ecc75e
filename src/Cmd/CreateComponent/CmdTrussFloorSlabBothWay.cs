/*
 * Opens the floor-slab window for the 双向桁架叠合楼板 type once the floor-plan and global-parameter
 * checks pass. A create handler and a modify handler are each wrapped in a Revit external event
 * and attached to the window. The new window replaces any window already held in
 * Subscribe.GlobalWnd and is shown only when its login check passes.
 */
using System.Windows;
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
    class CmdTrussFloorSlabBothWay : CmdBase
    {
        public override string CommandName => "创建双向桁架叠合楼板";

        /// <summary>
        /// These two overrides only call the base class and add no behaviour of their own.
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

            BaseEvent bim3dCreateHandler = new CreateFloorSlabEvent();
            ExternalEvent exEvent = ExternalEvent.Create(bim3dCreateHandler);

            BaseEvent modifyBimPrestressCreateHandler = new ModifyFloorSlabEvent();
            ExternalEvent modifyExEvent = ExternalEvent.Create(modifyBimPrestressCreateHandler);

            // Closing the old window before assigning the new one keeps a single shared window
            // open at a time.
            if (Subscribe.GlobalWnd != null) {
                Subscribe.GlobalWnd.Close();
            }

            Subscribe.GlobalWnd = new FloorSlabWnd(_document, FloorSlabType.双向桁架叠合楼板)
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
