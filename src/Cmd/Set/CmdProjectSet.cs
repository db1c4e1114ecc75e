/*
 * Opens the project information window on the active document with an external event wrapping
 * ProjectSetEvent, replacing any window in the shared GlobalWnd and showing the new one only when
 * IsLogin returns true.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Event.SettingEvent;
using static PCBIM.ExApp.Subscribe;
using PCBIM.UI.Set;
using altelor.pcbim;

namespace PCBIM.Cmd.Set
{
    [Transaction(TransactionMode.Manual)]
    class CmdProjectSet : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "项目信息查看";
            }
        }

        /// <summary>
        /// Both overrides only call the base, so the command always proceeds and does nothing extra
        /// before CmdExecute.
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
            var ev =new ProjectSetEvent();
            ExternalEvent ee = ExternalEvent.Create(ev);
            if (GlobalWnd != null)
            {
                GlobalWnd.Close();
            }
            GlobalWnd = new ProjectSetWnd(_document);
            GlobalWnd.CreateEvent = ee;

            if(GlobalWnd.IsLogin())
            {
                GlobalWnd.Show();
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }
}
