/*
 * Logs the user out after a Yes/No confirmation, but only when frmBase reports an active login;
 * otherwise it does nothing and still returns Succeeded.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.ExApp;
using System.Windows;
using altelor.pcbim;

namespace PCBIM.Cmd.User
{
    [Transaction(TransactionMode.Manual)]
    class CmdUserLogout : CmdBase
    {
        public override string CommandName
        {
            get
            {
                return "退出登录";
            }
        }

        protected override void CmdExecute()
        {
            var form = new frmBase();
            if (form.CheckLogin())
            {
                // Any answer but Yes leaves the session untouched; the check and the logout act on
                // the same frmBase instance.
                MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show("是否退出登录", "提示", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    form.LoginOut();
                }
            }
        }

        protected override void CmdExecuteEnd()
        {
            
        }
    }
}
