/*
 * Places one prefabricated slab family instance in Revit from stored slab data. The constructor
 * keeps the document and the slab data. CreateFloorSlab then puts the instance on the level named
 * by LocationLevel and sets its size parameters from the outline.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;

namespace PCBIM.Model.Rv
{
    /// <summary>
    /// 叠合楼板预制层族实例
    /// </summary>
    public class FloorSlabComponent
    {
        private readonly Document _revitDoc;
        private readonly FloorSlabInfoData _floorSlabInfo;

        public FloorSlabComponent(Document revitDoc, FloorSlabInfoData floorSlabInfo)
        {
            _revitDoc = revitDoc;
            _floorSlabInfo = floorSlabInfo;
        }

        /// <summary>
        /// 在插入点(左下角)放置楼板，尺寸取自外形数据(毫米)。预制层顶面在插入点下叠合层厚度处，
        /// 与倒角、洞口的位置一致
        /// </summary>
        public FamilyInstance CreateFloorSlab(XYZ insertPt, FamilySymbol floorSlabSymbol)
        {
            OutlineData outline = _floorSlabInfo.Outline;
            Level level = RvPublic.GetLevel(_revitDoc, _floorSlabInfo.LocationLevel);
            // NonStructural places it as a plain family instance rather than as a structural
            // member.
            FamilyInstance floorSlab = _revitDoc.Create.NewFamilyInstance(insertPt, floorSlabSymbol, level,
                StructuralType.NonStructural);
            // Outline values are in mm, and MM2Feet turns them into feet, the internal length unit
            // of Revit.
            RvModify.SetParameterValue(floorSlab, "长度", RvTransform.MM2Feet(outline.Length));
            RvModify.SetParameterValue(floorSlab, "宽度", RvTransform.MM2Feet(outline.Width));
            RvModify.SetParameterValue(floorSlab, "厚度", RvTransform.MM2Feet(outline.PrefabricateThickness));
            RvModify.SetParameterValue(floorSlab, "叠合层厚度", RvTransform.MM2Feet(outline.CompositeThickness));
            return floorSlab;
        }
    }
}
