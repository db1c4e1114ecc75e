/*
 * Turns the slab top view on a WPF canvas into data and back: it exports free rebars in slab
 * coordinates, drops selections when a click misses them, and draws or removes rectangular,
 * circular and corner triangular holes with their dimensions. The canvas grows Y downward, while
 * exported rebar points and stored hole offsets flip Y so it grows upward from a reference corner.
 * Each hole builder fills a component, draws its path through WpfHole and CanvasAddIn, and adds
 * dimensions only when _DisplayHoleDim is checked. It appends the hole to _rectHoles, _cirHoles or
 * _triangleHoles only when isAdd is true. The matching RemoveHole overload takes away the
 * dimensions, the canvas path and the list entry. Dimensions are placed by which half of the slab
 * the hole lies in, so they measure to the nearer edges.
 */
using Newtonsoft.Json;
using PCBIM.Enum;
using static PCBIM.Enum.WpfEnum;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using altelor.pcbim;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// 叠合楼板配筋图
    /// </summary>
    public partial class FloorSlabWnd : frmBase, IWnd
    {
        /// <summary>
        /// 获取自由钢筋基本信息
        /// </summary>
        /// <returns></returns>
        private List<FreeRebarData> GetFreeRebarParams()
        {
            List<FreeRebarData> lstFreeRebarData = new List<FreeRebarData>();

            foreach (var item in _freeRebarPathInfos)
            {
                // Works on a copy, so the stored bar keeps its canvas coordinates while the export
                // gets slab ones.
                var freeRebarData = item.Value.DeepCopyByBinary();
                Point startPt = new Point();
                Point endPt = new Point();
                List<Point> lstPt = new List<Point>();
                // The slab is treated as centered on canvas point (5000, 5000), so this is its
                // left-bottom corner on the Y-down canvas. With length 3000 and width 2000 it is
                // (3500, 6000), and a bar centered at (5000, 5000) then exports as (1500, 1000).
                var originPt = new Point(5000 - _floorSlabLength / 2, 5000 + _floorSlabWidth / 2);

                // A U bar lies horizontally, with its ends half the straight length either side of
                // the center on X.
                if (freeRebarData.RebarDir == Direction.U)
                {
                    startPt = new Point(freeRebarData.CenterX - freeRebarData.StraightLength / 2, freeRebarData.CenterY);
                    endPt = new Point(freeRebarData.CenterX + freeRebarData.StraightLength / 2, freeRebarData.CenterY);
                }
                else if (freeRebarData.RebarDir == Direction.V)
                {
                    // A V bar lies vertically and starts at the lower end on the canvas (larger
                    // Y), so after the Y flip it runs upward from start to end.
                    startPt = new Point(freeRebarData.CenterX, freeRebarData.CenterY + freeRebarData.StraightLength / 2);
                    endPt = new Point(freeRebarData.CenterX, freeRebarData.CenterY - freeRebarData.StraightLength / 2);

                }

                // Shift by the origin and flip Y so slab coordinates grow rightward and upward;
                // the center is converted the same way below. For a direction other than U or V
                // both ends are still (0, 0) at this point.
                lstPt.Add(new Point(startPt.X - originPt.X, originPt.Y - startPt.Y));
                lstPt.Add(new Point(endPt.X - originPt.X, originPt.Y - endPt.Y));
                freeRebarData.LocationPts = lstPt;

                // The type is set on every exported bar, whatever the stored copy held.
                freeRebarData.RebarType = RebarType.FreeRebar;
                freeRebarData.CenterX = freeRebarData.CenterX - originPt.X;
                freeRebarData.CenterY = originPt.Y - freeRebarData.CenterY;

                // The length is computed from the copy after its points and center are already in
                // slab coordinates.
                freeRebarData.Length = WpfPublicHelper.GetRebarLength(freeRebarData);
                lstFreeRebarData.Add(freeRebarData);
            }

            // An empty dictionary yields an empty list.
            return lstFreeRebarData;
        }

        /// <summary>
        /// 鼠标单击空白处，清除控件选中状态
        /// </summary>
        private void ClearControlState(Point pt)
        {
            // The click is widened into a 10 by 10 square, 5 units each way, and a selection is
            // kept only if its bounding box meets this square. A click at (100, 100) gives (95,
            // 95)-(105, 105), so a bar whose bounds reach X = 96 stays selected.
            Rect rect = new Rect(new Point(pt.X - 5, pt.Y - 5), new Point(pt.X + 5, pt.Y + 5));
            // Rebar paths to deselect are collected and removed after the loop, because removing
            // entries from the collection while enumerating it would throw.
            List<Path> lstPath = new List<Path>();

            if (_selectedRebarPathGeoms.Count != 0)
            {
                foreach (var item in _selectedRebarPathGeoms)
                {
                    Path path = item.Key;
                    List<Point> lstPt = WpfPublicHelper.GetPathPoints(path);
                    // The test uses the axis-aligned box of the path's points, not the exact
                    // shape, so a click inside a diagonal bar's box but off the bar still keeps it
                    // selected.
                    Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                    if (!rect.IntersectsWith(r))
                    {
                        //删除已经选中的钢筋
                        path.Fill = Brushes.Transparent;
                        // A dropped rebar gets back a transparent fill and a red stroke of
                        // thickness 2.
                        path.Stroke = Brushes.Red;
                        path.StrokeThickness = 2;
                        lstPath.Add(path);
                    }
                }
            }

            foreach (var item in lstPath)
            {
                _selectedRebarPathGeoms.Remove(item);
            }

            // The rebar panel is cleared on every click, even when a selected rebar was hit and
            // kept.
            ClearRightViewControl(ControlType.Rebar);

            if (_selectedFreeRebar != null)
            {
                // The free-rebar selection is one path, and only its fill is reset when the click
                // misses it.
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedFreeRebar);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    _selectedFreeRebar.Fill = Brushes.Transparent;
                    _selectedFreeRebar = null;
                }
            }

            //镂空中的配筋
            if (_selectedReinforceRebar != null)
            {
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedReinforceRebar);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    _selectedReinforceRebar.Fill = Brushes.Transparent;
                    _selectedReinforceRebar = null;
                    // The reinforcement panel is cleared together with its selection.
                    ClearRightViewControl(ControlType.HoleReinforceRebar);
                }
            }

            //删除已经选中的洞口
            if (_selectedRectHole != null)
            {
                // One hole kind is examined per click: the rectangle, circle and triangle checks
                // form one else-if chain, so a circle or triangle selection is not tested while a
                // rectangle hole is selected.
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedRectHole.HolePath);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    _selectedRectHole.HolePath.Fill = Brushes.Transparent;
                    _selectedRectHole = null;
                    ClearRightViewControl(ControlType.RectangleHole);
                }
            }
            else if (_selectedCirHole != null)
            {
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedCirHole.HolePath);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    _selectedCirHole.HolePath.Fill = Brushes.Transparent;
                    _selectedCirHole = null;
                    ClearRightViewControl(ControlType.CircleHole);
                }
            }
            else if (_selectedTriHole != null)
            {
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedTriHole.HolePath);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    // No ClearRightViewControl call is made for a triangle hole, unlike the
                    // rectangle and circle cases.
                    _selectedTriHole.HolePath.Fill = Brushes.Transparent;
                    _selectedTriHole = null;
                }
            }

            //删除已选中内嵌件
            if (_selectedBuiltInFitting != null)
            {
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedBuiltInFitting);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    _selectedBuiltInFitting.Fill = Brushes.Transparent;
                    _selectedBuiltInFitting = null;
                }
            }

            //删除已选中的吊点
            if (_selectedHoistPoint != null)
            {
                List<Point> lstPt = WpfPublicHelper.GetPathPoints(_selectedHoistPoint);
                Rect r = new Rect(WpfPublicHelper.GetMinPoint(lstPt), WpfPublicHelper.GetMaxPoint(lstPt));
                if (!rect.IntersectsWith(r))
                {
                    // Which property is reset depends on _hoistType: hoist points get their fill
                    // cleared, and other hoist kinds get a red stroke back.
                    if (_hoistType == HoistData.HoistType.HoistPoint)
                    {
                        _selectedHoistPoint.Fill = Brushes.Transparent;
                    }
                    else
                    {
                        _selectedHoistPoint.Stroke = Brushes.Red;
                    }
                    _selectedHoistPoint = null;
                    // The temporary X and Y dimensions shown for the selected hoist are removed
                    // along with the selection.
                    ClearTempDim(_hoistDimX, 6);
                    ClearTempDim(_hoistDimY, 6);
                }
            }
        }

        #region 孔洞

        /// <summary>
        /// 鼠标左键单击，创建洞口
        /// </summary>
        /// <param name="pt"></param>
        private void CreateRectangleHole(Point pt)
        {
            // The flag is cleared below whether or not a hole is made, so each time it is set, one
            // click yields at most one hole.
            if (_isCreateRectHole)
            {
                // A new hole is a fixed 200 by 200 square with its top-left corner at the click.
                // Only that corner and the diagonally opposite one are tested against the outline.
                Point endPt = new Point(pt.X + 200, pt.Y + 200);
                if (WpfPublicHelper.PointInOutline(pt, _topViewOutlinePts) && WpfPublicHelper.PointInOutline(endPt, _topViewOutlinePts))
                {
                    // New holes start with rebar and truss avoidance off and are tracked in
                    // _rectHoles.
                    CreateRectHoleAndDim(pt, endPt, false, false, true);
                }
                else
                {
                    MessageBox.Show("洞口边界超过轮廓");
                }
                _isCreateRectHole = false;
            }
        }

        /// <summary>
        /// 创建矩形洞口和标注
        /// </summary>
        /// <param name="rectHole"></param>
        /// <returns></returns>
        private RectangleHoleComponent CreateHoleAndDim(RectangleHoleComponent rectHole, bool isAdd)
        {
            // The stored position is the top-left canvas corner, and Length and Width give the
            // opposite corner. A new component is returned, carrying over only the position, size
            // and avoid flags from rectHole.
            Point pt = rectHole.Position;
            Point endPt = new Point(pt.X + rectHole.Length, pt.Y + rectHole.Width);
            return CreateRectHoleAndDim(pt, endPt, rectHole.IsRebarAvoid, rectHole.IsTrussAvoid, isAdd);
        }

        /// <summary>
        /// 创建圆形洞口和标注
        /// </summary>
        /// <param name="cirHole"></param>
        /// <returns></returns>
        private CircleHoleComponent CreateHoleAndDim(CircleHoleComponent cirHole, bool isAdd)
        {
            // The stored position is the circle's center, and the end point lies one radius to the
            // right, from which CreateCirHoleAndDim recovers the radius. As with rectangles, the
            // result is a new component built from center, diameter and avoid flags.
            Point pt = cirHole.Position;
            Point endPt = new Point(pt.X + cirHole.Diameter / 2, pt.Y);
            return CreateCirHoleAndDim(pt, endPt, cirHole.IsRebarAvoid, cirHole.IsTrussAvoid, isAdd);
        }

        /// <summary>
        /// 添加矩形洞口以及洞口标注
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="endPt"></param>
        /// <param name="isAdd"></param>
        /// <returns></returns>
        private RectangleHoleComponent CreateRectHoleAndDim(Point pt, Point endPt, bool isRebarAvoid, bool isTrussAvoid, bool isAdd)
        {
            // This is the distance at which each dimension line is drawn in from a hole edge.
            int offset = 150;

            RectangleHoleComponent rectComponent = new RectangleHoleComponent();
            rectComponent.Position = pt;
            // X and Y are offsets from outline point 3 with Y flipped upward, while Position keeps
            // the raw canvas corner for redrawing.
            rectComponent.X = pt.X - _topViewOutlinePts[3].X;
            rectComponent.Y = _topViewOutlinePts[3].Y - pt.Y;
            // Length and Width come from the corner difference, so endPt must lie right of and
            // below pt on the Y-down canvas for them to be positive.
            rectComponent.Length = endPt.X - pt.X;
            rectComponent.Width = endPt.Y - pt.Y;

            WpfHole wpfHole = new WpfHole();
            // The path is built from the component's fields, so Position, Length and Width must
            // already be set.
            rectComponent.HolePath = wpfHole.CreateRectangleHole(rectComponent);
            CanvasAddIn(rectComponent.HolePath);

            // IsChecked is a nullable bool, so an indeterminate state counts as unchecked: no
            // dimensions are made and the Dim fields stay unset.
            if (_DisplayHoleDim.IsChecked == true)
            {
                // The sides to dimension are picked by which half of the slab the corner pt is in,
                // with ties going to the _minPt side. With _minPt (3500, 4000), _maxPt (6500,
                // 6000) and pt (4000, 5500): 500 <= 2500 but 1500 > 500, so the third branch
                // measures to the left and bottom edges.
                if (pt.X - _minPt.X <= _maxPt.X - pt.X && pt.Y - _minPt.Y <= _maxPt.Y - pt.Y)
                {
                    // In the upper-left half, DimX runs from the hole's left edge to _minPt.X and
                    // DimY from its top edge to _minPt.Y. Both are drawn 150 inside the hole's
                    // bottom and right edges, and DimLength and DimWidth give the hole size on the
                    // same lines.
                    rectComponent.DimX = CreateLinearDim(new Point(pt.X, pt.Y + rectComponent.Width - offset), new Point(_minPt.X, pt.Y + rectComponent.Width - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimLength = CreateLinearDim(new Point(pt.X, pt.Y + rectComponent.Width - offset), new Point(pt.X + rectComponent.Length, pt.Y + rectComponent.Width - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimY = CreateLinearDim(new Point(pt.X + rectComponent.Length - offset, pt.Y), new Point(pt.X + rectComponent.Length - offset, _minPt.Y), DimDirection.Right, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimWidth = CreateLinearDim(new Point(pt.X + rectComponent.Length - offset, pt.Y), new Point(pt.X + rectComponent.Length - offset, pt.Y + rectComponent.Width), DimDirection.Right, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                }
                else if (!(pt.X - _minPt.X <= _maxPt.X - pt.X) && pt.Y - _minPt.Y <= _maxPt.Y - pt.Y)
                {
                    // In the upper-right half, the X distance starts at the hole's right edge and
                    // runs to _maxPt.X, and the vertical dims move inside the hole's left edge and
                    // point Left.
                    rectComponent.DimX = CreateLinearDim(new Point(pt.X + rectComponent.Length, pt.Y + rectComponent.Width - offset), new Point(_maxPt.X, pt.Y + rectComponent.Width - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimLength = CreateLinearDim(new Point(pt.X, pt.Y + rectComponent.Width - offset), new Point(pt.X + rectComponent.Length, pt.Y + rectComponent.Width - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimY = CreateLinearDim(new Point(pt.X + offset, pt.Y), new Point(pt.X + offset, _minPt.Y), DimDirection.Left, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimWidth = CreateLinearDim(new Point(pt.X + offset, pt.Y), new Point(pt.X + offset, pt.Y + rectComponent.Width), DimDirection.Left, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                }
                else if (pt.X - _minPt.X <= _maxPt.X - pt.X && !(pt.Y - _minPt.Y <= _maxPt.Y - pt.Y))
                {
                    // In the lower-left half, the horizontal dims move inside the top edge and
                    // point Up, and DimY runs from the hole's bottom edge to _maxPt.Y.
                    rectComponent.DimX = CreateLinearDim(new Point(pt.X, pt.Y + offset), new Point(_minPt.X, pt.Y + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimLength = CreateLinearDim(new Point(pt.X, pt.Y + offset), new Point(pt.X + rectComponent.Length, pt.Y + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimY = CreateLinearDim(new Point(pt.X + rectComponent.Length - offset, pt.Y + rectComponent.Width), new Point(pt.X + rectComponent.Length - offset, _maxPt.Y), DimDirection.Right, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimWidth = CreateLinearDim(new Point(pt.X + rectComponent.Length - offset, pt.Y + rectComponent.Width), new Point(pt.X + rectComponent.Length - offset, pt.Y), DimDirection.Right, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                }
                else
                {
                    // In the lower-right half, both distances run to _maxPt, and the size dims are
                    // drawn from far corner to near corner.
                    rectComponent.DimX = CreateLinearDim(new Point(pt.X + rectComponent.Length, pt.Y + offset), new Point(_maxPt.X, pt.Y + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimLength = CreateLinearDim(new Point(pt.X + rectComponent.Length, pt.Y + offset), new Point(pt.X, pt.Y + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimY = CreateLinearDim(new Point(pt.X + offset, pt.Y + rectComponent.Width), new Point(pt.X + offset, _maxPt.Y), DimDirection.Left, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    rectComponent.DimWidth = CreateLinearDim(new Point(pt.X + offset, pt.Y + rectComponent.Width), new Point(pt.X + offset, pt.Y), DimDirection.Left, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                }
            }

            // The avoid flags are only stored here; this method does not read them.
            rectComponent.IsRebarAvoid = isRebarAvoid;
            rectComponent.IsTrussAvoid = isTrussAvoid;
            // With isAdd false the hole is drawn but not tracked, so the caller has to keep the
            // returned component.
            if (isAdd)
            {
                _rectHoles.Add(rectComponent);
            }

            return rectComponent;
        }

        /// <summary>
        /// 添加圆形洞口以及洞口标注
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="endPt"></param>
        /// <param name="isAdd"></param>
        /// <returns></returns>
        private CircleHoleComponent CreateCirHoleAndDim(Point pt, Point endPt, bool isReabrAvoid, bool isTrussAvoid, bool isAdd)
        {
            // These are the offset of the position dims from the center, plus the leader's
            // diagonal run and its total horizontal reach beyond the radius.
            int offset = 100;
            int leadSlantLength = 50;
            int leadLineLength = 300;

            CircleHoleComponent cirComponent = new CircleHoleComponent();
            cirComponent.Position = pt;
            // These are offsets from outline point 3 with Y flipped upward, measured to the center
            // rather than to a corner.
            cirComponent.X = pt.X - _topViewOutlinePts[3].X;
            cirComponent.Y = _topViewOutlinePts[3].Y - pt.Y;
            // The radius is rounded before doubling, so the diameter is always an even whole
            // number. Math.Round rounds halves to even: an end point 150.5 to the right gives r =
            // 150 and a diameter of 300.
            double r = Math.Round(endPt.X - pt.X);
            cirComponent.Diameter = r * 2;

            WpfHole wpfHole = new WpfHole();
            cirComponent.HolePath = wpfHole.CreateCircleHole(cirComponent);
            CanvasAddIn(cirComponent.HolePath);

            if (_DisplayHoleDim.IsChecked == true)
            {
                // Sides are chosen against outline points 0 and 2 rather than _minPt and _maxPt,
                // comparing the center's distance to each on both axes; ties go to the point 0
                // side.
                var pt1 = _topViewOutlinePts[0];
                var pt2 = _topViewOutlinePts[2];
                if (pt.X - pt1.X <= pt2.X - pt.X && pt.Y - pt1.Y <= pt2.Y - pt.Y)
                {
                    // DimX and DimY run from the center to the nearer outline edges, each drawn
                    // 100 off the center line.
                    cirComponent.DimX = CreateLinearDim(new Point(pt.X, pt.Y - offset), new Point(pt1.X, pt.Y - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    cirComponent.DimY = CreateLinearDim(new Point(pt.X - offset, pt.Y), new Point(pt.X - offset, pt1.Y), DimDirection.Right, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    // The diameter leader starts at the center and heads diagonally away from the
                    // nearer edges. With r = 150 the elbow is at (+200, +200) and the line ends at
                    // (+450, +200), labelled Φ300.
                    cirComponent.DimDiameter = CreateLeadLineDim(pt, new Point(pt.X + r + leadSlantLength, pt.Y + r + leadSlantLength), new Point(pt.X + r + leadLineLength, pt.Y + r + leadSlantLength), "Φ" + cirComponent.Diameter.ToString(), Helper.Wpf.DimTag.CircleHoleDiaDim, Brushes.Blue);
                }
                else if (!(pt.X - pt1.X <= pt2.X - pt.X) && pt.Y - pt1.Y <= pt2.Y - pt.Y)
                {
                    cirComponent.DimX = CreateLinearDim(new Point(pt.X, pt.Y - offset), new Point(pt2.X, pt.Y - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    cirComponent.DimY = CreateLinearDim(new Point(pt.X + offset, pt.Y), new Point(pt.X + offset, pt1.Y), DimDirection.Left, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    // The remaining branches mirror the same leader on X, on Y or on both.
                    cirComponent.DimDiameter = CreateLeadLineDim(pt, new Point(pt.X - r - leadSlantLength, pt.Y + r + leadSlantLength), new Point(pt.X - r - leadLineLength, pt.Y + r + leadSlantLength), "Φ" + cirComponent.Diameter.ToString(), Helper.Wpf.DimTag.CircleHoleDiaDim, Brushes.Blue);
                }
                else if (pt.X - pt1.X <= pt2.X - pt.X && !(pt.Y - pt1.Y <= pt2.Y - pt.Y))
                {
                    cirComponent.DimX = CreateLinearDim(new Point(pt.X, pt.Y + offset), new Point(pt1.X, pt.Y + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    cirComponent.DimY = CreateLinearDim(new Point(pt.X - offset, pt.Y), new Point(pt.X - offset, pt2.Y), DimDirection.Right, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    cirComponent.DimDiameter = CreateLeadLineDim(pt, new Point(pt.X + r + leadSlantLength, pt.Y - r - leadSlantLength), new Point(pt.X + r + leadLineLength, pt.Y - r - leadSlantLength), "Φ" + cirComponent.Diameter.ToString(), Helper.Wpf.DimTag.CircleHoleDiaDim, Brushes.Blue);
                }
                else
                {
                    cirComponent.DimX = CreateLinearDim(new Point(pt.X, pt.Y + offset), new Point(pt2.X, pt.Y + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    cirComponent.DimY = CreateLinearDim(new Point(pt.X + offset, pt.Y), new Point(pt.X + offset, pt2.Y), DimDirection.Left, 250, Helper.Wpf.DimTag.RectangleHoleDim, Brushes.Blue);
                    cirComponent.DimDiameter = CreateLeadLineDim(pt, new Point(pt.X - r - leadSlantLength, pt.Y - r - leadSlantLength), new Point(pt.X - r - leadLineLength, pt.Y - r - leadSlantLength), "Φ" + cirComponent.Diameter.ToString(), Helper.Wpf.DimTag.CircleHoleDiaDim, Brushes.Blue);
                }
            }

            cirComponent.IsRebarAvoid = isReabrAvoid;
            cirComponent.IsTrussAvoid = isTrussAvoid;
            // As with rectangles, isAdd false leaves the hole untracked.
            if (isAdd)
            {
                _cirHoles.Add(cirComponent);
            }

            return cirComponent;
        }

        /// <summary>
        /// 添加三角形洞口以及洞口标注
        /// </summary>
        /// <param name="hole"></param>
        /// <param name="isAdd"></param>
        private Model.Common.TriangleHoleComponent CreateTriangleHoleAndDim(Model.Common.TriangleHoleComponent hole, bool isAdd)
        {
            // This is the distance that each dimension line sits inside the triangle's bounding
            // box.
            int offset = 100;//偏移量
            // The incoming position only picks a corner. It is replaced by the exact slab corner
            // nearest to it, so the passed hole is changed in place.
            var pt = hole.Position;
            WpfHole wpfHole = new WpfHole();

            // This uses the same half-by-half test as rectangles. The four branches give LeftUp,
            // RightUp, LeftDown and RightDown at _minPt, (_maxPt.X, _minPt.Y), (_minPt.X,
            // _maxPt.Y) and _maxPt.
            if (pt.X - _minPt.X <= _maxPt.X - pt.X && pt.Y - _minPt.Y <= _maxPt.Y - pt.Y)
            {
                // There is at most one triangle hole per corner, and a second one returns null
                // before anything is drawn. The check reads _triangleHoles whatever isAdd is, so
                // redrawing a hole still in that list also returns null.
                if (IsExistTriangleHole(Direction.LeftUp))
                {
                    return null;
                }
                hole.Position = _minPt;
                hole.Dir = Direction.LeftUp;

                if (_DisplayHoleDim.IsChecked == true)
                {
                    // The length runs right from the corner and the width down from it, on lines
                    // drawn 100 inside the far edges.
                    hole.DimLength = CreateLinearDim(new Point(hole.Position.X, hole.Position.Y + hole.Width - offset), new Point(hole.Position.X + hole.Length, hole.Position.Y + hole.Width - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                    hole.DimWidth = CreateLinearDim(new Point(hole.Position.X + hole.Length - offset, hole.Position.Y), new Point(hole.Position.X + hole.Length - offset, hole.Position.Y + hole.Width), DimDirection.Right, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                }
            }
            else if (!(pt.X - _minPt.X <= _maxPt.X - pt.X) && pt.Y - _minPt.Y <= _maxPt.Y - pt.Y)
            {
                if (IsExistTriangleHole(Direction.RightUp))
                {
                    return null;
                }
                hole.Position = new Point(_maxPt.X, _minPt.Y);
                hole.Dir = Direction.RightUp;

                if (_DisplayHoleDim.IsChecked == true)
                {
                    // From a right-hand corner the length is measured leftward, and the width dim
                    // sits near the triangle's far left edge.
                    hole.DimLength = CreateLinearDim(new Point(hole.Position.X, hole.Position.Y + hole.Width - offset), new Point(hole.Position.X - hole.Length, hole.Position.Y + hole.Width - offset), DimDirection.Down, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                    hole.DimWidth = CreateLinearDim(new Point(hole.Position.X - hole.Length + offset, hole.Position.Y), new Point(hole.Position.X - hole.Length + offset, hole.Position.Y + hole.Width), DimDirection.Left, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                }
            }
            else if (pt.X - _minPt.X <= _maxPt.X - pt.X && !(pt.Y - _minPt.Y <= _maxPt.Y - pt.Y))
            {
                if (IsExistTriangleHole(Direction.LeftDown))
                {
                    return null;
                }
                hole.Position = new Point(_minPt.X, _maxPt.Y);
                hole.Dir = Direction.LeftDown;

                if (_DisplayHoleDim.IsChecked == true)
                {
                    // At bottom corners the width extends upward, so the lines sit 100 below the
                    // top of the triangle.
                    hole.DimLength = CreateLinearDim(new Point(hole.Position.X, hole.Position.Y - hole.Width + offset), new Point(hole.Position.X + hole.Length, hole.Position.Y - hole.Width + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                    hole.DimWidth = CreateLinearDim(new Point(hole.Position.X + hole.Length - offset, hole.Position.Y - hole.Width), new Point(hole.Position.X + hole.Length - offset, hole.Position.Y), DimDirection.Right, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                }
            }
            else
            {
                if (IsExistTriangleHole(Direction.RightDown))
                {
                    return null;
                }
                hole.Position = _maxPt;
                hole.Dir = Direction.RightDown;

                if (_DisplayHoleDim.IsChecked == true)
                {
                    hole.DimLength = CreateLinearDim(new Point(hole.Position.X - hole.Length, hole.Position.Y - hole.Width + offset), new Point(hole.Position.X, hole.Position.Y - hole.Width + offset), DimDirection.Up, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                    hole.DimWidth = CreateLinearDim(new Point(hole.Position.X - hole.Length + offset, hole.Position.Y - hole.Width), new Point(hole.Position.X - hole.Length + offset, hole.Position.Y), DimDirection.Left, 250, Helper.Wpf.DimTag.TriangleHoleDim, Brushes.Blue);
                }
            }

            // Offsets are taken from the slab's left (_minPt.X) and bottom (_maxPt.Y) with Y
            // flipped upward, not from outline point 3 as for the other holes. LeftUp gives X = 0
            // and Y = _maxPt.Y - _minPt.Y; RightDown gives X = _maxPt.X - _minPt.X and Y = 0.
            hole.X = hole.Position.X - _minPt.X;
            hole.Y = _maxPt.Y - hole.Position.Y;

            // The path is built only after Position and Dir are final, since the triangle is drawn
            // from them, so it goes onto the canvas after its dimensions, unlike the other holes.
            hole.HolePath = wpfHole.CreateTriangleHole(hole);
            CanvasAddIn(hole.HolePath);
            // Only tracked holes take part in the per-corner check above.
            if (isAdd)
            {
                _triangleHoles.Add(hole);
            }

            return hole;
        }

        /// <summary>
        /// 判断是否已经存在三角形洞口
        /// </summary>
        /// <param name="dir"></param>
        private bool IsExistTriangleHole(Direction dir)
        {
            // This scan stops at the first hole with the same corner; an empty list yields false.
            foreach (var hole in _triangleHoles)
            {
                if (dir == hole.Dir)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 移除洞口和洞口标注
        /// </summary>
        /// <param name="rectHole"></param>
        private void RemoveHole(RectangleHoleComponent rectHole)
        {
            // This undoes CreateRectHoleAndDim in turn: the four dims, the canvas path, then the
            // list entry.
            RemoveDim(rectHole.DimX, 6);
            RemoveDim(rectHole.DimY, 6);
            RemoveDim(rectHole.DimLength, 6);
            RemoveDim(rectHole.DimWidth, 6);
            _canvas.Children.Remove(rectHole.HolePath);
            _rectHoles.Remove(rectHole);
        }

        /// <summary>
        /// 移除洞口和洞口标注
        /// </summary>
        /// <param name="cirHole"></param>
        private void RemoveHole(CircleHoleComponent cirHole)
        {
            // This overload accepts a null hole and skips any dim or path that was never created,
            // such as when hole dims were hidden at creation.
            if (cirHole != null)
            {
                if (cirHole.DimX != null)
                {
                    RemoveDim(cirHole.DimX, 6);
                }

                if (cirHole.DimY != null)
                {
                    RemoveDim(cirHole.DimY, 6);
                }

                if (cirHole.DimDiameter != null)
                {
                    // The diameter leader is removed with 3 where the linear dims use 6.
                    RemoveDim(cirHole.DimDiameter, 3);
                }

                if (cirHole.HolePath != null)
                {
                    _canvas.Children.Remove(cirHole.HolePath);
                }

                _cirHoles.Remove(cirHole);
            }
        }

        /// <summary>
        /// 移除洞口和洞口标注
        /// </summary>
        /// <param name="triangleHole"></param>
        private void RemoveHole(Model.Common.TriangleHoleComponent triangleHole)
        {
            // Triangle holes carry only the two size dims and no position dims.
            RemoveDim(triangleHole.DimLength, 6);
            RemoveDim(triangleHole.DimWidth, 6);
            _canvas.Children.Remove(triangleHole.HolePath);
            _triangleHoles.Remove(triangleHole);
        }

        #endregion
    }
}
