/*
 * Runs the floor slab editing window, for a new slab or an existing one. Each constructor fills
 * the form and the fields, either from defaults and the saved global thicknesses or from the
 * slab's JSON, and then calls CreateView. CreateView rebuilds the outline points and draws the
 * top, front, left and right views again. It then redraws holes, built-in fittings, free rebar and
 * hoist points from the objects held in the fields, so the fields carry the model while the canvas
 * paths are replaced. A canvas click first clears and updates the selection, then carries out
 * whichever pending create flag a button has set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using PCBIM.Enum;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using static PCBIM.Enum.WpfEnum;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWnd.xaml 的交互逻辑：构造、视图绘制与画布点击
    /// </summary>
    public partial class FloorSlabWnd : altelor.pcbim.frmBase, IWnd
    {
        private const int HOLE_DIM_OFFSET_TEXT = 300;

        private FloorSlabType _floorSlabType;
        /// <summary>
        /// True for the new-slab constructor; the modify constructor takes it from its caller.
        /// </summary>
        private bool _isNewCode;
        /// <summary>
        /// True only while CreateView(true) runs; reset at the end of CreateView.
        /// </summary>
        private bool _isDoubleClick;
        private List<Point> _topViewOutlinePts = new List<Point>();
        private List<Point> _frontViewOutlinePts = new List<Point>();
        private List<Point> _leftViewOutlinePts = new List<Point>();
        private List<Point> _rightViewOutlinePts = new List<Point>();
        /// <summary>
        /// Maps each drawn canvas path to the geometry behind it, so a hit on a path can be traced
        /// back to its rebar or truss.
        /// </summary>
        private Dictionary<Path, RebarGeom> _rebarPathGeoms = new Dictionary<Path, RebarGeom>();
        private Dictionary<Path, RebarGeom> _rebarPathGeomsU = new Dictionary<Path, RebarGeom>();
        private Dictionary<Path, RebarGeom> _rebarPathGeomsV = new Dictionary<Path, RebarGeom>();
        private Dictionary<Path, RebarGeom> _prestressRebarPathGeoms = new Dictionary<Path, RebarGeom>();
        private Dictionary<Path, RebarGeom> _holeReinforceRebarPathGeoms = new Dictionary<Path, RebarGeom>();
        /// <summary>
        /// Filled by canvas clicks on U or V rebar; the indexer is used, so clicking the same path
        /// twice keeps one entry.
        /// </summary>
        private Dictionary<Path, RebarGeom> _selectedRebarPathGeoms = new Dictionary<Path, RebarGeom>();
        private Dictionary<Path, TrussGeom> _trussGeoms = new Dictionary<Path, TrussGeom>();
        private Dictionary<double, List<RebarGeom>> _rebarDisListU = new Dictionary<double, List<RebarGeom>>();
        private Dictionary<double, List<RebarGeom>> _rebarDisListV = new Dictionary<double, List<RebarGeom>>();
        /// <summary>
        /// Keyed by canvas coordinate: Y for U-direction trusses, X for V-direction ones.
        /// GetNewHoistPoints uses the keys directly as hoist coordinates.
        /// </summary>
        private Dictionary<double, List<TrussGeom>> _trussPlaceDisList = new Dictionary<double, List<TrussGeom>>();
        private Dictionary<Path, FreeRebarData> _freeRebarPathInfos = new Dictionary<Path, FreeRebarData>();
        private Dictionary<TextBox, Path> _freeRebarDims = new Dictionary<TextBox, Path>();
        /// <summary>
        /// Used by CreateView to redraw each fitting at the start point of its old path.
        /// </summary>
        private Dictionary<Path, BuiltInFittingItem> _builtInFittingPaths = new Dictionary<Path, BuiltInFittingItem>();
        private List<TextBox> _builtInFittingDims = new List<TextBox>();
        private List<TextBox> _rebarDimNumListU = new List<TextBox>();
        private List<TextBox> _rebarDimNumListV = new List<TextBox>();
        private List<RectangleHoleComponent> _rectHoles = new List<RectangleHoleComponent>();
        private List<CircleHoleComponent> _cirHoles = new List<CircleHoleComponent>();
        private List<TriangleHoleComponent> _triangleHoles = new List<TriangleHoleComponent>();
        /// <summary>
        /// Canvas points. If the list is empty when a hoist type is set, CreateView generates four
        /// default points.
        /// </summary>
        private List<Point> _hoistPoints = new List<Point>();
        private List<double> _prestressDisList = new List<double>();
        private List<Path> _handledRebarPaths = new List<Path>();
        private List<Rect> _reinforcedUHoles = new List<Rect>();
        private List<Rect> _reinforcedVHoles = new List<Rect>();
        /// <summary>
        /// Built once on Loaded and bound to the fitting tree view.
        /// </summary>
        private List<BuiltInFittingGroup> _BuiltInFittingItems = new List<BuiltInFittingGroup>();
        /// <summary>
        /// Holds a Direction enum name ("U" or "V") and is parsed back with Enum.Parse where a
        /// Direction is needed.
        /// </summary>
        private string _trussDir;
        private HoistData.HoistType _hoistType;
        /// <summary>
        /// Only used as the starting choice passed to the chamfer dialog.
        /// </summary>
        private ChamferType _chamferType = ChamferType.B;
        /// <summary>
        /// ChamferType.A means that side has no chamfer, and its checkbox is left unchecked.
        /// </summary>
        private ChamferType _upChamfer;
        private ChamferType _downChamfer;
        private ChamferType _leftChamfer;
        private ChamferType _rightChamfer;
        private readonly Brush _selectedBrush = Brushes.LightSkyBlue;
        private Path _selectedHoistPoint;
        private Path _selectedTruss;
        private TextBox _hoistDimX;
        private TextBox _hoistDimY;
        private double _prestressWidthOffset;
        /// <summary>
        /// Create flags set by buttons and consumed by the next canvas click.
        /// </summary>
        private bool _isCreateRectHole;
        private bool _isCreateCirHole;
        private bool _isCreateTriangleHole;
        private bool _isCreateBuiltInFitting;
        private bool _isCreateFreeRebar;
        private bool _holeIsMoving;
        private bool _UIElemMovingFlag;
        private bool _isMoving;

        /// <summary>
        /// 预埋件分类：标签名及其下的预埋件
        /// </summary>
        public class BuiltInFittingGroup
        {
            public string DisplayName { get; set; }
            public List<BuiltInFittingItem> ChildrenItems { get; set; }
        }

        /// <summary>
        /// 新建楼板：参数取界面默认值
        /// </summary>
        public FloorSlabWnd(Autodesk.Revit.DB.Document doc, FloorSlabType floorSlabType)
        {
            InitializeComponent();
            _doc = doc;
            _floorSlabType = floorSlabType;
            _isNewCode = true;
            // InitWnd must run before the thickness and size fields are read, because it sets up
            // the combo boxes and the truss and prestress defaults.
            InitWnd();
            // 新楼板的三个厚度取全局参数命令保存的值，创建命令已确认其存在
            var globalParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(RvModify.GetGlobalParameterValue(doc, "GlobalParam"));
            _prefabricateThicknessTxt.Text = globalParam["prefabricateThickness"];
            _compositeThicknessTxt.Text = globalParam["compositeThickness"];
            _protectThicknessTxt.Text = globalParam["protectThickness"];
            _floorSlabLength = WpfPublicHelper.String2Double(_floorSlabLengthTxt.Text);
            _floorSlabWidth = WpfPublicHelper.String2Double(_floorSlabWidthTxt.Text);
            // 与板长板宽文本框的规则一致：板长小于板宽时U向钢筋在底部
            _rebarUBottom = _floorSlabLength < _floorSlabWidth;
            _rebarUBottomChk.IsChecked = _rebarUBottom;
            _rebarStartDisU = WpfPublicHelper.String2Double(_rebarStartDisUTxt.Text);
            _rebarStartDisV = WpfPublicHelper.String2Double(_rebarStartDisVTxt.Text);
            ReadRebarParams();
            // False here, so CreateView rebuilds free rebar from _freeRebarPathInfos, which is
            // still empty for a new slab.
            CreateView(false);
        }

        /// <summary>
        /// 修改已有楼板：界面按构件中保存的Json填写
        /// </summary>
        public FloorSlabWnd(Autodesk.Revit.DB.Document doc, string jsonStr, bool isNewCode)
        {
            InitializeComponent();
            _doc = doc;
            _jsonStr = jsonStr;
            _isNewCode = isNewCode;
            FloorSlabInfoData floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
            // The saved type name must match a FloorSlabType member, otherwise Enum.Parse throws.
            // The type is parsed before InitWnd, which uses it for the title and for which group
            // boxes are visible.
            _floorSlabType = (FloorSlabType)System.Enum.Parse(typeof(FloorSlabType), floorSlabInfo.FloorSlabType.Name);
            // Every value set below overrides the defaults that InitWnd has just applied.
            InitWnd();

            //轮廓
            OutlineData outline = floorSlabInfo.Outline;
            _floorSlabLength = outline.Length;
            _floorSlabWidth = outline.Width;
            _floorSlabLengthTxt.Text = outline.Length.ToString();
            _floorSlabWidthTxt.Text = outline.Width.ToString();
            _protectThicknessTxt.Text = outline.ProtectThickness.ToString();
            _prefabricateThicknessTxt.Text = outline.PrefabricateThickness.ToString();
            _compositeThicknessTxt.Text = outline.CompositeThickness.ToString();
            _riseOrDownTxt.Text = outline.RiseOrDown.ToString();
            _upChamfer = outline.UpChamfer;
            _downChamfer = outline.DownChamfer;
            _leftChamfer = outline.LeftChamfer;
            _rightChamfer = outline.RightChamfer;
            SetChamferChk();

            //编号
            _codePrifixTxt.Text = floorSlabInfo.Code.CodePrifix;
            _codeNumTxt.Text = floorSlabInfo.Code.CodeNum.ToString();
            _isAlterationChk.IsChecked = floorSlabInfo.Code.IsAlteration;

            //钢筋起始距离，有钢筋几何时由ParseRebar重新计算
            _rebarUBottom = floorSlabInfo.Rebar.RebarU.IsRebarUBottom;
            _rebarUBottomChk.IsChecked = _rebarUBottom;
            _rebarStartDisU = floorSlabInfo.Rebar.RebarU.RebarStartDis;
            _rebarStartDisUTxt.Text = _rebarStartDisU.ToString();
            _rebarStartDisV = floorSlabInfo.Rebar.RebarV.RebarStartDis;
            _rebarStartDisVTxt.Text = _rebarStartDisV.ToString();

            //桁架
            TrussData truss = floorSlabInfo.Truss;
            _trussDir = truss.TrussDir;
            _trussGradeCombx.Text = truss.TrussGrade;
            _trussGrade = truss.TrussGrade;
            _trussNumber = truss.TrussNumber;
            _trussEdgeDis = truss.TrussEdgeDis;
            _trussEndDis = truss.TrussEndDis;
            _trussLengthRule1.IsChecked = truss.TrussLengthRule1;
            // Each rule pair is a radio pair, so the second button always gets the opposite of the
            // saved flag.
            _trussLengthRule2.IsChecked = !truss.TrussLengthRule1;
            _trussPlaceRule1.IsChecked = truss.TrussPlaceRule1;
            _trussPlaceRule2.IsChecked = !truss.TrussPlaceRule1;
            _trussMidRebarOmitChk.IsChecked = truss.TrussMidRebarOmit;
            _trussBoxRebarOmitChk.IsChecked = truss.TrussBoxRebarOmit;

            //吊点
            _hoistType = floorSlabInfo.Hoist.Type;
            // Relies on the combo items being in the same order as the HoistType enum values.
            _hoistTypeCombx.SelectedIndex = (int)_hoistType;
            _hoistReinforceRebarDiameterTxt.Text = floorSlabInfo.Hoist.ReinforceRebarDiameter.ToString();
            _hoistReinforceRebarLengthTxt.Text = floorSlabInfo.Hoist.ReinforceRebarLength.ToString();

            // Must run before the truss keys are converted, because the conversion reads _minPt
            // and _maxPt.
            CreateOutlinePts();
            // 桁架位置保存的是画布坐标，由它反算到板边的距离
            if (!string.IsNullOrEmpty(truss.TrussPlaceDisList))
            {
                Direction trussDir = (Direction)System.Enum.Parse(typeof(Direction), _trussDir);
                foreach (var key in WpfPublicHelper.String2List(truss.TrussPlaceDisList))
                {
                    // Example: with _maxPt.Y = 1200, a U-direction key of 1000 gives a distance of
                    // 200 from that slab edge.
                    double dis = trussDir == Direction.U ? _maxPt.Y - key : key - _minPt.X;
                    // Each saved key gets exactly one newly created truss geometry.
                    _trussPlaceDisList.Add(key, new List<TrussGeom> { CreateNewTrussGeom(dis, trussDir, _trussGrade) });
                }
            }
            foreach (var hoistPt in floorSlabInfo.Hoist.HoistPoints)
            {
                _hoistPoints.Add(ConvertToCanvasPt(hoistPt));
            }
            // 洞口坐标与RectangleHolesToJson等的换算相反
            foreach (var hole in floorSlabInfo.Holes.RectangleHoles)
            {
                // Saved rectangles are two corners. Length is X2 - X1 and width is Y1 - Y2, so the
                // width is positive only when Y1 > Y2; for example (100,500)-(400,300) gives 300 ×
                // 200.
                _rectHoles.Add(new RectangleHoleComponent { Position = ConvertToCanvasPt(new Point(hole.X1, hole.Y1)), Length = hole.X2 - hole.X1, Width = hole.Y1 - hole.Y2, IsRebarAvoid = hole.IsRebarAvoid, IsTrussAvoid = hole.IsTrussAvoid });
            }
            foreach (var hole in floorSlabInfo.Holes.CircleHoles)
            {
                // X1,Y1 is the centre and X2 - X1 the radius; for example X1 = 500 and X2 = 600
                // give a diameter of 200. This matches the new-hole call in the click handler,
                // which passes the centre and a point 100 to its right.
                _cirHoles.Add(new CircleHoleComponent { Position = ConvertToCanvasPt(new Point(hole.X1, hole.Y1)), Diameter = (hole.X2 - hole.X1) * 2, IsRebarAvoid = hole.IsRebarAvoid, IsTrussAvoid = hole.IsTrussAvoid });
            }
            foreach (var hole in floorSlabInfo.Holes.TriangleHole)
            {
                // Triangle holes store no avoid flags, so both stay at the component's defaults.
                _triangleHoles.Add(new TriangleHoleComponent { Position = ConvertToCanvasPt(new Point(hole.X1, hole.Y1)), Length = hole.X2 - hole.X1, Width = hole.Y1 - hole.Y2 });
            }

            // Must come before CreateView(true), because CreateView skips rebuilding free rebar
            // when isDoubleClick is true.
            ParseRebar(floorSlabInfo);
            CreateView(true);
            // Fittings are placed after the views are drawn. Later CreateView calls redraw only
            // the fittings found in _builtInFittingPaths.
            foreach (var builtInFitting in floorSlabInfo.BuiltInFitting)
            {
                CreateBuiltInFittingAndDim(builtInFitting.BuiltInFittingItem, ConvertToCanvasPt(new Point(builtInFitting.X, builtInFitting.Y)));
            }
        }

        /// <summary>
        /// 下拉框选项、项目信息及各楼板类型的默认参数
        /// </summary>
        private void InitWnd()
        {
            List<string> rebarGrades = WpfRebar.GetRebarGradeList();
            // All four rebar combos share one grade list and start on its first entry.
            foreach (ComboBox comboBox in new[] { _rebarGradeUCombx, _rebarGradeVCombx, _holeReinforceRebarGradeCombx, _freeRebarGradeComb })
            {
                comboBox.ItemsSource = rebarGrades;
                comboBox.SelectedIndex = 0;
            }
            _trussGradeCombx.ItemsSource = WpfTruss.GetTrussGradeList();
            _trussGradeCombx.SelectedIndex = 0;
            // Read back from the combo text after SelectedIndex is set, so the field holds the
            // first truss grade.
            _trussGrade = _trussGradeCombx.Text;
            // 桁架沿U向，两边各距板边200，共3榀
            _trussDir = Direction.U.ToString();
            _trussNumber = 3;
            _trussEdgeDis = 200;
            // Truss end distance defaults to 100.
            _trussEndDis = 100;
            _hoistType = HoistData.HoistType.None;
            // 预应力台座宽3600，钢丝间距50
            _prestressModelWidth = 3600;
            // 72 wires × 50 = 3600, which fills the pedestal width.
            _prestressDisList = Enumerable.Repeat(50d, 72).ToList();

            bool isTruss = _floorSlabType == FloorSlabType.单向桁架叠合楼板 || _floorSlabType == FloorSlabType.双向桁架叠合楼板;
            bool isPrestress = _floorSlabType == FloorSlabType.预应力抗裂叠合楼板 || _floorSlabType == FloorSlabType.预应力受力叠合楼板;
            _trussGroupBox.Visibility = isTruss ? Visibility.Visible : Visibility.Collapsed;
            _prestressGroupBox.Visibility = isPrestress ? Visibility.Visible : Visibility.Collapsed;
            Title = _floorSlabType.ToString();

            // If ProjectInfo is missing or empty, the project text boxes keep their XAML values.
            // If it is present, all three keys must exist, because the indexer throws on a missing
            // key.
            var projectStr = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
            if (!string.IsNullOrEmpty(projectStr))
            {
                var projectInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectStr);
                _projectNameTxt.Text = projectInfo["projectName"];
                _projectCodeTxt.Text = projectInfo["projectCode"];
                _buildingNumbTxt.Text = projectInfo["buildingNo"];
            }
        }

        /// <summary>
        /// 预埋件列表：数据库中的预埋件按标签分组
        /// </summary>
        private void FloorSlabWnd_Loaded(object sender, RoutedEventArgs e)
        {
            // For each fitting row, the full item is loaded by its material code. Items without a
            // label name are skipped, and the rest are grouped by label in the order each label
            // first appears.
            foreach (var info in SqlHelper.GetBuiltInFittingInfo(this))
            {
                BuiltInFittingItem item = SqlHelper.GetBuiltInFittingItem(this, info["materialcode"]);
                if (string.IsNullOrEmpty(item.LabelName))
                {
                    continue;
                }
                BuiltInFittingGroup group = _BuiltInFittingItems.FirstOrDefault(o => o.DisplayName == item.LabelName);
                if (group == null)
                {
                    group = new BuiltInFittingGroup { DisplayName = item.LabelName, ChildrenItems = new List<BuiltInFittingItem>() };
                    _BuiltInFittingItems.Add(group);
                }
                group.ChildrenItems.Add(item);
            }
            _builtInFittingTreeView.ItemsSource = _BuiltInFittingItems;
        }

        /// <summary>
        /// 俯视图、正视图、左右视图的轮廓点，俯视图以(CENTER_X, CENTER_Y)为中心
        /// </summary>
        private void CreateOutlinePts()
        {
            // The front view sits above the top view (smaller canvas Y), and the left and right
            // views sit beside it. Each is separated by VIEW_OFFSET, and the front and side views
            // use the prefabricated thickness as their depth.
            _topViewOutlinePts = WpfPublicHelper.GetOutlinePoints(_floorSlabLength, _floorSlabWidth, CENTER_X, CENTER_Y);
            _frontViewOutlinePts = WpfPublicHelper.GetOutlinePoints(_floorSlabLength, _prefabricateThickness, CENTER_X, CENTER_Y - _floorSlabWidth / 2 - VIEW_OFFSET);
            _leftViewOutlinePts = WpfPublicHelper.GetOutlinePoints(_prefabricateThickness, _floorSlabWidth, CENTER_X - _floorSlabLength / 2 - VIEW_OFFSET, CENTER_Y);
            _rightViewOutlinePts = WpfPublicHelper.GetOutlinePoints(_prefabricateThickness, _floorSlabWidth, CENTER_X + _floorSlabLength / 2 + VIEW_OFFSET, CENTER_Y);
            // The bounding box is taken from the top view only. _minPt and _maxPt are the top-view
            // slab corners used for truss distances and default hoist points.
            _wpfBox = new WpfBox(_topViewOutlinePts);
            _minPt = _wpfBox.MinPoint;
            _maxPt = _wpfBox.MaxPoint;
        }

        /// <summary>
        /// 绘制全部视图。画布在调用前已清空到第一个子元素；isDoubleClick为true时是打开已有楼板的首次绘制，
        /// 此时板端加强筋和自由筋已由ParseRebar画出。
        /// </summary>
        private void CreateView(bool isDoubleClick)
        {
            _isDoubleClick = isDoubleClick;
            // Recomputed on every redraw, so a changed length or width moves every view.
            CreateOutlinePts();
            CreateOutline(OutlineType.TopOutline);
            CreateOutlineDim();
            if (_floorSlabType == FloorSlabType.预应力抗裂叠合楼板 || _floorSlabType == FloorSlabType.预应力受力叠合楼板)
            {
                // The prestress outline is drawn first, and its result is passed to the prestress
                // rebar drawing.
                CreatePrestressRebar(CreatePrestressOutline());
            }
            CreateTopViewRebar();
            if (_floorSlabType == FloorSlabType.单向桁架叠合楼板 || _floorSlabType == FloorSlabType.双向桁架叠合楼板)
            {
                CreateTopViewTruss();
            }
            CreateFrontView();
            CreateLeftView();
            CreateRightView();

            // 洞口对象保留，只换成新画的图形和标注
            foreach (var rectHole in _rectHoles)
            {
                // With false, a fresh hole is drawn and only its position, path and dimension
                // boxes are copied back. The kept object retains its size and avoid flags.
                var hole = CreateHoleAndDim(rectHole, false);
                rectHole.X = hole.X;
                rectHole.Y = hole.Y;
                rectHole.HolePath = hole.HolePath;
                rectHole.DimX = hole.DimX;
                rectHole.DimY = hole.DimY;
                rectHole.DimLength = hole.DimLength;
                rectHole.DimWidth = hole.DimWidth;
            }
            foreach (var cirHole in _cirHoles)
            {
                var hole = CreateHoleAndDim(cirHole, false);
                cirHole.X = hole.X;
                cirHole.Y = hole.Y;
                cirHole.HolePath = hole.HolePath;
                cirHole.DimX = hole.DimX;
                cirHole.DimY = hole.DimY;
                cirHole.DimDiameter = hole.DimDiameter;
            }
            // The list is copied and then cleared, because the redraw call with true is what adds
            // each triangle back. Iterating the live list while it grows would throw.
            var triangleHoles = _triangleHoles.ToList();
            _triangleHoles.Clear();
            foreach (var triangleHole in triangleHoles)
            {
                CreateTriangleHoleAndDim(triangleHole, true);
            }

            var builtInFittings = _builtInFittingPaths.ToList();
            _builtInFittingPaths.Clear();
            _builtInFittingDims.Clear();
            foreach (var builtInFitting in builtInFittings)
            {
                // Position comes from the old path's start point, since the fitting item itself
                // holds no canvas location.
                CreateBuiltInFittingAndDim(builtInFitting.Value, WpfPublicHelper.GetPathStartPoint(builtInFitting.Key));
            }

            if (!isDoubleClick)
            {
                var freeRebars = _freeRebarPathInfos.Values.ToList();
                _freeRebarPathInfos.Clear();
                _freeRebarDims.Clear();
                foreach (var freeRebar in freeRebars)
                {
                    CreateFreeRebarAndDim(freeRebar);
                }
            }
            // Calling the checkbox handler when the box is unchecked makes the newly drawn free
            // rebar dimensions follow the hidden setting.
            if (_DisplayFreeRebarDim.IsChecked == false)
            {
                _DisplayFreeRebarDim_Click(_DisplayFreeRebarDim, null);
            }

            if (_hoistType != HoistData.HoistType.None)
            {
                if (_hoistPoints.Count == 0)
                {
                    _hoistPoints = GetNewHoistPoints();
                }
                foreach (var hoistPt in _hoistPoints)
                {
                    // A HoistPoint is built against the rebar and truss geometry. Other types draw
                    // rings, rotated 0° when U rebar is at the bottom and 90° otherwise.
                    List<Path> paths = _hoistType == HoistData.HoistType.HoistPoint
                        ? new WpfTrussHoistPoint().CreatePath(_rebarPathGeoms, _rebarGradeU, _trussDir, _hoistReinforceRebarDiameter, _hoistReinforceRebarLength, hoistPt)
                        : new WpfHoistRing().CreatePath(_hoistType, _prefabricateThickness, hoistPt, _rebarUBottom ? 0 : 90);
                    foreach (var path in paths)
                    {
                        CanvasAddIn(path);
                    }
                    if (_DisplayHoistPointDim.IsChecked == true)
                    {
                        // Only the first path of each hoist point gets a dimension.
                        CreateTempDim(paths[0]);
                    }
                }
            }
            _isDoubleClick = false;
        }

        /// <summary>
        /// 新布置的吊点：四点对称，距板两端各1/5板长、距两侧各1/5板宽，两点起吊时吊点处负弯矩与跨中正弯矩相近；
        /// 吊点(预留吊点)落在最外两榀桁架上，其加强筋横跨桁架
        /// </summary>
        private List<Point> GetNewHoistPoints()
        {
            // Example: _minPt.X = 1000 with length 3000 gives xs 1600 and 3400; _minPt.Y = 500
            // with width 2000 gives ys 900 and 2100, so four points result.
            List<double> xs = new List<double> { _minPt.X + Math.Round(_floorSlabLength / 5), _maxPt.X - Math.Round(_floorSlabLength / 5) };
            List<double> ys = new List<double> { _minPt.Y + Math.Round(_floorSlabWidth / 5), _maxPt.Y - Math.Round(_floorSlabWidth / 5) };
            // With trusses present, the outermost truss keys replace ys for U trusses or xs for V
            // trusses. Distinct then drops duplicates, so a single truss leaves two points.
            if (_hoistType == HoistData.HoistType.HoistPoint && _trussPlaceDisList.Count > 0)
            {
                List<double> trussKeys = new List<double> { _trussPlaceDisList.Keys.Min(), _trussPlaceDisList.Keys.Max() };
                if (_trussDir == Direction.U.ToString())
                {
                    ys = trussKeys;
                }
                else
                {
                    xs = trussKeys;
                }
            }
            return xs.SelectMany(x => ys.Select(y => new Point(x, y))).Distinct().ToList();
        }

        private void SetChamferChk()
        {
            _upChamferChk.IsChecked = _upChamfer != ChamferType.A;
            _downChamferChk.IsChecked = _downChamfer != ChamferType.A;
            _leftChamferChk.IsChecked = _leftChamfer != ChamferType.A;
            _rightChamferChk.IsChecked = _rightChamfer != ChamferType.A;
        }

        /// <summary>
        /// 画布单击：先清除未点中的选择，再选择点中的构件，最后执行待创建的洞口、自由筋或预埋件
        /// </summary>
        private void _canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The steps are ordered so that clearing, then hole, truss, hoist and fitting
            // selection all run before any create action uses the same point.
            Point pt = e.GetPosition(_canvas);
            ClearControlState(pt);
            SelectHole(e);
            SelectedTruss(pt);
            SelectedHoist(pt);
            SelectBuiltInFitting(pt);

            //选择钢筋，编辑端部
            Rect rect = new Rect(new Point(pt.X - 5, pt.Y - 5), new Point(pt.X + 5, pt.Y + 5));
            foreach (var rebarPathGeom in _rebarPathGeomsU.Concat(_rebarPathGeomsV))
            {
                if (GetPathRect(rebarPathGeom.Key).IntersectsWith(rect))
                {
                    rebarPathGeom.Key.Fill = _selectedBrush;
                    _selectedRebarPathGeoms[rebarPathGeom.Key] = rebarPathGeom.Value;
                    CreateRightViewControl(ControlType.Rebar, rebarPathGeom.Key);
                }
            }

            // Checks its own pending flag internally.
            CreateRectangleHole(pt);
            if (_isCreateCirHole)
            {
                // 新圆洞直径200，圆心为点击点
                if (WpfPublicHelper.PointInOutline(new Point(pt.X - 100, pt.Y - 100), _topViewOutlinePts) && WpfPublicHelper.PointInOutline(new Point(pt.X + 100, pt.Y + 100), _topViewOutlinePts))
                {
                    CreateCirHoleAndDim(pt, new Point(pt.X + 100, pt.Y), false, false, true);
                }
                else
                {
                    MessageBox.Show("洞口边界超过轮廓");
                }
                // Cleared even when the hole is rejected, so the button must be pressed again to
                // retry.
                _isCreateCirHole = false;
            }
            if (_isCreateTriangleHole)
            {
                // 角部洞口200×200，落在离点击点最近的板角
                CreateTriangleHoleAndDim(new TriangleHoleComponent { Position = pt, Length = 200, Width = 200 }, true);
                _isCreateTriangleHole = false;
            }
            CreateFreeRebar(pt);
            CreateBuiltInFitting(pt);
        }

        /// <summary>
        /// 新建楼板：隐藏窗口后由创建事件拾取放置点，提交后事件重新显示窗口
        /// </summary>
        private void _createBtn_Click(object sender, RoutedEventArgs e)
        {
            // Moves focus off any text box being edited, so its pending edit is applied before the
            // create event reads the form.
            _virtualtextBox.Focus();
            Hide();
            // The window stays hidden until the create event shows it again.
            CreateEvent.Raise();
        }

        /// <summary>
        /// 修改双击选中的楼板
        /// </summary>
        private void _modifyBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same focus step as create, but the window stays visible.
            _virtualtextBox.Focus();
            ModifyEvent.Raise();
        }

        private void _cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void _freeRebarBtn_Click(object sender, RoutedEventArgs e)
        {
            // The flag is acted on at the next canvas click, through CreateFreeRebar.
            _isCreateFreeRebar = true;
        }

        private void _avoidRbtn_Click(object sender, RoutedEventArgs e)
        {
            AvoidRbtnClick();
        }

        private void _cancelAvoidRbtn_Click(object sender, RoutedEventArgs e)
        {
            CancelRebarAvoid();
        }

        /// <summary>
        /// 倒角设置：四边分别选择倒角形式
        /// </summary>
        private void _chamferSetBtn_Click(object sender, RoutedEventArgs e)
        {
            // All four side results are taken only when the dialog returns true. Cancelling leaves
            // the current chamfers unchanged.
            ChamferSettingWnd chamferSettingWnd = new ChamferSettingWnd(_chamferType);
            if (chamferSettingWnd.ShowDialog() == true)
            {
                _upChamfer = chamferSettingWnd.UpSelChamfer;
                _downChamfer = chamferSettingWnd.DownSelChamfer;
                _leftChamfer = chamferSettingWnd.LeftSelChamfer;
                _rightChamfer = chamferSettingWnd.RightSelChamfer;
                SetChamferChk();
                // Called with a null sender and null args, so that handler must not depend on
                // either.
                _DisplayHoistPointDim_Click(null, null);
            }
        }
    }
}
