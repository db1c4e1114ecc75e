/*
 * Checks that floor slab data keeps its shape through the JSON the add-in stores, that bar
 * geometry is deep copied, that both serialization binders resolve add-in types whatever assembly
 * version is stored, and that the slab selection filter accepts only slab family instances. Slab()
 * builds one fully populated sample, and each call creates a new object graph, so a test that
 * mutates its copy leaves the others untouched. The last test opens a transaction before any
 * family is loaded or placed and commits it after both checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Point = System.Windows.Point;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.StandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PCBIM.Enum;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Wpf;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using Xunit;

namespace PCBIM.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// The sample covers nested objects, enums including one whose member name is not ASCII,
        /// Point lists, a bool flag and an int code number, so each kind of value has to survive
        /// serialization.
        /// </summary>
        private static FloorSlabInfoData Slab()
        {
            return new FloorSlabInfoData
            {
                ComponentCode = "YB001",
                PnCodeNum = "P0001",
                FloorSlabType = new TypeData { Name = "叠合楼板", Code = "DB" },
                Code = new CodeData { CodePrifix = "YB", CodeNum = 7, IsAlteration = true },
                Outline = new OutlineData { Length = 3000, Width = 1200, UpChamfer = WpfEnum.ChamferType.C },
                Hoist = new HoistData { Type = HoistData.HoistType.HoistRing_Φ10, HoistPoints = new List<Point> { new Point(500, 300) } },
                BuiltInFitting = new List<BuiltInFittingInfoData>
                {
                    new BuiltInFittingInfoData { X = 10, BuiltInFittingItem = new BuiltInFittingItem { MaterialCode = "M1", ViewName = WpfEnum.ViewName.Front } }
                },
                RebarGeoms = new List<RebarGeom>
                {
                    new RebarGeom
                    {
                        // RebarDia 10 is the d that the hook's "4d" and "10d" strings scale by,
                        // giving the 40 and 100 used in the length asserted below.
                        RebarDia = 10,
                        RebarType = RebarType.RebarU,
                        LocationPts = new List<Point> { new Point(0, 0), new Point(1500, 0), new Point(3000, 0) },
                        RebarExtendData = new RebarExtendData
                        {
                            RebarStartHook = true, RebarStartHookAng = 135, RebarStartHookDiameter = "4d", RebarStartHookLen = "10d",
                            RebarEndBend = true, RebarEndBendLaLen = 150
                        }
                    }
                }
            };
        }

        [Fact]
        public void StoredSlabJson_UsesTheKeysItIsReadBackBy()
        {
            // The keys asserted below differ from the property names (Name is stored as typeName),
            // so the stored key names come from the model's JSON mapping, and the readers depend
            // on them staying as they are.
            string json = JsonConvert.SerializeObject(Slab());

            // The coding, copy and highlight events read these keys out of the stored string, and
            // the code block as a dictionary of strings.
            Assert.Equal("YB001", RvPublic.GetStringFromJsonString(json, "componentCode"));
            Assert.Equal("P0001", RvPublic.GetStringFromJsonString(json, "pnCodeNum"));
            // Reading the code block as a dictionary of strings turns every value into text,
            // including CodeNum 7 and IsAlteration true, hence the "7" and the bool.Parse.
            var code = JsonConvert.DeserializeObject<Dictionary<string, string>>(RvPublic.GetStringFromJsonString(json, "code"));
            Assert.Equal("YB", code["codePrifix"]);
            Assert.Equal("7", code["codeNum"]);
            Assert.True(bool.Parse(code["isAlteration"]));
            JObject type = JObject.Parse(RvPublic.GetStringFromJsonString(json, "floorSlabType"));
            Assert.Equal("叠合楼板", (string)type["typeName"]);
            Assert.Equal("DB", (string)type["typeCode"]);

            // The full round trip covers what the key lookups above do not: enums, the Point list
            // and the nested fitting item.
            FloorSlabInfoData back = JsonConvert.DeserializeObject<FloorSlabInfoData>(json);
            Assert.Equal(7, back.Code.CodeNum);
            Assert.Equal(WpfEnum.ChamferType.C, back.Outline.UpChamfer);
            Assert.Equal(HoistData.HoistType.HoistRing_Φ10, back.Hoist.Type);
            // System.Windows.Point compares by X and Y, so this checks that the coordinates came
            // back.
            Assert.Equal(new Point(500, 300), back.Hoist.HoistPoints[0]);
            Assert.Equal(WpfEnum.ViewName.Front, back.BuiltInFitting[0].BuiltInFittingItem.ViewName);
            // The bill of materials takes bar lengths from the stored geometry: 3000 straight, a
            // 135° hook of 4d bend and 10d straight (45·π·40/360 + 100) and a 150 bend.
            Assert.Equal(3266, WpfPublicHelper.GetRebarLength(back.RebarGeoms[0]));
        }

        [Fact]
        public void BarGeometry_IsDeepCopiedByBinary()
        {
            RebarGeom geom = Slab().RebarGeoms[0];

            // The copy is changed in a nested object and in a list element; the original keeping
            // both values shows that neither RebarExtendData nor the LocationPts list is shared.
            RebarGeom copy = geom.DeepCopyByBinary();
            copy.RebarExtendData.RebarStartHookLen = "5d";
            copy.LocationPts[0] = new Point(1, 1);

            Assert.Equal("10d", geom.RebarExtendData.RebarStartHookLen);
            Assert.Equal(new Point(0, 0), geom.LocationPts[0]);
            // Fields left alone, such as this enum, still carry over to the copy.
            Assert.Equal(RebarType.RebarU, copy.RebarType);
        }

        [Fact]
        public void Binders_FindTheAddInsTypesWhateverAssemblyNameIsStored()
        {
            // FullName has no assembly part, so only how each binder treats the first argument
            // decides the result.
            string typeName = typeof(RebarExtendData).FullName;

            // The assembly string carries an arbitrary version, and both binders must still return
            // the add-in's loaded type.
            Assert.Equal(typeof(RebarExtendData), new UBinder().BindToType("PCBIM, Version=9.9.9.9", typeName));
            Assert.Equal(typeof(RebarExtendData), new CustomizedBinder().BindToType("PCBIM, Version=9.9.9.9", typeName));
            // Types outside the add-in are left to the formatter's own lookup.
            Assert.Null(new UBinder().BindToType("mscorlib", typeof(System.Collections.Hashtable).FullName));
        }

        [Fact]
        public void SlabPick_TakesOnlyInstancesOfTheSlabFamily()
        {
            Document doc = Host.NewApplication().ActiveUIDocument.Document;
            string dir = Path.Combine(Path.GetTempPath(), "PCBIM.ModelTests");
            Directory.CreateDirectory(dir);
            var filter = new FloorSlabSelectionFilter();
            // Loading families and creating instances change the document, so both happen inside
            // this transaction.
            using (var t = new Transaction(doc, "放置"))
            {
                t.Start();
                // Writes an empty .rfa named after the family, loads it, activates its first
                // symbol and places one instance at the origin; a symbol must be active before
                // NewFamilyInstance can use it.
                FamilyInstance Place(string family)
                {
                    string file = Path.Combine(dir, family + ".rfa");
                    File.WriteAllText(file, "");
                    doc.LoadFamily(file, out Family loaded);
                    var symbol = (FamilySymbol)doc.GetElement(loaded.GetFamilySymbolIds().First());
                    symbol.Activate();
                    return doc.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
                }

                // Both elements are plain family instances, so the filter has to tell them apart
                // by family, not by element class.
                Assert.True(filter.AllowElement(Place(FamilySymbolName.FLOORSLAB)));
                Assert.False(filter.AllowElement(Place(FamilySymbolName.PCTEXT)));
                t.Commit();
            }
        }
    }
}
