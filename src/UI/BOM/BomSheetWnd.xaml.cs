/*
 * Lets the user pick a component type, its standard floors and the floors that reuse them, plus a
 * save folder, and packs those choices into a JSON string for BOM export. On load, the project
 * code, name and building number come from the document's ProjectInfo global parameter. InitWnd
 * then fills the type tree from the project's BOM component records, keeping each type's distinct
 * floor numbers in _existFloorNums. Selecting a type reloads _standardFloorDic from the
 * standard-floor query and lists that type's floors, and checking a floor adds reuse entries built
 * from _standardFloorDic. The export button raises CreateEvent, and GetJsonString reads the
 * checked boxes of both trees.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.DataUpload;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using altelor.pcbim;

namespace PCBIM.UI.BOM
{
    /// <summary>
    /// BomSheetWnd.xaml 的交互逻辑
    /// </summary>
    public partial class BomSheetWnd : frmBase, IWnd
    {
        private Document _revitDoc;                       //当前操作的文档
        /// <summary>
        /// Set by InitWnd and again by every type selection; GetJsonString sends it as selType
        /// unless the statistics basis panel is visible, in which case the combo box text is sent
        /// instead.
        /// </summary>
        private string _selType;                          //当前选择的构件类型名称
        private string _projectCode;                      //项目编号
        private string _projectName;                      //项目名称
        private string _buildingNum;                      //楼栋编号
        private List<Dictionary<string, string>> _componentTypeInfo;  //项目定义构件类型
        //Key：构件类型；Value：层号，指实际已存在的层号
        private Dictionary<string, List<string>> _existFloorNums = new Dictionary<string, List<string>>();

        //Key：标准层；Value：层号，指实际所对应的标准层
        private Dictionary<string, List<string>> _standardFloorDic = new Dictionary<string,List<string>>();
        //构件信息，主要是查询已用构件类型信息
        private List<BomComponent> _bomComponentInfo = new List<BomComponent>();
        //可复用层集合
        private ObservableCollection<PropertyNodeItem> _reuseFloorNode = new ObservableCollection<PropertyNodeItem>();

        /// <summary>
        /// The document is kept for the Loaded handler, which reads the project info and the file
        /// path from it.
        /// </summary>
        public BomSheetWnd(Document document)
        {
            InitializeComponent();
            _revitDoc = document;
        }

        /// <summary>
        /// Raised by the export button.
        /// </summary>
        public ExternalEvent CreateEvent { get; set; }
        public ExternalEvent ModifyEvent { get; set; }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        /// <summary>
        /// 根据截取到的复用层参数和标准层参数转换为所需的Json字符串
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            List<string> standardFloorsList = new List<string>();
            List<CheckBox> allStandardLevel = WpfPublicHelper.GetChildObjects<CheckBox>(_standardFloorTreeView);
            foreach (CheckBox chk in allStandardLevel)
            {
                if (chk.IsChecked == true)
                    standardFloorsList.Add(chk.Content.ToString());
            }
            // Both floor lists are serialized to JSON text first and stored as string values, so
            // they end up nested. Checking "3" and "3 - 4" gives "standardFloorsStr":"[\"3\"]" and
            // "reuseFloorsStr":"[\"3 - 4\"]", which a reader has to deserialize twice.
            List<string> reuseFloorList = new List<string>();
            List<CheckBox> allReuseLevel = WpfPublicHelper.GetChildObjects<CheckBox>(_reuseFloorTreeView);
            foreach (CheckBox chk in allReuseLevel)
            {
                if (chk.IsChecked == true)
                    reuseFloorList.Add(chk.Content.ToString());
            }
            //创建数据
            Dictionary<string, string> jsonDataValues = new Dictionary<string, string>()
            {
                {"selType", _statBasisPanel.Visibility == Visibility.Visible ? _statBasisCmb.Text : _selType},  {"savePath", _savePathTxt.Text},    //基本数据
                {"proejctName", _projectName},   {"proejctCode", _projectCode},  {"buildingNum", _buildingNum}, //项目信息
                {"standardFloorsStr", JsonConvert.SerializeObject(standardFloorsList)},             //标准层集合
                {"reuseFloorsStr", JsonConvert.SerializeObject(reuseFloorList)},               //复用层集合
            };
            //设置返回值
            return JsonConvert.SerializeObject(jsonDataValues);
        }

        /// <summary>
        /// 窗体加载
        /// 项目编号、项目名称、楼栋编号、项目构件类型、已有层数、当前项目标准层集合
        /// </summary>
        /// <param name="_sender"></param>
        /// <param name="e"></param>
        private void frmBase_Loaded(object _sender, RoutedEventArgs e)
        {
            //获取项目信息参数
            string projectInfoStr = RvModify.GetGlobalParameterValue(_revitDoc, "ProjectInfo");
            // If ProjectInfo is empty, the three project fields stay null and InitWnd still runs,
            // querying components with a null project code.
            if (!string.IsNullOrEmpty(projectInfoStr))
            {
                // The stored JSON must hold the projectCode, projectName and buildingNo keys; the
                // dictionary indexer throws KeyNotFoundException for a missing key.
                var projectInfos = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectInfoStr);
                _projectCode = projectInfos["projectCode"];   //项目编号
                _projectName = projectInfos["projectName"];  //项目名称
                _buildingNum = projectInfos["buildingNo"];    //楼栋编号
            }
            else { MessageBox.Show("项目信息参数获取失败"); }
            //初始化保存路径
            string savePath = _revitDoc.PathName;
            // An unsaved document has an empty PathName, and a path without a folder (such as a
            // cloud model's), leaving the save path box blank. For "D:\a\b.rvt" the default
            // folder becomes "D:\a".
            if (!string.IsNullOrEmpty(savePath) && savePath.Contains("\\"))
            {
                int num = savePath.LastIndexOf("\\");
                savePath = savePath.Substring(0, num);
                _savePathTxt.Text = savePath;
            }
            //初始化窗体
            InitWnd();
        }

        /// <summary>
        /// 窗体初始化
        /// </summary>
        private void InitWnd()
        {
            //获取项目定义构件类型
            _componentTypeInfo = SqlHelper.GetAllTypeInfo(this);
            // Holds distinct type names in the order they first appear in the component records;
            // they become the type tree's items.
            List<string> componentTypes = new List<string>();      //楼板数据中存在的类型信息
            //获取当前项目构件信息
            _bomComponentInfo = SqlHelper.GetBomComponentInfo(this, _projectCode, _buildingNum, null, null);
            // Each record adds its type once and its floor number once under that type. Records
            // (A,1), (A,2), (A,1), (B,1) give the types [A, B] and _existFloorNums {A: [1, 2], B:
            // [1]}.
            foreach (BomComponent component in _bomComponentInfo)
            {
                string currentType = component.Name;
                if (!componentTypes.Contains(currentType))
                    componentTypes.Add(currentType);
                //填充实际层号
                string floorNum = component.LayerNum;
                if (_existFloorNums.ContainsKey(currentType))
                {
                    var nums = _existFloorNums[currentType];
                    if (!nums.Contains(floorNum))
                        nums.Add(floorNum);
                }
                else { _existFloorNums.Add(currentType, new List<string>() { floorNum }); }
            }
            //过滤构件类型是否已存在
            if (componentTypes.Count != 0)
            {
                List<PropertyNodeItem> data = new List<PropertyNodeItem>();
                foreach(string s in componentTypes)
                {
                    PropertyNodeItem child = new PropertyNodeItem()
                    {
                        DisplayName = s,
                        Name = s,
                        Img = Path.Combine(App.Instance.ImagePath, "楼板16.png"),
                    };
                    data.Add(child);
                }
                if(data.Count != 0)
                {
                    _typeTreeView.ItemsSource = data;
                    // The containers are made by a layout pass, which has not run yet right after
                    // ItemsSource is set.
                    _typeTreeView.UpdateLayout();
                    // Items[0] exists because data is non-empty. Focusing a TreeViewItem selects
                    // it, which raises SelectedItemChanged and loads the first type's floors.
                    var myTreeViewItem = _typeTreeView.ItemContainerGenerator.ContainerFromItem(_typeTreeView.Items[0]) as TreeViewItem;
                    myTreeViewItem.Focus();
                    _selType = data.FirstOrDefault().DisplayName;
                }
            }
        }

        /// <summary>
        /// 构件的类型的节点值改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _typeTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //获取当前节点的类型
            TreeView current = sender as TreeView;
            PropertyNodeItem node = current.SelectedItem as PropertyNodeItem;  //当前选择节点

            _selType = node.DisplayName;
            //根据选中的节点名称查询标准层
            List<Dictionary<string, string>> standardDetails = SqlHelper.StandardFloorSearch(this, _projectCode, _buildingNum, _selType);
            // Both containers are rebuilt for the new type; the reuse list is emptied because the
            // new standard floor boxes start unchecked.
            _standardFloorDic.Clear();  _reuseFloorNode.Clear();    //初始化容器变量和可复用层集合
            // Groups the query rows by standard floor. Rows (floor 3, std 3), (4, 3), (5, 3) give
            // {"3": ["3", "4", "5"]}. A standard floor box yields reuse floors only when its floor
            // number equals one of these keys.
            foreach(Dictionary<string, string> standard in standardDetails)
            {
                string floorNum = standard["floorno"];      //层号
                string standardFloor = standard["standardlayerid"];  //标准层

                if (!_standardFloorDic.ContainsKey(standardFloor))
                    _standardFloorDic.Add(standardFloor, new List<string>() { floorNum });
                else
                {
                    List<string> floorNums = _standardFloorDic[standardFloor];
                    floorNums.Add(floorNum);
                    _standardFloorDic[standardFloor] = floorNums;
                }
            }
            //填充标准层数据
            List<PropertyNodeItem> floorNode = new List<PropertyNodeItem>();
            // The standard floor tree lists every existing floor of the selected type, not only
            // the keys of _standardFloorDic. Floors that are not keys add nothing when checked.
            foreach(var item in _existFloorNums)
            {
                if (_selType.Equals(item.Key))
                {
                    foreach (string pp in item.Value)
                    {
                        PropertyNodeItem child1 = new PropertyNodeItem() { DisplayName = pp, Name = pp };
                        floorNode.Add(child1);
                    }
                    break;
                }
            }
            _standardFloorTreeView.ItemsSource = floorNode;
            // The new boxes all start unchecked, so both select-all boxes are cleared to match.
            _allStandardFloorChk.IsChecked = false;
            _allReuseFloorChk.IsChecked = false;
        }

        /// <summary>
        /// 标准层选择框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _standardFloorChk_Click(object sender, RoutedEventArgs e)
        {
            CheckBox sleft = sender as CheckBox;  //当前选择
            string content = sleft.Content.ToString();
            // Content is the floor number the box shows, and it is used as the key into
            // _standardFloorDic.
            if (sleft.IsChecked == true)
                SetCheckReuseSource(content);
            else
                SetUncheckReuseSource(content);

            // A single click can break a full selection, and the reuse list has just changed, so
            // both select-all boxes are cleared.
            _allStandardFloorChk.IsChecked = false;
            _allReuseFloorChk.IsChecked = false;
        }

        /// <summary>
        /// 设置选中复用层逻辑
        /// </summary>
        /// <param name="level"></param>
        private void SetCheckReuseSource(string level)
        {
            // A checked floor that is not itself a standard floor of this type has no reuse
            // floors.
            if (!_standardFloorDic.ContainsKey(level))
                return;
            List<string> floorNums = _standardFloorDic[level];
            foreach(string num in floorNums)
            {
                // The standard floor's own row is skipped. For {"3": ["3", "4", "5"]}, checking 3
                // adds "3 - 4" and "3 - 5".
                if (level.Equals(num))
                    continue;
                PropertyNodeItem child1 = new PropertyNodeItem() { DisplayName = level + " - " + num, Name = level + " - " + num, };
                _reuseFloorNode.Add(child1);
            }
            _reuseFloorTreeView.ItemsSource = _reuseFloorNode;
        }

        /// <summary>
        /// 设置取消选中复用层逻辑
        /// </summary>
        /// <param name="level"></param>
        private void SetUncheckReuseSource(string level)
        {
            // Walks backward so that RemoveAt does not shift entries still to be visited. The text
            // before the first '-' is trimmed and compared, so "3 - 4" is removed when 3 is
            // unchecked.
            for (int r = _reuseFloorNode.Count - 1; r >= 0; r--)
            {
                PropertyNodeItem item = _reuseFloorNode[r];
                string first = item.DisplayName.Split('-').FirstOrDefault().Trim();
                if (first.Equals(level))
                {
                    _reuseFloorNode.RemoveAt(r);
                }
            }
            _reuseFloorTreeView.ItemsSource = _reuseFloorNode;
        }

        /// <summary>
        /// 复用层全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _allReuseFloorChk_Click(object sender, RoutedEventArgs e)
        {
            CheckBox schk = sender as CheckBox;
            List<CheckBox> chkLefts = WpfPublicHelper.GetChildObjects<CheckBox>(_reuseFloorTreeView);
            // Setting IsChecked in code does not raise Click, so the reuse boxes changed here do
            // not run _reuseFloorChk_Click and do not clear this select-all box.
            if (schk.IsChecked == true)
            {
                foreach (CheckBox chk in chkLefts)
                    chk.IsChecked = true;
            }
            else
            {
                foreach (CheckBox chk in chkLefts)
                    chk.IsChecked = false;
            }
        }

        /// <summary>
        /// 导出BOM表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _exportBomSheetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Raise only queues the request; Revit calls the event's handler later, when it is
            // idle, and this window stays open.
            CreateEvent.Raise();
        }

        /// <summary>
        /// 标准层全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _allStandardFloorChk_Click(object sender, RoutedEventArgs e)
        {
            CheckBox schk = sender as CheckBox;
            //首先清空可复用层集合
            _reuseFloorNode.Clear();
            // Clearing first stops floors that were already checked from being added twice when
            // checking all. When unchecking all, the clear has already emptied the list, so the
            // SetUncheckReuseSource calls find nothing to remove.
            List<CheckBox> chkLefts = WpfPublicHelper.GetChildObjects<CheckBox>(_standardFloorTreeView);
            if (schk.IsChecked == true)
            {
                foreach (CheckBox chk in chkLefts)
                {
                    // Setting IsChecked in code raises no Click, so _standardFloorChk_Click does
                    // not run and the reuse entries are added here instead.
                    chk.IsChecked = true;
                    SetCheckReuseSource(chk.Content.ToString());
                }
            }
            else
            {
                foreach (CheckBox chk in chkLefts)
                {
                    chk.IsChecked = false;
                    SetUncheckReuseSource(chk.Content.ToString());
                }
            }
        }

        /// <summary>
        /// 选择路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _selectPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
            folder.Description = "选择保存路径";
            // A cancelled dialog leaves the previous save path in the text box.
            if (folder.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                MessageBox.Show("选择路径为空");
                return;
            }
            else
                _savePathTxt.Text = folder.SelectedPath;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 复用层选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _reuseFloorChk_Click(object sender, RoutedEventArgs e)
        {
            // After a click on a single reuse box the set may no longer be complete, so the
            // select-all box is cleared.
            _allReuseFloorChk.IsChecked = false;
        }
    }
}
