using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PCBIM.Helper.Public;
using PCBIM.Model.DataUpload;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Color = System.Drawing.Color;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace PCBIM.Helper.Revit
{
    /// <summary>
    /// 公共的检查、查找与格式化方法
    /// </summary>
    public static class RvPublic
    {
        /// <summary>
        /// 当前视图是否为楼层平面
        /// </summary>
        public static bool CheckFloorPlan(Document doc)
        {
            if (doc.ActiveView == null || doc.ActiveView.ViewType != ViewType.FloorPlan)
            {
                TaskDialog.Show("提示", "请在楼层平面视图中操作");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否已设置全局参数（全局参数命令保存为"GlobalParam"）
        /// </summary>
        public static bool CheckGlobalParam(Document doc)
        {
            if (GlobalParametersManager.FindByName(doc, "GlobalParam") == ElementId.InvalidElementId)
            {
                TaskDialog.Show("提示", "请先设置全局参数");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 两数之差小于容差即相等
        /// </summary>
        public static bool DoubleEquals(double num1, double num2, int tolerance)
        {
            return Math.Abs(num1 - num2) < tolerance;
        }

        /// <summary>
        /// 共模判断：类型、外形、洞口、配筋、钢筋几何、自由筋、桁架、埋件、吊点相同即共模（构件编号的PN规则同此），
        /// 编号不参与比较
        /// </summary>
        public static bool FloorSlabCommonMode(string jsonStr1, string jsonStr2)
        {
            if (string.IsNullOrEmpty(jsonStr1) || string.IsNullOrEmpty(jsonStr2))
            {
                return false;
            }
            return FloorSlabCommonMode(JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr1),
                JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr2));
        }

        public static bool FloorSlabCommonMode(FloorSlabInfoData floorSlab1, FloorSlabInfoData floorSlab2)
        {
            return GetCommonModeString(floorSlab1).Equals(GetCommonModeString(floorSlab2));
        }

        public static string GetCommonModeString(FloorSlabInfoData floorSlab)
        {
            return floorSlab.FloorSlabType.Name + JsonConvert.SerializeObject(floorSlab.Outline) +
                   JsonConvert.SerializeObject(floorSlab.Holes) + JsonConvert.SerializeObject(floorSlab.Rebar) +
                   GetRebarGeomsString(floorSlab.RebarGeoms) + GetRebarGeomsString(floorSlab.FreeRebar) +
                   JsonConvert.SerializeObject(floorSlab.Truss) + JsonConvert.SerializeObject(floorSlab.BuiltInFitting) +
                   JsonConvert.SerializeObject(floorSlab.Hoist);
        }

        /// <summary>
        /// 钢筋几何去掉创建楼板时写回的图元ID和高度ValueZ(由外形与配筋算出)；重新打开的楼板窗口按另一顺序列出钢筋，故不计顺序
        /// </summary>
        private static string GetRebarGeomsString(IEnumerable<RebarGeom> rebarGeoms)
        {
            return JsonConvert.SerializeObject(rebarGeoms?.Select(rebarGeom =>
            {
                JObject rebarGeomObj = JObject.FromObject(rebarGeom);
                rebarGeomObj.Remove("ID");
                rebarGeomObj.Remove("ValueZ");
                return rebarGeomObj.ToString(Formatting.None);
            }).OrderBy(rebarGeomStr => rebarGeomStr, StringComparer.Ordinal));
        }

        /// <summary>
        /// 数字补零到指定位数，例如7补为"007"
        /// </summary>
        public static string FormatNumb2Str(int num, int length)
        {
            return num.ToString().PadLeft(length, '0');
        }

        public static string FormatStr2Str(string str, int length)
        {
            return str.PadLeft(length, '0');
        }

        /// <summary>
        /// 取Json字符串中键的值，对象按Json文本返回，没有该键返回null
        /// </summary>
        public static string GetStringFromJsonString(string jsonStr, string key)
        {
            JToken token = JObject.Parse(jsonStr)[key];
            return token?.ToString();
        }

        public static bool GetBooleanFromJsonString(string jsonStr, string key)
        {
            return bool.Parse(GetStringFromJsonString(jsonStr, key));
        }

        /// <summary>
        /// 构件包围盒中心
        /// </summary>
        public static XYZ GetBoundingBoxCenter(Document doc, Element elem)
        {
            BoundingBoxXYZ box = elem.get_BoundingBox(doc.ActiveView);
            return (box.Min + box.Max) / 2;
        }

        public static string GetDesktopDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        /// <summary>
        /// 文档中类型名为familyName的族实例
        /// </summary>
        public static List<Element> GetElementsFromDoc(Document doc, string familyName)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance))
                .Where(elem => elem.Name == familyName).ToList();
        }

        /// <summary>
        /// 指定标高上的族实例
        /// </summary>
        public static List<Element> GetElementsFromDoc(Document doc, string familyName, string levelName)
        {
            return GetElementsFromDoc(doc, familyName).Where(elem => GetLevel(doc, elem)?.Name == levelName).ToList();
        }

        /// <summary>
        /// 指定标高上、构件数据中楼板类型为typeName的族实例
        /// </summary>
        public static List<Element> GetElementsFromDoc(Document doc, string familyName, string levelName, string typeName)
        {
            return GetElementsFromDoc(doc, familyName, levelName)
                .Where(elem => GetFloorSlabInfoData(elem)?.FloorSlabType.Name == typeName).ToList();
        }

        /// <summary>
        /// 按类型名(或族名)查找族类型；文档中没有时从族库目录(RFAPath)载入同名族文件
        /// </summary>
        public static FamilySymbol GetFamilySymbol(Document doc, string name)
        {
            FamilySymbol symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(item => item.Name == name || item.FamilyName == name);
            if (symbol == null)
            {
                string rfaFile = Path.Combine(App.Instance.RFAPath, name + ".rfa");
                if (File.Exists(rfaFile) && doc.LoadFamily(rfaFile, out Family family))
                {
                    symbol = doc.GetElement(family.GetFamilySymbolIds().First()) as FamilySymbol;
                }
            }
            if (symbol != null && !symbol.IsActive)
            {
                symbol.Activate();
            }
            return symbol;
        }

        /// <summary>
        /// 读取构件上保存的楼板数据，没有数据返回null
        /// </summary>
        public static FloorSlabInfoData GetFloorSlabInfoData(Element elem)
        {
            string jsonStr = RvModify.ReadDataInInstance(elem, FloorSlabPublic.SCHEMADATANAME);
            if (string.IsNullOrEmpty(jsonStr))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<FloorSlabInfoData>(jsonStr);
        }

        public static Level GetLevel(Document doc, Element elem)
        {
            return doc.GetElement(elem.LevelId) as Level;
        }

        public static Level GetLevel(Document doc, string levelName)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>()
                .FirstOrDefault(level => level.Name == levelName);
        }

        /// <summary>
        /// 文档中所有标高的名称
        /// </summary>
        public static List<string> GetLevel(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Select(level => level.Name).ToList();
        }

        /// <summary>
        /// 当前平面标高上（高差在tolerance毫米内）该类型已编号构件的最大编号数，编号为前缀加三位数字
        /// </summary>
        public static int GetMaxCodeNum(Document doc, string floorSlabTypeName, int prifixLength, int tolerance)
        {
            int maxNum = 0;
            double levelZ = RvTransform.Feet2MM(doc.ActiveView.GenLevel.Elevation);
            foreach (Element elem in GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB))
            {
                double elemZ = RvTransform.Feet2MM(((LocationPoint)elem.Location).Point.Z);
                FloorSlabInfoData infoData = GetFloorSlabInfoData(elem);
                if (Math.Abs(elemZ - levelZ) > tolerance || infoData == null ||
                    infoData.FloorSlabType.Name != floorSlabTypeName || string.IsNullOrEmpty(infoData.ComponentCode))
                {
                    continue;
                }
                maxNum = Math.Max(maxNum, RvTransform.Stringt2Int(infoData.ComponentCode.Substring(prifixLength)));
            }
            return maxNum;
        }

        /// <summary>
        /// 选择一块叠合楼板，取消选择返回null
        /// </summary>
        public static Element GetSelFloorSlab(UIDocument uiDoc, string prompt)
        {
            try
            {
                Reference reference = uiDoc.Selection.PickObject(ObjectType.Element, new FloorSlabSelectionFilter(), prompt);
                return uiDoc.Document.GetElement(reference.ElementId);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// 选择多块叠合楼板，取消选择返回空列表
        /// </summary>
        public static List<Element> GetSelFloorSlabs(UIDocument uiDoc, string prompt)
        {
            try
            {
                IList<Reference> references = uiDoc.Selection.PickObjects(ObjectType.Element, new FloorSlabSelectionFilter(), prompt);
                return references.Select(reference => uiDoc.Document.GetElement(reference.ElementId)).ToList();
            }
            catch (OperationCanceledException)
            {
                return new List<Element>();
            }
        }

        /// <summary>
        /// 合并rowCount行、columnCount列的单元格并写入内容
        /// </summary>
        public static void MergeAndSetCellContent(int row, int column, int rowCount, int columnCount, ExcelWorksheet sheet,
            string text, int fontSize, Color color, bool isBold = false)
        {
            ExcelRange range = sheet.Cells[row, column, row + Math.Max(rowCount, 1) - 1, column + Math.Max(columnCount, 1) - 1];
            range.Merge = true;
            SetCellContent(range, text, fontSize, color, isBold);
        }

        /// <summary>
        /// 写入单元格内容：字号、底色、加粗、居中、细边框
        /// </summary>
        public static void SetCellContent(ExcelRange range, string text, int fontSize, Color color, bool isBold = false)
        {
            range.Value = text;
            range.Style.Font.Size = fontSize;
            range.Style.Font.Bold = isBold;
            range.Style.Fill.PatternType = ExcelFillStyle.Solid;
            range.Style.Fill.BackgroundColor.SetColor(color);
            range.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            range.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            range.Style.Border.BorderAround(ExcelBorderStyle.Thin);
        }

        /// <summary>
        /// 按构件号排序
        /// </summary>
        public static void SortBomComponentInfo(List<BomComponent> bomComponents)
        {
            bomComponents.Sort((item1, item2) => string.CompareOrdinal(item1.ComponentCode, item2.ComponentCode));
        }
    }
}
