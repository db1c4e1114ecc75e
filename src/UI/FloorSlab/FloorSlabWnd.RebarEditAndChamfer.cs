/*
 * Applies the rebar-end edit panel to the rebars picked on the slab canvas, and rebuilds the
 * drawing when an edge chamfer checkbox changes. ModifySelectedRebarExtendData writes the panel's
 * extend, hook and bend settings into each selected rebar's extend data, for the start or the end
 * as the radio buttons choose, and returns a copy of each rebar's data taken before the change.
 * ModifySelectedRebarExtendShape must then be called with that list to rebuild each drawn path
 * from the old and new settings. Both methods walk _selectedRebarPathGeoms and pair entries by
 * position, so its contents and order must not change between the calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using static PCBIM.Enum.WpfEnum;
using PCBIM.Helper.RvControl;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using Path = System.Windows.Shapes.Path;

namespace PCBIM.UI.FloorSlab
{
    /// <summary>
    /// FloorSlabWnd.xaml 的交互逻辑
    /// </summary>
    public partial class FloorSlabWnd : IWnd
    {
        /// <summary>
        /// Returns one pre-edit snapshot per selected rebar, in the enumeration order of
        /// _selectedRebarPathGeoms. When neither the start nor the end radio button is checked,
        /// nothing is modified and the returned list is empty.
        /// </summary>
        private List<RebarExtendData> ModifySelectedRebarExtendData()
        {
            var oldRebarExtendData = new List<RebarExtendData>();
            if (_rebarEditStartRbt.IsChecked == true)
            {
                foreach (var selectedPath in _selectedRebarPathGeoms)
                {
                    var p = selectedPath.Key;
                    var g = selectedPath.Value;
                    // A missing extend data object is created and attached to the geometry first,
                    // so the edits below and the later shape pass work on the same instance.
                    var extendData = g.RebarExtendData ?? new RebarExtendData();
                    g.RebarExtendData = extendData;
                    // The snapshot is taken before any field is set. For a newly created instance
                    // it holds only default values, so the shape pass has no earlier extension to
                    // undo for that rebar.
                    var oldData = WpfPublicHelper.DeepCopyByBinary(extendData); // 记录旧数据
                    oldRebarExtendData.Add(oldData);
                    // Clearing an option only resets its flag. The stored length, angle or size
                    // values stay as they were.
                    if (_rebarEditExtendChk.IsChecked == true)
                    {
                        extendData.RebarStartExtend = true;
                        // The text is converted with WpfPublicHelper.String2Double, with 0 passed
                        // as the second argument.
                        extendData.RebarStartExtendLen = WpfPublicHelper.String2Double(_rebarEditExtendLenTxt.Text, 0);
                    }
                    else
                    {
                        extendData.RebarStartExtend = false;
                    }
                    if (_rebarEditHookChk.IsChecked == true)
                    {
                        extendData.RebarStartHook = true;
                        extendData.RebarStartHookAng = WpfPublicHelper.String2Double(_rebarEditHookAngTxt.Text, 0);
                        // The hook diameter and length are stored as the raw text box strings, not
                        // converted to numbers.
                        extendData.RebarStartHookDiameter = _rebarEditHookDiameterTxt.Text;
                        extendData.RebarStartHookLen = _rebarEditHookLenTxt.Text;
                    }
                    else
                    {
                        extendData.RebarStartHook = false;
                    }
                    if (_rebarEditBendChk.IsChecked == true)
                    {
                        extendData.RebarStartBend = true;
                        // The width, height and La length each come from their own text box
                        // through the same String2Double call.
                        extendData.RebarStartBendWidth = WpfPublicHelper.String2Double(_rebarEditOffsetWidthTxt.Text, 0);
                        extendData.RebarStartBendHeight = WpfPublicHelper.String2Double(_rebarEditOffsetHeightTxt.Text, 0);
                        extendData.RebarStartBendLaLen = WpfPublicHelper.String2Double(_rebarEditBendLaLenTxt.Text, 0);
                    }
                    else
                    {
                        extendData.RebarStartBend = false;
                    }
                }
            }
            else if (_rebarEditEndRbt.IsChecked == true)
            {
                // Mirrors the start branch field for field, but writes only the End properties, so
                // the settings for the start of a bar are left untouched.
                foreach (var selectedPath in _selectedRebarPathGeoms)
                {
                    var p = selectedPath.Key;
                    var g = selectedPath.Value;
                    var extendData = g.RebarExtendData ?? new RebarExtendData();
                    g.RebarExtendData = extendData;
                    var oldData = WpfPublicHelper.DeepCopyByBinary(extendData); // 记录旧数据
                    oldRebarExtendData.Add(oldData);
                    if (_rebarEditExtendChk.IsChecked == true)
                    {
                        extendData.RebarEndExtend = true;
                        extendData.RebarEndExtendLen = WpfPublicHelper.String2Double(_rebarEditExtendLenTxt.Text, 0);
                    }
                    else
                    {
                        extendData.RebarEndExtend = false;
                    }
                    if (_rebarEditHookChk.IsChecked == true)
                    {
                        extendData.RebarEndHook = true;
                        extendData.RebarEndHookAng = WpfPublicHelper.String2Double(_rebarEditHookAngTxt.Text, 0);
                        extendData.RebarEndHookDiameter = _rebarEditHookDiameterTxt.Text;
                        extendData.RebarEndHookLen = _rebarEditHookLenTxt.Text;
                    }
                    else
                    {
                        extendData.RebarEndHook = false;
                    }
                    if (_rebarEditBendChk.IsChecked == true)
                    {
                        extendData.RebarEndBend = true;
                        extendData.RebarEndBendWidth = WpfPublicHelper.String2Double(_rebarEditOffsetWidthTxt.Text, 0);
                        extendData.RebarEndBendHeight = WpfPublicHelper.String2Double(_rebarEditOffsetHeightTxt.Text, 0);
                        extendData.RebarEndBendLaLen = WpfPublicHelper.String2Double(_rebarEditBendLaLenTxt.Text, 0);
                    }
                    else
                    {
                        extendData.RebarEndBend = false;
                    }
                }
            }
            return oldRebarExtendData;
        }
        /// <summary>
        /// Expects oldRebarExtendData to hold one entry per selected rebar, in the same order as
        /// _selectedRebarPathGeoms. It replaces each selected path with a newly built rebar whose
        /// endpoints reflect the change in extension length.
        /// </summary>
        private void ModifySelectedRebarExtendShape(List<RebarExtendData> oldRebarExtendData)
        {
            var removeU = new List<Path>();
            var removeV = new List<Path>();
            // j is advanced once for every selected entry, including entries that are neither U
            // nor V, so it stays aligned with the snapshot list.
            int j = 0;
            foreach (var selectedPath in _selectedRebarPathGeoms)
            {
                var p = selectedPath.Key;
                var g = selectedPath.Value;
                var extendData = g.RebarExtendData;
                var locFirstPt = WpfPublicHelper.GetPathStartPoint(p);
                var newLen = 0.0;
                if (g.RebarDir == Direction.U)
                {
                    // The old path is only queued here. It is removed from the path list and the
                    // canvas after the loop.
                    removeU.Add(p);
                    // Finds the matching bar in the U distribution lists by exact equality of the
                    // X and Y of its first and last location points. The first match receives the
                    // same extend data object and both loops stop. If nothing matches, no
                    // distribution entry is updated.
                    foreach (var rebarDis in _rebarDisListU)
                    {
                        var add = false;
                        foreach (var rebarGeom in rebarDis.Value)
                        {
                            if (rebarGeom.LocationPts.FirstOrDefault().X == g.LocationPts.FirstOrDefault().X
                                && rebarGeom.LocationPts.FirstOrDefault().Y == g.LocationPts.FirstOrDefault().Y
                                && rebarGeom.LocationPts.LastOrDefault().X == g.LocationPts.LastOrDefault().X
                                && rebarGeom.LocationPts.LastOrDefault().Y == g.LocationPts.LastOrDefault().Y)
                            {
                                rebarGeom.RebarExtendData = g.RebarExtendData;
                                add = true;
                                break;
                            }
                        }
                        if (add)
                            break;
                    }
                    var oldData = oldRebarExtendData[j];
                    var rebarGeomXAxis = new WpfRebar();
                    var geomFirstPt = g.LocationPts.FirstOrDefault();
                    var geomLastPt = g.LocationPts.LastOrDefault();
                    // For U bars, the start extends toward −X and the end toward +X. The old
                    // extension is added back before the new one is applied. Example: with start X
                    // 0, an old length of 100, a new length of 200 and _protectThickness 20, X
                    // goes 0 → 120 → −100.
                    if (oldData.RebarStartExtend)
                    {
                        geomFirstPt.X += oldData.RebarStartExtendLen + _protectThickness;
                    }
                    if (oldData.RebarEndExtend)
                    {
                        geomLastPt.X -= oldData.RebarEndExtendLen + _protectThickness;
                    }
                    if (extendData.RebarStartExtend)
                    {
                        geomFirstPt.X -= extendData.RebarStartExtendLen + _protectThickness;
                    }

                    if (extendData.RebarEndExtend)
                    {
                        geomLastPt.X += extendData.RebarEndExtendLen + _protectThickness;
                    }
                    // The new bar is built from the adjusted endpoints with the U grade, diameter
                    // and the updated extend data, and is then added to the canvas.
                    var newRebar = rebarGeomXAxis.CreateSingleRebar(_rebarPathGeomsU, _rebarGradeU,
                                          geomFirstPt, geomLastPt,
                                          _rebarDiameterU, Direction.U, RebarType.RebarU, extendData);
                    CanvasAddIn(newRebar);
                }
                else if (g.RebarDir == Direction.V)
                {
                    removeV.Add(p);
                    foreach (var rebarDis in _rebarDisListV)
                    {
                        var add = false;
                        foreach (var rebarGeom in rebarDis.Value)
                        {
                            if (rebarGeom.LocationPts.FirstOrDefault().X == g.LocationPts.FirstOrDefault().X
                                && rebarGeom.LocationPts.FirstOrDefault().Y == g.LocationPts.FirstOrDefault().Y
                                && rebarGeom.LocationPts.LastOrDefault().X == g.LocationPts.LastOrDefault().X
                                && rebarGeom.LocationPts.LastOrDefault().Y == g.LocationPts.LastOrDefault().Y)
                            {
                                rebarGeom.RebarExtendData = g.RebarExtendData;
                                add = true;
                                break;
                            }
                        }
                        if (add)
                            break;
                    }
                    var oldData = oldRebarExtendData[j];
                    var rebarGeomXAxis = new WpfRebar();
                    var geomFirstPt = g.LocationPts.FirstOrDefault();
                    var geomLastPt = g.LocationPts.LastOrDefault();
                    // For V bars the signs are reversed: a start extension is undone with −Y and
                    // applied with +Y, and an end extension is undone with +Y and applied with −Y.
                    // Example: with end Y 500, an old length of 0 (flag off), a new length of 50
                    // and protection 20, Y becomes 430.
                    if (oldData.RebarStartExtend)
                    {
                        geomFirstPt.Y -= oldData.RebarStartExtendLen + _protectThickness;
                    }
                    if (oldData.RebarEndExtend)
                    {
                        geomLastPt.Y += oldData.RebarEndExtendLen + _protectThickness;
                    }
                    if (extendData.RebarStartExtend)
                    {
                        geomFirstPt.Y += extendData.RebarStartExtendLen + _protectThickness;
                    }

                    if (extendData.RebarEndExtend)
                    {
                        geomLastPt.Y -= extendData.RebarEndExtendLen + _protectThickness;
                    }
                    var newRebar = rebarGeomXAxis.CreateSingleRebar(_rebarPathGeomsV, _rebarGradeV,
                                          geomFirstPt, geomLastPt,
                                          _rebarDiameterV, Direction.V, RebarType.RebarV, extendData);
                    CanvasAddIn(newRebar);
                }
                j++;
            }
            // Stale paths are removed only after every new rebar has been created and added.
            foreach (var path in removeU)
            {
                _rebarPathGeomsU.Remove(path);
                _canvas.Children.Remove(path);
            }
            foreach (var path in removeV)
            {
                _rebarPathGeomsV.Remove(path);
                _canvas.Children.Remove(path);
            }
        }
        /// <summary>
        /// Checking the box gives the top edge the currently selected _chamferType, and clearing it
        /// sets ChamferType.A. The handler assumes the sender is a CheckBox, because chk is used
        /// without a null check.
        /// </summary>
        private void _upChamferChk_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk.IsChecked == true)
            {
                _upChamfer = _chamferType;
            }
            else
            {
                _upChamfer = ChamferType.A;
            }

            // Keeps the first canvas child and removes all others. The canvas needs at least one
            // child, otherwise the count argument would be −1.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            // The path collections are emptied so that they hold nothing from the wiped drawing
            // when CreateView(false) runs.
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }
        /// <summary>
        /// Same steps as the top edge handler, applied to _leftChamfer.
        /// </summary>
        private void _leftChamferChk_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk.IsChecked == true)
            {
                _leftChamfer = _chamferType;
            }
            else
            {
                _leftChamfer = ChamferType.A;
            }

            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }
        /// <summary>
        /// Same steps as the top edge handler, applied to _rightChamfer.
        /// </summary>
        private void _rightChamferChk_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk.IsChecked == true)
            {
                _rightChamfer = _chamferType;
            }
            else
            {
                _rightChamfer = ChamferType.A;
            }

            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }
        /// <summary>
        /// Same steps as the top edge handler, applied to _downChamfer.
        /// </summary>
        private void _downChamferChk_Click(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk.IsChecked == true)
            {
                _downChamfer = _chamferType;
            }
            else
            {
                _downChamfer = ChamferType.A;
            }

            // As with the other edges, child 0 survives the wipe, and both path lists are cleared
            // before the view is rebuilt.
            _canvas.Children.RemoveRange(1, _canvas.Children.Count - 1);
            _rebarPathGeoms.Clear();
            _prestressRebarPathGeoms.Clear();
            CreateView(false);
        }
    }
}
