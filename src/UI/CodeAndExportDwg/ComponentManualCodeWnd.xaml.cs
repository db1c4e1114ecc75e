/*
 * Lets the user give the slab held in ExApp.Subscribe.GlobalElement a new code number and passes
 * the result to an external event. The constructor shows the slab's current prefix and number.
 * Apply checks that the active view has a level and that the new number is numeric and unused on
 * that storey. It then works out which PN number the slab should take, raises CreateEvent and
 * closes. GetJsonString packs the new number, the weight option and that PN number, so its result
 * depends on the fields Apply set.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Helper;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using System.Collections.Generic;
using System.Windows;

namespace PCBIM.UI.CodeAndExportDwg
{
    /// <summary>
    /// ComponentManualCode.xaml 的交互逻辑
    /// </summary>
    public partial class ComponentManualCodeWnd : IWnd
    {
        private Document _doc;
        public ComponentManualCodeWnd(Document doc)
        {
            InitializeComponent();
            // InitWnd reads only ExApp.Subscribe.GlobalElement, so it works before _doc is
            // assigned.
            InitWnd();
            _doc = doc;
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
            // The checkbox state is the text of a nullable bool: True, False, or empty when it has
            // no value.
            Dictionary<string, string> parameterDic = new Dictionary<string, string>()
            {
                { "newCodeNum", _newCodeNumTxt.Text},
                { "isDisplayWeight", _isDisplayWeightChk.IsChecked.ToString()}
            };
            // _pnNum stays 0 when no coded slab on the storey matched the edited one, so a number
            // one above the largest seen is used: a largest of 7 gives 8.
            if (_pnNum == 0)
            {
                parameterDic["pnNum"] = (_maxPnNum + 1).ToString();
            }
            else
            {
                parameterDic["pnNum"] = _pnNum.ToString();
            }
            return JsonConvert.SerializeObject(parameterDic);
        }

        private void InitWnd()
        {
            string jsonUserData = RvModify.ReadDataInInstance(ExApp.Subscribe.GlobalElement, FloorSlabPublic.SCHEMADATANAME);
            if(string.IsNullOrEmpty(jsonUserData))
            {
                MessageBox.Show("部件中不包含叠合楼板");
            }
            else
            {
                FloorSlabInfoData floorInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonUserData);
                string componentCode = floorInfoData.ComponentCode;
                _oldCodePrifixTxt.Text = floorInfoData.Code.CodePrifix;
                _newCodePrifixTxt.Text = floorInfoData.Code.CodePrifix;
                // A slab without a component code has no number yet and shows 000.
                if (string.IsNullOrEmpty(componentCode))
                {
                    _oldCodeNumTxt.Text = "000";
                }
                else
                {
                    _oldCodeNumTxt.Text = RvPublic.FormatNumb2Str(floorInfoData.Code.CodeNum, 3);
                }
            }
        }

        /// <summary>
        /// _pnNum is the PN number of the first coded slab on the storey that FloorSlabCommonMode
        /// reports as matching; _maxPnNum is the highest PN number among coded slabs checked before
        /// that match.
        /// </summary>
        private int _pnNum = 0;
        private int _maxPnNum = 0;
        private void _applyBtn_Click(object sender, RoutedEventArgs e)
        {
            bool flag = true;
            string jsonUserData = RvModify.ReadDataInInstance(ExApp.Subscribe.GlobalElement, FloorSlabPublic.SCHEMADATANAME);

            Level genLevel = _doc.ActiveView.GenLevel;
            if (genLevel == null)
            {
                MessageBox.Show("当前视图没有关联标高!");
                return;
            }
            string levelName =  genLevel.Name;
            // Non-numeric text cancels the action.
            int newCodeNum;
            if (!int.TryParse(_newCodeNumTxt.Text, out newCodeNum))
            {
                MessageBox.Show("编号无效!");
                return;
            }
            List<Element> slabElemts = RvPublic.GetElementsFromDoc(_doc, FamilySymbolName.FLOORSLAB, levelName);
            foreach(var elem in slabElemts)
            {
                string jsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
                if (string.IsNullOrEmpty(jsonStr))
                {
                    continue;
                }
                FloorSlabInfoData floorInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
                // A new number already used by any slab on this storey cancels the action. This
                // includes slabs without a component code.
                if(floorInfoData.Code.CodeNum == newCodeNum)
                {
                    MessageBox.Show("编号已存在!");
                    return;
                }
                if (floorInfoData.ComponentCode == null)
                {
                    continue;
                }
                // Once a match is found, flag stops further PN work, but the loop keeps running so
                // the duplicate-number check still covers every slab.
                if (flag)
                {
                    string pnNumStr = floorInfoData.PnCodeNum;
                    if (RvPublic.FloorSlabCommonMode(jsonStr, jsonUserData))
                    {
                        // The PN number is the last three characters of PnCodeNum parsed as an
                        // int, so a code ending in 007 gives 7; shorter or non-numeric codes
                        // throw.
                        _pnNum = int.Parse(pnNumStr.Substring(pnNumStr.Length - 3, 3));
                        flag = false;
                    }
                    else
                    {
                        int pnNum = int.Parse(pnNumStr.Substring(pnNumStr.Length - 3, 3));
                        if(pnNum > _maxPnNum)
                        {
                            _maxPnNum = pnNum;
                        }
                    }
                }
            }
            // GetJsonString reads _pnNum and _maxPnNum, so both are settled before the event is
            // raised.
            CreateEvent.Raise();
            Close();
        }
    }
}
