/*
 * Drives a Revit export window for precast floor slab drawings. The constructor and Loaded run
 * only when the login check passes. Loaded reads each slab's JSON info and byte drawing data from
 * the model, sorts and de-duplicates them, sets up the canvas, combo boxes and frame, then queries
 * floor and prefabrication rows by project code and building number. From those it builds
 * per-component strings naming the floor ranges where the component is used. Drawing helpers add a
 * catalogue grid and site-plan viewports to shared lists, and closing the window serializes the
 * drawing data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Bom;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using altelor.pcbim;
using Border = System.Windows.Controls.Border;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using ViewportDWG = PCBIM.Model.ViewportDWG;


namespace PCBIM.UI.CodeAndExportDwg
{
    public partial class ExportDwgWnd : frmBase, IWnd
    {
        #region 字段
        //UI相关
        private Path _inside; //内框
        private Path _outline; //外框

        private bool isMoving = false;
        private Border currentBoxSelectedBorder = null;
        private bool _isLeadDimDrag = false;
        private bool _draw = true;
        private bool viewPortSel = false;
        private double _listViewWidth = 3750;
        private string _componentCode = "0104";
        /// <summary>
        /// Links each drawn rebar Path back to the rebar geometry it was drawn from.
        /// </summary>
        private Dictionary<Path, RebarGeom> _rebarPathGeoms = new Dictionary<Path, RebarGeom>();

        private List<Element> _selElems; //选择的楼层板
        /// <summary>
        /// Keyed by SnCodeNum and filled in InitializeInfoData only with slabs that have a
        /// component code, so a repeated SnCodeNum there makes Add throw.
        /// </summary>
        private Dictionary<string, FloorSlabInfoData> _floorSlabInfos;
        /// <summary>
        /// Same slabs as _floorSlabInfos, but SortInfoData sorts this list and keeps one entry per
        /// PnCodeNum; _floorSlabInfosListSitePlan keeps every slab unsorted.
        /// </summary>
        private List<FloorSlabInfoData> _floorSlabInfosList;
        private List<FloorSlabInfoData> _floorSlabInfosListSitePlan;
        private Dictionary<string, FloorSlabInfoData> _floorSlabInfosThin;
        private List<string> _selectSnCode; //选择的编号

        private Document _doc;

        private string _currentCode;
        private string _currentSnCode;
        private string _currentPnCode;
        private string _currentFloor;
        private FloorSlabInfoData _currentInfo;
        private int currentNum; //ListView选中行

        /// <summary>
        /// Keyed by each row's floorno; the value is the prefabrication rows for that floor, filled
        /// in Loaded.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, string>>> _greadData; //楼层信息（包括预制信息）
        /// <summary>
        /// GetComponentReuseData indexes this by slab type name and reads each row's
        /// standardlayerid and floorno, so every type name it meets needs an entry.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, string>>> _standardFloorInfo = new Dictionary<string, List<Dictionary<string, string>>>(); //标准层信息
        private List<Dictionary<string, string>> _floorInfo; //楼层信息

        //图纸定位
        private Point _startMovePosition;
        private Point _vector;
        private WpfDim _movingDim;
        private Dictionary<bool, double> _movingAxle;

        private ViewElements _elements;
        private ViewportDWG isMovingPort;

        private List<Point> outlineBorder;
        private List<Point> insideCasing;
        private List<Point> projectInfoGridData;

        private double _casingRatio = 25;
        private double _framWidth = 594;
        private double _framHeight = 420;
        private double _framSpaceLeft = 25;
        private double _framSpaceRight = 10;
        private double _framDataWidth = 73;
        private double _framDataSpace = 3;

        private Path _projectInfoGrid; //图框右侧项目信息网格
        private Path _quadrantLines; //象限线
        private List<WpfDim> _dimsQuadrant; //象限线尺寸

        private List<ViewportDWG> _viewports; //拆分图纸平面图，立面图，剖面图
        private List<ViewportDWG> _sitePlan; //总平面图
        private Dictionary<string, Hashtable> _sitePlanData;

        private List<Path> _drawingList; //图纸目录
        private List<TextBox> _drawingListData; //图纸目录数据
        private Dictionary<string, string> _dwgListNum;
        private Dictionary<RebarMaterial, Dictionary<List<string>, double>> _rebarMaterialData; //图纸内钢筋材料
        private SortedDictionary<int, Dictionary<List<string>, double>> _rebarCodeToId;
        private Dictionary<string, double> _trussCodeToLength; //图纸内钢筋材料
        private List<TrussMaterial> _trussMaterialData;
        private Hashtable _componentStatistics;
        private List<Hashtable> _builtInFittingData;
        private List<string> _pnCodeList;
        private Dictionary<string, string> _builtInFittingNameToIndex;
        /// <summary>
        /// PnCodeNum maps to a one-entry dictionary of SnCodeNum and a floor-range string such as
        /// "2F~4F,6F~7F-" followed by the component code.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _componentReuseData;
        private bool _planeClick;
        private Dictionary<string, Hashtable> _planeData;
        #region 常量
        private double distanceX;
        private double distanceY;                       //绝对相隔距离

        private const int CENTER_X = 25000;             //绝对栅格点X坐标
        private const int CENTER_Y = 25000;             //绝对栅格点Y坐标
        private const int ABSORB_DISTANCE = 200;        //吸附距离
        private const string VIEWPORT_OUTLINE_COLOR = "#0095d9";
        private const int TRUSS_FREE_DIM_OFFSET = 300;
        private const int BUILT_IN_FITTING_DIM_OFFSET = 150;
        private const int FIRST_OFFSET = 300;             //构件标识和定位线标识的第一个注释偏移的距离
        private const int LABEL_DIM_OFFSET = 150;         //构件标识标注文字向上偏移距离
        #endregion

        /// <summary>
        /// SnCodeNum maps to the Hashtable deserialized from that slab's stored drawing bytes.
        /// </summary>
        private Dictionary<string, Hashtable> _dWGDatabase = new Dictionary<string, Hashtable>();
        private ObservableCollection<ExportTreeCategory> _treeViewDisplayData;
        private ExportDwgEvent _exportDWG = new ExportDwgEvent();
        //进度条
        delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);
        /// <summary>
        /// Bound to _progressBar.SetValue in Loaded, so it is null until the window has loaded.
        /// </summary>
        UpdateProgressBarDelegate _updatePbDelegate;
        private double oldValue;

        #endregion

        /// <summary>
        /// Starts false in the constructor and changes only through the Ctrl+F5 and Ctrl+Alt+F5
        /// shortcuts in ExportWnd_Keydown.
        /// </summary>
        private bool ExportDXFDebug { get; set; }

        public bool IsLogin()
        {
            return base.CheckLogin();
        }

        //类初始化
        public ExportDwgWnd(Document doc)
        {
            // If the login check fails, nothing is set up, not even the XAML controls or the
            // Loaded handler, so the window stays empty.
            if (CheckLogin())
            {

                _doc = doc;
                _planeClick = false;
                _dimsQuadrant = new List<WpfDim>();
                _viewports = new List<ViewportDWG>();
                _dWGDatabase = new Dictionary<string, Hashtable>();
                _floorSlabInfos = new Dictionary<string, FloorSlabInfoData>();
                _floorSlabInfosList = new List<FloorSlabInfoData>();
                _sitePlan = new List<ViewportDWG>();
                _pnCodeList = new List<string>();
                _drawingList = new List<Path>();
                _drawingListData = new List<TextBox>();
                _dwgListNum = new Dictionary<string, string>();
                _sitePlanData = new Dictionary<string, Hashtable>();
                _componentReuseData = new Dictionary<string, Dictionary<string, string>>();
                _trussCodeToLength = new Dictionary<string, double>();
                _floorSlabInfosThin = new Dictionary<string, FloorSlabInfoData>();
                _standardFloorInfo = new Dictionary<string, List<Dictionary<string, string>>>();
                _floorSlabInfosListSitePlan = new List<FloorSlabInfoData>();
                _treeViewDisplayData = new ObservableCollection<ExportTreeCategory>();
                _selectSnCode = new List<string>();

                // Named controls exist only after InitializeComponent, so the drag toggle is set
                // after it.
                InitializeComponent();
                Loaded += ExportDwgWnd_Loaded;
                _viewportDrag.IsChecked = true;
                ExportDXFDebug = false;
            }
        }

        /// <summary>
        /// The event's key state is compared with F5's or F1's current state, together with the
        /// exact modifier set. Ctrl alone turns debug on, Ctrl+Alt turns it off, and Ctrl with F1
        /// shows the version.
        /// </summary>
        private void ExportWnd_Keydown(object sender, KeyEventArgs e)
        {
            //此时如果按下的是 Ctrl+F5 则为出图模式开启debug模式
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F5) && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                ExportDXFDebug = true;
                MessageBox.Show("已经开启出图的debug模式!");
            }

            if (e.KeyStates == Keyboard.GetKeyStates(Key.F5) && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt))
            {
                e.Handled = true;
                ExportDXFDebug = false;
                MessageBox.Show("已经关闭出图的debug模式!");
            }

            if (e.KeyStates == Keyboard.GetKeyStates(Key.F1) && Keyboard.Modifiers == ModifierKeys.Control)
            {
                // GetPCBIMVersion fills the value through ref, and the {0:x} format shows it in
                // hexadecimal.
                uint version = 0;
                ExportDwgEvent.GetPCBIMVersion(ref version);
                MessageBox.Show(String.Format("版本号:{0:x}", version));
            }
        }

        private void ExportDwgWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // The login is checked again here, so no handler, data or UI setup happens without it.
            if (CheckLogin())
            {
                //initial progress bar
                _updatePbDelegate = new UpdateProgressBarDelegate(_progressBar.SetValue);
                // Window-wide exception handler; the Closed lambda removes it so it does not
                // outlive the window.
                Dispatcher.UnhandledException += Dispatcher_UnhandledException;
                Closed += (s, args) => Dispatcher.UnhandledException -= Dispatcher_UnhandledException;
                // Runs before the count check below, because _floorSlabInfos is filled only here;
                // with no slabs the rest of the setup is skipped.
                InitializeInfoData();
                _progressBarGrid.Visibility = Visibility.Hidden;


                // Canvas, events, combo boxes, frame, database queries and the list view are set
                // up only when at least one slab has a component code.
                if (this._floorSlabInfos.Count > 0)
                {
                    GetProgectCode();
                    //initial canvas
                    InitializeCanvas();
                    //subscribe
                    SubscribeEvent();
                    //initial combobox
                    InitializeCombobox();
                    //initial frame
                    InitializeFrame();
                    #region 获得信息

                    _greadData =
                        new Dictionary<string, List<Dictionary<string, string>>>();
                    // The queries take the project code and building number straight from their
                    // text boxes, so those must hold values by this point.
                    _floorInfo = SqlHelper.FloorInfoGet(this, _projectCode.Text, _buildingNo.Text);
                    foreach (Dictionary<string, string> one in _floorInfo)
                    {
                        var floorno = one["floorno"];
                        List<Dictionary<string, string>> floorInfo = SqlHelper.PrefabricateInfoGet(this, floorno,
                            _projectCode.Text, _buildingNo.Text);
                        // Dictionary.Add throws if FloorInfoGet returns the same floorno twice.
                        _greadData.Add(floorno, floorInfo);
                    }

                    #endregion
                    //initial listview wnd
                    InitWnd();
                    // Runs after InitWnd, and it reads _standardFloorInfo by slab type name.
                    GetComponentReuseData();
                }
                // Subscribed whenever login passes, so drawing data is serialized on close even
                // when no slab was found.
                Closing += ExportDwgWnd_Closing;
            }
        }

        private void ExportDwgWnd_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Writes the drawing data back on every close, including one started by the error
            // dialog.
            SerializeDWGData();
        }

        void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            TaskDialog taskDialog = new TaskDialog("错误提示");
            taskDialog.MainInstruction = "程序运行过程中遇到一个错误:";
            taskDialog.MainContent = ex.Message + "\n请点击退出中止插件运行！";
            taskDialog.ExpandedContent = ex.StackTrace;
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "继续");
            taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "退出");
            var result = taskDialog.Show();
            // Marking the exception handled keeps the dispatcher from passing it on, so "continue"
            // just returns to the window.
            e.Handled = true;
            if ((int)TaskDialogCommandLinkId.CommandLink1 == (int)result)
            {
            }
            else if ((int)TaskDialogCommandLinkId.CommandLink2 == (int)result)
            {
                // "Exit" closes the window and also unsubscribes, matching the Closed lambda set
                // in Loaded.
                Close();
                Dispatcher.UnhandledException -= Dispatcher_UnhandledException;
            }

        }

        //订阅事件
        private void SubscribeEvent()
        {
            // Called once from Loaded; calling it again would attach each handler a second time.
            this._sizeDWG.DropDownClosed += new EventHandler(_sizeDWG_DropDownClosed);
            this._quadrantNum.DropDownClosed += new EventHandler(_quadrantNum_DropDownClosed);
            this._dimCheckBox.Checked += new RoutedEventHandler(_dimCheckBox_Checked);
            this._dimCheckBox.Unchecked += new RoutedEventHandler(_dimCheckBox_Unchecked);
            this._scaleDWG.DropDownClosed += new EventHandler(_scaleDWG_DropDownClosed);
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(ExportDwgWnd_MouseDown);
        }

        //初始化数据
        private void InitializeInfoData()
        {
            // Only elements of the floor-slab family symbol are gathered; this list is also reused
            // by CreateAllPlanview.
            this._selElems = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB);
            Dictionary<string, IList<byte>> byteData = new Dictionary<string, IList<byte>>();
            // With no slabs the window is closed and every info collection stays empty, which
            // Loaded's count check then relies on.
            if (_selElems.Count == 0)
            {
                System.Windows.MessageBox.Show("项目中没有构件模型，请先创建模型并编号，然后出图！");
                this.Close();
            }
            else
            {
                foreach (Element elem in _selElems)
                {
                    // Reads the slab's JSON from the instance under SCHEMADATANAME.
                    string data = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                    // A slab without JSON under SCHEMADATANAME is skipped.
                    FloorSlabInfoData floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(data);
                    if (floorSlabInfo == null)
                    {
                        continue;
                    }
                    // Drawing bytes are stored even for slabs without a component code. A repeated
                    // SnCodeNum makes byteData.Add throw.
                    IList<byte> drawData = RvModify.ReadDataInInstanceByte(elem, FloorSlabPublic.DRAWDATANAME);
                    if (drawData != null)
                    {
                        byteData.Add(floorSlabInfo.SnCodeNum, drawData);
                    }

                    // Only slabs with a component code go into the three info collections used for
                    // the list and the site plan.
                    if (!string.IsNullOrEmpty(floorSlabInfo.ComponentCode))
                    {
                        this._floorSlabInfos.Add(floorSlabInfo.SnCodeNum, floorSlabInfo);
                        this._floorSlabInfosList.Add(floorSlabInfo);
                        this._floorSlabInfosListSitePlan.Add(floorSlabInfo);
                    }
                }
                // Drawing data is turned into hashtables first; only _floorSlabInfosList is then
                // sorted and de-duplicated.
                GetDwgData(byteData);
                SortInfoData(_floorSlabInfosList);
            }

        }

        //获得出图数据
        private void GetDwgData(Dictionary<string, IList<byte>> byteData)
        {
            if (byteData.Count > 0)
            {
                foreach (var item in byteData)
                {
                    // The as cast yields null when the deserialized object is not a Hashtable, and
                    // that null is stored under the key.
                    Hashtable exportData = Deserialize(item.Value.ToArray()) as Hashtable;
                    this._dWGDatabase.Add(item.Key, exportData);
                }
            }
        }

        //对构件信息排序
        private void SortInfoData(List<FloorSlabInfoData> infos)
        {
            // Sorts in place with CompInfoDataFloor, so the caller's list is reordered.
            Comparison<FloorSlabInfoData> comp = new Comparison<FloorSlabInfoData>(CompInfoDataFloor);
            infos.Sort(comp);
            //去构件信息相同项
            List<string> pnCodeList = new List<string>();
            // Walks from the end so a removal never shifts an element not yet visited, leaving one
            // entry per PnCodeNum.
            for (int i = infos.Count - 1; i >= 0; --i)
            {
                if (pnCodeList.Contains(infos[i].PnCodeNum))
                {
                    infos.Remove(infos[i]);
                }
                else
                {
                    pnCodeList.Add(infos[i].PnCodeNum);
                }
            }
        }

        /// <summary> 
        /// 根据构件编号以及使用楼层获得构件在使用楼层   
        /// (比如说1-4F,5F--8F这些字符串具体是怎么生成)   
        /// 
        /// </summary>    
        private void GetComponentReuseData()
        {
            // Builds each component's floor-range text. Example: floors 2F,3F,4F,6F,7F in that row
            // order give [2,3,4,6,7]. The run 2–4 grows layerNumCatch to 5; 6 breaks it, adding
            // "2F~4F". Then 6–7 is closed after the loop with ",6F~7F", and the component code is
            // appended after "-".
            foreach (var item in this._floorSlabInfosList)
            {
                if (!_componentReuseData.ContainsKey(item.PnCodeNum))
                {
                    //标准层信息
                    List<int> layerNumList = new List<int>();
                    // Only standard-floor rows whose standardlayerid equals the slab's
                    // LocationLevel count as floors using this component.
                    foreach (var layerInfo in _standardFloorInfo[item.FloorSlabType.Name])
                    {
                        if (layerInfo["standardlayerid"] == item.LocationLevel)
                        {
                            // The "F" is stripped and the rest must parse as an integer, otherwise
                            // int.Parse throws. Floors keep their row order, and the run detection
                            // depends on that order.
                            layerNumList.Add(int.Parse(layerInfo["floorno"].Replace("F", "")));
                        }
                    }
                    // An empty list skips just this item, so later components still get a
                    // reuse entry.
                    if (layerNumList.Count == 0)
                    {
                        continue;
                    }
                    // layerNumMid marks the start of the current run and layerNumCatch the next
                    // floor number that would extend it.
                    int layerNumCatch = layerNumList[0];
                    int layerNumMid = layerNumList[0];
                    int i = 0;
                    string floorList = "";
                    bool first = true;
                    foreach (var layerNum in layerNumList)
                    {
                        if (layerNum == layerNumCatch)
                        {
                            ++layerNumCatch;
                        }
                        else
                        {
                            // A gap closes the run from layerNumMid to layerNumCatch-1 and starts
                            // a new one at the current floor. The comma is left out before the
                            // first run.
                            floorList = floorList + (first ? "" : ",") + layerNumMid + "F~" + (layerNumCatch - 1) + "F";
                            layerNumMid = layerNum;
                            layerNumCatch = layerNum + 1;
                            first = false;
                        }
                        ++i;
                    }
                    // first stays true when every floor formed one run, so the range is simply
                    // first to last. For example, [3,4,5] gives "3F~5F" and a lone [5] gives
                    // "5F~5F".
                    if (first)
                    {
                        floorList = floorList + layerNumList[0] + "F~" + layerNumList[layerNumList.Count - 1] + "F";
                    }
                    else
                    {
                        floorList = floorList + "," + layerNumMid + "F~" + (layerNumCatch - 1) + "F";
                    }
                    floorList = floorList + "-" + item.ComponentCode;
                    var componentFloorsList = new Dictionary<string, string>();
                    componentFloorsList.Add(item.SnCodeNum, floorList);
                    // Only the first slab for each PnCodeNum is recorded, keyed by its SnCodeNum.
                    _componentReuseData.Add(item.PnCodeNum, componentFloorsList);
                }
            }
        }

        #region 主要方法

        //画图纸目录及图纸外形线

        private void CreateDrawingList()
        {
            // Builds the catalogue table: a 750 header row plus 28 rows of 400, for a height of
            // 11950, and six columns totalling 9000. The table is centred on (CENTER_X, CENTER_Y).
            ViewportDWG drawing = new ViewportDWG();
            List<double> sheetVLength = new List<double>();
            sheetVLength.Add(750);//A4图框段
            for (int i = 0; i < 28; i++)
            {
                sheetVLength.Add(400);
            }
            List<double> sheetUWidth = new List<double>() { 600, 4250, 700, 600, 600, 2250 };
            Point pos = new Point(CENTER_X, CENTER_Y);
            // Produces 7 vertical and 30 horizontal lines, all appended to _drawingList.
            _drawingList.AddRange(CreateVLines(pos, sheetUWidth, sheetVLength.Sum()));
            _drawingList.AddRange(CreateULines(pos, sheetVLength, sheetUWidth.Sum()));
        }

        //画竖线
        private List<Path> CreateVLines(Point pos, List<double> sheetUWidth, double length)
        {
            // Starts at the left edge and draws one line before each column width, then a closing
            // line, giving n+1 lines. For the catalogue, x runs from 20500 to 29500 and y from
            // 19025 to 30975.
            List<Path> result = new List<Path>();
            double uLengthAll = sheetUWidth.Sum();
            double startX = pos.X - uLengthAll / 2;//因为此时是以竖线来控制表格的宽度                
            double startY = pos.Y - length / 2;
            double endY = pos.Y + length / 2;
            Point start = new Point();
            Point end = new Point();
            foreach (double uWdith in sheetUWidth)
            {
                start = new Point(startX, startY);
                end = new Point(startX, endY);
                result.Add(CreateLine(start, end));
                startX = startX + uWdith;
            }
            start = new Point(startX, startY);
            end = new Point(startX, endY);
            result.Add(CreateLine(start, end));
            return result;
        }

        //画横线
        private List<Path> CreateULines(Point pos, List<double> sheetVLength, double width)
        {
            // Mirrors CreateVLines with rows: one line at the top of each row plus a closing
            // bottom line, each spanning the full width centred on pos.X.
            List<Path> result = new List<Path>();
            double vLengthAll = sheetVLength.Sum();
            double startY = pos.Y - vLengthAll / 2;//因为此时是以横线来控制表格的长度         
            double startX = pos.X - width / 2;
            double endX = pos.X + width / 2;
            Point start = new Point();
            Point end = new Point();
            foreach (double vLength in sheetVLength)
            {
                start = new Point(startX, startY);
                end = new Point(endX, startY);
                result.Add(CreateLine(start, end));
                startY = startY + vLength;
            }
            start = new Point(startX, startY);
            end = new Point(endX, startY);
            result.Add(CreateLine(start, end));
            return result;
        }

        private void CreateAllPlanview()
        {
            // The tree view's selected item must be an ExportTreeCategory; its display name is
            // matched against each slab's level name.
            var selectedLevle = (_typeTreeView.SelectedItem as ExportTreeCategory).DisplayName;

            #region 坐标范围
            // The first pass only measures the extent of the slabs on the selected level so the
            // plan can be centred; the second pass draws.
            List<double> Xs = new List<double>();
            List<double> Ys = new List<double>();
            List<double> outLineWidths = new List<double>();
            List<double> outLineLengths = new List<double>();
            foreach (var item in _selElems)
            {
                Level _level = RvPublic.GetLevel(_doc, item);
                if (_level.Name.Equals(selectedLevle))
                {
                    string data = RvModify.ReadDataInInstance(item, FloorSlabPublic.SCHEMADATANAME);
                    FloorSlabInfoData floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(data);
                    if (floorSlabInfo == null)
                    {
                        continue;
                    }
                    double modelLength = floorSlabInfo.Outline.Length;
                    double modelWidth = floorSlabInfo.Outline.Width;
                    double modelProTh = floorSlabInfo.Outline.PrefabricateThickness;
                    XYZ locPoint = (item.Location as LocationPoint).Point;
                    // Feet are converted to millimetres and Y is negated because the canvas Y axis
                    // points down.
                    Point test = new Point(RvTransform.Feet2MM(locPoint.X), -RvTransform.Feet2MM(locPoint.Y));
                    Xs.Add(test.X);
                    Ys.Add(test.Y);
                    outLineWidths.Add(modelWidth);
                    outLineLengths.Add(modelLength);
                }
            }
            // The right edge adds the outline length stored at the index ListMaxIndex returns for
            // Xs, and the lower edge takes the width at ListMinIndex for Ys. Max and Min throw if
            // no slab is on the selected level.
            double padXmax = Xs.Max() + outLineLengths[ListMaxIndex(Xs)];
            double padYmax = Ys.Max();
            double padXmin = Xs.Min();
            double padYmin = Ys.Min() - outLineWidths[ListMinIndex(Ys)];

            // Shifts the origin so the measured extent is centred on (CENTER_X, CENTER_Y).
            Point pos = new Point(CENTER_X - (padXmax - padXmin) / 2, CENTER_Y + (padYmax - padYmin) / 2);
            #endregion
            //创建平面图
            foreach (var item in _selElems)
            {
                Level _level = RvPublic.GetLevel(_doc, item);
                if (_level.Name.Equals(selectedLevle))
                {
                    string data = RvModify.ReadDataInInstance(item, FloorSlabPublic.SCHEMADATANAME);
                    FloorSlabInfoData floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(data);
                    if (floorSlabInfo == null)
                    {
                        continue;
                    }
                    double modelLength = floorSlabInfo.Outline.Length;
                    double modelWidth = floorSlabInfo.Outline.Width;
                    double modelProTh = floorSlabInfo.Outline.PrefabricateThickness;
                    double rotation = (item.Location as LocationPoint).Rotation;
                    XYZ locPoint = (item.Location as LocationPoint).Point;
                    // The outline point is offset half a length in X and half a width in Y from
                    // the mapped insertion point. outLineLocPoint1 below is the unshifted
                    // insertion point used as the rotation centre.
                    Point outLineLocPoint = new Point(RvTransform.Feet2MM(locPoint.X) + pos.X + modelLength / 2, pos.Y - RvTransform.Feet2MM(locPoint.Y) - modelWidth / 2);
                    // Negated to match the flipped Y axis.
                    double rotAngle = -RvTransform.Rad2Angle(rotation);
                    Point outLineLocPoint1 = new Point(RvTransform.Feet2MM(locPoint.X) + pos.X, pos.Y - RvTransform.Feet2MM(locPoint.Y));
                    // The outline turns by the model's own angle, taken before the fold below.
                    RotateTransform rotateTransorm = new RotateTransform(rotAngle, outLineLocPoint1.X, outLineLocPoint1.Y);
                    // Folds the label angle into -90..90. For example, -135 becomes 45, and -270
                    // stops at -90 because -90 is not below -90.
                    while (rotAngle < -90)
                    {
                        rotAngle = rotAngle + 180;
                    }
                    TransformGroup AllTransform = new TransformGroup();
                    AllTransform.Children.Add(rotateTransorm);

                    // The rotation is applied afterwards, and only to the outline and truss paths.
                    ViewElements viewElements = CreatePlanViewElements(modelLength, modelWidth, modelProTh, outLineLocPoint, floorSlabInfo, true, "allPlanview", true);

                    foreach (Path path in viewElements.Outlines)
                    {
                        path.RenderTransform = AllTransform;
                    }
                    foreach (Path path in viewElements.Truss)
                    {
                        path.RenderTransform = AllTransform;
                    }
                    ViewportDWG viewport = new ViewportDWG();
                    viewport.Elements = viewElements;
                    // The label is built from the folded angle, and its Tag text is read below as
                    // "weight".
                    viewport.ViewPortName = CreateFlooSlabCode(outLineLocPoint, outLineLocPoint1, floorSlabInfo, item, rotAngle);
                    viewport.ID = floorSlabInfo.SnCodeNum;
                    _sitePlan.Add(viewport);
                    //添加新的总平面图数据
                    if (!_sitePlanData.ContainsKey(floorSlabInfo.SnCodeNum))
                    {
                        // Gathers the outline point, folded angle, component code and label tag
                        // for a slab that has no site-plan entry yet.
                        var viewportInfo = new Hashtable();
                        viewportInfo.Add("pos", outLineLocPoint);
                        viewportInfo.Add("rot", rotAngle);
                        viewportInfo.Add("code", floorSlabInfo.ComponentCode);
                        viewportInfo.Add("weight", viewport.ViewPortName.Tag.ToString());
                    }

                }

            }

        }
        #endregion
    }
}
