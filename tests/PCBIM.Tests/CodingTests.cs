using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.StandIn;
using Newtonsoft.Json;
using PCBIM.Event.CodeAndExportDwg;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Model.JsonData;
using PCBIM.Model.Rv;
using Xunit;

namespace PCBIM.Tests
{
    /// <summary>
    /// Numbering and clearing of slab codes on the host stand-in. The handlers' EventExecute shows
    /// WPF message boxes, so the steps it runs are called one by one, in its order.
    /// </summary>
    public class CodingTests
    {
        private const string OneWay = "普通单向叠合楼板";
        private const string Truss = "单向桁架叠合楼板";

        /// <summary>
        /// Levels 1F, 2F and 3F, 3000 mm apart, with the slab and label families in the family folder
        /// and a transaction open.
        /// </summary>
        private static Document Project()
        {
            Directory.CreateDirectory(App.Instance.RFAPath);
            foreach (string family in new[] { FamilySymbolName.FLOORSLAB, FamilySymbolName.PCTEXT })
            {
                // Other test classes lay the same files side by side: write only what is missing.
                string file = Path.Combine(App.Instance.RFAPath, family + ".rfa");
                if (!File.Exists(file)) File.WriteAllText(file, "");
            }
            Document doc = Host.NewApplication("1F").ActiveUIDocument.Document;
            Host.AddLevel(doc, "2F", RvTransform.MM2Feet(3000));
            Host.AddLevel(doc, "3F", RvTransform.MM2Feet(6000));
            new Transaction(doc, "构件编码").Start();
            return doc;
        }

        /// <summary>
        /// A slab as the slab command leaves it: placed on its level, alone in its assembly, its data
        /// stored on it. The length sets its mould.
        /// </summary>
        private static FamilyInstance Slab(Document doc, string type, string level, double x, double y, double length = 3000)
        {
            var info = new FloorSlabInfoData
            {
                LocationLevel = level,
                FloorSlabType = new TypeData { Name = type, Code = "DB" },
                Code = new CodeData { CodePrifix = "DBS" },
                Outline = new OutlineData { Length = length, Width = 1200, PrefabricateThickness = 60, CompositeThickness = 70 }
            };
            XYZ pt = new XYZ(RvTransform.MM2Feet(x), RvTransform.MM2Feet(y), RvPublic.GetLevel(doc, level).Elevation);
            FamilyInstance slab = new FloorSlabComponent(doc, info).CreateFloorSlab(pt, RvPublic.GetFamilySymbol(doc, FamilySymbolName.FLOORSLAB));
            AssemblyInstance.Create(doc, new List<ElementId> { slab.Id }, slab.Category.Id);
            RvModify.WriteDataInInstance(slab, JsonConvert.SerializeObject(info), FloorSlabPublic.SCHEMADATANAME);
            return slab;
        }

