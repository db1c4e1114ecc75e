/*
 * Project settings window that looks up a project code in the prefabrication database. It fills
 * the project name, seismic grade, building list and floor count, and lists floors and precast
 * types in two grids. The constructor loads type lookup tables and the code saved in the
 * ProjectInfo global parameter, and the Loaded handler re-checks that saved code. Leaving the code
 * box, closing the building drop-down or selecting a floor re-queries the database and refreshes
 * the grids. _exist records whether the current code was found; confirm raises CreateEvent only
 * when it is true, and GetJsonString serialises the form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using PCBIM.Model;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.RvControl;
using System.Windows.Markup;



namespace PCBIM.UI.Set
{
    /// <summary>
    /// ProjectSetWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectSetWnd:altelor.pcbim.frmBase, IWnd
    {
        

        /// <summary>
        /// Holds the JSON read from ProjectInfo. GetProgectCode expects the keys projectCode and
        /// buildingNo in it.
        /// </summary>
        private String projectInfo;
        /// <summary>
        /// Last building number chosen, kept apart from the combo box so it survives the combo's
        /// ItemsSource being replaced. The lookup restores it if the new building list still
        /// contains it, and otherwise falls back to the first entry.
        /// </summary>
        private String buildingNo;

        Document _doc;

        #region
        /// <summary>
        /// Filled once in the constructor by GetPrefabricateInfo with different selector strings.
        /// Only typeInfoByCode is read in this file: it maps a prefabricatetype code to the text
        /// shown in the type grid, and an unknown code throws KeyNotFoundException.
        /// </summary>
        private Dictionary<String, String> typeInfoByCode;
        private Dictionary<String, String> typeInfoByName;
        private Dictionary<String, String> typeInfoById;
        private Dictionary<String, String> typeInfoCodeAndPaId;

        #endregion

        /// <summary>
        /// _confirm_Click calls this field directly, so the event must be assigned before the user
        /// can confirm.
        /// </summary>
        public ExternalEvent _createEvt;
        public ExternalEvent CreateEvent
        {
            get { return _createEvt; }
            set { _createEvt = value; }
        }
        public ExternalEvent _modifyEvt;
        public ExternalEvent ModifyEvent
        {
            get { return _modifyEvt; }
            set { _modifyEvt = value; }
        }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        /// <summary>
        /// Bound as ItemsSource in the grid initialisers. The handlers clear and refill these
        /// collections in place, so the bindings never need to be set again.
        /// </summary>
        private ObservableCollection<PCType> _typeGridData = new ObservableCollection<PCType>();

        private ObservableCollection<FloorAssembly> _assemblyGridData = new ObservableCollection<FloorAssembly>();
        /// <summary>
        /// True only after the entered code was found in the database; it gates _confirm_Click.
        /// </summary>
        bool _exist = false;
        public List<Dictionary<string, int>> _floorInfo = new List<Dictionary<string, int>>();

        public ProjectSetWnd(Document doc)
        {
            // When CheckLogin fails, none of the setup runs: _doc stays null, InitializeComponent
            // is skipped and Loaded is never subscribed.
            if (CheckLogin())
            {
                this._doc = doc;

                // The handler goes on the UI thread's dispatcher, which other windows on that
                // thread share, so it is detached on Closed to keep it from outliving this window.
                this.Dispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
                this.Closed += (s, args) => this.Dispatcher.UnhandledException -= new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
                // These lookups run before InitializeComponent. The grid initialisers after it
                // need the named grids to already exist.
                this.typeInfoByCode = SqlHelper.GetPrefabricateInfo(this, "code");
                this.typeInfoById = SqlHelper.GetPrefabricateInfo(this, "id");
                this.typeInfoByName = SqlHelper.GetPrefabricateInfo(this, "name");
                this.typeInfoCodeAndPaId = SqlHelper.GetPrefabricateInfo(this, "codeAndPaId");
                
                this.InitializeComponent();

                this._assemblyGridInitialize();
                this._typeGridInitialize();

                this.projectInfo = RvModify.GetGlobalParameterValue(doc, "ProjectInfo");

                // Checking the saved code waits until Loaded, when the named boxes exist and can
                // take focus.
                this.Loaded += new RoutedEventHandler(ProjectSet_Loaded);
            }
        }

        /// <summary>
        /// Shows any exception that reaches the dispatcher in a Revit TaskDialog, with the stack
        /// trace as expandable text. Handled is set before the choice is acted on, so Continue
        /// keeps the window running and Exit closes it.
        /// </summary>
        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //处理未在UI线程中处理的异常
            //指示异常已处理以防止应用程序停止
            Exception exception = e.Exception;
            TaskDialog taskDialog1 = new TaskDialog("错误提示");
            taskDialog1.MainInstruction = "程序运行过程中遇到一个错误:";
            taskDialog1.MainContent = exception.Message + "\n请点击退出中止插件运行！";
            taskDialog1.ExpandedContent = exception.StackTrace;
            taskDialog1.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "继续");
            taskDialog1.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "退出");
            TaskDialogResult result = taskDialog1.Show();
            e.Handled = true;
            if (TaskDialogResult.CommandLink1 == result)
            {
                
            }
            else if (TaskDialogResult.CommandLink2 == result)
            {
                this.Close();
                this.Dispatcher.UnhandledException -= new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.Dispatcher_UnhandledException);
                return;
            }
        }

        void ProjectSet_Loaded(Object sender, EventArgs e)
        {
            if (CheckLogin())
            {

                GetProgectCode();
            }

        }

        /// <summary>
        /// Restores the form from projectInfo. A code found in the database restores the building
        /// number, floor count and grids and sets _exist. A code not found clears the code box and
        /// projectInfo and leaves _exist false.
        /// </summary>
        void GetProgectCode()
        {
            // projectInfo is empty when the global parameter is missing or after a rejected code.
            if (!string.IsNullOrEmpty(projectInfo)) //工程编号键存在
            {
                // A missing projectCode or buildingNo key throws KeyNotFoundException below.
                Dictionary<String, String> projectCodeInfo = JsonConvert.DeserializeObject<Dictionary<String, String>>(projectInfo);

                if (projectCodeInfo.Count != 0) //工程编号有内容
                {
                    this._projectCode.Text = projectCodeInfo["projectCode"];

                    if (SqlHelper.GetProjectInfo(this, projectCodeInfo["projectCode"]).Count == 0)//工程编号不在预制构件系统中
                    {
                        MessageBox.Show("项目编号: " + this._projectCode.Text + " 不在系统中！");
                        this._projectCode.Text = "";
                        projectInfo = "";
                        _exist = false;
                    }
                    else //工程编号在预制构件系统中
                    {
                        // Moving focus to the building box takes it off the code box before the
                        // saved building number is written, so leaving the code box is handled
                        // first.
                        this._projectCode.Focus();
                        this._buildingNo.Focus();
                        this._buildingNo.Text = projectCodeInfo["buildingNo"]; 
                        /* 因为后来点击界面中的工程编号输入框重新选楼栋号出现楼栋号填写错误的问题，
                         * 所以增设一个中间值
                         */
                        this.buildingNo = this._buildingNo.Text; 

                        //刷新楼层数
                        List<Dictionary<String, String>> temp = SqlHelper.BuildingInfoGet(this, this._projectCode.Text);
                        // temp is fetched before this check. The loop takes the first row whose
                        // buildingno matches and then stops.
                        if (!String.IsNullOrEmpty(_projectCode.Text))
                        {
                            foreach (Dictionary<String, String> item in temp)
                            {
                                if (item["buildingno"].Equals(this._buildingNo.Text))
                                {
                                    this._floorNums.Text = item["floornum"];
                                    break;
                                }
                            }
                            /* 刷新右边的datagrid数据
                             * 因为当点击“输入”项目参数按钮时，右边的datagrid的数据不跟着刷新，所以需要刷新。
                             */
                            this.RefreshRightDataGrid();
                        }
                        // Set even when no row matched the building, so confirm depends only on
                        // the code existing.
                        _exist = true;
                    }
                }
            }
        }



        /// <summary>
        /// 装配式建筑 组件dataGrid初始化
        /// </summary>
        private void _assemblyGridInitialize()
        {
            // Columns come from XAML because auto-generation is off, and users cannot add rows or
            // resize rows or columns.
            this._assemblyGrid.AutoGenerateColumns = false;
            this._assemblyGrid.CanUserResizeColumns = false;
            this._assemblyGrid.CanUserResizeRows = false;
            this._assemblyGrid.ItemsSource = this._assemblyGridData;
            this._assemblyGrid.CanUserAddRows = false;
            //居中设置
            Style elementStytle = new Style(typeof(TextBlock));
            Setter setter = new Setter(TextBlock.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);
            elementStytle.Setters.Add(setter);
            foreach (var col in this._assemblyGrid.Columns)
            {
                DataGridTextColumn column = col as DataGridTextColumn;
                if (column != null)
                {
                    column.ElementStyle = elementStytle;
                }
            }
            
        }

        private void _typeGridInitialize()
        {
            // Same setup as _assemblyGridInitialize, bound to _typeGridData.
            this._typeGrid.AutoGenerateColumns = false;
            this._typeGrid.CanUserResizeColumns = false;
            this._typeGrid.CanUserResizeRows = false;
            this._typeGrid.ItemsSource = this._typeGridData;
            this._typeGrid.CanUserAddRows = false;
            //居中设置
            Style elementStytle = new Style(typeof(TextBlock));
            Setter setter = new Setter(TextBlock.HorizontalAlignmentProperty, System.Windows.HorizontalAlignment.Center);
            elementStytle.Setters.Add(setter);
            foreach (var col in this._typeGrid.Columns)
            {
                DataGridTextColumn column = col as DataGridTextColumn;
                if (column != null)
                {
                    column.ElementStyle = elementStytle;
                }
            }
        }

        /// <summary>
        /// 刷新右边的datagrid数据
        /// </summary>
        private void RefreshRightDataGrid()
        {
            // Rebuilds both grids for the current code and building. Floor rows are numbered from
            // the collection count before each add, so the third row gets Number "3".
            this._assemblyGridData.Clear();
            //数据库里提取楼栋的每一层的楼层号，标高，层高和组件数
            List<Dictionary<String, String>> floorInfo = SqlHelper.FloorInfoGet(this, _projectCode.Text, _buildingNo.Text);
            foreach (Dictionary<String, String> dict in floorInfo)
            {
                FloorAssembly fa = new FloorAssembly();
                fa.Number = (this._assemblyGridData.Count + 1).ToString();
                fa.FloorNums = dict["floorno"];
                fa.StoreyHeight = dict["floorheight"];
                fa.StrElevation = dict["elevation"];
                fa.IsStrengthenArea = dict["strengthenarea"];
                this._assemblyGridData.Add(fa);
            }

            //每一层的预制构件类型，组件种类数，混凝土强度等级，钢筋种类数，钢筋等级
            //刷新datagrid
            this._typeGridData.Clear();

            try //防止datagrid索引越界而报错
            {
                // The type grid starts with the first floor's types. If no floors come back,
                // _assemblyGridData[0] throws ArgumentOutOfRangeException, and the empty catch
                // leaves the type grid empty; it also absorbs an unknown prefabricatetype code.
                List<Dictionary<String, String>> prefabInfo = SqlHelper.PrefabricateInfoGet(this, _assemblyGridData[0].FloorNums, _projectCode.Text, _buildingNo.Text);
                foreach (Dictionary<String, String> dict in prefabInfo)
                {
                    PCType pc = new PCType();
                    pc.ParentType = this.typeInfoByCode[dict["prefabricatetype"]];
                    pc.ConcreteGrade = dict["concretelabel"];
                    this._typeGridData.Add(pc);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// An empty or unknown code resets the form and _exist. A found code fills the name and
        /// seismic grade, rebuilds the building list, picks a building and refreshes the floor
        /// count and grids.
        /// </summary>
        private void _projectCode_LostFocus(object sender, RoutedEventArgs e)
        {

            string tm = this._projectCode.Text;
            if (string.IsNullOrEmpty(tm))
            {
                this._assemblyGridData.Clear();
                this._typeGridData.Clear();

                this._projectName.Text = "";
                // A string used as ItemsSource is read as its characters, so an empty string gives
                // an empty list and clears the drop-down.
                this._buildingNo.ItemsSource = "";
                this._floorNums.Text = "";
                this._seismicGradeCombx.Text = "";
                _exist = false;
                return;
            }
            // 根据工程编号填写左边的基本信息
            List<Dictionary<String, String>> result = SqlHelper.GetProjectInfo(this, tm);
            if (result.Count == 0)
            {
                MessageBox.Show("该项目编号不存在，请重新输入！");
                this._assemblyGridData.Clear();
                this._typeGridData.Clear();

                this._projectName.Text = "";
                this._buildingNo.ItemsSource = "";
                this._floorNums.Text = "";
                this._seismicGradeCombx.Text = "";
                _exist = false;
                return;    // 工程编号不在数据库中

            }
            else
            {
                List<String> buildingNoList = new List<String>();

                this._projectName.Text = result[0]["projectname"];
                this._seismicGradeCombx.Text = result[0]["seismicgrade"];
                List<Dictionary<String, String>> data = SqlHelper.BuildingInfoGet(this, _projectCode.Text);

                for (int j = 0; j <= data.Count - 1; j++)
                {
                    string i = data[j]["buildingno"];
                    buildingNoList.Add(i);
                }
                // The list sorts as strings, so "10" comes before "2".
                buildingNoList.Sort();
                this._buildingNo.ItemsSource = buildingNoList;
                // The remembered building is kept if the new project has it; otherwise the first
                // entry is selected and remembered. With nothing remembered, the first entry is
                // selected but buildingNo stays empty.
                if (!String.IsNullOrEmpty(buildingNo))
                {
                    if (buildingNoList.Contains(this.buildingNo))
                    {
                        this._buildingNo.Text = buildingNo;
                    }
                    else
                    {
                        this._buildingNo.SelectedIndex = 0;
                        buildingNo = this._buildingNo.Text;
                    }
                }
                else
                {
                    this._buildingNo.SelectedIndex = 0;
                }

                //刷新楼层数
                
                    foreach (Dictionary<String, String> item in data)
                    {
                        if (item["buildingno"].Equals(this._buildingNo.Text))
                        {
                            this._floorNums.Text = item["floornum"];
                        }
                    }
                    this.RefreshRightDataGrid();
                    // Selecting the first floor lets _assemblyGrid_SelectionChanged reload the
                    // type grid for that floor.
                    this._assemblyGrid.SelectedIndex = 0;
                    _exist = true;
            }

        }

        private void _buildingNo_DropDownClosed(object sender, EventArgs e)
        {
            // Remembered so a later lookup of the code can restore this building. The building
            // query below runs even when the code box is empty.
            buildingNo = this._buildingNo.Text;
            List<Dictionary<String, String>> temp = SqlHelper.BuildingInfoGet(this, _projectCode.Text);

            if (!String.IsNullOrEmpty(_projectCode.Text))
            {
                foreach (Dictionary<String, String> item in temp)
                {
                    if (item["buildingno"].Equals(this._buildingNo.Text))
                    {
                        this._floorNums.Text = item["floornum"];
                        break;
                    }
                }
                this.RefreshRightDataGrid();
            }

        }

        private void _assemblyGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._assemblyGrid.SelectedItem != null)
            {
                //选中左边一项时刷新右边datagrid
                this._typeGridData.Clear();
                // The cast holds because only FloorAssembly rows are added. An unknown
                // prefabricatetype code throws here, since there is no catch as in
                // RefreshRightDataGrid.
                string temp = (this._assemblyGrid.SelectedItem as FloorAssembly).FloorNums;
                List<Dictionary<String, String>> prefabInfo = SqlHelper.PrefabricateInfoGet(this, temp, _projectCode.Text, _buildingNo.Text);
                foreach (Dictionary<String, String> dict in prefabInfo)
                {
                    PCType pc = new PCType();
                    pc.ParentType = this.typeInfoByCode[dict["prefabricatetype"]];
                    pc.ConcreteGrade = dict["concretelabel"];
                    this._typeGridData.Add(pc);
                }
            }
        }

        private void _projectCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)//Key.Enter为回车
            {
                // Enter only moves focus to confirm and does not click it; leaving the code box is
                // what triggers the lookup.
                this._confirm.Focus();
            }
        }

        private void _cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void _confirm_Click(object sender, RoutedEventArgs e)
        {
            // Only a code that passed lookup queues the create event, and Revit runs it after the
            // window has closed.
            if (_exist)
            {
                _createEvt.Raise();//执行导出信息的命令
                this.Close();
            }
            else
            {
                MessageBox.Show("该项目编号不存在，请重新输入！");
            }
        }

        public string GetJsonString()
        {
            // Builds a flat string map. floors joins the elevations in grid order: 0.000, 3.000
            // and 6.000 give "0.000,3.000,6.000", and an empty grid gives "".
            Dictionary<String, String> dict = new Dictionary<string, string>();
            dict.Add("projectCode", _projectCode.Text);
            dict.Add("projectName", _projectName.Text);
            dict.Add("buildingNo", _buildingNo.Text);
            dict.Add("floorNum", _floorNums.Text);
            List<String> eles= new List<string>();

            foreach (FloorAssembly item in _assemblyGridData)
            {
                eles.Add(item.StrElevation);
            } 

            dict.Add("floors", string.Join(",", eles.ToArray()));
            return JsonConvert.SerializeObject(dict);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the background focuses cancel, which takes focus off the code box so its
            // lookup runs.
            this._cancel.Focus();
        }

        private void _projectCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        { 
            // Rejects any typed chunk that contains a non-digit: "12a" is blocked as a whole and
            // "123" passes. Pasted text does not raise PreviewTextInput.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }



}
