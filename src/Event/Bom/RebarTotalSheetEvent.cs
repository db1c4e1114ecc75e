/*
 * Exports a rebar cutting summary workbook with one sheet per listed floor. It uses the same JSON
 * parameters and component queries as the material sheet. On each floor, components are grouped by
 * PN code and each PN code's rebars are fetched. Rebars with equal material code and shape are
 * merged into one row, and each merged rebar collects a comma-separated list of "component(count)"
 * entries. For each row, the list is sorted by GetSourceComponentList, and GetTotalNumFromString
 * sums the counts inside it. That total drives the total length and weight columns. Any exception
 * ends the export with a message box naming the event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using static PCBIM.ExApp.Subscribe;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Wpf;
using PCBIM.Model.DataUpload;
using PCBIM.Helper.Revit;
using altelor.pcbim;

namespace PCBIM.Event.Bom
{
    /// <summary>
    /// Event that writes one summary row per distinct rebar on each floor, listing the components
    /// it comes from.
    /// </summary>
    class RebarTotalSheetEvent : BaseEvent
    {
        public override string EventName
        {
            // Also used as the first line of the error message box.
            get { return "钢筋统计表"; }
        }

        protected override void EventExecute()
        {
            var doc = _baseApp.ActiveUIDocument.Document;

            // This single instance is passed to every SqlHelper query below.
            frmBase fromBase = new frmBase();

            try
            {
                // A missing key or invalid JSON throws here and is reported by the catch at the
                // end.
                string jsonString = GlobalWnd.GetJsonString();
                Dictionary<string, string> notForgeData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                string selType = notForgeData["selType"];
                string savePath = notForgeData["savePath"];
                string proejctName = notForgeData["proejctName"];
                string proejctCode = notForgeData["proejctCode"];
                string buildingNum = notForgeData["buildingNum"];
                string standardFloorsStr = notForgeData["standardFloorsStr"];

                // The floor list is a JSON array encoded inside a string value, so it is parsed a
                // second time.
                List<string> standardFloorsList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(standardFloorsStr);

                if (String.IsNullOrEmpty(savePath))
                {
                    MessageBox.Show("选择路径为空");

                    return;
                }

                // The name has the form "<project>-<building>#-<type>-钢筋统计表.xlsx", placed under
                // savePath.
                string file = Path.Combine(savePath, proejctName + "-" + buildingNum + "#-" + selType + "-钢筋统计表.xlsx");
                FileInfo excelFile = new FileInfo(file);

                // Removing the old file makes the package start empty, so worksheet names added
                // below cannot collide with previous sheets.
                if (excelFile.Exists)
                {
                    File.Delete(file);
                }

                ExcelPackage pck = new ExcelPackage(excelFile);

                String currentTime = System.DateTime.Now.ToString("yyyy/MM/dd");


                double unitValue = 99.0 / standardFloorsList.Count;
                double pbarValue = 0.0;

                foreach (string floorName in standardFloorsList)
                {

                    // The sheet is named after the floor. Text wrapping is turned on for the whole
                    // sheet so long source-component lists in column 8 wrap inside their cell.
                    var worksheet = pck.Workbook.Worksheets.Add(floorName); //楼层名
                    worksheet.Cells.Style.WrapText = true;
                    int index = 1;
                    double width1 = 12.29;
                    double width2 = 15.29;
                    double width3 = 39.29;
                    double unitHeight = 35;
                    worksheet.Column(1).Width = width1;
                    worksheet.Column(2).Width = width1;
                    worksheet.Column(3).Width = width3;
                    worksheet.Column(4).Width = width2;
                    worksheet.Column(5).Width = width1;
                    worksheet.Column(6).Width = width1;
                    worksheet.Column(7).Width = width1;
                    worksheet.Column(8).Width = width1;
                    worksheet.Column(9).Width = width1;

                    // There are three fixed rows: the title merged across all nine columns, the
                    // project/building/date row, and the column headings.
                    worksheet.Cells[index, 1, index, 9].Merge = true;
                    worksheet.Cells[index, 1, index, 9].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                    RvPublic.SetCellContent(worksheet.Cells[index, 1], "钢筋下料统计表", 12, System.Drawing.Color.LightYellow, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 1, 1], "项目名称", 12, System.Drawing.Color.LightYellow, true);
                    worksheet.Cells[index + 1, 2, index + 1, 5].Merge = true;
                    worksheet.Cells[index + 1, 2, index + 1, 5].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                    RvPublic.SetCellContent(worksheet.Cells[index + 1, 2], proejctName, 12, System.Drawing.Color.LightYellow, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 1, 6], "楼栋号", 12, System.Drawing.Color.LightYellow, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 1, 7], buildingNum, 12, System.Drawing.Color.LightYellow, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 1, 8], "日期", 12, System.Drawing.Color.LightYellow, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 1, 9], currentTime, 12, System.Drawing.Color.LightYellow, true);

                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 1], "编号", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 2], "项目名称", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 3], "钢筋图样(mm)", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 4], "下料长度(mm)", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 5], "总根数", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 6], "总长度(mm)", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 7], "总重量(kg)", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 8], "来源构件", 12, System.Drawing.Color.LightBlue, true);
                    RvPublic.SetCellContent(worksheet.Cells[index + 2, 9], "备注", 12, System.Drawing.Color.LightBlue, true);

                    // index becomes 3, the heading row, so data rows start at row 4.
                    index += 2;

                    //用构件类型查出type_code
                    string typeCode = SqlHelper.GetTypeCode(fromBase, selType);
                    List<BomComponent> bomComponentList = SqlHelper.GetBomComponentInfo(fromBase, proejctCode, buildingNum, typeCode, floorName);
                    //component的PN码和component的映射表（多对一）
                    Dictionary<string, List<string>> pnCodeComponentDic = new Dictionary<string, List<string>>();
                    // Components sharing a PN code are grouped, and that PN code's rebar list is
                    // applied to each of them.
                    foreach (BomComponent bomComponent in bomComponentList)
                    {
                        string pnCode = bomComponent.PnCode;
                        string componentCode = bomComponent.ComponentCode;

                        if (!pnCodeComponentDic.ContainsKey(pnCode))
                        {
                            pnCodeComponentDic.Add(pnCode, new List<string> { componentCode });
                        }
                        else
                        {
                            List<string> componentCodeList = pnCodeComponentDic[pnCode];
                            componentCodeList.Add(componentCode);
                            pnCodeComponentDic[pnCode] = componentCodeList;
                        }
                    }

                    //整合相同钢筋的来源构件列表。
                    Dictionary<BomRebar, string> rebarInfoAndComponentInfoDic = new Dictionary<BomRebar, string>(); //钢筋信息->来源构件信息

                    foreach (KeyValuePair<string, List<string>> kv in pnCodeComponentDic)
                    {
                        string pnCode = kv.Key;
                        List<string> componentCodeList = kv.Value;


                        List<BomRebar> bomRebarList = SqlHelper.GetBomRebarInfo(fromBase, pnCode);
                        foreach (BomRebar bomRebar in bomRebarList)
                        {
                            // A match is a rebar with the same MaterialCode and ShapeDiscrible.
                            // Length, grade and diameter are not compared, and the row later shows
                            // the first matching rebar's values.
                            BomRebar containsRebarInfo = ContainsRebarInfo(rebarInfoAndComponentInfoDic, bomRebar);
                            if (containsRebarInfo != null)
                            {
                                //已经包含该配筋信息,则追加来源构件及其中该钢筋的个数
                                foreach (string componentCode in componentCodeList)
                                {
                                    // Each component under this PN code gets its own entry with
                                    // this rebar's count. For example, components A-001 and A-002
                                    // with Num 4 append "A-001(4),A-002(4),".
                                    rebarInfoAndComponentInfoDic[containsRebarInfo] += componentCode + "(" + bomRebar.Num.ToString() + "),";
                                }
                            }
                            else
                            {
                                //没有包含该配筋信息,则新建映射
                                string componentStr = "";
                                foreach (string componentCode in componentCodeList)
                                {
                                    componentStr += componentCode + "(" + bomRebar.Num.ToString() + "),";
                                }
                                // The stored string always ends with a comma, which
                                // GetSourceComponentList and GetTotalNumFromString skip as an
                                // empty entry.
                                rebarInfoAndComponentInfoDic.Add(bomRebar, componentStr);
                            }
                        }
                    }

                    //遍历rebarInfoAndComponentInfoDic
                    int rebarIndex = 0;
                    // Writes one row per merged rebar, numbered from 1 in column 1.
                    foreach (KeyValuePair<BomRebar, string> kv in rebarInfoAndComponentInfoDic)
                    {
                        pbarValue += unitValue;
                        rebarIndex++;
                        BomRebar bomRebar1 = kv.Key;
                        // Entries are sorted by component number before the total is computed from
                        // the same sorted string.
                        string sourceComponentListStr = GetSourceComponentList(kv.Value);

                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 1], rebarIndex.ToString(), 11, System.Drawing.Color.LightBlue, false);
                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 2], bomRebar1.Grade + "C" + bomRebar1.Diameter.ToString(), 11, System.Drawing.Color.LightBlue, false);
                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 3], bomRebar1.ShapeDiscrible, 11, System.Drawing.Color.LightBlue, false);
                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 4], bomRebar1.Length.ToString(), 11, System.Drawing.Color.LightBlue, false);
                        // For example, "A-001(4),A-002(4),B-003(2)" gives 4+4+2 = 10.
                        int totalNum = GetTotalNumFromString(sourceComponentListStr);
                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 5], totalNum.ToString(), 11, System.Drawing.Color.LightBlue, false);
                        // For example, 10 bars at length 1500 give 15000.
                        double totalLength = totalNum * bomRebar1.Length;
                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 6], totalLength.ToString(), 11, System.Drawing.Color.LightBlue, false);
                        // The total length goes through RvTransform.MM2M with 3. It is multiplied
                        // by the diameter-based factor from WpfPublicHelper.GetRebarWeight, and
                        // the result is rounded to two decimals.
                        double totalWeight = Math.Round(WpfPublicHelper.GetRebarWeight(bomRebar1.Diameter) * RvTransform.MM2M(totalLength, 3), 2);
                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 7], totalWeight.ToString(), 11, System.Drawing.Color.LightBlue, false);


                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 8], sourceComponentListStr, 11, System.Drawing.Color.LightBlue, false);

                        RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 9], "", 11, System.Drawing.Color.LightBlue, false);
                    }

                    // Sets a uniform height for the three header rows and every data row on the
                    // sheet.
                    for (int i = 1; i <= index + rebarInfoAndComponentInfoDic.Count; i++)
                    {
                        worksheet.Row(i).Height = unitHeight;
                    }
                }


                //将内容保存到Excel中
                pck.Save();

                // Shown only after Save returns without throwing.
                MessageBox.Show("导出成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(EventName + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// 将构件List里面的String转换为整理后的String
        /// </summary>
        /// <param name="sourceComponentListStr"></param>
        /// <returns></returns>
        private string GetSourceComponentList(string sourceComponentListStr)
        {
            // Splits on commas and drops empty pieces, such as the one after the trailing comma.
            List<string> sourceComponentList = new List<string>();

            string[] tmpList = sourceComponentListStr.Split(',');

            foreach (string tmpData in tmpList)
            {
                if (String.IsNullOrEmpty(tmpData) == false)
                {
                    sourceComponentList.Add(tmpData);
                }
            }

            //排序
            for (int i = 0; i < sourceComponentList.Count - 1; i++)     //外层循环控制排序趟数
            {
                for (int j = 0; j < sourceComponentList.Count - 1 - i; j++)  //内层循环控制每一趟排序多少次
                {
                    string a1 = sourceComponentList[j].Split('(').FirstOrDefault();
                    string a2 = sourceComponentList[j + 1].Split('(').FirstOrDefault();
                    int left = WpfPublicHelper.Stringt2Int(a1.Substring(a1.Length - 3, 3));
                    int right = WpfPublicHelper.Stringt2Int(a2.Substring(a2.Length - 3, 3));
                    if (left > right)
                    {
                        string temp = sourceComponentList[j];
                        sourceComponentList[j] = sourceComponentList[j + 1];
                        sourceComponentList[j + 1] = temp;
                    }

                }
            }

            // The sorted entries are joined by WpfPublicHelper.List2String, and that result is
            // what both the sheet and the total calculation use.
            string listToString = WpfPublicHelper.List2String(sourceComponentList);

            return listToString;
        }

        /// <summary>
        /// 该构件列表已经配有的钢筋数量
        /// </summary>
        /// <param name="sourceComponentList"></param>
        /// <returns></returns>
        private int GetTotalNumFromString(string sourceComponentList)
        {
            // Sums the number between the first "(" and the first ")" of each non-empty
            // comma-separated entry, e.g. "A-001(4),B-002(3)," gives 7. Each entry must contain
            // "(" before ")".
            int totalNum = 0;
            string[] firstResult = sourceComponentList.Split(',');

            foreach (string firstData in firstResult)
            {
                if (String.IsNullOrEmpty(firstData) == false)
                {
                    int index1 = firstData.IndexOf("(");
                    int index2 = firstData.IndexOf(")");
                    string number = firstData.Substring(index1 + 1, index2 - index1 - 1);
                    // Conversion of the text between the parentheses is left to
                    // WpfPublicHelper.Stringt2Int.
                    totalNum += WpfPublicHelper.Stringt2Int(number);
                }
            }
            return totalNum;
        }

        /// <summary>
        /// Linear scan over the keys. It returns the first key whose MaterialCode and
        /// ShapeDiscrible both equal the given rebar's, or null when none match. Lookups depend on
        /// this method rather than on the dictionary's own key comparison. A stored key with a null
        /// MaterialCode or ShapeDiscrible makes Equals throw.
        /// </summary>
        private BomRebar ContainsRebarInfo(Dictionary<BomRebar, string> rebarInfoAndNumDic, BomRebar bomRebar)
        {
            foreach (KeyValuePair<BomRebar, string> kv in rebarInfoAndNumDic)
            {
                BomRebar rebarInfo = kv.Key;            //钢筋信息
                if (rebarInfo.MaterialCode.Equals(bomRebar.MaterialCode) && rebarInfo.ShapeDiscrible.Equals(bomRebar.ShapeDiscrible))
                {
                    return rebarInfo;
                }
            }
            return null;
        }
    }
}
