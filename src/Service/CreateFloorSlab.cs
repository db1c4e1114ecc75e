/*
 * Builds one precast floor slab in the Revit document from slab data, either parsed from JSON or
 * passed in, and places it relative to an insertion point. CreateInstance runs the steps in a
 * fixed order. The slab body and its chamfers come first and set FloorSlabInstance, which later
 * steps read. Every step records its new ids in AssemblyElemIds, and the slab, chamfers, holes and
 * fittings also go into CutElements. The final code step serializes the slab data into the slab
 * instance, where the same step reads other slabs' data back to number them.
 */
#region 程序集引用

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Factory;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.JsonData;
using PCBIM.Model.Rv;
using System;
using System.Collections.Generic;
using System.Windows;
using altelor.pcbim;
using ChamferType = PCBIM.Enum.WpfEnum.ChamferType;

#endregion

namespace PCBIM.Service
{
    internal class CreateFloorSlab : ComponentFactory
    {
        /// <summary>
        /// Passed to SqlHelper.GetTrussTypeInfo when CreateTruss loads truss types, and not
        /// otherwise used here.
        /// </summary>
        private readonly frmBase _frmBase = new frmBase();
        /// <summary>
        /// Slab parameters shared by every step. CreateFloorSlabOutline writes the new slab's Id
        /// into them, and CreateCode writes the codes back before serializing them.
        /// </summary>
        private readonly FloorSlabInfoData _floorSlabInfo;
        /// <summary>
        /// Its X and Y offset the chamfers and the moved parts. Chamfer Z values come from the
        /// thicknesses alone and do not use its Z.
        /// </summary>
        private readonly XYZ _insertPt;

        /// <summary>
        /// The slab data is deserialized here, so malformed JSON throws from the constructor before
        /// AssertData or CreateInstance can report it. The JSON text null yields a null
        /// _floorSlabInfo, which AssertData rejects.
        /// </summary>
        public CreateFloorSlab(UIDocument uIDocument, string jsonString, XYZ insertPt) : base(uIDocument)
        {
            _revitUiDoc = uIDocument;
            _revitDoc = uIDocument.Document;
            _floorSlabInfo = JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonString);
            _insertPt = insertPt;
        }

        /// <summary>
        /// The passed object is kept as is, so the Id and codes written during creation land on the
        /// caller's instance.
        /// </summary>
        public CreateFloorSlab(UIDocument uIDocument, FloorSlabInfoData floorSlabInfoData, XYZ insertPt) : base(
            uIDocument)
        {
            _revitUiDoc = uIDocument;
            _revitDoc = uIDocument.Document;
            _floorSlabInfo = floorSlabInfoData;
            _insertPt = insertPt;
        }

        /// <summary>
        ///     方法介绍：创建楼板
        /// </summary>
        protected override bool CreateInstance()
        {
            // The lists are fresh on each call, so ids and cut elements from an earlier call are
            // not carried over.
            AssemblyElemIds = new List<ElementId>();
            CutElements = new List<Element>();
            try
            {
                // This must run first: it sets FloorSlabInstance, which CreateRebar, CreatHoles,
                // CreateBuiltInFitting and CreateCode pass on or read.
                CreateFloorSlabOutline();
                CreateRebar();
                CreateTruss();
                CreatHoles();
                CreateBuiltInFitting(); //埋件
                CreateHoist();
                // This runs last, after all parts exist, because it reads the slab's weight and
                // stores the slab data with the Id set by the outline step.
                CreateCode();
            }
            catch (Exception ex)
            {
                // An exception in any step skips the remaining steps. Elements already created are
                // not removed here, so what survives depends on how the enclosing transaction is
                // ended.
                MessageBox.Show("Create floorslab failed" + "\n" + ex.Message);
                return false;
            }
            return true;
        }

