using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using PCBIM.Event.Bom;
using PCBIM.Helper.Wpf;
using PCBIM.Model.DataUpload;
using PCBIM.Model.JsonData;
using Xunit;

namespace PCBIM.Tests
{
    public class BomTests
    {
        /// <summary>The events' row arithmetic sits in private methods; the events run it as written.</summary>
        private static object Call(object handler, string method, params object[] args)
        {
            return handler.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(handler, args);
        }

        private static RebarGeom Bar(double length, bool startHook)
        {
            return new RebarGeom
            {
                RebarGrade = "HRB400",
                RebarDia = 10,
                Length = length,
                RebarDir = Direction.U,
                RebarType = RebarType.RebarU,
                LocationPts = new List<Point> { new Point(0, 0), new Point(length, 0) },
                RebarExtendData = new RebarExtendData { RebarStartHook = startHook, RebarStartHookAng = 135, RebarStartHookLen = "10d" }
            };
        }

        private static Dictionary<string, string> Material(string grade, string diameter, string code)
        {
            return new Dictionary<string, string>
            {
                { "rebarLevel", grade }, { "diameter", diameter }, { "materialCode", code },
                { "materialName", "钢筋" }, { "materialSize", grade + "C" + diameter }, { "measureUnit", "千克" }
            };
        }

        [Fact]
        public void DataUpload_RebarRows_MergeSameShapesAndAddTheHoistRings()
        {
            var slab = new FloorSlabInfoData
            {
                PnCodeNum = "P0001",
                ProjectInfo = new ProjectInfoData { ProjectId = "1" },
                Outline = new OutlineData { Length = 3000, Width = 1200, PrefabricateThickness = 60 },
                RebarGeoms = new List<RebarGeom> { Bar(3000, false), Bar(3000, false), Bar(3000, true) },
                Hoist = new HoistData { Type = HoistData.HoistType.HoistRing_Φ8, HoistPoints = new List<Point> { new Point(500, 300), new Point(2500, 300), new Point(500, 900), new Point(2500, 900) } }
            };
            var materials = new List<Dictionary<string, string>> { Material("HRB400", "10", "M10"), Material("HPB300", "8", "M8") };

            var rows = (List<BomRebar>)Call(new DataUploadEvent(), "GetBomRebar", slab, materials);

            Assert.Equal(3, rows.Count);
            // Two straight bars of one shape make one row of two, weighing 2 × 0.617 kg/m × 3 m.
            Assert.Equal("10#3000#3000#2D", rows[0].ShapeDiscrible);
            Assert.Equal(2, rows[0].Num);
            Assert.Equal(3.7, rows[0].Quantity);
            Assert.Equal("M10", rows[0].MaterialCode);
            Assert.Equal("楼板底筋", rows[0].Type);
            // A 135° start hook of 10d with a 4d bend takes diameter + bend/2 = 30 off the straight run.
            Assert.Equal("10#100(135,40)2970#2970(135,40)100#2D", rows[1].ShapeDiscrible);
            Assert.Equal(1, rows[1].Num);
            Assert.Equal(1.85, rows[1].Quantity);
            // Φ8 rings in a 60 mm slab: 210·2 + 60 + 91·2 = 662 mm each, 0.395 kg/m × 0.662 m.
            Assert.Equal("吊环钢筋,C8", rows[2].ShapeDiscrible);
            Assert.Equal(4, rows[2].Num);
            Assert.Equal(662, rows[2].Length);
            Assert.Equal(0.26, rows[2].Quantity);
            Assert.Equal("M8", rows[2].MaterialCode);

            // A bar of the same shape in another grade is a row of its own, and plain hoist points
            // are fittings, not rings.
            slab.RebarGeoms[1].RebarGrade = "HPB300";
            slab.Hoist.Type = HoistData.HoistType.HoistPoint;
            materials.Add(Material("HPB300", "10", "P10"));
            rows = (List<BomRebar>)Call(new DataUploadEvent(), "GetBomRebar", slab, materials);
            Assert.Equal(new[] { "M10", "P10", "M10" }, rows.Select(r => r.MaterialCode));
            Assert.Equal(new[] { 1, 1, 1 }, rows.Select(r => r.Num));
        }

        [Fact]
        public void SlabParams_SendTheEdgeBarsAtTheEndOfEachDirection()
        {
            var slab = new FloorSlabInfoData
            {
                Outline = new OutlineData(),
                Rebar = new RebarData
                {
                    RebarU = new RebarUVData { ReinforceRebarEnd = true, ReinforceRebarEndDiameter = 10, ExtendData = new RebarExtendData() },
                    RebarV = new RebarUVData { ReinforceRebarEnd = true, ReinforceRebarEndDiameter = 12, ExtendData = new RebarExtendData() }
                }
            };
            foreach (var (method, diameter) in new[] { ("AddRebarUInfo", 10d), ("AddRebarVInfo", 12d) })
            {
                var map = (System.Collections.Hashtable)typeof(PCBIM.Helper.Sql.SqlHelper).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "1", slab, "7" });
                Assert.Equal(true, map["reinforceRebarEnd"]);
                Assert.Equal(diameter, map["reinforceRebarEndDiameter"]);
            }
        }

        [Fact]
        public void RebarTotals_CountEveryComponentOfEveryPnCodeThatHasTheBar()
        {
            var handler = new RebarTotalSheetEvent();
            var first = new BomRebar { MaterialCode = "M10", ShapeDiscrible = "10#3000#3000#2D" };
            var sameBarOtherPn = new BomRebar { MaterialCode = "M10", ShapeDiscrible = "10#3000#3000#2D" };
            var otherShape = new BomRebar { MaterialCode = "M10", ShapeDiscrible = "10#2000#2000#2D" };
            var sources = new Dictionary<BomRebar, string> { { first, "DB010(4),DB002(4)," } };

            // A bar of another PN code joins the first row with the same material and shape.
            Assert.Same(first, Call(handler, "ContainsRebarInfo", sources, sameBarOtherPn));
            Assert.Null(Call(handler, "ContainsRebarInfo", sources, otherShape));

            // The event appends one entry per component sharing the PN code, then sorts on the last
            // three characters of the code and sums the counts.
            string listed = (string)Call(handler, "GetSourceComponentList", sources[first] + "DB001(2),");
            Assert.Equal("DB001(2),DB002(4),DB010(4)", listed);
            Assert.Equal(10, Call(handler, "GetTotalNumFromString", listed));
        }
    }
}
