/*
 * Places a precast floor slab's built-in fittings as Revit family instances hosted on the slab and
 * returns the created elements. The constructor stores the document, the slab data and the slab
 * instance. CreateInstance walks FloorSlabInfoData.BuiltInFitting, converts each millimetre X/Y
 * offset to feet, creates the instance and gives steel-sleeve and drain-pipe items a length.
 */
using Autodesk.Revit.DB;
using PCBIM.Model.JsonData;
using System.Collections.Generic;
using System.Linq;
using Line = Autodesk.Revit.DB.Line;

namespace PCBIM.Helper.Revit
{

    /// <summary>
    /// 预制楼板内置配件
    /// </summary>
    public class RvBuiltInFitting
    {
        Document _revitDoc;
        FloorSlabInfoData _floorSlabInfo;
        FamilyInstance _floorSlab;
        public RvBuiltInFitting(Document revitDoc, FloorSlabInfoData floorSlabInfo,
            FamilyInstance floorSlab)
        {
            _revitDoc = revitDoc;
            _floorSlabInfo = floorSlabInfo;
            _floorSlab = floorSlab;
        }

        public List<Element> CreateInstance()
        {
            List<Element> addList = new List<Element>();
            //获取内置配件
            List<BuiltInFittingInfoData> builtInFittingDatas = _floorSlabInfo.BuiltInFitting;
            foreach (var builtInFitting in builtInFittingDatas)
            {
                //坐标转换
                XYZ builtInFittingPoint = new XYZ(RvTransform.MM2Feet(builtInFitting.X), RvTransform.MM2Feet(builtInFitting.Y), 0);
                // The family comes from the item's MaterialCode, and the instance is hosted on the
                // slab's face with direction -Z and reference direction +X.
                FamilyInstance builtInFittingInstance = RvCreate.CreateInstanceOnFace(_floorSlab, _revitDoc,
                    builtInFitting.BuiltInFittingItem.MaterialCode,
                    builtInFittingPoint, -XYZ.BasisZ, XYZ.BasisX);
                if (builtInFitting.BuiltInFittingItem.MaterialName.Contains("钢套管") ||
                    builtInFitting.BuiltInFittingItem.MaterialName.Contains("排水管"))
                {
                    // The pipe length in millimetres spans both slab layers plus 50. For example,
                    // 60 precast plus 70 composite gives 180, which is then converted to feet.
                    var pipeLength = _floorSlabInfo.Outline.PrefabricateThickness + _floorSlabInfo.Outline.CompositeThickness + 50;
                    RvModify.SetParameterValue(builtInFittingInstance, "长度", RvTransform.MM2Feet(pipeLength));
                }
                if(builtInFittingInstance != null)
                {
                    addList.Add(builtInFittingInstance);
                }
            }
            return addList;
        }
    }

}
