/*
 * Modal yes/no prompt. The constructor sets the message and blocks in ShowDialog, so when
 * construction returns the caller reads value. value is true only if the apply handler closed the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PCBIM.UI.Public
{
    /// <summary>
    /// PCBIMMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class PCBIMMessageBox : Window
    {

        public Boolean value = false;

        public PCBIMMessageBox(String message)
        {
            InitializeComponent();
            this._message.Text = message;
            this.ShowDialog();
        }

        private void _apply_Click(object sender, RoutedEventArgs e)
        {
            this.value = true;
            this.Close();
        }

        private void _cancle_Click(object sender, RoutedEventArgs e)
        {
            this.value = false;
            this.Close();
        }
    }
}
