/*
 * Draws the reinforcing bars placed around slab holes and handles the side-panel controls of the
 * slab window: hole avoidance and truss checkboxes, hole size edit boxes, prestress extension
 * settings, embedded part picking and rebar end editing. CreateReinforceRebar measures a hole
 * rectangle against the slab bounds _minPt and _maxPt and the cover _protectThickness. It records
 * each hole per direction in _reinforcedUHoles or _reinforcedVHoles, then adds the new paths to
 * the canvas with mouse handlers attached. The checkbox and edit handlers act only on the hole
 * held in _selectedRectHole or _selectedCirHole, then call shared avoid, truss, delete or
 * dimension routines. Prestress extension changes clear the canvas except its first child, empty
 * the geometry lists and call CreateView(false) to redraw.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using PCBIM.Helper.Wpf;
using altelor.pcbim;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : frmBase,IWnd
    {
        #region 公共方法

        /// <summary>
        /// Draws up to four parallel reinforcing bars beside a hole in one direction: for U, two
        /// above and two below the hole; for V, two left and two right. Each bar runs along the
        /// hole and past both hole edges by the anchorage length. If an end would cross the slab's
        /// cover line, it is moved to the slab edge and either given the configured extension or
        /// stopped at cover. Returns at once when isCreateReinforceRebar is false or when an equal
        /// rectangle was already reinforced in this direction.
        /// </summary>
        private void CreateReinforceRebar(string rebarAnchorageLengthStr, string rebarGrade,Rect holeRect, double diameter, Direction dir, bool isCreateReinforceRebar = true)
        {
            //孔洞加固措施钢筋不创建
            if (!isCreateReinforceRebar)
            {
                return;
            }

            #region 计算孔洞加固钢筋 变量

            // Fixed gap between the first and second bar on each side of the hole, in the same
            // units as the slab coordinates.
            int holeReinforceRebarSpacing = 30;  //孔洞加固钢筋间距
            // startPt is the rectangle's minimum X and Y corner and endPt its maximum; all side
            // gaps and bar offsets below are measured from these to the slab bounds _minPt and
            // _maxPt.
            var startPt = holeRect.TopLeft;
            var endPt = holeRect.BottomRight;

            //孔洞距板边的两种加固方式：1、直达板边，2、孔边距板边大于 (保护厚度*2+加固钢筋间距+钢筋直径*2)

            double minSpacing = _protectThickness * 2 + holeReinforceRebarSpacing + diameter * 2;
            // A side gets its pair of bars only when the gap from the hole to the slab bound on
            // that side exceeds minSpacing. With cover 15, spacing 30 and diameter 10 that is 15*2
            // + 30 + 10*2 = 80, so a hole whose top edge is 80 or less from _minPt.Y gets no top
            // pair. Top and bottom are used by U, left and right by V.
            var isCreateTopReinforceRebar = startPt.Y - _minPt.Y > minSpacing;
            var isCreateBottomReinforceRebar = _maxPt.Y - endPt.Y > minSpacing;
            var isCreateLeftReinforceRebar = startPt.X - _minPt.X > minSpacing;
            var isCreateRightReinforceRebar = _maxPt.X - endPt.X > minSpacing;

            #endregion

            #region 计算孔洞加固钢筋锚固长度

            // Turns the anchorage text into a length using the bar diameter, then passes it
            // through FormatNumZeroOrFive. The result is how far each bar reaches past the hole at
            // both ends before the slab edge checks.
            var rebarAnchorageLength = WpfPublicHelper.ParseLengthContainsD(rebarAnchorageLengthStr, diameter);
            rebarAnchorageLength = WpfPublicHelper.FormatNumZeroOrFive(rebarAnchorageLength);

            #endregion

            #region 创建钢筋
            // All four slots start as new empty Path objects. A slot that no branch below fills
            // still gets mouse handlers and is still passed to CanvasAddIn at the end.
            Path pathA=new Path(), pathB= new Path(), pathC = new Path(), pathD = new Path();
            // The branches below switch off extend, hook, bend and mid-bend flags on these two
            // objects per hole. The altered objects are what CreateSingleRebar receives for bars
            // that reach a slab edge.
            var rebarExtendInfoU = WpfPublicHelper.DeepCopyByBinary(GetRebarExtendInfoU());
            var rebarExtendInfoV = WpfPublicHelper.DeepCopyByBinary(GetRebarExtendInfoV());

            // One WpfRebar builds every bar of this call. Each CreateSingleRebar call is also
            // given _holeReinforceRebarPathGeoms.
            WpfRebar wpfRebar = new WpfRebar();

            #region U向创建

            // U bars run horizontally along X; the V branch below repeats the same logic with the
            // X and Y roles swapped.
            if (dir == Direction.U)
            {
                // Stops U bars being drawn twice for an equal rectangle. The rectangle is recorded
                // before any bar is built, so it stays recorded even when no side passes the
                // spacing test.
                if (_reinforcedUHoles.Contains(holeRect))
                {
                    return;
                }
                else
                {
                    _reinforcedUHoles.Add(holeRect);
                }
                //左右端保护层为默认保护层厚度 孔洞加固钢筋距板边位置不能小于保护层
                var topLeftPt = new System.Windows.Point(startPt.X - rebarAnchorageLength, startPt.Y - _protectThickness - diameter / 2);
                var bottomRightPt = new System.Windows.Point(endPt.X + rebarAnchorageLength, startPt.Y - _protectThickness - diameter / 2);

                // Left end crosses the slab's left cover line. Example: with _minPt.X 0, cover 15,
                // hole left X 500 and anchorage 490, the gap is 10, which is less than 15, so the
                // start snaps to the edge. With anchorage 400 the start stays at 100 and this
                // branch is skipped.
                if (topLeftPt.X - _minPt.X < _protectThickness)
                {
                    #region 左边从板边开始

                    // With start extension on, the bar passes out through the slab edge by
                    // RebarStartExtendLen; otherwise it stops at the cover line inside the edge.
                    if (rebarExtendInfoU.RebarStartExtend)
                    {
                        topLeftPt.X = _minPt.X - rebarExtendInfoU.RebarStartExtendLen;
                    }
                    else
                    {
                        topLeftPt.X = _minPt.X + _protectThickness;
                        rebarExtendInfoU.RebarStartExtend = false;
                    }

                    // A bar that reaches a slab edge is drawn without the mid bend.
                    rebarExtendInfoU.RebarMidBend = false;

                    // The right end gets the same edge test, so a hole whose anchorage reaches
                    // past both cover lines gives a bar from edge to edge.
                    if (_maxPt.X - bottomRightPt.X < _protectThickness)
                    {
                        //右边从板边结束

                        if (rebarExtendInfoU.RebarEndExtend)
                        {
                            bottomRightPt.X = _maxPt.X + rebarExtendInfoU.RebarEndExtendLen;
                        }
                        else
                        {
                            bottomRightPt.X = _maxPt.X - _protectThickness;
                            rebarExtendInfoU.RebarEndExtend = false;
                        }
                    }
                    else
                    {
                        //右边从孔边开始
                        rebarExtendInfoU.RebarEndExtend = false;
                        rebarExtendInfoU.RebarEndHook = false;
                        rebarExtendInfoU.RebarEndBend = false;
                    }


                    // The pair above the hole: the first bar sits on the computed line and the
                    // second is offset a further holeReinforceRebarSpacing away from the hole
                    // (smaller Y). Both use the edited end settings.
                    if (isCreateTopReinforceRebar)
                    {
                        pathA = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topLeftPt, bottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);

                        var topSecTopLeftPt = new System.Windows.Point(topLeftPt.X, topLeftPt.Y - holeReinforceRebarSpacing);
                        var topSecBottomRightPt = new System.Windows.Point(bottomRightPt.X, bottomRightPt.Y - holeReinforceRebarSpacing);

                        pathB = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topSecTopLeftPt, topSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);
                    }
                    if (isCreateBottomReinforceRebar)
                    {


                        // The pair below mirrors the top one from the hole's bottom edge: cover
                        // plus half a diameter past endPt.Y, then the second bar one more spacing
                        // further out. X ends are the ones already fixed for the top bar.
                        var bottomTopLeftPt = new System.Windows.Point(topLeftPt.X, endPt.Y + _protectThickness + diameter / 2);
                        var bottomBottomRightPt = new System.Windows.Point(bottomRightPt.X, endPt.Y + _protectThickness + diameter / 2);

                        pathC = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                             bottomTopLeftPt, bottomBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);

                        var bottomSecTopLeftPt = new System.Windows.Point(bottomTopLeftPt.X, bottomTopLeftPt.Y + holeReinforceRebarSpacing);
                        var bottomSecBottomRightPt = new System.Windows.Point(bottomBottomRightPt.X, bottomBottomRightPt.Y + holeReinforceRebarSpacing);

                        pathD = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            bottomSecTopLeftPt, bottomSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);

                    }
                    #endregion
                }
                else if (_maxPt.X - bottomRightPt.X < _protectThickness)
                {
                    #region 右边从板边开始

                    // Reached only when the left end stayed inside the cover line, so the right
                    // end alone is moved to the slab edge by the same extension-or-cover rule.
                    if (rebarExtendInfoU.RebarEndExtend)
                    {
                        bottomRightPt.X = _maxPt.X + rebarExtendInfoU.RebarEndExtendLen;
                    }
                    else
                    {
                        bottomRightPt.X = _maxPt.X - _protectThickness;
                        rebarExtendInfoU.RebarEndExtend = false;
                    }

                    rebarExtendInfoU.RebarMidBend = false;

                    // The left check already failed before this branch was entered, so the left
                    // end keeps its anchorage position and its start extension, hook and bend are
                    // switched off.
                    if (topLeftPt.X - _minPt.X < _protectThickness)
                    {
                        //左边从板边结束
                        if (rebarExtendInfoU.RebarStartExtend)
                        {
                            topLeftPt.X = _minPt.X - rebarExtendInfoU.RebarStartExtendLen;
                        }
                        else
                        {
                            topLeftPt.X = _minPt.X + _protectThickness;
                            rebarExtendInfoU.RebarStartExtend = false;
                        }
                    }
                    else
                    {
                        //左边从孔边开始
                        rebarExtendInfoU.RebarStartExtend = false;
                        rebarExtendInfoU.RebarStartHook = false;
                        rebarExtendInfoU.RebarStartBend = false;
                    }

                    if (isCreateTopReinforceRebar)
                    {
                        pathA = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                           topLeftPt, bottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);

                        var topSecTopLeftPt = new System.Windows.Point(topLeftPt.X, topLeftPt.Y - holeReinforceRebarSpacing);
                        var topSecBottomRightPt = new System.Windows.Point(bottomRightPt.X, bottomRightPt.Y - holeReinforceRebarSpacing);

                        pathB = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topSecTopLeftPt, topSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);
                    }
                    if (isCreateBottomReinforceRebar)
                    {
                        var bottomTopLeftPt = new System.Windows.Point(topLeftPt.X, endPt.Y + _protectThickness + diameter / 2);
                        var bottomBottomRightPt = new System.Windows.Point(bottomRightPt.X, endPt.Y + _protectThickness + diameter / 2);

                        pathC = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                             bottomTopLeftPt, bottomBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);

                        var bottomSecTopLeftPt = new System.Windows.Point(bottomTopLeftPt.X, bottomTopLeftPt.Y + holeReinforceRebarSpacing);
                        var bottomSecBottomRightPt = new System.Windows.Point(bottomBottomRightPt.X, bottomBottomRightPt.Y + holeReinforceRebarSpacing);

                        pathD = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            bottomSecTopLeftPt, bottomSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU, rebarExtendInfoU);
                    }
                    #endregion
                }
                else
                {
                    // Neither end reaches a slab edge: bars are drawn at the anchorage positions
                    // and CreateSingleRebar is called without end settings.
                    if (isCreateTopReinforceRebar)
                    {
                        pathA = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                       topLeftPt, bottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU);

                        var topSecTopLeftPt = new System.Windows.Point(topLeftPt.X, topLeftPt.Y - holeReinforceRebarSpacing);
                        var topSecBottomRightPt = new System.Windows.Point(bottomRightPt.X, bottomRightPt.Y - holeReinforceRebarSpacing);

                        pathB = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topSecTopLeftPt, topSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU);
                    }
                    if (isCreateBottomReinforceRebar)
                    {
                        var bottomTopLeftPt = new System.Windows.Point(topLeftPt.X, endPt.Y + _protectThickness + diameter / 2);
                        var bottomBottomRightPt = new System.Windows.Point(bottomRightPt.X, endPt.Y + _protectThickness + diameter / 2);

                        pathC = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                             bottomTopLeftPt, bottomBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU);

                        var bottomSecTopLeftPt = new System.Windows.Point(bottomTopLeftPt.X, bottomTopLeftPt.Y + holeReinforceRebarSpacing);
                        var bottomSecBottomRightPt = new System.Windows.Point(bottomBottomRightPt.X, bottomBottomRightPt.Y + holeReinforceRebarSpacing);

                        pathD = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            bottomSecTopLeftPt, bottomSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarU);
                    }
                }

            }
            #endregion
            #region V向创建
            else if (dir == Direction.V)
            {
                // Same once-per-rectangle guard as the U branch. It is kept in a separate set, so
                // one hole can carry both U and V bars.
                if (_reinforcedVHoles.Contains(holeRect))
                {
                    return;
                }
                else
                {
                    _reinforcedVHoles.Add(holeRect);
                }
                // V bars run vertically to the left of the hole, at cover plus half a diameter
                // from its left edge. The start point is at the larger Y (bottom edge plus
                // anchorage) and the end point at the smaller Y (top edge minus anchorage). Start
                // settings therefore apply on the _maxPt.Y side and end settings on the _minPt.Y
                // side.
                var topLeftPt = new System.Windows.Point(startPt.X - _protectThickness - diameter / 2, endPt.Y + rebarAnchorageLength);
                var bottomRightPt = new System.Windows.Point(startPt.X - _protectThickness - diameter / 2, startPt.Y - rebarAnchorageLength);
                // The start end crosses the cover line at _maxPt.Y: it either extends past that
                // bound by RebarStartExtendLen or stops at the cover line.
                if (_maxPt.Y - topLeftPt.Y < _protectThickness)
                {
                    #region 上边从板边开始
                    if (rebarExtendInfoV.RebarStartExtend)
                    {
                        topLeftPt.Y = _maxPt.Y + rebarExtendInfoV.RebarStartExtendLen;
                    }
                    else
                    {
                        topLeftPt.Y = _maxPt.Y - _protectThickness;
                        rebarExtendInfoV.RebarStartExtend = false;
                    }

                    rebarExtendInfoV.RebarMidBend = false;

                    // The end point is then tested against _minPt.Y by the same rule.
                    if (bottomRightPt.Y - _minPt.Y < _protectThickness)
                    {
                        //下边从板边结束

                        if (rebarExtendInfoV.RebarEndExtend)
                        {
                            bottomRightPt.Y = _minPt.Y - rebarExtendInfoV.RebarEndExtendLen;
                        }
                        else
                        {
                            bottomRightPt.Y = _minPt.Y + _protectThickness;
                            rebarExtendInfoV.RebarEndExtend = false;
                        }
                    }
                    else
                    {
                        //下边从孔边开始
                        rebarExtendInfoV.RebarEndExtend = false;
                        rebarExtendInfoV.RebarEndHook = false;
                        rebarExtendInfoV.RebarEndBend = false;
                    }


                    // Left pair: the second bar is shifted a further spacing left, away from the
                    // hole.
                    if (isCreateLeftReinforceRebar)
                    {
                        pathA = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topLeftPt, bottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);

                        var topSecTopLeftPt = new System.Windows.Point(topLeftPt.X - holeReinforceRebarSpacing, topLeftPt.Y);
                        var topSecBottomRightPt = new System.Windows.Point(bottomRightPt.X - holeReinforceRebarSpacing, bottomRightPt.Y);

                        pathB = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topSecTopLeftPt, topSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);
                    }
                    if (isCreateRightReinforceRebar)
                    {


                        // The right pair starts cover plus half a diameter right of the hole's
                        // right edge, with the second bar one spacing further right. Y ends are
                        // the ones fixed above.
                        var bottomTopLeftPt = new System.Windows.Point(endPt.X + _protectThickness + diameter / 2, topLeftPt.Y);
                        var bottomBottomRightPt = new System.Windows.Point(endPt.X + _protectThickness + diameter / 2, bottomRightPt.Y);

                        pathC = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                             bottomTopLeftPt, bottomBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);

                        var bottomSecTopLeftPt = new System.Windows.Point(bottomTopLeftPt.X + holeReinforceRebarSpacing, bottomTopLeftPt.Y);
                        var bottomSecBottomRightPt = new System.Windows.Point(bottomBottomRightPt.X + holeReinforceRebarSpacing, bottomBottomRightPt.Y);

                        pathD = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            bottomSecTopLeftPt, bottomSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);

                    }
                    #endregion
                }
                else if (bottomRightPt.Y - _minPt.Y < _protectThickness)
                {
                    #region 下边从板边开始

                    // Reached only when the start stayed inside the slab: the end at _minPt.Y
                    // moves to the edge, and the start loses its extension, hook and bend.
                    if (rebarExtendInfoV.RebarEndExtend)
                    {
                        bottomRightPt.Y = _minPt.Y - rebarExtendInfoV.RebarEndExtendLen;
                    }
                    else
                    {
                        bottomRightPt.Y = _minPt.Y + _protectThickness;
                        rebarExtendInfoV.RebarEndExtend = false;
                    }

                    rebarExtendInfoV.RebarMidBend = false;

                    if (_maxPt.Y - topLeftPt.Y < _protectThickness)
                    {
                        //上边从板边结束
                        if (rebarExtendInfoV.RebarStartExtend)
                        {
                            topLeftPt.Y = _maxPt.Y + rebarExtendInfoV.RebarStartExtendLen;
                        }
                        else
                        {
                            topLeftPt.Y = _maxPt.Y - _protectThickness;
                            rebarExtendInfoV.RebarStartExtend = false;
                        }
                    }
                    else
                    {
                        //上边从孔边开始
                        rebarExtendInfoV.RebarStartExtend = false;
                        rebarExtendInfoV.RebarStartHook = false;
                        rebarExtendInfoV.RebarStartBend = false;
                    }

                    if (isCreateLeftReinforceRebar)
                    {
                        pathA = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                           topLeftPt, bottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);

                        var topSecTopLeftPt = new System.Windows.Point(topLeftPt.X - holeReinforceRebarSpacing, topLeftPt.Y);
                        var topSecBottomRightPt = new System.Windows.Point(bottomRightPt.X - holeReinforceRebarSpacing, bottomRightPt.Y);

                        pathB = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topSecTopLeftPt, topSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);
                    }
                    if (isCreateRightReinforceRebar)
                    {
                        var bottomTopLeftPt = new System.Windows.Point(endPt.X + _protectThickness + diameter / 2, topLeftPt.Y);
                        var bottomBottomRightPt = new System.Windows.Point(endPt.X + _protectThickness + diameter / 2, bottomRightPt.Y);

                        pathC = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                             bottomTopLeftPt, bottomBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);

                        var bottomSecTopLeftPt = new System.Windows.Point(bottomTopLeftPt.X + holeReinforceRebarSpacing, bottomTopLeftPt.Y);
                        var bottomSecBottomRightPt = new System.Windows.Point(bottomBottomRightPt.X + holeReinforceRebarSpacing, bottomBottomRightPt.Y);

                        pathD = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            bottomSecTopLeftPt, bottomSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV, rebarExtendInfoV);
                    }
                    #endregion
                }
                else
                {
                    // No edge reached in V: both pairs use the anchorage positions and
                    // CreateSingleRebar's default end settings.
                    if (isCreateLeftReinforceRebar)
                    {
                        pathA = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                        topLeftPt, bottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV);

                        var topSecTopLeftPt = new System.Windows.Point(topLeftPt.X - holeReinforceRebarSpacing, topLeftPt.Y);
                        var topSecBottomRightPt = new System.Windows.Point(bottomRightPt.X - holeReinforceRebarSpacing, bottomRightPt.Y);

                        pathB = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            topSecTopLeftPt, topSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV);
                    }
                    if (isCreateRightReinforceRebar)
                    {
                        var bottomTopLeftPt = new System.Windows.Point(endPt.X + _protectThickness + diameter / 2, topLeftPt.Y);
                        var bottomBottomRightPt = new System.Windows.Point(endPt.X + _protectThickness + diameter / 2, bottomRightPt.Y);

                        pathC = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                             bottomTopLeftPt, bottomBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV);

                        var bottomSecTopLeftPt = new System.Windows.Point(bottomTopLeftPt.X + holeReinforceRebarSpacing, bottomTopLeftPt.Y);
                        var bottomSecBottomRightPt = new System.Windows.Point(bottomBottomRightPt.X + holeReinforceRebarSpacing, bottomBottomRightPt.Y);

                        pathD = wpfRebar.CreateSingleRebar(_holeReinforceRebarPathGeoms, rebarGrade,
                            bottomSecTopLeftPt, bottomSecBottomRightPt, diameter, dir, RebarType.HoleReinforceRebarV);
                    }
                }
            }

            #endregion
            #endregion

            #region 增加事件

            // Each of the four paths gets enter, leave and down handlers and is then passed to
            // CanvasAddIn. This happens whether a branch built the path or it is still the empty
            // Path created at the start.
            RebarPathMouseEvent(pathA);
            RebarPathMouseEvent(pathB);
            RebarPathMouseEvent(pathC);
            RebarPathMouseEvent(pathD);

            #endregion

            CanvasAddIn(pathA);
            CanvasAddIn(pathB);
            CanvasAddIn(pathC);
            CanvasAddIn(pathD);
        }

        /// <summary>
        /// Subscribes the shared rebar hover and click handlers. Each call adds another
        /// subscription, so it is called once per newly built path.
        /// </summary>
        private void RebarPathMouseEvent(Path rebarPath)
        {
            rebarPath.MouseEnter += new MouseEventHandler(RebarPath_MouseEnter);
            rebarPath.MouseLeave += new MouseEventHandler(RebarPath_MouseLeave);
            rebarPath.MouseDown += new MouseButtonEventHandler(RebarPath_MouseDown);
        }

        #endregion

        #region 矩形孔洞

        /// <summary>
        /// Does nothing without a selected rectangular hole. Checking sets IsRebarAvoid and runs
        /// RebarAvoidOrBreakHandle. Unchecking clears the flag, runs CancelRebarAvoid and then
        /// deletes the reinforcing bars tied to the hole's HolePath.
        /// </summary>
        private void _rectHoleRebarAvoidChk_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedRectHole != null)
            {
                if (_rectHoleRebarAvoidChk.IsChecked == true)
                {
                    _selectedRectHole.IsRebarAvoid = true;
                    RebarAvoidOrBreakHandle();
                }
                else
                {
                    _selectedRectHole.IsRebarAvoid = false;
                    CancelRebarAvoid();
                    DeleteHoleReinforceRebar(_selectedRectHole.HolePath);
                }
            }
        }

        #endregion

        #region 圆形孔洞

        /// <summary>
        /// Circular-hole counterpart of the rectangular avoid handler, acting on _selectedCirHole
        /// and its HolePath.
        /// </summary>
        private void _cirHoleRebarAvoidChk_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedCirHole != null)
            {
                if (_cirHoleRebarAvoidChk.IsChecked == true)
                {
                    _selectedCirHole.IsRebarAvoid = true;
                    RebarAvoidOrBreakHandle();
                }
                else
                {
                    _selectedCirHole.IsRebarAvoid = false;
                    CancelRebarAvoid();
                    DeleteHoleReinforceRebar(_selectedCirHole.HolePath);
                }
            }
        }

        #endregion

        #region 桁架棚

        /// <summary>
        /// Truss avoidance for the selected rectangular hole: checking sets IsTrussAvoid and runs
        /// TrussBreakHandle. Unchecking clears the flag and calls CancelRebarAvoid without deleting
        /// hole reinforcing bars.
        /// </summary>
        private void _rectHoleTrussAvoidChk_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedRectHole != null)
            {
                if (_rectHoleTrussAvoidChk.IsChecked == true)
                {
                    _selectedRectHole.IsTrussAvoid = true;
                    TrussBreakHandle();
                }
                else
                {
                    _selectedRectHole.IsTrussAvoid = false;
                    CancelRebarAvoid();
                }
            }
        }
        /// <summary>
        /// Same truss avoidance toggle for the selected circular hole.
        /// </summary>
        private void _cirHoleTrussAvoidChk_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedCirHole != null)
            {
                if (_cirHoleTrussAvoidChk.IsChecked == true)
                {
                    _selectedCirHole.IsTrussAvoid = true;
                    TrussBreakHandle();
                }
                else
                {
                    _selectedCirHole.IsTrussAvoid = false;
                    CancelRebarAvoid();
                }
            }
        }

        #endregion

        /// <summary>
        /// Clears current avoidance, then reselects the hole whose Position exactly equals holePt
        /// in the list named by holeType ("Rect" or "Cir", compared case-sensitively). It then
        /// reapplies rebar avoidance and truss breaking. If no hole matches, the previous selection
        /// stays and is the one reapplied.
        /// </summary>
        private void ResetRebarAvoid(Point holePt, string holeType)
        {
            CancelRebarAvoid();

            if (holeType.Equals("Rect"))
            {
                foreach (var rectHole in _rectHoles)
                {
                    if (rectHole.Position.X == holePt.X && rectHole.Position.Y == holePt.Y)
                    {
                        _selectedRectHole = rectHole;
                        break;
                    }
                }
            }
            else if (holeType.Equals("Cir"))
            {
                foreach (var cirHole in _cirHoles)
                {
                    if (cirHole.Position.X == holePt.X && cirHole.Position.Y == holePt.Y)
                    {
                        _selectedCirHole = cirHole;
                        break;
                    }
                }
            }

            // Both handlers run for either hole type, after the selection is settled.
            RebarAvoidOrBreakHandle();
            TrussBreakHandle();
        }
        #region 孔洞长宽边编辑文本框处理

        /// <summary>
        /// Copies the typed length into the selected hole's length dimension text and lets
        /// HoleDimNumChange apply it. With no selected hole the loop finds no match and nothing
        /// changes.
        /// </summary>
        private void _rectHoleLenEditTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            var lenTextBox = sender as TextBox;
            foreach (var rectHole in _rectHoles)
            {
                if (rectHole == _selectedRectHole)
                {
                    rectHole.DimLength.Text = lenTextBox.Text;
                    HoleDimNumChange(rectHole.DimLength);
                    break;
                }
            }
        }
        /// <summary>
        /// Enter does the same commit as losing focus, so the value applies without leaving the
        /// box.
        /// </summary>
        private void _rectHoleLenEditTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var lenTextBox = sender as TextBox;
                foreach (var rectHole in _rectHoles)
                {
                    if (rectHole == _selectedRectHole)
                    {
                        rectHole.DimLength.Text = lenTextBox.Text;
                        HoleDimNumChange(rectHole.DimLength);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Width counterpart of the length commit, writing to DimWidth.
        /// </summary>
        private void _rectHoleWidthEditTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            var lenTextBox = sender as TextBox;
            foreach (var rectHole in _rectHoles)
            {
                if (rectHole == _selectedRectHole)
                {
                    rectHole.DimWidth.Text = lenTextBox.Text;
                    HoleDimNumChange(rectHole.DimWidth);
                    break;
                }
            }
        }

        /// <summary>
        /// Enter-key commit for the width box.
        /// </summary>
        private void _rectHoleWidthEditTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var lenTextBox = sender as TextBox;
                foreach (var rectHole in _rectHoles)
                {
                    if (rectHole == _selectedRectHole)
                    {
                        rectHole.DimWidth.Text = lenTextBox.Text;
                        HoleDimNumChange(rectHole.DimWidth);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Diameter commit for the selected circular hole through DimDiameter.
        /// </summary>
        private void _cirHoleDiaEditTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            var lenTextBox = sender as TextBox;
            foreach (var cirHole in _cirHoles)
            {
                if (cirHole == _selectedCirHole)
                {
                    cirHole.DimDiameter.Text = lenTextBox.Text;
                    HoleDimNumChange(cirHole.DimDiameter);
                    break;
                }
            }
        }

        /// <summary>
        /// Enter-key commit for the diameter box.
        /// </summary>
        private void _cirHoleDiaEditTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var lenTextBox = sender as TextBox;
                foreach (var cirHole in _cirHoles)
                {
                    if (cirHole == _selectedCirHole)
                    {
                        cirHole.DimDiameter.Text = lenTextBox.Text;
                        HoleDimNumChange(cirHole.DimDiameter);
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Clicking the right border moves keyboard focus to _virtualtextBox. Any edit box that
        /// held focus then raises LostFocus and commits its value.
        /// </summary>
        private void _borderRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _virtualtextBox.Focus();
        }
        /// <summary>
        /// Collapsed rather than Hidden, so the hidden length text takes no layout space.
        /// </summary>
        private void _displayAvoidLimitValueChk_Click(object sender, RoutedEventArgs e)
        {
            if (_displayAvoidLimitValueChk.IsChecked == true)
            {
                _rebarAvoidLenTxt.Visibility = Visibility.Visible;
            }
            else
            {
                _rebarAvoidLenTxt.Visibility = Visibility.Collapsed;
            }
        }

        #region 预应力筋伸出端

        /// <summary>
        /// Rebuilds the drawing. RemoveRange(1, Count - 1) keeps only the first canvas child, the
        /// rebar and prestress geometry lists are emptied, and CreateView(false) redraws with the
        /// new extension setting.
        /// </summary>
        private void _prestressStartExtendChk_Click(object sender, RoutedEventArgs e)
        {
            //伸出端勾选改变后 重绘布筋图纸
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        /// <summary>
        /// Same redraw when the end extension checkbox changes.
        /// </summary>
        private void _prestressEndExtendChk_Click(object sender, RoutedEventArgs e)
        {
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        /// <summary>
        /// Redraws when the start extension length box loses focus; the next handler does the same
        /// on Enter.
        /// </summary>
        private void _prestressStartExtendLenTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        private void _prestressStartExtendLenTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                CreateView(false);
            }
        }

        /// <summary>
        /// End extension length counterpart, redrawn on losing focus or, below, on Enter.
        /// </summary>
        private void _prestressEndExtendLenTxt_LostFocus(object sender, RoutedEventArgs e)
        {
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }

        private void _prestressEndExtendLenTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
                _rebarPathGeoms.Clear();
                _prestressRebarPathGeoms.Clear();
                CreateView(false);
            }
        }

        #endregion

        #region 预埋件

        /// <summary>
        /// Picks the embedded part to place by matching the clicked TextBlock's text against
        /// DisplayName in each group's ChildrenItems, skipping null names. The break leaves only
        /// the inner loop, so a later group with the same name overrides the item. With no match,
        /// _isCreateBuiltInFitting and _createBuiltInFittingItem keep their values.
        /// </summary>
        private void BuiltInFittingType_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var type = (sender as TextBlock).Text;
            foreach (var partItem in _BuiltInFittingItems)
            {
                var childList = partItem.ChildrenItems;
                foreach (var item in childList)
                {
                    if (item.DisplayName!=null)
                    {
                        if (item.DisplayName.Equals(type))
                        {
                            _isCreateBuiltInFitting = true;
                            _createBuiltInFittingItem = item;
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region 钢筋

        /// <summary>
        /// Hook and bend options can only be used while extension is checked.
        /// </summary>
        private void _rebarEditExtendChk_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                _rebarEditHookChk.IsEnabled = true;
                _rebarEditBendChk.IsEnabled = true;
            }
            else
            {
                _rebarEditHookChk.IsEnabled = false;
                _rebarEditBendChk.IsEnabled = false;
            }
        }

        /// <summary>
        /// Hook and bend exclude each other and both need extension. Checking hook forces extension
        /// on, locks it and clears bend. Unchecking hook unlocks extension but leaves it checked.
        /// </summary>
        private void _rebarEditHookChk_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                _rebarEditExtendChk.IsChecked = true;
                _rebarEditExtendChk.IsEnabled = false;
                _rebarEditBendChk.IsChecked = false;
            }
            else
            {
                _rebarEditExtendChk.IsEnabled = true;
            }
        }

        /// <summary>
        /// Mirror of the hook handler for bend: checking it forces and locks extension and clears
        /// hook.
        /// </summary>
        private void _rebarEditBendChk_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                _rebarEditExtendChk.IsChecked = true;
                _rebarEditExtendChk.IsEnabled = false;
                _rebarEditHookChk.IsChecked = false;
            }
            else
            {
                _rebarEditExtendChk.IsEnabled = true;
            }
        }

        /// <summary>
        /// Applies end edits to the selected rebars. Either the start or the end radio button must
        /// be chosen; otherwise a prompt asks for the part to edit and nothing changes. New end
        /// data is computed first and passed to the shape update. After that the selection is
        /// cleared and the rebar panel controls are reset.
        /// </summary>
        private void _rebarExtendEditApplyBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_rebarEditStartRbt.IsChecked != true && _rebarEditEndRbt.IsChecked != true)
            {
                System.Windows.MessageBox.Show("请选择编辑部位");
                return;
            }

            var newRebarExtends = ModifySelectedRebarExtendData();
            ModifySelectedRebarExtendShape(newRebarExtends);

            _selectedRebarPathGeoms.Clear();

            ClearRightViewControl(Enum.WpfEnum.ControlType.Rebar);
        }

        #endregion

    }





}
