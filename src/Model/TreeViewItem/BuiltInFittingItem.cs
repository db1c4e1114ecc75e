using static PCBIM.Enum.WpfEnum;

namespace PCBIM.Model.TreeViewItem
{
    /// <summary>
    /// 预埋件: one catalogue entry of a built-in fitting with its label.
    /// </summary>
    public class BuiltInFittingItem
    {
        /// <summary>
        /// 标签Id
        /// </summary>
        public string LabelId { get; set; }
        /// <summary>
        /// 标签名称
        /// </summary>
        public string LabelName { get; set; }
        /// <summary>
        /// 标签分类
        /// </summary>
        public string LabelClass { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName { get; set; }
        public string MaterialId { get; set; }
        /// <summary>
        /// 材料编码
        /// </summary>
        public string MaterialCode { get; set; }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 加工别名
        /// </summary>
        public string MaterialOtherName { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string MaterialDiscribe { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string MaterialUnit { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string MaterialRemark { get; set; }
        /// <summary>
        /// 所在视图
        /// </summary>
        public ViewName ViewName { get; set; }
    }
}
