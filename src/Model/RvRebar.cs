/*
 * Places Revit family instances for the rebars of one floor slab described by a FloorSlabInfoData.
 * The constructor copies outline, rebar and truss values from that data into fields.
 * CreateInstance then walks RebarGeoms and FreeRebar; for each bar it computes an insertion point,
 * places a family instance at the slab's level, fills the family parameters through RvModify, and
 * turns V-direction bars a quarter turn about a vertical axis. Data lengths are in millimetres and
 * pass through RvTransform.MM2Feet before reaching Revit. The new element IDs are written back
 * into the source bar objects and also returned. Creating and rotating elements modifies the
 * document, so callers must run CreateInstance where Revit allows changes, such as inside an open
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using Point = System.Windows.Point;
using PCBIM.Helper.Public;
using PCBIM.Helper.Wpf;

namespace PCBIM.Model
{
    /// <summary>
    /// 创建Revit实体信息类
    /// </summary>
    public class RvRebar
    {
        /// <summary>
        /// Document in which instances are created and rotated, and where family symbols and levels
        /// are looked up by name.
        /// </summary>
        private Document _revitDoc;
        private FamilyInstance _floorSlabInstance;
        /// <summary>
        /// Source data; CreateInstance and CreateSingleRebar read RebarGeoms, FreeRebar and
        /// LocationLevel straight from it rather than from the parsed fields.
        /// </summary>
        private FloorSlabInfoData _floorSlabInfo;

        //外形数据
        private double _floorSlabLength;
        /// <summary>
        /// Slab width, passed to the hook and bend helpers for V bars and used for the V
        /// reinforcement bar span, as the length is for U bars.
        /// </summary>
        private double _floorSlabWidth;
        /// <summary>
        /// Concrete cover in millimetres; GetInsertLocation subtracts it once to set bar height,
        /// and SetReinforceRebarParam subtracts it at both ends of the span.
        /// </summary>
        private double _protectThickness;
        private double _prefabricateThickness;
        /// <summary>
        /// Together with the prefabricated thickness this gives the full slab depth used in every Z
        /// calculation.
        /// </summary>
        private double _compositeThickness;

        //钢筋数据
        private bool _rebarUBottom;
        private string _rebarGradeU;
        /// <summary>
        /// Main U diameter; GetInsertLocation uses it to lift V bars when U bars are the bottom
        /// layer.
        /// </summary>
        private double _rebarDiameterU;
        private double _rebarSpaceU;
        private double _rebarStartDisU;
        private string _rebarPlaceU;
        private bool _reinforceRebarStartU;
        private double _reinforceRebarStartDiameterU;
        private double _reinforceRebarStartDisU;
        private bool _reinforceRebarEndU;
        private double _reinforceRebarEndDiameterU;
        private double _reinforceRebarEndDisU;
        private RebarExtendData _extendDataU;

        private string _rebarGradeV;
        /// <summary>
        /// Main V diameter; GetInsertLocation uses it to lift U bars when V bars are the bottom
        /// layer.
        /// </summary>
        private double _rebarDiameterV;
        private double _rebarSpaceV;
        private double _rebarStartDisV;
        private string _rebarPlaceV;
        private bool _reinforceRebarStartV;
        private double _reinforceRebarStartDiameterV;
        private double _reinforceRebarStartDisV;
        private bool _reinforceRebarEndV;
        private double _reinforceRebarEndDiameterV;
        private double _reinforceRebarEndDisV;
        private RebarExtendData _extendDataV;

        //桁架钢筋数据
        private string _trussPlaceDisList;
        private string _trussDir;
        private bool _trussMidRebarOmit;
        private bool _trussBoxRebarOmit;

        /// <summary>
        /// Parsing runs right away, so floorSlabInfo and its Outline, Rebar (with RebarU and
        /// RebarV) and Truss objects must be non-null, or construction throws a
        /// NullReferenceException.
        /// </summary>
        public RvRebar(Document revitDoc,
            FloorSlabInfoData floorSlabInfo, FamilyInstance floorSlabInstance)
        {
            _revitDoc = revitDoc;
            _floorSlabInstance = floorSlabInstance;
            _floorSlabInfo = floorSlabInfo;

            ParseJson();
        }

        #region JSON解析

        /// <summary>
        /// Each parse step writes its own set of fields, so the order of the calls does not affect
        /// the result.
        /// </summary>
        private void ParseJson()
        {
            ParseOutline(_floorSlabInfo);
            ParseHoles(_floorSlabInfo);
            ParseRebar(_floorSlabInfo);
            ParseTruss(_floorSlabInfo);
        }

        /// <summary>
        /// 解析外形数据
        /// </summary>
        /// <param name="floorSlabInfo"></param>
        private void ParseOutline(FloorSlabInfoData floorSlabInfo)
        {
            // Values are copied unchanged in millimetres, the same unit as the bar point
            // coordinates; conversion to feet happens only when a value is handed to Revit.
            _floorSlabLength = floorSlabInfo.Outline.Length;
            _floorSlabWidth = floorSlabInfo.Outline.Width;
            _protectThickness = floorSlabInfo.Outline.ProtectThickness;
            _prefabricateThickness = floorSlabInfo.Outline.PrefabricateThickness;
            _compositeThickness = floorSlabInfo.Outline.CompositeThickness;
        }

        /// <summary>
        /// 解析洞口数据
        /// </summary>
        /// <param name="floorSlabInfo"></param>
        private void ParseHoles(FloorSlabInfoData floorSlabInfo)
        {
        }

        /// <summary>
        /// 解析配筋数据
        /// </summary>
        /// <param name="floorSlabInfo"></param>
        private void ParseRebar(FloorSlabInfoData floorSlabInfo)
        {
            // Both RebarU and RebarV are dereferenced without checks, so both directions must be
            // present even for a slab that has bars in only one direction.
            RebarData rebarData = floorSlabInfo.Rebar;
            RebarUVData rebarU = rebarData.RebarU;
            // Only the U side supplies the bottom-layer flag; RebarV's copy of it, if any, is not
            // read.
            _rebarUBottom = rebarU.IsRebarUBottom;
            _rebarGradeU = rebarU.RebarGrade;
            _rebarDiameterU = rebarU.RebarDiameter;
            _rebarSpaceU = rebarU.RebarSpace;
            _rebarStartDisU = rebarU.RebarStartDis;
            _rebarPlaceU = rebarU.RebarPlace;
            _reinforceRebarStartU = rebarU.ReinforceRebarStart;
            _reinforceRebarStartDiameterU = rebarU.ReinforceRebarStartDiameter;
            _reinforceRebarStartDisU = rebarU.ReinforceRebarStartDis;
            _reinforceRebarEndU = rebarU.ReinforceRebarEnd;
            _reinforceRebarEndDiameterU = rebarU.ReinforceRebarEndDiameter;
            _reinforceRebarEndDisU = rebarU.ReinforceRebarEndDis;
            _extendDataU = rebarU.ExtendData;

            RebarUVData rebarV = rebarData.RebarV;
            _rebarGradeV = rebarV.RebarGrade;
            _rebarDiameterV = rebarV.RebarDiameter;
            _rebarSpaceV = rebarV.RebarSpace;
            _rebarStartDisV = rebarV.RebarStartDis;
            _rebarPlaceV = rebarV.RebarPlace;
            _reinforceRebarStartV = rebarV.ReinforceRebarStart;
            _reinforceRebarStartDiameterV = rebarV.ReinforceRebarStartDiameter;
            _reinforceRebarStartDisV = rebarV.ReinforceRebarStartDis;
            _reinforceRebarEndV = rebarV.ReinforceRebarEnd;
            _reinforceRebarEndDiameterV = rebarV.ReinforceRebarEndDiameter;
            _reinforceRebarEndDisV = rebarV.ReinforceRebarEndDis;
            _extendDataV = rebarV.ExtendData;
        }

        /// <summary>
        /// 解析桁架数据
        /// </summary>
        /// <param name="floorSlabInfo"></param>
        private void ParseTruss(FloorSlabInfoData floorSlabInfo)
        {
            // Truss direction and placement list are kept as the strings the data provides;
            // nothing here parses them.
            _trussDir = floorSlabInfo.Truss.TrussDir;
            _trussPlaceDisList = floorSlabInfo.Truss.TrussPlaceDisList;
            _trussMidRebarOmit = floorSlabInfo.Truss.TrussMidRebarOmit;
            _trussBoxRebarOmit = floorSlabInfo.Truss.TrussBoxRebarOmit;
        }

        #endregion

        #region 钢筋信息

        /// <summary>
        /// 创建族实例
        /// </summary>
        public List<ElementId> CreateInstance()
        {
            // IDs are collected in a fixed order: every RebarGeoms bar first, then every FreeRebar
            // bar, each in list order.
            List<ElementId> elementIdList = new List<ElementId>();

            // A null list throws in the foreach; an empty list simply creates nothing.
            List<RebarGeom> rebarGeoms = _floorSlabInfo.RebarGeoms;
            foreach (RebarGeom rebarGeom in rebarGeoms)
            {
                // Besides returning the point, GetInsertLocation stores the bar's height above the
                // slab bottom in rebarGeom.ValueZ.
                XYZ location = GetInsertLocation(rebarGeom);
                FamilyInstance familyInstance = CreateSingleRebar(rebarGeom.RebarType, location);
                // A bar whose direction is neither U nor V is still placed, but gets no parameters
                // and no rotation.
                if (rebarGeom.RebarDir == Direction.U)
                {
                    SetRebarParamU(familyInstance, rebarGeom);
                }
                else if (rebarGeom.RebarDir == Direction.V)
                {
                    SetRebarParamV(familyInstance, rebarGeom);
                    // The V parameters measure length along Y but the family runs along X, as the
                    // U case shows, so the instance is turned 90° counterclockwise seen from above
                    // about a vertical line through its insertion point; the insertion point stays
                    // put because it lies on the axis.
                    ElementTransformUtils.RotateElement(_revitDoc, familyInstance.Id, Line.CreateBound(location, new XYZ(location.X, location.Y, 10)), Math.PI / 2);
                }
                // ElementId.ToString gives the integer value as text, so parsing it back stores
                // the Revit element ID on the data object for later lookups.
                rebarGeom.ID = int.Parse(familyInstance.Id.ToString());
                elementIdList.Add(familyInstance.Id);
            }

            // Free bars go through the same placement, parameter and rotation steps; each
            // FreeRebarData is passed where a RebarGeom is expected.
            List<FreeRebarData> freeRebars = _floorSlabInfo.FreeRebar;
            foreach (FreeRebarData freeRebar in freeRebars)
            {
                XYZ location = GetInsertLocation(freeRebar);
                FamilyInstance familyInstance = CreateSingleRebar(freeRebar.RebarType, location);
                if (freeRebar.RebarDir == Direction.U)
                {
                    SetRebarParamU(familyInstance, freeRebar);
                }
                else if (freeRebar.RebarDir == Direction.V)
                {
                    SetRebarParamV(familyInstance, freeRebar);
                    // Same quarter turn as for RebarGeoms V bars, about the vertical line through
                    // the bar's own insertion point.
                    ElementTransformUtils.RotateElement(_revitDoc, familyInstance.Id, Line.CreateBound(location, new XYZ(location.X, location.Y, 10)), Math.PI / 2);
                }

                freeRebar.ID = int.Parse(familyInstance.Id.ToString());
                elementIdList.Add(familyInstance.Id);
            }

            return elementIdList;
        }

        /// <summary>
        /// 返回插入钢筋的坐标
        /// </summary>
        /// <param name="rebarGeom"></param>
        /// <returns></returns>
        private XYZ GetInsertLocation(RebarGeom rebarGeom)
        {
            // Point is a struct, so an empty LocationPts yields (0,0) for both ends rather than
            // null; a single point makes both ends the same point.
            Point firstPoint = rebarGeom.LocationPts.FirstOrDefault();
            Point lastPoint = rebarGeom.LocationPts.LastOrDefault();
            // The bar is inserted at the midpoint of its end points, e.g. (0,100) and (3000,100)
            // give (1500,100); the two middle halves set later grow out from this point.
            double sourceX = (firstPoint.X + lastPoint.X) / 2;
            double sourceY = (firstPoint.Y + lastPoint.Y) / 2;

            // Z is measured from the level, with the slab bottom at -(prefabricated + composite
            // thickness); a bar of any other direction stays at 0.
            double sourceZ = 0;
            if (rebarGeom.RebarDir == Direction.U)
            {
                if (_rebarUBottom)
                {
                    // Bottom-layer U bar: its centre sits cover plus half a diameter above the
                    // slab bottom, e.g. thicknesses 60 and 70, cover 15, diameter 8 give -(130 -
                    // 15 - 4) = -111.
                    sourceZ = -(_prefabricateThickness + _compositeThickness - _protectThickness - rebarGeom.RebarDia / 2);
                }
                else
                {
                    // U bars on top rest on the V layer, so they rise one V diameter more; with V
                    // diameter 8 the example above gives -(130 - 15 - 4 - 8) = -103.
                    sourceZ = -(_prefabricateThickness + _compositeThickness - _protectThickness - rebarGeom.RebarDia / 2 - _rebarDiameterV);
                }
            }
            else if (rebarGeom.RebarDir == Direction.V)
            {
                if (_rebarUBottom)
                {
                    // V bars lie on top of U bars here, so they are raised by the main U diameter.
                    sourceZ = -(_prefabricateThickness + _compositeThickness - _protectThickness - rebarGeom.RebarDia / 2 - _rebarDiameterU);
                }
                else
                {
                    // V bars form the bottom layer when U is not at the bottom, so only cover and
                    // half the bar diameter apply.
                    sourceZ = -(_prefabricateThickness + _compositeThickness - _protectThickness - rebarGeom.RebarDia / 2);
                }
            }

            // ValueZ is the centre height above the slab bottom in millimetres, unconverted; for
            // the -111 example it is -111 + 130 = 19, which is cover plus half the diameter.
            rebarGeom.ValueZ = sourceZ + _prefabricateThickness + _compositeThickness;

            // All three coordinates are converted here, so the rotation axis built later from this
            // point is already in feet.
            return new XYZ(RvTransform.MM2Feet(sourceX), RvTransform.MM2Feet(sourceY), RvTransform.MM2Feet(sourceZ));
        }

        /// <summary>
        /// 创建单根钢筋族实例
        /// </summary>
        /// <returns></returns>
        private FamilyInstance CreateSingleRebar(RebarType rebarType, XYZ location)
        {
            // Prestressed bars use entry 1 of REBARFAMILYSYMBOLlIST and every other bar type uses
            // entry 0; both symbols and the level are found by name in the document.
            FamilySymbol rebarType1FamilySymbol = null;
            if (rebarType ==RebarType.PrestressRebar)
            {
                string typeName = FamilySymbolName.REBARFAMILYSYMBOLlIST[1];
                rebarType1FamilySymbol = RvPublic.GetFamilySymbol(_revitDoc, typeName);
            }
            else
            {
                string typeName = FamilySymbolName.REBARFAMILYSYMBOLlIST[0];
                rebarType1FamilySymbol = RvPublic.GetFamilySymbol(_revitDoc, typeName);
            }

            Level targetLevel = RvPublic.GetLevel(_revitDoc, _floorSlabInfo.LocationLevel);
            // Placed as non-structural, so Revit treats the bar as an ordinary family instance and
            // not as a structural element.
            return _revitDoc.Create.NewFamilyInstance(
                location, rebarType1FamilySymbol, targetLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        }

        /// <summary>
        /// 设置U方向单根钢筋的参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="rebarGeom"></param>
        private FamilyInstance SetRebarParamU(FamilyInstance instance, RebarGeom rebarGeom)
        {
            // Only the X coordinates of the end points are used for length, because U bars are
            // assumed to run along X.
            Point firstPoint = rebarGeom.LocationPts.FirstOrDefault();
            Point lastPoint = rebarGeom.LocationPts.LastOrDefault();
            // RebarExtendData is dereferenced for every non-prestressed bar, so it must be present
            // for those.
            RebarExtendData extendData = rebarGeom.RebarExtendData;

            //1、设置钢筋直径
            RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(rebarGeom.RebarDia));

            //2、如果是预应力筋,则不用设置钢筋等级等参数
            if (rebarGeom.RebarType == RebarType.PrestressRebar)
            {
                // A prestressed bar is one straight length: the X span rounded to whole
                // millimetres, e.g. 2999.6 becomes 3000, then converted to feet.
                RvModify.SetParameterValue(instance, "钢筋长度", RvTransform.MM2Feet(Math.Round(Math.Abs(lastPoint.X - firstPoint.X))));
                // Returning here skips grade, bend and hook parameters, which the prestressed
                // family is set up without.
                return instance;
            }

            //3、设置钢筋等级
            RvModify.SetParameterValue(instance, "钢筋等级", rebarGeom.RebarGrade);

            //4、设置中间的弯折部分
            if (rebarGeom.RebarExtendData.RebarMidBend)
            {
                // With a middle bend the flag 中间直段可见 is not set, so the family shows the bent
                // middle instead of the straight one.
                SetMidBendParam(instance, extendData, rebarGeom.RebarDia);
            }
            else
            {
                RvModify.SetParameterValue(instance, "中间直段可见", 1);
            }

            //始端、中间、终端弯钩
            double lengthReal = Math.Abs(lastPoint.X - firstPoint.X);
            // The span is split evenly between the start and end middle segments, which extend in
            // opposite directions from the midpoint insertion point; X from 0 to 3000 gives 1500
            // each.
            double length = lengthReal / 2;

            // The four branches cover every combination of the two extend flags, so both half
            // lengths are always set exactly once; the hook and bend flags matter only on an end
            // whose extend flag is true.
            if (!extendData.RebarStartExtend && !extendData.RebarEndExtend)
            {
                RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
            }
            else if (extendData.RebarStartExtend && !extendData.RebarEndExtend)
            {
                RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));

                // On an extended end a hook takes priority over a bend; a hook shortens that half,
                // while a bend or a plain extension keeps the full half length.
                if (extendData.RebarStartHook)
                {
                    // The hook's curve takes up room inside the span, so the half is cut by half
                    // the bar diameter plus the parsed bending diameter; if that parses to 40 for
                    // a diameter of 8, 1500 becomes 1500 - 4 - 40 = 1456.
                    double startLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(startLength));
                    SetStartHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabLength);
                }
                else if (extendData.RebarStartBend)
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                    SetStartBendParam(instance, extendData, _floorSlabLength);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                }
            }
            else if (!extendData.RebarStartExtend && extendData.RebarEndExtend)
            {
                RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));

                if (extendData.RebarEndHook)
                {
                    // Same shortening at the end side, using the end hook's bending diameter.
                    double endLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarEndHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(endLength));
                    SetEndHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabLength);
                }
                else if (extendData.RebarEndBend)
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                    SetEndBendParam(instance, extendData, _floorSlabLength);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                }
            }
            else if (extendData.RebarStartExtend && extendData.RebarEndExtend)
            {
                // Both ends extended: start and end are handled separately with the same
                // hook-over-bend priority as the single-end branches.
                if (extendData.RebarStartHook)
                {
                    double startLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(startLength));
                    SetStartHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabLength);
                }
                else if (extendData.RebarStartBend)
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                    SetStartBendParam(instance, extendData, _floorSlabLength);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                }

                // The end hook is set after the start hook, so the shared radius parameter 弯钩弯曲半径
                // ends up holding the end hook's value when both ends have hooks.
                if (extendData.RebarEndHook)
                {
                    double endLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarEndHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(endLength));
                    SetEndHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabLength);
                }
                else if (extendData.RebarEndBend)
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                    SetEndBendParam(instance, extendData, _floorSlabLength);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                }
            }

            return instance;
        }

        /// <summary>
        /// 设置钢筋中弯相关参数
        /// </summary>
        /// <param name="instance">族类型实例</param>
        /// <param name="extendData">钢筋延伸信息</param>
        /// <param name="diameter">钢筋直径</param>
        private void SetMidBendParam(FamilyInstance instance, RebarExtendData extendData, double diameter)
        {
            // 上 or 左 sets the upward flag and 下 or 右 the downward one; any other text sets neither
            // flag but the bend sizes below are still written, and a null direction throws on
            // Equals.
            if (extendData.RebarMidBendDir.Equals("上") || extendData.RebarMidBendDir.Equals("左"))
            {
                RvModify.SetParameterValue(instance, "中间上弯折", 1);
            }
            else if (extendData.RebarMidBendDir.Equals("下") || extendData.RebarMidBendDir.Equals("右"))
            {
                RvModify.SetParameterValue(instance, "中间下弯折", 1);
            }

            // The start straight of the middle bend begins at the bar's start, so a start hook's
            // radius takes part of it.
            double rebarStartLen1 = extendData.RebarMidBendStartLen;
            if (extendData.RebarStartExtend)
            {
                if (extendData.RebarStartHook)
                {
                    // The deduction is the hook's bending diameter halved plus one bar diameter,
                    // the same radius SetStartHookParam writes; 500 with a parsed diameter of 40
                    // and bar diameter 8 becomes 500 - (20 + 8) = 472.
                    rebarStartLen1 = rebarStartLen1 -
                        (WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookDiameter, diameter) / 2 + diameter);
                }
            }
            RvModify.SetParameterValue(instance, "中间弯折起始直段", RvTransform.MM2Feet(rebarStartLen1));
            // Middle length, width and height are passed through unchanged apart from unit
            // conversion.
            RvModify.SetParameterValue(instance, "中间弯折中间直段", RvTransform.MM2Feet(extendData.RebarMidBendMidLen));
            RvModify.SetParameterValue(instance, "中间弯折宽", RvTransform.MM2Feet(extendData.RebarMidBendWidth));
            RvModify.SetParameterValue(instance, "中间弯折高", RvTransform.MM2Feet(extendData.RebarMidBendHeight));
        }

        /// <summary>
        /// 设置钢筋始端弯钩参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="extendData"></param>
        /// <param name="diameter"></param>
        private void SetStartHookParam(FamilyInstance instance, RebarExtendData extendData, double diameter, double outlineLen)
        {
            // Turns on the start hook geometry in the family; the size parameters below take
            // effect only with this flag on.
            RvModify.SetParameterValue(instance, "始端弯钩", 1);

            //弯钩弯曲半径=弯曲直径/２+钢筋直径;
            double length1 = WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookDiameter, diameter);
            // The straight tail after the hook is parsed with the bar diameter in the same way as
            // the bending diameter.
            double length2 = WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookLen, diameter);
            // The radius parameter holds half the bending diameter plus one bar diameter, e.g. 40
            // / 2 + 8 = 28 mm.
            RvModify.SetParameterValue(instance, "弯钩弯曲半径", RvTransform.MM2Feet(length1 / 2 + diameter));
            RvModify.SetParameterValue(instance, "始端弯钩直段长度", RvTransform.MM2Feet(length2));
            // The hook angle comes in degrees and is stored in radians, the unit Revit keeps angle
            // parameters in.
            RvModify.SetParameterValue(instance, "始端弯钩角度", RvTransform.Angle2Rad(extendData.RebarStartHookAng));
        }

        /// <summary>
        /// 设置钢筋始端弯折参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="extendData"></param>
        /// <param name="outlineLen"></param>
        private void SetStartBendParam(FamilyInstance instance, RebarExtendData extendData, double outlineLen)
        {
            RvModify.SetParameterValue(instance, "始端弯折", 1);

            // The anchorage length counts along the sloped part, so its diagonal is subtracted to
            // get the straight tail: LaLen 300, width 30 and height 40 give 300 - sqrt(30² + 40²)
            // = 250.
            double length = extendData.RebarStartBendLaLen -
                Math.Sqrt(Math.Pow(extendData.RebarStartBendWidth, 2) + Math.Pow(extendData.RebarStartBendHeight, 2));

            RvModify.SetParameterValue(instance, "始端弯折宽", RvTransform.MM2Feet(extendData.RebarStartBendWidth));
            RvModify.SetParameterValue(instance, "始端弯折高", RvTransform.MM2Feet(extendData.RebarStartBendHeight));
            RvModify.SetParameterValue(instance, "始端弯折直段长", RvTransform.MM2Feet(length));
        }

        /// <summary>
        /// 设置钢筋终端弯钩参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="extendData"></param>
        /// <param name="diameter"></param>
        private void SetEndHookParam(FamilyInstance instance, RebarExtendData extendData, double diameter, double outlineLen)
        {
            // Mirrors SetStartHookParam for the end side, writing into the same shared 弯钩弯曲半径
            // parameter.
            RvModify.SetParameterValue(instance, "终端弯钩", 1);

            //弯钩弯曲半径=弯曲直径/２+钢筋直径;
            double length1 = WpfPublicHelper.ParseLengthContainsD(extendData.RebarEndHookDiameter, diameter);
            double length2 = WpfPublicHelper.ParseLengthContainsD(extendData.RebarEndHookLen, diameter);
            // Same radius rule as the start hook: half the parsed bending diameter plus the bar
            // diameter.
            RvModify.SetParameterValue(instance, "弯钩弯曲半径", RvTransform.MM2Feet(length1 / 2 + diameter));
            RvModify.SetParameterValue(instance, "终端弯钩直段长度", RvTransform.MM2Feet(length2));
            RvModify.SetParameterValue(instance, "终端弯钩角度", RvTransform.Angle2Rad(extendData.RebarEndHookAng));
        }

        /// <summary>
        /// 设置钢筋终端弯折参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="extendData"></param>
        /// <param name="outlineLen"></param>
        private void SetEndBendParam(FamilyInstance instance, RebarExtendData extendData, double outlineLen)
        {
            RvModify.SetParameterValue(instance, "终端弯折", 1);

            // Same anchorage rule as the start bend: the straight tail is LaLen minus the diagonal
            // of width and height.
            double length = extendData.RebarEndBendLaLen -
                Math.Sqrt(Math.Pow(extendData.RebarEndBendWidth, 2) + Math.Pow(extendData.RebarEndBendHeight, 2));

            RvModify.SetParameterValue(instance, "终端弯折宽", RvTransform.MM2Feet(extendData.RebarEndBendWidth));
            RvModify.SetParameterValue(instance, "终端弯折高", RvTransform.MM2Feet(extendData.RebarEndBendHeight));
            RvModify.SetParameterValue(instance, "终端弯折直段长", RvTransform.MM2Feet(length));
        }

        /// <summary>
        /// 设置V方向单根钢筋的参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="rebarGeom"></param>
        private FamilyInstance SetRebarParamV(FamilyInstance instance, RebarGeom rebarGeom)
        {
            // Mirrors SetRebarParamU, but measures along Y and passes the slab width to the
            // helpers; CreateInstance rotates the instance only after this method returns.
            Point firstPoint = rebarGeom.LocationPts.FirstOrDefault();
            Point lastPoint = rebarGeom.LocationPts.LastOrDefault();
            RebarExtendData extendData = rebarGeom.RebarExtendData;

            //1、设置钢筋直径
            RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(rebarGeom.RebarDia));

            //2、如果是预应力筋,则不用设置钢筋等级等参数
            if (rebarGeom.RebarType == RebarType.PrestressRebar)
            {
                // Prestressed V bars take their single length from the Y span, rounded to whole
                // millimetres.
                RvModify.SetParameterValue(instance, "钢筋长度", RvTransform.MM2Feet(Math.Round(Math.Abs(lastPoint.Y - firstPoint.Y))));
                return instance;
            }

            //3、设置钢筋等级
            RvModify.SetParameterValue(instance, "钢筋等级", rebarGeom.RebarGrade);

            //4、设置中间的弯折部分
            if (rebarGeom.RebarExtendData.RebarMidBend)
            {
                // The middle bend dimensions are the same for both directions; only the later
                // rotation turns them into Y.
                SetMidBendParam(instance, extendData, rebarGeom.RebarDia);
            }
            else
            {
                RvModify.SetParameterValue(instance, "中间直段可见", 1);
            }

            //始端、中间、终端弯钩
            double lengthReal = Math.Abs(firstPoint.Y - lastPoint.Y);
            double length = lengthReal / 2;

            // Same four-way extend logic as the U case, so both half lengths are always written
            // exactly once.
            if (!extendData.RebarStartExtend && !extendData.RebarEndExtend)
            {
                RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
            }
            else if (extendData.RebarStartExtend && !extendData.RebarEndExtend)
            {
                RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));

                if (extendData.RebarStartHook)
                {
                    // Half length cut by half the bar diameter plus the parsed start hook bending
                    // diameter, exactly as for U bars.
                    double startLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(startLength));
                    SetStartHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabWidth);
                }
                else if (extendData.RebarStartBend)
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                    SetStartBendParam(instance, extendData, _floorSlabWidth);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                }
            }
            else if (!extendData.RebarStartExtend && extendData.RebarEndExtend)
            {
                RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));

                if (extendData.RebarEndHook)
                {
                    // End hook shortening, identical to the U case.
                    double endLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarEndHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(endLength));
                    SetEndHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabWidth);
                }
                else if (extendData.RebarEndBend)
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                    SetEndBendParam(instance, extendData, _floorSlabWidth);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                }
            }
            else if (extendData.RebarStartExtend && extendData.RebarEndExtend)
            {
                // Start side first, then end side, so an end hook's radius replaces a start hook's
                // in the shared parameter.
                if (extendData.RebarStartHook)
                {
                    double startLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarStartHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(startLength));
                    SetStartHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabWidth);
                }
                else if (extendData.RebarStartBend)
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                    SetStartBendParam(instance, extendData, _floorSlabWidth);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(length));
                }

                if (extendData.RebarEndHook)
                {
                    // Same end hook deduction as the U branch.
                    double endLength = length - rebarGeom.RebarDia / 2 -
                        WpfPublicHelper.ParseLengthContainsD(extendData.RebarEndHookDiameter, rebarGeom.RebarDia);
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(endLength));
                    SetEndHookParam(instance, extendData, rebarGeom.RebarDia, _floorSlabWidth);
                }
                else if (extendData.RebarEndBend)
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                    SetEndBendParam(instance, extendData, _floorSlabWidth);
                }
                else
                {
                    RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(length));
                }
            }

            return instance;
        }

        /// <summary>
        /// 设置加强筋参数
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="rebarType"></param>
        private FamilyInstance SetReinforceRebarParam(FamilyInstance instance, RebarType rebarType)
        {
            // Reinforcement bars are always straight: only the middle straight segment is shown,
            // with no bends or hooks.
            RvModify.SetParameterValue(instance, "中间直段可见", 1);

            // A rebar type other than the four reinforcement types leaves midLen at 0 and sets no
            // diameter or grade, so both halves become zero length.
            double midLen = 0;
            if (rebarType == RebarType.ReinforceRebarStartU)
            {
                // The span runs the full slab length less cover at both ends; a length of 3000
                // with cover 15 gives 2970.
                midLen = _floorSlabLength - _protectThickness * 2;
                RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(_reinforceRebarStartDiameterU));
                // The reinforcement bar takes its own diameter but the grade of the main U bars.
                RvModify.SetParameterValue(instance, "钢筋等级", _rebarGradeU);
            }
            else if (rebarType == RebarType.ReinforceRebarEndU)
            {
                midLen = _floorSlabLength - _protectThickness * 2;
                RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(_reinforceRebarEndDiameterU));
                RvModify.SetParameterValue(instance, "钢筋等级", _rebarGradeU);
            }
            else if (rebarType == RebarType.ReinforceRebarStartV)
            {
                // V reinforcement bars span the slab width less cover at both ends and use the V
                // grade.
                midLen = _floorSlabWidth - _protectThickness * 2;
                RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(_reinforceRebarStartDiameterV));
                RvModify.SetParameterValue(instance, "钢筋等级", _rebarGradeV);
            }
            else if (rebarType == RebarType.ReinforceRebarEndV)
            {
                midLen = _floorSlabWidth - _protectThickness * 2;
                RvModify.SetParameterValue(instance, "钢筋直径", RvTransform.MM2Feet(_reinforceRebarEndDiameterV));
                RvModify.SetParameterValue(instance, "钢筋等级", _rebarGradeV);
            }

            // The span is split evenly around the insertion point, e.g. 2970 gives 1485 for each
            // half.
            RvModify.SetParameterValue(instance, "始端中间段长度", RvTransform.MM2Feet(midLen / 2));
            RvModify.SetParameterValue(instance, "终端中间段长度", RvTransform.MM2Feet(midLen / 2));

            return instance;
        }

        #endregion
    }
}
