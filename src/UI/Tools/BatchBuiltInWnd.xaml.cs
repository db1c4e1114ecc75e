/*
 * Shows the embedded fittings placed on the active view's level, sorted into categories. The
 * constructor reads material codes from the database. When the window loads, it matches the
 * ImportInstance elements on that level against those codes and stores each match's origin under
 * the level name. It then counts the matches per code and sorts them into six grid collections by
 * the label the database returns for each code. Apply raises CreateEvent and closes the window,
 * and GetJsonString returns the stored positions as JSON.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Sql;
using PCBIM.Model.Tools;
using PCBIM.Model.TreeViewItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PCBIM.UI.Tools
{
    /// <summary>
    /// MEP模型/套管预埋窗口
    /// </summary>
    public partial class BatchBuiltInWnd : altelor.pcbim.frmBase, IWnd
    {
        private UIDocument _uiDoc;
        private Document _doc;
        /// <summary>
        /// The caller must set this before Apply is clicked, because _apply_Click raises it without
        /// a null check.
        /// </summary>
        public ExternalEvent CreateEvent { get; set; }
        public ExternalEvent ModifyEvent { get; set; }
        /// <summary>
        /// Material codes loaded by the constructor, which GetBuiltInLayer tests against each
        /// import type name in list order.
        /// </summary>
        private List<string> _builtInfo;
        //记录模型族的种类和坐标
        private Dictionary<string, Dictionary<XYZ, string>> _builtsPosInfo;
        /// <summary>
        /// One collection per grid; SetGridData fills them by label name, and any other label goes
        /// to _others.
        /// </summary>
        private ObservableCollection<BuiltInData> _electricBox;
        private ObservableCollection<BuiltInData> _leakTreasure;
        private ObservableCollection<BuiltInData> _waterFestival;
        private ObservableCollection<BuiltInData> _floorDrain;
        private ObservableCollection<BuiltInData> _drivepipe;
        private ObservableCollection<BuiltInData> _others;

        public BatchBuiltInWnd(UIDocument uiDoc)
        {
            // When CheckLogin fails nothing below runs, so the fields stay null and
            // InitializeComponent is never called.
            if (CheckLogin())
            {
                _uiDoc = uiDoc;
                _doc = uiDoc.Document;
                // The collections must exist before the loop below adds codes to _builtInfo.
                InitializeData();
                InitializeComponent();
                Dispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
                // Removing with a new delegate works because delegates compare equal by target and
                // method.
                Closed += (s, args) => Dispatcher.UnhandledException -= new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
                //从数据库获取模型族信息
                List<Dictionary<string, string>> list = SqlHelper.GetBuiltInFittingInfo(this, null);
                // Every row must carry a materialcode key; indexing a missing key throws
                // KeyNotFoundException.
                foreach (var item in list)
                {
                    _builtInfo.Add(item["materialcode"]);
                }
                // The handler is attached after the codes are loaded, so the matching in
                // BatchBuiltInWnd_Loaded sees them.
                Loaded += BatchBuiltInWnd_Loaded;
            }
        }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception exception = e.Exception;
            TaskDialog taskDialog = new TaskDialog("错误提示");
            taskDialog.MainInstruction = "程序运行过程中遇到一个错误:";
            taskDialog.MainContent = exception.Message + "\n请点击退出中止插件运行！";
            taskDialog.ExpandedContent = exception.StackTrace;
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "继续");
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "退出");
            TaskDialogResult result = taskDialog.Show();
            // Marking the exception handled before the choice is read stops it from propagating
            // whatever the user picks, even if the dialog closes without either link.
            e.Handled = true;
            if (TaskDialogResult.CommandLink1 == result)
            {
            }
            else if (TaskDialogResult.CommandLink2 == result)
            {
                // The handler is detached here on "exit"; after "continue" it keeps catching
                // later errors until the window closes.
                this.Close();
                Dispatcher.UnhandledException -= new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
            }
        }

        private void BatchBuiltInWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // The order matters: GetBuiltInLayer fills _builtsPosInfo, which SetGridData then
            // reads.
            InitializeDataGrid();
            GetBuiltInLayer();
            SetGridData();
        }

        private void SetGridData()
        {
            // Empty when GetBuiltInLayer reached its catch before storing a level entry; the grids
            // then stay empty.
            if (_builtsPosInfo.Count == 0)
                return;
            //对相同名称的型号进行合并
            Dictionary<string, int> elementNumberDic = new Dictionary<string, int>();
            // Only the first level entry is read; GetBuiltInLayer stores one entry per call.
            // Positions are counted per code, for example three origins matched to code A and one
            // to B give A=3 and B=1.
            foreach (KeyValuePair<XYZ, string> item in _builtsPosInfo.ToList()[0].Value)
            {
                if (!elementNumberDic.ContainsKey(item.Value))
                {
                    elementNumberDic.Add(item.Value, 1);
                }
                else
                {
                    // The count is raised by removing the entry and adding it back with one more.
                    int num = elementNumberDic[item.Value];
                    elementNumberDic.Remove(item.Value);
                    elementNumberDic.Add(item.Value, num + 1);
                }
            }
            foreach (var item in elementNumberDic)
            {
                // One database lookup per distinct code, not per placed instance.
                BuiltInFittingItem builtInFittingItem = SqlHelper.GetBuiltInFittingItem(this, item.Key);
                BuiltInData builtInData = new BuiltInData();
                builtInData.Name = builtInFittingItem.DisplayName;
                builtInData.Description = builtInFittingItem.MaterialDiscribe;
                builtInData.Number = item.Value;
                // Labels are compared exactly, so any text not equal to these five goes to
                // _others.
                if (builtInFittingItem.LabelName == "线盒")
                {
                    _electricBox.Add(builtInData);
                }
                else if (builtInFittingItem.LabelName == "地漏")
                {
                    _floorDrain.Add(builtInData);
                }
                else if (builtInFittingItem.LabelName == "排漏宝")
                {
                    _leakTreasure.Add(builtInData);
                }
                else if (builtInFittingItem.LabelName == "止水节")
                {
                    _waterFestival.Add(builtInData);
                }
                else if (builtInFittingItem.LabelName == "套管")
                {
                    _drivepipe.Add(builtInData);
                }
                else
                {
                    _others.Add(builtInData);
                }
            }
            _electricBoxGrid.ItemsSource = _electricBox;
            _leakTreasureGrid.ItemsSource = _leakTreasure;
            _waterFestivalGrid.ItemsSource = _waterFestival;
            _floorDrainGrid.ItemsSource = _floorDrain;
            _drivepipeGrid.ItemsSource = _drivepipe;
            _othersGrid.ItemsSource = _others;
        }

        /// <summary>
        /// 设置DataGrid中各项内容居中
        /// </summary>
        private void InitializeDataGrid()
        {
            // The still-empty collections are bound here, so later adds reach the grids through
            // ObservableCollection change notifications.
            _electricBoxGrid.ItemsSource = _electricBox;
            _leakTreasureGrid.ItemsSource = _leakTreasure;
            _waterFestivalGrid.ItemsSource = _waterFestival;
            _floorDrainGrid.ItemsSource = _floorDrain;
            _drivepipeGrid.ItemsSource = _drivepipe;
            _othersGrid.ItemsSource = _others;
            // One style instance is shared by the text columns of all six grids.
            Style textAlginStyle = new Style(typeof(TextBlock));
            var Setter1 = new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            textAlginStyle.Setters.Add(Setter1);
            // Only DataGridTextColumn entries get the style; other column kinds keep their default
            // look.
            foreach (DataGridColumn column in _electricBoxGrid.Columns)
            {
                var textColumn = column as DataGridTextColumn;
                if (textColumn != null)
                {
                    textColumn.ElementStyle = textAlginStyle;
                }
            }
            foreach (DataGridColumn column in _leakTreasureGrid.Columns)
            {
                var textColumn = column as DataGridTextColumn;
                if (textColumn != null)
                {
                    textColumn.ElementStyle = textAlginStyle;
                }
            }
            foreach (DataGridColumn column in _waterFestivalGrid.Columns)
            {
                var textColumn = column as DataGridTextColumn;
                if (textColumn != null)
                {
                    textColumn.ElementStyle = textAlginStyle;
                }
            }
            foreach (DataGridColumn column in _floorDrainGrid.Columns)
            {
                var textColumn = column as DataGridTextColumn;
                if (textColumn != null)
                {
                    textColumn.ElementStyle = textAlginStyle;
                }
            }
            foreach (DataGridColumn column in _drivepipeGrid.Columns)
            {
                var textColumn = column as DataGridTextColumn;
                if (textColumn != null)
                {
                    textColumn.ElementStyle = textAlginStyle;
                }
            }
            foreach (DataGridColumn column in _othersGrid.Columns)
            {
                var textColumn = column as DataGridTextColumn;
                if (textColumn != null)
                {
                    textColumn.ElementStyle = textAlginStyle;
                }
            }
        }

        private void InitializeData()
        {
            _builtInfo = new List<string>();
            _builtsPosInfo = new Dictionary<string, Dictionary<XYZ, string>>();
            _electricBox = new ObservableCollection<BuiltInData>();
            _leakTreasure = new ObservableCollection<BuiltInData>();
            _waterFestival = new ObservableCollection<BuiltInData>();
            _floorDrain = new ObservableCollection<BuiltInData>();
            _drivepipe = new ObservableCollection<BuiltInData>();
            _others = new ObservableCollection<BuiltInData>();
        }

        /// <summary>
        /// 获取当前链接文件中与预埋件相关的信息
        /// </summary>
        private void GetBuiltInLayer()
        {
            //找到所有的已经导入的dwg链接
            FilteredElementCollector collector = new FilteredElementCollector(_doc).OfClass(typeof(ImportInstance));
            try
            {
                // GenLevel is null for views that are not tied to a level, so this line throws and
                // the catch shows the message, and no level entry is stored.
                ElementId levelId = _doc.ActiveView.GenLevel.Id;
                Dictionary<XYZ, string> positionInfo = new Dictionary<XYZ, string>();
                foreach (ImportInstance instance in collector)
                {
                    // Only instances whose LevelId equals the active view's level are considered.
                    if (instance.LevelId == levelId)
                    {
                        //根据dwg链接的路径(fullname)找到其所在的文件
                        ElementId eleId = instance.GetTypeId();

                        Element element = _doc.GetElement(eleId);
                        // Matching uses the name of the type element, not of the instance.
                        string name = element.Name;
                        foreach (var item in _builtInfo)
                        {
                            // This is a substring test and the first hit wins: with codes AB then
                            // ABC in that order, a name containing ABC is recorded as AB.
                            if (name.Contains(item))
                            {
                                XYZ position = instance.GetTransform().Origin;
                                // If the dictionary already holds an equal key, Add throws; the
                                // catch then reports it and the whole level is dropped.
                                positionInfo.Add(position, item);
                                break;
                            }
                        }
                    }
                }
                string levelName = _doc.GetElement(levelId).Name;
                // Add throws if this level name is already present, and the catch reports that.
                _builtsPosInfo.Add(levelName, positionInfo);
            }
            catch (Exception ex)
            {
                //系统中未上传模型族参数
                MessageBox.Show(ex.Message);
            }
        }

        private void _apply_Click(object sender, RoutedEventArgs e)
        {
            // Raise only queues the external event for Revit to run later; the event reports when
            // the embedding is done.
            CreateEvent.Raise();
            // The window closes right after Raise, before the queued event runs.
            this.Close();
        }

        public string GetJsonString()
        {
            // Json.NET writes dictionary keys as property names, so each level name and each XYZ
            // position appears in string form.
            return JsonConvert.SerializeObject(_builtsPosInfo);
        }

        private void _cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The IWnd members forward to the Window methods of the same names.
        /// </summary>
        void IWnd.Show() => this.Show();
        bool? IWnd.ShowDialog() => this.ShowDialog();
        void IWnd.Close() => this.Close();
    }
}
