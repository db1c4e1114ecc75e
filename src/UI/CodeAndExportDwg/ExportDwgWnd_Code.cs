/*
 * Builds and persists the drawing-template state of the DWG export window: it creates the canvas
 * outline paths for viewports, snaps a dragged viewport to nearby viewports, removes a viewport's
 * drawn shapes from the canvas, and moves title-frame fields between text boxes and a table.
 * Snapping and removal work on the shared `_viewports` list and `_canvas`; a snap rebuilds the
 * viewport through `CreatViewport`, removes the old entry by ID and appends the rebuilt one.
 * `ReadInData` gathers viewport, bill-of-materials, truss and frame tables into one table and
 * stores it in `_dWGDatabase` under `_currentSnCode`. `InitializeFrameData` later reads the
 * "frameData" part of that table back into the text boxes, so its keys must match the ones written
 * by `GetFrameData`.
 */
using PCBIM.Config;
using PCBIM.Helper.RvControl;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Bom;
using PCBIM.Model.ExportDWG;
using PCBIM.Model.JsonData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;
using TextBox = System.Windows.Controls.TextBox;


namespace PCBIM.UI.CodeAndExportDwg
{
    public partial class ExportDwgWnd
    {
        /// <summary>
        /// 创建视口轮廓线;
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private Path CreateViewPortPath(List<System.Windows.Point> points)
        {
            // The outline brush comes from parsing the `VIEWPORT_OUTLINE_COLOR` string with
            // `ColorConverter`; the point list is turned into a `Path` before any handlers are
            // attached.
            Path path = points.CreatePathByPoints(new SolidColorBrush((Color)ColorConverter.ConvertFromString(VIEWPORT_OUTLINE_COLOR)), 15, true);
            try
            {
                // These four handlers make the outline respond to left-button press, move, release
                // and right-button press. If subscribing throws, the message is shown in a box and
                // the path is still returned without the remaining handlers.
                path.MouseLeftButtonDown += Path_MouseLeftButtonDown;
                path.MouseMove += Path_MouseMove;
                path.PreviewMouseRightButtonDown += Path_PreviewMouseRightButtonDown;
                path.MouseLeftButtonUp += Path_MouseLeftButtonUp;

            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
            return path;
        }
        /// <summary>
        /// 移除指定模型在视口中的相关DWG线条;
        /// </summary>
        /// <param name="viewport"></param>
        /// <param name="dWGs"></param>
        private void RemoveViewport(ViewportDWG viewport, List<ViewportDWG> dWGs = null)
        {
            // A null list means the window's own `_viewports` list is searched, so callers can
            // omit the second argument for the normal case.
            if (dWGs == null)
            {
                dWGs = _viewports;
            }
            // The loop walks backwards so `RemoveAt` on a match does not shift entries not yet
            // visited. The `break` below means only the first match from the end is removed, even
            // if several entries share the ID.
            for (int i = dWGs.Count - 1; i >= 0; --i)
            {
                // A null viewport never matches, so the call then removes nothing and leaves the
                // list unchanged.
                if (viewport != null && viewport.ID.Equals(dWGs[i].ID))
                {
                    // Every shape belonging to the matched entry is taken off `_canvas` one
                    // collection at a time: outline, name, the two position dimensions, element
                    // outlines, dimensions, rebars, trusses, text, hoist points and embedded
                    // fittings with their labels.
                    _canvas.Children.Remove(dWGs[i].BoundingBox);
                    _canvas.Children.Remove(dWGs[i].ViewPortName);
                    // `PosDimLeft` and `PosDimTop` are dereferenced without a null check, so any
                    // entry in the list is expected to carry both position dimensions.
                    _canvas.Children.Remove(dWGs[i].PosDimLeft.DimNum);
                    _canvas.Children.Remove(dWGs[i].PosDimTop.DimNum);
                    foreach (Line dim in dWGs[i].PosDimLeft.Dimlines)
                    {
                        _canvas.Children.Remove(dim);
                    }
                    foreach (Line dim in dWGs[i].PosDimTop.Dimlines)
                    {
                        _canvas.Children.Remove(dim);
                    }
                    foreach (Path path in dWGs[i].Elements.Outlines)
                    {
                        _canvas.Children.Remove(path);
                    }
                    // Each dimension can own a main number, its lines, and optionally extra point
                    // marks and number boxes; only `DimPoints` and `DimNums` are null-checked, the
                    // other parts are expected to exist.
                    foreach (WpfDim wpfDim in dWGs[i].Elements.Dim)
                    {
                        _canvas.Children.Remove(wpfDim.DimNum);
                        foreach (Line line in wpfDim.Dimlines)
                        {
                            _canvas.Children.Remove(line);
                        }
                        if (wpfDim.DimPoints != null)
                        {
                            foreach (Path path in wpfDim.DimPoints)
                            {
                                _canvas.Children.Remove(path);
                            }
                        }
                        if (wpfDim.DimNums != null)
                        {
                            foreach (TextBox tb in wpfDim.DimNums)
                            {
                                _canvas.Children.Remove(tb);
                            }
                        }
                    }
                    foreach (Path path in dWGs[i].Elements.Rebars)
                    {
                        _canvas.Children.Remove(path);
                    }
                    foreach (Path path in dWGs[i].Elements.Truss)
                    {
                        _canvas.Children.Remove(path);
                    }
                    foreach (RvDWGTextBlock textBlock in dWGs[i].Elements.Text)
                    {
                        _canvas.Children.Remove(textBlock);
                    }
                    foreach (Path path in dWGs[i].Elements.Hoist)
                    {
                        _canvas.Children.Remove(path);
                    }
                    foreach (Path path in dWGs[i].Elements.InFitting)
                    {
                        _canvas.Children.Remove(path);
                    }
                    foreach (System.Windows.Controls.TextBlock TextBlock in dWGs[i].Elements.InFittingText)
                    {
                        _canvas.Children.Remove(TextBlock);
                    }
                    // The entry is removed by index, so it also leaves the list when the passed
                    // object is a different instance with the same ID.
                    dWGs.RemoveAt(i);
                    // Removal stops at the first ID match, so at most one list entry and its
                    // shapes go per call.
                    break;
                }
            }
        }

        /// <summary>
        /// 视口吸附逻辑
        /// </summary>
        private ViewportDWG AdsorbViewport(ViewportDWG viewport)
        {
            // `par` is returned as a fresh `ViewportDWG`; snapping works only through side effects
            // on `_viewports`, the canvas and the passed viewport's `OutLinePoints`.
            ViewportDWG par = new ViewportDWG();
            try
            {
                // The X pass tries neighbours from the end of the list backwards and stops at the
                // first one that causes a snap, so later entries in `_viewports` take priority.
                // The method replaces the matched entry in the list, which is safe only because
                // the loop breaks right after.
                for (int i = _viewports.Count - 1; i >= 0; --i)
                {
                    if (AdsorbViewportX(_viewports[i], viewport))
                    {
                        break;
                    }
                }
                // The Y pass runs with the same `viewport` object, whose `OutLinePoints` may
                // already have been moved by the X pass, so both snaps add up. If the X pass
                // replaced the list entry, the rebuilt entry has the same ID and is skipped as a
                // neighbour, and `RemoveViewport` in the Y pass removes it by that ID.
                for (int i = _viewports.Count - 1; i >= 0; --i)
                {
                    if (AdsorbViewportY(_viewports[i], viewport))
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return par;
        }
        /// <summary>
        /// 视口吸附X方向的逻辑
        /// </summary>
        /// <param name="neighborPort"></param>
        /// <param name="viewport"></param>
        /// <returns></returns>
        private bool AdsorbViewportX(ViewportDWG neighborPort, ViewportDWG viewport)
        {
            // Corner order used throughout: points 0 and 1 share one vertical edge and points 2
            // and 3 the other; points 0 and 3 share one horizontal edge and points 1 and 2 the
            // other. All four X offsets below are measured from the moving viewport to the
            // neighbour.
            bool ret = false;
            ViewportDWG newViewport = new ViewportDWG();
            // Reads the outline of `_currentInfo`, which is passed on to `CreatViewport` when the
            // snapped viewport is rebuilt.
            OutlineData outline = _currentInfo.Outline;
            double width = outline.Width;           //获取制作的构件宽度尺寸;
            double length = outline.Length;         //获取制作的构件长度尺寸;
            // X坐标方向的偏移距离; 理论上应该是分:1 当前的模型的外边缘与别的模型的外边缘一致,则不需要偏移
            // 2 当前的模型的外边缘与别的模型的内边缘一致,则偏移一个结构安全距离
            double leftLeftOffset = neighborPort.OutLinePoints[0].X - viewport.OutLinePoints[0].X;      //偏移左轮廓线的上下端点分别与相邻视口左侧轮廓线上下端点的距离;
            double rightRightOffset = neighborPort.OutLinePoints[3].X - viewport.OutLinePoints[3].X;    //偏移右轮廓线的上下端点分别与相邻视口右侧轮廓线上下端点的距离;
            double leftRightOffset = neighborPort.OutLinePoints[3].X - viewport.OutLinePoints[0].X;     //偏移左轮廓线的上下端点分别与相邻视口右侧轮廓线上下端点的距离;
            double rightLeftOffset = neighborPort.OutLinePoints[0].X - viewport.OutLinePoints[3].X;     //偏移右轮廓线的上下端点分别与相邻视口左侧轮廓线上下端点的距离;
            // A viewport is never snapped to itself; identity is decided by ID, not by object
            // reference.
            if (!viewport.ID.Equals(neighborPort.ID))       //判断视口的正在移动的轮廓矩形的ID和相邻轮廓矩形的ID是否相等(相邻的矩形与当前移动矩形一定要是不同的矩形);
            {
                // The four cases are tried in a fixed order: edge 0–1 to the neighbour's edge 0–1,
                // edge 2–3 to edge 2–3, edge 0–1 to the neighbour's edge 2–3, then edge 2–3 to the
                // neighbour's edge 0–1. Only the first case within 200 units is applied. Example:
                // neighbour[0].X = 1000 and viewport[0].X = 1150 give leftLeftOffset = -150, so
                // points 0 and 1 move to X = 1000 and points 2 and 3 also move by -150, which
                // keeps the width.
                if (Math.Abs(leftLeftOffset) <= 200)        //判断左轮廓线的上下端点分别与相邻视口左侧轮廓线上下端点的距离是否小于200mm(限定吸附范围);
                {
                    viewport.OutLinePoints[0] = new System.Windows.Point(neighborPort.OutLinePoints[0].X, viewport.OutLinePoints[0].Y);       //把移动的视口的左轮廓线的上端点X坐标设置成与相邻视口左轮廓线的上端点设置成一样;
                    viewport.OutLinePoints[1] = new System.Windows.Point(neighborPort.OutLinePoints[1].X, viewport.OutLinePoints[1].Y);       //把移动的视口的左轮廓线的下端点设置成与相邻视口左轮廓线的下端点设置成一样;
                    // The opposite edge moves by the same offset rather than to a neighbour
                    // coordinate, so the snapped viewport keeps its original width.
                    viewport.OutLinePoints[2] = new System.Windows.Point(viewport.OutLinePoints[2].X + leftLeftOffset, viewport.OutLinePoints[2].Y);      //把移动的视口的右轮廓线的下端点设置成与自身做轮廓的上端点偏移了相邻左轮廓线和自身左轮廓线下端点的距离leftLeftOffset;
                    viewport.OutLinePoints[3] = new System.Windows.Point(viewport.OutLinePoints[3].X + leftLeftOffset, viewport.OutLinePoints[3].Y);      //把移动的视口的右轮廓线的上端点设置成与自身做轮廓的下端点偏移了相邻左轮廓线和自身左轮廓线下端点的距离leftLeftOffset;
                    // The center is the midpoint of the snapped corners, using points 0 and 3 for
                    // X and points 0 and 1 for Y; `CreatViewport` places the rebuilt viewport
                    // around it.
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    // The rebuilt viewport keeps the old name text, the view-type tag from the old
                    // outline's `Tag` and the same ID, so later ID lookups and exported data still
                    // match. The true argument is passed for every snap case.
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    //w这步操作是在重新标注尺寸和创建钢筋、桁架、吊点等DWG图层中构件;
                    RemoveViewport(viewport, null);
                    // Removing first and then adding puts the rebuilt viewport at the end of
                    // `_viewports`, which gives it priority in later backward snap searches.
                    _viewports.Add(newViewport);        //将视口返回给调用方法中原来记录视口数据的集合中(除了自身与自己吸附);
                    ret = true;
                }
                else if (Math.Abs(rightRightOffset) <= 200)
                {
                    // Mirror of the first case: points 2 and 3 take the neighbour's point 3 X, and
                    // points 0 and 1 move by rightRightOffset, so the width stays the same.
                    viewport.OutLinePoints[3] = new System.Windows.Point(neighborPort.OutLinePoints[3].X, viewport.OutLinePoints[3].Y);      //把自身右轮廓线的上端点偏移到左端和相邻的右轮廓线吸附;
                    viewport.OutLinePoints[2] = new System.Windows.Point(neighborPort.OutLinePoints[3].X, viewport.OutLinePoints[2].Y);      //把自身右轮廓线的下端点偏移到左端和相邻的右轮廓线吸附;
                    // The offset is added to the unmoved edge so both edges shift by the same
                    // distance.
                    viewport.OutLinePoints[1] = new System.Windows.Point(viewport.OutLinePoints[1].X + rightRightOffset, viewport.OutLinePoints[1].Y);       //把自身左轮廓线的上端点设置成X坐标偏移rightRightOffset;
                    viewport.OutLinePoints[0] = new System.Windows.Point(viewport.OutLinePoints[0].X + rightRightOffset, viewport.OutLinePoints[0].Y);       //把自身左轮廓线的下端点设置成X坐标偏移rightRightOffset;
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
                else if (Math.Abs(leftRightOffset) <= 200)
                {
                    // Places this viewport directly beside the neighbour: its 0–1 edge moves onto
                    // the neighbour's 2–3 edge. Example: neighbour[3].X = 3000 and viewport[0].X =
                    // 3100 give leftRightOffset = -100, so the viewport moves 100 units toward the
                    // neighbour and ends flush against it.
                    viewport.OutLinePoints[0] = new System.Windows.Point(neighborPort.OutLinePoints[3].X, viewport.OutLinePoints[0].Y);      //把自身左轮廓线的上端点偏移到与相邻的最右边的轮廓线的上端点X吸附在一个水平线上;
                    viewport.OutLinePoints[1] = new System.Windows.Point(neighborPort.OutLinePoints[3].X, viewport.OutLinePoints[1].Y);      //把自身左轮廓线的下端点偏移到与相邻的最右边的轮廓线的下端点X吸附在一个水平线上;
                    // Points 2 and 3 shift by the same leftRightOffset so the viewport keeps its
                    // width.
                    viewport.OutLinePoints[2] = new System.Windows.Point(viewport.OutLinePoints[2].X + leftRightOffset, viewport.OutLinePoints[2].Y);      //把自身右轮廓线向右移动和相邻的最右边的轮廓线的X坐标偏移距离;
                    viewport.OutLinePoints[3] = new System.Windows.Point(viewport.OutLinePoints[3].X + leftRightOffset, viewport.OutLinePoints[3].Y);      //把自身左轮廓线向右移动和相邻的最右边的轮廓线的X坐标偏移距离;
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
                else if (Math.Abs(rightLeftOffset) <= 200)
                {
                    // The last X case puts this viewport's 2–3 edge on the neighbour's 0–1 edge,
                    // placing it flush on the other side; points 0 and 1 then shift by
                    // rightLeftOffset.
                    viewport.OutLinePoints[3] = new System.Windows.Point(neighborPort.OutLinePoints[0].X, viewport.OutLinePoints[3].Y);      //把右轮廓线的上端点偏移到的X坐标设置成与相邻最左边轮廓线的上端点的X坐标画在一条水平线上;
                    viewport.OutLinePoints[2] = new System.Windows.Point(neighborPort.OutLinePoints[0].X, viewport.OutLinePoints[2].Y);      //把右轮廓线的下端点偏移到的X坐标设置成与相邻最右边轮廓线的下端点的X坐标画在一条水平线上;
                    viewport.OutLinePoints[1] = new System.Windows.Point(viewport.OutLinePoints[1].X + rightLeftOffset, viewport.OutLinePoints[1].Y);        //把自身左轮廓线的下端点进行偏移X坐标;
                    viewport.OutLinePoints[0] = new System.Windows.Point(viewport.OutLinePoints[0].X + rightLeftOffset, viewport.OutLinePoints[0].Y);        //把自身左轮廓线的上端点进行偏移X坐标;
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// 视口吸附Y方向的逻辑
        /// </summary>
        /// <param name="neighborPort"></param>
        /// <param name="viewport"></param>
        /// <returns></returns>
        private bool AdsorbViewportY(ViewportDWG neighborPort, ViewportDWG viewport)
        {
            // Same structure as the X method, applied to Y: points 0 and 3 form one horizontal
            // edge and points 1 and 2 the other. The four offsets go from this viewport's edge to
            // the neighbour's edge.
            bool ret = false;
            ViewportDWG newViewport = new ViewportDWG();
            OutlineData outline = _currentInfo.Outline;
            double width = outline.Width;       //获取制作的构件宽度尺寸;
            double length = outline.Length;     //获取制作的构件长度尺寸;
            // The offsets come from single corners (0 or 1) of each viewport, so a non-rectangular
            // outline would be aligned by those corners only.
            double topTopOffset = neighborPort.OutLinePoints[0].Y - viewport.OutLinePoints[0].Y;        //偏移上轮廓线的左右端点分别与相邻视口上侧轮廓线左右端点的距离;
            double bottomBottomOffset = neighborPort.OutLinePoints[1].Y - viewport.OutLinePoints[1].Y;  //偏移下轮廓线的左右端点分别与相邻视口下侧轮廓线左右端点的距离;
            double topBottomOffset = neighborPort.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y;     //偏移上轮廓线的左右端点分别与相邻视口下侧轮廓线左右端点的距离;
            double bottomTopOffset = neighborPort.OutLinePoints[0].Y - viewport.OutLinePoints[1].Y;     //偏移下轮廓线的左右端点分别与相邻视口上侧轮廓线左右端点的距离;
            if (!viewport.ID.Equals(neighborPort.ID))       //判断视口移动的矩形和相邻矩形的Guid是否相等(正在移动的矩形和相邻的矩形一定是不同的矩形);
            {
                // The cases are tried in order: 0–3 edge to the neighbour's 0–3 edge, 1–2 to 1–2,
                // 0–3 to the neighbour's 1–2, then 1–2 to the neighbour's 0–3. Example:
                // neighbour[0].Y = 500 and viewport[0].Y = 620 give topTopOffset = -120, so points
                // 0 and 3 take the neighbour's Y values and points 1 and 2 also move by -120,
                // which keeps the height.
                if (Math.Abs(topTopOffset) <= 200)          //判断上轮廓线的左右端点分别与相邻视口上侧轮廓线左右端点的距离是否小于200mm(限定吸附范围);
                {
                    viewport.OutLinePoints[0] = new System.Windows.Point(viewport.OutLinePoints[0].X, neighborPort.OutLinePoints[0].Y);      //把移动的视口的最左边的轮廓线的上端点偏移到最上边轮廓线的上端点吸附在一起(Y坐标吸附);
                    viewport.OutLinePoints[3] = new System.Windows.Point(viewport.OutLinePoints[3].X, neighborPort.OutLinePoints[3].Y);      //把移动的视口的最右边的轮廓线的上端点偏移到最下边轮廓线的下端点吸附在一起(Y坐标吸附);
                    // Moving the other edge by the same offset keeps the height of the viewport.
                    viewport.OutLinePoints[1] = new System.Windows.Point(viewport.OutLinePoints[1].X, viewport.OutLinePoints[1].Y + topTopOffset); //把移动的视口的左轮廓线的下端点偏移自己Y坐标偏移topTopOffset(就是相邻的最上边的轮廓线的Y坐标和自身轮廓上端点Y坐标的偏移值);
                    viewport.OutLinePoints[2] = new System.Windows.Point(viewport.OutLinePoints[2].X, viewport.OutLinePoints[2].Y + topTopOffset); //把移动的视口的右轮廓线的下端点偏移自己Y坐标偏移topTopOffset(就是相邻的最上边的轮廓线的Y坐标和自身轮廓上端点Y坐标的偏移值);
                    // The center is recomputed from the moved corners before rebuilding, as in the
                    // X method.
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
                else if (Math.Abs(bottomBottomOffset) <= 200)
                {
                    // Aligns the 1–2 edge with the neighbour's 1–2 edge, taking each corner's Y
                    // from the matching neighbour corner.
                    viewport.OutLinePoints[1] = new System.Windows.Point(viewport.OutLinePoints[1].X, neighborPort.OutLinePoints[1].Y);
                    viewport.OutLinePoints[2] = new System.Windows.Point(viewport.OutLinePoints[2].X, neighborPort.OutLinePoints[2].Y);
                    // The 0–3 edge follows by bottomBottomOffset so the height does not change.
                    viewport.OutLinePoints[0] = new System.Windows.Point(viewport.OutLinePoints[0].X, viewport.OutLinePoints[0].Y + bottomBottomOffset);
                    viewport.OutLinePoints[3] = new System.Windows.Point(viewport.OutLinePoints[3].X, viewport.OutLinePoints[3].Y + bottomBottomOffset);
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
                else if (Math.Abs(topBottomOffset) <= 200)
                {
                    // Stacks this viewport against the neighbour: its 0–3 edge takes the Y of the
                    // neighbour's 1–2 edge, and the 1–2 edge moves by the same topBottomOffset.
                    viewport.OutLinePoints[0] = new System.Windows.Point(viewport.OutLinePoints[0].X, neighborPort.OutLinePoints[1].Y);
                    viewport.OutLinePoints[3] = new System.Windows.Point(viewport.OutLinePoints[3].X, neighborPort.OutLinePoints[2].Y);
                    viewport.OutLinePoints[1] = new System.Windows.Point(viewport.OutLinePoints[1].X, viewport.OutLinePoints[1].Y + topBottomOffset);
                    viewport.OutLinePoints[2] = new System.Windows.Point(viewport.OutLinePoints[2].X, viewport.OutLinePoints[2].Y + topBottomOffset);
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
                else if (Math.Abs(bottomTopOffset) <= 200)
                {
                    // In the last case the 0–3 edge is shifted first by bottomTopOffset, then the
                    // 1–2 edge is set onto the neighbour's 0–3 edge. Both steps move the same
                    // distance, so the height is kept.
                    viewport.OutLinePoints[0] = new System.Windows.Point(viewport.OutLinePoints[0].X, viewport.OutLinePoints[0].Y + bottomTopOffset);
                    viewport.OutLinePoints[3] = new System.Windows.Point(viewport.OutLinePoints[3].X, viewport.OutLinePoints[3].Y + bottomTopOffset);
                    // Example: neighbour[0].Y = 2000 and viewport[1].Y = 1850 give bottomTopOffset
                    // = 150; points 1 and 2 go to Y = 2000 and points 0 and 3 also move down by
                    // 150.
                    viewport.OutLinePoints[1] = new System.Windows.Point(viewport.OutLinePoints[1].X, neighborPort.OutLinePoints[0].Y);
                    viewport.OutLinePoints[2] = new System.Windows.Point(viewport.OutLinePoints[2].X, neighborPort.OutLinePoints[3].Y);
                    System.Windows.Point centerPoint = new System.Windows.Point(viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2, viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2);
                    newViewport = CreatViewport(viewport.OutLinePoints, centerPoint, outline, viewport.ViewPortName.Text, true, viewport.BoundingBox.Tag.ToString(), viewport.ID);
                    RemoveViewport(viewport, null);
                    _viewports.Add(newViewport);
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// 获取外框数据;
        /// </summary>
        /// <returns></returns>
        private Hashtable GetFrameData()
        {
            // Keys written here are read back by `InitializeFrameData`; a key renamed on one side
            // only makes the read side fail on `ToString` of a missing entry.
            Hashtable ret = new Hashtable();

            // Most values are copied from the frame text boxes as they are, with no validation;
            // empty boxes are stored as empty strings.
            ret.Add("edition1", _edition1Textbox.Text);
            ret.Add("date1", _date1Textbox.Text);
            ret.Add("desc", _descTextbox.Text);
            ret.Add("constructor", _constructorTextbox.Text);
            ret.Add("site", _siteTextbox.Text);
            ret.Add("PN", _PNTextbox.Text);
            ret.Add("subkey", _subkeyTextbox.Text);
            // The drawing name is rebuilt from the current floor and code, not read from
            // `_dwgNameTextbox`, so edits to that box are not what gets stored.
            ret.Add("dwgName", _currentFloor + "-" + _currentCode);
            // Project code and building number come from the window's project fields rather than
            // from `_PCodeTextbox` and `_BNTextbox`.
            ret.Add("PCode", _projectCode.Text);
            ret.Add("BN", _buildingNo.Text);
            ret.Add("component", _componentTextbox.Text);
            ret.Add("assem", "A");
            ret.Add("edition", _editionTextbox.Text);
            ret.Add("date", _dateTextbox.Text);
            // The assembly value "A" and the drawing type are fixed constants, matching what
            // `InitializeFrameData` writes into the boxes.
            ret.Add("dwgType", "工艺");             //统一先默认工艺;
            ret.Add("dwgCode", _dwgCodeTextbox.Text);

            return ret;
        }
        /// <summary>
        /// 初始化项目相关数据;
        /// </summary>
        private void InitializeFrameData()
        {
            // Fields are restored only when the database has an entry for `_currentSnCode` and
            // that entry holds "frameData". The `Hashtable` indexer gives null for a missing key,
            // so each key read below must have been written by `GetFrameData`, or `ToString`
            // throws.
            if (_dWGDatabase.ContainsKey(_currentSnCode) && _dWGDatabase[_currentSnCode].Contains("frameData"))
            {
                // Each line casts the stored "frameData" value back to `Hashtable`, so whatever
                // `ReadInData` stored under that key has to be a `Hashtable`.
                _edition1Textbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["edition1"].ToString();
                _date1Textbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["date1"].ToString();
                _descTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["desc"].ToString();
                _constructorTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["constructor"].ToString();
                _siteTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["site"].ToString();
                _PNTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["PN"].ToString();
                _subkeyTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["subkey"].ToString();
                _dwgNameTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["dwgName"].ToString();
                if (string.IsNullOrEmpty(_dwgCodeTextbox.Text))
                {
                    _dwgNameTextbox.Text = _currentFloor + "-" + _currentCode;
                }
                // Project code and building number are always refreshed from the live project
                // fields, even when stored frame data exists.
                _PCodeTextbox.Text = _projectCode.Text;
                _BNTextbox.Text = _buildingNo.Text;
                _componentTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["component"].ToString();
                _assemTextbox.Text = "A";
                _editionTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["edition"].ToString();
                _dateTextbox.Text = ((Hashtable)_dWGDatabase[_currentSnCode]["frameData"])["date"].ToString();
                _dwgTypeTextbox.Text = "工艺";
            }
            else
            {
                // With no stored frame data, only the derived and fixed fields are filled; the
                // other boxes keep whatever text they already hold.
                _dwgNameTextbox.Text = _currentFloor + "-" + _currentCode;
                _PCodeTextbox.Text = _projectCode.Text;
                _BNTextbox.Text = _buildingNo.Text;
                _assemTextbox.Text = "A";
                _dwgTypeTextbox.Text = "工艺";
            }
            if (_dWGDatabase.Count <= 0)
            {
                _dwgNameTextbox.Text = _currentFloor + "-" + _currentCode;
                _PCodeTextbox.Text = _projectCode.Text;
                _BNTextbox.Text = _buildingNo.Text;
                _assemTextbox.Text = "A";
                _dwgTypeTextbox.Text = "工艺";
            }
        }
        /// <summary>
        /// 清除外框的数据;
        /// </summary>
        private void ClearTextbox()
        {
            // Resets every frame text box to an empty string, including the derived ones that
            // `InitializeFrameData` fills again.
            _edition1Textbox.Text = "";
            _date1Textbox.Text = "";
            _descTextbox.Text = "";
            _constructorTextbox.Text = "";
            _siteTextbox.Text = "";
            _PNTextbox.Text = "";
            _subkeyTextbox.Text = "";
            _dwgNameTextbox.Text = "";
            _PCodeTextbox.Text = "";
            _BNTextbox.Text = "";
            _componentTextbox.Text = "";
            _assemTextbox.Text = "";
            _editionTextbox.Text = "";
            _dateTextbox.Text = "";
            _dwgTypeTextbox.Text = "";
            _dwgCodeTextbox.Text = "";
        }
        /// <summary>
        /// 获取视口数据
        /// </summary>
        /// <param name="ports"></param>
        private List<Hashtable> GetViewportData(List<ViewportDWG> ports)
        {
            // Corner 1 of `outlineBorder` is the reference point passed to `GetPathPoints`, so
            // rebar path coordinates are stored relative to it rather than as raw canvas
            // positions.
            System.Windows.Point outlineLeftTop = outlineBorder[1];
            //获取整个大框线左上角的Point对象;
            List<Hashtable> viewportParam = new List<Hashtable>();
            //记录钢筋数据;
            foreach (var item in ports)
            {
                //需要对原先记录每个视口的相关数据进行遍历处理;(记录每个视口的数据);
                if (!item.BoundingBox.Tag.ToString().Equals("listView"))
                {
                    //获取钢筋相关数据;
                    List<Hashtable> rebars = new List<Hashtable>();
                    // Each rebar path must carry a non-null `Tag`; its string becomes the rebar
                    // "type" in the exported table.
                    foreach (Path path in item.Elements.Rebars)
                    {
                        Hashtable rebar = new Hashtable();
                        rebar.Add("type", path.Tag.ToString());
                        // Viewports tagged "listView" never reach this point; the bill of
                        // materials is exported separately by `GetListview`.
                        List<Hashtable> points = path.GetPathPoints(outlineLeftTop);
                        rebar.Add("path", points);
                        rebars.Add(rebar);
                    }
                    //获取视口数据;
                    Hashtable viewport = new Hashtable();
                    // Position is the center of the outline (points 0 and 3 for X, points 0 and 1
                    // for Y), the same formula the snap methods use. Example: corners at X 100 and
                    // 900 and Y 50 and 450 give (500, 250).
                    double centerX = item.OutLinePoints[0].X + (item.OutLinePoints[3].X - item.OutLinePoints[0].X) / 2;
                    double centerY = item.OutLinePoints[0].Y + (item.OutLinePoints[1].Y - item.OutLinePoints[0].Y) / 2;
                    viewport.Add("position", new System.Windows.Point(centerX, centerY));
                    viewport.Add("name", item.ViewPortName.Text);
                    // The raw `Tag` object is stored here, while the filter above compares its
                    // string form.
                    viewport.Add("viewType", item.BoundingBox.Tag);
                    viewport.Add("rebars", rebars);
                    viewport.Add("arrow", item.Elements.ArrowAngle);
                    viewport.Add("id", item.ID);  //增加视口的ID;
                    // The "dim" key is added only when the list has entries, so readers must treat
                    // a missing "dim" as having no dimensions.
                    List<Hashtable> viewportDim = GetDimData(item.Elements);
                    if (viewportDim.Count != 0)
                    {
                        viewport.Add("dim", viewportDim);
                    }
                    viewportParam.Add(viewport);
                }
            }
            return viewportParam;
        }
        /// <summary>
        /// 获取每个视口相关标注尺寸数据;
        /// </summary>
        /// <param name="elements"></param>
        private List<Hashtable> GetDimData(ViewElements elements)
        {
            // One table is added per dimension, in the order of `elements.Dim`; the keys depend on
            // `DimType`.
            List<Hashtable> ret = new List<Hashtable>();
            foreach (WpfDim item in elements.Dim)
            {
                Hashtable data = new Hashtable();
                // Aligned dimensions store their points, offset, tag, direction and the text of
                // every number box. `DimNums` is enumerated without a null check, so aligned
                // dimensions are expected to have it.
                if (item.DimType == DimType.AlignDim)
                {
                    data.Add("pts", item.Points);
                    data.Add("type", item.DimType.ToString());
                    data.Add("offset", item.Offset);
                    data.Add("tag", item.DimTagStr);
                    List<string> textData = new List<string>();
                    foreach (TextBox tb in item.DimNums)
                    {
                        textData.Add(tb.Text);
                    }
                    data.Add("text", textData);
                    data.Add("dir", item.DimDirection.ToString());
                }
                else if (item.DimType == DimType.LeadLineDim)
                {
                    // Lead-line dimensions store one text, from `DimNum`, plus the lead position.
                    data.Add("pts", item.Points);
                    data.Add("pos", item.LeadPosition);
                    data.Add("type", item.DimType.ToString());
                    data.Add("text", item.DimNum.Text);
                    data.Add("tag", item.DimTagStr);
                }
                else if (item.DimType == DimType.LeadsDim)
                {
                    // Multi-lead dimensions store no points or tag, only position, text and
                    // direction.
                    data.Add("type", item.DimType.ToString());
                    data.Add("pos", item.LeadPosition);
                    data.Add("text", item.DimNum.Text);
                    data.Add("dir", item.DimDirection.ToString());
                }
                // A dimension of any other type still adds an empty table, which also makes the
                // caller's `Count != 0` test true.
                ret.Add(data);
            }
            return ret;
        }
        /// <summary>
        /// 获取钢筋材料清单数据;
        /// </summary>
        /// <param name="viewport"></param>
        private System.Collections.Hashtable GetListview(ViewportDWG viewport)
        {
            // The result holds the bill-of-materials cells, the viewport center and the viewport
            // ID.
            System.Collections.Hashtable listView = new System.Collections.Hashtable();
            List<System.Collections.Hashtable> cells = new List<System.Collections.Hashtable>();
            List<System.Collections.Hashtable> contents = new List<System.Collections.Hashtable>();

            //用于记录当前材料清单中对应钢筋图形的图片;
            foreach (RebarMaterial item in _rebarMaterialData.Keys)
            {
                // One shape entry is made per material key, in the enumeration order of
                // `_rebarMaterialData.Keys`; it records the runtime type name of the shape object
                // and the shape itself.
                System.Collections.Hashtable drawing = new System.Collections.Hashtable();
                drawing.Add("shapeType", item.RebarShape.GetType().Name);
                drawing.Add("shape", item.RebarShape);
                contents.Add(drawing);
            }

            // `i` points to the next unused shape entry and only advances when an empty text cell
            // takes one.
            int i = 0;
            foreach (RvDWGTextBlock dimTb in viewport.Elements.Text)
            {
                System.Collections.Hashtable cell = new System.Collections.Hashtable();
                double width = dimTb.Width;     //双目表中文字输入框的宽度原先默认为28px;
                double height = dimTb.Height;   //双目表中文字输入框的高度
                double marginLeft = dimTb.Margin.Left;  //双目表中文字输入框文本左边界
                double marginTop = dimTb.Margin.Top;    //双目表中文字输入框文本上边界
                cell.Add("width", width);
                cell.Add("height", height);
                cell.Add("position", new System.Windows.Point(marginLeft, marginTop));
                // Empty cells are filled with shapes in order until the shapes run out; any empty
                // cell after that is stored as text. Example: with 2 materials and cells "A", "",
                // "", "", the second and third cells get shapes 0 and 1 and the fourth gets text
                // "".
                if (dimTb.Text == "" && i < contents.Count())
                {
                    cell.Add("content", contents[i]);
                    i++;
                }
                else
                {
                    cell.Add("text", dimTb.Text);
                }
                cells.Add(cell);
            }
            listView.Add("cells", cells);
            // Center of the materials viewport from its outline corners, stored so the table can
            // be placed at the same spot.
            double centerX = viewport.OutLinePoints[0].X + (viewport.OutLinePoints[3].X - viewport.OutLinePoints[0].X) / 2;           //获取材料清单显示面积中心的X坐标;
            // Y uses corners 0 and 1, like the other center calculations in this file.
            double centerY = viewport.OutLinePoints[0].Y + (viewport.OutLinePoints[1].Y - viewport.OutLinePoints[0].Y) / 2;           //获取材料清单显示面积中心的Y坐标;
            listView.Add("position", new System.Windows.Point(centerX, centerY));
            listView.Add("id", viewport.ID);  //增加视口的ID;
            return listView;
        }
        /// <summary>
        /// 获取桁架的数据;
        /// </summary>
        /// <returns></returns>
        private Hashtable GetTrussData(string id)
        {
            System.Collections.Hashtable ret = new System.Collections.Hashtable();
            // Slab data is looked up by the viewport ID passed in from `ReadInData`.
            FloorSlabInfoData viewData = _floorSlabInfos[id];
            List<System.Collections.Hashtable> trussData = new List<System.Collections.Hashtable>();
            List<TrussGeom> trussGeoms = viewData.TrussGeoms;
            // With no truss geometry the table is returned empty, without "trussDir",
            // "placePoints" or "Z"; readers must check for those keys.
            if (viewData.TrussGeoms.Count == 0)
            {
                return ret;
            }
            TrussData truss = viewData.Truss;
            ret.Add("trussDir", truss.TrussDir);
            // The truss grade is wrapped in a `TrussGradeConfig` and stored as an object rather
            // than as the raw grade.
            TrussGradeConfig trussGradeConfig = new TrussGradeConfig(truss.TrussGrade);
            ret.Add("trussGradeConfig", trussGradeConfig);
            foreach (TrussGeom item in trussGeoms)
            {
                System.Collections.Hashtable point = new System.Collections.Hashtable();
                point.Add("len", item.Length);
                point.Add("X", item.StartPt.X);
                point.Add("Y", item.StartPt.Y);
                trussData.Add(point);
            }

            //计算桁架的Z坐标;
            double z = 0;
            // Z stacks the protective thickness with the diameters of the rebar layers under the
            // truss. Example: thickness 15, U diameter 8, V diameter 10. With U at the bottom, a
            // "U" truss gets 15+8+10 = 33 and a "V" truss 15+8 = 23; otherwise "U" gets 15+10 = 25
            // and "V" gets 33.
            if (viewData.Rebar.RebarU.IsRebarUBottom)
            {
                if (viewData.Truss.TrussDir == "U")
                {
                    // With U rebar at the bottom and the truss along U, both rebar layers lie
                    // below it, so both diameters are added.
                    z = viewData.Outline.ProtectThickness + viewData.Rebar.RebarU.RebarDiameter + viewData.Rebar.RebarV.RebarDiameter;
                }
                else if (viewData.Truss.TrussDir == "V")
                {
                    z = viewData.Outline.ProtectThickness + viewData.Rebar.RebarU.RebarDiameter;
                }
            }
            else
            {
                if (viewData.Truss.TrussDir == "U")
                {
                    // When U rebar is not at the bottom, a truss along U sits on the V layer only.
                    z = viewData.Outline.ProtectThickness + viewData.Rebar.RebarV.RebarDiameter;
                }
                else if (viewData.Truss.TrussDir == "V")
                {
                    z = viewData.Outline.ProtectThickness + viewData.Rebar.RebarU.RebarDiameter + viewData.Rebar.RebarV.RebarDiameter;
                }
            }
            // Each place point holds the truss length and its start point X and Y, in the order of
            // `TrussGeoms`.
            ret.Add("placePoints", trussData);
            ret.Add("Z", z);
            return ret;
        }

        /// <summary>
        /// 将出图模板中绘制的产品图纸等数据进行读入并记录;
        /// </summary>
        /// <param name="ports">视口数据</param>
        /// <param name="id"></param>
        private void ReadInData(List<ViewportDWG> ports, string id)
        {
            //记录当前生产线下钢筋出图模板中所有的钢筋DWG数据;
            System.Collections.Hashtable generator = new System.Collections.Hashtable();
            // Viewport data is collected before the old database entry is removed.
            List<System.Collections.Hashtable> viewportParam = GetViewportData(ports);
            generator.Add("viewportData", viewportParam);
            // Removing the entry first means the `Add` at the end stores fresh data for
            // `_currentSnCode` instead of meeting an existing key.
            _dWGDatabase.Remove(_currentSnCode);
            foreach (ViewportDWG item in ports)
            {
                // Only the first viewport tagged "listView" is exported as the bill of materials;
                // others with that tag are ignored here and are skipped by `GetViewportData`.
                if (item.BoundingBox.Tag.ToString().Equals("listView"))
                {
                    System.Collections.Hashtable listView = GetListview(item);
                    generator.Add("listView", listView);
                    break;
                }
            }
            // The truss table is looked up with the same `id` that is stored with the data, so
            // `id` must be a key of `_floorSlabInfos`.
            generator.Add("trussData", GetTrussData(id));
            generator.Add("id", id);
            generator.Add("frameData", GetFrameData());
            // The stored table holds "viewportData", "trussData", "id" and "frameData", plus
            // "listView" when a list viewport exists; `InitializeFrameData` reads "frameData" from
            // it.
            _dWGDatabase.Add(_currentSnCode, generator);
        }
    }
}
