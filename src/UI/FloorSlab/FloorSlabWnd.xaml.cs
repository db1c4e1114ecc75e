/*
 * Builds the JSON record for a precast floor slab from this window's inputs. GetJsonString first
 * calls a getter for each section: type, project info, code, outline, holes, rebar and its
 * geometry, truss and its geometry, built-in fittings, hoist points and free rebar. It picks a
 * base object: a fresh one carrying the new code, or the previously stored JSON when editing. It
 * then writes every gathered section into that base, sets the level from the active view and
 * serializes the result. The many fields hold drawing constants, selection and drag state, and
 * per-direction rebar, truss and hoist settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using altelor.pcbim.common;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using PCBIM.Helper.RvControl;
using System.Windows.Media.Media3D;
using PCBIM.Helper.Revit;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using PCBIM.Model.TreeViewItem;
using PCBIM.Model.Common;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Autodesk.Revit.UI;
using System.IO;


namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    ///     FloorSlabWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : altelor.pcbim.frmBase, IWnd
    {
        /// <summary>
        /// Fixed offsets, font size and centre coordinates for laying out dimensions and views.
        /// Because they are constants, changing one affects every place in the class that reads it.
        /// </summary>
        private const int OUTLINE_DIM_OFFSET = 600;
        private const int BOTTOM_REBAR_DIM_OFFSET = 450;
        private const int REINFORCEREBAR_DIM_OFFSET = 300;
        private const int PRESTRESSOUTLINE_DIM_OFFSET = 150;
        private const int HOISTPOINT_DIM_OFFSET = 300;
        private const int HOLE_DIM_OFFSET = 250;
        private const int BuiltInFitting_DIM_OFFSET = 300;
        private const int CENTER_X = 5000;
        private const int CENTER_Y = 5000;
        private const int VIEW_OFFSET = 1500;
        private const int VIEW_NAME_OFFSET = 1000;
        private const double HOLE_DIM_FONT_SIZE = 80d;
        private const int TRUSS_FREE_DIM_OFFSET = 200;
        private const int BUILT_IN_FITTING_DIM_OFFSET = 150;
        private const int FREEREBAR_DIM_OFFSET = 250;
        private const int DIM_LEADLINE_OFFSET = 180;

        /// <summary>
        /// The Revit document. GetJsonString reads its ActiveView, so it must be set before that
        /// method runs; the ?. there guards only a null view, not a null document.
        /// </summary>
        private Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// Previously stored JSON for the slab. When the code is not new, it is the base object, so
        /// stored fields this window does not rebuild survive a save.
        /// </summary>
        private string _jsonStr;
        private WpfBox _wpfBox;
        private Point _minPt;
        private Point _maxPt;
        /// <summary>
        /// The currently selected hole. There is one field for each hole shape: rectangle, circle
        /// and triangle.
        /// </summary>
        private RectangleHoleComponent _selectedRectHole;
        private CircleHoleComponent _selectedCirHole;
        private TriangleHoleComponent _selectedTriHole;
        private System.Windows.Shapes.Path _movingHolePath;
        private BuiltInFittingItem _createBuiltInFittingItem;
        private System.Windows.Shapes.Path _selectedBuiltInFitting;
        private System.Windows.Shapes.Path _movingBuiltInFitting;
        private BuiltInFittingItem _selBuiltInFittingItem;
        private System.Windows.Shapes.Path _selectedFreeRebar;
        private System.Windows.Shapes.Path _selectedReinforceRebar;
        private double _prestressModelWidth;
        private double _floorSlabLength;
        private double _floorSlabWidth;
        private double _protectThickness;
        private double _prefabricateThickness;
        /// <summary>
        /// Rebar settings for the U direction, down to the V fields below, which repeat the set for
        /// the V direction. Hook diameter and length are kept as strings, while most other values
        /// are doubles.
        /// </summary>
        private bool _rebarUBottom;
        private string _rebarGradeU;
        private double _rebarDiameterU;
        private double _rebarSpaceU;
        private double _rebarStartDisU;
        private double _rebarEndDisU;
        private string _rebarPlaceU;
        private double _reinforceRebarStartDiameterU;
        private double _reinforceRebarStartDisU;
        private double _reinforceRebarEndDiameterU;
        private double _reinforceRebarEndDisU;
        private double _rebarStartExtendLenU;
        private double _rebarEndExtendLenU;
        private double _rebarStartHookAngU;
        private string _rebarStartHookDiameterU;
        private string _rebarStartHookLenU;
        private double _rebarEndHookAngU;
        private string _rebarEndHookDiameterU;
        private string _rebarEndHookLenU;
        private double _rebarStartOffsetWidthU;
        private double _rebarStartOffsetHeightU;
        private double _rebarStartBendLaLenU;
        private double _rebarEndOffsetWidthU;
        private double _rebarEndOffsetHeightU;
        private double _rebarEndBendLaLenU;
        private string _rebarGradeV;
        private double _rebarDiameterV;
        private double _rebarSpaceV;
        private double _rebarStartDisV;
        private double _rebarEndDisV;
        private string _rebarPlaceV;
        private bool _reinforceRebarStartV;
        private double _reinforceRebarStartDiameterV;
        private double _reinforceRebarStartDisV;
        private bool _reinforceRebarEndV;
        private double _reinforceRebarEndDiameterV;
        private double _reinforceRebarEndDisV;
        private double _rebarStartExtendLenV;
        private double _rebarEndExtendLenV;
        private double _rebarStartHookAngV;
        private string _rebarStartHookDiameterV;
        private string _rebarStartHookLenV;
        private double _rebarEndHookAngV;
        private string _rebarEndHookDiameterV;
        private string _rebarEndHookLenV;
        private double _rebarStartOffsetWidthV;
        private double _rebarStartOffsetHeightV;
        private double _rebarStartBendLaLenV;
        private double _rebarEndOffsetWidthV;
        private double _rebarEndOffsetHeightV;
        private double _rebarEndBendLaLenV;
        private string _trussGrade;
        private int _trussNumber;
        private double _trussEdgeDis;
        private double _trussEndDis;
        private string _trussPlace;
        private double _hoistReinforceRebarDiameter;
        private double _hoistReinforceRebarLength;
        /// <summary>
        /// Pointer and element start positions for a drag, plus the value before and after an edit.
        /// </summary>
        private Point _startMovePosition;
        private Point _UIElemMovingStartPt;
        private double _oldValue;
        private double _newValue;

        /// <summary>
        /// Revit external events raised by this window. Revit runs their handlers in its API
        /// context, where a modeless window is allowed to change the model.
        /// </summary>
        public ExternalEvent CreateEvent { get; set; }
        public ExternalEvent ModifyEvent { get; set; }

        /// <summary>
        /// Delegates entirely to CheckLogin on the base window.
        /// </summary>
        public bool IsLogin()
        {
            return CheckLogin();
        }

        /// <summary>
        /// Every section getter runs first, on every call, whether the save is new or an update.
        /// The order of the base-object choice and the overwrites below is what decides which
        /// stored values survive.
        /// </summary>
        string IWnd.GetJsonString()
        {
            // 获取预应力板类型参数
            var typeData = GetFloorSlabTypeData();
            // 获取项目信息参数
            var projectInfoData = GetProjectInfoParams();
            // 获取编号信息参数
            var codeData = GetCodeParams();
            // 获取轮廓参数
            var outlineData = GetOutlineParams();
            // 获取孔洞参数
            var holes = GetHolesJsonStr();
            // 获取钢筋参数
            var rebarData = GetRebarParams();
            // 获取钢筋几何参数
            var rebarGeomData = GetRebarGeoms();
            // 获取桁架参数
            var trussData = GetTrussParams();
            // 获取桁架几何参数
            var trussGeomData = GetTrussGeomParams();
            // 获取预制内置件参数
            var builtInFittingData = GetBuiltInFittingParams();
            // 获取吊点加强筋参数
            var hoistData = GetHoistParams();
            // 获取自由筋参数
            var freeRebarData = GetFreeRebarParams();

            var paramObj = new FloorSlabInfoData();
            // New code: only Code is set here. The other fields start from their defaults until
            // the section assignments below fill them in.
            if (_isNewCode)
            {
                paramObj.Code = codeData;
            }
            else
            {
               //更新时保留原数据，以防添加的新json字段丢失
                if (!string.IsNullOrEmpty(_jsonStr))
                {
                    // Replaces the whole object with the stored record. Code, LocationLevel and
                    // any JSON fields this window never sets therefore come from the stored data,
                    // and codeData is not used on this path.
                    paramObj = JsonConvert.DeserializeObject<FloorSlabInfoData>(_jsonStr);
                }
                else
                {
                    // Fallback when no JSON is stored. It uses code number 0, the prefix typed in
                    // _codePrifixTxt and no alteration flag.
                    var code1 = new CodeData();//_jsonStr为空时，回退逻辑
                    code1.CodeNum = 0;
                    code1.CodePrifix = _codePrifixTxt.Text;
                    code1.IsAlteration = false;
                    paramObj.Code = code1;
                }
            }

            // These eleven sections are always overwritten with the freshly gathered values. Only
            // Code, LocationLevel and untouched fields keep what came from the base object.
            paramObj.ProjectInfo = projectInfoData;
            paramObj.FloorSlabType = typeData;
            paramObj.Outline = outlineData;
            paramObj.Holes = holes;
            paramObj.Rebar = rebarData;
            paramObj.RebarGeoms = rebarGeomData;
            paramObj.Truss = trussData;
            paramObj.TrussGeoms = trussGeomData;
            paramObj.BuiltInFitting = builtInFittingData;
            paramObj.Hoist = hoistData;
            paramObj.FreeRebar = freeRebarData;
            // Reads the level of the active view at the time of saving, so the recorded level
            // follows whichever view is active then, not the view where the slab was first made.
            // When the active view has no generating level, the level already in the record is kept.
            var genLevel = _doc.ActiveView?.GenLevel;
            // Example: saving from a floor plan whose level is named "L2" writes "L2". Saving from
            // a view without a generating level leaves the value from the base object, which is
            // empty for a new code.
            if (genLevel != null)
            {
                paramObj.LocationLevel = genLevel.Name;
            }

            // Serializes with Newtonsoft's default settings. The resulting string is what
            // IWnd.GetJsonString returns.
            return JsonConvert.SerializeObject(paramObj);
        }
    }
}
