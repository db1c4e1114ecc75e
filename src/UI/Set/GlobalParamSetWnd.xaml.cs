/*
 * Settings window for the document's GlobalParam global parameter. On load it reads the stored
 * string and gives it to a floor-slab control shown in the main border. GetJsonString forwards to
 * whichever control is active, so it works only after Window_Loaded or the floor-slab button has
 * created one. Saving raises CreateEvent, which the owner must assign first, and then closes.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PCBIM.Helper.Revit;
using PCBIM.Helper.RvControl;
using System.Windows;
using System.Windows.Controls;

namespace PCBIM.UI.Set
{
    /// <summary>
    /// GlobalParamSetWnd.xaml 的交互逻辑
    /// </summary>
    public partial class GlobalParamSetWnd : altelor.pcbim.frmBase, IWnd
    {
        private BaseUserCtrl _activeUserCtrl;
        private Document _doc;
        private string _globalParamJson;
        public ExternalEvent CreateEvent { get; set; }
        public ExternalEvent ModifyEvent { get; set; }
        public GlobalParamSetWnd(Document doc)
        {
            this.InitializeComponent();
            this._doc = doc;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The value is read once per load. The button handler rebuilds the control from this
            // cached string, so edits made in the previous control are not carried over.
            _globalParamJson = RvModify.GetGlobalParameterValue(this._doc, "GlobalParam");
            _activeUserCtrl = new FloorSlabGlobalParamCtrl(_globalParamJson);
            this._mainBorder.Child = this._activeUserCtrl;
        }
        private void _floorSlabBtn_Click(object sender, RoutedEventArgs e)
        {
            _activeUserCtrl = new FloorSlabGlobalParamCtrl(this._globalParamJson);
            this._mainBorder.Child = this._activeUserCtrl;
        }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        public string GetJsonString()
        {
            return this._activeUserCtrl.GetJsonString();
        }

        private void _saveBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Raise only queues the request, and Revit runs the handler later, after this window
            // has closed. Anything the handler reads from this window therefore comes from its
            // closed controls.
            this.CreateEvent.Raise();
            this.Close();
        }

        private void _cancelBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
