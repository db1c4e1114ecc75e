/*
 * A Revit-hosted WPF window that lets the user mark, per component type, which floors of a
 * building are standard floors and which standard floor each other floor follows. It loads a
 * two-level type tree from the database and reads the project code and building number from the
 * document's "ProjectInfo" global parameter. Selecting a leaf type fills the grid from saved rows
 * or from default building-floor rows. It then colours each standard floor with the next even
 * palette colour and each dependent floor with the odd colour after its parent's. The project
 * code, building number, selected type and bound row collection set in these steps are the keys
 * that save and reset use.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper.Revit;
using PCBIM.Helper.RvControl;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using altelor.pcbim;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// StandardFloorSetWnd.xaml 的交互逻辑
    /// </summary>
    public partial class StandardFloorSetWnd : frmBase, IWnd
    {
        /// <summary>
        /// Revit document given to the constructor; only its "ProjectInfo" global parameter is
        /// read.
        /// </summary>
        private Document _doc = null;
        /// <summary>
        /// Project code and building number come from the ProjectInfo JSON and key every SqlHelper
        /// query; they stay null if that parameter is empty.
        /// </summary>
        private string _projectCode;
        private string _buildingNum;
        /// <summary>
        /// DisplayName of the last selected leaf type; it stays null until a leaf is chosen, and
        /// save and reset query with whatever value it holds.
        /// </summary>
        private string _selType;
        /// <summary>
        /// Rows from GetAllTypeInfo; InitWnd reads the keys typelevel, id, typename and parentid
        /// from each.
        /// </summary>
        private List<Dictionary<string, string>> _componentTypeInfo;
        /// <summary>
        /// The same instance is bound as the grid's ItemsSource, so the edits made in the grid are
        /// what save writes.
        /// </summary>
        private ObservableCollection<StandardFloorInfo> _selStandardFloorInfos = new ObservableCollection<StandardFloorInfo>();
        /// <summary>
        /// Index into WpfColor.Colors for the next standard floor, stepped by 2 so the odd index
        /// after it stays free for that floor's dependents: 0, 2, …, 18, then back to 0. It is not
        /// reset when another type is selected.
        /// </summary>
        private int _selColorIndex = 0;


        /// <summary>
        /// Only stores the document; data loading waits for the Loaded event.
        /// </summary>
        public StandardFloorSetWnd(Document doc)
        {
            InitializeComponent();
            _doc = doc;
        }

        public ExternalEvent CreateEvent { get; set; }
        public ExternalEvent ModifyEvent { get; set; }

        public bool IsLogin()
        {
            return base.CheckLogin();
        }


        /// <summary>
        /// 获取构件图元回传的Json参数
        /// </summary>
        /// <returns></returns>
        public string GetJsonString()
        {
            TaskDialog.Show("Revit", "获取json测试");
            return null;
        }


        /// <summary>
        /// Loading runs only after CheckLogin passes; otherwise the tree and grid stay empty and
        /// the project keys stay null.
        /// </summary>
        private void frmBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (base.CheckLogin())
            {
                InitWnd();
            }
        }

        /// <summary>
        /// Builds the tree in two passes, so a child row can appear before its parent in the query
        /// result.
        /// </summary>
        private void InitWnd()
        {
            _componentTypeInfo = SqlHelper.GetAllTypeInfo(this);

            // First pass: every level-0 row becomes a root node keyed by its id.
            Dictionary<string, PropertyNodeItem> dicTypeName = new Dictionary<string, PropertyNodeItem>();
            foreach (Dictionary<string, string> dic in _componentTypeInfo)
            {
                string typeLevel = dic["typelevel"];
                if (typeLevel.Equals("0"))
                {
                    string id = dic["id"];
                    PropertyNodeItem item = new PropertyNodeItem
                    {
                        DisplayName = dic["typename"],
                        Name = dic["typename"],
                        Img = Path.Combine(App.Instance.ImagePath, "楼板16.png")
                    };
                    dicTypeName.Add(id, item);
                }
            }
            // Second pass: every other row is attached under the root whose id equals its
            // parentid. The lookup is only among roots, so a parentid that is not a level-0 id
            // throws KeyNotFoundException.
            foreach (Dictionary<string, string> dic in _componentTypeInfo)
            {
                string typeLevel = dic["typelevel"];
                if (!typeLevel.Equals("0"))
                {
                    string parentId = dic["parentid"];
                    PropertyNodeItem parentItem = dicTypeName[parentId];
                    PropertyNodeItem item = new PropertyNodeItem
                    {
                        DisplayName = dic["typename"],
                        Name = dic["typename"],
                        Img = ""
                    };
                    parentItem.ChildrenNodes.Add(item);
                }
            }

            List<PropertyNodeItem> items = new List<PropertyNodeItem>();
            foreach (KeyValuePair<string, PropertyNodeItem> pair in dicTypeName)
            {
                items.Add(pair.Value);
            }
            _typeTreeView.ItemsSource = items;

            // The parameter holds a JSON object with the keys projectCode, projectName, buildingNo
            // and floorNum.
            string strProjectInfo = RvModify.GetGlobalParameterValue(_doc, "ProjectInfo");
            if (!string.IsNullOrEmpty(strProjectInfo))
            {
                Dictionary<string, string> projectInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(strProjectInfo);
                _projectCode = projectInfo["projectCode"];
                _projectNameTxt.Text = projectInfo["projectName"];
                _buildingNum = projectInfo["buildingNo"];
                _buildingTotalNumTxt.Text = projectInfo["floorNum"];

                _projectCodeTxt.Text = _projectCode;
                _buildingNumTxt.Text = _buildingNum;
            }
            else
            {
                TaskDialog.Show("Revit", "项目信息参数获取失败！");
            }
        }

        //选择类型
        private void _typeTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView _selTreeView = sender as TreeView;
            PropertyNodeItem _selItem = _selTreeView.SelectedItem as PropertyNodeItem;

            // Only a node with no children loads the grid. Selecting a root leaves _selType and
            // the rows unchanged, yet the recolouring loop below still runs over the current rows.
            if (_selItem.ChildrenNodes.Count == 0)
            {
                _selType = _selItem.DisplayName;

                List<Dictionary<string, string>> standardFloorInfos = SqlHelper.StandardFloorSearch(this, _projectCode, _buildingNum, _selType);
                // 数据库中没有相关记录
                if (standardFloorInfos.Count == 0) 
                {
                    // No saved rows for this type, so defaults are built from the building's floor
                    // list.
                    ObservableCollection<StandardFloorInfo> floorInfos = GetInitStandardFloorInfo();
                    _standardFloorInfoDG.ItemsSource = floorInfos;
                    _selStandardFloorInfos = floorInfos;
                }
                else
                {
                    ObservableCollection<StandardFloorInfo> floorInfos = GetStandardFloorInfo(standardFloorInfos);
                    _standardFloorInfoDG.ItemsSource = floorInfos;
                    _selStandardFloorInfos = floorInfos;
                }
            }

            // Each row's parent-floor combobox gets a one-item list holding its stored ParentFloor
            // so the value shows; opening the dropdown later replaces this list.
            for (int i = 0; i < _selStandardFloorInfos.Count; i++) 
            {
                List<string> items = new List<string>();
                items.Add(_selStandardFloorInfos[i].ParentFloor);
                ComboBox cellCommbx = _standardFloorInfoDG.GetCell(i);
                cellCommbx.ItemsSource = items;
                cellCommbx.SelectedIndex = 0;

                if (_selStandardFloorInfos[i].IsStandardFloor.Equals("是"))
                {
                    DataGridRow dataGridRow = _standardFloorInfoDG.GetRow(i);
                    dataGridRow.Background = WpfColor.Colors[_selColorIndex];
                    if (_selColorIndex != 18)
                    {
                        _selColorIndex += 2;
                    }
                    else 
                    {
                        _selColorIndex = 0;
                    }
                }
                else 
                {
                    string parentFloor = _selStandardFloorInfos[i].ParentFloor;
                    if (!string.IsNullOrEmpty(parentFloor))
                    {
                        // "3F" becomes 3 and selects row 2, which relies on row i holding floor
                        // i+1. Example: a parent at Colors[4] gives this row Colors[5]. If the
                        // parent row is later in the grid and not yet coloured, IndexOf returns -1
                        // and this row gets Colors[0].
                        int parentIndex = int.Parse(parentFloor.Replace("F", ""));
                        DataGridRow parentRow = _standardFloorInfoDG.GetRow(parentIndex - 1);
                        Brush brush = parentRow.Background;
                        int brushIndex = WpfColor.Colors.IndexOf(brush);
                        _standardFloorInfoDG.GetRow(i).Background = WpfColor.Colors[brushIndex + 1];
                    }
                }
            }
        }

        //获取显示内容(初始化数据)
        private ObservableCollection<StandardFloorInfo> GetInitStandardFloorInfo()
        {
            // One row per building floor, with "F" appended to the floor number and marked "否". Id
            // and ParentFloor are left unset, so saving these rows deletes nothing first.
            ObservableCollection<StandardFloorInfo> floorInfos = new ObservableCollection<StandardFloorInfo>();

            List<Dictionary<string, string>> buildingFloors = SqlHelper.BuildingInfoSearch(this, _projectCode, _buildingNum);
            if (buildingFloors.Count != 0)
            {
                foreach (Dictionary<string, string> dic in buildingFloors)
                {
                    StandardFloorInfo floorInfo = new StandardFloorInfo();
                    floorInfo.FloorId = dic["id"];
                    floorInfo.FloorNum = dic["floorno"] + "F";
                    floorInfo.FloorHeight = dic["floorheight"];
                    floorInfo.StructureElevation = dic["elevation"];
                    floorInfo.IsStrengthenArea = dic["strengthenarea"];
                    floorInfo.IsStandardFloor = "否";
                    floorInfos.Add(floorInfo);
                }
            }
            return floorInfos;
        }

        //获取显示内容
        private ObservableCollection<StandardFloorInfo> GetStandardFloorInfo(List<Dictionary<string, string>> infos)
        {
            // Maps stored columns to grid rows. A flag equal to "false" becomes "否" and any other
            // value becomes "是". Unlike the default rows, floorno is used as stored with no suffix
            // added.
            ObservableCollection<StandardFloorInfo> floorInfos = new ObservableCollection<StandardFloorInfo>();

            foreach (Dictionary<string, string> dic in infos)
            {
                StandardFloorInfo floorInfo = new StandardFloorInfo();
                floorInfo.Id = dic["id"];
                floorInfo.FloorId = dic["floorid"];
                floorInfo.FloorNum = dic["floorno"];
                floorInfo.IsStandardFloor = dic["isstandardlayer"].Equals("false") ? "否" : "是";
                floorInfo.FloorHeight = dic["layerheight"];
                floorInfo.StructureElevation = dic["elevation"];
                floorInfo.IsStrengthenArea = dic["isreinforcearea"].Equals("false") ? "否" : "是";

                string standardFloorId = dic["standardlayerid"];
                // A null or empty standardlayerid becomes "", which the colouring loop treats as
                // having no parent.
                floorInfo.ParentFloor = string.IsNullOrEmpty(standardFloorId) ? "" : standardFloorId;
                floorInfos.Add(floorInfo);
            }
            return floorInfos;
        }

        //保存
        private void _saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Save re-reads the stored rows for this type, deletes them by Id and then inserts
            // every row now in the grid. The delete runs outside the try, so only an insert
            // failure is caught.
            List<Dictionary<string, string>> standardFloorInfos = SqlHelper.StandardFloorSearch(this, _projectCode, _buildingNum, _selType);
            ObservableCollection<StandardFloorInfo> oldFloorInfos = GetStandardFloorInfo(standardFloorInfos);
            if (oldFloorInfos.Count != 0) 
            {
                List<string> oldIds = new List<string>();
                foreach (StandardFloorInfo oldFloorInfo in oldFloorInfos) 
                {
                    if (!string.IsNullOrEmpty(oldFloorInfo.Id)) 
                    {
                        oldIds.Add(oldFloorInfo.Id);
                    }
                }
                if (oldIds.Count != 0)
                {
                    SqlHelper.StandardFloorDelete(this, oldIds);
                }           
            }

            try
            {
                List<Dictionary<string, string>> result = SqlHelper.StandardFloorAdd(this, _projectCode, _buildingNum, _selType, _selStandardFloorInfos);
                MessageBox.Show("保存成功");
            }
            catch (System.Exception ex)
            {
                // An insert failure is reported to the user; the old rows have already been
                // deleted, and the grid still holds the rows so saving can be retried.
                string mm = ex.Message;
                MessageBox.Show("保存失败：" + mm);
            }
        }

        //初始化
        private void _initBtn_Click(object sender, RoutedEventArgs e)
        {
            // Reset deletes the stored rows, and only if the delete reports success does it rebind
            // the grid to fresh default rows. When nothing is stored, the grid is left as it is.
            List<Dictionary<string, string>> standardFloorInfos = SqlHelper.StandardFloorSearch(this, _projectCode, _buildingNum, _selType);
            ObservableCollection<StandardFloorInfo> oldFloorInfos = GetStandardFloorInfo(standardFloorInfos);
            if (oldFloorInfos.Count != 0)
            {
                List<string> oldIds = new List<string>();
                foreach (StandardFloorInfo oldFloorInfo in oldFloorInfos)
                {
                    if (!string.IsNullOrEmpty(oldFloorInfo.Id))
                    {
                        oldIds.Add(oldFloorInfo.Id);
                    }
                }
                if (oldIds.Count != 0)
                {
                    if (SqlHelper.StandardFloorDelete(this, oldIds))
                    {
                        ObservableCollection<StandardFloorInfo> floorInfos = GetInitStandardFloorInfo();
                        _standardFloorInfoDG.ItemsSource = floorInfos;
                        _selStandardFloorInfos = floorInfos;
                    }
                }
            }
        }

        //关闭
        private void _cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The list is rebuilt on each opening from the rows currently marked "是", so a floor just
        /// switched to standard is offered at once.
        /// </summary>
        private void _parentStandardFloorCombx_DropDownOpened(object sender, System.EventArgs e)
        {
            List<string> items = new List<string>();
            foreach (StandardFloorInfo info in _selStandardFloorInfos)
            {
                if (info.IsStandardFloor.Equals("是"))
                {
                    items.Add(info.FloorNum);
                }
            }
            ComboBox cbx = sender as ComboBox;
            cbx.ItemsSource = items;
        }


        /// <summary>
        /// The chosen "nF" points to row n-1. The selected row takes the parent's colour index plus
        /// one, unless the selected row is that parent itself.
        /// </summary>
        private void _parentStandardFloorComboBox_DropDownClosed(object sender, System.EventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            string text = cbx.Text;
            if (!string.IsNullOrEmpty(text))
            {
                int index = int.Parse(text.Replace("F", ""));
                DataGridRow parentRow = _standardFloorInfoDG.GetRow(index - 1);
                Brush brush = parentRow.Background;
                int brushIndex = WpfColor.Colors.IndexOf(brush);

                int selIndex = _standardFloorInfoDG.SelectedIndex;
                if (selIndex != index - 1)
                {
                    _standardFloorInfoDG.GetRow(selIndex).Background = WpfColor.Colors[brushIndex + 1];
                }
            }
        }

        //是否为标准层选择
        private void _isStandardFloorComboBox_DropDownClosed(object sender, System.EventArgs e)
        {
            // Switching to "是" gives the selected row the next even palette colour and advances
            // the index as the selection handler does. Any other value clears the row to
            // transparent.
            if (((ComboBox)sender).Text.Equals("是"))
            {
                int selIndex = _standardFloorInfoDG.SelectedIndex;
                if (selIndex != -1)
                {
                    DataGridRow dataGridRow = _standardFloorInfoDG.GetRow(selIndex);
                    dataGridRow.Background = WpfColor.Colors[_selColorIndex];
                    if (_selColorIndex != 18)
                    {
                        _selColorIndex += 2;
                    }
                    else
                    {
                        _selColorIndex = 0;
                    }
                }
            }
            else 
            {
                int selIndex = _standardFloorInfoDG.SelectedIndex;
                if (selIndex != -1)
                {
                    DataGridRow dataGridRow = _standardFloorInfoDG.GetRow(selIndex);
                    dataGridRow.Background = Brushes.Transparent;
                }
            }
        }

        //切换是否为标准层
        private void _isStandardFloorComboBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click toggles the text: "是" becomes "否", and any other text, including empty,
            // becomes "是".
            ComboBox cbx = sender as ComboBox;
            if (cbx.Text.Equals("是"))
            {
                cbx.Text = "否";
            }
            else 
            {
                cbx.Text = "是";
            }
        }
    }
}
