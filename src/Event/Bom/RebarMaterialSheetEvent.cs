/*
 * Exports a rebar material workbook. The export parameters come from a JSON string supplied by
 * GlobalWnd. A worksheet is added for each listed floor, and the floor's components are grouped by
 * PN code. Each group becomes a block on the sheet: a seven-row header followed by one row per
 * rebar returned for that PN code. Every query shares one frmBase instance. A progress window is
 * advanced once per floor through its dispatcher and is closed on both the success path and the
 * error path. Any exception ends the export with a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.IO;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PCBIM.Model.DataUpload;
using static PCBIM.ExApp.Subscribe;
using System.Windows.Threading;
using PCBIM.Helper.Sql;
using PCBIM.Helper.Revit;
using PCBIM.UI.Public;
using PCBIM.Helper.Wpf;
using altelor.pcbim;

namespace PCBIM.Event.Bom
{
    /// <summary>
    /// Event that writes one block per PN code on each floor sheet, listing the rebars of that PN
    /// code with per-component and total counts.
    /// </summary>
    class RebarMaterialSheetEvent : BaseEvent
    {
        /// <summary>
        /// Also used as the first line of the error message box in EventExecute.
        /// </summary>
        public override string EventName
        {
            get { return "钢筋配料单"; }
        }

        protected override void EventExecute()
        {
            var doc = _baseApp.ActiveUIDocument.Document;

            // This single instance is passed to every SqlHelper query below.
            frmBase fromBase = new frmBase();

            // The window is shown before any work starts, so both the success path and the catch
            // block must close it.
            var selBarWnd = new ProcessBarWnd("", "进度");

            selBarWnd.Show();
            selBarWnd.ProgressBar.Maximum = 100;
	        selBarWnd.ProgressBar.Value = 0;

            //使用委托在不影响UI线程的情况下更新进度条
            var updatePbDelegate = new UpdateProgressBarDelegate(selBarWnd.ProgressBar.SetValue);

            try
            {
                // Every parameter is a string value in one JSON object. A missing key throws
                // KeyNotFoundException, and the catch below reports it.
                string jsonString = GlobalWnd.GetJsonString();
                Dictionary<string, string> notForgeData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                string selType = notForgeData["selType"];
                string savePath = notForgeData["savePath"];
                string proejctName = notForgeData["proejctName"];
                string proejctCode = notForgeData["proejctCode"];
                string buildingNum = notForgeData["buildingNum"];
                string standardFloorsStr = notForgeData["standardFloorsStr"];

                //解析标准层楼层字符串标准层楼层
                List<string> standardFloorsList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(standardFloorsStr);

                // This check runs only after all keys were read, so a malformed payload fails
                // before reaching it.
                if (String.IsNullOrEmpty(savePath))
                {
                    MessageBox.Show("选择路径为空");

                    return;
                }


                // For example, savePath "D:\out", project "P", building "3" and type "T" give
                // "D:\out\P-3#-T-钢筋配料单.xlsx".
                string file = Path.Combine(savePath, proejctName + "-" + buildingNum + "#-" + selType + "-钢筋配料单.xlsx");
                FileInfo excelFile = new FileInfo(file);

                // Deleting the previous export makes ExcelPackage start from an empty workbook, so
                // the sheet names added below cannot clash with old sheets.
                if (excelFile.Exists)
                {
                    File.Delete(file);
                }

                ExcelPackage pck = new ExcelPackage(excelFile);

                // One date stamp is taken per export and repeated in every block header.
                String currentTime = System.DateTime.Now.ToString("yyyy/MM/dd");


                // The floor loop spreads 99 points across the floors, and the final 100 is set
                // after saving. With 4 floors each step is 24.75, giving 24.75, 49.5, 74.25 and
                // 99.
                double unitValue = 99.0 / standardFloorsList.Count;
                double pbarValue = 0.0;

                foreach (string floorName in standardFloorsList)
                {
                    pbarValue += unitValue;
                    // The bar advances before the floor is built, so it shows a floor as done
                    // while that floor is still being written.
                    selBarWnd.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background, RangeBase.ValueProperty, Convert.ToDouble(pbarValue));
                    // The sheet is named after the floor. A floor name that appears twice in the
                    // list makes Add throw, and the catch reports it.
                    var worksheet = pck.Workbook.Worksheets.Add(floorName); //楼层名
                    // Holds the 1-based row where the next PN block begins.
                    int index = 1;
                    double width1 = 12.29;
                    double width2 = 15.29;
                    double width3 = 39.29;
                    double unitHeight = 35;
                    // Column 3 is the widest because it holds the rebar shape description. Column
                    // 4 holds the cut length.
                    worksheet.Column(1).Width = width1;
                    worksheet.Column(2).Width = width1;
                    worksheet.Column(3).Width = width3;
                    worksheet.Column(4).Width = width2;
                    worksheet.Column(5).Width = width1;
                    worksheet.Column(6).Width = width1;
                    worksheet.Column(7).Width = width1;

                    //用构件类型查出type_code
                    string typeCode = SqlHelper.GetTypeCode(fromBase, selType);
                    List<BomComponent> bomComponentList = SqlHelper.GetBomComponentInfo(fromBase, proejctCode, buildingNum, typeCode, floorName);
                    //component的PN码和component的映射表（多对一）
                    Dictionary<string, List<string>> pnCodeComponentDic = new Dictionary<string, List<string>>();
                    // Groups the floor's components by PN code. Components sharing a PN code share
                    // one rebar list and one block.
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

                    foreach (KeyValuePair<string, List<string>> kv in pnCodeComponentDic)
                    {
                        string pnCode = kv.Key;
                        List<string> componentCodeList = kv.Value;

                        // Counts the component entries under this PN code and multiplies each
                        // rebar's per-component count in the total column.
                        int componentNum = componentCodeList.Count;
                        // Each list is created with one entry, so the first element always exists.
                        // The rest are appended with "、", e.g. ["A1","A2","A3"] becomes
                        // "A1、A2、A3".
                        string componentCodeListStr = System.Linq.Enumerable.FirstOrDefault(componentCodeList);
                        for (int i = 1; i < componentCodeList.Count; i++)
                        {
                            componentCodeListStr += "、" + componentCodeList[i];
                        }

                        //钢筋配料表头
                        worksheet.Cells[index, 1, index, 7].Merge = true;
                        worksheet.Cells[index, 1, index, 7].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index, 1], "钢筋配料表", 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 1, 1], "项目编号", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 1, 2, index + 1, 3].Merge = true;
                        worksheet.Cells[index + 1, 2, index + 1, 3].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 1, 2], proejctCode, 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 1, 4], "楼栋号", 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 1, 5], buildingNum, 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 1, 6], "日期", 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 1, 7], currentTime, 12, System.Drawing.Color.LightYellow, true);

                        RvPublic.SetCellContent(worksheet.Cells[index + 2, 1], "项目名称", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 2, 2, index + 2, 3].Merge = true;
                        worksheet.Cells[index + 2, 2, index + 2, 3].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 2, 2], proejctName, 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 2, 4], "楼层", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 2, 5, index + 2, 7].Merge = true;
                        worksheet.Cells[index + 2, 5, index + 2, 7].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 2, 5], floorName, 12, System.Drawing.Color.LightYellow, true);

                        RvPublic.SetCellContent(worksheet.Cells[index + 3, 1], "构件名称", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 3, 2, index + 3, 7].Merge = true;
                        worksheet.Cells[index + 3, 2, index + 3, 7].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 3, 2], componentCodeListStr, 12, System.Drawing.Color.LightYellow, true);

                        RvPublic.SetCellContent(worksheet.Cells[index + 4, 1], "PN码", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 4, 2, index + 4, 5].Merge = true;
                        worksheet.Cells[index + 4, 2, index + 4, 5].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 4, 2], pnCode, 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 4, 6], "构件数量", 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 4, 7], componentNum.ToString(), 12, System.Drawing.Color.LightYellow, true);

                        RvPublic.SetCellContent(worksheet.Cells[index + 5, 1], "构件单量", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 5, 2, index + 5, 3].Merge = true;
                        worksheet.Cells[index + 5, 2, index + 5, 3].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 5, 2], "构件单量", 12, System.Drawing.Color.LightYellow, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 5, 4], "构件总量", 12, System.Drawing.Color.LightYellow, true);
                        worksheet.Cells[index + 5, 5, index + 5, 7].Merge = true;
                        worksheet.Cells[index + 5, 5, index + 5, 7].Style.Border.BorderAround(ExcelBorderStyle.Thin);
                        RvPublic.SetCellContent(worksheet.Cells[index + 5, 5], "构件单量", 12, System.Drawing.Color.LightYellow, true);

                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 1], "筋号", 12, System.Drawing.Color.LightBlue, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 2], "规格", 12, System.Drawing.Color.LightBlue, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 3], "钢筋图样(mm)", 12, System.Drawing.Color.LightBlue, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 4], "下料长度(mm)", 12, System.Drawing.Color.LightBlue, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 5], "根数", 12, System.Drawing.Color.LightBlue, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 6], "总根数", 12, System.Drawing.Color.LightBlue, true);
                        RvPublic.SetCellContent(worksheet.Cells[index + 6, 7], "备注", 12, System.Drawing.Color.LightBlue, true);

                        // After this step, index points at the column-heading row, and rebar rows
                        // go to index+1, index+2 and so on.
                        index += 6;

                        // Also serves as the sequence number written in column 1, restarting at 1
                        // for each PN block.
                        int rebarIndex = 0;
                        List<BomRebar> bomRebarList = SqlHelper.GetBomRebarInfo(fromBase, pnCode);
                        foreach (BomRebar bomRebar in bomRebarList)
                        {
                            pbarValue += unitValue;
                            rebarIndex++;
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 1], rebarIndex.ToString(), 11, System.Drawing.Color.LightBlue, false);
                            // The spec is the grade, a literal "C" and the diameter, concatenated.
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 2], bomRebar.Grade + "C" + bomRebar.Diameter.ToString(), 11, System.Drawing.Color.LightBlue, false);
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 3], bomRebar.ShapeDiscrible, 11, System.Drawing.Color.LightBlue, false);
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 4], bomRebar.Length.ToString(), 11, System.Drawing.Color.LightBlue, false);
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 5], bomRebar.Num.ToString(), 11, System.Drawing.Color.LightBlue, false);
                            // Total count is the per-component count times the number of
                            // components with this PN code, e.g. 4 × 3 = 12.
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 6], (bomRebar.Num * componentNum).ToString(), 11, System.Drawing.Color.LightBlue, false);
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 7], "", 11, System.Drawing.Color.LightBlue, false);
                            RvPublic.SetCellContent(worksheet.Cells[index + rebarIndex, 7], "", 11, System.Drawing.Color.LightBlue, false);
                        }

                        // Each block resets heights from row 1 through its last rebar row, so
                        // earlier rows are set again each time.
                        for (int i = 1; i <= index + rebarIndex; i++)
                        {
                            worksheet.Row(i).Height = unitHeight;
                        }

                        // Example: a block starting at row 1 puts its headings at row 7 (index
                        // becomes 7). Three rebars fill rows 8–10, index becomes 7+3+3 = 13, rows
                        // 11–12 stay empty, and the next block starts at 13.
                        index += rebarIndex + 3;
                    }
                }

                //将内容保存到Excel中
                pck.Save();

                MessageBox.Show("导出成功!");
                // The bar is set to 100 only after the user dismisses the success message, just
                // before the window closes.
                selBarWnd.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background, RangeBase.ValueProperty, Convert.ToDouble(100));
                selBarWnd.Close();
            }
            catch (Exception ex)
            {
                // Closes the progress window first so it does not stay open behind the error
                // message.
                selBarWnd.Close();
                MessageBox.Show(EventName + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// Matches the signature of ProgressBar.SetValue(DependencyProperty, object), so
        /// Dispatcher.Invoke can pass the property and value as arguments.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);
    }
}
