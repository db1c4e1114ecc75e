/*
 * Window that wraps a progress bar. The constructor sets the title and exposes the bar through the
 * public field, and SetValue writes straight to the bar, so it must be called on the window's UI
 * thread.
 */
using System.Windows;
using System.Windows.Controls;

namespace PCBIM.UI.Public
{
    /// <summary>
    /// ProgressBarWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessBarWnd : Window
    {
        /// <summary>进度条对象</summary>
        public ProgressBar ProgressBar;

        public ProcessBarWnd(string title,string progressBarName)
        {
            InitializeComponent();            
            this.ProgressBar = this._progressBar;
            this.Title = title;
        }

        public void SetValue(int value)
        {
            this._progressBar.Value = value;
        }
    }
}
