using System.Windows.Controls;
using Autodesk.Revit.UI;
using PCBIM.Helper.Wpf;

namespace PCBIM.UI
{
    /// <summary>
    ///     窗口接口类
    /// </summary>
    internal interface IWnd
    {
        /// <summary>
        ///     创建事件
        /// </summary>
        ExternalEvent CreateEvent { get; set; }

        /// <summary>
        ///     修改事件
        /// </summary>
        ExternalEvent ModifyEvent { get; set; }

        /// <summary>
        ///     加载界面接口
        /// </summary>
        void Show ();

        /// <summary>
        ///     强制显示加载界面接口
        /// </summary>
        bool? ShowDialog ();

        /// <summary>
        ///     获取降序Json字符串
        /// </summary>
        string GetJsonString ();

        /// <summary>
        ///     关闭窗口
        /// </summary>
        void Close ();

        /// <summary>
        /// 是否登录
        /// </summary>
        bool IsLogin();
    }
}
