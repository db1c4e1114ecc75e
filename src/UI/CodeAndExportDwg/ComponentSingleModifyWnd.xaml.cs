/*
 * Lets the user pick one type by radio button and passes it to an external event. Checking a
 * button stores its content text in _selType. Apply raises ModifyEvent and closes, and
 * GetJsonString returns a JSON object with selType set to that text, or null if no button was
 * checked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using PCBIM.Helper;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ComponentSingleModifyWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ComponentSingleModifyWnd : IWnd
    {
        private string _selType;
        public ComponentSingleModifyWnd()
        {
            InitializeComponent();
        }

        public Autodesk.Revit.UI.ExternalEvent CreateEvent { get; set; }

        public Autodesk.Revit.UI.ExternalEvent ModifyEvent { get; set; }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        public string GetJsonString()
        {
            Dictionary<string, string> parameterDic = new Dictionary<string, string>()
            {
                ["selType"]=_selType
            };
            return JsonConvert.SerializeObject(parameterDic);
        }

        private void _applyBtn_Click(object sender, RoutedEventArgs e)
        {
            ModifyEvent.Raise();
            Close();
        }

        private void _cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RvRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var chk = sender as RadioButton;
            // The button's Content text is the value sent; the last button checked wins.
            _selType = chk.Content.ToString();
        }
    }
}
