/*
 * Lists the floor slab types used in the document and, for each type, the standard floors recorded
 * for the project and building, so the user can mark which standard floors to upload. InitWnd
 * reads the JSON stored on every slab element and keeps the distinct type names of slabs that have
 * a component code. It then builds one child collection per type from the standard-floor query.
 * Each collection is shared by its tree node and by _typeAndChildNodeItemList, so selecting a type
 * shows it, select-all edits it, and GetJsonString serializes the whole dictionary. The apply
 * button raises CreateEvent and closes the window.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using altelor.pcbim;

namespace PCBIM.UI.BOM
{
    /// <summary>
    /// BoM上传窗口
    /// </summary>
    public partial class DataUploadWnd : frmBase, IWnd
    {
        private Document _doc;          //文档
        private string _selType;        //选择构件类型

        /// <summary>
        /// Maps each type name to the same child collection its tree node holds, so an IsChecked
        /// change on a node is seen through either path. Type names are made distinct before
        /// insertion, so Add never meets a duplicate key.
        /// </summary>
        private Dictionary<string, ObservableCollection<PropertyNodeItem>> _typeAndChildNodeItemList = new Dictionary<string, ObservableCollection<PropertyNodeItem>>();

        public DataUploadWnd(Document document)
        {
            InitializeComponent();
            _doc = document;

            _cancelBtn.Click += (sender, e) => Close();
        }

        /// <summary>
        /// 数据处理的外部事件
        /// </summary>
        public ExternalEvent CreateEvent { get; set; }

        public ExternalEvent ModifyEvent { get; set; }

        /// <summary>
        /// 是否已登录
        /// </summary>
        /// <returns></returns>
        public bool IsLogin()
        {
            return CheckLogin();
        }

        /// <summary>
        /// 通过截取标准层参数的树节点转化为Json字符串
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            // Produces type name to array of node objects, e.g.
            // {"A":[{"DisplayName":"3",...,"IsChecked":true,...}]}. Every type and every standard
            // floor is included, checked or not, so a reader selects by IsChecked.
            string getValue = JsonConvert.SerializeObject(_typeAndChildNodeItemList);
            return getValue;
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitWnd();
        }

        /// <summary>
        /// 窗口初始化
        /// </summary>
        private void InitWnd()
        {
            //获取若定义层中已有的构件类型参数
            List<string> Components = new List<string>();
            //从Doc中获取所有的楼板
            List<Element> ModelLines = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB);
            //筛选获取构件类型
            foreach (Element e in ModelLines)
            {
                //读取json
                string jsonStr = RvModify.ReadDataInInstance(e, FloorSlabPublic.SCHEMADATANAME);
                //反序列化
                FloorSlabInfoData slabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);

                // Slabs without a component code or without stored data are skipped.
                if (string.IsNullOrEmpty(slabInfo?.ComponentCode))
                    continue;
                // FloorSlabType must be non-null whenever ComponentCode is set. The type's name,
                // not the component code, is what groups slabs here.
                string modelName = slabInfo.FloorSlabType.Name;
                if (!Components.Contains(modelName))
                    Components.Add(modelName);
            }
            //当存在构件类型时
            if (Components.Count != 0)
            {
                //先获取项目信息（项目编号、楼栋编号）
                string projectInfoStr = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
                // Project info is read only when at least one slab with a component code exists;
                // otherwise the tree stays empty.
                if (string.IsNullOrEmpty(projectInfoStr))
                { MessageBox.Show("获取项目信息失败"); return; }
                var projectInfos = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectInfoStr);
                string projectCode = projectInfos["projectCode"];
                string buildingNum = projectInfos["buildingNo"];
                //给树视图添加数据
                List<PropertyNodeItem> node = new List<PropertyNodeItem>();
                foreach (var deco in Components)
                {
                    ObservableCollection<PropertyNodeItem> children = new ObservableCollection<PropertyNodeItem>();
                    List<string> existChildNames = new List<string>();
                    //查询该划分类型存在的标准层级
                    List<Dictionary<string, string>> results = SqlHelper.StandardFloorSearch(this, projectCode, buildingNum, deco);
                    // Several rows share a standard floor id, one for each floor it covers.
                    // existChildNames keeps one child per id, in first-seen order.
                    foreach (Dictionary<string, string> currentStandard in results)
                    {
                        var standardType = currentStandard["standardlayerid"];        //标准层配件的名称
                        if (!existChildNames.Contains(standardType))
                        {
                            existChildNames.Add(standardType);
                            PropertyNodeItem child1 = new PropertyNodeItem()
                            {
                                DisplayName = standardType,
                                Name = standardType,
                                IsChecked = false,
                            };
                            children.Add(child1);
                        }
                    }
                    PropertyNodeItem child = new PropertyNodeItem()
                    {
                        DisplayName = deco,
                        Name = deco,
                        Img = System.IO.Path.Combine(App.Instance.ImagePath, "楼板16.png"),
                        ObservableChildrenNodes = children
                    };
                    _typeAndChildNodeItemList.Add(deco, children);
                    node.Add(child);
                }
                if (node.Count != 0)
                {
                    //给树视图添加数据
                    _typeTreeView.ItemsSource = node;
                    // The containers are made by a layout pass, which has not run yet right after
                    // ItemsSource is set.
                    _typeTreeView.UpdateLayout();
                    // Items[0] exists because node is non-empty. Focusing the item selects it,
                    // which raises SelectedItemChanged and shows that type's standard floors.
                    var myTreeViewItem = _typeTreeView.ItemContainerGenerator.ContainerFromItem(_typeTreeView.Items[0]) as TreeViewItem;
                    myTreeViewItem.Focus();
                }
            }
        }

        /// <summary>
        /// 树节点构件类型值改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _typeTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //获取当前节点的类型
            TreeView tree = sender as TreeView;
            // Name equals the dictionary key set in InitWnd, so the lookup finds the collection.
            _selType = (tree.SelectedItem as PropertyNodeItem).Name;
            _standardFloorTreeView.ItemsSource = _typeAndChildNodeItemList[_selType];
        }

        /// <summary>
        /// 树节点构件类型标准层级单选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _standardFloorChk_Click(object sender, RoutedEventArgs e)
        {
            // A single click may break a full selection, so the select-all box is cleared.
            _allStandardFloorChk.IsChecked = false;       //全选取消选择
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _allStandardFloorChk_Click(object sender, RoutedEventArgs e)
        {
            CheckBox schk = sender as CheckBox;
            // Without a selected type there is nothing to apply.
            if (_selType == null)
            {
                return;
            }
            // Only the selected type's nodes change; the other types keep their states.
            foreach (PropertyNodeItem pn in _typeAndChildNodeItemList[_selType])
            {
                if (schk.IsChecked == true)
                {
                    pn.IsChecked = true;
                }
                else
                {
                    pn.IsChecked = false;
                }
            }
            // The nodes raise no change notice, so the boxes are redrawn from them.
            _standardFloorTreeView.Items.Refresh();
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _applyBtn_Click(object sender, RoutedEventArgs e)
        {
            // Raise only queues the request, and Revit runs the handler when it is idle, which may
            // be after Close has run.
            CreateEvent.Raise();
            Close();
        }
    }
}
