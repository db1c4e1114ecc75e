namespace PCBIM.Model
{
    /// <summary>
    /// Describes one embedded-part material record. All of its fields are strings.
    /// </summary>
    public class BuiltInFitting
    {
        /// <summary>
        /// 材料编号
        /// </summary>
        public string MaterialCode { set; get; }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName { set; get; }
        /// <summary>
        /// 描述
        /// </summary>
        public string MaterialDiscribe { set; get; }
        /// <summary>
        /// 别名
        /// </summary>
        public string MaterialOtherName { set; get; }
        /// <summary>
        /// 单位
        /// </summary>
        public string MaterialUnit { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string MaterialRemark { set; get; }
        /// <summary>
        /// 材料ID
        /// </summary>
        public string MaterialId { set; get; }
    }
}