        protected override bool AssertData()
        {
            // Only the presence of the slab data is checked; fields such as Outline or Code are
            // not validated here.
            if (_floorSlabInfo == null)
            {
                MessageBox.Show("界面参数为空");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建楼板外轮廓
        /// </summary>
        private void CreateFloorSlabOutline()
        {
            // The slab family symbol is found by name, and FloorSlabComponent builds the instance
            // from the slab data at the insertion point.
            var floorSlabSymbol = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.FLOORSLAB);
            FloorSlabComponent fsc = new FloorSlabComponent(_revitDoc, _floorSlabInfo);
            // A SubTransaction needs an enclosing Transaction already started on the document, so
            // this method cannot run outside one.
            using (SubTransaction transaction = new SubTransaction(_revitDoc))
            {
                transaction.Start();
                FamilyInstance fs = fsc.CreateFloorSlab(_insertPt, floorSlabSymbol);
                CutElements.Add(fs);
                AssemblyElemIds.Add(fs.Id);
                // Kept for the later steps, which hand the slab to their builders or read from it.
                FloorSlabInstance = fs;
                // Recorded so that the data serialized by CreateCode identifies this slab
                // instance.
                _floorSlabInfo.Id = fs.Id.ToString();

                transaction.Commit();

            }

            //创建倒角
            CreateChamfer();
        }

        /// <summary>
        /// 创建倒角
        /// </summary>
        private void CreateChamfer()
        {
            // Applied only to type E chamfers, through the same MM2Feet conversion as the outline
            // sizes; other types keep the width set in the family.
            const int chamferWidth = 12;

            var outline = _floorSlabInfo.Outline;
            // The level is looked up by the name stored in LocationLevel.
            var level = RvPublic.GetLevel(_revitDoc, _floorSlabInfo.LocationLevel);

            // Symbols are looked up even when this edge has no chamfer. The B symbol serves types
            // B, D and E, and the C symbol serves types C and D.
            var leftSymbolPromote = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferFrontViewLeftB);
            var leftSymbolUnderside = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferFrontViewLeftC);
            
