namespace PCBIM.Model
{
    /// <summary>
    /// 标准层信息: one storey row of the standard-floor table, all values as text.
    /// </summary>
    public class StandardFloorInfo
    {
        public string Id { get; set; }
        public string FloorId { get; set; }
        /// <summary>
        /// 楼层号
        /// </summary>
        public string FloorNum { get; set; }
        /// <summary>
        /// 层高
        /// </summary>
        public string FloorHeight { get; set; }
        /// <summary>
        /// 结构标高
        /// </summary>
        public string StructureElevation { get; set; }
        /// <summary>
        /// 是否加强区
        /// </summary>
        public string IsStrengthenArea { get; set; }
        /// <summary>
        /// 是否标准层
        /// </summary>
        public string IsStandardFloor { get; set; }
        /// <summary>
        /// 所属标准层
        /// </summary>
        public string ParentFloor { get; set; }
    }
}
