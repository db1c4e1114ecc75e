/*
 * Opens the global parameter settings window, closing any window already held in the shared
 * GlobalWnd first. It gives the window an external event wrapping CreateGlobalParameterEvent, so
 * the window can change the document after this command ends. The window is shown only when
 * IsLogin returns true, and unlike the slab commands no document check runs before it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Event.SettingEvent;
using static PCBIM.ExApp.Subscribe;
using PCBIM.Helper.Revit;
using PCBIM.UI.Set;
using System.Windows.Forms;
using altelor.pcbim;

namespace PCBIM.Cmd.Set
{
    [Transaction(TransactionMode.Manual)]
    class CmdGlobalParamSet : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "全局参数";
            }
        }

        protected override void CmdExecute()
        {
            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }
            var ev = new CreateGlobalParameterEvent();
            ExternalEvent ee = ExternalEvent.Create(ev);
            GlobalWnd = new GlobalParamSetWnd(_document);
            GlobalWnd.CreateEvent = ee;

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
