/*
 * Event handlers for the DWG export window, mostly ones that rebuild drawing content on a canvas.
 * Dragging a viewport with the left button deletes it and recreates it of the same kind, under the
 * same ID, at the pointer position; the full viewport list then goes back through ReadInData.
 * Preview clears the canvas overlays and redraws either every plan view or the drawing list for
 * the selected floor. Changing the scale resets the cached DWG data and rebuilds the frame. A
 * middle-button double-click recentres the canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using PCBIM.Model;
using PCBIM.Model.JsonData;

using PCBIM.Helper.RvControl;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Wpf;
using System.Drawing;
using altelor.pcbim;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Grid = System.Windows.Controls.Grid;
using Image = System.Windows.Controls.Image;
using Line = Autodesk.Revit.DB.Line;
using MenuItem = System.Windows.Controls.MenuItem;
using Mouse = System.Windows.Input.Mouse;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using ProgressBar = System.Windows.Controls.ProgressBar;
using Panel = System.Windows.Controls.Panel;
using Point = System.Windows.Point;
using ResourceDictionary = System.Windows.ResourceDictionary;
using TreeView = System.Windows.Controls.TreeView;
using TextBox = System.Windows.Controls.TextBox;
using DateTime = System.DateTime;
using DrawingPoint = System.Drawing.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using StackPanel = System.Windows.Controls.StackPanel;
using SystemFonts = System.Windows.SystemFonts;
using TextBlock = System.Windows.Controls.TextBlock;
using Window = System.Windows.Window;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ExportDwgWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDwgWnd : frmBase, IWnd
    {

        void Path_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only while the drag toggle is explicitly unchecked, only the left button is
            // held and a viewport has been picked. A null IsChecked does not count as false, so in
            // that state nothing moves.
            if (_viewportDrag.IsChecked==false && e.LeftButton == MouseButtonState.Pressed && e.MiddleButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed && isMovingPort!=null)
            {
                // Clears the leader-dimension drag flag so only the viewport responds to this
                // move.
                _isLeadDimDrag = false;

                var floor = _currentInfo;
                var Width = floor.Outline.Width;
                var Length = floor.Outline.Length;
                var PrefabricateThickness = floor.Outline.PrefabricateThickness;

                var outline = floor.Outline;

                var parentCropBoxId = "";
                var oldLinePoints = isMovingPort.OutLinePoints;
                var viewType = isMovingPort.ViewPortName.Text.ToString();
                for (int i = _viewports.Count - 1; i >= 0; i--)
                {
                    if (isMovingPort.BoundingBox == _viewports[i].BoundingBox)
                    {
                        parentCropBoxId = _viewports[i].ID;
                        break;
                    }
                }
                // The pointer is read in canvas coordinates and shifted by _vector. For example, a
                // pointer at (100, 40) with _vector (20, -10) places the viewport at (120, 30).
                var firstPoint = e.GetPosition(_canvas);
                firstPoint = new Point(firstPoint.X + _vector.X, firstPoint.Y + _vector.Y);
                // The bounding box Tag picks which builder recreates the viewport. Every branch
                // removes the old one first, so the list never holds two copies. It passes the old
                // ID and false to the builder, so the new viewport keeps its identity. An unknown
                // tag leaves the viewport where it is.
                switch (isMovingPort.BoundingBox.Tag as string)
                {
                    case "planView":
                        RemoveViewport(isMovingPort);

                        isMovingPort = CreatePlanView(firstPoint, outline, "模板图", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    case "rebarView":
                        RemoveViewport(isMovingPort);

                        isMovingPort = CreateRebarView(firstPoint, outline, "配筋图", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    case "rightView":
                        RemoveViewport(isMovingPort);

                        // Both section views take the prefabricated thickness as well as the
                        // outline, because their drawings depend on it.
                        isMovingPort = CreateRightView(firstPoint, outline, PrefabricateThickness, "  2-2", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    case "leftView":
                        RemoveViewport(isMovingPort);

                        isMovingPort = CreateLeftView(firstPoint, outline, PrefabricateThickness, "右视图", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    case "frontView":
                        RemoveViewport(isMovingPort);

                        isMovingPort = CreateFrontView(firstPoint, outline, PrefabricateThickness, "  1-1", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    case "3DView":
                        RemoveViewport(isMovingPort);

                        // The 3D view and the schedule do not depend on the slab outline, so only
                        // the position, caption and ID are passed.
                        isMovingPort = Create3DView(firstPoint, "三维视图", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    case "listView":
                        RemoveViewport(isMovingPort);

                        isMovingPort = CreateListView(firstPoint, "明细表", isMovingPort.ID, false);
                        _viewports.Add(isMovingPort);
                        break;
                    default:
                        break;
                }
                // Called after every qualifying move, even when the switch fell through to
                // default, so the stored data matches _viewports.
                ReadInData(_viewports, _currentSnCode);
            }
        }

        private void _typeTreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void _btFloorPlan_Click(object sender, RoutedEventArgs e)
        {
        }

        private void _btDrawingList_Click(object sender, RoutedEventArgs e)
        {
        }

        private void _btPreview_Click(object sender, RoutedEventArgs e)
        {
            // Without a tree selection there is nothing to preview, so the method shows a message
            // and stops.
            if (_typeTreeView.SelectedItem == null)
            {
                MessageBox.Show("请选择要预览的楼层！");
                return;
            }
            List<string> locationList = new List<string>();
            // Collects the location level of every slab, so only tree nodes whose display name
            // matches one of these levels trigger a redraw.
            foreach (var item in _floorSlabInfos)
            {
                locationList.Add(item.Value.LocationLevel);
            }
            if (locationList.Contains((_typeTreeView.SelectedItem as ExportTreeCategory).DisplayName))
            {
                // Removes the quadrant lines, project info, frames and quadrant dimensions before
                // redrawing, so the old overlays are not drawn twice.
                _canvas.Children.Remove(_quadrantLines);
                _canvas.Children.Remove(_projectInfoGrid);
                _canvas.Children.Remove(_inside);
                _canvas.Children.Remove(_outline);
                RemoveDim(_dimsQuadrant);
                RemoveAllPlanAndList();
                // The floor-plan toggle takes priority over the drawing-list toggle. If neither is
                // checked, the canvas is only cleared.
                if (_btFloorPlan.IsChecked == true)
                {
                    CreateAllPlanview();
                }
                else if (_btDrawingList.IsChecked == true)
                {
                    CreateDrawingList();
                }
            }
        }

        private void _planeButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void _scaleDWG_DropDownClosed(object sender, EventArgs e)
        {
            // Removes the "1 : " prefix from the chosen scale before parsing, so "1 : 50" gives a
            // ratio of 50.
            _casingRatio = RvTransform.String2Double(_scaleDWG.Text.Replace("1 : ", ""));
            // Replaces the cached DWG data with an empty dictionary before InitializeFrame runs,
            // so nothing built at the old scale is kept.
            _dWGDatabase = new Dictionary<string, Hashtable>();
            InitializeFrame();
        }

        private void ExportDwgWnd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A middle-button double-click recentres the canvas. Any other press moves the focus
            // to the project code box.
            if (e.ChangedButton == MouseButton.Middle && e.ClickCount == 2)
            {
                CanvasCentered();
            }
            else
            {
                this._projectCode.Focus();
            }
        }
    }
}
