/*
 * Talks to a remote JSON service for a prefabricated-building model. It reads and writes projects,
 * buildings, floors, standard floors, component types, slab parameters and bill-of-material rows.
 * Each request follows the same path: build a RequestBase, add a "criteria" map (field, then
 * operator, then value) or a list of row maps, and send it with frm.commonMethodJson to an
 * endpoint path. The reply Hashtable is then flattened with HashtableToDictionary, its
 * "statusCode" is checked against "200", and the "data" JSON text is parsed into string
 * dictionaries or model objects. The class has no fields, so calls share no state. Some calls
 * chain: standard-floor search and add first resolve a type id by name, and slab upload builds its
 * rebar and truss maps per slab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using static PCBIM.Enum.WpfEnum;
using PCBIM.Helper.Wpf;
using PCBIM.Model;
using PCBIM.Model.Common;
using PCBIM.Model.DataUpload;
using PCBIM.Model.JsonData;
using PCBIM.Model.TreeViewItem;
using altelor.pcbim;
using altelor.pcbim.common;

namespace PCBIM.Helper.Sql
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls. Every request goes through the
    /// frmBase passed in, so callers need a live form instance even for pure lookups.
    /// </summary>
    public class SqlHelper
    {
        /// <summary>
        /// 哈希表转换为字典
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public static Dictionary<string, string> HashtableToDictionary(Hashtable ht)
        {
            // Turns each key and value of the reply into text with ToString. Callers read "data"
            // back as JSON text, so the reply's data entry must already be a string. A nested
            // object would become its type name and fail to parse.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (DictionaryEntry de in ht)
            {
                // Dictionary.Add throws on a repeated key, so two Hashtable keys whose ToString
                // values collide abort the conversion. A null value throws when ToString is called
                // on it.
                dict.Add(de.Key.ToString(), de.Value.ToString());
            }
            return dict;
        }


        #region 搜索


        /// <summary>
        /// 工程信息查询
        /// </summary>
        /// <param name="projectCode"></param>
        /// <returns>若失败，返回list为0</returns>
        public static List<Dictionary<string, string>> SearchProjectInfo(frmBase frm, string projectCode = null)
        {
            // Starts as an empty list so a non-200 reply returns a list of count zero, matching
            // the summary's promise.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            Hashtable criteriaMap = new Hashtable { };
            // An empty or null code leaves the operator map empty, so "projectcode" is sent with
            // no operator at all. This method uses "contains", while ProjectInfoSearch and
            // GetProjectInfo use "equals".
            if (!string.IsNullOrEmpty(projectCode))
            {
                criteriaMap.Add("contains", projectCode);
            }
            // Shape of the criteria this builds, e.g. code "P01" gives {"projectcode":
            // {"contains": "P01"}}.
            Hashtable mainMap = new Hashtable { { "projectcode", criteriaMap } };
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/projectInfo/search", rb);
            var dict = HashtableToDictionary(htres);

            // Compares against the string "200", because HashtableToDictionary turned a numeric
            // status into text. A reply with no "statusCode" key throws KeyNotFoundException here.
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }

            var data = dict["data"];
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            // List.Reverse works in place, so callers get the rows in the opposite order to the
            // server's. SearchBuildingInfo does the same, but the other lookups keep the server
            // order.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// 查询楼栋信息
        /// </summary>
        /// <param name="projectCode">工程编码</param>
        /// <param name="buildingno">栋号,为null时会查询全部楼栋</param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> SearchBuildingInfo(frmBase frm, string projectCode, string buildingno = null)
        {
            RequestBase rb = new RequestBase();
            // Always filters on the project with "equals". The building number is an optional
            // second filter on the same criteria map.
            Hashtable criteriaMap = new Hashtable { { "equals", projectCode } };
            Hashtable mainMap = new Hashtable { { "projectid", criteriaMap } };
            if (buildingno != null)
            {
                // A new operator map is needed here. Reusing the projectid one would add a second
                // "equals" key to it, which Hashtable.Add rejects, and would also change the
                // project filter.
                criteriaMap = new Hashtable { { "equals", buildingno } };
                mainMap.Add("buildingno", criteriaMap);
            }
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/buildingInfo/search", rb);
            var dict = HashtableToDictionary(htres);

            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
            }
            var data = dict["data"];
            var result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            // Reversed like SearchProjectInfo, so building lists come back in the opposite of
            // server order.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// 标准层查询--云端
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns>若失败，返回list为0</returns>
        public static List<Dictionary<string, string>> StandardFloorSearch(frmBase frmbase, string projectId, string buildingId, string componentType)
        {
            // Three filters, all with "contains": project id, building id and the component type
            // id. The type id is looked up by name first, so a call makes two requests.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            Hashtable mainMap = new Hashtable();
            //项目Id
            Hashtable criteriaMap = new Hashtable { { "contains", projectId } };
            mainMap.Add("projectid", criteriaMap);
            //楼栋Id
            criteriaMap = new Hashtable { { "contains", buildingId } };
            mainMap.Add("buildingid", criteriaMap);
            //构件类型Id
            var typeId = GetTypeId(frmbase, componentType);
            // GetTypeId has already shown its own message when the name matched nothing. Returning
            // here means no standard-floor request is sent and the empty list comes back.
            if (typeId == null) return result;
            criteriaMap = new Hashtable { { "contains", typeId } };
            mainMap.Add("componenttypeid", criteriaMap);

            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frmbase.commonMethodJson("/api/standardFloor/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }
            var data = dict["data"];
            // No Reverse here, unlike the project and building searches, so GetApplyFloors sees
            // rows in server order.
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }

        /// <summary>
        /// 获取此标准层可应用的楼层
        /// </summary>
        public static List<string> GetApplyFloors(frmBase frmbase, string projectId, string buildingId, string componentType, string standardFloorName)
        {
            // Collects the floor numbers whose parent standard floor equals standardFloorName. For
            // example, rows (floorno "3", standardlayerid "3") and (floorno "4", standardlayerid
            // "3") with name "3" give ["4"]. Floor 3 is a standard floor pointing at itself and is
            // skipped.
            var result = new List<string>();
            //获取当前楼栋当前构件类型的标准层信息
            var infos = StandardFloorSearch(frmbase, projectId, buildingId, componentType);
            //构建关系表 可应用标准层 <<初始,[可应用标准层列表]>>
            Dictionary<string, List<string>> needDict = new Dictionary<string, List<string>>();
            foreach (var dict in infos)
            {
                string id = dict["floorno"];
                string pid = dict["standardlayerid"];       //父标准层Id(父标准层的楼层编号)
                // A row whose parent id equals its own floor number is the standard floor itself.
                // It is skipped so it never appears in its own list of applicable floors.
                if (id.Equals(pid))
                {
                    continue;
                }
                // Matching is exact, case-sensitive string equality on the parent's floor number.
                // A null parent id in the data would throw at the Equals call above.
                if (pid.Equals(standardFloorName))
                {
                    result.Add(id);
                }
            }

            return result;
        }

        #endregion

        #region 增加
        /// <summary>
        /// 标准层新增(批量新增）
        /// </summary>
        public static List<Dictionary<string, string>> StandardFloorAdd(frmBase frmbase, string projectId, string buildingId, string componentType, ObservableCollection<StandardFloorInfo> infos)
        {
            // Sends all rows in one batch call and returns the created rows as parsed from "data".
            // An empty list comes back when the type name is unknown or the status is not 200.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            //post
            RequestBase rb = new RequestBase();
            List<Hashtable> list = new List<Hashtable>();
            var typeId = GetTypeId(frmbase, componentType);
            // The type id is resolved once and shared by every row, since all rows in one call
            // belong to the same component type.
            if (typeId == null) return result;

            // All row maps are built before anything is sent. A parse error in any row throws
            // here, so no partial batch reaches the server.
            foreach (var info in infos)
            {
                Hashtable data = new Hashtable();
                data.Add("projectid", projectId);
                data.Add("buildingid", buildingId);
                data.Add("componenttypeid", typeId);
                data.Add("floorid", info.FloorId);
                data.Add("floorno", info.FloorNum);
                // Only the exact text "是" maps to true; any other text, including an empty one,
                // maps to false. A null IsStandardFloor throws at Equals.
                data.Add("isstandardlayer", info.IsStandardFloor.Equals("是") ? true : false);
                // float.Parse uses the current culture and throws FormatException on empty or
                // non-numeric text. A height of "2.9" can therefore fail on a machine whose
                // decimal separator is a comma. The elevation line below has the same rule.
                data.Add("layerheight", float.Parse(info.FloorHeight));
                data.Add("elevation", float.Parse(info.StructureElevation));
                data.Add("isreinforcearea", info.IsStrengthenArea.Equals("是") ? true : false);
                // A missing parent floor is sent as an empty string rather than null, so the key
                // is always present in the row.
                data.Add("standardlayerid", string.IsNullOrEmpty(info.ParentFloor) ? "" : info.ParentFloor);
                list.Add(data);
            }
            // The rows go under the single "list" parameter. An empty infos collection still sends
            // the request with an empty list.
            rb.addParmaeter("list", list);
            var htres = frmbase.commonMethodJson("/api/standardFloor/batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }
            var data1 = dict["data"];
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data1);
            return result;
        }

        #endregion

        #region 删除

        /// <summary>
        /// 标准层删除
        /// </summary>
        public static bool StandardFloorDelete(frmBase frmbase, List<string> ids)
        {
            // Deletes standard-floor records by id in one batch. It returns false after showing
            // the server message on a non-200 status.
            RequestBase rb = new RequestBase();
            ArrayList delParam = new ArrayList();
            // Each id is wrapped in its own {"id": value} map, so the payload is a list of objects
            // rather than a plain list of strings. Ids are not checked for duplicates or
            // emptiness.
            foreach (var id in ids)
            {
                Hashtable data = new Hashtable();
                data.Add("id", id);
                delParam.Add(data);
            }
            rb.addParmaeter("delparam", delParam);
            var htres = frmbase.commonMethodJson("/api/standardfloor/del_batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return false;
            }
            return true;
        }

        #endregion

        #region 获取

        /// <summary>
        /// 楼栋查询
        /// </summary>
        /// <param name="projectCode"></param>
        /// <returns>若失败，返回list为0</returns>
        public static List<Dictionary<string, string>> BuildingInfoSearch(frmBase frmbase, string projectCode, string buildingNum)
        {
            // Despite the name, this posts to the floor-info endpoint. It filters with "equals" on
            // project id and building id and returns the raw floor rows, or an empty list on
            // failure.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();

            var criteriaMap = new Hashtable();
            criteriaMap.Add("equals", projectCode);
            var mainMap = new Hashtable();
            mainMap.Add("projectid", criteriaMap);
            // A new operator map is needed for the second filter, for the same reason as in
            // SearchBuildingInfo.
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", buildingNum);
            mainMap.Add("buildingid", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frmbase.commonMethodJson("/api/floorInfo/search", rb);
            var dict = HashtableToDictionary(htres);

            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }

            var data = dict["data"];
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }

        /// <summary>
        /// 工程查询
        /// </summary>
        /// <param name="projectCode"></param>
        /// <returns>若失败，返回list为0</returns>
        public static List<Dictionary<string, string>> ProjectInfoSearch(frmBase frmbase, string projectCode)
        {
            // Same endpoint as SearchProjectInfo, but with "equals" instead of "contains" and
            // without reversing. An empty code again leaves the projectcode operator map empty.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            if (!string.IsNullOrEmpty(projectCode))
            {
                criteriaMap.Add("equals", projectCode);
            }

            var mainMap = new Hashtable();
            mainMap.Add("projectcode", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frmbase.commonMethodJson("/api/projectInfo/search", rb);
            var dict = HashtableToDictionary(htres);

            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }

            var data = dict["data"];
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }
        /// <summary>
        /// 预制参数表,以层为基本单位联合标准层配置表来查询
        /// </summary>
        /// <returns></returns>
        public static List<Dictionary<string, string>> PrefabricateInfoGet(frmBase frm, string floorNo, string projectCode, string buildingNo)
        {
            // Reads prefabrication parameter rows for one floor of one building. It applies three
            // "equals" filters (project, building, floor), each in its own operator map.
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("equals", projectCode);
            var mainMap = new Hashtable();
            mainMap.Add("projectid", criteriaMap);
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", buildingNo);
            mainMap.Add("buildingid", criteriaMap);
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", floorNo);
            mainMap.Add("floorid", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 999);
            var htres = frm.commonMethodJson("/api/prefabricateInfo/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
            }
            var data = dict["data"];
            var result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }

        /// <summary>
        /// 层配置,以栋号为基本单位查询
        /// </summary>
        /// <returns></returns>
        public static List<Dictionary<string, string>> FloorInfoGet(frmBase frm, string projectCode, string buildingNo)
        {
            // Reads every floor-info row of one building. It is the same request as
            // BuildingInfoSearch except for the size value.
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("equals", projectCode);
            var mainMap = new Hashtable();
            mainMap.Add("projectid", criteriaMap);
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", buildingNo);
            mainMap.Add("buildingid", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 999);
            var htres = frm.commonMethodJson("/api/floorInfo/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
            }
            var data = dict["data"];
            var result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }

        /// <summary>
        /// 项目信息查询
        /// </summary>
        /// <returns></returns>
        public static List<Dictionary<string, string>> GetProjectInfo(frmBase frm, string projectCode = null)
        {
            // Project lookup by exact code. When the code is null or empty it sends an empty
            // operator map under projectcode, as ProjectInfoSearch does.
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable { };
            if (!string.IsNullOrEmpty(projectCode))
            {
                criteriaMap.Add("equals", projectCode);
            }
            var mainMap = new Hashtable();
            mainMap.Add("projectcode", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/projectInfo/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
            }
            var data = dict["data"];
            var result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }

        /// <summary>
        /// 楼栋信息查询
        /// </summary>
        /// <returns></returns>
        public static List<Dictionary<string, string>> BuildingInfoGet(frmBase frm, string projectCode)
        {
            // Lists the buildings of a project, filtered only by project id with "equals", in
            // server order.
            RequestBase rb = new RequestBase();

            var criteriaMap = new Hashtable();
            criteriaMap.Add("equals", projectCode);
            var mainMap = new Hashtable();
            mainMap.Add("projectid", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 999);
            var htres = frm.commonMethodJson("/api/buildingInfo/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
            }
            var data = dict["data"];
            var result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }

        /// <summary>
        /// 构件类型所有信息
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="key">key可为 code,name,id</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetPrefabricateInfo(frmBase frm, string key = "code")
        {
            // Fetches every component type with empty criteria and turns the rows into a lookup
            // dictionary. The key argument chooses which fields become the dictionary's key and
            // value.
            RequestBase rb = new RequestBase();

            var criteriaMap = new Hashtable();
            rb.addParmaeter("size", 9999);
            rb.addParmaeter("criteria", criteriaMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/componentType/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
            }
            var data = dict["data"];
            var result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            var resultDict = new Dictionary<string, string> { };
            foreach (var item in result)
            {
                // Each mode adds one entry per row: "code" maps typecode to typename, "name" maps
                // typename to typecode, and "id" maps id to typename. Two rows with the same key
                // throw ArgumentException from Dictionary.Add.
                switch (key)
                {
                    case "code":
                        //Item值是构件类型名称
                        resultDict.Add(item["typecode"], item["typename"]);
                        break;
                    case "name":
                        //Item值是构件类型代码
                        resultDict.Add(item["typename"], item["typecode"]);
                        break;
                    case "id":
                        resultDict.Add(item["id"], item["typename"]);
                        break;
                    case "codeAndPaId":
                        // Rows with five or fewer fields are skipped before "parentid" is read.
                        // Only rows with more fields reach the typecode-to-parentid entry.
                        // continue here moves to the next row of the foreach, not past the switch.
                        if (item.Count <= 5) continue;
                        resultDict.Add(item["typecode"], item["parentid"]);
                        break;
                    // Any unrecognised key behaves like "code".
                    default:
                        resultDict.Add(item["typecode"], item["typename"]);
                        break;
                }
            }
            return resultDict;
        }

        /// <summary>
        /// 构件类型所有信息查询
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> TypeInfoSearch(frmBase frmbase, string typeName)
        {
            // Looks up component types whose typename exactly equals the given name. GetTypeId and
            // GetTypeCode both read the first row of this result.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("equals", typeName);
            var mainMap = new Hashtable();
            mainMap.Add("typename", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frmbase.commonMethodJson("/api/componentType/search", rb);
            var dict = HashtableToDictionary(htres);

            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }

            var data = dict["data"];
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }
        /// <summary>
        /// 根据构件类型名称,返回构件类型Id
        /// </summary>
        public static string GetTypeId(frmBase frmbase, string typeName)
        {
            // Every call makes a fresh request, so callers that need the id several times pay one
            // round trip each.
            var result = TypeInfoSearch(frmbase, typeName);
            if (result.Count == 0)
            {
                MessageBox.Show("构件类型ID为空");
                return null;
            }
            // The count check above means FirstOrDefault never yields null here. When several
            // types share the name, the first row in server order wins.
            return result.FirstOrDefault()["id"];
        }

        /// <summary>
        /// 根据构件类型名称,返回构件编码
        /// </summary>
        public static string GetTypeCode(frmBase frmbase, string typeName)
        {
            // Same lookup as GetTypeId but returns the "typecode" field. The message text is
            // shared with GetTypeId.
            var result = TypeInfoSearch(frmbase, typeName);
            if (result.Count == 0)
            {
                MessageBox.Show("构件类型ID为空");
                return null;
            }
            return result.FirstOrDefault()["typecode"];
        }
        /// <summary>
        /// 根据构件类型名称,返回构件父编码
        /// </summary>
        public static string GetParentTypeCode(frmBase frmbase, string typeName)
        {
            // Resolves a parent in two passes over all component types. The first pass finds the
            // parentid of the first row whose typename matches. The second pass returns the
            // typecode of the row whose id equals that parentid.
            var result = GetAllTypeInfo(frmbase);
            var parentId = "";
            if (result.Count != 0)
            {
                // Stops at the first name match, so a later row with the same typename is never
                // consulted.
                foreach (var item in result)
                {
                    if (item["typename"].Equals(typeName))
                    {
                        parentId = item["parentid"];
                        break;
                    }
                }
                // Example: row A {typename "Slab", parentid "12"} and row B {id "12", typecode
                // "PC"} give "PC". If no id equals the parent id found, the method falls through
                // and returns null.
                foreach (var item in result)
                {
                    if (item["id"].Equals(parentId))
                    {
                        return item["typecode"];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取所有构件组类型
        /// </summary>
        /// <param name="frmbase"></param>
        public static List<Dictionary<string, string>> GetAllTypeInfo(frmBase frmbase)
        {
            // Fetches all component types with empty criteria. It returns the empty list after a
            // message box on a non-200 status.
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable { };
            rb.addParmaeter("criteria", criteriaMap);
            rb.addParmaeter("size", 1000);
            var htres = frmbase.commonMethodJson("/api/componentType/search", rb);
            var dict = HashtableToDictionary(htres);

            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return result;
            }

            var data = dict["data"];
            result = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return result;
        }
        #endregion

        #region 上传参数

        /// <summary>
        /// 构件钢筋参数表批量新增
        /// </summary>
        /// <param name="frm">frmbase</param>
        /// <param name="slabs">钢筋及形状信息</param>
        /// <param name="version">版本号</param>
        public static bool UploadOutlineParams(frmBase frm, Dictionary<FloorSlabInfoData, Dictionary<XYZ, string>> slabs, int version)
        {
            // Sends one request per slab, in dictionary order. The first failure shows the server
            // message and returns false, and slabs already sent before it are not undone.
            foreach (var item in slabs)
            {
                // A fresh RequestBase and fresh lists are made per slab, so one slab's holes or
                // rebar never leak into the next request.
                RequestBase rb = new RequestBase();
                ArrayList component = new ArrayList();
                ArrayList craftParamsRebar = new ArrayList();
                ArrayList craftParamsRebarTruss = new ArrayList();

                Hashtable floorMap = new Hashtable();
                floorMap.Add("componentid", item.Key.Id);                                                               //构件Id
                // Both the component coordinates and, below, the floor id come from the first
                // entry of the slab's point-to-string dictionary. An empty inner dictionary throws
                // ArgumentOutOfRangeException here.
                floorMap.Add("coordinates", item.Value.ToList()[0].Key.ToString());                                 //构件坐标
                floorMap.Add("width", item.Key.Outline.Width);                                                          //构件宽度
                floorMap.Add("length", item.Key.Outline.Length);                                                        //构件长度
                floorMap.Add("prefabricateThickness", item.Key.Outline.PrefabricateThickness);                          //构件预制厚度
                floorMap.Add("compositeThickness", item.Key.Outline.CompositeThickness);                                //构件叠合厚度
                floorMap.Add("projectid", item.Key.ProjectInfo.ProjectCode);                                            //项目Id
                floorMap.Add("buildinginfoid", item.Key.ProjectInfo.BuildingNum);                                       //栋号Id
                floorMap.Add("floorinfoid", item.Value.ToList()[0].Value);                                              //楼层Id
                // The caller's version number is sent on every slab, and every slab is marked as
                // the latest version with the string "true".
                floorMap.Add("desiversion", version);                                                        // 设计版
                floorMap.Add("lasterVersion", "true");                                                     // 最终版

                component.Add(floorMap);
                //构建洞口信息
                var holes = item.Key.Holes;                                                         //洞口信息
                var rectangleHoles = holes.RectangleHoles;                                          //矩形洞
                var circleHoles = holes.CircleHoles;                                                //圆形洞
                // Circles are sent with holetype "1" and rectangles with "0". All holes of both
                // kinds share one list, with circles first.
                ArrayList holesInfo = new ArrayList();                                              //洞口参数总数组
                for (int i = 0; i < circleHoles.Count; i++)                                         //圆形洞
                {
                    Hashtable holeMap = new Hashtable();
                    holeMap.Add("holetype", "1");                                                   //洞口类型
                    holeMap.Add("componentid", item.Key.Id);                                        //构件ID
                    // The hole position is sent twice: as an XYZ text with Z forced to 0, and as
                    // the separate distance_u and distance_v values below.
                    holeMap.Add("coordinates", new XYZ(circleHoles[i].X1, circleHoles[i].Y1, 0).ToString());    //洞口坐标
                    // X2 is a point on the rim at the centre's Y, so the X span is the radius.
                    holeMap.Add("radius", circleHoles[i].X2 - circleHoles[i].X1);                   //半径
                    holeMap.Add("distance_u", circleHoles[i].X1);                                   //X
                    holeMap.Add("distance_v", circleHoles[i].Y1);                                   //Y
                    holesInfo.Add(holeMap);
                }
                // Each rectangle is sent as its first corner plus its extents. For example X1=100,
                // X2=700, Y1=50, Y2=450 gives width 600, length 400, distance_u 100 and distance_v
                // 50. X2 smaller than X1 would produce a negative width.
                for (int i = 0; i < rectangleHoles.Count; i++)
                {
                    Hashtable holeMap = new Hashtable();
                    holeMap.Add("holetype", "0");                                                   //洞口类型
                    holeMap.Add("componentid", item.Key.Id);                                        //构件ID
                    holeMap.Add("coordinates", new XYZ(rectangleHoles[i].X1, rectangleHoles[i].Y1, 0).ToString()); //洞口坐标
                    holeMap.Add("width", rectangleHoles[i].X2 - rectangleHoles[i].X1);              //宽度
                    holeMap.Add("length", rectangleHoles[i].Y2 - rectangleHoles[i].Y1);             //长度
                    holeMap.Add("distance_u", rectangleHoles[i].X1);                                //X
                    holeMap.Add("distance_v", rectangleHoles[i].Y1);                                //Y
                    holesInfo.Add(holeMap);
                }


                //构建钢筋及桁架筋信息
                craftParamsRebar.Add(AddRebarUInfo(item.Key.ProjectInfo.ProjectCode, item.Key, item.Key.Id));
                craftParamsRebar.Add(AddRebarVInfo(item.Key.ProjectInfo.ProjectCode, item.Key, item.Key.Id));
                craftParamsRebarTruss.Add(AddTrussInfo(item.Key.ProjectInfo.ProjectCode, item.Key.Truss, item.Key.Id));
                rb.addParmaeter("holes", holesInfo);
                rb.addParmaeter("component", component);
                rb.addParmaeter("craftParamsRebar", craftParamsRebar);
                rb.addParmaeter("craftParamsRebarTruss", craftParamsRebarTruss);

                rb.addParmaeter("size", 9000);

                var json = JsonConvert.SerializeObject(rb);

                // Posts to the slab-parameter batch endpoint. Holes, component, rebar and truss
                // data for one slab travel together in this single call.
                var htres = frm.commonMethodJson("/api/componentparam/slabparams_add_b", rb);
                var dict = HashtableToDictionary(htres);
                if (dict["statusCode"] != "200")
                {
                    MessageBox.Show(dict["message"]);
                    return false;
                }
            }
            // Reached only when every slab's request returned 200, or when slabs was empty and
            // nothing was sent.
            return true;
        }
        /// <summary>
        /// 构建U向钢筋信息
        /// </summary>
        private static Hashtable AddRebarUInfo(string projrctId, FloorSlabInfoData data, string id)
        {
            //钢筋信息
            var rebarData = data.Rebar;
            // Copies the U-direction rebar settings of one slab into a flat map. Keys for start
            // and end reinforcement, extension and hook mirror the V map, except that the U map
            // has no rebarEndDis key.
            Hashtable uRebarInfoMap = new Hashtable();
            uRebarInfoMap.Add("projectid", projrctId);                                          //项目Id
            uRebarInfoMap.Add("componentid", id);                                               //构件Id
            uRebarInfoMap.Add("rebarBottom", rebarData.RebarU.IsRebarUBottom);                  //是否是向下
            uRebarInfoMap.Add("rebarGrade", rebarData.RebarU.RebarGrade);                       //钢筋级别
            uRebarInfoMap.Add("rebarDiameter", rebarData.RebarU.RebarDiameter);                 //钢筋直径
            uRebarInfoMap.Add("rebarSpace", rebarData.RebarU.RebarSpace);                       //钢筋间距
            uRebarInfoMap.Add("rebarStartDis", rebarData.RebarU.RebarStartDis);                 //钢筋起步距离
            uRebarInfoMap.Add("rebarPlace", rebarData.RebarU.RebarPlace);                       //钢筋排数
            //增强钢筋
            uRebarInfoMap.Add("reinforceRebarStart", rebarData.RebarU.ReinforceRebarStart);               //增强钢筋排数
            uRebarInfoMap.Add("reinforceRebarStartDiameter", rebarData.RebarU.ReinforceRebarStartDiameter);//增强钢筋直径
            uRebarInfoMap.Add("reinforceRebarStartDis", rebarData.RebarU.ReinforceRebarStartDis);        //增强钢筋起始距离
            //钢筋延长 起点
            uRebarInfoMap.Add("rebarStartExtend", rebarData.RebarU.ExtendData.RebarStartExtend);               //钢筋延长是否带弯钩
            uRebarInfoMap.Add("rebarStartExtendLen", rebarData.RebarU.ExtendData.RebarStartExtendLen);           //钢筋延长距离
            //弯钩 起点
            uRebarInfoMap.Add("rebarStartHook", rebarData.RebarU.ExtendData.RebarStartHook);                     //是否有弯钩
            uRebarInfoMap.Add("rebarStartHookAng", rebarData.RebarU.ExtendData.RebarStartHookAng);               //弯钢角度
            uRebarInfoMap.Add("rebarStartHookDiameter", rebarData.RebarU.ExtendData.RebarStartHookDiameter);     //弯钩直径
            uRebarInfoMap.Add("rebarStartHookLen", rebarData.RebarU.ExtendData.RebarStartHookLen);               //弯钩长度
            //终点
            uRebarInfoMap.Add("reinforceRebarEnd", rebarData.RebarU.ReinforceRebarEnd);                 //增强钢筋 终点
            uRebarInfoMap.Add("reinforceRebarEndDiameter", rebarData.RebarU.ReinforceRebarEndDiameter);  //增强钢筋直径 终点
            uRebarInfoMap.Add("reinforceRebarEndDis", rebarData.RebarU.ReinforceRebarEndDis);           //增强钢筋终点距离
            //钢筋延长
            uRebarInfoMap.Add("rebarEndExtend", rebarData.RebarU.ExtendData.RebarEndExtend);                     //钢筋延长是否带弯钩
            uRebarInfoMap.Add("rebarEndExtendLen", rebarData.RebarU.ExtendData.RebarEndExtendLen);               //钢筋延长距离
            //弯钩
            uRebarInfoMap.Add("rebarEndHook", rebarData.RebarU.ExtendData.RebarEndHook);                         //是否有弯钩
            uRebarInfoMap.Add("rebarEndHookAng", rebarData.RebarU.ExtendData.RebarEndHookAng);                   //弯钩角度
            uRebarInfoMap.Add("rebarEndHookDiameter", rebarData.RebarU.ExtendData.RebarEndHookDiameter);         //弯钩直径
            uRebarInfoMap.Add("rebarEndHookLen", rebarData.RebarU.ExtendData.RebarEndHookLen);                   //弯钩长度
            uRebarInfoMap.Add("protectThickness", data.Outline.ProtectThickness);                                //保护层厚度
            // The literal "U" or "V" is what tells the two otherwise same-shaped rebar maps apart
            // in the upload.
            uRebarInfoMap.Add("rebarDirection", "U");                                                           //钢筋方向

            ArrayList list = new ArrayList();
            list.Add(uRebarInfoMap);
            return uRebarInfoMap;
        }
        /// <summary>
        /// 构建V向钢筋信息
        /// </summary>
        private static Hashtable AddRebarVInfo(string projrctId, FloorSlabInfoData data, string id)
        {
            //钢筋信息
            var rebarData = data.Rebar;
            // Builds the V-direction map from RebarV, with the same field layout as the U map plus
            // an empty rebarEndDis entry.
            Hashtable vRebarInfoMap = new Hashtable();
            vRebarInfoMap.Add("projectid", projrctId);                                      //项目Id
            vRebarInfoMap.Add("componentid", id);                                           //构件Id
            // The V layer's bottom flag is derived from the U setting, negated. The two layers are
            // therefore always reported on opposite faces, and RebarV has no flag of its own here.
            vRebarInfoMap.Add("rebarBottom", !rebarData.RebarU.IsRebarUBottom);             //是否是向下
            vRebarInfoMap.Add("rebarGrade", rebarData.RebarV.RebarGrade);                   //钢筋级别
            vRebarInfoMap.Add("rebarDiameter", rebarData.RebarV.RebarDiameter);             //钢筋直径
            vRebarInfoMap.Add("rebarSpace", rebarData.RebarV.RebarSpace);                   //钢筋间距
            vRebarInfoMap.Add("rebarStartDis", rebarData.RebarV.RebarStartDis);             //钢筋起步距离
            vRebarInfoMap.Add("rebarEndDis", "");                                           //钢筋端部距离
            vRebarInfoMap.Add("rebarPlace", rebarData.RebarV.RebarPlace);                   //钢筋排数
            //增强钢筋
            vRebarInfoMap.Add("reinforceRebarStart", rebarData.RebarV.ReinforceRebarStart);              //增强钢筋排数  
            vRebarInfoMap.Add("reinforceRebarStartDiameter", rebarData.RebarV.ReinforceRebarStartDiameter);  //增强钢筋直径
            vRebarInfoMap.Add("reinforceRebarStartDis", rebarData.RebarV.ReinforceRebarStartDis);         //增强钢筋起始距离
                                                                                                                 //钢筋延长 起点
            vRebarInfoMap.Add("rebarStartExtend", rebarData.RebarV.ExtendData.RebarStartExtend);               //钢筋延长是否带弯钩
            vRebarInfoMap.Add("rebarStartExtendLen", rebarData.RebarV.ExtendData.RebarStartExtendLen);           //钢筋延长距离
                                                                                                                 //弯钩 起点
            vRebarInfoMap.Add("rebarStartHook", rebarData.RebarV.ExtendData.RebarStartHook);                     //是否有弯钩
            vRebarInfoMap.Add("rebarStartHookAng", rebarData.RebarV.ExtendData.RebarStartHookAng);               //弯钢角度
            vRebarInfoMap.Add("rebarStartHookDiameter", rebarData.RebarV.ExtendData.RebarStartHookDiameter);     //弯钩直径
            vRebarInfoMap.Add("rebarStartHookLen", rebarData.RebarV.ExtendData.RebarStartHookLen);               //弯钩长度
            //终点
            vRebarInfoMap.Add("reinforceRebarEnd", rebarData.RebarV.ReinforceRebarEnd);                 //增强钢筋 终点
            vRebarInfoMap.Add("reinforceRebarEndDiameter", rebarData.RebarV.ReinforceRebarEndDiameter);  //增强钢筋直径 终点
            vRebarInfoMap.Add("reinforceRebarEndDis", rebarData.RebarV.ReinforceRebarEndDis);             //增强钢筋终点距离
                                                                                                                 //钢筋延长
            vRebarInfoMap.Add("rebarEndExtend", rebarData.RebarV.ExtendData.RebarEndExtend);                     //钢筋延长是否带弯钩
            vRebarInfoMap.Add("rebarEndExtendLen", rebarData.RebarV.ExtendData.RebarEndExtendLen);               //钢筋延长距离
                                                                                                                 //弯钩
            vRebarInfoMap.Add("rebarEndHook", rebarData.RebarV.ExtendData.RebarEndHook);                         //是否有弯钩
            vRebarInfoMap.Add("rebarEndHookAng", rebarData.RebarV.ExtendData.RebarEndHookAng);                   //弯钩角度
            vRebarInfoMap.Add("rebarEndHookDiameter", rebarData.RebarV.ExtendData.RebarEndHookDiameter);         //弯钩直径
            vRebarInfoMap.Add("rebarEndHookLen", rebarData.RebarV.ExtendData.RebarEndHookLen);                   //弯钩长度
            vRebarInfoMap.Add("protectThickness", data.Outline.ProtectThickness);                                //保护层厚度
            vRebarInfoMap.Add("rebarDirection", "V");                                                           //钢筋方向

            ArrayList list = new ArrayList();
            list.Add(vRebarInfoMap);
            return vRebarInfoMap;
        }
        /// <summary>
        /// 构建桁架筋信息
        /// </summary>
        private static Hashtable AddTrussInfo(string projrctId, TrussData truss, string id)
        {
            // Flattens one slab's truss settings into a map keyed by the server's field names. The
            // project and component ids match the rebar maps of the same slab.
            Hashtable trussInfoMap = new Hashtable();
            trussInfoMap.Add("componentid", id);                                  //构件Id
            trussInfoMap.Add("projectid", projrctId);                             //项目
            trussInfoMap.Add("trussDir", truss.TrussDir);                         //桁架筋方向
            trussInfoMap.Add("trussGrade", truss.TrussGrade);                     //桁架筋等级
            trussInfoMap.Add("trussNumber", truss.TrussNumber);                   //桁架筋数量
            trussInfoMap.Add("trussEdgeDis", truss.TrussEndDis);                  //桁架筋端部距离
            trussInfoMap.Add("trussLengthRule1", truss.TrussLengthRule1);         //长度规则1
            trussInfoMap.Add("trussEndDis", truss.TrussEndDis);                   //桁架筋端部距离用1
            trussInfoMap.Add("trussPlaceRule1", truss.TrussPlaceRule1);           //放置位置规则1
            trussInfoMap.Add("trussPalce", truss.TrussPalce);                     //桁架筋放置
            trussInfoMap.Add("trussPlaceDisList", truss.TrussPlaceDisList);       //桁架筋放置距离列表
            trussInfoMap.Add("trussMidRebarOmit", truss.TrussMidRebarOmit);       //位置位于钢筋甩筋 中间省略区域
            trussInfoMap.Add("trussBoxRebarOmit", truss.TrussBoxRebarOmit);       //位置位于双钢筋网片中间省略处

            ArrayList list = new ArrayList();
            list.Add(trussInfoMap);
            return trussInfoMap;
        }
        #endregion

        #region 构件信息材料表

        /// <summary>
        /// 批量新增构件信息数据
        /// </summary>
        public static bool BatchAddBomComponent(frmBase frm, List<BomComponent> bomComponents)
        {
            // Uploads all component records in one batch to the component-info endpoint. It
            // returns false after a message box on a non-200 status.
            RequestBase rb = new RequestBase();
            List<Hashtable> bomComponent = new List<Hashtable>();
            foreach (var item in bomComponents)
            {
                Hashtable bomComponentBom = new Hashtable();
                // The record's "pc_id" carries the S/N code, and "pc_pn" carries the PN code.
                // GetBomComponentInfo reads them back the same way.
                bomComponentBom.Add("pc_id", item.SnCode);                                     //构件Id
                bomComponentBom.Add("pc_pn", item.PnCode);                                     //PN码
                bomComponentBom.Add("pc_code", item.ComponentCode);                            //构件编号
                bomComponentBom.Add("prj_id", item.ProjectCode);                               //工程编号
                bomComponentBom.Add("prj_nm", item.ProjectName);                               //工程名称
                bomComponentBom.Add("build_no", item.BuildingNum);                             //栋号
                bomComponentBom.Add("layer_no", item.LayerNum);                                //层号
                bomComponentBom.Add("pc_type", item.TypeCode);                                 //构件类型
                bomComponentBom.Add("pc_nm", item.Name);                                       //构件名称
                // Each dimension is sent as a whole number of millimetres, rounded.
                bomComponentBom.Add("lengt", System.Convert.ToInt32(item.Length));                    //长度
                bomComponentBom.Add("width", System.Convert.ToInt32(item.Width));                     //宽度
                bomComponentBom.Add("height", System.Convert.ToInt32(item.Thickness));                //厚度
                // Weight, volumes and area are sent unrounded, unlike the three dimensions above,
                // which go through Convert.ToInt32.
                bomComponentBom.Add("weight", item.Weight);                                          //重量
                bomComponentBom.Add("cubage", item.Volume);                                          //体积
                bomComponentBom.Add("net_cubage", item.NetVolume);                                   //净体积
                bomComponentBom.Add("net_area", item.NetArea);                                       //净面积
                bomComponentBom.Add("ver", item.Version);                                            //版本
                bomComponentBom.Add("rvt_id", item.RevitId);                                   //记录模型中构件组的Id
                bomComponentBom.Add("projectId", item.ProjectId);                                   //项目Id
                bomComponent.Add(bomComponentBom);
            }
            // One request carries the whole list. An empty input list still sends a request with
            // an empty "list".
            rb.addParmaeter("list", bomComponent);
            var htres = frm.commonMethodJson("/api/componentInfoData/batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return false;
            }
            return true;
        }

        #endregion

        #region BOM材料表

        /// <summary>
        /// 批量新增Bom数据--预埋件
        /// </summary>
        public static bool BatchAddBomBuiltInFitting(frmBase frm, List<BomBuiltInFitting> bomBuiltInFittings)
        {
            // Uploads embedded-fitting BOM rows, keyed by the component PN code, in one batch.
            // GetBomBuiltInFittingInfo reads back the same field names.
            RequestBase rb = new RequestBase();
            List<Hashtable> bomBuiltinFitting = new List<Hashtable>();
            foreach (var item in bomBuiltInFittings)
            {
                Hashtable bomBuiltinFittingInfo = new Hashtable();
                bomBuiltinFittingInfo.Add("pc_pn", item.PnCode);                                               //Pn码
                bomBuiltinFittingInfo.Add("mtl_no", item.MaterialCode);                                        //预埋件编码
                bomBuiltinFittingInfo.Add("mtl_nm", item.Name);                                                //预埋件名称
                bomBuiltinFittingInfo.Add("mtl_mod", item.Specification);                                      //预埋件规格
                bomBuiltinFittingInfo.Add("unit", item.Unit);                                                  //预埋件单位
                bomBuiltinFittingInfo.Add("num", item.Num);                                                    //预埋件数量
                bomBuiltinFittingInfo.Add("quantity", item.Quantity);                                          //预埋件体积
                bomBuiltinFittingInfo.Add("mtl_class", item.Classification);                                   //预埋件材料分类
                bomBuiltinFittingInfo.Add("mtl_size", item.Size);                                              //预埋件材料尺寸
                bomBuiltinFittingInfo.Add("mtl_type", item.Type);                                              //预埋件类型
                bomBuiltinFittingInfo.Add("ver", item.Version);                                                //部件版本
                bomBuiltinFittingInfo.Add("projectId", item.ProjectId);                                        //项目Id
                bomBuiltinFitting.Add(bomBuiltinFittingInfo);
            }
            rb.addParmaeter("list", bomBuiltinFitting);
            var htres = frm.commonMethodJson("/api/componentBomData/batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 批量新增Boom数据--钢筋信息
        /// </summary>
        public static bool BatchAddBomRebar(frmBase frm, List<BomRebar> bomRebars)
        {
            // Uploads rebar BOM rows in one batch to the steel-data endpoint. Rows are tied to
            // their component by PN code, which BatchDeleteBomBuiltInFittingAndRebar also uses to
            // remove them.
            RequestBase rb = new RequestBase();
            List<Hashtable> bomRebar = new List<Hashtable>();
            foreach (var item in bomRebars)
            {

                Hashtable bomRebarInfo = new Hashtable();
                bomRebarInfo.Add("pc_pn", item.PnCode);                                             //PN码  
                bomRebarInfo.Add("mtl_no", item.MaterialCode);                                      //钢筋编码 
                bomRebarInfo.Add("mtl_nm", item.Name);                                              //钢筋名称         
                bomRebarInfo.Add("mtl_mod", item.Specification);                                    //钢筋规格
                bomRebarInfo.Add("unit", item.Unit);                                                //单位
                bomRebarInfo.Add("quantity", item.Quantity);                                        //钢筋体积(m3)
                bomRebarInfo.Add("num", item.Num);                                                  //钢筋数量
                bomRebarInfo.Add("mtl_type", item.Type);                                            //材料细分类
                bomRebarInfo.Add("mtl_class", item.Classification);                                 //材料分类
                bomRebarInfo.Add("grade", item.Grade);                                              //等级 
                bomRebarInfo.Add("diam", item.Diameter);                                            //直径
                bomRebarInfo.Add("length", item.Length);                                            //长度
                bomRebarInfo.Add("steel_desc", item.ShapeDiscrible);                                //钢筋形状说明
                bomRebarInfo.Add("ver", item.Version);                                              //版本
                bomRebarInfo.Add("projectId", item.ProjectId);                                      //项目Id
                bomRebar.Add(bomRebarInfo);
            }
            rb.addParmaeter("list", bomRebar);
            var htres = frm.commonMethodJson("/api/componentSteelData/batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return false;
            }
            return true;
        }
        #endregion

        #region 添加构件信息数据与材料

        #region 获取构件信息数据

        /// <summary>
        /// 获取构件信息数据
        /// </summary>
        /// <returns></returns>
        public static List<BomComponent> GetBomComponentInfo(frmBase frm, string projectId = null, string buildNum = null, string typeCode = null, string floorNum = null)
        {
            // Reads component records for a project, building, component type and floor, and maps
            // each row back to a BomComponent. Field names match those written by
            // BatchAddBomComponent.
            List<BomComponent> bomComponents = new List<BomComponent>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            Hashtable prefabricateInfoMap = new Hashtable();
            // All four filters are always added with "equals", even when an argument is left at
            // its null default. The null values are sent as they are.
            criteriaMap.Add("equals", projectId);
            prefabricateInfoMap.Add("prj_id", criteriaMap);
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", buildNum);
            prefabricateInfoMap.Add("build_no", criteriaMap);
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", typeCode);
            prefabricateInfoMap.Add("pc_type", criteriaMap);
            criteriaMap = new Hashtable();
            criteriaMap.Add("equals", floorNum);
            prefabricateInfoMap.Add("layer_no", criteriaMap);

            rb.addParmaeter("criteria", prefabricateInfoMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/componentInfoData/search", rb);
            var dict = HashtableToDictionary(htres);

            // Unlike the search methods in the earlier regions, a non-200 status returns the empty
            // list without a message. A caller sees the same result for a failure and for no
            // matching rows.
            if (dict["statusCode"] != "200")
            {
                return bomComponents;
            }

            var data = dict["data"];
            var targets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            // Every listed key is read with the indexer, so a row missing any of these fields
            // throws KeyNotFoundException. Numeric fields go through the WpfPublicHelper
            // converters instead.
            foreach (var dictionary in targets)
            {
                BomComponent bomComponent = new BomComponent();
                bomComponent.PnCode = dictionary["pc_pn"];                                                   //PN码
                bomComponent.SnCode = dictionary["pc_id"];                                                   //S/N码
                bomComponent.ComponentCode = dictionary["pc_code"];                                          //构件编码
                bomComponent.ProjectCode = dictionary["prj_id"];                                             //工程编码
                bomComponent.ProjectName = dictionary["prj_nm"];                                             //工程名称
                bomComponent.BuildingNum = dictionary["build_no"];                                           //栋号
                bomComponent.LayerNum = dictionary["layer_no"];                                              //层号
                bomComponent.TypeCode = dictionary["pc_type"];                                               //构件类型
                bomComponent.Name = dictionary["pc_nm"];                                                     //构件名称
                bomComponent.Length = WpfPublicHelper.String2Double(dictionary["lengt"], 0);                       //长度
                bomComponent.Width = WpfPublicHelper.String2Double(dictionary["width"], 0);                        //宽度
                bomComponent.Thickness = WpfPublicHelper.String2Double(dictionary["height"], 0);                   //厚度
                bomComponent.Weight = WpfPublicHelper.String2Double(dictionary["weight"], 0);                       //重量
                bomComponent.Volume = WpfPublicHelper.String2Double(dictionary["cubage"], 0);                      //体积
                bomComponent.NetVolume = WpfPublicHelper.String2Double(dictionary["net_cubage"], 0);                //净体积
                bomComponent.NetArea = WpfPublicHelper.String2Double(dictionary["net_area"], 0);                       //净面积
                // Version and Revit id are converted to integers. A record's rvt_id is what links
                // it back to the component group in the model.
                bomComponent.Version = WpfPublicHelper.Stringt2Int(dictionary["ver"]);                              //版本
                bomComponent.RevitId = WpfPublicHelper.Stringt2Int(dictionary["rvt_id"]);                             //记录模型中构件组的Id
                bomComponent.ProjectId = dictionary["projectId"];                                              //项目Id
                bomComponents.Add(bomComponent);
            }
            return bomComponents;
        }
        #endregion

        #region 获取钢筋材料索引表

        /// <summary>
        /// 获取钢筋材料索引表
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> GetRebarMaterialInfo(frmBase frm)
        {
            // Reads the whole material index with empty criteria, then keeps only rows whose
            // materialType is exactly "钢筋". The filtering is done locally, not by the server.
            List<Dictionary<string, string>> steelMaterialInfos = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable { };

            rb.addParmaeter("criteria", criteriaMap);
            rb.addParmaeter("size", 1000);

            var htres = frm.commonMethodJson("/api/materialInfo/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return steelMaterialInfos;
            }
            var data = dict["data"];
            var targets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            foreach (var target in targets)
            {
                // A row without a materialType field throws KeyNotFoundException, and a null value
                // throws at Equals.
                if (target["materialType"].Equals("钢筋"))
                {
                    steelMaterialInfos.Add(target);
                }
            }
            return steelMaterialInfos;
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除构件Pn码相关信息
        /// </summary>
        public static bool BatchDeleteBomComponent(frmBase frm, string projectCode, string buildingNum, string floorName, string typeCode)
        {
            // Deletes component records matching one combination of project, building, floor and
            // component type. The filter fields use the same names as the component-info records.
            RequestBase rb = new RequestBase();
            Hashtable componentMap = new Hashtable();
            componentMap.Add("prj_id", projectCode);
            componentMap.Add("build_no", buildingNum);
            componentMap.Add("layer_no", floorName);
            componentMap.Add("pc_type", typeCode);
            // The filter is wrapped in a one-element list under "componentdata", so a single call
            // covers exactly one combination.
            ArrayList ummary = new ArrayList();
            ummary.Add(componentMap);
            rb.addParmaeter("componentdata", ummary);
            var htres = frm.commonMethodJson("/api/componentbom/del_componentinfodata_batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Removes the embedded-fitting BOM rows and the rebar BOM rows of the given PN codes in
        /// one request. It returns false after a message box when the status is not 200.
        /// </summary>
        public static bool BatchDeleteBomBuiltInFittingAndRebar(frmBase frm, List<string> pnCodes)
        {
            // An empty list returns true at once, so no request is made and the call counts as a
            // success.
            if (pnCodes.Count == 0) return true;
            RequestBase rb = new RequestBase();
            ArrayList bomData = new ArrayList();
            ArrayList steelData = new ArrayList();
            // Each PN code is put into both lists, so fitting rows and rebar rows of a component
            // are always deleted together.
            foreach (var pnCode in pnCodes)
            {
                Hashtable bomdataMap = new Hashtable();
                bomdataMap.Add("pc_pn", pnCode);
                bomData.Add(bomdataMap);
                Hashtable steeldataMap = new Hashtable();
                steeldataMap.Add("pc_pn", pnCode);
                steelData.Add(steeldataMap);
            }
            rb.addParmaeter("bomdata", bomData);
            rb.addParmaeter("steeldata", steelData);
            var htres = frm.commonMethodJson("/api/componentbom/del_bomdata_batch", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                MessageBox.Show(dict["message"]);
                return false;
            }
            return true;
        }
        #endregion

        #region 获取构件类型材料索引表

        /// <summary>
        /// 获取预埋件标签信息
        /// </summary>
        /// <returns></returns>
        public static List<Dictionary<string, string>> GetBuiltInFittingLabelInfo(frmBase frm, string labelcode = null)
        {
            // Searches embedded-part labels whose labelcode contains the given text. With the
            // default argument, null is sent as the operator value. A failed status returns the
            // empty list silently.
            List<Dictionary<string, string>> builtInFittingLabelInfoGets = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("contains", labelcode);
            var mainMap = new Hashtable();
            mainMap.Add("labelcode", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/embedLabel/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return builtInFittingLabelInfoGets;
            }
            var data = dict["data"];
            builtInFittingLabelInfoGets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return builtInFittingLabelInfoGets;
        }

        /// <summary>
        /// 获取预埋件材料索引表信息
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> GetBuiltInFittingInfo(frmBase frm, string materialcode = null)
        {
            // Searches the embedded-part index by materialcode with "contains". It returns the raw
            // rows, or an empty list on a non-200 status.
            List<Dictionary<string, string>> builtInFittingInfoGets = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("contains", materialcode);
            var mainMap = new Hashtable();
            mainMap.Add("materialcode", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/embedpart/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return builtInFittingInfoGets;
            }
            var data = dict["data"];
            builtInFittingInfoGets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return builtInFittingInfoGets;
        }

        /// <summary>
        /// 给材料结果集赋值--预埋件
        /// </summary>
        /// <returns></returns>
        public static BuiltInFittingItem GetBuiltInFittingItem(frmBase frm, string materialcode)
        {
            // Fills one BuiltInFittingItem from the embedded-part row for the given material code,
            // joined with its label. When any step finds nothing it returns the item as it was
            // first created.
            var builtInFittingItem = new BuiltInFittingItem();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("contains", materialcode);
            var mainMap = new Hashtable();
            mainMap.Add("materialcode", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/embedpart/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return builtInFittingItem;
            }
            var data = dict["data"];
            // The same search as GetBuiltInFittingInfo is repeated inline here. A "contains" match
            // can return several rows, and the loop below handles only the case of exactly one.
            var builtInFittingInfoGets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            //预埋件标签
            var labelResult = GetBuiltInFittingLabelInfo(frm);
            if (labelResult.Count == 0)
            {
                MessageBox.Show("获取数据库预埋件标签信息失败");
                return builtInFittingItem;
            }
            // Each label gets a temporary item just to read its fields. Only the outer
            // builtInFittingItem is filled and returned.
            foreach (var info in labelResult)
            {
                var binItemInfo = new BuiltInFittingItem();
                binItemInfo.LabelId = info["id"];
                binItemInfo.LabelName = info["labelname"];
                binItemInfo.DisplayName = info["labelname"];
                binItemInfo.LabelClass = info["labelclass"];
                //预埋件信息
                if (!binItemInfo.LabelClass.Equals("MEP")) continue;
                // The result is filled only when the code matched exactly one material and that
                // material's "materiallabel" equals this label's id. Several matches or none leave
                // the item empty.
                if (builtInFittingInfoGets.Count == 1)
                {
                    var mainDic = builtInFittingInfoGets[0];
                    if (!mainDic["materiallabel"].Equals(binItemInfo.LabelId)) continue;

                    builtInFittingItem.MaterialId = mainDic["materiallabel"];
                    builtInFittingItem.MaterialCode = mainDic["materialcode"];
                    builtInFittingItem.MaterialName = mainDic["materialname"];
                    // Both DisplayName and MaterialOtherName take the "processalias" field.
                    builtInFittingItem.DisplayName = mainDic["processalias"];
                    builtInFittingItem.MaterialDiscribe = mainDic["materialsize"];
                    builtInFittingItem.MaterialOtherName = mainDic["processalias"];
                    builtInFittingItem.MaterialUnit = mainDic["measureUnit"];
                    builtInFittingItem.MaterialRemark = mainDic["memo"];


                    builtInFittingItem.LabelName = info["labelname"];
                    builtInFittingItem.LabelClass = info["labelclass"];
               
                    builtInFittingItem.ViewName = ViewName.Front;
                    // Stops at the first matching label. The item's view is set to the front view
                    // before returning.
                    break;
                }
            }
            return builtInFittingItem;
        }

        #endregion

        #region 管道材料索引表

        /// <summary>
        /// 获取管道材料索引表信息
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="materialcode"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> GetDrivepipeInfo(frmBase frm, string materialcode = null)
        {
            // Searches the material index by materialcode with "contains". Unlike
            // GetRebarMaterialInfo, it does no local filtering by material type.
            List<Dictionary<string, string>> drivepipeInfoGets = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("contains", materialcode);
            var mainMap = new Hashtable();
            mainMap.Add("materialcode", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/materialInfo/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return drivepipeInfoGets;
            }
            var data = dict["data"];
            drivepipeInfoGets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return drivepipeInfoGets;
        }

        #endregion

        #region 获取BOM材料表

        #region 预埋件

        /// <summary>
        /// 查询预埋件BOM表信息
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public static List<BomBuiltInFitting> GetBomBuiltInFittingInfo(frmBase frm, string pnCode = null)
        {
            // Reads embedded-fitting BOM rows whose pc_pn contains the given code and maps each
            // into a BomBuiltInFitting. A failed status returns the empty list.
            List<BomBuiltInFitting> bomRebars = new List<BomBuiltInFitting>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            Hashtable idMap = new Hashtable();
            // "contains" is used, so a short PN code can also match rows of longer codes that
            // include it.
            criteriaMap.Add("contains", pnCode);
            idMap.Add("pc_pn", criteriaMap);
            rb.addParmaeter("criteria", idMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/componentBomData/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return bomRebars;
            }
            var data = dict["data"];
            var targets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            foreach (var dictionary in targets)
            {
                BomBuiltInFitting bomRebar = new BomBuiltInFitting();
                bomRebar.PnCode = dictionary["pc_pn"];                                         //PN码  
                bomRebar.MaterialCode = dictionary["mtl_no"];                                  //预埋件编码 
                bomRebar.Name = dictionary["mtl_nm"];                                          //预埋件名称         
                bomRebar.Specification = dictionary["mtl_mod"];                                //预埋件规格
                bomRebar.Unit = dictionary["unit"];                                            //单位
                bomRebar.Num = WpfPublicHelper.String2Double(dictionary["num"], 0);                  //数量
                bomRebar.Quantity = WpfPublicHelper.String2Double(dictionary["quantity"], 2);        //体积
                bomRebar.Type = dictionary["mtl_type"];                                        //材料细分类
                bomRebar.Classification = dictionary["mtl_class"];                             //材料分类
                bomRebar.Size = dictionary["mtl_size"];                                        //材料尺寸
                bomRebar.Version = WpfPublicHelper.Stringt2Int(dictionary["ver"]);                  //版本
                bomRebar.ProjectId = dictionary["projectId"];                                  //项目Id
                bomRebars.Add(bomRebar);
            }
            return bomRebars;
        }
        #endregion

        #region 构件类型
        /// <summary>
        /// 获取桁架筋标签
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="trussGrade"></param>
        /// <returns></returns>
        public static List<TrussTypeInfo> GetTrussTypeInfo(frmBase frm, string trussGrade = null)
        {
            // Reads truss rebar types by exact name and maps each row to a TrussTypeInfo. It
            // returns the empty list on a failed status.
            List<TrussTypeInfo> trussTypeInfos = new List<TrussTypeInfo>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            Hashtable typeMap = new Hashtable();
            criteriaMap.Add("equals", trussGrade);
            typeMap.Add("trussname", criteriaMap);
            rb.addParmaeter("criteria", typeMap);

            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/trussRebarType/search", rb);
            var dict = HashtableToDictionary(htres);

            if (dict["statusCode"] != "200")
            {
                return trussTypeInfos;
            }

            var data = dict["data"];
            var targets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            foreach (var dictionary in targets)
            {
                TrussTypeInfo typeInfo = new TrussTypeInfo();
                typeInfo.Id = dictionary["id"];
                typeInfo.Grade = dictionary["trussname"];
                typeInfo.MaterialCode = dictionary["mtlcode"];
                // The server's d1, d2 and d3 fields map to the upper chord, web member and lower
                // chord diameters, in that order.
                typeInfo.UpRebarDiameter = WpfPublicHelper.String2Double(dictionary["d1"], 2);
                typeInfo.WebMemberDiameter = WpfPublicHelper.String2Double(dictionary["d2"], 2);
                typeInfo.DownRebarDiameter = WpfPublicHelper.String2Double(dictionary["d3"], 2);
                typeInfo.Height = WpfPublicHelper.String2Double(dictionary["height"], 2);
                typeInfo.Width = WpfPublicHelper.String2Double(dictionary["width"], 2);
                typeInfo.WeightPerMeter = WpfPublicHelper.String2Double(dictionary["weight"], 2);
                trussTypeInfos.Add(typeInfo);
            }
            return trussTypeInfos;
        }
        #endregion

        #region 钢筋信息
        /// <summary>
        /// 查询钢筋信息BOM表信息
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public static List<BomRebar> GetBomRebarInfo(frmBase frm, string pnCode = null)
        {
            // Reads rebar BOM rows whose pc_pn contains the given code and maps each into a
            // BomRebar, including its creation time. A failed status returns the empty list.
            List<BomRebar> bomRebars = new List<BomRebar>();
            List<Dictionary<string, string>> rebarInfos = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            Hashtable idMap = new Hashtable();
            criteriaMap.Add("contains", pnCode);
            idMap.Add("pc_pn", criteriaMap);
            rb.addParmaeter("criteria", idMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/componentSteelData/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return bomRebars;
            }
            var data = dict["data"];
            var targets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            foreach (var dictionary in targets)
            {
                BomRebar bomRebar = new BomRebar();
                bomRebar.PnCode = dictionary["pc_pn"];                                         //PN码  
                bomRebar.MaterialCode = dictionary["mtl_no"];                                  //钢筋编码 
                bomRebar.Name = dictionary["mtl_nm"];                                          //钢筋名称         
                bomRebar.Specification = dictionary["mtl_mod"];                                //钢筋规格
                bomRebar.Unit = dictionary["unit"];                                            //单位
                bomRebar.Quantity = WpfPublicHelper.String2Double(dictionary["quantity"], 2);        //钢筋体积
                // Here Num is converted to an integer. The embedded-fitting reader above converts
                // the same field name with String2Double.
                bomRebar.Num = WpfPublicHelper.Stringt2Int(dictionary["num"]);                              //钢筋数量
                bomRebar.Type = dictionary["mtl_type"];                                        //材料细分类
                bomRebar.Classification = dictionary["mtl_class"];                             //材料分类
                bomRebar.Grade = dictionary["grade"];                                          //等级 
                bomRebar.Diameter = WpfPublicHelper.String2Double(dictionary["diam"], 0);                  //直径
                bomRebar.Length = WpfPublicHelper.String2Double(dictionary["length"], 0);                  //长度
                bomRebar.ShapeDiscrible = dictionary["steel_desc"];                            //钢筋形状说明
                // The creation time is kept as the raw text from the server and is not parsed into
                // a date.
                bomRebar.CreateTime = dictionary["createdDate"];                               //创建时间
                bomRebar.Version = WpfPublicHelper.Stringt2Int(dictionary["ver"]);                  //版本
                bomRebar.ProjectId = dictionary["projectId"];                                  //项目Id
                bomRebars.Add(bomRebar);
            }
            return bomRebars;
        }
        #endregion
        #endregion

        /// <summary>
        /// 获取桁架筋材料索引表信息
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public static List<Dictionary<string, string>> GetTrussMaterialInfo(frmBase frm, string trussName = null)
        {
            // Same endpoint and filter as GetTrussTypeInfo, but it returns the raw row
            // dictionaries instead of TrussTypeInfo objects.
            List<Dictionary<string, string>> builtInFittingInfoGets = new List<Dictionary<string, string>>();
            RequestBase rb = new RequestBase();
            var criteriaMap = new Hashtable();
            criteriaMap.Add("equals", trussName);
            var mainMap = new Hashtable();
            mainMap.Add("trussname", criteriaMap);
            rb.addParmaeter("criteria", mainMap);
            rb.addParmaeter("size", 1000);
            var htres = frm.commonMethodJson("/api/trussRebarType/search", rb);
            var dict = HashtableToDictionary(htres);
            if (dict["statusCode"] != "200")
            {
                return builtInFittingInfoGets;
            }
            var data = dict["data"];
            builtInFittingInfoGets = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(data);
            return builtInFittingInfoGets;
        }
        #endregion

    }
}
