/*
 * Opens the floor slab window for the ordinary two-way composite slab type, after checking the
 * active document with two RvPublic helpers and stopping without a message here if either fails.
 * It creates one external event for creating slabs and one for modifying them, and hands both to
 * the window. The new window replaces whatever window the shared GlobalWnd held.
 */
using System.IO;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Event.FloorSlabEvent;
using static PCBIM.ExApp.Subscribe;
using PCBIM.Helper.Revit;
using PCBIM.UI.FloorSlab;

namespace PCBIM.Cmd.CreateComponent
{
    //普通双向叠合楼板
    [Transaction(TransactionMode.Manual)]
    class CmdCommonFloorSlabBothWay : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "创建普通双向叠合楼板";
            }
        }

        protected override void CmdExecute()
        {
            if (!RvPublic.CheckFloorPlan(_document))
            {
                return;
            }

            if (!RvPublic.CheckGlobalParam(_document))
            {               
                return;
            }

            Autodesk.Revit.UI.ExternalEvent createFloor =Autodesk.Revit.UI.ExternalEvent.Create(new CreateFloorSlabEvent());
       
            var modifyFloorEvent = new ModifyFloorSlabEvent();
            ExternalEvent modifyFloor = ExternalEvent.Create(modifyFloorEvent);

            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }
            //普通双向叠合楼板
            GlobalWnd = new FloorSlabWnd(_document,Enum.FloorSlabType.普通双向叠合楼板);
            GlobalWnd.CreateEvent = createFloor;
            GlobalWnd.ModifyEvent = modifyFloor;

            // Show is modeless, so this command returns while the window stays open; the window
            // reaches the document later through the two external events.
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
