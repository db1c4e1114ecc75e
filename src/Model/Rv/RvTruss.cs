/*
 * Places one truss family instance in the Revit document for each truss geometry of a floor slab
 * and returns the new element ids in input order. For each truss, CreateInstance looks up the
 * truss type by grade, picks a family by length band, puts the instance at the truss midpoint on
 * the slab's level and writes the size and rebar-diameter parameters. It changes the document, so
 * it must run inside an open Revit transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Wpf;
using PCBIM.Model.Common;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCBIM.Model.Rv
{
    /// <summary>
    /// 楼板桁架族实例
    /// </summary>
    public class RvTruss
    {
        /// <summary>
        /// 桁架族按长度分档，取不短于桁架长度的最短一档
        /// </summary>
        private static readonly SortedDictionary<double, string> TrussFamilies = new SortedDictionary<double, string>
        {
            { 3000, FamilySymbolName.Truss_3000 },
            { 4000, FamilySymbolName.Truss_4000 },
            { 5000, FamilySymbolName.Truss_5000 },
            { 6000, FamilySymbolName.Truss_6000 },
            { 8000, FamilySymbolName.Truss_8000 },
            { 10000, FamilySymbolName.Truss_10000 }
        };

        private readonly Document _revitDoc;
        private readonly FloorSlabInfoData _floorSlabInfo;
        private readonly List<TrussTypeInfo> _trussTypeInfos;

        public RvTruss(Document revitDoc, FloorSlabInfoData floorSlabInfo, List<TrussTypeInfo> trussTypeInfos)
        {
            _revitDoc = revitDoc;
            _floorSlabInfo = floorSlabInfo;
            _trussTypeInfos = trussTypeInfos;
        }

        /// <summary>
        /// 每个桁架放在其起止点中点，顶面在楼板顶面下ValueZ处；V向桁架绕竖轴转90°。坐标相对插入点(毫米)
        /// </summary>
        public List<ElementId> CreateInstance()
        {
            List<ElementId> elementIds = new List<ElementId>();
            Level level = RvPublic.GetLevel(_revitDoc, _floorSlabInfo.LocationLevel);
            foreach (TrussGeom trussGeom in _floorSlabInfo.TrussGeoms)
            {
                // First throws when no entry in the type list has the truss's grade, so every
                // grade used in TrussGeoms must be present there.
                TrussTypeInfo trussType = _trussTypeInfos.First(item => item.Grade == trussGeom.Grade);
                // The SortedDictionary enumerates keys in ascending order, so this picks the
                // shortest band not shorter than the truss: 4500 picks the 5000 family. When no
                // band fits, the default pair has a null Value and the 10000 family is used, so
                // 12000 also gets Truss_10000.
                string familyName = TrussFamilies.FirstOrDefault(item => item.Key >= trussGeom.Length).Value ??
                                    TrussFamilies.Last().Value;
                // Millimetre values are converted with MM2Feet because the Revit API works in
                // feet. Z is negative, so the instance sits ValueZ + Height below the level. For
                // example, ValueZ 20 and Height 80 place it 100 mm down.
                XYZ location = new XYZ(RvTransform.MM2Feet((trussGeom.StartPt.X + trussGeom.EndPt.X) / 2),
                    RvTransform.MM2Feet((trussGeom.StartPt.Y + trussGeom.EndPt.Y) / 2),
                    -RvTransform.MM2Feet(trussGeom.ValueZ + trussType.Height));
                FamilyInstance instance = _revitDoc.Create.NewFamilyInstance(location,
                    RvPublic.GetFamilySymbol(_revitDoc, familyName), level, StructuralType.NonStructural);
                RvModify.SetParameterValue(instance, "长度", RvTransform.MM2Feet(trussGeom.Length));
                RvModify.SetParameterValue(instance, "高度", RvTransform.MM2Feet(trussType.Height));
                RvModify.SetParameterValue(instance, "宽度", RvTransform.MM2Feet(trussType.Width));
                RvModify.SetParameterValue(instance, "上弦钢筋直径", RvTransform.MM2Feet(trussType.UpRebarDiameter));
                RvModify.SetParameterValue(instance, "下弦钢筋直径", RvTransform.MM2Feet(trussType.DownRebarDiameter));
                RvModify.SetParameterValue(instance, "腹杆钢筋直径", RvTransform.MM2Feet(trussType.WebMemberDiameter));
                if (trussGeom.TrussDir == Direction.V)
                {
                    // The axis is a vertical line through the placement point, so the quarter turn
                    // keeps the midpoint fixed and lays V-direction trusses at right angles to the
                    // others.
                    ElementTransformUtils.RotateElement(_revitDoc, instance.Id,
                        Line.CreateBound(location, location + XYZ.BasisZ), Math.PI / 2);
                }
                elementIds.Add(instance.Id);
            }
            return elementIds;
        }
    }
}