        /// <summary>
        /// What ComponentCodeWnd hands the handler: project P01, building 3, type code DB, and the
        /// standard floor rows of the backend (1F and 2F standard, 3F follows 2F).
        /// </summary>
        private static string Form(string selType, string prefix, bool weight)
        {
            var floors = new List<Dictionary<string, string>>
            {
                new Dictionary<string, string> { ["floorno"] = "1F", ["isstandardlayer"] = "true", ["elevation"] = "0", ["standardlayerid"] = "1F" },
                new Dictionary<string, string> { ["floorno"] = "2F", ["isstandardlayer"] = "true", ["elevation"] = "3", ["standardlayerid"] = "2F" },
                new Dictionary<string, string> { ["floorno"] = "3F", ["isstandardlayer"] = "false", ["elevation"] = "6", ["standardlayerid"] = "2F" }
            };
            return JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["projectCode"] = "P01", ["buildingNum"] = "3", ["selType"] = selType, ["codePrifix"] = prefix, ["codeNum"] = "1",
                ["typeCode"] = "DB", ["isDisplayWeight"] = weight.ToString(), ["standardFloorInfo"] = JsonConvert.SerializeObject(floors)
            });
        }

        private static object Call(object handler, string method, params object[] args) =>
            handler.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(handler, args);

        /// <summary>ComponentCodeEvent.ComponentCode: find the slabs per standard floor, drop the old labels, sort, number.</summary>
        private static void Code(Document doc, string json)
        {
            var handler = new ComponentCodeEvent();
            typeof(ComponentCodeEvent).GetField("_doc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, doc);
            typeof(ComponentCodeEvent).GetField("_jsonString", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handler, json);
            object floors = Call(handler, "GetComponent");
            Call(handler, "DeleteCode");
            Call(handler, "CodeAndSetPara", Call(handler, "ComponentSort", floors));
        }

        private static FloorSlabInfoData Data(Element slab) => RvPublic.GetFloorSlabInfoData(slab);

        private static List<Element> Labels(Document doc) => RvPublic.GetElementsFromDoc(doc, FamilySymbolName.PCTEXT);

        [Fact]
        public void Coding_NumbersRowsTopDownLeftToRightPerStandardFloor()
        {
            Document doc = Project();
            FamilyInstance lowLeft = Slab(doc, OneWay, "1F", 0, 0);
            FamilyInstance lowRight = Slab(doc, OneWay, "1F", 4000, 100);
            FamilyInstance highRight = Slab(doc, OneWay, "1F", 4000, 3000, 3300);
            FamilyInstance highLeft = Slab(doc, OneWay, "1F", 0, 2900);
            FamilyInstance otherType = Slab(doc, Truss, "1F", 2000, 1500);
            FamilyInstance upper = Slab(doc, OneWay, "2F", 0, 0);
            FamilyInstance follower = Slab(doc, OneWay, "3F", 0, 0);

            Code(doc, Form(OneWay, "DBS", false));
            Code(doc, Form(OneWay, "DBS", true));

            // Rows within 300 mm in Y, top row first, each left to right; the other type takes no number,
            // and each standard floor starts again from the first number.
            Assert.Equal(new[] { "DBS001", "DBS002", "DBS003", "DBS004", "DBS001" },
                new[] { highLeft, highRight, lowLeft, lowRight, upper }.Select(s => Data(s).ComponentCode));
            Assert.Equal(3, Data(lowLeft).Code.CodeNum);
            Assert.Null(Data(otherType).ComponentCode);
            // A floor that only follows a standard floor is not numbered.
            Assert.Null(Data(follower).ComponentCode);
            // SN: S, project, building padded to 3, type code, level without F padded to 2, number.
            Assert.Equal("SP01003DB01002", Data(highRight).SnCodeNum);
            Assert.Equal("SP01003DB02001", Data(upper).SnCodeNum);
            // PN: one per mould, counted in numbering order across the standard floors.
            Assert.Equal(new[] { "P01003DB001", "P01003DB002", "P01003DB001", "P01003DB001", "P01003DB001" },
                new[] { highLeft, highRight, lowLeft, lowRight, upper }.Select(s => Data(s).PnCodeNum));
            // Numbering again replaces the labels: one per numbered slab, in its assembly, with the
            // weight of the precast layer (3 x 1.2 x 0.06 m x 2.5 t/m3) when asked for.
            List<Element> labels = Labels(doc);
            Assert.Equal(5, labels.Count);
            Element label = labels.Single(l => l.AssemblyInstanceId == highLeft.AssemblyInstanceId);
            Assert.Equal("DBS001\n0.54t", RvModify.GetParameters(label, "文字内容"));
            Assert.Equal(OneWay, RvModify.GetParameters(label, "所属构件类型"));
        }

        [Fact]
        public void Clearing_RemovesTheCodesAndLabelsOfTheChosenTypeOnly()
        {
            Document doc = Project();
            FamilyInstance slab = Slab(doc, OneWay, "1F", 0, 0);
            FamilyInstance other = Slab(doc, Truss, "1F", 4000, 0);
            Code(doc, Form(OneWay, "DBS", false));
            Code(doc, Form(Truss, "DBH", false));
            FloorSlabInfoData coded = Data(slab);
            coded.Code.IsAlteration = true;
            RvModify.WriteDataInInstance(slab, JsonConvert.SerializeObject(coded), FloorSlabPublic.SCHEMADATANAME);
            // A slab instance that holds no slab data is passed over.
            RvModify.WriteDataInInstance(Slab(doc, OneWay, "1F", 8000, 0), "", FloorSlabPublic.SCHEMADATANAME);

            var handler = new ComponentCodeClearEvent();
            Call(handler, "ClearPCTextModel", doc, Form(OneWay, "", false));
            Call(handler, "ClearFloorSlabData", doc, Form(OneWay, "", false));

            // The chosen type loses its label and codes and is no longer an alteration; its number stays.
            FloorSlabInfoData cleared = Data(slab);
            Assert.Equal(new string[] { null, null, null }, new[] { cleared.ComponentCode, cleared.SnCodeNum, cleared.PnCodeNum });
            Assert.False(cleared.Code.IsAlteration);
            Assert.Equal(1, cleared.Code.CodeNum);
            // The other type keeps both.
            Assert.Equal("DBH001", Data(other).ComponentCode);
            Assert.Equal(Truss, RvModify.GetParameters(Labels(doc).Single(), "所属构件类型"));
        }
    }
}
