/*
 * Edits the three slab thickness global parameters and stores them as a flat string-to-string JSON
 * dictionary. FloorSlabWnd's new-slab constructor reads these same three keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PCBIM.UI.Set
{
    /// <summary>
    /// 楼板全局参数：预制层、叠合层与保护层厚度，键名与楼板数据的外形键相同
    /// </summary>
    public partial class FloorSlabGlobalParamCtrl : BaseUserCtrl
    {
        public FloorSlabGlobalParamCtrl(string globalParamJson)
        {
            InitializeComponent();
            // 未保存过全局参数时读到的是空字符串
            if (string.IsNullOrEmpty(globalParamJson))
            {
                return;
            }
            Dictionary<string, string> globalParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(globalParamJson);
            // A missing key leaves its variable null instead of throwing, so partial JSON still
            // loads.
            globalParam.TryGetValue("prefabricateThickness", out string prefabricateThickness);
            globalParam.TryGetValue("compositeThickness", out string compositeThickness);
            globalParam.TryGetValue("protectThickness", out string protectThickness);
            _prefabricateThicknessTxt.Text = prefabricateThickness;
            _compositeThicknessTxt.Text = compositeThickness;
            _protectThicknessTxt.Text = protectThickness;
        }

        public override string GetJsonString()
        {
            // The text is written exactly as typed, with no number check; the slab window later
            // parses it when it creates a slab.
            Dictionary<string, string> globalParam = new Dictionary<string, string>()
            {
                {"prefabricateThickness", _prefabricateThicknessTxt.Text},
                {"compositeThickness", _compositeThicknessTxt.Text},
                {"protectThickness", _protectThicknessTxt.Text},
            };
            return JsonConvert.SerializeObject(globalParam);
        }
    }
}
