/*
 * Lets the user pick a floor slab type and then asks Revit, through external events, to generate
 * or clear component codes for it. On load it fills the project fields from the JSON in the
 * "ProjectInfo" global parameter. It lists the distinct slab types found in the slabs' stored data
 * and preselects the first type and its code prefix. Choosing a leaf in the tree changes the type
 * and prefix. Each button queries the standard-floor rows for project, building and type, keeps
 * them in _standardFloorInfo, and raises its event. GetJsonString packs the form values and those
 * rows into one JSON object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Public;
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

using PCBIM.Helper.RvControl;
using TextBox = System.Windows.Controls.TextBox;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// 生成和清除构件编码的窗口
    /// </summary>
    public partial class ComponentCodeWnd: frmBase, IWnd
    {
        private Document _doc;
        /// <summary>
        /// Name of the chosen slab type. It stays null when no slab has readable data, and both
        /// buttons refuse to act while it is null or empty.
        /// </summary>
        private string _selType;
        /// <summary>
        /// JSON array of standard-floor rows. Only the button handlers set it, just before raising
        /// an event, so it is null until one of them has run with a non-empty result.
        /// </summary>
        private string _standardFloorInfo;
        /// <summary>
        /// Rows from SqlHelper.GetAllTypeInfo, read here through the keys "typename" and "acronym"
        /// to map a slab type name to its code prefix.
        /// </summary>
        private List<Dictionary<string,string>> _componentTypeInfo;
        public ComponentCodeWnd(Document document)
        {
            InitializeComponent();
            _doc = document;
        }

        /// <summary>
        /// 生成编码
        /// </summary>
        public ExternalEvent CreateEvent { get; set; }

        /// <summary>
        /// 清除编码
        /// </summary>
        public ExternalEvent ModifyEvent { get; set; }

        /// <summary>
        /// 是否已经登录
        /// </summary>
        /// <returns></returns>
        public bool IsLogin()
        {
            return CheckLogin();
        }

        /// <summary>
        /// Builds a flat string-to-string object from the form. typeCode stays empty when no type
        /// row matches _selType. The bool? from the check box gives "True", "False", or an empty
        /// string when it is null.
        /// </summary>
        public string GetJsonString()
        {
            string typeCode = "";
            var typeInfos = SqlHelper.TypeInfoSearch(this,_selType);
            if (typeInfos.Count != 0)
            {
                // When several rows match, only the first row's "typecode" is used.
                typeCode = typeInfos.FirstOrDefault()["typecode"];
            }
            // _standardFloorInfo is already JSON, so it goes in as an escaped string value rather
            // than a nested array, and readers must parse it a second time.
            Dictionary<string, string> viewInfo = new Dictionary<string, string>
            {
                ["projectCode"] = _projectCodeTxt.Text,
                ["buildingNum"] = _buildingNumTxt.Text,
                ["selType"] = _selType,
                ["codePrifix"] = _codePrifixTxt.Text,
                ["codeNum"] =_codeNumTxt.Text,
                ["typeCode"] = typeCode,
                ["isDisplayWeight"] = _isDisplayWeightChk.IsChecked.ToString(),
                ["standardFloorInfo"] = _standardFloorInfo
            };
            return JsonConvert.SerializeObject(viewInfo);
        }

        private void frmBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitWnd();
        }

        private void InitWnd()
        {
            // The parameter must hold a JSON object with the keys projectName, projectCode and
            // buildingNo, because the indexers below throw when a key is missing.
            var projectStr = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
            if (!string.IsNullOrEmpty(projectStr))
            {
                var projectInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectStr);
                _projectNameTxt.Text = projectInfo["projectName"];
                _projectCodeTxt.Text = projectInfo["projectCode"];
                _buildingNumTxt.Text = projectInfo["buildingNo"];
            }
            else
            {
                // Loading goes on after this message, so the project text boxes keep their
                // designed defaults and later queries use those values.
                TaskDialog.Show("Revit", "项目信息参数获取失败！");
            }

            _componentTypeInfo = SqlHelper.GetAllTypeInfo(this);
            List<string> floorSlabTypes = new List<string>();
            var collector = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB);
            // With no slab elements the tree stays empty and _selType stays null.
            if (collector.Count == 0)
            {
                return;
            }
            foreach (var elem in collector)
            {
                // A slab without schema data is skipped.
                var strInfo = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                FloorSlabInfoData floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(strInfo);
                if (floorSlabInfo == null)
                {
                    continue;
                }
                var typeName = floorSlabInfo.FloorSlabType.Name;
                // Keeps each type name once, in the order the slabs are met, and that order
                // becomes the tree order.
                if (!floorSlabTypes.Contains(typeName))
                {
                    floorSlabTypes.Add(typeName);
                }
            }

            var nodeItems = new List<PropertyNodeItem>();
            foreach (var typeName in floorSlabTypes)
            {
                var node = new PropertyNodeItem()
                {
                    DisplayName = typeName,
                    Name = typeName,
                    Img = Path.Combine(App.Instance.ImagePath, "楼板16.png"),
                };
                nodeItems.Add(node);
            }

            _selType = floorSlabTypes.FirstOrDefault();
            // Exact, case-sensitive name match. If no row matches, the prefix box keeps its
            // previous text.
            foreach (var typeInfo in _componentTypeInfo)
            {
                var typeName = typeInfo["typename"];
                if (typeName.Equals(_selType))
                {
                    var codePrefix = typeInfo["acronym"];
                    _codePrifixTxt.Text = codePrefix;
                    break;
                }
            }
            
            _typeTreeView.ItemsSource = nodeItems;
            // The containers are made by a layout pass, which has not run yet right after
            // ItemsSource is set.
            _typeTreeView.UpdateLayout();
            // In WPF, focusing a TreeViewItem selects it, which raises SelectedItemChanged and
            // repeats the prefix lookup for the first type.
            var firstItem = _typeTreeView.ItemContainerGenerator.ContainerFromItem(_typeTreeView.Items[0]) as TreeViewItem;
            firstItem.Focus();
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
            // Only childless nodes count as a type choice, so clicking a parent leaves the current
            // type and prefix unchanged.
            if (item.ChildrenNodes.Count == 0)
            {
                _selType = item.DisplayName;
                //编码前缀
                foreach (var typeInfo in _componentTypeInfo)
                {
                    var typeName = typeInfo["typename"];
                    if (typeName.Equals(_selType))
                    {
                        var codePrefix = typeInfo["acronym"];
                        _codePrifixTxt.Text = codePrefix;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 清除编码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _clearCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_selType))
            {
                MessageBox.Show("请选择构件类型");
                return;
            }

            // The query takes the current text of the project and building boxes, so edits made by
            // the user change which rows come back.
            var strInfos =
                SqlHelper.StandardFloorSearch(this, _projectCodeTxt.Text, _buildingNumTxt.Text, this._selType);
            if (strInfos.Count != 0)
            {
                _standardFloorInfo = JsonConvert.SerializeObject(strInfos);
                // Raise only queues the event, and Revit runs its handler later in API context,
                // after this click handler has returned.
                ModifyEvent.Raise();;
            }
            else
            {
                MessageBox.Show("标准层设置为空");
            }
            
        }

        /// <summary>
        /// 生成编码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _codeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_selType))
            {
                MessageBox.Show("请选择构件类型");
                return;
            }
            var strInfos = SqlHelper.StandardFloorSearch(this, _projectCodeTxt.Text,_buildingNumTxt.Text, this._selType);
            if (strInfos.Count != 0)
            {
                _standardFloorInfo = JsonConvert.SerializeObject(strInfos);
                // Same flow as clearing, but it raises CreateEvent. Both events see the same
                // GetJsonString output.
                CreateEvent.Raise();
            }
            else
            {
                MessageBox.Show("请设置标准层");
            }
            
            
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
