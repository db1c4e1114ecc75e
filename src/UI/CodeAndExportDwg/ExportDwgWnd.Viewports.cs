/*
 * Builds the drawing-export preview for precast floor slabs on a WPF canvas. InitWnd fills the
 * component tree (slab type, then level, then component) from the slab list. InitializeFrame draws
 * the sheet frame, project-info grid and quadrant lines at the chosen paper size and scale, and
 * fills insideCasing, which every later viewport positioning dimension measures from.
 * CreatViewport rebuilds a viewport by the view-type string stored in its frame's Tag. Each view
 * builder ends in CreateViewport, which adds the margin, name and positioning dimensions. The
 * _draw flag decides whether new shapes are put on the canvas or only returned. The material
 * tables must be built with rebar first, because truss codes continue from the rebar group count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Revit;
using PCBIM.Helper.RvControl;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Bom;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;

namespace PCBIM.UI.CodeAndExportDwg
{
    public partial class ExportDwgWnd
    {
        /// <summary>
        /// Added on every side of a view's drawn content: a plan of 3000 x 1200 gets a frame of
        /// 4600 x 2800.
        /// </summary>
        private const double VIEWPORT_MARGIN = 800;       //视口外框与构件轮廓的距离
        private const double LIST_HEAD_HEIGHT = 300;      //明细表表头高度
        private const double LIST_ROW_HEIGHT = 200;       //明细表行高
        /// <summary>
        /// The columns hold number, specification, sketch, length and count. They sum to 3750, and
        /// each cell's left edge is the running total of the widths before it.
        /// </summary>
        private static readonly double[] LIST_COLUMN_WIDTHS = { 450, 900, 1200, 600, 600 }; //合计_listViewWidth
        /// <summary>
        /// ISO 216 A-series sheet sizes in millimetres, in landscape (width first). They are
        /// multiplied by the drawing scale before they reach the canvas.
        /// </summary>
        private static readonly Dictionary<string, Size> FRAME_SIZES = new Dictionary<string, Size>
        {
            { "A0", new Size(1189, 841) }, { "A1", new Size(841, 594) }, { "A2", new Size(594, 420) },
            { "A3", new Size(420, 297) }, { "A4", new Size(297, 210) }
        };

        #region 初始化
        //项目编号及楼栋号
        private void GetProgectCode()
        {
            // The global parameter holds a JSON object. Indexing it below throws
            // KeyNotFoundException if projectCode or buildingNo is absent.
            string projectInfo = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
            if (!string.IsNullOrEmpty(projectInfo))
            {
                Dictionary<string, string> projectCodeInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectInfo);
                _projectCode.Text = projectCodeInfo["projectCode"];
                _buildingNo.Text = projectCodeInfo["buildingNo"];
            }
            else
            {
                TaskDialog.Show("Revit", "项目信息参数获取失败！");
            }
        }

        private void InitializeCanvas()
        {
            // The canvas is twice the centre constants in each direction, so (CENTER_X, CENTER_Y)
            // is its middle and the frame drawn around it stays inside.
            _canvas.Width = CENTER_X * 2;
            _canvas.Height = CENTER_Y * 2;
            _canvas.Background = Brushes.White;
        }

        private void InitializeCombobox()
        {
            _scaleDWG.ItemsSource = new List<string>() { "1 : 20", "1 : 25", "1 : 30", "1 : 50" };
            _scaleDWG.SelectedItem = "1 : " + _casingRatio;
            _sizeDWG.ItemsSource = FRAME_SIZES.Keys.ToList();
            // Paper size is found by width alone, and First throws if _framWidth is not one of the
            // five widths.
            _sizeDWG.SelectedItem = FRAME_SIZES.First(s => s.Value.Width == _framWidth).Key;
            _quadrantNum.ItemsSource = new List<int>() { 1, 2, 3, 4 };
            _quadrantNum.SelectedIndex = 0;
        }

        //构件浏览树及标准层信息
        private void InitWnd()
        {
            foreach (FloorSlabInfoData info in _floorSlabInfosList)
            {
                // The flat map is keyed by the component's serial code, so the tree's leaf nodes
                // (Name = SnCodeNum) can later be resolved back to their slab data.
                _floorSlabInfosThin.Add(info.SnCodeNum, info);
                string typeName = info.FloorSlabType.Name;
                ExportTreeCategory typeNode = _treeViewDisplayData.FirstOrDefault(n => n.Name == typeName);
                if (typeNode == null)
                {
                    typeNode = new ExportTreeCategory() { Name = typeName, DisplayName = typeName };
                    _treeViewDisplayData.Add(typeNode);
                    // The standard-floor table is queried only once per slab type, when that
                    // type's node is first created.
                    _standardFloorInfo.Add(typeName, SqlHelper.StandardFloorSearch(this, _projectCode.Text, _buildingNo.Text, typeName));
                }
                ExportTreeCategory levelNode = typeNode.ChildrenNodes.FirstOrDefault(n => n.DisplayName == info.LocationLevel);
                if (levelNode == null)
                {
                    // The level's sort number strips the F, so "3F" becomes "3"; the leaf number
                    // below comes from the component's code number.
                    levelNode = new ExportTreeCategory() { Name = typeName + "-" + info.LocationLevel, DisplayName = info.LocationLevel, Number = info.LocationLevel.Replace("F", "") };
                    typeNode.ChildrenNodes.Add(levelNode);
                }
                levelNode.ChildrenNodes.Add(new ExportTreeCategory() { Name = info.SnCodeNum, DisplayName = info.ComponentCode, Number = info.Code.CodeNum.ToString() });
            }
            foreach (ExportTreeCategory typeNode in _treeViewDisplayData)
            {
                // Levels are sorted with Comp and put into a fresh ObservableCollection, because
                // the tree is bound to ChildrenNodes and needs the reordered collection.
                List<ExportTreeCategory> levels = typeNode.ChildrenNodes.ToList();
                levels.Sort(Comp);
                typeNode.ChildrenNodes = new ObservableCollection<ExportTreeCategory>(levels);
            }
            _typeTreeView.ItemsSource = _treeViewDisplayData;
        }

        private void TreeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            ExportTreeCategory node = (sender as CheckBox).DataContext as ExportTreeCategory;
            // The clicked node is wrapped in a one-item collection so that IsCheckBoxed can spread
            // its new check state starting from that node.
            IsCheckBoxed(new ObservableCollection<ExportTreeCategory>() { node }, node.IsChecked);
        }

        private void _buttonAll_Click(object sender, RoutedEventArgs e)
        {
            // Select-all reuses the existing handlers in order: first tick the selection box, run
            // its click logic, then run the select button as if clicked.
            _checkBoxSelect.IsChecked = true;
            _checkBoxSelect_Click(sender, e);
            _buttonSelect_Click(sender, e);
        }

        //图框: 外框、内框、右侧项目信息网格及象限线
        private void InitializeFrame()
        {
            //比例、图幅或分区变化时先清除旧图框
            if (outlineBorder != null)
            {
                // outlineBorder is null only before the first call. On later calls the previous
                // frame, grid, quadrant lines and quadrant dimensions are removed before new ones
                // are added.
                _canvas.Children.Remove(_outline);
                _canvas.Children.Remove(_inside);
                _canvas.Children.Remove(_projectInfoGrid);
                _canvas.Children.Remove(_quadrantLines);
                RemoveDim(_dimsQuadrant);
            }

            // The frame is drawn at full scale in canvas units: A3 at 1 : 50 gives 420 * 50 =
            // 21000 by 297 * 50 = 14850, centred on the canvas middle.
            double width = _framWidth * _casingRatio;
            double height = _framHeight * _casingRatio;
            double left = CENTER_X - width / 2;
            double top = CENTER_Y - height / 2;
            //外框: 左下, 左上, 右上, 右下
            outlineBorder = new List<Point>() { new Point(left, top + height), new Point(left, top), new Point(left + width, top), new Point(left + width, top + height) };
            //内框: 左上, 左下, 右下, 右上
            double inLeft = left + _framSpaceLeft * _casingRatio;
            // Only the left margin uses _framSpaceLeft; the right, top and bottom insets all use
            // _framSpaceRight.
            double inRight = left + width - _framSpaceRight * _casingRatio;
            double inTop = top + _framSpaceRight * _casingRatio;
            double inBottom = top + height - _framSpaceRight * _casingRatio;
            insideCasing = new List<Point>() { new Point(inLeft, inTop), new Point(inLeft, inBottom), new Point(inRight, inBottom), new Point(inRight, inTop) };

            //项目信息网格: 竖线一条, 每个图框信息一行
            double dataLeft = inRight - _framDataWidth * _casingRatio;
            // The inner frame height is split into 16 equal rows for the project-info column on
            // the right.
            double rowHeight = (inBottom - inTop) / 16;
            projectInfoGridData = new List<Point>() { new Point(dataLeft, inTop), new Point(dataLeft, inBottom) };
            // Horizontal row lines are added from the bottom upward while they stay more than
            // _framDataSpace below the inner top. Each pair of points becomes one line in
            // CreateSegmentsPath, and the first pair is the column's vertical divider.
            for (double y = inBottom - rowHeight; y > inTop + _framDataSpace; y -= rowHeight)
            {
                projectInfoGridData.Add(new Point(dataLeft, y));
                projectInfoGridData.Add(new Point(inRight, y));
            }

            _outline = WpfPublicHelper.CreatePathByPoints(outlineBorder, Brushes.Black, 5, true);
            _inside = WpfPublicHelper.CreatePathByPoints(insideCasing, Brushes.Black, 15, true);
            _projectInfoGrid = CreateSegmentsPath(projectInfoGridData, Brushes.Black, 5);

            //象限线: 把出图区等分, 并标注分区尺寸
            int num = (int)(_quadrantNum.SelectedItem ?? 1);
            // The drawing area runs from the inner left edge to the info column. With 3 quadrants
            // it gets 2 divider lines, and the dimension points are inLeft, inLeft + s, inLeft +
            // 2s and dataLeft, giving 3 dimensioned segments.
            double space = (dataLeft - inLeft) / num;
            List<Point> quadrantPts = new List<Point>();
            List<Point> dimPts = new List<Point>() { insideCasing[0] };
            for (int i = 1; i < num; i++)
            {
                quadrantPts.Add(new Point(inLeft + space * i, inTop));
                quadrantPts.Add(new Point(inLeft + space * i, inBottom));
                dimPts.Add(new Point(inLeft + space * i, inTop));
            }
            dimPts.Add(new Point(dataLeft, inTop));
            _quadrantLines = CreateSegmentsPath(quadrantPts, Brushes.Gray, 5);
            _canvas.Children.Add(_outline);
            _canvas.Children.Add(_inside);
            _canvas.Children.Add(_projectInfoGrid);
            _canvas.Children.Add(_quadrantLines);
            // The quadrant dimension is kept in _dimsQuadrant so the next InitializeFrame can
            // remove it.
            _dimsQuadrant.Add(CreateDim(dimPts, DimDirection.Up, 300, DimTag.DwgFrameTop.ToString()));
            CanvasCentered();
        }

        //点对两两成线
        private Path CreateSegmentsPath(List<Point> pts, Brush brush, double thickness)
        {
            GeometryGroup group = new GeometryGroup();
            // Points are taken in pairs, (0,1), (2,3) and so on, each becoming a separate line; a
            // trailing odd point is ignored.
            for (int i = 0; i + 1 < pts.Count; i += 2)
            {
                group.Children.Add(new LineGeometry(pts[i], pts[i + 1]));
            }
            return new Path() { Data = group, Stroke = brush, StrokeThickness = thickness };
        }

        //图框居中并缩放到画布可见区域
        private void CanvasCentered()
        {
            // The fit factor is the smaller of the width and height ratios of the visible border
            // to the scaled frame, then 0.95 for a small border. It reads ActualWidth and
            // ActualHeight, so it depends on the border having been laid out.
            double scale = Math.Min(_canvasBorder.ActualWidth / (_framWidth * _casingRatio), _canvasBorder.ActualHeight / (_framHeight * _casingRatio)) * 0.95;
            Matrix matrix = new Matrix();
            // The order matters: move the canvas centre to the origin, scale about it, then move
            // it to the middle of the visible border.
            matrix.Translate(-CENTER_X, -CENTER_Y);
            matrix.Scale(scale, scale);
            matrix.Translate(_canvasBorder.ActualWidth / 2, _canvasBorder.ActualHeight / 2);
            _canvas.RenderTransform = new MatrixTransform(matrix);
        }
        #endregion

        #region 下拉框及标注开关
        private void _sizeDWG_DropDownClosed(object sender, EventArgs e)
        {
            // The combo text is used as the key, so it must be one of the FRAME_SIZES names.
            Size size = FRAME_SIZES[_sizeDWG.Text];
            _framWidth = size.Width;
            _framHeight = size.Height;
            //图幅变化后原有的视口布局失效
            _dWGDatabase = new Dictionary<string, Hashtable>();
            // The stored viewport layout is discarded first, because positions laid out for the
            // old sheet size no longer apply to the new frame.
            InitializeFrame();
        }

        private void _quadrantNum_DropDownClosed(object sender, EventArgs e)
        {
            InitializeFrame();
        }

        private void _dimCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SetDimVisibility(Visibility.Visible);
        }

        private void _dimCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            SetDimVisibility(Visibility.Hidden);
        }

        private void SetDimVisibility(Visibility visibility)
        {
            // Site-plan viewports are included along with the component viewports. Hidden keeps
            // the elements in the layout while not showing them.
            foreach (ViewportDWG viewport in _viewports.Concat(_sitePlan))
            {
                foreach (WpfDim dim in viewport.Elements.Dim)
                {
                    foreach (UIElement element in GetDimElements(dim))
                    {
                        element.Visibility = visibility;
                    }
                }
            }
        }
        #endregion

        #region 视口拖动
        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The pressed shape is matched by reference against each viewport's frame Path;
            // LastOrDefault takes the most recently added match.
            isMovingPort = _viewports.LastOrDefault(v => v.BoundingBox == sender);
            if (isMovingPort != null)
            {
                isMoving = true;
                _startMovePosition = e.GetPosition(_canvas);
                Point center = GetViewportCenter(isMovingPort);
                // The offset from the cursor to the viewport centre is kept so the centre can
                // follow the cursor without jumping to it.
                _vector = new Point(center.X - _startMovePosition.X, center.Y - _startMovePosition.Y);
            }
        }

        private void Path_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMovingPort != null)
            {
                ViewportDWG port = isMovingPort;
                // The drag state is cleared before rebuilding, so the new viewport is built with
                // no drag in progress.
                isMovingPort = null;
                isMoving = false;
                //拖动中不画定位尺寸, 放下时重建并吸附
                RemoveViewport(port);
                // The viewport is rebuilt at the centre of its current outline, using the view
                // type stored in its frame's Tag and with isDim true, so the positioning
                // dimensions omitted during the drag are drawn again.
                ViewportDWG newPort = CreatViewport(port.OutLinePoints, GetViewportCenter(port), _currentInfo.Outline, port.ViewPortName.Text, true, port.BoundingBox.Tag.ToString(), port.ID);
                _viewports.Add(newPort);
                AdsorbViewport(newPort);
                // After snapping, the viewport list is saved back for the current component.
                ReadInData(_viewports, _currentSnCode);
            }
        }

        private void Path_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //右键取消拖动
            isMovingPort = null;
            isMoving = false;
        }

        private Point GetViewportCenter(ViewportDWG viewport)
        {
            // The outline is ordered left-top, left-bottom, right-bottom, right-top, so the x
            // midpoint comes from points 0 and 3 and the y midpoint from points 0 and 1. Left
            // 1000, right 5000, top 2000 and bottom 4000 give (3000, 3000).
            return new Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2,
                viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
        }
        #endregion

        #region 视口
        //按视口类型在新的中心重建视口
        private ViewportDWG CreatViewport(List<Point> outLinePoints, Point center, OutlineData outline, string name, bool isDim, string viewType, string id)
        {
            // Any unrecognised view type is rebuilt as the material list.
            switch (viewType)
            {
                case "planView":
                    return CreatePlanView(center, outline, name, id, isDim);
                case "rebarView":
                    return CreateRebarView(center, outline, name, id, isDim);
                case "rightView":
                    return CreateRightView(center, outline, outline.PrefabricateThickness, name, id, isDim);
                case "leftView":
                    return CreateLeftView(center, outline, outline.PrefabricateThickness, name, id, isDim);
                case "frontView":
                    return CreateFrontView(center, outline, outline.PrefabricateThickness, name, id, isDim);
                case "3DView":
                    return Create3DView(center, name, id, isDim);
                default:
                    return CreateListView(center, name, id, isDim);
            }
        }

        private ViewportDWG CreatePlanView(Point pos, OutlineData outline, string name, string id, bool isDim)
        {
            ViewElements elements = CreatePlanViewElements(outline.Length, outline.Width, outline.PrefabricateThickness, pos, _currentInfo, false, id);
            // The longer side is always laid horizontally: a 1200 x 3000 slab is drawn 3000 wide
            // by 1200 high.
            return CreateViewport(pos, Math.Max(outline.Length, outline.Width), Math.Min(outline.Length, outline.Width), name, "planView", id, elements, isDim);
        }

        private ViewportDWG CreateRebarView(Point pos, OutlineData outline, string name, string id, bool isDim)
        {
            ViewElements elements = CreatePlanViewElements(outline.Length, outline.Width, outline.PrefabricateThickness, pos, _currentInfo, true, id);
            return CreateViewport(pos, Math.Max(outline.Length, outline.Width), Math.Min(outline.Length, outline.Width), name, "rebarView", id, elements, isDim);
        }

        private ViewportDWG CreateFrontView(Point pos, OutlineData outline, double thickness, string name, string id, bool isDim)
        {
            ViewElements elements = CreateFrontView(outline.Length, outline.Width, thickness, pos, isDim);
            return CreateViewport(pos, Math.Max(outline.Length, outline.Width), thickness, name, "frontView", id, elements, isDim);
        }

        private ViewportDWG CreateLeftView(Point pos, OutlineData outline, double thickness, string name, string id, bool isDim)
        {
            ViewElements elements = CreateLeftView(outline.Length, outline.Width, thickness, pos, isDim);
            // The side section shows thickness across and the short side down; the front view
            // shows the long side across and thickness down.
            return CreateViewport(pos, thickness, Math.Min(outline.Length, outline.Width), name, "leftView", id, elements, isDim);
        }

        //2-2剖面: 短边方向的截面, 与左视图同样绘制
        private ViewportDWG CreateRightView(Point pos, OutlineData outline, double thickness, string name, string id, bool isDim)
        {
            // The 2-2 section reuses the left-view geometry, and only the stored view type
            // differs.
            ViewElements elements = CreateLeftView(outline.Length, outline.Width, thickness, pos, isDim);
            return CreateViewport(pos, thickness, Math.Min(outline.Length, outline.Width), name, "rightView", id, elements, isDim);
        }

        private ViewportDWG Create3DView(Point pos, string name, string id, bool isDim)
        {
            // The margins are subtracted here because CreateViewport adds them back, so the frame
            // ends up exactly _listViewWidth by 0.75 of that.
            return CreateViewport(pos, _listViewWidth - VIEWPORT_MARGIN * 2, _listViewWidth * 0.75 - VIEWPORT_MARGIN * 2, name, "3DView", id, new ViewElements(), isDim);
        }

        //明细表: 钢筋、桁架、预埋件及构件统计
        private ViewportDWG CreateListView(Point pos, string name, string id, bool isDim)
        {
            ViewElements elements = new ViewElements();
            // The height is computed before the rows are built, so it must count the same rows:
            // header, rebar, truss, fittings and the component summary.
            double height = GetListviewHeight();
            List<string[]> rows = new List<string[]>() { new string[] { "编号", "规格", "简图", "长度", "数量" } };
            int code = 1;
            foreach (RebarMaterial material in _rebarMaterialData.Keys)
            {
                // Rebar rows are numbered 1, 2, 3 in the order the material dictionary returns
                // them; truss and fitting rows use their own labels.
                rows.Add(new string[] { (code++).ToString(), material.Grade + " Φ" + material.Diameter, "", material.Length, material.Num.ToString() });
            }
            foreach (TrussMaterial truss in _trussMaterialData)
            {
                rows.Add(new string[] { "桁架", truss.TrussGrade, "-", truss.SingleLength.ToString(), truss.num.ToString() });
            }
            foreach (Hashtable fitting in _builtInFittingData)
            {
                rows.Add(new string[] { fitting["label"].ToString(), fitting["name"].ToString(), "-", "-", fitting["num"].ToString() });
            }
            rows.Add(new string[] { _componentStatistics["code"].ToString(), _componentStatistics["size"].ToString(), "-", _componentStatistics["volume"] + "m³", _componentStatistics["weight"] + "t" });

            // Rows are stacked from the top of the table, which is half its height above the
            // requested centre, so the table is centred vertically on pos.
            double top = pos.Y - height / 2;
            for (int i = 0; i < rows.Count; i++)
            {
                double rowHeight = i == 0 ? LIST_HEAD_HEIGHT : LIST_ROW_HEIGHT;
                double left = pos.X - _listViewWidth / 2;
                for (int j = 0; j < LIST_COLUMN_WIDTHS.Length; j++)
                {
                    RvDWGTextBlock cell = new RvDWGTextBlock() { Text = rows[i][j], Width = LIST_COLUMN_WIDTHS[j], Height = rowHeight, Margin = new Thickness(left, top, 0, 0), FontSize = 100, TextAlignment = TextAlignment.Center };
                    elements.Text.Add(cell);
                    if (_draw)
                    {
                        _canvas.Children.Add(cell);
                    }
                    left += LIST_COLUMN_WIDTHS[j];
                }
                top += rowHeight;
            }
            // As with the 3D view, the margins are subtracted so the frame fits the table exactly.
            return CreateViewport(pos, _listViewWidth - VIEWPORT_MARGIN * 2, height - VIEWPORT_MARGIN * 2, name, "listView", id, elements, isDim);
        }

        private double GetListviewHeight()
        {
            // The +1 is the component summary row; the header is added separately. For example, 3
            // rebar, 1 truss and 2 fitting groups give 7 rows and 300 + 7 * 200 = 1700.
            int rows = _rebarMaterialData.Count + _trussMaterialData.Count + _builtInFittingData.Count + 1;
            return LIST_HEAD_HEIGHT + rows * LIST_ROW_HEIGHT;
        }

        /// <summary>
        /// 视口外框(左上, 左下, 右下, 右上)、名称及相对内框的定位尺寸; width和height为图元的范围
        /// </summary>
        private ViewportDWG CreateViewport(Point pos, double width, double height, string name, string viewType, string id, ViewElements elements, bool isDim)
        {
            double left = pos.X - width / 2 - VIEWPORT_MARGIN;
            double right = pos.X + width / 2 + VIEWPORT_MARGIN;
            double top = pos.Y - height / 2 - VIEWPORT_MARGIN;
            double bottom = pos.Y + height / 2 + VIEWPORT_MARGIN;
            ViewportDWG viewport = new ViewportDWG();
            viewport.ID = id;
            elements.ParentID = id;
            viewport.Elements = elements;
            // This corner order is what GetViewportCenter and the left-top positioning dimensions
            // below depend on.
            viewport.OutLinePoints = new List<Point>() { new Point(left, top), new Point(left, bottom), new Point(right, bottom), new Point(right, top) };
            viewport.BoundingBox = CreateViewPortPath(viewport.OutLinePoints);
            // The view type stored in the frame's Tag is what CreatViewport switches on when the
            // viewport is rebuilt after a drag.
            viewport.BoundingBox.Tag = viewType;
            viewport.ViewPortName = new TextBlock() { Text = name, FontSize = 250, Width = right - left, TextAlignment = TextAlignment.Center, Margin = new Thickness(left, bottom + 50, 0, 0) };
            viewport.PosDimLeft = new WpfDim();
            // The positioning dimensions measure from the inner frame's left and top edges
            // (insideCasing[0]) to the viewport's left-top corner, so InitializeFrame must have
            // run first.
            viewport.PosDimLeft.CreateLinearDim(new Point(insideCasing[0].X, top), new Point(left, top), DimDirection.Up, 200, DimTag.ViewPortLeft, Brushes.Blue);
            viewport.PosDimTop = new WpfDim();
            viewport.PosDimTop.CreateLinearDim(new Point(left, insideCasing[0].Y), new Point(left, top), DimDirection.Left, 200, DimTag.ViewPortTop, Brushes.Blue);
            // The viewport and its dimensions are always built and returned; they are only added
            // to the canvas when _draw is set.
            if (_draw)
            {
                _canvas.Children.Add(viewport.BoundingBox);
                _canvas.Children.Add(viewport.ViewPortName);
                //拖动中不画定位尺寸
                if (isDim)
                {
                    AddDimToCanvas(viewport.PosDimLeft);
                    AddDimToCanvas(viewport.PosDimTop);
                }
            }
            return viewport;
        }
        #endregion

        #region 标注
        /// <summary>
        /// 连续尺寸: 每两个相邻点一段, 所有分段画在同一条尺寸线上
        /// </summary>
        private WpfDim CreateDim(List<Point> pts, DimDirection dir, double offset, string tag, Brush brush = null)
        {
            WpfDim dim = new WpfDim() { DimType = DimType.AlignDim, DimDirection = dir, Offset = offset, DimTagStr = tag, Points = pts, DimNums = new List<TextBox>() };
            // For Up/Down dimensions the offset is measured along Y, and for Left/Right along X.
            // Up and Left measure from the smallest coordinate, the others from the largest.
            Func<Point, double> coordinate = p => dir == DimDirection.Up || dir == DimDirection.Down ? p.Y : p.X;
            bool isMin = dir == DimDirection.Up || dir == DimDirection.Left;
            double edge = isMin ? pts.Min(coordinate) : pts.Max(coordinate);
            for (int i = 0; i < pts.Count - 1; i++)
            {
                double segmentEdge = isMin ? Math.Min(coordinate(pts[i]), coordinate(pts[i + 1])) : Math.Max(coordinate(pts[i]), coordinate(pts[i + 1]));
                WpfDim segment = new WpfDim();
                // Each segment's offset grows by how far its own extreme lies inside the overall
                // extreme, so all segments share one dimension line. For Up with points at y 200,
                // 250 and 100 and an offset of 300, the first segment gets 400 and the second 300.
                segment.CreateTurssDim(pts[i], pts[i + 1], dir, offset + Math.Abs(segmentEdge - edge), tag, brush);
                dim.Dimlines.AddRange(segment.Dimlines);
                dim.DimNums.Add(segment.DimNum);
            }
            // With fewer than two points there are no segments, and DimNum is null.
            dim.DimNum = dim.DimNums.FirstOrDefault();
            // The dimension is already on the canvas (when _draw is set) when it is returned.
            AddDimToCanvas(dim);
            return dim;
        }

        private WpfDim CreateDim(Point start, Point end, DimDirection dir, double offset, DimTag tag)
        {
            return CreateDim(new List<Point>() { start, end }, dir, offset, tag.ToString());
        }

        /// <summary>
        /// 钢筋编号引线: 连接各钢筋点, 由最近的一端引到编号位置
        /// </summary>
        private WpfDim CreateDim(List<Point> pts, Point dimPt, string text, string tag)
        {
            WpfDim dim = new WpfDim() { DimType = DimType.LeadLineDim, Points = pts, LeadPosition = dimPt, DimTagStr = tag, DimPoints = new List<Path>() };
            // The leader starts from whichever end of the bar line is closer to the label point,
            // and ties go to the first point.
            Point near = (pts.First() - dimPt).Length <= (pts.Last() - dimPt).Length ? pts.First() : pts.Last();
            dim.Dimlines.Add(WpfPublicHelper.CreateLine(pts.First(), pts.Last(), 2, Brushes.Black));
            dim.Dimlines.Add(WpfPublicHelper.CreateLine(near, dimPt, 2, Brushes.Black));
            foreach (Point pt in pts)
            {
                dim.DimPoints.Add(WpfPublicHelper.CreateDimPoint(pt, 30, tag, 2, Brushes.Black));
            }
            TextBox textBox = new TextBox() { Text = text, Tag = tag, FontSize = 60, Width = 150, Height = 80, BorderThickness = new Thickness(0), Background = Brushes.Transparent, TextAlignment = TextAlignment.Center };
            // The 150 x 80 text box is centred on the label point.
            Canvas.SetLeft(textBox, dimPt.X - textBox.Width / 2);
            Canvas.SetTop(textBox, dimPt.Y - textBox.Height / 2);
            dim.DimNum = textBox;
            dim.DimNums = new List<TextBox>() { textBox };
            AddDimToCanvas(dim);
            return dim;
        }

        /// <summary>
        /// 角部引出标注(预埋件名称): 由点斜向dir所指的角再水平引出
        /// </summary>
        private WpfDim CreateDim(Point pt, DimDirection dir, string text, string tag)
        {
            // LT and LB lead to the left, and LT and RT lead upward. From (1000, 1000) with RB,
            // the bend is at (1300, 1300) and the horizontal tail ends at (1700, 1300).
            double x = dir == DimDirection.LT || dir == DimDirection.LB ? -1 : 1;
            double y = dir == DimDirection.LT || dir == DimDirection.RT ? -1 : 1;
            Point bend = new Point(pt.X + x * 300, pt.Y + y * 300);
            WpfDim dim = new WpfDim();
            dim.CreateLeadLineDim(pt, bend, new Point(bend.X + x * 400, bend.Y), text, DimTag.BuiltInFittingDimU, Brushes.Black);
            dim.DimType = DimType.LeadsDim;
            dim.DimDirection = dir;
            // The caller's tag replaces the fixed tag given to CreateLeadLineDim, on both the
            // dimension and its text box.
            dim.DimTagStr = tag;
            dim.DimNum.Tag = tag;
            AddDimToCanvas(dim);
            return dim;
        }

        private List<UIElement> GetDimElements(WpfDim dim)
        {
            List<UIElement> elements = new List<UIElement>(dim.Dimlines);
            // Only leader-line dimensions carry point markers, so DimPoints may be null; DimNums
            // is added unconditionally.
            if (dim.DimPoints != null)
            {
                elements.AddRange(dim.DimPoints);
            }
            elements.AddRange(dim.DimNums);
            return elements;
        }

        private void AddDimToCanvas(WpfDim dim)
        {
            if (_draw)
            {
                foreach (UIElement element in GetDimElements(dim))
                {
                    _canvas.Children.Add(element);
                }
            }
        }

        private void RemoveDim(List<WpfDim> dims)
        {
            foreach (WpfDim dim in dims)
            {
                foreach (UIElement element in GetDimElements(dim))
                {
                    _canvas.Children.Remove(element);
                }
            }
            // The list is emptied so the same list can collect the replacement dimensions.
            dims.Clear();
        }

        private Path CreateLine(Point start, Point end)
        {
            Path line = WpfPublicHelper.CreatePathByPoints(new List<Point>() { start, end }, Brushes.Black, 5, false);
            if (_draw)
            {
                _canvas.Children.Add(line);
            }
            return line;
        }
        #endregion

        #region 明细表数据
        /// <summary>
        /// 按等级、直径、下料长度及类型归并钢筋; 同时按编号记下每组钢筋的ID及长度(_rebarCodeToId), 编号从1起与明细表行一致
        /// </summary>
        private Dictionary<RebarMaterial, Dictionary<List<string>, double>> GetRebarMaterial(string snCode)
        {
            Dictionary<RebarMaterial, Dictionary<List<string>, double>> result = new Dictionary<RebarMaterial, Dictionary<List<string>, double>>();
            Dictionary<string, RebarMaterial> materials = new Dictionary<string, RebarMaterial>();
            _rebarCodeToId = new SortedDictionary<int, Dictionary<List<string>, double>>();
            foreach (RebarGeom geom in _floorSlabInfos[snCode].RebarGeoms)
            {
                // Lengths are rounded before grouping, so bars of 2999.6 and 3000.4 with the same
                // grade, diameter and type fall into one group with a count of 2.
                double length = Math.Round(WpfPublicHelper.GetRebarLength(geom));
                string key = geom.RebarGrade + "|" + geom.RebarDia + "|" + length + "|" + geom.RebarType;
                if (!materials.ContainsKey(key))
                {
                    RebarMaterial material = new RebarMaterial() { Grade = geom.RebarGrade, Diameter = geom.RebarDia.ToString(), Length = length.ToString(), RebarShape = GetRebarShape(geom) };
                    materials.Add(key, material);
                    result.Add(material, new Dictionary<List<string>, double>() { { new List<string>(), length } });
                    // The code is the group count when the group is created, starting at 1. It
                    // refers to the same inner dictionary as the result, so ids added later appear
                    // under the code as well.
                    _rebarCodeToId.Add(materials.Count, result[material]);
                }
                // The increment runs for the first bar of a group too, and the group's only key
                // (the id list) collects every member's id.
                materials[key].Num++;
                result[materials[key]].Keys.First().Add(geom.ID.ToString());
            }
            return result;
        }

        private RebarShapeBase GetRebarShape(RebarGeom geom)
        {
            RebarExtendData extend = geom.RebarExtendData;
            // The straight part is the rounded distance between the first and last location
            // points.
            int straightLength = (int)Math.Round((geom.LocationPts.Last() - geom.LocationPts.First()).Length);
            // Any hook or bend flag selects the hooked or bent shape; otherwise the bar is
            // straight, and its end extensions count only when their flags are set.
            if (extend.RebarStartHook || extend.RebarEndHook || extend.RebarStartBend || extend.RebarEndBend)
            {
                return new HookOrBendRebar()
                {
                    StraightLength = straightLength,
                    ExistStartHook = extend.RebarStartHook,
                    StartHook = new Hook() { Angle = extend.RebarStartHookAng, Diameter = extend.RebarStartHookDiameter, StraightLength = extend.RebarStartHookLen },
                    ExistEndHook = extend.RebarEndHook,
                    EndHook = new Hook() { Angle = extend.RebarEndHookAng, Diameter = extend.RebarEndHookDiameter, StraightLength = extend.RebarEndHookLen },
                    ExistStartBend = extend.RebarStartBend,
                    StartBend = new Bend() { StartHypotenuseWidth = (int)extend.RebarStartBendWidth, StartHypotenuseLength = (int)extend.RebarStartBendHeight, StartStraightLength_2 = (int)extend.RebarStartBendLaLen },
                    ExistEndBend = extend.RebarEndBend,
                    EndBend = new Bend() { EndHypotenuseWidth = (int)extend.RebarEndBendWidth, EndHypotenuseLength = (int)extend.RebarEndBendHeight, EndStraightLength_2 = (int)extend.RebarEndBendLaLen },
                    ExistMidBend = extend.RebarMidBend
                };
            }
            return new StraightRebar()
            {
                StraightLength = straightLength,
                StartExtendLength = extend.RebarStartExtend ? (int)extend.RebarStartExtendLen : 0,
                EndExtendLength = extend.RebarEndExtend ? (int)extend.RebarEndExtendLen : 0,
                ExistMidBend = extend.RebarMidBend
            };
        }

        /// <summary>
        /// 按等级及长度归并桁架; 每种长度一个编号, 接在钢筋编号之后(_trussCodeToLength)
        /// </summary>
        private List<TrussMaterial> GetTrussMaterials(string snCode)
        {
            List<TrussMaterial> result = new List<TrussMaterial>();
            _trussCodeToLength = new Dictionary<string, double>();
            foreach (TrussGeom geom in _floorSlabInfos[snCode].TrussGeoms)
            {
                double length = Math.Round(geom.Length);
                TrussMaterial material = result.FirstOrDefault(t => t.TrussGrade == geom.Grade && t.SingleLength == length);
                if (material == null)
                {
                    material = new TrussMaterial() { TrussGrade = geom.Grade, SingleLength = length };
                    result.Add(material);
                    // Codes are per length, not per grade: two grades of 3000 share one code. With
                    // 4 rebar groups, lengths 3000, 3000 and 3500 get codes 5 and 6, so
                    // GetRebarMaterial must run first for the same component.
                    if (!_trussCodeToLength.ContainsValue(length))
                    {
                        _trussCodeToLength.Add((_rebarCodeToId.Count + _trussCodeToLength.Count + 1).ToString(), length);
                    }
                }
                material.num++;
                // The total is recomputed from the running count each time, so it always equals
                // length times the count so far.
                material.TotalLength = material.SingleLength * material.num;
            }
            return result;
        }

        //当前构件统计: 编号、尺寸、混凝土体积及重量
        private Hashtable GetComponentSheetInfo()
        {
            OutlineData outline = _currentInfo.Outline;
            Autodesk.Revit.DB.Element elem = _doc.GetElement(new Autodesk.Revit.DB.ElementId(_currentInfo.Id.Stringt2Int()));
            Hashtable info = new Hashtable();
            info.Add("code", _currentCode);
            info.Add("size", outline.Length + "x" + outline.Width + "x" + outline.PrefabricateThickness);
            // The volume is rounded to three decimals; the row appends the m³ and t units when it
            // is shown.
            info.Add("volume", Math.Round(RvModify.GetElemVolume(elem), 3));
            info.Add("weight", RvModify.GetElemWeight(elem));
            return info;
        }

        /// <summary>
        /// 按材料归并预埋件; 同时给每种材料一个标注用的编号(_builtInFittingNameToIndex, 以MaterialOtherName为键)
        /// </summary>
        private List<Hashtable> GetBuiltInFitting(string snCode)
        {
            List<Hashtable> result = new List<Hashtable>();
            _builtInFittingNameToIndex = new Dictionary<string, string>();
            foreach (BuiltInFittingInfoData fitting in _floorSlabInfos[snCode].BuiltInFitting)
            {
                BuiltInFittingItem item = fitting.BuiltInFittingItem;
                Hashtable row = result.FirstOrDefault(r => r["name"].ToString() == item.MaterialName);
                if (row == null)
                {
                    // Groups are keyed by material name, and labels MJ1, MJ2 and so on follow the
                    // order in which each material is first met.
                    row = new Hashtable() { { "label", "MJ" + (result.Count + 1) }, { "name", item.MaterialName }, { "code", item.MaterialCode }, { "num", 0 } };
                    result.Add(row);
                }
                row["num"] = (int)row["num"] + 1;
                // The annotation map is keyed by the processing alias, so a later fitting with the
                // same alias overwrites the earlier label.
                _builtInFittingNameToIndex[item.MaterialOtherName] = row["label"].ToString();
            }
            return result;
        }
        #endregion
    }
}
