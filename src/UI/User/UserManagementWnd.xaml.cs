/*
 * Shows a user-management window whose bindings read from the given UserData.
 */
namespace PCBIM.UI.User
{
    using UI.Tools;
    using Model.User;
    using System.Windows;
    using Model.Tools;

    /// <summary>
    /// UserManagementWnd.xaml 的交互逻辑
    /// </summary>
    public partial class UserManagementWnd : altelor.pcbim.frmBase
    {
        public UserManagementWnd(UserData userData)
        {
            InitializeComponent();
            DataContext = userData;
        }

        private void RvButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; WPF throws
            // InvalidOperationException if the window was opened with Show.
            DialogResult = true;
        }
    }
}
