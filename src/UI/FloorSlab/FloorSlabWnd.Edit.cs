/*
 * Edits a floor slab drawing on a WPF canvas: it builds U and V rebar geometry between the slab
 * edges, splits or bends rebars where they meet holes, and reacts when the user edits a dimension
 * number. Rebar Paths are tracked in dictionaries that map each canvas Path to its RebarGeom.
 * Break and bend make new Paths through WpfRebar, add them with CanvasAddIn, and then drop the old
 * Path from both its dictionary and the canvas. Dimension handlers parse the typed text and either
 * forward it to the matching settings text box handler, or update a field, clear cached distance
 * lists and redraw through _DisplayHoistPointDim_Click(null, null). Distances typed against a slab
 * edge are measured from whichever edge is nearer the current position, so one formula covers both
 * sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWnd.xaml 的交互逻辑：标注修改、钢筋几何与洞口处的钢筋打断弯曲
    /// </summary>
    public partial class FloorSlabWnd
    {
        #region 钢筋几何

        /// <summary>
        /// U向钢筋：dis为画布Y，两端到保护层或伸出板边
        /// </summary>
        private RebarGeom CreateRebarGeomU(RebarExtendData rebarExtendData, double dis)
        {
            // The rebar runs along X at canvas Y = dis. With an extend it starts outside the left
            // edge; without one it stops inside by the cover. Example: _minPt.X = 0 and
            // _protectThickness = 15 give startX = 15, while a start extend of 200 gives -200. The
            // end mirrors this at _maxPt.X.
            double startX = rebarExtendData.RebarStartExtend ? _minPt.X - rebarExtendData.RebarStartExtendLen : _minPt.X + _protectThickness;
            double endX = rebarExtendData.RebarEndExtend ? _maxPt.X + rebarExtendData.RebarEndExtendLen : _maxPt.X - _protectThickness;
            RebarGeom rebarGeom = new RebarGeom();
            rebarGeom.LocationPts = new List<Point> { new Point(startX, dis), new Point(endX, dis) };
            rebarGeom.RebarDia = _rebarDiameterU;
            rebarGeom.RebarGrade = _rebarGradeU;
            rebarGeom.RebarDir = Direction.U;
            rebarGeom.RebarType = RebarType.RebarU;
            rebarGeom.RebarExtendData = rebarExtendData;
            return rebarGeom;
        }

        /// <summary>
        /// V向钢筋：dis为画布X，起点在Y较大一端
        /// </summary>
        private RebarGeom CreateRebarGeomV(RebarExtendData rebarExtendData, double dis)
        {
            // The start sits at the larger Y (_maxPt.Y) and the end at _minPt.Y, the reverse of
            // canvas Y order. Break and bend code relies on this direction when it orders hole
            // cuts and measures lengths.
            double startY = rebarExtendData.RebarStartExtend ? _maxPt.Y + rebarExtendData.RebarStartExtendLen : _maxPt.Y - _protectThickness;
            double endY = rebarExtendData.RebarEndExtend ? _minPt.Y - rebarExtendData.RebarEndExtendLen : _minPt.Y + _protectThickness;
            RebarGeom rebarGeom = new RebarGeom();
            rebarGeom.LocationPts = new List<Point> { new Point(dis, startY), new Point(dis, endY) };
            rebarGeom.RebarDia = _rebarDiameterV;
            rebarGeom.RebarGrade = _rebarGradeV;
            rebarGeom.RebarDir = Direction.V;
            rebarGeom.RebarType = RebarType.RebarV;
            rebarGeom.RebarExtendData = rebarExtendData;
            return rebarGeom;
        }

        /// <summary>
        /// Only the first and last LocationPts are passed on, so any intermediate points are
        /// ignored. An empty list yields (0,0) for both ends through FirstOrDefault/LastOrDefault.
        /// </summary>
        private Path CreateSingleRebarByGeom(Dictionary<Path, RebarGeom> rebarPathGeoms, RebarGeom rebarGeom)
        {
            return new WpfRebar().CreateSingleRebar(rebarPathGeoms, rebarGeom.RebarGrade, rebarGeom.LocationPts.FirstOrDefault(), rebarGeom.LocationPts.LastOrDefault(),
                rebarGeom.RebarDia, rebarGeom.RebarDir, rebarGeom.RebarType, rebarGeom.RebarExtendData);
        }

        /// <summary>
        /// Json中的点以俯视图轮廓点3为原点、Y向上，换回画布坐标
        /// </summary>
        private Point ConvertToCanvasPt(Point pt)
        {
            // Example: outline point 3 at (100, 500) and a Json point (20, 30) give canvas (120,
            // 470). Y is subtracted because canvas Y grows downward.
            return new Point(_topViewOutlinePts[3].X + pt.X, _topViewOutlinePts[3].Y - pt.Y);
        }

        /// <summary>
        /// 自由筋的伸出与同方向的底筋一致
        /// </summary>
        private RebarExtendData GetFreeRebarExtendInfo()
        {
            // IsChecked is a nullable bool, so both null and false fall through to the V settings.
            return _freeRebarDirURbtn.IsChecked == true ? GetRebarExtendInfoU() : GetRebarExtendInfoV();
        }

        #endregion

        #region 洞口处钢筋打断与弯曲

        /// <summary>
        /// Falls back to _rebarPathGeoms even when that dictionary lacks the path too. Callers that
        /// need certainty must check ContainsKey on the result, as BreakRebarByHoles does.
        /// </summary>
        private Dictionary<Path, RebarGeom> GetRebarPathGeoms(Path rebarPath)
        {
            if (_rebarPathGeomsU.ContainsKey(rebarPath))
            {
                return _rebarPathGeomsU;
            }
            if (_rebarPathGeomsV.ContainsKey(rebarPath))
            {
                return _rebarPathGeomsV;
            }
            return _rebarPathGeoms;
        }

        private void RebarBreak(Path rebarPath, Point rebarTopLeft, Point rebarBtmRight, Point holeTopLeft, Point holeBtmRight)
        {
            // Rect(Point, Point) builds the rectangle that contains both points, so the order of
            // the two hole corners does not matter.
            BreakRebarByHoles(rebarPath, new List<Rect> { new Rect(holeTopLeft, holeBtmRight) });
        }

        /// <summary>
        /// 穿过多个洞口的钢筋在每个洞口处断开
        /// </summary>
        private void RebarAcrossHolesHandle(KeyValuePair<KeyValuePair<Rect, Path>, List<Rect>> rebarAcrossHoles, Direction dir)
        {
            // The inner key's Value is the rebar Path and the outer Value lists every hole
            // rectangle the rebar crosses. All cuts happen in one pass, so the rebar is replaced
            // once rather than once per hole.
            BreakRebarByHoles(rebarAcrossHoles.Key.Value, rebarAcrossHoles.Value);
        }

        /// <summary>
        /// 钢筋在洞口两侧各留保护层后断开；中间段不再伸出，首段保留起点、末段保留终点的伸出设置
        /// </summary>
        private void BreakRebarByHoles(Path rebarPath, List<Rect> holeRects)
        {
            Dictionary<Path, RebarGeom> rebarPathGeoms = GetRebarPathGeoms(rebarPath);
            // A path that is not registered in any rebar dictionary is left untouched.
            if (!rebarPathGeoms.ContainsKey(rebarPath))
            {
                return;
            }
            RebarGeom rebarGeom = rebarPathGeoms[rebarPath];
            Point startPt = rebarGeom.LocationPts.FirstOrDefault();
            Point endPt = rebarGeom.LocationPts.LastOrDefault();
            // 沿钢筋方向排列的断点：U向由左向右，V向由Y大到Y小
            List<Point> pts = new List<Point> { startPt };
            if (rebarGeom.RebarDir == Direction.U)
            {
                // Each hole adds a pair of points: the end of the piece before the hole (Left
                // minus cover) and the start of the piece after it (Right plus cover). Example: a
                // rebar from 15 to 985, a hole from 400 to 600 and cover 15 give points 15, 385,
                // 615, 985, which make the pieces 15–385 and 615–985.
                foreach (var holeRect in holeRects.OrderBy(o => o.Left))
                {
                    pts.Add(new Point(holeRect.Left - _protectThickness, startPt.Y));
                    pts.Add(new Point(holeRect.Right + _protectThickness, startPt.Y));
                }
            }
            else
            {
                // In a WPF Rect, Bottom is the larger Y. Sorting by descending Bottom therefore
                // walks the holes in the rebar's own direction, from large Y to small Y. Bottom
                // plus cover ends the piece before each hole, and Top minus cover starts the piece
                // after it.
                foreach (var holeRect in holeRects.OrderByDescending(o => o.Bottom))
                {
                    pts.Add(new Point(startPt.X, holeRect.Bottom + _protectThickness));
                    pts.Add(new Point(startPt.X, holeRect.Top - _protectThickness));
                }
            }
            pts.Add(endPt);

            WpfRebar wpfRebar = new WpfRebar();
            // The point list always has an even count (start, one pair per hole, end), so it is
            // consumed two at a time as piece start and piece end.
            for (int i = 0; i < pts.Count; i += 2)
            {
                double length = rebarGeom.RebarDir == Direction.U ? pts[i + 1].X - pts[i].X : pts[i].Y - pts[i + 1].Y;
                // A non-positive length occurs when a hole reaches past the rebar end or two holes
                // lie closer than twice the cover. Example: pieces from 15 to a Left of 10 minus
                // 15 give 15 to -5, a length of -20, and that piece is skipped.
                if (length <= 0)
                {
                    continue;
                }
                // Each piece gets its own deep copy so that clearing flags does not alter the
                // original or the other pieces. Null extend data is treated as a default
                // RebarExtendData. Any mid bend is dropped because a bend cannot span a cut.
                var rebarExtendData = WpfPublicHelper.DeepCopyByBinary(rebarGeom.RebarExtendData ?? new RebarExtendData());
                rebarExtendData.RebarMidBend = false;
                // Only the first pair keeps the start extend, hook and bend, and only the last
                // pair keeps the end ones. If the first or last pair is skipped for a non-positive
                // length, its end settings appear on no piece.
                if (i != 0)
                {
                    rebarExtendData.RebarStartExtend = false;
                    rebarExtendData.RebarStartHook = false;
                    rebarExtendData.RebarStartBend = false;
                }
                if (i != pts.Count - 2)
                {
                    rebarExtendData.RebarEndExtend = false;
                    rebarExtendData.RebarEndHook = false;
                    rebarExtendData.RebarEndBend = false;
                }
                Path path = wpfRebar.CreateSingleRebar(rebarPathGeoms, rebarGeom.RebarGrade, pts[i], pts[i + 1], rebarGeom.RebarDia, rebarGeom.RebarDir, rebarGeom.RebarType, rebarExtendData);
                CanvasAddIn(path);
            }
            // The original is removed only after all pieces have been added.
            rebarPathGeoms.Remove(rebarPath);
            _canvas.Children.Remove(rebarPath);
        }

        /// <summary>
        /// 钢筋绕洞口弯曲。弯曲起点按板边给出，换算为从钢筋起点量起；钢筋原有的端部设置保留。
        /// </summary>
        private void RebarBend(Path rebarPath, RebarExtendData rebarExtendData, Point rebarTopLeft, Point rebarBtmRight, Point holeTopLeft, Point holeBtmRight)
        {
            Dictionary<Path, RebarGeom> rebarPathGeoms = GetRebarPathGeoms(rebarPath);
            // There is no ContainsKey check here, so the path must be registered; otherwise the
            // dictionary indexer throws KeyNotFoundException.
            RebarGeom rebarGeom = rebarPathGeoms[rebarPath];
            Point startPt = rebarGeom.LocationPts.FirstOrDefault();
            // The copy keeps the rebar's existing start and end settings. Only the mid-bend fields
            // are taken from the caller's extend data.
            var bendExtendData = WpfPublicHelper.DeepCopyByBinary(rebarGeom.RebarExtendData ?? new RebarExtendData());
            bendExtendData.RebarMidBend = true;
            bendExtendData.RebarMidBendDir = rebarExtendData.RebarMidBendDir;
            bendExtendData.RebarMidBendHeight = rebarExtendData.RebarMidBendHeight;
            bendExtendData.RebarMidBendWidth = rebarExtendData.RebarMidBendWidth;
            bendExtendData.RebarMidBendMidLen = rebarExtendData.RebarMidBendMidLen;
            // The bend start arrives measured from the slab edge and is converted to a distance
            // from the rebar's first point. Example U: outline point 0 at X = 0, a rebar start at
            // 15 and a requested 400 give 385. With the start extended to -200, the result is 600.
            // V measures from outline point 3's Y, so with 500 there and the start at 485, 15 is
            // subtracted.
            bendExtendData.RebarMidBendStartLen = rebarGeom.RebarDir == Direction.U
                ? rebarExtendData.RebarMidBendStartLen - (startPt.X - _topViewOutlinePts[0].X)
                : rebarExtendData.RebarMidBendStartLen - (_topViewOutlinePts[3].Y - startPt.Y);
            Path path = new WpfRebar().CreateSingleRebar(rebarPathGeoms, rebarGeom.RebarGrade, startPt, rebarGeom.LocationPts.LastOrDefault(),
                rebarGeom.RebarDia, rebarGeom.RebarDir, rebarGeom.RebarType, bendExtendData);
            CanvasAddIn(path);
            rebarPathGeoms.Remove(rebarPath);
            _canvas.Children.Remove(rebarPath);
        }

        /// <summary>
        /// 删除洞口周边的加强筋：加强筋位于洞边保护层、两根加强筋间距及两倍直径以内
        /// </summary>
        private void DeleteHoleReinforceRebar(Path holePath)
        {
            Rect holeRect = Rect.Empty;
            // If several holes share the path, the last match wins. A circle is treated as its
            // bounding square, because Position is its centre.
            foreach (var rectHole in _rectHoles.Where(o => o.HolePath == holePath))
            {
                holeRect = new Rect(rectHole.Position, new Size(rectHole.Length, rectHole.Width));
            }
            foreach (var cirHole in _cirHoles.Where(o => o.HolePath == holePath))
            {
                holeRect = new Rect(cirHole.Position.X - cirHole.Diameter / 2, cirHole.Position.Y - cirHole.Diameter / 2, cirHole.Diameter, cirHole.Diameter);
            }
            if (holeRect.IsEmpty)
            {
                return;
            }
            // The search margin is the cover plus 30 plus two reinforcing-rebar diameters.
            // Example: cover 15 and diameter 10 give 65, and Inflate grows each side by that
            // amount. Non-numeric diameter text goes through String2Double's default.
            double reinforceDis = _protectThickness + 30 + WpfPublicHelper.String2Double(_holeReinforceRebarDiameterTxt.Text) * 2;
            holeRect.Inflate(reinforceDis, reinforceDis);
            // ToList snapshots the matching keys so entries can be removed from the dictionary
            // while looping.
            foreach (var path in _holeReinforceRebarPathGeoms.Keys.Where(o => GetPathRect(o).IntersectsWith(holeRect)).ToList())
            {
                _holeReinforceRebarPathGeoms.Remove(path);
                _canvas.Children.Remove(path);
            }
        }

        #endregion

        #region 标注修改

        /// <summary>
        /// 点中标注数字时选中全部文字以便直接输入，且不再作为画布点击
        /// </summary>
        private void DimNum_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            // Focus comes before SelectAll so the selection lands in the active box and the next
            // keystroke replaces the old number.
            dimNum.Focus();
            dimNum.SelectAll();
            e.Handled = true;
        }

        private void OutlineDimNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            // The Tag is compared as text. OutlineU feeds the slab length and any other tag feeds
            // the width. The value is then routed through the same LostFocus handler that the
            // settings box uses, so its checks and redraw apply.
            if (dimNum.Tag.ToString().Equals(DimTag.OutlineU.ToString()))
            {
                _floorSlabLengthTxt.Text = dimNum.Text;
                _floorSlabLengthTxt_LostFocus(_floorSlabLengthTxt, e);
            }
            else
            {
                _floorSlabWidthTxt.Text = dimNum.Text;
                _floorSlabWidthTxt_LostFocus(_floorSlabWidthTxt, e);
            }
        }

        private void ReinforceRebarDimNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            string tag = dimNum.Tag.ToString();
            // Unparsable text becomes 0. The U tags are forwarded to the settings box handlers.
            // The V tags set the field directly and redraw only when the value actually changed,
            // so leaving the box unchanged costs no redraw.
            double value = WpfPublicHelper.String2Double(dimNum.Text, 0);
            if (tag.Equals(DimTag.ReinforceRebarStartU.ToString()))
            {
                _reinforceRebarStartDisUTxt.Text = dimNum.Text;
                _reinforceRebarStartDisUTxt_LostFocus(_reinforceRebarStartDisUTxt, e);
            }
            else if (tag.Equals(DimTag.ReinforceRebarEndU.ToString()))
            {
                _reinforceRebarEndDisUTxt.Text = dimNum.Text;
                _reinforceRebarEndDisUTxt_LostFocus(_reinforceRebarEndDisUTxt, e);
            }
            else if (tag.Equals(DimTag.ReinforceRebarStartV.ToString()) && value != _reinforceRebarStartDisV)
            {
                _reinforceRebarStartDisVTxt.Text = dimNum.Text;
                _reinforceRebarStartDisV = value;
                _DisplayHoistPointDim_Click(null, null);
            }
            else if (tag.Equals(DimTag.ReinforceRebarEndV.ToString()) && value != _reinforceRebarEndDisV)
            {
                _reinforceRebarEndDisVTxt.Text = dimNum.Text;
                _reinforceRebarEndDisV = value;
                _DisplayHoistPointDim_Click(null, null);
            }
        }

        /// <summary>
        /// 起始距离和中间段（显示间距）标注
        /// </summary>
        private void RebarDimNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            string tag = dimNum.Tag.ToString();
            // The U tags are forwarded to the settings box handlers. For V, clearing
            // _rebarDisListV drops any freely edited layout, so the redraw rebuilds the V rebars
            // from the new start distance and spacing.
            double value = WpfPublicHelper.String2Double(dimNum.Text, 0);
            if (tag.Equals(DimTag.RebarStartU.ToString()))
            {
                _rebarStartDisUTxt.Text = dimNum.Text;
                _rebarStartDisUTxt_LostFocus(_rebarStartDisUTxt, e);
            }
            else if (tag.Equals(DimTag.RebarMiddleU.ToString()))
            {
                _rebarSpaceUTxt.Text = dimNum.Text;
                _rebarSpaceUTxt_LostFocus(_rebarSpaceUTxt, e);
            }
            else if (tag.Equals(DimTag.RebarStartV.ToString()) && value != _rebarStartDisV)
            {
                _rebarStartDisVTxt.Text = dimNum.Text;
                _rebarStartDisV = value;
                _rebarDisListV.Clear();
                _DisplayHoistPointDim_Click(null, null);
            }
            else if (tag.Equals(DimTag.RebarMiddleV.ToString()) && value != _rebarSpaceV)
            {
                _rebarSpaceVTxt.Text = dimNum.Text;
                _rebarSpaceV = value;
                _rebarDisListV.Clear();
                _DisplayHoistPointDim_Click(null, null);
            }
        }

        private void HoleDimNum_LostFocus(object sender, RoutedEventArgs e)
        {
            HoleDimNumChange(sender as TextBox);
        }

        /// <summary>
        /// 洞口标注修改后按新尺寸重画洞口；距板边的标注量到较近的板边，与绘制时的规则相同
        /// </summary>
        private void HoleDimNumChange(TextBox dimNum)
        {
            // Text that fails the numeric check changes nothing. The "Φ" character is stripped
            // before parsing.
            if (!WpfPublicHelper.CheckTextBoxInputNumb(dimNum.Text))
            {
                return;
            }
            double value = WpfPublicHelper.String2Double(dimNum.Text.Replace("Φ", ""));
            // The hole that owns the edited box is found by reference. The first match is handled
            // and the method returns, so later collections are not searched.
            foreach (var rectHole in _rectHoles)
            {
                if (dimNum != rectHole.DimX && dimNum != rectHole.DimY && dimNum != rectHole.DimLength && dimNum != rectHole.DimWidth)
                {
                    continue;
                }
                Point pt = rectHole.Position;
                double length = rectHole.Length;
                double width = rectHole.Width;
                if (dimNum == rectHole.DimLength)
                {
                    length = value;
                }
                else if (dimNum == rectHole.DimWidth)
                {
                    width = value;
                }
                else if (dimNum == rectHole.DimX)
                {
                    // Position is the top-left corner. A hole whose left side is nearer the left
                    // edge (ties go left) takes value as the gap from that edge. Otherwise value
                    // is the gap from the right edge to the hole's right side, so the length is
                    // subtracted. Example: a slab from 0 to 1000 and a hole at X = 700 with length
                    // 200 and value 50 give X = 1000 − 50 − 200 = 750.
                    pt.X = pt.X - _minPt.X <= _maxPt.X - pt.X ? _minPt.X + value : _maxPt.X - value - length;
                }
                else
                {
                    pt.Y = pt.Y - _minPt.Y <= _maxPt.Y - pt.Y ? _minPt.Y + value : _maxPt.Y - value - width;
                }
                // An unchanged result returns before anything is removed, so refocusing a box does
                // not rebuild the hole.
                if (pt == rectHole.Position && length == rectHole.Length && width == rectHole.Width)
                {
                    return;
                }
                RemoveHole(rectHole);
                // The hole is recreated from its new corners with the old avoidance flags.
                // ResetRebarAvoid then runs only when one of those flags is set, so rebars and
                // trusses are moved around the new outline.
                var newHole = CreateRectHoleAndDim(pt, new Point(pt.X + length, pt.Y + width), rectHole.IsRebarAvoid, rectHole.IsTrussAvoid, true);
                if (newHole.IsRebarAvoid || newHole.IsTrussAvoid)
                {
                    ResetRebarAvoid(newHole.Position, "Rect");
                }
                return;
            }
            foreach (var cirHole in _cirHoles)
            {
                if (dimNum != cirHole.DimX && dimNum != cirHole.DimY && dimNum != cirHole.DimDiameter)
                {
                    continue;
                }
                Point pt = cirHole.Position;
                double diameter = cirHole.Diameter;
                if (dimNum == cirHole.DimDiameter)
                {
                    diameter = value;
                }
                else if (dimNum == cirHole.DimX)
                {
                    // Circle Position is the centre and the edges come from outline points 0 and
                    // 2. The typed distance therefore runs from the nearer edge to the centre,
                    // with no diameter subtracted.
                    pt.X = pt.X - _topViewOutlinePts[0].X <= _topViewOutlinePts[2].X - pt.X ? _topViewOutlinePts[0].X + value : _topViewOutlinePts[2].X - value;
                }
                else
                {
                    pt.Y = pt.Y - _topViewOutlinePts[0].Y <= _topViewOutlinePts[2].Y - pt.Y ? _topViewOutlinePts[0].Y + value : _topViewOutlinePts[2].Y - value;
                }
                if (pt == cirHole.Position && diameter == cirHole.Diameter)
                {
                    return;
                }
                RemoveHole(cirHole);
                // The second point lies on the circle one radius to the right of the centre, which
                // fixes the new diameter.
                var newHole = CreateCirHoleAndDim(pt, new Point(pt.X + diameter / 2, pt.Y), cirHole.IsRebarAvoid, cirHole.IsTrussAvoid, true);
                if (newHole.IsRebarAvoid || newHole.IsTrussAvoid)
                {
                    ResetRebarAvoid(newHole.Position, "Cir");
                }
                return;
            }
            foreach (var triangleHole in _triangleHoles)
            {
                if (dimNum != triangleHole.DimLength && dimNum != triangleHole.DimWidth)
                {
                    continue;
                }
                // Only the triangle's length and width are editable. A fresh component copies the
                // position and size and then takes the new value before the old hole is replaced.
                var newHole = new TriangleHoleComponent { Position = triangleHole.Position, Length = triangleHole.Length, Width = triangleHole.Width };
                if (dimNum == triangleHole.DimLength)
                {
                    newHole.Length = value;
                }
                else
                {
                    newHole.Width = value;
                }
                RemoveHole(triangleHole);
                CreateTriangleHoleAndDim(newHole, true);
                return;
            }
        }

        /// <summary>
        /// 预埋件标注：U向标注为到较近左右板边的距离，V向为到较近上下板边的距离
        /// </summary>
        private void BuiltInFitting_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            bool isDimU = dimNum.Tag.ToString().Equals(DimTag.BuiltInFittingDimU.ToString());
            // 画布顺序：预埋件、V向标注(+6)、U向标注(+12)
            int index = _canvas.Children.IndexOf(dimNum) - (isDimU ? 12 : 6);
            // This depends on the canvas order described above. A negative index, a non-Path child
            // or an untracked Path means the box is not a fitting dimension, and the edit is
            // ignored.
            Path path = index < 0 ? null : _canvas.Children[index] as Path;
            if (path == null || !_builtInFittingPaths.ContainsKey(path))
            {
                return;
            }
            double value = WpfPublicHelper.String2Double(dimNum.Text, 0);
            Point minPt = _topViewOutlinePts[0];
            Point maxPt = _topViewOutlinePts[2];
            Point pt = WpfPublicHelper.GetPathStartPoint(path);
            Point oldPt = pt;
            if (isDimU)
            {
                // The fitting's reference point is its path start point, moved so it sits value
                // away from whichever edge it is nearer. Example: with outline X from 0 to 1000
                // and the point at 800, a value of 100 puts it at 900.
                pt.X = pt.X - minPt.X <= maxPt.X - pt.X ? minPt.X + value : maxPt.X - value;
            }
            else
            {
                pt.Y = pt.Y - minPt.Y <= maxPt.Y - pt.Y ? minPt.Y + value : maxPt.Y - value;
            }
            if (pt == oldPt)
            {
                return;
            }
            BuiltInFittingItem builtInFittingItem = _builtInFittingPaths[path];
            _builtInFittingPaths.Remove(path);
            // A new outline is drawn at the moved point and the existing item data is re-keyed
            // under it, then the view is redrawn.
            _builtInFittingPaths.Add(new WpfBuiltInFitting().CreateOutline(builtInFittingItem.MaterialOtherName, pt), builtInFittingItem);
            _DisplayHoistPointDim_Click(null, null);
        }

        /// <summary>
        /// 钢筋伸出长度标注
        /// </summary>
        private void ExtendDim_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            string tag = dimNum.Tag.ToString();
            double value = WpfPublicHelper.String2Double(dimNum.Text, 0);
            // Each branch runs only when the new length differs from the stored one. It clears the
            // cached distance list for its direction so the redraw regenerates those rebars with
            // the new extension. No match, or no change, returns without a redraw.
            if (tag.Equals(DimTag.RebarStartExtendU.ToString()) && value != _rebarStartExtendLenU)
            {
                _rebarStartExtendLenUTxt.Text = dimNum.Text;
                _rebarStartExtendLenU = value;
                _rebarDisListU.Clear();
            }
            else if (tag.Equals(DimTag.RebarEndExtendU.ToString()) && value != _rebarEndExtendLenU)
            {
                _rebarEndExtendLenUTxt.Text = dimNum.Text;
                _rebarEndExtendLenU = value;
                _rebarDisListU.Clear();
            }
            else if (tag.Equals(DimTag.RebarStartExtendV.ToString()) && value != _rebarStartExtendLenV)
            {
                _rebarStartExtendLenVTxt.Text = dimNum.Text;
                _rebarStartExtendLenV = value;
                _rebarDisListV.Clear();
            }
            else if (tag.Equals(DimTag.RebarEndExtendV.ToString()) && value != _rebarEndExtendLenV)
            {
                _rebarEndExtendLenVTxt.Text = dimNum.Text;
                _rebarEndExtendLenV = value;
                _rebarDisListV.Clear();
            }
            else
            {
                return;
            }
            _DisplayHoistPointDim_Click(null, null);
        }

        /// <summary>
        /// 自由筋标注：端部到板边的标注改变钢筋长度，中心到板边的标注移动钢筋
        /// </summary>
        private void FreeRebarDim_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            // Boxes not registered as free-rebar dimensions are ignored.
            if (!_freeRebarDims.ContainsKey(dimNum))
            {
                return;
            }
            Path path = _freeRebarDims[dimNum];
            FreeRebarData freeRebarData = _freeRebarPathInfos[path];
            string tag = dimNum.Tag.ToString();
            double value = WpfPublicHelper.String2Double(dimNum.Text, 0);
            // A U free rebar is horizontal; its ends are the centre X plus or minus half the
            // straight length. The start and end tags resize it against outline points 0 and 1,
            // and the V tags move its centre Y. Example: centre 500 and length 400 give 300–700; a
            // start value of 100 with point 0 at X = 0 gives 100–700, so centre 400 and length
            // 600.
            if (freeRebarData.RebarDir == Direction.U)
            {
                double start = freeRebarData.CenterX - freeRebarData.StraightLength / 2;
                double end = freeRebarData.CenterX + freeRebarData.StraightLength / 2;
                if (tag.Equals(DimTag.FreeRebarDimStartU.ToString()))
                {
                    start = _topViewOutlinePts[0].X + value;
                }
                else if (tag.Equals(DimTag.FreeRebarDimEndU.ToString()))
                {
                    end = _topViewOutlinePts[1].X - value;
                }
                else if (tag.Equals(DimTag.FreeRebarDimStartV.ToString()))
                {
                    freeRebarData.CenterY = _topViewOutlinePts[3].Y - value;
                }
                else
                {
                    freeRebarData.CenterY = _topViewOutlinePts[0].Y + value;
                }
                freeRebarData.CenterX = (start + end) / 2;
                freeRebarData.StraightLength = end - start;
            }
            else
            {
                // A V free rebar starts at the larger Y, so start minus end is its length. Here
                // the U tags move its centre X and the V tags resize it against outline points 3
                // and 0.
                double start = freeRebarData.CenterY + freeRebarData.StraightLength / 2;
                double end = freeRebarData.CenterY - freeRebarData.StraightLength / 2;
                if (tag.Equals(DimTag.FreeRebarDimStartU.ToString()))
                {
                    freeRebarData.CenterX = _topViewOutlinePts[0].X + value;
                }
                else if (tag.Equals(DimTag.FreeRebarDimEndU.ToString()))
                {
                    freeRebarData.CenterX = _topViewOutlinePts[1].X - value;
                }
                else if (tag.Equals(DimTag.FreeRebarDimStartV.ToString()))
                {
                    start = _topViewOutlinePts[3].Y - value;
                }
                else
                {
                    end = _topViewOutlinePts[0].Y + value;
                }
                freeRebarData.CenterY = (start + end) / 2;
                freeRebarData.StraightLength = start - end;
            }
            // Every dimension tied to this rebar is removed before the path and its data.
            // CreateFreeRebarAndDim then draws the rebar and a fresh set of dimensions from the
            // updated data.
            foreach (var dim in _freeRebarDims.Where(o => o.Value == path).Select(o => o.Key).ToList())
            {
                RemoveDim(dim, 6);
                _freeRebarDims.Remove(dim);
            }
            _canvas.Children.Remove(path);
            _freeRebarPathInfos.Remove(path);
            CreateFreeRebarAndDim(freeRebarData);
        }

        /// <summary>
        /// 自由编辑时的钢筋间距标注：该钢筋及其后的钢筋一起移动，其余间距不变
        /// </summary>
        private void RebarFreeEditDimNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            bool isU = dimNum.Tag.ToString().Equals(DimTag.RebarU.ToString());
            Dictionary<double, List<RebarGeom>> rebarDisList = isU ? _rebarDisListU : _rebarDisListV;
            // 标注0为起始距离，标注i对应第i根钢筋
            int index = (isU ? _rebarDimNumListU : _rebarDimNumListV).IndexOf(dimNum);
            List<double> keys = rebarDisList.Keys.ToList();
            // Index 0 is the start distance, not a spacing, so it is ignored here, as is any box
            // outside the key range.
            if (index < 1 || index >= keys.Count)
            {
                return;
            }
            // The offset is the typed spacing minus the current gap to the previous rebar.
            // Example: keys 100, 300, 500 with dimension 1 set to 250 give an offset of 50 and new
            // keys 100, 350, 550.
            double offset = WpfPublicHelper.String2Double(dimNum.Text, 0) - (keys[index] - keys[index - 1]);
            if (offset == 0)
            {
                return;
            }
            Dictionary<double, List<RebarGeom>> newDisList = new Dictionary<double, List<RebarGeom>>();
            for (int i = 0; i < keys.Count; i++)
            {
                double key = i < index ? keys[i] : keys[i] + offset;
                // Each rebar is rebuilt from its own first geometry's extend data. U keys count up
                // from the bottom edge (_maxPt.Y) and V keys count right from the left edge
                // (_minPt.X).
                RebarExtendData rebarExtendData = rebarDisList[keys[i]].FirstOrDefault().RebarExtendData;
                RebarGeom rebarGeom = isU ? CreateRebarGeomU(rebarExtendData, _maxPt.Y - key) : CreateRebarGeomV(rebarExtendData, _minPt.X + key);
                newDisList.Add(key, new List<RebarGeom> { rebarGeom });
            }
            if (isU)
            {
                _rebarDisListU = newDisList;
            }
            else
            {
                _rebarDisListV = newDisList;
            }
            _DisplayHoistPointDim_Click(null, null);
        }

        /// <summary>
        /// 预应力台座到板边的偏移
        /// </summary>
        private void PrestressOffsetDim_LostFocus(object sender, RoutedEventArgs e)
        {
            // The redraw happens only when the offset actually changed.
            double value = WpfPublicHelper.String2Double((sender as TextBox).Text, 0);
            if (value != _prestressWidthOffset)
            {
                _prestressWidthOffset = value;
                _DisplayHoistPointDim_Click(null, null);
            }
        }

        private void PrestressExtendDim_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            if (dimNum.Tag.ToString().Equals(DimTag.PrestressStartExtendDim.ToString()))
            {
                _prestressStartExtendLenTxt.Text = dimNum.Text;
            }
            else
            {
                _prestressEndExtendLenTxt.Text = dimNum.Text;
            }
            // Either tag writes its matching box first, and then the start-length handler is run
            // in both cases.
            _prestressStartExtendLenTxt_LostFocus(_prestressStartExtendLenTxt, e);
        }

        /// <summary>
        /// 选中吊点的临时标注：到较近板边的距离
        /// </summary>
        private void HoistPointTempDim_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_selectedHoistPoint == null)
            {
                return;
            }
            TextBox dimNum = sender as TextBox;
            double value = WpfPublicHelper.String2Double(dimNum.Text, 0);
            Point point = WpfPublicHelper.GetPathStartPoint(_selectedHoistPoint);
            // The selected hoist point is found by exact equality of its path start point in
            // _hoistPoints. If it is not found, nothing changes.
            int index = _hoistPoints.IndexOf(point);
            if (index == -1)
            {
                return;
            }
            if (dimNum.Tag.ToString().Equals(DimTag.HoistDimX.ToString()))
            {
                // As with holes, value is the distance from whichever slab edge the point is
                // nearer.
                point.X = point.X - _minPt.X <= _maxPt.X - point.X ? _minPt.X + value : _maxPt.X - value;
            }
            else
            {
                point.Y = point.Y - _minPt.Y <= _maxPt.Y - point.Y ? _minPt.Y + value : _maxPt.Y - value;
            }
            if (point == _hoistPoints[index])
            {
                return;
            }
            _hoistPoints[index] = point;
            // The selection is cleared because the redraw replaces the hoist point paths.
            _selectedHoistPoint = null;
            _DisplayHoistPointDim_Click(null, null);
        }

        /// <summary>
        /// 桁架自由布置时的间距标注（TrussDim+序号）：该榀及其后的桁架一起移动
        /// </summary>
        private void TrussFreeDimNum_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox dimNum = sender as TextBox;
            // The Tag must be "TrussDim" followed by an integer index; any other tag makes
            // int.Parse throw.
            int index = int.Parse(dimNum.Tag.ToString().Replace("TrussDim", ""));
            List<double> keys = _trussPlaceDisList.Keys.ToList();
            Direction trussDir = (Direction)System.Enum.Parse(typeof(Direction), _trussDir);
            // U向桁架从下板边(_maxPt.Y)向上标注，V向从左板边向右
            double lastKey = index != 0 ? keys[index - 1] : (trussDir == Direction.U ? _maxPt.Y : _minPt.X);
            // The spacing is taken as an absolute value because U keys are canvas Y values that
            // decrease upward. Example U: _maxPt.Y = 1000 and keys 800, 600 with index 1 set to
            // 250 give an offset of 50, and key 600 becomes 550.
            double offset = WpfPublicHelper.String2Double(dimNum.Text, 0) - Math.Abs(keys[index] - lastKey);
            if (offset == 0)
            {
                return;
            }
            Dictionary<double, List<TrussGeom>> trussPlaceDisList = new Dictionary<double, List<TrussGeom>>();
            for (int i = 0; i < keys.Count; i++)
            {
                double key = i < index ? keys[i] : (trussDir == Direction.U ? keys[i] - offset : keys[i] + offset);
                // The truss is rebuilt from its distance to the bottom edge for U, or to the left
                // edge for V, using the current truss grade.
                double dis = trussDir == Direction.U ? _maxPt.Y - key : key - _minPt.X;
                trussPlaceDisList.Add(key, new List<TrussGeom> { CreateNewTrussGeom(dis, trussDir, _trussGrade) });
            }
            _trussPlaceDisList = trussPlaceDisList;
            _DisplayHoistPointDim_Click(null, null);
        }

        #endregion
    }
}
