/*
 * Lets the user choose, for each coded slab type among the given elements, which other standard
 * floors to copy to. On load it collects the distinct types of elements that carry a component
 * code. For each type it queries the standard-floor rows, leaves out the active view's level, and
 * builds child nodes. The same ObservableCollection goes both into the type node and into
 * _typeAndChildNodeItemList. Picking a type shows its collection in the second tree, and the check
 * boxes toggle IsChecked on those shared nodes. Apply raises CreateEvent and closes, while
 * GetJsonString serializes the whole dictionary.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Public;
using PCBIM.Helper.RvControl;
using PCBIM.Helper.Revit;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using altelor.pcbim;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using System.Collections.ObjectModel;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// 构件跨层复制交互逻辑
    /// </summary>
    public partial class ComponentCrossLayerCopyWnd : frmBase, IWnd
    {
        private Document _doc;
        /// <summary>
        /// Candidate elements supplied by the caller, read only while the window loads.
        /// </summary>
        private List<Element> _elems;
        private string _selType;
        /// <summary>
        /// Maps a type name to the floor nodes shown for it. Because these are the very collections
        /// bound to the trees, ticks made in the UI show up in GetJsonString.
        /// </summary>
        private Dictionary<string, ObservableCollection<PropertyNodeItem>> _typeAndChildNodeItemList = new Dictionary<string, ObservableCollection<PropertyNodeItem>>();
        public ComponentCrossLayerCopyWnd(Document doc, List<Element> elems)
        {
            InitializeComponent();
            _doc = doc;
            _elems = elems;
            _cancelBtn.Click += (sender, e) => Close();
        }

        public ExternalEvent CreateEvent { get; set; }

        public ExternalEvent ModifyEvent { get; set; }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        public string GetJsonString()
        {
            // Output covers every type, not just the selected one, so floors ticked under an
            // earlier selection are included.
            return JsonConvert.SerializeObject(_typeAndChildNodeItemList);
        }

        private void frmBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitWnd();
        }

        private void InitWnd()
        {
            // GenLevel is the level the active view is generated from, so the window expects a
            // view tied to a level, such as a plan.
            var curLevelName = _doc.ActiveView.GenLevel.Name;
            List<string> floorSlabTypes = new List<string>();
            foreach (var elem in _elems)
            {
                var strInfo = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                FloorSlabInfoData floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(strInfo);
                // Slabs without a component code or without stored data are skipped, so only coded
                // types can be copied.
                if (string.IsNullOrEmpty(floorSlabInfo?.ComponentCode))
                {
                    continue;
                }
                var typeName = floorSlabInfo.FloorSlabType.Name;
                if (!floorSlabTypes.Contains(typeName))
                {
                    floorSlabTypes.Add(typeName);
                }
            }

            // With no coded types the trees stay empty, and Apply still raises CreateEvent, with
            // GetJsonString returning "{}".
            if (floorSlabTypes.Count == 0)
            {
                return;
            }

            var projectStr = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
            if (string.IsNullOrEmpty(projectStr))
            {
                MessageBox.Show("获取项目信息失败");
                return;
            }

            var projectInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectStr);
            var projectCode = projectInfo["projectCode"];
            var buildNumber = projectInfo["buildingNo"];
            var nodeItems = new List<PropertyNodeItem>();
            foreach (var typeName in floorSlabTypes)
            {
                var observeNodeItems = new ObservableCollection<PropertyNodeItem>();
                //检索是否已经设置标准层
                List<string> levelNames = new List<string>();
                // Each row's "standardlayerid" holds a level name, which is compared with the
                // current level below.
                var searchInfo = SqlHelper.StandardFloorSearch(this, projectCode, buildNumber, typeName);
                foreach (var level in searchInfo)
                {
                    string levelName = level["standardlayerid"];
                    // Drops the current level and repeated names. For example, rows L1, L2, L2, L3
                    // with current level L2 give L1 and L3.
                    if (curLevelName.Equals(levelName))
                    {
                        continue;
                    }
                    if (!levelNames.Contains(levelName))
                    {
                        levelNames.Add(levelName);
                        var standNode = new PropertyNodeItem()
                        {
                            DisplayName = levelName,
                            Name = levelName,
                            IsChecked = false,
                        };
                        observeNodeItems.Add(standNode);
                    }
                }
                var node = new PropertyNodeItem()
                {
                    DisplayName = typeName,
                    Name = typeName,
                    Img = Path.Combine(App.Instance.ImagePath, "楼板16.png"),
                    ObservableChildrenNodes = observeNodeItems
                };
                // Add cannot meet a duplicate key here, because floorSlabTypes was made distinct
                // above.
                _typeAndChildNodeItemList.Add(typeName, observeNodeItems);
                nodeItems.Add(node);
            }

            if (nodeItems.Count != 0)
            {
                _typeTreeView.ItemsSource = nodeItems;
                _typeTreeView.UpdateLayout();
                var firstItem = _typeTreeView.ItemContainerGenerator.ContainerFromItem(_typeTreeView.Items[0]) as TreeViewItem;
                // Focusing the first type selects it, so the floor tree shows that type's floors
                // straight away.
                firstItem.Focus();
            }
            
        }

        /// <summary>
        /// 构件类型树状结构
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _typeTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView treeView = sender as TreeView;
            PropertyNodeItem item = treeView.SelectedItem as PropertyNodeItem;
            // A type node's Name is its key in _typeAndChildNodeItemList, so the floor tree is
            // rebound to that type's shared collection.
            _selType = item.Name;
            _standardFloorTreeView.ItemsSource = _typeAndChildNodeItemList[_selType];
        }

        /// <summary>
        /// 单选标准层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _standardFloorChk_Click(object sender, RoutedEventArgs e)
        {
            // Any single tick clears the select-all box, even when every floor ends up ticked.
            _allStandardFloorChk.IsChecked = false;
        }

        /// <summary>
        /// 全选标准层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _allStandardFloorChk_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // Applies only to the currently selected type; other types keep their checks. Without
            // a selected type there is nothing to apply.
            if (_selType == null)
            {
                return;
            }
            foreach (var item in _typeAndChildNodeItemList[_selType])
            {
                // A null (indeterminate) state counts as unchecked and clears every floor of the
                // type.
                if (checkBox.IsChecked == true)
                {
                    item.IsChecked = true;
                }
                else
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 应用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _applyBtn_Click(object sender, RoutedEventArgs e)
        {
            // The queued event runs only after this handler ends, so the window is already closed
            // then, while its fields still hold the choices.
            CreateEvent.Raise();
            Close();
        }
    }
}
