/*
 * Places WPF dimension annotations on the slab drawing canvas and gathers the window's state into
 * data objects for a JSON script. Each dimension builder lets WpfDim compute the geometry, adds
 * its lines through CanvasAddIn and then adds the number TextBox to _canvas last. Because the box
 * always follows its own elements in Children, RemoveDim can delete a whole dimension by counting
 * back from the box. The JSON getters read fields and controls kept by other parts of the window
 * and turn canvas positions into slab-local ones by subtracting an origin's X and flipping Y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Windows.Media.Media3D;

using altelor.pcbim;
using PCBIM.Helper.Wpf;
using PCBIM.Helper.Sql;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using PCBIM.Model.Common;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;
using System.Windows.Controls.Primitives;
using System.IO;
using Autodesk.Revit.Exceptions;
using Newtonsoft.Json;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Analytical;
using PCBIM.Helper.Revit;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using Line = System.Windows.Shapes.Line;
using TextBox = System.Windows.Controls.TextBox;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlab.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : frmBase, IWnd
    {
     
        /********创建尺寸线*********/
        #region 

        /// <summary>
        /// 绘制线性尺寸线
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="dir">标注方向</param>
        /// <param name="offset">与被标注线的偏移</param>
        /// <param name="dimTag"></param>
        /// <param name="brush"></param>
        /// <returns></returns>
        private TextBox CreateLinearDim(Point pt1, Point pt2, DimDirection dir, double offset, DimTag dimTag, Brush brush = null)
        {
            // WpfDim builds the lines and the number box. A null brush gives a read-only, disabled
            // box, and a brush makes it clickable. The box's Tag string then picks the edit
            // handler, and the two middle-rebar tags also get a spacing equation.
            WpfDim dim = new WpfDim();
            dim.CreateLinearDim(pt1, pt2, dir, offset, dimTag, brush);
            foreach (Line line in dim.Dimlines)
            {
                CanvasAddIn(line);
            }
            TextBox dimNum = dim.DimNum;
            if (brush != null)
            {
                dimNum.PreviewMouseLeftButtonDown += DimNum_PreviewMouseLeftButtonDown;
            }
            else
            {
                dimNum.IsEnabled = false;
            }
            // The handler is chosen by comparing the box's Tag, set inside WpfDim, with DimTag
            // names, so that Tag decides which edit logic runs. A tag that matches no branch gets
            // no LostFocus handler at all. These handlers are attached whatever the brush is, but
            // a box disabled above cannot take keyboard focus.
            if (dimNum.Tag.ToString().Equals(DimTag.OutlineU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.OutlineV.ToString()))
            {
                dimNum.LostFocus += OutlineDimNum_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.ReinforceRebarStartU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.ReinforceRebarEndU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.ReinforceRebarEndV.ToString()) || dimNum.Tag.ToString().Equals(DimTag.ReinforceRebarStartV.ToString()))
            {
                dimNum.LostFocus += ReinforceRebarDimNum_LostFocus;
            }

            else if (dimNum.Tag.ToString().Equals(DimTag.RebarStartU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarMiddleU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarStartV.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarMiddleV.ToString()))
            {
                dimNum.LostFocus += RebarDimNum_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.RectangleHoleDim.ToString()) || dimNum.Tag.ToString().Equals(DimTag.CircleHoleDim.ToString()) || dimNum.Tag.ToString().Equals(DimTag.CircleHoleDiaDim.ToString()) || dimNum.Tag.ToString().Equals(DimTag.TriangleHoleDim.ToString()))
            {
                dimNum.LostFocus += HoleDimNum_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.BuiltInFittingDimU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.BuiltInFittingDimV.ToString()))
            {
                dimNum.LostFocus += BuiltInFitting_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.RebarStartExtendU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarEndExtendU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarStartExtendV.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarEndExtendV.ToString()))
            {
                dimNum.LostFocus += ExtendDim_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.FreeRebarDimStartU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.FreeRebarDimStartV.ToString()) || dimNum.Tag.ToString().Equals(DimTag.FreeRebarDimEndU.ToString())
                || dimNum.Tag.ToString().Equals(DimTag.FreeRebarDimEndV.ToString()))
            {
                dimNum.LostFocus += FreeRebarDim_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.RebarU.ToString()) || dimNum.Tag.ToString().Equals(DimTag.RebarV.ToString()))
            {
                dimNum.LostFocus += RebarFreeEditDimNum_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.PrestressOffsetDim.ToString()))
            {
                dimNum.LostFocus += PrestressOffsetDim_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.PrestressStartExtendDim.ToString()) || dimNum.Tag.ToString().Equals(DimTag.PrestressEndExtendDim.ToString()))
            {
                dimNum.LostFocus += PrestressExtendDim_LostFocus;
            }
            else if (dimNum.Tag.ToString().Equals(DimTag.HoistDimX.ToString()) || dimNum.Tag.ToString().Equals(DimTag.HoistDimY.ToString()))
            {
                dimNum.LostFocus += HoistPointTempDim_LostFocus;
            }
            // The equation is built from the box's original measured text before that text is
            // replaced with the spacing value. It is added to the canvas ahead of the number box,
            // so these two tags leave one extra element before the box. RemoveDim accounts for
            // this by removing 7 elements for them instead of 6.
            if (DimTag.RebarMiddleU == dimTag)
            {
                CreateEquation(pt1, pt2, dimNum.Text, offset, _rebarSpaceU, dir);
                dimNum.Text = _rebarSpaceU.ToString();
            }
            else if (DimTag.RebarMiddleV == dimTag)
            {
                CreateEquation(pt1, pt2, dimNum.Text, offset, _rebarSpaceV, dir);
                dimNum.Text = _rebarSpaceV.ToString();
            }
            // The box is added last so that it sits after its lines, and any equation, in
            // _canvas.Children. RemoveDim relies on this position.
            _canvas.Children.Add(dimNum);
            return dimNum;
        }

        /// <summary>
        /// Truss dimensions take a free string tag instead of a DimTag. Only tags that contain
        /// "TrussDim" and come with a brush get TrussFreeDimNum_LostFocus, so a disabled truss
        /// dimension has no edit handler.
        /// </summary>
        private TextBox CreateTrussDim(Point pt1, Point pt2, DimDirection dir, double offset, string dimTag, Brush brush = null)
        {
            WpfDim dim = new WpfDim();
            dim.CreateTurssDim(pt1, pt2, dir, offset, dimTag, brush);
            foreach (Line line in dim.Dimlines)
            {
                CanvasAddIn(line);
            }
            TextBox dimNum = dim.DimNum;
            // The number box is given a fixed width of 180 here, unlike the other builders, which
            // keep the width that WpfDim sets.
            dimNum.Width = 180;
            if (brush != null)
            {
                dimNum.PreviewMouseLeftButtonDown += DimNum_PreviewMouseLeftButtonDown;
            }
            else
            {
                dimNum.IsEnabled = false;
            }
            if (dimTag.Contains("TrussDim") && brush != null)
            {
                dimNum.LostFocus += TrussFreeDimNum_LostFocus;
            }
            _canvas.Children.Add(dimNum);
            return dimNum;
        }

        /// <summary>
        /// 绘制引出线尺寸
        /// </summary>
        /// <param name="pt1">第一个点在墙上</param>
        /// <param name="pt2">转折点</param>
        /// <param name="pt3">第三个点</param>
        /// <param name="brush"></param>
        private TextBox CreateLeadLineDim(Point pt1, Point pt2, Point pt3, string text, DimTag dimTag, Brush brush = null)
        {
            // Lead-line dimension through a point on the element, a bend point and an end point,
            // showing the given text. Only the CircleHoleDiaDim tag with a brush is wired to
            // HoleDimNum_LostFocus; any other tag stays display-only.
            WpfDim dim = new WpfDim();
            dim.CreateLeadLineDim(pt1, pt2, pt3, text, dimTag, brush);
            foreach (Line line in dim.Dimlines)
            {
                CanvasAddIn(line);
            }
            TextBox dimNum = dim.DimNum;
            if (brush != null)
            {
                dimNum.PreviewMouseLeftButtonDown += DimNum_PreviewMouseLeftButtonDown;
            }
            else
            {
                dimNum.IsEnabled = false;
            }
            if (dimTag.ToString().Equals("CircleHoleDiaDim") && brush != null)
            {
                dimNum.LostFocus += HoleDimNum_LostFocus;
            }
            _canvas.Children.Add(dimNum);
            return dimNum;
        }

        /// <summary>
        /// The equation box is always disabled and added straight to _canvas, not through
        /// CanvasAddIn. This makes it one of the elements that sit just before a middle-rebar
        /// number box.
        /// </summary>
        private void CreateEquation(Point pt1, Point pt2, string dimText, double offset, double rebarSpace, DimDirection dir)
        {
            TextBox equation = WpfDim.CreateEquation(pt1, pt2, dimText, offset, rebarSpace, dir);
            equation.IsEnabled = false;
            _canvas.Children.Add(equation);
        }

        /// <summary>
        /// 删除已有的数字框
        /// </summary>
        /// <param name="Tag"></param>
        private void RemoveDim(DimTag tag)
        {
            // Finds the first TextBox whose Tag string equals the tag's name and removes its whole
            // dimension. The break stops after one match, so one call removes at most one
            // dimension and the loop does not go on over the changed collection. A missing tag
            // removes nothing.
            foreach (UIElement element in _canvas.Children)
            {
                if (element is TextBox)
                {
                    TextBox textbox = element as TextBox;
                    if (textbox.Tag == null) continue;
                    if (textbox.Tag.ToString() == tag.ToString())
                    {
                        if (DimTag.RebarMiddleU == tag || DimTag.RebarMiddleV == tag)
                        {
                            RemoveDim(textbox, 7);
                        }
                        else
                        {
                            RemoveDim(textbox, 6);
                        }
                        break;
                    }
                }
            }
        }
        private void RemoveDim(TextBox dimNum, int num)
        {
            // Removes num consecutive elements that end at the box. For example, a box at index 20
            // with num 6 gives RemoveRange(15, 6), which removes indices 15 to 20. If the box is
            // not on the canvas, nothing is removed.
            int index = _canvas.Children.IndexOf(dimNum);
            if (index != -1)
            {
                _canvas.Children.RemoveRange(index - (num - 1), num);
            }
        }
        #endregion
        /********获取JSON*********/
        #region
        /// <summary>
        /// 用于生成JSON脚本的楼板类型数据
        /// </summary>
        /// <returns></returns>
        private TypeData GetFloorSlabTypeData()
        {
            // The name is the slab type's string form. The code comes from the "typecode" column
            // of the first row that SqlHelper returns; with no rows, Code keeps its default.
            TypeData typeData = new TypeData();
            typeData.Name = this._floorSlabType.ToString();
            var typeInfo = SqlHelper.TypeInfoSearch(this, this._floorSlabType.ToString());
            if (typeInfo.Count != 0)
            {
                typeData.Code = typeInfo.FirstOrDefault()["typecode"];
            }
            return typeData;
        }
        /// <summary>
        /// 用于生成JSON脚本的工程信息数据
        /// </summary>
        /// <returns></returns>
        private ProjectInfoData GetProjectInfoParams()
        {
            ProjectInfoData projectInfoData = new ProjectInfoData();
            projectInfoData.ProjectName = this._projectNameTxt.Text;
            projectInfoData.ProjectCode = this._projectCodeTxt.Text;
            projectInfoData.BuildingNum = this._buildingNumbTxt.Text;
            // Reads the first row. If no project matches the code, ProjectId stays unset.
            var projectInfo = SqlHelper.SearchProjectInfo(this, this._projectCodeTxt.Text);
            if (projectInfo.Count != 0)
            {
                projectInfoData.ProjectId = projectInfo[0]["id"];
            }
            return projectInfoData;
        }
        /// <summary>
        /// 用于生成JSON脚本的编号数据
        /// </summary>
        /// <returns></returns>
        private CodeData GetCodeParams()
        {
            // Every value is read from the controls at the moment of the call, so it reflects
            // whatever the user has typed or checked.
            CodeData codeData = new CodeData();
            codeData.IsAlteration = this._isAlterationChk.IsChecked.Value;
            codeData.CodePrifix = this._codePrifixTxt.Text;
            codeData.CodeNum = this._codeNumTxt.Text.Stringt2Int();
            return codeData;
        }
        /// <summary>
        /// 用于生成JSON脚本的轮廓数据
        /// </summary>
        /// <returns></returns>
        private OutlineData GetOutlineParams()
        {
            // Length, width, the two thicknesses and the four chamfers come from fields kept
            // elsewhere in the window. Composite thickness and rise-or-down are parsed from their
            // text boxes at call time.
            OutlineData outlineData = new OutlineData();
            outlineData.Length = _floorSlabLength;
            outlineData.Width = _floorSlabWidth;
            outlineData.ProtectThickness = _protectThickness;
            outlineData.PrefabricateThickness = _prefabricateThickness;

            outlineData.CompositeThickness = this._compositeThicknessTxt.Text.String2Double(0);
            outlineData.RiseOrDown = this._riseOrDownTxt.Text.String2Double(0);
            outlineData.UpChamfer = _upChamfer;
            outlineData.DownChamfer = _downChamfer;
            outlineData.LeftChamfer = _leftChamfer;
            outlineData.RightChamfer = _rightChamfer;
            return outlineData;
        }
        /// <summary>
        /// 用于生成JSON脚本的孔洞数据
        /// </summary>
        /// <returns></returns>
        private HolesData GetHolesJsonStr()
        {
            // Each hole shape is stored as its own list; the triangle list goes into the
            // TriangleHole property.
            HolesData holesData = new HolesData();
            holesData.RectangleHoles = RectangleHolesToJson();
            holesData.CircleHoles = CircleHolesToJson();
            holesData.TriangleHole = TriangleHolesToJson();
            return holesData;
        }

        private List<HoleInfoData> RectangleHolesToJson()
        {
            // Each rectangle is stored as two corners. X1 and Y1 are the rounded X and Y, X2 adds
            // Length, and Y2 subtracts Width. For example, X=100.4, Y=500.6, Length=300 and
            // Width=200 give (100, 501) and (400, 301). Only X and Y are rounded; Length and Width
            // are added as they are.
            List<HoleInfoData> rectHoles = new List<HoleInfoData>();
            if (this._rectHoles.Count() > 0)
            {
                foreach (RectangleHoleComponent rectHole in this._rectHoles)
                {
                    var data = new HoleInfoData();
                    data.X1 = Math.Round(rectHole.X);
                    data.Y1 = Math.Round(rectHole.Y);
                    data.X2 = Math.Round(rectHole.X) + rectHole.Length;
                    data.Y2 = Math.Round(rectHole.Y) - rectHole.Width;
                    data.IsRebarAvoid = rectHole.IsRebarAvoid;
                    data.IsTrussAvoid = rectHole.IsTrussAvoid;
                    rectHoles.Add(data);
                }
            }

            return rectHoles;
        }

        private List<HoleInfoData> CircleHolesToJson()
        {
            // Each circle is stored as its rounded X/Y point plus a second point half the diameter
            // further along X at the same Y. For example, X=1000.2, Y=800 and Diameter=150 give
            // (1000, 800) and (1075, 800).
            List<HoleInfoData> cirHoles = new List<HoleInfoData>();
            if (this._cirHoles.Count() > 0)
            {
                foreach (var cirHole in this._cirHoles)
                {
                    var data = new HoleInfoData();
                    data.X1 = Math.Round(cirHole.X);
                    data.Y1 = Math.Round(cirHole.Y);
                    data.X2 = Math.Round(cirHole.X) + cirHole.Diameter / 2;
                    data.Y2 = Math.Round(cirHole.Y);
                    data.IsRebarAvoid = cirHole.IsRebarAvoid;
                    data.IsTrussAvoid = cirHole.IsTrussAvoid;
                    cirHoles.Add(data);
                }
            }

            return cirHoles;
        }

        private List<HoleInfoData> TriangleHolesToJson()
        {
            // The two corners use the same rule as rectangles: X plus Length, and Y minus Width.
            // The avoid flags are not copied, so they stay at HoleInfoData's defaults.
            List<HoleInfoData> cirHoles = new List<HoleInfoData>();
            if (this._triangleHoles.Count() > 0)
            {
                foreach (var cirHole in this._triangleHoles)
                {
                    var data = new HoleInfoData();
                    data.X1 = Math.Round(cirHole.X);
                    data.Y1 = Math.Round(cirHole.Y);
                    data.X2 = Math.Round(cirHole.X) + cirHole.Length;
                    data.Y2 = Math.Round(cirHole.Y) - cirHole.Width;
                    cirHoles.Add(data);
                }
            }

            return cirHoles;
        }
        /// <summary>
        /// 用于生成JSON脚本的钢筋数据
        /// </summary>
        /// <returns></returns>
        private RebarData GetRebarParams()
        {
            // U and V are filled from the same pattern of fields and checkboxes. Only U sets
            // IsRebarUBottom, so that value describes the layer order of both directions. Grades
            // come from the combo box text, and hook diameters and lengths are stored as strings.
            RebarUVData rebarU = new RebarUVData();
            rebarU.IsRebarUBottom = _rebarUBottom;
            rebarU.RebarGrade = (_rebarGradeUCombx.Text).ToString();
            rebarU.RebarDiameter = _rebarDiameterU;
            rebarU.RebarSpace = _rebarSpaceU;
            rebarU.RebarStartDis = _rebarStartDisU;
            rebarU.RebarPlace = (_rebarPlaceU).ToString();
            rebarU.ReinforceRebarStart = _reinforceRebarStartUChk.IsChecked.Value;
            rebarU.ReinforceRebarStartDiameter = _reinforceRebarStartDiameterU;
            rebarU.ReinforceRebarStartDis = _reinforceRebarStartDisU;
            rebarU.ReinforceRebarEnd = _reinforceRebarEndUChk.IsChecked.Value;
            rebarU.ReinforceRebarEndDiameter = _reinforceRebarEndDiameterU;
            rebarU.ReinforceRebarEndDis = _reinforceRebarEndDisU;
            RebarExtendData rebarUExtendData = new RebarExtendData();
            rebarUExtendData.RebarStartExtend = _rebarStartExtendUChk.IsChecked.Value;
            rebarUExtendData.RebarStartExtendLen = _rebarStartExtendLenU;
            rebarUExtendData.RebarEndExtend = _rebarEndExtendUChk.IsChecked.Value;
            rebarUExtendData.RebarEndExtendLen = _rebarEndExtendLenU;
            rebarUExtendData.RebarStartHook = _rebarStartHookUChk.IsChecked.Value;
            rebarUExtendData.RebarStartHookAng = _rebarStartHookAngU;
            rebarUExtendData.RebarStartHookDiameter = _rebarStartHookDiameterU.ToString();
            rebarUExtendData.RebarStartHookLen = _rebarStartHookLenU.ToString();
            rebarUExtendData.RebarEndHook = _rebarEndHookUChk.IsChecked.Value;
            rebarUExtendData.RebarEndHookAng = _rebarEndHookAngU;
            rebarUExtendData.RebarEndHookDiameter = _rebarEndHookDiameterU.ToString();
            rebarUExtendData.RebarEndHookLen = _rebarEndHookLenU.ToString();
            rebarUExtendData.RebarStartBend = _rebarStartBendUChk.IsChecked.Value;
            rebarUExtendData.RebarStartBendWidth = _rebarStartOffsetWidthU;
            rebarUExtendData.RebarStartBendHeight = _rebarStartOffsetHeightU;
            rebarUExtendData.RebarStartBendLaLen = _rebarStartBendLaLenU;
            rebarUExtendData.RebarEndBend = _rebarEndBendUChk.IsChecked.Value;
            rebarUExtendData.RebarEndBendWidth = _rebarEndOffsetWidthU;
            rebarUExtendData.RebarEndBendHeight = _rebarEndOffsetHeightU;
            rebarUExtendData.RebarEndBendLaLen = _rebarEndBendLaLenU;
            rebarU.ExtendData = rebarUExtendData;
            RebarUVData rebarV = new RebarUVData();
            rebarV.RebarGrade = (_rebarGradeVCombx.Text).ToString();
            rebarV.RebarDiameter = _rebarDiameterV;
            rebarV.RebarSpace = _rebarSpaceV;
            rebarV.RebarStartDis = _rebarStartDisV;
            rebarV.RebarPlace = (_rebarPlaceV).ToString();
            rebarV.ReinforceRebarStart = _reinforceRebarStartVChk.IsChecked.Value;
            rebarV.ReinforceRebarStartDiameter = _reinforceRebarStartDiameterV;
            rebarV.ReinforceRebarStartDis = _reinforceRebarStartDisV;
            rebarV.ReinforceRebarEnd = _reinforceRebarEndVChk.IsChecked.Value;
            rebarV.ReinforceRebarEndDiameter = _reinforceRebarEndDiameterV;
            rebarV.ReinforceRebarEndDis = _reinforceRebarEndDisV;
            // A new instance is required because rebarU.ExtendData still points to the first
            // object. Reusing it would overwrite U's extension settings with V's.
            rebarUExtendData = new RebarExtendData();
            rebarUExtendData.RebarStartExtend = _rebarStartExtendVChk.IsChecked.Value;
            rebarUExtendData.RebarStartExtendLen = _rebarStartExtendLenV;
            rebarUExtendData.RebarEndExtend = _rebarEndExtendVChk.IsChecked.Value;
            rebarUExtendData.RebarEndExtendLen = _rebarEndExtendLenV;
            rebarUExtendData.RebarStartHook = _rebarStartHookVChk.IsChecked.Value;
            rebarUExtendData.RebarStartHookAng = _rebarStartHookAngV;
            rebarUExtendData.RebarStartHookDiameter = _rebarStartHookDiameterV.ToString();
            rebarUExtendData.RebarStartHookLen = _rebarStartHookLenV.ToString();
            rebarUExtendData.RebarEndHook = _rebarEndHookVChk.IsChecked.Value;
            rebarUExtendData.RebarEndHookAng = _rebarEndHookAngV;
            rebarUExtendData.RebarEndHookDiameter = _rebarEndHookDiameterV.ToString();
            rebarUExtendData.RebarEndHookLen = _rebarEndHookLenV.ToString();
            rebarUExtendData.RebarStartBend = _rebarStartBendVChk.IsChecked.Value;
            rebarUExtendData.RebarStartBendWidth = _rebarStartOffsetWidthV;
            rebarUExtendData.RebarStartBendHeight = _rebarStartOffsetHeightV;
            rebarUExtendData.RebarStartBendLaLen = _rebarStartBendLaLenV;
            rebarUExtendData.RebarEndBend = _rebarEndBendVChk.IsChecked.Value;
            rebarUExtendData.RebarEndBendWidth = _rebarEndOffsetWidthV;
            rebarUExtendData.RebarEndBendHeight = _rebarEndOffsetHeightV;
            rebarUExtendData.RebarEndBendLaLen = _rebarEndBendLaLenV;
            rebarV.ExtendData = rebarUExtendData;

            // The hole reinforcement grade, diameter and avoid limit length are read straight from
            // their controls when this runs.
            RebarAvoidData rebarAvoidData = new RebarAvoidData();
            rebarAvoidData.ReinforceRebarGrade = _holeReinforceRebarGradeCombx.Text;
            rebarAvoidData.ReinforceRebarDia = _holeReinforceRebarDiameterTxt.Text.String2Double(0);
            rebarAvoidData.LimitLen = _rebarAvoidLenTxt.Text.String2Double(0);
            RebarData rebarData = new RebarData();
            rebarData.RebarU = rebarU;
            rebarData.RebarV = rebarV;
            rebarData.RebarAvoidData = rebarAvoidData;
            return rebarData;
        }

        /// <summary>
        /// 用于生成JSON脚本
        /// </summary>
        /// <returns></returns>
        private List<RebarGeom> GetRebarGeoms()
        {
            // Collects the rebar paths from five dictionaries in a fixed order: general, U, V,
            // hole reinforcement and then prestress. The output list keeps that order.
            List<RebarGeom> rebarGeoms = new List<RebarGeom>();

            rebarGeoms.AddRange(GetRebarGeoms(_rebarPathGeoms));

            rebarGeoms.AddRange(GetRebarGeoms(_rebarPathGeomsU));

            rebarGeoms.AddRange(GetRebarGeoms(_rebarPathGeomsV));

            rebarGeoms.AddRange(GetRebarGeoms(_holeReinforceRebarPathGeoms));

            rebarGeoms.AddRange(GetRebarGeoms(_prestressRebarPathGeoms));


            return rebarGeoms;
        }

        private List<RebarGeom> GetRebarGeoms(Dictionary<Path, RebarGeom> keyValuePairs)
        {
            List<RebarGeom> rebarGeoms = new List<RebarGeom>();
            foreach (var rebarPath in keyValuePairs)
            {
                // Changes are made on the object returned by DeepCopyByBinary, not on the
                // dictionary value that the canvas path keys to.
                var rebarPathJson = rebarPath.Value.DeepCopyByBinary();
                // The fourth top-view outline point is the origin. Each point becomes (x −
                // origin.X, origin.Y − y), so Y increases upward. For example, origin (4000, 5600)
                // and point (4250, 5300) give (250, 300). Length is then recomputed from the moved
                // points.
                Point minPt = _topViewOutlinePts[3];
                List<Point> ptLocation = new List<Point>();
                foreach (var pt in rebarPath.Value.LocationPts)
                {
                    ptLocation.Add(new Point(pt.X - minPt.X, minPt.Y - pt.Y));
                }
                rebarPathJson.LocationPts = ptLocation;
                rebarPathJson.Length = rebarPathJson.GetRebarLength();
                rebarGeoms.Add(rebarPathJson);
            }
            return rebarGeoms;
        }

        /// <summary>
        /// 用于生成JSON脚本
        /// </summary>
        /// <returns></returns>
        private TrussData GetTrussParams()
        {
            // Most values come from fields kept elsewhere in the window. The rule flags and grade
            // are read from their controls at call time.
            TrussData trussData = new TrussData();
            trussData.TrussDir = _trussDir;
            trussData.TrussGrade = (_trussGradeCombx.Text).ToString();
            trussData.TrussNumber = _trussNumber;
            trussData.TrussEdgeDis = _trussEdgeDis;
            trussData.TrussLengthRule1 = _trussLengthRule1.IsChecked.Value;

            trussData.TrussEndDis = _trussEndDis;
            trussData.TrussPlaceRule1 = _trussPlaceRule1.IsChecked.Value;

            // Only the keys of _trussPlaceDisList are used. The same joined string is written to
            // both TrussPalce and TrussPlaceDisList.
            List<double> placeDisList = new List<double>();
            foreach (var placeDis in _trussPlaceDisList)
            {
                placeDisList.Add(placeDis.Key);
            }
            trussData.TrussPalce = WpfPublicHelper.List2String(placeDisList);
            trussData.TrussPlaceDisList = WpfPublicHelper.List2String(placeDisList);

            trussData.TrussMidRebarOmit = _trussMidRebarOmitChk.IsChecked.Value;
            trussData.TrussBoxRebarOmit = _trussBoxRebarOmitChk.IsChecked.Value;

            return trussData;

        }

        /// <summary>
        /// 用于生成JSON脚本
        /// </summary>
        /// <returns></returns>
        private List<TrussGeom> GetTrussGeomParams()
        {
            List<TrussGeom> trussGeoms = new List<TrussGeom>();
            // The slab is drawn centred on canvas point (5000, 5000), so this origin is its left
            // edge X and its larger-Y edge. For example, length 3000 and width 1200 give (3500,
            // 5600). A start point of (3600, 5500) then becomes (100, 100), and grade, direction
            // and length are copied unchanged.
            Point minPt = new Point(5000 - _floorSlabLength / 2, 5000 + _floorSlabWidth / 2);
            foreach (var pt in _trussGeoms)
            {
                var pts = pt.Value;
                var newPts = new TrussGeom();
                Point newPtSp = new Point(pts.StartPt.X - minPt.X, minPt.Y - pts.StartPt.Y);
                Point newPtEnd = new Point(pts.EndPt.X - minPt.X, minPt.Y - pts.EndPt.Y);
                newPts.StartPt = newPtSp;
                newPts.EndPt = newPtEnd;
                newPts.Grade = pts.Grade;
                newPts.TrussDir = pts.TrussDir;
                newPts.Length = pts.Length;
                trussGeoms.Add(newPts);
            }
            return trussGeoms;
        }

        /// <summary>
        /// 用于生成JSON脚本
        /// </summary>
        /// <returns></returns>
        private List<BuiltInFittingInfoData> GetBuiltInFittingParams()
        {
            List<BuiltInFittingInfoData> builtInFittingInfoDatas = new List<BuiltInFittingInfoData>();
            foreach (var builtInFittingPath in _builtInFittingPaths)
            {
                // Each fitting's position is the start point of its canvas path. It is moved with
                // the same origin as the truss geometry and then rounded.
                var srcPt = builtInFittingPath.Key.GetPathStartPoint();
                var desPt = new Point(srcPt.X - (5000 - _floorSlabLength / 2), 5000 + _floorSlabWidth / 2 - srcPt.Y);
                var newBuiltInFittingInfoData = new BuiltInFittingInfoData();
                newBuiltInFittingInfoData.BuiltInFittingItem = builtInFittingPath.Value;
                newBuiltInFittingInfoData.X = Math.Round(desPt.X);
                newBuiltInFittingInfoData.Y = Math.Round(desPt.Y);
                builtInFittingInfoDatas.Add(newBuiltInFittingInfoData);
            }
            return builtInFittingInfoDatas;
        }
        /// <summary>
        /// 用于生成JSON脚本
        /// </summary>
        /// <returns></returns>
        private HoistData GetHoistParams()
        {
            // The angle is 0 when U rebar is at the bottom and 90 when V is.
            double angle = 0;
            if (!_rebarUBottom)//V钢筋在底部
            {
                angle = 90;
            }
            HoistData hoistData = new HoistData();
            hoistData.Type = _hoistType;
            hoistData.ReinforceRebarDiameter = _hoistReinforceRebarDiameter;
            hoistData.ReinforceRebarLength = _hoistReinforceRebarLength;
            hoistData.Angle = angle;
            List<Point> hoistPoints = new List<Point>();
            // Hoist points use _minPt.X and _maxPt.Y as the origin, with Y flipped. These are
            // separate fields from the origins used for rebar, truss and fittings, so they must
            // describe the same slab corner for the outputs to match.
            foreach (var hoistPt in _hoistPoints)
            {
                Point newHoistPt = new Point(hoistPt.X - _minPt.X, _maxPt.Y - hoistPt.Y);
                hoistPoints.Add(newHoistPt);
            }
            hoistData.HoistPoints = hoistPoints;
            return hoistData;
        }

        #endregion
    }

}
