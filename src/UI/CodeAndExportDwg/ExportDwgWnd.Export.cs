/*
 * Builds the drawing data for exporting precast floor slabs to DWG and sends it to the exporter.
 * GenerateAllFloorslab walks the chosen slabs and sets the _current* fields for each one. For each
 * new PnCode it then fills the rebar, truss, statistics and fitting tables and lays out viewports.
 * The layout goes through CreatDefaultView and ResetViewport: views are first placed at fixed
 * offsets, then rebuilt so that the leftover frame space is shared out evenly. GetJsonString and
 * GetSelectJsonString turn _planeData and _dWGDatabase into JSON; the selection variant is what
 * _buttonSelect_Click passes to _exportDWG.DoExport. The tree helpers keep _selectSnCode in step
 * with the checked nodes.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Win32;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using PCBIM.Event;
using PCBIM.Helper.Public;
using PCBIM.Helper;
using PCBIM.Helper.Wpf;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.Model;
using PCBIM.UI.CodeAndExportDwg;
using Newtonsoft.Json;
using PCBIM.Model.Bom;
using PCBIM.Helper.RvControl;
using PCBIM.ExApp;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using Point = System.Windows.Point;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ExportDwgWnd.xaml 的交互逻辑
    /// </summary>

    public partial class ExportDwgWnd : altelor.pcbim.frmBase, IWnd
    {
        #region 生成图像
        //自动配图
        private void GenerateAllFloorslab(List<FloorSlabInfoData> floorSlabInfosList)
        {
            // The loop moves the bar only up to 80 in total, and the last Invoke below sets 80
            // exactly. Later progress reports from the exporter then fill in the rest of the
            // 0..100 range.
            _progressBar.Maximum = 100;
            _progressBar.Value = 0;

            // Each slab adds an equal share: with 4 slabs, dStep is 20. With an empty list, the
            // double division gives infinity, but the loop body never runs.
            double dStep = 80.0 / (floorSlabInfosList.Count);
            var updatePbDelegate = _updatePbDelegate;
            double dCurrent = 0;
            // Cleared on every run, so tables and viewports are built only once for each PnCode
            // within this call. Later slabs with the same PnCode get no work of their own.
            _pnCodeList.Clear();
            bool allNumbered = true;
            foreach (var instanceData in floorSlabInfosList)
            {
                #region 更新进度条
                dCurrent += dStep;

                var noneViewport = new List<ViewportDWG>();
                // Runs the update delegate synchronously at Background priority, so the bar can be
                // redrawn while this long loop keeps the window's thread busy.
                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background,
                    new object[] { RangeBase.ValueProperty, Convert.ToDouble(dCurrent) });
                #endregion

                var floorSlabType = instanceData.FloorSlabType.Name;

                // These fields are written before the serial-code check, so a skipped slab still
                // replaces _currentInfo, _currentCode and _currentFloor.
                _currentInfo = instanceData;

                _currentCode = instanceData.ComponentCode;//current代号只有在选择构件时才选择
                _currentFloor = instanceData.LocationLevel;
                _currentSnCode = instanceData.SnCodeNum;
                // A slab without a serial code is skipped rather than aborting the batch. allNumbered
                // lets a single warning be shown once all slabs are done.
                if (_currentSnCode == null)
                {
                    allNumbered = false;
                    continue;
                }
                // _currentPnCode and currentNum are updated only for slabs that have a serial
                // code.
                _currentPnCode = instanceData.PnCodeNum;
                currentNum = instanceData.Code.CodeNum;

                //构件编号以及生产的构件不同的时候
                if (!_pnCodeList.Contains(_currentPnCode))
                {
                    _pnCodeList.Add(_currentPnCode);

                    #region 计算表格数据
                    //带减去的根部钢筋，计算下料长度
                    _rebarMaterialData = GetRebarMaterial(_currentSnCode);

                    _trussMaterialData = GetTrussMaterials(_currentSnCode);
                    //绘制构件统计表
                    _componentStatistics = GetComponentSheetInfo();

                    //绘制预埋件及铰件表
                    _builtInFittingData = GetBuiltInFitting(_currentSnCode);
                    #endregion

                    #region 绘制外框
                    // The outline's Width goes into length and its Length into width, and the swap
                    // below leaves length as the smaller extent. For example, Width 3000 and
                    // Length 2000 end up as length 2000 and width 3000.
                    var outline = instanceData.Outline;
                    var length = outline.Width;
                    var width = outline.Length;

                    if (length > width)
                    {
                        var temp = length;
                        length = width;
                        width = temp;
                    }

                    var thickness = instanceData.Outline.PrefabricateThickness;

                    var listviewWidth = _listViewWidth;
                    var listviewHeight = GetListviewHeight();

                    // Slabs already held in the DWG database under this serial code keep their
                    // existing layout and are not rebuilt.
                    //每构件生成（平立面，明细表，外轮廓）
                    if (!_dWGDatabase.ContainsKey(_currentSnCode))
                    {

                        //创建视口
                        CreatDefaultView(noneViewport, instanceData);
                        //仿前端创建视口
                        InitializeFrameData();
                        ReadInData(noneViewport, _currentSnCode);

                        // RemoveViewport also receives the list. Walking from the end keeps the
                        // remaining indexes valid if each call removes its entry.
                        for (int i = noneViewport.Count - 1; i >= 0; i--)
                        {
                            RemoveViewport(noneViewport[i], noneViewport);
                        }

                    }
                    #endregion

                }

            }
            // Site plan data is gathered once, after all slabs are done, and not once per slab.
            GetSiteplanData();
            Dispatcher.Invoke(updatePbDelegate,
                DispatcherPriority.Background,
               new object[] { RangeBase.ValueProperty, 80.0 });
            //返回构件生成状态
            if (!allNumbered)
            {
                System.Windows.MessageBox.Show("项目中有未编号的构件！");
            }
            return;
        }
        #endregion
        #region GE数据
        //CAD数据

        private int ListMinIndex(List<double> list)
        {
            // Returns the index of the first element equal to the minimum; for [3, 1, 1] this is
            // 1. An empty list returns 0.
            int index = 0;
            for (int i = 0; i < list.Count(); i++)
            {
                if (list.Min() == list[i])
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        private int ListMaxIndex(List<double> list)
        {
            // Returns the index of the first element equal to the maximum; for [2, 5, 5] this is
            // 1. An empty list returns 0.
            int index = 0;
            for (int i = 0; i < list.Count(); i++)
            {
                if (list.Max() == list[i])
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        #endregion
        #region 构件浏览器显示数据比较器

        /// <summary>
        /// Comparison for sorting tree nodes in ascending order by the integer that
        /// RvTransform.Stringt2Int reads from Number.
        /// </summary>
        private int Comp(ExportTreeCategory node1, ExportTreeCategory node2)
        {
            var i = RvTransform.Stringt2Int(node1.Number);
            var j = RvTransform.Stringt2Int(node2.Number);
            if (i < j)
                return -1;
            else if (i == j)
                return 0;
            else
                return 1;
        }


        /// <summary>
        /// Sorts in descending order: first by floor number, taken from LocationLevel with every
        /// "F" removed, then by CodeNum within a floor. For example, "3F" sorts before "2F", and on
        /// one floor CodeNum 5 sorts before 2.
        /// </summary>
        private int CompInfoDataFloor(FloorSlabInfoData data1, FloorSlabInfoData data2)
        {
            int iFloor = RvTransform.Stringt2Int(data1.LocationLevel.Replace("F", ""));
            int jFloor = RvTransform.Stringt2Int(data2.LocationLevel.Replace("F", ""));

            int i = data1.Code.CodeNum;
            int j = data2.Code.CodeNum;
            if (iFloor < jFloor)
                return 1;
            else if (iFloor == jFloor)
            {
                if (i < j)
                    return 1;
                else if (i == j)
                    return 0;
                else
                    return -1;
            }
            else
                return -1;
        }

        /// <summary>
        /// Reads the JSON stored on each element under FloorSlabPublic.SCHEMADATANAME and compares
        /// the parsed CodeNum values in ascending order. Both elements are read and parsed again on
        /// every comparison.
        /// </summary>
        private int CompElem(Element node1, Element node2)
        {
            string data1 = RvModify.ReadDataInInstance(node1, FloorSlabPublic.SCHEMADATANAME);
            FloorSlabInfoData infodata1 = JsonConvert.DeserializeObject<FloorSlabInfoData>(data1);

            string data2 = RvModify.ReadDataInInstance(node2, FloorSlabPublic.SCHEMADATANAME);
            FloorSlabInfoData infodata2 = JsonConvert.DeserializeObject<FloorSlabInfoData>(data2);

            int i = infodata1.Code.CodeNum;
            int j = infodata2.Code.CodeNum;
            if (i < j)
                return -1;
            else if (i == j)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// Compares the value of each dictionary's first entry in enumeration order. An empty
        /// dictionary makes ToList()[0] throw.
        /// </summary>
        private int CompDic(Dictionary<string, int> node1, Dictionary<string, int> node2)
        {
            int i = node1.ToList()[0].Value;
            int j = node2.ToList()[0].Value;

            if (i < j)
                return -1;
            else if (i == j)
                return 0;
            else
                return 1;
        }
        #endregion
        #region 消息管理及输出路径获取
        #region 消息管理
        //消息管理
        private List<string> OrderStrList(List<string> strList)
        {
            // Sorts strings in ascending order by the integer before their first 'F'; ["3F-1",
            // "1F-2", "2F-1"] becomes 1F, 2F, 3F. Equal floors keep their input order.
            List<int> floorNum = new List<int>();//为了排序
            List<string> newStrList = new List<string>();//为了排序
            List<int> strList_temp = new List<int>();

            //num存构件命的前两位，即楼层
            foreach (var str in strList)
            {
                // int.Parse takes the text before the first 'F', so "12F3" gives 12. A string with
                // no 'F' is parsed whole, and any text that isn't a number throws.
                floorNum.Add(int.Parse(str.Split('F')[0]));
            }
            strList_temp.AddRange(floorNum);

            //由小到大 将构件编号加入列表
            for (int i = strList_temp.Count - 1; i >= 0; i--)
            {
                // IndexOf finds the first slot that still holds the current minimum. That slot is
                // then set to int.MinValue so the same string is never picked twice, and one copy
                // of the minimum is removed from strList_temp.
                int index = floorNum.IndexOf(strList_temp.Min());
                newStrList.Add(strList[index]);
                floorNum[index] = int.MinValue;
                strList_temp.Remove(strList_temp.Min());
            }
            return newStrList;
        }

        #endregion
        /// <summary>
        /// Turns each slab's stored drawing data into export form, with every point moved relative
        /// to tPt. Each key of dwgData must also exist in _floorSlabInfos, because its entry is
        /// copied in as "jsonStr".
        /// </summary>
        private Hashtable MapObjects(Point tPt, Dictionary<string, Hashtable> dwgData)
        {
            Hashtable jsonHash = new Hashtable();
            List<Hashtable> viewData = new List<Hashtable>();
            foreach (KeyValuePair<string, Hashtable> entry in dwgData)
            {
                Hashtable instanceHash = new Hashtable();
                List<Hashtable> viewportList = new List<Hashtable>();

                var temp = (List<Hashtable>)entry.Value["viewportData"];
                string arrow = "";
                string check = "";
                foreach (var item in temp)
                {
                    Hashtable viewportHash = new Hashtable();

                    Point point = (Point)item["position"];
                    // X is measured from tPt and Y is flipped, so WPF's downward Y becomes a value
                    // that grows upward. For example, (1500, 200) with tPt (1000, 800) becomes
                    // (500, 600).
                    point = new Point(point.X - tPt.X, tPt.Y - point.Y);

                    viewportHash.Add("position", point);
                    viewportHash.Add("id", item["id"]);
                    viewportHash.Add("name", item["name"]);

                    var data10 = (List<Hashtable>)item["dim"];
                    List<Hashtable> temphash = new List<Hashtable>();
                    // When a viewport has no dimension list, the "dim" key is left out entirely
                    // rather than written as an empty list.
                    if (data10 != null)
                    {
                        foreach (var data11 in data10)
                        {
                            temphash.Add(TransDimPts(data11, tPt));
                        }
                        viewportHash.Add("dim", temphash);
                    }
                    viewportHash.Add("rebars", item["rebars"]);
                    viewportHash.Add("viewType", item["viewType"]);
                    // If several viewports carry an arrow, the instance keeps the value from the
                    // last one.
                    if (item.ContainsKey("arrow") && !string.IsNullOrEmpty(item["arrow"].ToString()))
                    {
                        arrow = item["arrow"].ToString();
                        check = item["id"].ToString();
                    }

                    //temp视口数据
                    viewportList.Add(viewportHash);
                }
                instanceHash.Add("arrow", arrow);
                instanceHash.Add("viewportData", viewportList);

                Hashtable listHash = new Hashtable();
                var temp1 = (Hashtable)entry.Value["listView"];
                listHash.Add("rebarShape", temp1["rebarShape"]);
                listHash.Add("id", temp1["id"]);
                var temp1cells = (List<Hashtable>)temp1["cells"];
                List<Hashtable> newCells = new List<Hashtable>();
                foreach (var cell in temp1cells)
                {
                    Hashtable hash = new Hashtable();
                    hash.Add("height", cell["height"]);
                    hash.Add("width", cell["width"]);
                    // Cell text may be stored under "text" or "content", and both are written out
                    // as "content". A cell with neither key gets no content.
                    if (cell.ContainsKey("text"))
                    {
                        hash.Add("content", cell["text"]);
                    }
                    else if (cell.ContainsKey("content"))
                    {
                        hash.Add("content", cell["content"]);
                    }
                    Point point = new Point(((Point)cell["position"]).X - tPt.X, tPt.Y - ((Point)cell["position"]).Y);
                    hash.Add("position", point);
                    newCells.Add(hash);
                }
                listHash.Add("cells", newCells);

                instanceHash.Add("trussData", entry.Value["trussData"]);

                instanceHash.Add("listView", listHash);
                instanceHash.Add("jsonStr", _floorSlabInfos[entry.Key]);
                instanceHash.Add("frameData", entry.Value["frameData"]);
                //instance视口数据

                viewData.Add(instanceHash);
            }
            jsonHash.Add("viewData", viewData);
            return jsonHash;
        }

        /// <summary>
        /// Rebuilds one dimension with its points moved relative to tPt, using the same flip as
        /// MapObjects. Only the types AlignDim, LeadLineDim and LeadsDim are handled; any other
        /// type returns an empty table.
        /// </summary>
        private Hashtable TransDimPts(Hashtable dim, Point tPt)
        {
            Hashtable dimHash = new Hashtable();
            var type = (string)dim["type"];

            if (type.Equals("AlignDim"))
            {
                var pts = (List<Point>)dim["pts"];
                var transPts = new List<Point>();
                foreach (var pt in pts)
                {
                    Point point = new Point(pt.X - tPt.X, tPt.Y - pt.Y);
                    transPts.Add(point);
                }
                dimHash.Add("pts", transPts);
                dimHash.Add("type", type);
                dimHash.Add("offset", dim["offset"]);
                dimHash.Add("text", dim["text"]);
                dimHash.Add("dir", dim["dir"]);
                // The tag becomes a fixed label from the first substring that matches, checked in
                // the order hole, hoist, reinforce, prestress. A tag that matches none of them
                // gets no "tag" key.
                if (dim["tag"].ToString().Contains("hole"))
                {
                    dimHash.Add("tag", "洞口");
                }
                else if (dim["tag"].ToString().Contains("hoist"))
                {
                    dimHash.Add("tag", "吊点");
                }
                else if (dim["tag"].ToString().Contains("reinforce"))
                {
                    dimHash.Add("tag", "加强筋");
                }
                else if (dim["tag"].ToString().Contains("prestress"))
                {
                    dimHash.Add("tag", "预应力筋");
                }
            }
            else if (type.Equals("LeadLineDim"))
            {
                var pts = (List<Point>)dim["pts"];
                var transPts = new List<Point>();
                foreach (var pt in pts)
                {
                    Point point = new Point(pt.X - tPt.X, tPt.Y - pt.Y);
                    transPts.Add(point);
                }
                dimHash.Add("pts", transPts);
                dimHash.Add("pos", new Point(((Point)dim["pos"]).X - tPt.X, tPt.Y - ((Point)dim["pos"]).Y));
                dimHash.Add("type", type);
                dimHash.Add("text", dim["text"]);
            }
            else if (type.Equals("LeadsDim"))
            {
                // LeadsDim carries only an anchor position and a direction, with no point list.
                dimHash.Add("pos", new Point(((Point)dim["pos"]).X - tPt.X, tPt.Y - ((Point)dim["pos"]).Y));
                dimHash.Add("type", type);
                dimHash.Add("text", dim["text"]);
                dimHash.Add("dir", dim["dir"]);
            }
            return dimHash;
        }

        //更改视口数据
        private List<ViewportDWG> ResetViewport(ViewportDWG planView, ViewportDWG frontView, ViewportDWG rebarView, ViewportDWG rightview, OutlineData outline, double thickness, List<ViewportDWG> viewportDWGs)
        {
            // These local offsets are not used further down this method.
            double dim = 300;
            double stirrupDim = 300;
            double topRebarDim = 350;
            double bottomRebarDim = 500;
            double rebarDim = 400;

            var length = outline.Width;
            var width = outline.Length;

            // Leaves length as the smaller of the outline's two extents and width as the larger.
            if (length > width)
            {
                length = outline.Length;
                width = outline.Width;
            }

            List<ViewportDWG> who = new List<ViewportDWG>();
            double leftplanLeftDim = 0;
            double leftplanRightDim = 0;
            double leftplanBottomDim = 0;
            double leftplanTopDim = 0;
            double topDim = 0;
            double bottomDim = 0;
            double frontS_topDim = 0;
            double frontS_bottomDim = 0;
            double RebarLeftDim = 0;
            double RebarRightDim = 0;
            double RebarTopDim = 0;
            double RebarBottomDim = 0;

            // insideCasing[0] is the frame corner that all final positions are measured from;
            // insideCasing[2] is the opposite corner, used for the frame's overall size.
            Point point0 = insideCasing[0];

            //设置最高标准间距
            foreach (WpfDim item1 in planView.Elements.Dim)
            {
                if (item1.DimNums != null)
                {
                    foreach (System.Windows.Controls.TextBox item2 in item1.DimNums)
                    {
                        if (item2.Tag.ToString().Contains("left"))
                        {
                            if (leftplanLeftDim < item1.Offset)
                            {
                                leftplanLeftDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("right"))
                        {
                            if (leftplanRightDim < item1.Offset)
                            {
                                leftplanRightDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("top"))
                        {
                            if (topDim < item1.Offset)
                            {
                                topDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("bottom"))
                        {
                            if (bottomDim < item1.Offset)
                            {
                                bottomDim = item1.Offset;
                            }
                        }
                    }
                }
            }
            // In the rebar view, offsets tagged "left" go into RebarRightDim and offsets tagged
            // "right" go into RebarLeftDim.
            foreach (WpfDim item1 in rebarView.Elements.Dim)
            {
                if (item1.DimNums != null)
                {
                    foreach (System.Windows.Controls.TextBox item2 in item1.DimNums)
                    {
                        if (item2.Tag.ToString().Contains("left"))
                        {
                            if (RebarRightDim < item1.Offset)
                            {
                                RebarRightDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("right"))
                        {
                            if (RebarLeftDim < item1.Offset)
                            {
                                RebarLeftDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("top"))
                        {
                            if (RebarTopDim < item1.Offset)
                            {
                                RebarTopDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("bottom"))
                        {
                            if (RebarBottomDim < item1.Offset)
                            {
                                RebarBottomDim = item1.Offset;
                            }
                        }
                    }
                }
            }
            foreach (WpfDim item1 in frontView.Elements.Dim)
            {
                if (item1.DimNums != null)
                {
                    foreach (System.Windows.Controls.TextBox item2 in item1.DimNums)
                    {
                        if (item2.Tag.ToString().Contains("top"))
                        {
                            if (frontS_topDim < item1.Offset)
                            {
                                frontS_topDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("bottom"))
                        {
                            if (frontS_bottomDim < item1.Offset)
                            {
                                frontS_bottomDim = item1.Offset;
                            }
                        }
                    }
                }
            }
            // In the right view, offsets tagged "left" and "right" go into leftplanTopDim and
            // leftplanBottomDim, which are used in the width sum below.
            foreach (WpfDim item1 in rightview.Elements.Dim)
            {
                if (item1.DimNums != null)
                {
                    foreach (System.Windows.Controls.TextBox item2 in item1.DimNums)
                    {
                        if (item2.Tag.ToString().Contains("left"))
                        {
                            if (leftplanTopDim < item1.Offset)
                            {
                                leftplanTopDim = item1.Offset;
                            }
                        }
                        if (item2.Tag.ToString().Contains("right"))
                        {
                            if (leftplanBottomDim < item1.Offset)
                            {
                                leftplanBottomDim = item1.Offset;
                            }
                        }

                    }
                }
            }
            //根据页面内框求分布
            var jiangju = Math.Max(leftplanLeftDim, RebarRightDim);

            // Free vertical space, split into 4 equal gaps around the plan, front and rebar views
            // stacked in one column. For example, a frame height of 10000, length 2000, thickness
            // 60 and dimension offsets adding up to 1940 give (10000 - 4000 - 60 - 1940) / 4 =
            // 1000.
            var heightFlag = (Math.Abs(insideCasing[0].Y - insideCasing[2].Y) - length * 2 - thickness
                - RebarBottomDim - topDim - frontS_topDim - frontS_bottomDim - bottomDim - RebarTopDim) / 4;
            // Free horizontal space, split into 3 gaps, after taking out the plan width, the right
            // view's thickness, their side offsets, the list view and a fixed 400. When the
            // content is wider than the frame, the result is negative and the views are placed
            // closer together.
            var widthFlag = (Math.Abs(insideCasing[0].X - insideCasing[2].X) - width - thickness
                - leftplanRightDim - jiangju - leftplanTopDim - leftplanBottomDim
                - _listViewWidth - 400) / 3;

            // The plan's centre sits one gap in from the frame corner on each axis, plus half its
            // own size.
            Point plan = new Point(point0.X + widthFlag + width / 2, point0.Y + heightFlag + length / 2);

            // The provisional view is removed before a replacement is built with the same ID, so
            // the ID is not held by two viewports in the list.
            RemoveViewport(planView, viewportDWGs);
            who.Add(CreatePlanView(plan, outline, "模板图", planView.ID, true));


            // The front section goes under the plan: the plan's lower half, its bottom offsets,
            // one gap and the section's top offsets, then half the thickness down to the section's
            // centre.
            Point front = new Point(plan.X, plan.Y + length / 2 + bottomDim + heightFlag + frontS_topDim + thickness / 2);

            RemoveViewport(frontView, viewportDWGs);
            who.Add(CreateFrontView(front, outline, thickness, "  1-1", frontView.ID, true));

            // The rebar view follows the same pattern under the front section.
            Point rebar = new Point(plan.X, front.Y + thickness / 2 + length / 2 + frontS_bottomDim + heightFlag + RebarTopDim);

            RemoveViewport(rebarView, viewportDWGs);
            who.Add(CreateRebarView(rebar, outline, "配筋图", rebarView.ID, true));

            // The right view keeps the plan's Y and is shifted right by half the plan width plus
            // one gap.
            Point right = new Point(plan.X + width / 2 + widthFlag, plan.Y);
            RemoveViewport(rightview, viewportDWGs);
            who.Add(CreateRightView(right, outline, thickness, "  2-2", rightview.ID, true));
            return who;
        }


        //创建默认视口
        private void CreatDefaultView(List<ViewportDWG> viewports, FloorSlabInfoData instanceInfo)
        {
            // Unlike GenerateAllFloorslab, no swap is done here: length is always the outline's
            // Width.
            var outline = instanceInfo.Outline;
            var length = outline.Width;
            var width = outline.Length;

            var thickness = instanceInfo.Outline.PrefabricateThickness;

            var listviewWidth = _listViewWidth;
            var listviewHeight = GetListviewHeight();

            //绘制表头
            Point listview = new Point(insideCasing[3].X - _listViewWidth / 2 - 65 - _framDataWidth * _casingRatio
                   , insideCasing[0].Y + listviewHeight / 2 + 65);
            // Each viewport ID joins the serial code, the view kind and a new GUID, so repeated
            // runs never reuse an ID.
            viewports.Add(CreateListView(listview, "明细表", _currentSnCode + "list" + Guid.NewGuid().ToString(), true));

            // _draw is false while the provisional views are built and is set back to true before
            // ResetViewport recreates four of them.
            _draw = false;
            //绘制平面图
            Point plan = new Point(insideCasing[0].X + 300 + width / 2, insideCasing[0].Y + 600 + length / 2);
            var defaultPlanView = CreatePlanView(plan, outline, "模板图", _currentSnCode + "plan" + Guid.NewGuid().ToString(), true);
            viewports.Add(defaultPlanView);

            // The plan outline's point 3 X and point 1 Y are the edges that the right and front
            // views are set 600 away from.
            List<Point> planOutLinePoints = viewports.Last().OutLinePoints;

            //绘制rv右视图
            Point right = new Point(planOutLinePoints[3].X + 600 + thickness / 2, plan.Y);
            ViewportDWG defaultFrontViewViewR = CreateRightView(right, outline, thickness, "  2-2", _currentSnCode + "right" + Guid.NewGuid().ToString(), true);
            viewports.Add(defaultFrontViewViewR);


            //绘制正面图
            Point front = new Point(plan.X, planOutLinePoints[1].Y + 600 + thickness / 2);
            var defaultFrontView = CreateFrontView(front, outline, thickness, "  1-1", _currentSnCode + "front" + Guid.NewGuid().ToString(), true);
            viewports.Add(defaultFrontView);

            //绘制配筋图
            Point rebar = new Point(front.X, front.Y + length / 2 + 1000);
            var defaultRebarView = CreateRebarView(rebar, outline, "配筋图", _currentSnCode + "rebar" + Guid.NewGuid().ToString(), true);
            viewports.Add(defaultRebarView);

            // The 3D view shares the list view's X and is placed 600 below the bottom of the list.
            Point th3d = new Point(listview.X, insideCasing[0].Y + listviewHeight + 65 + 600);
            viewports.Add(Create3DView(th3d, "三维视图", _currentSnCode + "3D" + Guid.NewGuid().ToString(), true));

            _draw = true;
            //更改视口数据
            viewports.AddRange(ResetViewport(defaultPlanView, defaultFrontView, defaultRebarView, defaultFrontViewViewR, outline, thickness, viewports));

            // _viewports is set to the same list object the caller passed in, not a copy.
            _viewports = viewports;
        }
        #endregion

        #region 序列化
        /// <summary>
        /// Maps each serial code in _dWGDatabase to its Revit element, using the integer Id stored
        /// in _floorSlabInfos, and serializes the drawing data for that element. The result is
        /// published through Subscribe.DWGByteData. If two serial codes resolve to the same
        /// element, Dictionary.Add throws.
        /// </summary>
        private void SerializeDWGData()
        {
            Dictionary<Element, byte[]> dwgDatabase = new Dictionary<Element, byte[]>();

            foreach (var item in _dWGDatabase)
            {
                ElementId id = new ElementId(_floorSlabInfos[item.Key].Id.Stringt2Int());
                Element elem = _doc.GetElement(id);
                dwgDatabase.Add(elem, Serialize(item.Value));
            }
            Subscribe.DWGByteData = dwgDatabase;
        }

        //序列化
        private byte[] Serialize(object data)
        {
            // BinaryFormatter writes the whole object graph, so every object reached from data
            // must be serializable or Serialize throws.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, data);
            return ms.GetBuffer();
        }

        private object Deserialize(byte[] data)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // Type lookup while reading goes through CustomizedBinder.
            formatter.Binder = new CustomizedBinder();
            MemoryStream ms = new MemoryStream(data);
            data = null;
            return formatter.Deserialize(ms);
        }
        #endregion

        /// <summary>
        /// Passes the scale and size box text through as entered, so the JSON carries strings and
        /// not numbers.
        /// </summary>
        private Hashtable GetRatioData()
        {
            Hashtable ratioHash = new Hashtable();
            ratioHash.Add("ratio", _scaleDWG.Text);
            ratioHash.Add("size", _sizeDWG.Text);
            return ratioHash;
        }
        public ExternalEvent CreateEvent { get; set; }

        public ExternalEvent ModifyEvent { get; set; }
        #region 注释----RawJsonString构造处理为整体选择和部分构件选择两种模式
        //总和
        public string GetJsonString()
        {
            // Builds the export JSON for the whole project. Plan data is always included, but the
            // detail drawings for every slab in _dWGDatabase are added only when _planeClick is
            // false.
            Hashtable source = new Hashtable();
            Hashtable planHash = new Hashtable();
            Hashtable detailHash = new Hashtable();

            planHash.Add("type", "planDrawing");
            planHash.Add("direction", "left");
            planHash.Add("data", _planeData);

            if (!_planeClick)
            {

                // outlineBorder[1] is the origin that all detail drawing coordinates are made
                // relative to in MapObjects.
                var tPt = outlineBorder[1];
                detailHash.Add("type", "detailDrawing");
                detailHash.Add("direction", "left");
                detailHash.Add("data", MapObjects(tPt, _dWGDatabase));
                source.Add("detailDrawing", detailHash);
            }
            source.Add("planDrawing", planHash);
            source.Add("sizeAndRatio", GetRatioData());
            //pattern指定为全部
            source.Add("pattern", "overall");

            string result = JsonConvert.SerializeObject(source);
            return result;
        }

        public string GetSelectJsonString()
        {
            // Same layout as GetJsonString, but the detail data is limited to the codes in
            // _selectSnCode and the pattern is "portion".
            Hashtable source = new Hashtable();
            Hashtable planHash = new Hashtable();
            Hashtable detailHash = new Hashtable();

            //具体事项拼产Json数据
            planHash.Add("type", "planDrawing");
            planHash.Add("direction", "left");
            planHash.Add("data", _planeData);
            
            if (!_planeClick)
            {
               
                var tPt = outlineBorder[1];
                detailHash.Add("type", "detailDrawing");
                detailHash.Add("direction", "left");

                Dictionary<string, Hashtable> dWGDatabase = new Dictionary<string, Hashtable>();
                // Each selected code must already be a key of _dWGDatabase, or the indexer throws.
                // A code listed twice makes Add throw.
                foreach (var instanceName in _selectSnCode)
                {
                    dWGDatabase.Add(instanceName, _dWGDatabase[instanceName]);
                }
                detailHash.Add("data", MapObjects(tPt, dWGDatabase));
                source.Add("detailDrawing", detailHash);
            }
            source.Add("planDrawing", planHash);
            source.Add("sizeAndRatio", GetRatioData());
            //pattern指定为部分构件
            source.Add("pattern", "portion");

            string result = JsonConvert.SerializeObject(source);

            return result;

        }
        #endregion

        private ExportTreeCategory FindNode(ObservableCollection<ExportTreeCategory> Nodes, string name)
        {
            // Depth-first search by Name that returns the first node found. If nothing matches,
            // the result's Name differs from name, and that is the only sign of a miss.
            ExportTreeCategory Result = new ExportTreeCategory();
            foreach (ExportTreeCategory node in Nodes)
            {
                if (node.Name != name)
                {
                    Result = FindNode(node.ChildrenNodes, name);
                }
                else
                {
                    Result = node;
                }
                if (Result.Name == name)
                {
                    return Result;
                }
            }
            return Result;
        }

        #region 全选和非全选
        /// <summary>
        /// Sets the check state on the whole subtree. Nodes whose Name is a key of
        /// _floorSlabInfosThin are also added to or removed from _selectSnCode. Add does not check
        /// for an existing entry, and Remove takes out only one copy.
        /// </summary>
        private void IsCheckBoxed(ObservableCollection<ExportTreeCategory> tcList, bool flag)
        {
            foreach (ExportTreeCategory t in tcList)
            {
                t.IsChecked = flag;
                if (t.ChildrenNodes.Count > 0)
                {
                    IsCheckBoxed(t.ChildrenNodes, flag);
                }
                if (_floorSlabInfosThin.ContainsKey(t.Name))
                {
                    if (flag)
                    {
                        _selectSnCode.Add(t.Name);
                    }
                    else
                    {
                        _selectSnCode.Remove(t.Name);
                    }
                }
            }
        }
        #endregion

        #region 构件浏览树搜索  树节点选择

        /// <summary>
        /// Sets IsChecked on every node in the subtree and leaves _selectSnCode unchanged, so the
        /// caller must rebuild the selection itself.
        /// </summary>
        private void SelectTreeNode(ObservableCollection<ExportTreeCategory> treeNode, bool select)
        {
            foreach (ExportTreeCategory node in treeNode)
            {
                node.IsChecked = select;

                SelectTreeNode(node.ChildrenNodes, select);
            }
        }
        #endregion

        #region 进度条显示

        /// <summary>
        /// Progress callback given to DoExport. It sets the bar to the given value and does nothing
        /// if the delegate or the bar is missing.
        /// </summary>
        public void onUpdateProgressFromExportDXF(double progress)
        {
            var updatePbDelegate = _updatePbDelegate;
            if (updatePbDelegate != null && _progressBar != null)
                Dispatcher.Invoke(updatePbDelegate,
                    DispatcherPriority.Background,
                    new object[] { RangeBase.ValueProperty, Convert.ToDouble(progress) });


        }

        #endregion

        #region 批量导出
        /// <summary>
        /// Disables the window while the selected slabs are generated and then exported; controls
        /// are re-enabled and the progress bar hidden after DoExport returns.
        /// </summary>
        private void _buttonSelect_Click(object sender, RoutedEventArgs e)
        {
            string dir = Assembly.GetExecutingAssembly().Location;
            _buttonAll.IsEnabled = false;
            _progressBarGrid.Visibility = Visibility.Visible;
            _draw = false;
            IsEnabled = false;
            // Builds the slab list in _selectSnCode order; each code must be a key of
            // _floorSlabInfos.
            List<FloorSlabInfoData> l = new List<FloorSlabInfoData>();
            foreach (var item in _selectSnCode)
            {
                l.Add(_floorSlabInfos[item]);
            }
            GenerateAllFloorslab(l);
            // _draw is turned back on before the export JSON is built.
            _draw = true;
            _exportDWG.DoExport(this, GetSelectJsonString(), onUpdateProgressFromExportDXF, ExportDXFDebug);
            _buttonAll.IsEnabled = true;
            IsEnabled = true;
            _progressBarGrid.Visibility = Visibility.Hidden;
        }
        #endregion


        private void _checkBoxSelect_Click(object sender, RoutedEventArgs e)
        {
            // A null check state from a three-state box counts as unchecked. Checking selects
            // every key of _floorSlabInfosThin, and unchecking empties the selection.
            if (_checkBoxSelect.IsChecked == true)
            {
                SelectTreeNode(_treeViewDisplayData, true);
                _selectSnCode = new List<string>();
                foreach (var item in _floorSlabInfosThin)
                {
                    _selectSnCode.Add(item.Key);
                }
                _selectSnCode = _selectSnCode.Distinct().ToList();
            }
            else
            {
                SelectTreeNode(_treeViewDisplayData, false);
                _selectSnCode = new List<string>();
            }
        }
    }
}
