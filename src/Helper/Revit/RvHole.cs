/*
 * Creates a precast floor slab's openings as Revit family instances from its HolesData, handling
 * rectangular, circular and triangular lists in separate loops. Rectangle and triangle holes are
 * free-standing instances tied to the slab's level and offset downward by the composite thickness.
 * Circle holes are hosted on the slab face, like the built-in fittings. Each hole takes its size
 * from the absolute span of its two corner coordinates and its depth from the precast thickness,
 * all converted from millimetres to feet. The created instances are collected into one list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PCBIM.Helper.Public;
using PCBIM.Model.JsonData;
using System.Collections.Generic;

namespace PCBIM.Helper.Revit
{
    /// <summary>
    /// 预制楼板洞口
    /// </summary>
    class RvHole
    {
        Document _revitDoc;
        FloorSlabInfoData _floorSlabInfo;
        FamilyInstance _floorSlab;
        public RvHole(Document revitDoc, FloorSlabInfoData floorSlabInfo,
            FamilyInstance floorSlab)
        {
            _revitDoc = revitDoc;
            _floorSlabInfo = floorSlabInfo;
            _floorSlab = floorSlab;
        }

        /// <summary>
        /// A category with an empty list is skipped. The returned list holds rectangles first, then
        /// circles, then triangles.
        /// </summary>
        public List<Element> CreateInstance()
        {
            List<Element> addList = new List<Element>();
            //预埋洞口添加
            HolesData holes = _floorSlabInfo.Holes;
            var rectangleHoles = holes.RectangleHoles;
            var circleHoles = holes.CircleHoles;
            var triangleHole = holes.TriangleHole;
            // Every hole's 厚度 parameter is set to the precast layer thickness alone, not to the
            // precast plus composite total.
            var svrThickness = _floorSlabInfo.Outline.PrefabricateThickness;
            // This level, resolved from LocationLevel, is the level passed when the rectangle and
            // triangle instances are created.
            Level baseLevel = RvPublic.GetLevel(_revitDoc, _floorSlabInfo.LocationLevel);
            //矩形洞口
            if (rectangleHoles.Count != 0)
            {
                foreach (HoleInfoData rectangleHole in rectangleHoles)
                {
                    // Length runs along X and width along Y, taken as absolute spans so corner
                    // order does not matter. For example, X1 = 400 and X2 = 100 give a length of
                    // 300 mm, while the instance is still placed at (X1, Y1).
                    var holeLength = System.Math.Abs(rectangleHole.X2 - rectangleHole.X1);
                    var holeWidth = System.Math.Abs(rectangleHole.Y1 - rectangleHole.Y2);
                    // Z is minus the composite thickness. With a 70 mm composite layer, for
                    // example, the insertion point sits 70 mm below zero.
                    XYZ holeLocation = new XYZ(RvTransform.MM2Feet(rectangleHole.X1),
                        RvTransform.MM2Feet(rectangleHole.Y1),
                        -RvTransform.MM2Feet(_floorSlabInfo.Outline.CompositeThickness));
                    FamilySymbol holeSymbol = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.RECTTANGLEHOLE);
                    var holeInstance = _revitDoc.Create.NewFamilyInstance(holeLocation, holeSymbol, baseLevel,
                        StructuralType.NonStructural);
                    RvModify.SetParameterValue(holeInstance, "长度", RvTransform.MM2Feet(holeLength));
                    RvModify.SetParameterValue(holeInstance, "宽度", RvTransform.MM2Feet(holeWidth));
                    RvModify.SetParameterValue(holeInstance, "厚度", RvTransform.MM2Feet(svrThickness));
                    addList.Add(holeInstance);
                }
            }
            //圆形洞口
            if (circleHoles.Count != 0)
            {
                foreach (HoleInfoData circleHole in circleHoles)
                {
                    var holeDiameter = System.Math.Abs(circleHole.X2 - circleHole.X1);
                    // Circle holes are placed at (X1, Y1) on the slab face with normal -Z, so they
                    // need neither a level nor a Z offset.
                    XYZ holeLocation = new XYZ(RvTransform.MM2Feet(circleHole.X1), RvTransform.MM2Feet(circleHole.Y1), 0);
                    FamilyInstance holeInstance = RvCreate.CreateInstanceOnFace(_floorSlab, _revitDoc,
                        FamilySymbolName.CIRCLEHOLE, holeLocation, -XYZ.BasisZ, XYZ.BasisX);
                    RvModify.SetParameterValue(holeInstance, "直径", RvTransform.MM2Feet(holeDiameter*2));
                    RvModify.SetParameterValue(holeInstance, "厚度", RvTransform.MM2Feet(svrThickness));
                    addList.Add(holeInstance);
                }
            }
            //三角洞口
            if (triangleHole.Count != 0)
            {

                foreach (HoleInfoData trangleHole in triangleHole)
                {
                    // Triangle holes are sized the same way as rectangles. Their orientation
                    // depends on which slab corner (X1, Y1) matches, checked with
                    // RvPublic.DoubleEquals against 0, Outline.Length and Outline.Width.
                    var holeLength = System.Math.Abs(trangleHole.X2 - trangleHole.X1);
                    var holeWidth = System.Math.Abs(trangleHole.Y1 - trangleHole.Y2);
                    XYZ holeLocation = new XYZ(RvTransform.MM2Feet(trangleHole.X1),
                        RvTransform.MM2Feet(trangleHole.Y1),
                        -RvTransform.MM2Feet(_floorSlabInfo.Outline.CompositeThickness));
                    FamilySymbol holeSymbol = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.TRIANGLEHOLE);
                    var holeInstance = _revitDoc.Create.NewFamilyInstance(holeLocation, holeSymbol, baseLevel,
                        StructuralType.NonStructural);
                    //判断洞口是轴线那边
                    if (RvPublic.DoubleEquals(trangleHole.X1, 0, 1) && RvPublic.DoubleEquals(trangleHole.Y1, 0, 1))
                    {
                        // At corner (0, 0) the family keeps its default orientation, so length
                        // stays on X and width on Y.
                        RvModify.SetParameterValue(holeInstance, "长度", RvTransform.MM2Feet(holeLength));
                        RvModify.SetParameterValue(holeInstance, "宽度", RvTransform.MM2Feet(holeWidth));
                    }
                    else if (RvPublic.DoubleEquals(trangleHole.X1, 0, 1) &&
                        RvPublic.DoubleEquals(trangleHole.Y1, _floorSlabInfo.Outline.Width, 1))
                    {
                        // At corner (0, Width) the instance is rotated -90° about a vertical axis
                        // through its placement point. This puts the family's length direction
                        // along Y, so the X and Y spans are swapped.
                        ElementTransformUtils.RotateElement(_revitDoc, holeInstance.Id,
                            Line.CreateBound(holeLocation, holeLocation + XYZ.BasisZ), -System.Math.PI / 2);
                        RvModify.SetParameterValue(holeInstance, "长度", RvTransform.MM2Feet(holeWidth));
                        RvModify.SetParameterValue(holeInstance, "宽度", RvTransform.MM2Feet(holeLength));
                    }
                    else if (RvPublic.DoubleEquals(trangleHole.X1, _floorSlabInfo.Outline.Length, 1) &&
                        RvPublic.DoubleEquals(trangleHole.Y1, 0, 1))
                    {
                        // At corner (Length, 0) the instance is rotated +90°, which also turns the
                        // family's length direction onto Y, so the sizes are swapped.
                        ElementTransformUtils.RotateElement(_revitDoc, holeInstance.Id,
                            Line.CreateBound(holeLocation, holeLocation + XYZ.BasisZ), System.Math.PI / 2);
                        RvModify.SetParameterValue(holeInstance, "长度", RvTransform.MM2Feet(holeWidth));
                        RvModify.SetParameterValue(holeInstance, "宽度", RvTransform.MM2Feet(holeLength));
                    }
                    else if (RvPublic.DoubleEquals(trangleHole.X1, _floorSlabInfo.Outline.Length, 1) &&
                        RvPublic.DoubleEquals(trangleHole.Y1, _floorSlabInfo.Outline.Width, 1))
                    {
                        // At corner (Length, Width) a 180° turn keeps the family axes parallel to
                        // the slab, so the sizes are not swapped.
                        ElementTransformUtils.RotateElement(_revitDoc, holeInstance.Id,
                            Line.CreateBound(holeLocation, holeLocation + XYZ.BasisZ), System.Math.PI);
                        RvModify.SetParameterValue(holeInstance, "长度", RvTransform.MM2Feet(holeLength));
                        RvModify.SetParameterValue(holeInstance, "宽度", RvTransform.MM2Feet(holeWidth));
                    }
                    // Thickness is set whichever branch ran. If (X1, Y1) matches no corner, the
                    // triangle is neither rotated nor given a length or width.
                    RvModify.SetParameterValue(holeInstance, "厚度", RvTransform.MM2Feet(svrThickness));
                    if (holeInstance != null)
                    {
                        addList.Add(holeInstance);
                    }
                }

            }
            return addList;
        }
    }

}
