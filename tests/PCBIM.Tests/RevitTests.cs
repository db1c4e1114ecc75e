using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Point = System.Windows.Point;
using Autodesk.Revit.DB;
using Autodesk.Revit.StandIn;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using PCBIM.Enum;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.JsonData;
using PCBIM.Model.Rv;
using Xunit;

namespace PCBIM.Tests
{
    public class RevitTests
    {
        /// <summary>
        /// A project whose active plan is level 1F, with a transaction open, and an empty family file
        /// in the family folder for every family the slab is built from: they are loaded when first used.
        /// </summary>
        private static UIDocument SlabProject()
        {
            Directory.CreateDirectory(App.Instance.RFAPath);
            var families = new List<string>
            {
                FamilySymbolName.FLOORSLAB, FamilySymbolName.PCTEXT, FamilySymbolName.RECTTANGLEHOLE,
                FamilySymbolName.CIRCLEHOLE, FamilySymbolName.TRIANGLEHOLE, FamilySymbolName.Truss_3000,
                FamilySymbolName.Truss_4000, FamilySymbolName.HoistRing
            };
            foreach (string family in families.Concat(FamilySymbolName.REBARFAMILYSYMBOLlIST))
                File.WriteAllText(Path.Combine(App.Instance.RFAPath, family + ".rfa"), "");
            UIDocument uiDoc = Host.NewApplication("1F").ActiveUIDocument;
            new Transaction(uiDoc.Document, "叠合楼板").Start();
            return uiDoc;
        }

        private static RebarGeom Bar(Direction dir, RebarType type, double x1, double y1, double x2, double y2)
        {
            return new RebarGeom
            {
                RebarDir = dir, RebarType = type, RebarDia = 8, RebarGrade = "HRB400",
                LocationPts = new List<Point> { new Point(x1, y1), new Point(x2, y2) },
                RebarExtendData = new RebarExtendData()
            };
        }

        /// <summary>
        /// A 3000 x 1200 slab, 60 precast + 70 composite, 15 cover, U bars below the V bars.
        /// </summary>
        private static FloorSlabInfoData Slab()
        {
            var rebarU = new RebarUVData { IsRebarUBottom = true, RebarGrade = "HRB400", RebarDiameter = 8, ExtendData = new RebarExtendData() };
            var rebarV = new RebarUVData { RebarGrade = "HRB400", RebarDiameter = 10, ExtendData = new RebarExtendData() };
            return new FloorSlabInfoData
            {
                LocationLevel = "1F",
                FloorSlabType = new TypeData { Name = "普通单向叠合楼板", Code = "DB" },
                Code = new CodeData { CodePrifix = "YB", CodeNum = 1 },
                Outline = new OutlineData { Length = 3000, Width = 1200, PrefabricateThickness = 60, CompositeThickness = 70, ProtectThickness = 15 },
                Holes = new HolesData
                {
                    RectangleHoles = new List<HoleInfoData> { new HoleInfoData { X1 = 800, Y1 = 300, X2 = 200, Y2 = 700 } },
                    CircleHoles = new List<HoleInfoData> { new HoleInfoData { X1 = 1500, Y1 = 600, X2 = 1550, Y2 = 600 } },
                    TriangleHole = new List<HoleInfoData> { new HoleInfoData { X1 = 0, Y1 = 1200, X2 = 300, Y2 = 1000 } }
                },
                Rebar = new RebarData { RebarU = rebarU, RebarV = rebarV },
                Truss = new TrussData(),
                RebarGeoms = new List<RebarGeom>
                {
                    Bar(Direction.U, RebarType.RebarU, 0, 100, 3000, 100),
                    Bar(Direction.V, RebarType.PrestressRebar, 100, 0, 100, 1200)
                },
                FreeRebar = new List<FreeRebarData> { new FreeRebarData { RebarDir = Direction.U, RebarDia = 6, RebarGrade = "HPB300", RebarExtendData = new RebarExtendData(), LocationPts = new List<Point> { new Point(500, 500), new Point(1500, 500) } } },
                TrussGeoms = new List<TrussGeom> { new TrussGeom { Grade = "A80", TrussDir = Direction.V, StartPt = new Point(600, 1100), EndPt = new Point(600, 100), Length = 1000 } },
                Hoist = new HoistData { Type = HoistData.HoistType.HoistRing_Φ10, Angle = 90, HoistPoints = new List<Point> { new Point(600, 300), new Point(2400, 300) } },
                BuiltInFitting = new List<BuiltInFittingInfoData>()
            };
        }

