/*
 * Shows the user management dialog to a logged-in user and offers to log out. When frmBase reports
 * a login, the dialog gets the user name with a fixed masked password. A true DialogResult leads
 * to a Yes/No prompt, and Yes calls LoginOut.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using PCBIM.ExApp;
using PCBIM.Model.User;
using PCBIM.UI.User;
using System;
using System.Windows;
using altelor.pcbim;

namespace PCBIM.Cmd.User
{
    [Transaction(TransactionMode.Manual)]
    class CmdUserLogin : CmdBase
    {
        public override string CommandName
        {
            get
            {

                return "用户登录";
            }
        }

        protected override void CmdExecute()
        {
            var form = new frmBase(false);
            if (form.CheckLogin())
            {
                UserData data = new UserData()
                {
                    UserName = form.UserName,
                    Password = "●●●●●●",
                    Version = "1.0.6",
                    UpdataContent = ""
                };
                UserManagementWnd wnd = new UserManagementWnd(data);
                // ShowDialog blocks until the window closes, so DialogResult is final when it is
                // tested below.
                wnd.ShowDialog();
                if (wnd.DialogResult == true)
                {
                    MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show("是否退出登录", "提示", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        form.LoginOut();
                    }
                }
            }
            else
            {
                form = new frmBase();

            }
        }

        /// <summary>
        /// Runs from CmdBase's finally block, so the simulated double-click happens after every
        /// run, including failed ones.
        /// </summary>
        protected override void CmdExecuteEnd()
        {
            //防止破坏用户登录状态
            WindowsHelper.mouse_LeftDoubleClick();
        }
    }
}
