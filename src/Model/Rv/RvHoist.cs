/*
 * Places the lifting items of one slab in Revit from its hoist data, one family instance per
 * lifting point. A type of None returns an empty list and places nothing. HoistPoint places a
 * straight reinforcing bar from the first bar family, with grade HPB300 and a middle straight part
 * split into two equal halves. The ring types place the ring family with a bar diameter of 8, 10
 * or 12 mm taken from the type. Each instance is turned about a vertical axis through its point
 * when Angle is non-zero, and the ids come back in HoistPoints order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using System.Collections.Generic;
using Point = System.Windows.Point;

namespace PCBIM.Model.Rv
{
    /// <summary>
    /// 吊装节点：吊环，或桁架吊点处的加强筋
    /// </summary>
    public class RvHoist
    {
        private readonly Document _revitDoc;
        private readonly FloorSlabInfoData _floorSlabInfo;

        public RvHoist(Document revitDoc, FloorSlabInfoData floorSlabInfo)
        {
            _revitDoc = revitDoc;
            _floorSlabInfo = floorSlabInfo;
        }

        /// <summary>
        /// 每个吊点放一个实例于预制层顶面，按吊装角度(度)绕竖轴旋转。坐标相对插入点(毫米)
        /// </summary>
        public List<ElementId> CreateInstance()
        {
            List<ElementId> elementIds = new List<ElementId>();
            HoistData hoist = _floorSlabInfo.Hoist;
            // None is the enum's default value, so hoist data whose type was never set places
            // nothing.
            if (hoist.Type == HoistData.HoistType.None)
            {
                return elementIds;
            }
            Level level = RvPublic.GetLevel(_revitDoc, _floorSlabInfo.LocationLevel);
            // 吊点用楼板底筋族作直加强筋(HPB300)，吊环用吊环族
            bool isHoistPoint = hoist.Type == HoistData.HoistType.HoistPoint;
            FamilySymbol symbol = RvPublic.GetFamilySymbol(_revitDoc,
                isHoistPoint ? FamilySymbolName.REBARFAMILYSYMBOLlIST[0] : FamilySymbolName.HoistRing);
            foreach (Point hoistPoint in hoist.HoistPoints)
            {
                // Z is minus the composite thickness because the precast layer's top face lies
                // that far below the insertion point.
                XYZ location = new XYZ(RvTransform.MM2Feet(hoistPoint.X), RvTransform.MM2Feet(hoistPoint.Y),
                    -RvTransform.MM2Feet(_floorSlabInfo.Outline.CompositeThickness));
                FamilyInstance instance = _revitDoc.Create.NewFamilyInstance(location, symbol, level,
                    StructuralType.NonStructural);
                if (isHoistPoint)
                {
                    RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(hoist.ReinforceRebarDiameter));
                    RvModify.SetParameterValue(instance, "钢筋等级", "HPB300");
                    RvModify.SetParameterValue(instance, "中间直段可见", 1);
                    // Half of the reinforcing length goes to each side of the middle; for example,
                    // 600 mm gives a 300 mm start part and a 300 mm end part.
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(hoist.ReinforceRebarLength / 2));
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(hoist.ReinforceRebarLength / 2));
                }
                else
                {
                    RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(GetRingDiameter(hoist.Type)));
                }
                if (hoist.Angle != 0)
                {
                    // The axis runs one foot up from the location along Z, so the turn is about
                    // the vertical through the point, and Angle2Rad converts the degrees to
                    // radians.
                    ElementTransformUtils.RotateElement(_revitDoc, instance.Id,
                        Line.CreateBound(location, location + XYZ.BasisZ), RvTransform.Angle2Rad(hoist.Angle));
                }
                elementIds.Add(instance.Id);
            }
            return elementIds;
        }

        /// <summary>
        /// 吊环钢筋直径(毫米)
        /// </summary>
        private static double GetRingDiameter(HoistData.HoistType hoistType)
        {
            if (hoistType == HoistData.HoistType.HoistRing_Φ8)
            {
                return 8;
            }
            if (hoistType == HoistData.HoistType.HoistRing_Φ10)
            {
                return 10;
            }
            // Any other type falls through to 12; only ring types reach this method, since None
            // returns early and HoistPoint takes the other branch.
            return 12;
        }
    }
}
