/*
 * Shows the model's floor slabs as a tree of slab type, storey and component code, and fills a
 * detail panel for the component the user picks. On load, InitWnd reads the JSON each slab stores
 * under FloorSlabPublic.SCHEMADATANAME. It takes the project code and building number from the
 * ProjectInfo global parameter and asks the database which storeys each slab type uses, then
 * groups the coded slabs under them. Picking a leaf re-reads the slab data and fills the
 * dimension, rebar, truss, concrete, PN and SN fields. It also lists the storeys that share the
 * picked PN code and highlights matching leaves. When the active view belongs to the picked
 * storey, it selects and shows those slabs in Revit. The handler relies on the tree's ItemsSource
 * and the project text boxes that InitWnd filled.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ComponentInfoShowWnd.xaml 的交互逻辑
    /// </summary>
    public partial class ComponentInfoShowWnd : IWnd
    {
        private Document _revitDoc;
        private UIDocument _revitUiDoc;
        /// <summary>
        /// Holds every slab found by the last InitWnd run; only InitWnd reads it.
        /// </summary>
        private List<Element> _selElems;

        public ComponentInfoShowWnd(UIDocument uiDoc)
        {
            InitializeComponent();
            _revitUiDoc = uiDoc;
            _revitDoc = uiDoc.Document;

        }

        public ExternalEvent CreateEvent { get; set; }

        public ExternalEvent ModifyEvent { get; set; }

        public bool IsLogin()
        {
            return CheckLogin();
        }

        /// <summary>
        /// Nothing in this window raises an external event, so there are no parameters to pass and
        /// null is returned.
        /// </summary>
        public string GetJsonString()
        {
            return null;
        }

        /// <summary>
        /// The tree is built when the window has loaded, not in the constructor.
        /// </summary>
        private void frmBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitWnd();
        }

        /// <summary>
        /// Builds the tree in three passes: distinct slab types from the slab data, then for each
        /// type the storeys the database lists, then for each storey the coded slabs of that type.
        /// Types and storeys that end up with no coded slab get no node, so every node above the
        /// leaves has children, which the selection handler relies on.
        /// </summary>
        private void InitWnd()
        {
            // Distinct type names in first-seen order; this order becomes the order of the
            // top-level nodes.
            List<string> typeNames = new List<string>();
            _selElems = RvPublic.GetElementsFromDoc(_revitDoc, FamilySymbolName.FLOORSLAB);
            foreach (Element item in _selElems)
            {
                // An element without slab data is skipped.
                string jsonStr = RvModify.ReadDataInInstance(item, FloorSlabPublic.SCHEMADATANAME);
                FloorSlabInfoData floorInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                if (floorInfoData == null)
                {
                    continue;
                }
                string typeName = floorInfoData.FloorSlabType.Name;
                if (!typeNames.Contains(typeName))
                {
                    typeNames.Add(typeName);
                }
            }
            // Both stay empty when ProjectInfo is missing, and are then passed as they are to the
            // storey query.
            string projectCode = "", buildingNum = "";
            string src = RvModify.GetGlobalParameterValue(_revitDoc, "ProjectInfo");
            if (!string.IsNullOrEmpty(src))
            {
                // ProjectInfo must hold a JSON object of strings with the keys projectCode and
                // buildingNo; they are read by indexer, so a missing key throws
                // KeyNotFoundException.
                Dictionary<string, string> projectInfoDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(src);
                projectCode = projectInfoDictionary["projectCode"];
                buildingNum = projectInfoDictionary["buildingNo"];
            }

            List<PropertyNodeItem> pNodes = new List<PropertyNodeItem>();
            foreach (string typeName in typeNames)
            {
                List<PropertyNodeItem> pLevels = new List<PropertyNodeItem>();
                List<string> levelNames = new List<string>();
                // Each returned row names a storey in its standardlayerid column; the same storey
                // may come back more than once, hence levelNames.
                List<Dictionary<string, string>> standLayerresult = SqlHelper.StandardFloorSearch(this, projectCode, buildingNum, typeName);
                foreach (var res in standLayerresult)
                {
                    var levelName = res["standardlayerid"];
                    if (!levelNames.Contains(levelName))
                    {
                        List<PropertyNodeItem> children = new List<PropertyNodeItem>();
                        // Slabs are fetched from the document by storey name; only those with a
                        // component code and the current type become leaves.
                        List<Element> slabElemts = RvPublic.GetElementsFromDoc(_revitDoc, FamilySymbolName.FLOORSLAB, levelName);
                        // Code numbers already seen for this type and storey; a repeat counts as a
                        // numbering error.
                        List<int> pnNums = new List<int>();
                        foreach (var elem in slabElemts)
                        {
                            string jsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                            var floorData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                            // Null data gives a null type name here; the ComponentCode check below
                            // skips that slab before typeNm is compared.
                            string typeNm = floorData?.FloorSlabType.Name;
                            if (string.IsNullOrEmpty(floorData?.ComponentCode))
                            {
                                continue;
                            }
                            else if (typeNm.Equals(typeName))
                            {
                                string enCodePrifix = floorData.Code.CodePrifix;
                                int enCodeNum = floorData.Code.CodeNum;
                                if (!pnNums.Contains(enCodeNum))
                                {
                                    pnNums.Add(enCodeNum);
                                }
                                else
                                {
                                    // Returning here abandons the whole build: the tree's
                                    // ItemsSource and the project text boxes are never set.
                                    MessageBox.Show(string.Format("{0}:{1}\n存在相同编号的构件:{2}\n请重新编号", typeName, levelName, RvPublic.FormatNumb2Str(enCodeNum, 3)));
                                    return;
                                }
                                if (!string.IsNullOrEmpty(enCodeNum.ToString()))
                                {
                                    // Leaf node: DisplayName is the prefix plus the number
                                    // formatted by FormatNumb2Str with width 3, while Name keeps
                                    // the plain number so Comp can sort numerically.
                                    PropertyNodeItem children1 = new PropertyNodeItem()
                                    {
                                        DisplayName = enCodePrifix + RvPublic.FormatNumb2Str(enCodeNum, 3),
                                        Name = enCodeNum.ToString()
                                    };
                                    children.Add(children1);
                                }
                            }
                        }
                        if (children.Count != 0)
                        {
                            // Sorts numerically by code: Names "12", "9" and "10" order as 9, 10,
                            // 12, where text order would give 10, 12, 9.
                            Comparison<PropertyNodeItem> comparison = new Comparison<PropertyNodeItem>(Comp);
                            children.Sort(comparison);
                            // Name and DisplayName both hold the storey name, which the handler
                            // reads back through ParentNodeItem.Name.
                            PropertyNodeItem pLevel = new PropertyNodeItem() { DisplayName = levelName, Name = levelName, ChildrenNodes = children };
                            // Parent links let the selection handler climb from a leaf to its
                            // storey and type.
                            foreach (PropertyNodeItem item in children)
                            {
                                item.ParentNodeItem = pLevel;
                            }
                            pLevels.Add(pLevel);
                        }
                        // A storey is marked as done even when it produced no node, so a storey
                        // repeated in the query results is built only once.
                        levelNames.Add(levelName);
                    }
                }


                if (pLevels.Count != 0)
                {
                    PropertyNodeItem pType = new PropertyNodeItem()
                    {
                        DisplayName = typeName,
                        Name = typeName,
                        Img = System.IO.Path.Combine(App.Instance.ImagePath, "楼板16.png"),
                        ChildrenNodes = pLevels
                    };
                    foreach (PropertyNodeItem item in pLevels)
                    {
                        item.ParentNodeItem = pType;
                    }
                    pNodes.Add(pType);
                }
            }

            // The handler casts ItemsSource back to List<PropertyNodeItem> and indexes it
            // alongside Items, so it must stay this list.
            _typeTreeView.ItemsSource = pNodes;
            // ProjectInfo is read a second time to fill the project boxes; the handler later
            // passes _projectCodeTxt and _buildingNumTxt to its database queries.
            string projectInfoParam = RvModify.GetGlobalParameterValue(_revitDoc, "ProjectInfo");
            if (!string.IsNullOrEmpty(projectInfoParam))
            {
                Dictionary<string, string> projectInfoDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(projectInfoParam);
                _projectNameTxt.Text = projectInfoDictionary["projectName"];
                _projectCodeTxt.Text = projectInfoDictionary["projectCode"];
                _buildingNumTxt.Text = projectInfoDictionary["buildingNo"];
            }
            else
            {
                // Without the parameter the tree is still shown, but the project boxes stay empty.
                TaskDialog.Show("Revit", "项目信息参数获取失败！");
            }
        }

        /// <summary>
        /// Acts only on component leaves, because type and storey nodes always have children. It
        /// collects the slabs on the picked storey and maps every PN code to the storeys using it.
        /// It fills the detail boxes from the slab matching the pick, then lists applicable floors,
        /// recolours the tree and, in a view on that storey, selects the slabs that share the PN.
        /// </summary>
        private void _typeTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView view = sender as TreeView;
            PropertyNodeItem nodeItem = view.SelectedItem as PropertyNodeItem;
            if (nodeItem.ChildrenNodes.Count == 0)
            {
                // The leaf's DisplayName is the shown code, its parent's Name is the storey and
                // its grandparent's Name is the type.
                string selPn = nodeItem.DisplayName, selLevel = nodeItem.ParentNodeItem.Name, selType = nodeItem.ParentNodeItem.ParentNodeItem.Name;
                List<Element> slabElemts = new List<Element>();
                // All slabs are scanned because the PN-to-storey map must cover every storey,
                // while slabElemts keeps only those whose stored LocationLevel equals the picked
                // storey.
                List<Element> allSlabs = RvPublic.GetElementsFromDoc(_revitDoc, FamilySymbolName.FLOORSLAB);
                //通过编号获取所有楼层
                Dictionary<string, List<string>> levelsInPn = new Dictionary<string, List<string>>();
                foreach (var elem in allSlabs)
                {
                    string jsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                    var floorData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                    if (floorData == null)
                    {
                        continue;
                    }
                    // Storey membership here comes from the stored LocationLevel, not from the
                    // storey lookup used to build the tree.
                    if (floorData.LocationLevel.Equals(selLevel))
                    {
                        slabElemts.Add(elem);
                    }
                    var pnNum = floorData.PnCodeNum;
                    var levelName = floorData.LocationLevel;
                    // Slabs without a PN code are still kept in slabElemts above but are left out
                    // of the map.
                    if (string.IsNullOrEmpty(floorData.PnCodeNum))
                    {
                        continue;
                    }
                    if (!levelsInPn.ContainsKey(pnNum))
                    {
                        levelsInPn.Add(pnNum, new List<string>() { levelName });
                    }
                    else
                    {
                        List<string> levels = levelsInPn[pnNum];
                        if (!levels.Contains(levelName))
                        {
                            levels.Add(levelName);
                        }
                    }
                }
                // Maps shown code to PN code for the coded slabs of the picked storey, of any
                // type; the highlighting pass looks up each leaf through it.
                Dictionary<string, string> pnssDic = new Dictionary<string, string>();
                // If no slab matches the pick, every detail box, including _pnTxt, keeps its
                // previous value.
                foreach (var elem in slabElemts)
                {
                    string jsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                    var floorInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                    string typeName = floorInfoData.FloorSlabType.Name;
                    if (string.IsNullOrEmpty(floorInfoData.ComponentCode))
                    {
                        continue;
                    }
                    string codePrifix = floorInfoData.Code.CodePrifix;
                    string codeNum = RvPublic.FormatNumb2Str(floorInfoData.Code.CodeNum, 3);
                    string pnNum = floorInfoData.PnCodeNum;
                    string locationLevel = floorInfoData.LocationLevel;
                    pnssDic.Add(codePrifix + codeNum, pnNum);
                    // Codes on one storey can repeat across types, so type and storey are both
                    // compared.
                    if (selPn.Equals(codePrifix + codeNum) && selType.Equals(typeName) && selLevel.Equals(locationLevel))
                    {
                        _floorSlabLengthTxt.Text = floorInfoData.Outline.Length.ToString();
                        _floorSlabWidthTxt.Text = floorInfoData.Outline.Width.ToString();
                        _rebarGradeUTxt.Text = floorInfoData.Rebar.RebarU.RebarGrade;
                        _rebarDiameterUTxt.Text = floorInfoData.Rebar.RebarU.RebarDiameter.ToString();
                        _rebarSpaceUTxt.Text = floorInfoData.Rebar.RebarU.RebarSpace.ToString();
                        _rebarGradeVTxt.Text = floorInfoData.Rebar.RebarV.RebarGrade;
                        _rebarDiameterVTxt.Text = floorInfoData.Rebar.RebarV.RebarDiameter.ToString();
                        _rebarSpaceVTxt.Text = floorInfoData.Rebar.RebarV.RebarSpace.ToString();
                        _trussGradeTxt.Text = floorInfoData.Truss.TrussGrade;
                        string parentTypeCode = SqlHelper.GetParentTypeCode(this, selType);
                        // The storey number is the storey name with every F removed, so 3F gives
                        // 3. The first row whose prefabricatetype equals the type's parent code
                        // supplies the concrete grade; with no such row, the box keeps its old
                        // text.
                        List<Dictionary<string, string>> result = SqlHelper.PrefabricateInfoGet(this, selLevel.Replace("F", ""), _projectCodeTxt.Text, _buildingNumTxt.Text);
                        foreach (Dictionary<string, string> dic in result)
                        {
                            if (dic["prefabricatetype"].Equals(parentTypeCode))
                            {
                                _concreteGradeTxt.Text = dic["concretelabel"];
                                break;
                            }
                        }
                       
                        _pnTxt.Text = pnNum;
                        _snTxt.Text = floorInfoData.SnCodeNum;
                    }
                }

                string applyLevels = "";
                // Depends on _pnTxt having been filled by the loop above. If no slab matched, or
                // its PN code is empty, no storeys are listed.
                List<string> pnLevels;
                if (!levelsInPn.TryGetValue(_pnTxt.Text, out pnLevels))
                {
                    pnLevels = new List<string>();
                }
                // Builds the applicable-floors text: each storey name, then the database floors in
                // parentheses if there are any, then a comma. Storeys 3F with floors and 5F
                // without give 3F(x),5F, where x is List2StringMerge's text; the trailing comma is
                // cut below.
                foreach (var level in pnLevels)
                {
                    applyLevels += level;
                    List<string> applyFloorstrs = SqlHelper.GetApplyFloors(this, _projectCodeTxt.Text, _buildingNumTxt.Text, selType, level);
                    if (applyFloorstrs.Count == 0)
                    {
                        applyLevels += ",";
                    }
                    else
                    {
                        applyLevels += "(" + WpfPublicHelper.List2StringMerge(applyFloorstrs) + "),";
                    }
                }
                if (applyLevels.Length > 0)
                {
                    applyLevels = applyLevels.Remove(applyLevels.Length - 1, 1);
                }
                _applyFloorsTxt.Text = applyLevels;

                //treeview位置定位与颜色突出显示
                for (int i = 0; i < _typeTreeView.Items.Count; i++)
                {
                    TreeViewItem typeItem = _typeTreeView.ItemContainerGenerator.ContainerFromItem(_typeTreeView.Items[i]) as TreeViewItem;
                    PropertyNodeItem typeNode = (_typeTreeView.ItemsSource as List<PropertyNodeItem>)[i];
                    if (typeNode.DisplayName.Equals(selType))
                    {
                        for (int j = 0; j < typeItem.Items.Count; j++)
                        {
                            TreeViewItem levelItem = typeItem.ItemContainerGenerator.ContainerFromItem(typeItem.Items[j]) as TreeViewItem;
                            PropertyNodeItem levelNode = typeNode.ChildrenNodes[j];
                            if (levelNode.DisplayName.Equals(selLevel))
                            {
                                for (int k = 0; k < levelItem.Items.Count; k++)
                                {
                                    TreeViewItem pnItem = levelItem.ItemContainerGenerator.ContainerFromItem(levelItem.Items[k]) as TreeViewItem;
                                    PropertyNodeItem pnNode = levelNode.ChildrenNodes[k];
                                    // Every leaf under the picked storey must be a key in pnssDic,
                                    // or the indexer throws KeyNotFoundException.
                                    string pnNum = pnssDic[pnNode.DisplayName];
                                    if (string.Equals(pnNum, _pnTxt.Text))
                                    {
                                        SetItemBackground(pnItem, Brushes.LightBlue);
                                    }
                                    else
                                    {
                                        SetItemBackground(pnItem, Brushes.Transparent);
                                    }
                                }
                            }
                            else
                            {
                                SetItemBackground(levelItem, Brushes.Transparent);
                            }
                        }
                    }
                    else
                    {
                        SetItemBackground(typeItem, Brushes.Transparent);
                    }
                }

                // Selection happens only when the active view has an associated level named like
                // the picked storey; otherwise the handler ends after recolouring.
                if (_revitDoc.ActiveView.GenLevel == null || !selLevel.Equals(_revitDoc.ActiveView.GenLevel.Name))
                {
                    return;
                }
                //当前视图选中
                List<ElementId> idlist = new List<ElementId>();
                // Every slab on the storey that shares the picked PN code is selected, not only
                // the one clicked.
                foreach (var elem in slabElemts)
                {
                    string jsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                    var floorInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                    if (!string.IsNullOrEmpty(floorInfoData.PnCodeNum))
                    {
                        string pnSelectedStr = _pnTxt.Text;
                        string currentLevel = floorInfoData.LocationLevel;
                        if (floorInfoData.PnCodeNum.Equals(pnSelectedStr))
                        {
                            idlist.Add(elem.Id);
                        }
                    }
                }
                // SetElementIds replaces the current Revit selection; ShowElements then brings
                // those elements into view.
                _revitUiDoc.Selection.SetElementIds(idlist);
                _revitUiDoc.ShowElements(idlist);
            }
        }

        /// <summary>
        /// Paints only leaf containers: an item with children passes the brush down to each child
        /// container, so type and storey rows keep their own background. Null containers, which
        /// ItemContainerGenerator returns for items not yet generated, are ignored.
        /// </summary>
        private void SetItemBackground(TreeViewItem treeViewItem, Brush brushes)
        {
            if (treeViewItem != null)
            {
                ItemCollection items = treeViewItem.Items;
                if (items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        TreeViewItem item = treeViewItem.ItemContainerGenerator.ContainerFromItem(items[i]) as TreeViewItem;
                        SetItemBackground(item, brushes);
                    }
                }
                else
                {
                    treeViewItem.Background = brushes;
                }
            }
        }

        private void _closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Orders ascending by the integer that RvTransform.Stringt2Int returns for each node's
        /// Name, returning -1, 0 or 1.
        /// </summary>
        private int Comp(PropertyNodeItem node1, PropertyNodeItem node2)
        {
            int code1Num = RvTransform.Stringt2Int(node1.Name);
            int code2Num = RvTransform.Stringt2Int(node2.Name);
            if (code1Num < code2Num)
            {
                return -1;
            }
            else if (code1Num == code2Num)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
