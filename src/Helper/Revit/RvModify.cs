using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PCBIM.Helper.Revit
{
    /// <summary>
    /// 构件数据、参数、全局参数与标高的读写
    /// </summary>
    public static class RvModify
    {
        /// <summary>
        /// 删除指定名称的标高，其平面视图随标高一起删除
        /// </summary>
        public static void ClearStrLevels(Document doc, string levelName)
        {
            Level level = RvPublic.GetLevel(doc, levelName);
            if (level != null)
            {
                doc.Delete(level.Id);
            }
        }

        /// <summary>
        /// 创建或更新文字型全局参数
        /// </summary>
        public static GlobalParameter CreateGlobalParameter(Document doc, string name, string value)
        {
            ElementId paramId = GlobalParametersManager.FindByName(doc, name);
            GlobalParameter param = paramId == ElementId.InvalidElementId
                ? GlobalParameter.Create(doc, name, ParameterType.Text)
                : doc.GetElement(paramId) as GlobalParameter;
            param.SetValue(new StringParameterValue(value));
            return param;
        }

        /// <summary>
        /// 按标高(米)创建标高及其楼层平面视图(视图以标高命名)
        /// </summary>
        public static void CreateLevels(Document doc, double elevation, string levelName)
        {
            Level level = Level.Create(doc, RvTransform.MM2Feet(RvTransform.M2MM(elevation)));
            level.Name = levelName;
            ViewFamilyType viewFamilyType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
                .Cast<ViewFamilyType>().First(type => type.ViewFamily == ViewFamily.FloorPlan);
            ViewPlan.Create(doc, viewFamilyType.Id, level.Id);
        }

        /// <summary>
        /// 构件净面积(平方米)：外形面积减去洞口面积
        /// </summary>
        public static double GetElemNetArea(FloorSlabInfoData floorSlabInfo)
        {
            double area = floorSlabInfo.Outline.Length * floorSlabInfo.Outline.Width;
            foreach (HoleInfoData hole in floorSlabInfo.Holes.RectangleHoles)
            {
                area -= Math.Abs(hole.X2 - hole.X1) * Math.Abs(hole.Y2 - hole.Y1);
            }
            // 圆洞的X跨度为半径（创建时以两倍跨度为直径）
            foreach (HoleInfoData hole in floorSlabInfo.Holes.CircleHoles)
            {
                area -= Math.PI * Math.Pow(hole.X2 - hole.X1, 2);
            }
            foreach (HoleInfoData hole in floorSlabInfo.Holes.TriangleHole)
            {
                area -= Math.Abs(hole.X2 - hole.X1) * Math.Abs(hole.Y2 - hole.Y1) / 2;
            }
            return area / 1000000;
        }

        /// <summary>
        /// 构件净体积(立方米)：净面积乘预制层厚度
        /// </summary>
        public static double GetElemNetVolume(Element elem)
        {
            FloorSlabInfoData floorSlabInfo = RvPublic.GetFloorSlabInfoData(elem);
            return GetElemNetArea(floorSlabInfo) * floorSlabInfo.Outline.PrefabricateThickness / 1000;
        }

        /// <summary>
        /// 构件(预制层)体积(立方米)：楼板族实例的长度、宽度、厚度参数之积
        /// </summary>
        public static double GetElemVolume(Element elem)
        {
            double volume = elem.LookupParameter("长度").AsDouble() * elem.LookupParameter("宽度").AsDouble() *
                            elem.LookupParameter("厚度").AsDouble();
            return volume * Math.Pow(0.3048, 3);
        }

        /// <summary>
        /// 构件重量(吨)：体积乘混凝土密度2.5，保留两位小数
        /// </summary>
        public static double GetElemWeight(Element elem)
        {
            return Math.Round(GetElemVolume(elem) * 2.5, 2);
        }

        /// <summary>
        /// 读取文字型全局参数，不存在返回空字符串
        /// </summary>
        public static string GetGlobalParameterValue(Document doc, string name)
        {
            ElementId paramId = GlobalParametersManager.FindByName(doc, name);
            if (paramId == ElementId.InvalidElementId)
            {
                return "";
            }
            GlobalParameter param = doc.GetElement(paramId) as GlobalParameter;
            return (param.GetValue() as StringParameterValue)?.Value;
        }

        /// <summary>
        /// 读取构件的文字参数，没有该参数返回空字符串
        /// </summary>
        public static string GetParameters(Element elem, string paramName)
        {
            Parameter param = elem.LookupParameter(paramName);
            return param?.AsString() ?? "";
        }

        public static View GetViewPlan(Document doc, string viewName)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Cast<ViewPlan>()
                .FirstOrDefault(view => !view.IsTemplate && view.Name == viewName);
        }

        /// <summary>
        /// 读取构件上以schemaName保存的字符串，没有返回空字符串
        /// </summary>
        public static string ReadDataInInstance(Element elem, string schemaName)
        {
            Entity entity = GetEntity(elem, schemaName);
            return entity == null ? "" : entity.Get<string>(schemaName);
        }

        /// <summary>
        /// 读取构件上以schemaName保存的字节数组，没有返回null
        /// </summary>
        public static IList<byte> ReadDataInInstanceByte(Element elem, string schemaName)
        {
            Entity entity = GetEntity(elem, schemaName);
            return entity?.Get<IList<byte>>(schemaName);
        }

        private static Entity GetEntity(Element elem, string schemaName)
        {
            Schema schema = Schema.Lookup(GetSchemaGuid(schemaName));
            if (schema == null)
            {
                return null;
            }
            Entity entity = elem.GetEntity(schema);
            return entity.IsValid() ? entity : null;
        }

        /// <summary>
        /// 以schemaName为架构名与字段名，在构件上保存字符串（扩展存储）
        /// </summary>
        public static void WriteDataInInstance(Element elem, string data, string schemaName)
        {
            Guid guid = GetSchemaGuid(schemaName);
            Schema schema = Schema.Lookup(guid);
            if (schema == null)
            {
                SchemaBuilder builder = new SchemaBuilder(guid);
                builder.SetSchemaName(schemaName);
                builder.SetReadAccessLevel(AccessLevel.Public);
                builder.SetWriteAccessLevel(AccessLevel.Public);
                builder.AddSimpleField(schemaName, typeof(string));
                schema = builder.Finish();
            }
            Entity entity = new Entity(schema);
            entity.Set(schemaName, data);
            elem.SetEntity(entity);
        }

        /// <summary>
        /// 架构名固定对应一个Guid
        /// </summary>
        private static Guid GetSchemaGuid(string schemaName)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes("PCBIM." + schemaName)));
            }
        }

        public static void SetParameterValue(Element elem, string paramName, string value)
        {
            elem.LookupParameter(paramName)?.Set(value);
        }

        public static void SetParameterValue(Element elem, string paramName, double value)
        {
            elem.LookupParameter(paramName)?.Set(value);
        }

        public static void SetParameterValue(Element elem, string paramName, int value)
        {
            elem.LookupParameter(paramName)?.Set(value);
        }
    }
}