        private static FamilyInstance PlaceSlab(Document doc, FloorSlabInfoData info, XYZ insertPt) =>
            new FloorSlabComponent(doc, info).CreateFloorSlab(insertPt, RvPublic.GetFamilySymbol(doc, FamilySymbolName.FLOORSLAB));

        private static double Mm(double feet) => Math.Round(RvTransform.Feet2MM(feet), 6);

        private static double Param(Element elem, string name) => Mm(elem.LookupParameter(name).AsDouble());

        [Fact]
        public void SlabData_IsKeptOnTheElementAndReadBack()
        {
            UIDocument uiDoc = SlabProject();
            Document doc = uiDoc.Document;
            FamilyInstance slab = PlaceSlab(doc, Slab(), XYZ.Zero);
            FamilyInstance other = PlaceSlab(doc, Slab(), XYZ.BasisX);

            // Nothing stored yet reads as empty, and the slab data is then absent.
            Assert.Equal("", RvModify.ReadDataInInstance(slab, FloorSlabPublic.SCHEMADATANAME));
            Assert.Null(RvPublic.GetFloorSlabInfoData(slab));
            Assert.Null(RvModify.ReadDataInInstanceByte(slab, FloorSlabPublic.DRAWDATANAME));

            RvModify.WriteDataInInstance(slab, JsonConvert.SerializeObject(Slab()), FloorSlabPublic.SCHEMADATANAME);

            // Each element keeps its own data.
            Assert.Equal("", RvModify.ReadDataInInstance(other, FloorSlabPublic.SCHEMADATANAME));
            // The document's elements are found by type name, then by level, then by the stored slab type.
            Assert.Equal(2, RvPublic.GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB, "1F").Count);
            Assert.Equal(new[] { slab.Id }, RvPublic.GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB, "1F", "普通单向叠合楼板").Select(e => e.Id));
            Assert.Empty(RvPublic.GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB, "2F"));
        }

        [Fact]
        public void CopiedSlab_IsNumberedAfterTheHighestCodeOfItsTypeOnThePlan()
        {
            Document doc = SlabProject().Document;
            void Coded(string type, string code, double z)
            {
                FloorSlabInfoData info = Slab();
                info.FloorSlabType.Name = type;
                info.ComponentCode = code;
                RvModify.WriteDataInInstance(PlaceSlab(doc, info, new XYZ(0, 0, RvTransform.MM2Feet(z))),
                    JsonConvert.SerializeObject(info), FloorSlabPublic.SCHEMADATANAME);
            }
            Coded("普通单向叠合楼板", "YB007", 0);
            Coded("普通单向叠合楼板", "YB012", 500);
            Coded("普通单向叠合楼板", "YB030", 3000);
            Coded("单向桁架叠合楼板", "YB020", 0);
            Coded("普通单向叠合楼板", null, 0);

            // Slabs within 600 mm of the plan's level count; other storeys and types do not.
            Assert.Equal(12, RvPublic.GetMaxCodeNum(doc, "普通单向叠合楼板", 2, 600));
            Assert.Equal(0, RvPublic.GetMaxCodeNum(doc, "普通双向叠合楼板", 2, 600));
        }

        [Fact]
        public void GlobalParameters_AreCreatedOnceAndUpdated()
        {
            Document doc = SlabProject().Document;

            Assert.False(RvPublic.CheckGlobalParam(doc));
            Assert.Equal("", RvModify.GetGlobalParameterValue(doc, "ProjectInfo"));

            RvModify.CreateGlobalParameter(doc, "GlobalParam", "{}");
            RvModify.CreateGlobalParameter(doc, "ProjectInfo", "{\"projectCode\":\"P1\"}");
            RvModify.CreateGlobalParameter(doc, "ProjectInfo", "{\"projectCode\":\"P2\"}");

            Assert.True(RvPublic.CheckGlobalParam(doc));
            Assert.Equal("P2", RvPublic.GetStringFromJsonString(RvModify.GetGlobalParameterValue(doc, "ProjectInfo"), "projectCode"));
            Assert.Equal("{}", RvModify.GetGlobalParameterValue(doc, "GlobalParam"));
        }

        [Fact]
        public void CommonMode_DecidesWhetherAModifiedSlabIsRebuilt()
        {
            string stored = JsonConvert.SerializeObject(Slab());

            // Only the numbering changed: the same mould, so the slab is kept and its data rewritten.
            FloorSlabInfoData renumbered = Slab();
            renumbered.Code.CodeNum = 9;
            renumbered.ComponentCode = "YB009";
            renumbered.PnCodeNum = "P1001DB001";
            Assert.True(RvPublic.FloorSlabCommonMode(JsonConvert.SerializeObject(renumbered), stored));
            // Building the slab writes the element ids and heights into the bar records, and a reopened
            // window lists the bars in another order: still the same mould.
            FloorSlabInfoData built = Slab();
            new RvRebar(SlabProject().Document, built, null).CreateInstance();
            built.RebarGeoms.Reverse();
            Assert.True(RvPublic.FloorSlabCommonMode(built, Slab()));

            // Another outline, hole, slab type, hoist point or free bar needs a new mould.
            FloorSlabInfoData longer = Slab();
            longer.Outline.Length = 3300;
            FloorSlabInfoData moved = Slab();
            moved.Holes.RectangleHoles[0].X1 = 900;
            FloorSlabInfoData otherType = Slab();
            otherType.FloorSlabType.Name = "单向桁架叠合楼板";
            FloorSlabInfoData hoistMoved = Slab();
            hoistMoved.Hoist.HoistPoints[1] = new Point(2400, 900);
            FloorSlabInfoData freeBarAdded = Slab();
            freeBarAdded.FreeRebar.Add(new FreeRebarData { RebarDir = Direction.V, RebarDia = 6, RebarGrade = "HPB300", RebarExtendData = new RebarExtendData(), LocationPts = new List<Point> { new Point(1000, 200), new Point(1000, 1000) } });
            Assert.False(RvPublic.FloorSlabCommonMode(JsonConvert.SerializeObject(longer), stored));
            Assert.False(RvPublic.FloorSlabCommonMode(moved, Slab()));
            Assert.False(RvPublic.FloorSlabCommonMode(otherType, Slab()));
            Assert.False(RvPublic.FloorSlabCommonMode(hoistMoved, Slab()));
            Assert.False(RvPublic.FloorSlabCommonMode(freeBarAdded, Slab()));
            // A slab without stored data never shares a mould.
            Assert.False(RvPublic.FloorSlabCommonMode(stored, ""));
        }

        [Fact]
        public void Rebar_IsPlacedFromTheSlabData()
        {
            Document doc = SlabProject().Document;
            FloorSlabInfoData info = Slab();
            info.FreeRebar.Add(new FreeRebarData
            {
                RebarDir = Direction.V, RebarDia = 6, RebarGrade = "HPB300", LocationPts = new List<Point> { new Point(2000, 1100), new Point(2000, 100) },
                RebarExtendData = new RebarExtendData { RebarStartExtend = true, RebarStartHook = true, RebarStartHookDiameter = "4d", RebarStartHookLen = "10d" }
            });

            List<ElementId> ids = new RvRebar(doc, info, null).CreateInstance();

            Assert.Equal(4, ids.Count);
            var u = (FamilyInstance)doc.GetElement(ids[0]);
            var prestress = (FamilyInstance)doc.GetElement(ids[1]);
            var free = (FamilyInstance)doc.GetElement(ids[2]);
            // Each bar sits at its midpoint; U bars at the bottom: 130 - 15 cover - 4 half bar below the top.
            XYZ uPt = ((LocationPoint)u.Location).Point;
            Assert.Equal(new[] { 1500d, 100d, -111d }, new[] { Mm(uPt.X), Mm(uPt.Y), Mm(uPt.Z) });
            Assert.Equal(19, info.RebarGeoms[0].ValueZ, 6);
            Assert.Equal(FamilySymbolName.REBARFAMILYSYMBOLlIST[0], u.Name);
            Assert.Equal(8, Param(u, "钢筋直径"));
            Assert.Equal("HRB400", u.LookupParameter("钢筋等级").AsString());
            Assert.Equal(1500, Param(u, "始端中间段长度"));
            Assert.Equal(1, u.LookupParameter("中间直段可见").AsInteger());
            // V bars rest on the U layer and are turned to run along Y; a prestress bar gets its
            // whole length along Y, in feet like every length.
            Assert.Equal(FamilySymbolName.REBARFAMILYSYMBOLlIST[1], prestress.Name);
            Assert.Equal(-103, Mm(((LocationPoint)prestress.Location).Point.Z));
            Assert.Equal(Math.PI / 2, ((LocationPoint)prestress.Location).Rotation, 9);
            Assert.Equal(1200, Param(prestress, "钢筋长度"));
            Assert.Equal(500, Param(free, "终端中间段长度"));
            // A V free bar keeps its own grade, and a hook's bend radius is half its 4d bend plus the bar.
            var freeV = (FamilyInstance)doc.GetElement(ids[3]);
            Assert.Equal("HPB300", freeV.LookupParameter("钢筋等级").AsString());
            Assert.Equal(18, Param(freeV, "弯钩弯曲半径"));
            // The new ids are written back into the geometry.
            Assert.Equal(ids.Select(id => id.IntegerValue), info.RebarGeoms.Concat(info.FreeRebar).Select(g => g.ID));
        }

        [Fact]
        public void BuiltInFittings_ArePlacedByMaterialCodeAndFailWithoutTheirFamily()
        {
            Document doc = SlabProject().Document;
            File.WriteAllText(Path.Combine(App.Instance.RFAPath, "1020301.rfa"), "");
            FloorSlabInfoData info = Slab();
            FamilyInstance slab = PlaceSlab(doc, info, XYZ.Zero);
            BuiltInFittingInfoData Fitting(string code) => new BuiltInFittingInfoData
            {
                X = 900, Y = 600,
                BuiltInFittingItem = new Model.TreeViewItem.BuiltInFittingItem { MaterialCode = code, MaterialName = "钢套管" }
            };
            info.BuiltInFitting.Add(Fitting("1020301"));

            Element sleeve = new RvBuiltInFitting(doc, info, slab).CreateInstance().Single();

            // A sleeve runs through both layers and 50 beyond: 60 + 70 + 50.
            Assert.Equal("1020301", sleeve.Name);
            Assert.Equal(slab.Id, ((FamilyInstance)sleeve).Host.Id);
            Assert.Equal(180, Param(sleeve, "长度"));
            // A part whose family is neither in the project nor in the family folder stops the slab.
            info.BuiltInFitting.Add(Fitting("9999999"));
            Assert.Null(RvPublic.GetFamilySymbol(doc, "9999999"));
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => new RvBuiltInFitting(doc, info, slab).CreateInstance());
        }

        [Fact]
        public void Holes_AreCutThroughThePrecastLayer()
        {
            Document doc = SlabProject().Document;
            FloorSlabInfoData info = Slab();
            FamilyInstance slab = PlaceSlab(doc, info, XYZ.Zero);

            List<Element> holes = new RvHole(doc, info, slab).CreateInstance();

            Assert.Equal(3000, Param(slab, "长度"));
            Assert.Equal(60, Param(slab, "厚度"));
            Assert.Equal(new[] { FamilySymbolName.RECTTANGLEHOLE, FamilySymbolName.CIRCLEHOLE, FamilySymbolName.TRIANGLEHOLE }, holes.Select(h => h.Name));
            // Corners in either order give the size; the hole starts below the composite layer.
            Assert.Equal(new[] { 600d, 400d, 60d }, new[] { Param(holes[0], "长度"), Param(holes[0], "宽度"), Param(holes[0], "厚度") });
            Assert.Equal(-70, Mm(((LocationPoint)holes[0].Location).Point.Z));
            // A round hole is hosted on the slab's bottom face; its X span is the radius.
            Assert.Equal(slab.Id, ((FamilyInstance)holes[1]).Host.Id);
            Assert.Equal(100, Param(holes[1], "直径"));
            // A triangle at the top-left corner is turned -90° with its legs swapped.
            Assert.Equal(-Math.PI / 2, ((LocationPoint)holes[2].Location).Rotation, 9);
            Assert.Equal(new[] { 200d, 300d }, new[] { Param(holes[2], "长度"), Param(holes[2], "宽度") });
            // Net area less the three holes: 3.6 - 0.24 - π·0.05² - 0.03 m².
            Assert.Equal(3.6 - 0.24 - Math.PI * 0.0025 - 0.03, RvModify.GetElemNetArea(info), 9);
        }

        [Fact]
        public void TrussAndHoist_ArePlacedFromTheSlabData()
        {
            Document doc = SlabProject().Document;
            FloorSlabInfoData info = Slab();
            var trussTypes = new List<TrussTypeInfo> { new TrussTypeInfo { Grade = "A80", Height = 80, Width = 80, UpRebarDiameter = 8 } };

            List<ElementId> truss = new RvTruss(doc, info, trussTypes).CreateInstance();
            List<ElementId> hoist = new RvHoist(doc, info).CreateInstance();

            // The shortest truss family not shorter than the truss; its top level with the slab top.
            Element trussElem = doc.GetElement(truss.Single());
            Assert.Equal(FamilySymbolName.Truss_3000, trussElem.Name);
            XYZ trussPt = ((LocationPoint)trussElem.Location).Point;
            Assert.Equal(new[] { 600d, 600d, -80d }, new[] { Mm(trussPt.X), Mm(trussPt.Y), Mm(trussPt.Z) });
            Assert.Equal(1000, Param(trussElem, "长度"));
            Assert.Equal(Math.PI / 2, ((LocationPoint)trussElem.Location).Rotation, 9);
            // One ring per hoist point on the precast top, turned by the hoist angle.
            Assert.Equal(2, hoist.Count);
            Element ring = doc.GetElement(hoist[1]);
            Assert.Equal(FamilySymbolName.HoistRing, ring.Name);
            Assert.Equal(10, Param(ring, "钢筋直径"));
            Assert.Equal(Math.PI / 2, ((LocationPoint)ring.Location).Rotation, 9);

            // A grade the truss catalogue lacks stops the truss; no hoist places nothing.
            info.TrussGeoms[0].Grade = "B100";
            info.Hoist.Type = HoistData.HoistType.None;
            Assert.Throws<InvalidOperationException>(() => new RvTruss(doc, info, trussTypes).CreateInstance());
            Assert.Empty(new RvHoist(doc, info).CreateInstance());
        }

        [Fact]
        public void DeletingASlab_RemovesItsWholeAssembly()
        {
            Document doc = SlabProject().Document;
            FloorSlabInfoData info = Slab();
            FamilyInstance slab = PlaceSlab(doc, info, XYZ.Zero);
            FamilyInstance lone = PlaceSlab(doc, info, XYZ.BasisX);
            var ids = new List<ElementId> { slab.Id };
            ids.AddRange(new RvRebar(doc, info, slab).CreateInstance());
            AssemblyInstance assembly = AssemblyInstance.Create(doc, ids, slab.Category.Id);
            FamilyInstance label = RvCreate.CreateInstanceOnFace(slab, doc, FamilySymbolName.PCTEXT, XYZ.Zero, XYZ.BasisZ, -XYZ.BasisX);
            RvCreate.AddInAssemblyInstance(doc, slab, label);

            RvCreate.DeleteElems(doc, new List<Element> { slab, lone });

            Assert.All(ids.Concat(new[] { assembly.Id, label.Id, lone.Id }), id => Assert.Null(doc.GetElement(id)));
        }

        [Fact]
        public void Levels_AreMadeWithTheirPlansAndCleared()
        {
            UIDocument uiDoc = SlabProject();
            Document doc = uiDoc.Document;

            RvModify.CreateLevels(doc, 2.9, "2F");

            Assert.Equal(2900, Mm(RvPublic.GetLevel(doc, "2F").Elevation), 6);
            Assert.Equal(new[] { "1F", "2F" }, RvPublic.GetLevel(doc));
            View plan = RvModify.GetViewPlan(doc, "2F");
            Assert.Equal("2F", ((ViewPlan)plan).GenLevel.Name);

            RvModify.ClearStrLevels(doc, "2F");

            Assert.Null(RvPublic.GetLevel(doc, "2F"));
            Assert.Null(RvModify.GetViewPlan(doc, "2F"));
            Assert.True(RvPublic.CheckFloorPlan(doc));
        }
    }
}