            // Every edge follows the same rules. B places the B symbol at Z = -(CompositeThickness
            // + PrefabricateThickness), and C places the C symbol at Z = -CompositeThickness. D
            // places both, and E places the B symbol, then resets its height and width. Any other
            // value places nothing. For example, with composite 70 and prefabricated 60, B sits at
            // -MM2Feet(130) and C at -MM2Feet(70).
            if (outline.LeftChamfer == ChamferType.B)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y, -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                // Left and right chamfers run along the slab width, so outline.Width becomes the
                // family's length.
                var familyInstance = CreateChamferInstance(pt, leftSymbolPromote, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.LeftChamfer == ChamferType.C)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y, -RvTransform.MM2Feet(outline.CompositeThickness));
                var familyInstance = CreateChamferInstance(pt, leftSymbolUnderside, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.LeftChamfer == ChamferType.D)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y, -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, leftSymbolPromote, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);

                pt = new XYZ(_insertPt.X, _insertPt.Y, -RvTransform.MM2Feet(outline.CompositeThickness));
                familyInstance = CreateChamferInstance(pt, leftSymbolUnderside, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.LeftChamfer == ChamferType.E)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y, -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, leftSymbolPromote, level, outline.Width);

                // E reuses the B family but sets its height to PrefabricateThickness and its width
                // to chamferWidth after placement.
                RvModify.SetParameterValue(familyInstance, "高度", RvTransform.MM2Feet(outline.PrefabricateThickness));
                RvModify.SetParameterValue(familyInstance, "宽度", RvTransform.MM2Feet(chamferWidth));

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }

            //正视图右侧
            var rightSymbolPromote = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferFrontViewRightB);
            var rightSymbolUnderside = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferFrontViewRightC);

            // The right edge uses the same rules, shifted by outline.Length in X.
            if (outline.RightChamfer == ChamferType.B)
            {
                var pt = new XYZ(_insertPt.X + RvTransform.MM2Feet(outline.Length),
                    _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, rightSymbolPromote, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.RightChamfer == ChamferType.C)
            {
                var pt = new XYZ(_insertPt.X + RvTransform.MM2Feet(outline.Length),
                    _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness));
                var familyInstance = CreateChamferInstance(pt, rightSymbolUnderside, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.RightChamfer == ChamferType.D)
            {
                var pt = new XYZ(_insertPt.X + RvTransform.MM2Feet(outline.Length),
                    _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, rightSymbolPromote, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);

                pt = new XYZ(_insertPt.X + RvTransform.MM2Feet(outline.Length),
                    _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness));
                familyInstance = CreateChamferInstance(pt, rightSymbolUnderside, level, outline.Width);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.RightChamfer == ChamferType.E)
            {
                var pt = new XYZ(_insertPt.X + RvTransform.MM2Feet(outline.Length),
                    _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, rightSymbolPromote, level, outline.Width);

                RvModify.SetParameterValue(familyInstance, "高度", RvTransform.MM2Feet(outline.PrefabricateThickness));
                RvModify.SetParameterValue(familyInstance, "宽度", RvTransform.MM2Feet(chamferWidth));

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }

            //左视图
            var upSymbolPromote = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferLeftViewLeftB);
            var upSymbolUnderside = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferLeftViewLeftC);

            // The up edge is shifted by outline.Width in Y, and its chamfer runs along
            // outline.Length.
            if (outline.UpChamfer == ChamferType.B)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y + RvTransform.MM2Feet(outline.Width),
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, upSymbolPromote, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.UpChamfer == ChamferType.C)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y + RvTransform.MM2Feet(outline.Width),
                    -RvTransform.MM2Feet(outline.CompositeThickness));
                var familyInstance = CreateChamferInstance(pt, upSymbolUnderside, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.UpChamfer == ChamferType.D)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y + RvTransform.MM2Feet(outline.Width),
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, upSymbolPromote, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);

                pt = new XYZ(_insertPt.X, _insertPt.Y + RvTransform.MM2Feet(outline.Width),
                    -RvTransform.MM2Feet(outline.CompositeThickness));
                familyInstance = CreateChamferInstance(pt, upSymbolUnderside, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.UpChamfer == ChamferType.E)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y + RvTransform.MM2Feet(outline.Width),
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, upSymbolPromote, level, outline.Length);

                RvModify.SetParameterValue(familyInstance, "高度", RvTransform.MM2Feet(outline.PrefabricateThickness));
                RvModify.SetParameterValue(familyInstance, "宽度", RvTransform.MM2Feet(chamferWidth));

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }

            //右视图
            var downSymbolPromote = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferLeftViewRightB);
            var downSymbolUnderside = RvPublic.GetFamilySymbol(_revitDoc, FamilySymbolName.ChamferLeftViewRightC);
            
            // The down edge has no X or Y offset from the insertion point, and its length comes
            // from outline.Length.
            if (outline.DownChamfer == ChamferType.B)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, downSymbolPromote, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.DownChamfer == ChamferType.C)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness));
                var familyInstance = CreateChamferInstance(pt, downSymbolUnderside, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.DownChamfer == ChamferType.D)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, downSymbolPromote, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);

                pt = new XYZ(_insertPt.X, _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness));
                familyInstance = CreateChamferInstance(pt, downSymbolUnderside, level, outline.Length);

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
            else if (outline.DownChamfer == ChamferType.E)
            {
                var pt = new XYZ(_insertPt.X, _insertPt.Y,
                    -RvTransform.MM2Feet(outline.CompositeThickness + outline.PrefabricateThickness));
                var familyInstance = CreateChamferInstance(pt, downSymbolPromote, level, outline.Length);

                RvModify.SetParameterValue(familyInstance, "高度", RvTransform.MM2Feet(outline.PrefabricateThickness));
                RvModify.SetParameterValue(familyInstance, "宽度", RvTransform.MM2Feet(chamferWidth));

                CutElements.Add(familyInstance);
                AssemblyElemIds.Add(familyInstance.Id);
            }
        }

        /// <summary>
        /// 创建指定的倒角
        /// </summary>
        /// <param name="pt">放置的坐标</param>
        /// <param name="fs">倒角族</param>
        /// <param name="level">标高</param>
        /// <param name="length">长度</param>
        /// <returns>放置的实例对象</returns>
        private FamilyInstance CreateChamferInstance(XYZ pt, FamilySymbol fs, Level level,double length)
        {
            // The instance is placed without its own SubTransaction, so it relies on the enclosing
            // transaction; it is placed as non-structural at the given level.
            FamilyInstance familyInstance = _revitDoc.Create.NewFamilyInstance(pt, fs,
                level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);

            // Every chamfer gets its run length here: callers pass outline.Width for left and
            // right edges and outline.Length for up and down edges.
            RvModify.SetParameterValue(familyInstance, "长度", RvTransform.MM2Feet(length));
            
            return familyInstance;

        }

        /// <summary>
        /// 创建孔洞
        /// </summary>
        private void CreatHoles()
        {
            // RvHole takes FloorSlabInstance, so CreateFloorSlabOutline must already have run.
            var rvHole = new RvHole(_revitDoc, _floorSlabInfo, FloorSlabInstance);
            List<Element> holeInstances = rvHole.CreateInstance();
            List<ElementId> holeInstanceIds = new List<ElementId>();
            foreach (var item in holeInstances)
            {
                // Holes go into CutElements like the slab and chamfers, unlike rebar, truss and
                // hoist parts.
                CutElements.Add(item);
                holeInstanceIds.Add(item.Id);
            }

            //如果创建的孔洞存在需要移动的位置,移动
            if (holeInstanceIds.Count != 0)
            {
                // The holes shift by the insertion point's X and Y only, and Z is unchanged. The
                // count check skips the move when no holes were created.
                ElementTransformUtils.MoveElements(_revitDoc, holeInstanceIds,
                    new XYZ(_insertPt.X, _insertPt.Y, 0));
            }

            // Adding an empty list adds nothing, so this needs no count check.
            AssemblyElemIds.AddRange(holeInstanceIds);
        }

        /// <summary>
        /// 创建钢筋
        /// </summary>
        private void CreateRebar()
        {
            // CreateInstance returns ElementIds rather than elements, so rebar is not added to
            // CutElements here.
            var rebar = new RvRebar(_revitDoc, _floorSlabInfo,FloorSlabInstance);
            var rbs = rebar.CreateInstance();

            // Rebar is moved only when some was created, like the other parts.
            if (rbs.Count != 0)
            {
                ElementTransformUtils.MoveElements(_revitDoc, rbs, new XYZ(_insertPt.X, _insertPt.Y, 0));
                AssemblyElemIds.AddRange(rbs);
            }
        }

        /// <summary>
        /// 创建桁架
        /// </summary>
        private void CreateTruss()
        {
            // Truss types come from SqlHelper with the form object and a null second argument.
            // RvTruss receives only this list and the slab data, not the slab instance.
            List<TrussTypeInfo> trussTypeInfoList = SqlHelper.GetTrussTypeInfo(_frmBase, null);
            RvTruss rvTruss = new RvTruss(_revitDoc, _floorSlabInfo, trussTypeInfoList);
            List<ElementId> truss = rvTruss.CreateInstance();

            //如果创建的桁架存在需要移动的位置,移动
            if (truss.Count != 0)
            {
                ElementTransformUtils.MoveElements(_revitDoc, truss,
                    new XYZ(_insertPt.X, _insertPt.Y, 0));
                // Ids are recorded only when trusses were created, inside the same check as the
                // move.
                AssemblyElemIds.AddRange(truss);
            }
        }

        /// <summary>
        /// 埋件
        /// </summary>
        private void CreateBuiltInFitting()
        {
            // This follows the same flow as CreatHoles: fittings are built with the slab instance,
            // added to CutElements, moved by the insertion point's X and Y, then recorded.
            RvBuiltInFitting rvBiF = new RvBuiltInFitting(_revitDoc, _floorSlabInfo, FloorSlabInstance);
            List<Element> builtInFittingInstances = rvBiF.CreateInstance();
            List<ElementId> builtInFittingInstanceIds = new List<ElementId>();
            foreach (var item in builtInFittingInstances)
            {
                CutElements.Add(item);
                builtInFittingInstanceIds.Add(item.Id);
            }

            //如果创建的埋件存在需要移动的位置,移动
            if (builtInFittingInstanceIds.Count != 0)
            {
                ElementTransformUtils.MoveElements(_revitDoc, builtInFittingInstanceIds,
                    new XYZ(_insertPt.X, _insertPt.Y, 0));
            }

            AssemblyElemIds.AddRange(builtInFittingInstanceIds);
        }

        /// <summary>
        /// 吊装节点
        /// </summary>
        private void CreateHoist()
        {
            // RvHoist gets only the slab data. As with rebar and truss, its ids are moved and
            // recorded only when some were created, and none go to CutElements.
            var rvHoist = new RvHoist(_revitDoc, _floorSlabInfo);
            var rbs = rvHoist.CreateInstance();
           
           
            if (rbs.Count != 0)
            {
                ElementTransformUtils.MoveElements(_revitDoc, rbs, new XYZ(_insertPt.X, _insertPt.Y, 0));
                AssemblyElemIds.AddRange(rbs);
            }
        }

        /// <summary>
        /// 编码创建和修改
        /// </summary>
        private void CreateCode()
        {
            // Without code data, or when IsAlteration is false, only the slab data is stored on
            // the instance, and no text or codes are produced.
            var codeData = _floorSlabInfo.Code;
            if (codeData == null)
            {
                RvModify.WriteDataInInstance(FloorSlabInstance,
                    JsonConvert.SerializeObject(_floorSlabInfo), FloorSlabPublic.SCHEMADATANAME);
                return;
            }
            bool isAlteration = codeData.IsAlteration;

            if (!isAlteration)
            {
                RvModify.WriteDataInInstance(FloorSlabInstance,
                    JsonConvert.SerializeObject(_floorSlabInfo), FloorSlabPublic.SCHEMADATANAME);
                return;
            }
            //获取共用数据
            var floorSlabTypeName = _floorSlabInfo.FloorSlabType.Name;
            var num = codeData.CodeNum;
            var prifix = codeData.CodePrifix;
            var pcCodeNum = prifix + RvPublic.FormatNumb2Str(num, 3);
            double weightT = RvModify.GetElemWeight(FloorSlabInstance);
            pcCodeNum += "\n" + weightT + "t";
            var center = RvPublic.GetBoundingBoxCenter(_revitDoc, FloorSlabInstance);
            // Places the PC text family on the slab's face at its bounding-box center, with normal
            // +Z and direction -X.
            FamilyInstance familyInstance = RvCreate.CreateInstanceOnFace(FloorSlabInstance, _revitDoc,
                "PC文字",
                center, XYZ.BasisZ, -XYZ.BasisX);
            RvModify.SetParameterValue(familyInstance, "文字内容", pcCodeNum);
            RvModify.SetParameterValue(familyInstance, "所属构件类型", floorSlabTypeName);
            // Turns the text by -90 degrees about a vertical axis through the center. The axis's
            // 10-unit length only fixes its direction.
            ElementTransformUtils.RotateElement(_revitDoc, familyInstance.Id,
                Line.CreateBound(center, new XYZ(center.X, center.Y, center.Z + 10)),
                RvTransform.Angle2Rad(-90));
            AssemblyElemIds.Add(familyInstance.Id);
            var projectCode = _floorSlabInfo.ProjectInfo.ProjectCode;
            var buildingNum = _floorSlabInfo.ProjectInfo.BuildingNum;
            var beamTypeCode = _floorSlabInfo.FloorSlabType.Code;
            // Every F is removed from the level name before formatting with argument 2, so 3F
            // becomes 3.
            var floor = _floorSlabInfo.LocationLevel.Replace("F", "");
            // The serial code is S, project code, building number, type code, floor and slab
            // number; unlike the part code built below, it includes the floor.
            var snCode = "S" + projectCode + RvPublic.FormatStr2Str(buildingNum, 3) +
                         beamTypeCode +
                         RvPublic.FormatStr2Str(floor, 2) + RvPublic.FormatNumb2Str(num, 3);
            // maxNum tracks the highest trailing number among other slabs of the same type, and
            // refPnCode takes a matching slab's part code if one is found.
            var maxNum = 0;
            var refPnCode = "";
            // Scans every slab in the document, reading the data this method stores on each one.
            var allParentPc = RvPublic.GetElementsFromDoc(_revitDoc, FamilySymbolName.FLOORSLAB);
            foreach (var parentPc in allParentPc)
            {
                // The current slab is skipped so it never matches itself.
                if (FloorSlabInstance.Id.Equals(parentPc.Id))
                {
                    continue;
                }
                var parentInfoData = RvModify.ReadDataInInstance(parentPc, FloorSlabPublic.SCHEMADATANAME);
                if (string.IsNullOrEmpty(parentInfoData))
                {
                    continue;
                }
                var otherFloorSlabInfoData = JsonConvert.DeserializeObject<FloorSlabInfoData>(parentInfoData);
                // Only slabs with the same type name are compared.
                if (!floorSlabTypeName.Equals(otherFloorSlabInfoData.FloorSlabType.Name))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(otherFloorSlabInfoData.PnCodeNum))
                {
                    continue;
                }
                var otherData = otherFloorSlabInfoData.PnCodeNum;
                // The last three characters are parsed as the number. A stored code shorter than
                // three characters makes Substring throw, which CreateInstance catches and
                // reports.
                var otherPnNum = RvTransform.Stringt2Int(otherData.Substring(otherData.Length - 3, 3));
                if (maxNum < otherPnNum)
                {
                    maxNum = otherPnNum;
                }
                // The first slab that FloorSlabCommonMode accepts supplies its part code and ends
                // the scan. maxNum may then miss later slabs, but it is used only when no match is
                // found.
                if (!RvPublic.FloorSlabCommonMode(_floorSlabInfo, otherFloorSlabInfoData))
                {
                    continue;
                }
                refPnCode = otherData;
                break;
            }

            // With no match, a new part code is numbered one above the highest seen. For example,
            // others ending 004 and 011 give maxNum 11 and the number 12; with no others, the
            // number is 1.
            if (string.IsNullOrEmpty(refPnCode))
            {
                refPnCode = projectCode + RvPublic.FormatStr2Str(buildingNum, 3) + beamTypeCode +
                            RvPublic.FormatNumb2Str(maxNum + 1, 3);
            }
            // The codes are written into the data before the final serialization, so later runs of
            // this scan can read PnCodeNum back.
            _floorSlabInfo.ComponentCode = prifix + RvPublic.FormatNumb2Str(num, 3);
            _floorSlabInfo.SnCodeNum = snCode;
            _floorSlabInfo.PnCodeNum = refPnCode;
            // Overwrites the stored data with the Id and the codes set above.
            RvModify.WriteDataInInstance(FloorSlabInstance,
                JsonConvert.SerializeObject(_floorSlabInfo), FloorSlabPublic.SCHEMADATANAME);
        }
    }
}
