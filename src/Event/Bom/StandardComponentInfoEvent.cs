/*
 * Exports a standard component statistics workbook for composite floor slabs. EventExecute reads
 * its options as a JSON string from the shared GlobalWnd and lists the distinct slab type names in
 * the document. For each type it weighs every slab of each standard layer by how many database
 * rows SqlHelper returns for that layer. Slabs are grouped by outline size, and an outline counted
 * more than 50 times counts as standard. SetSheetHead lays out the title and header rows, each
 * type gets one row, and a total row and a merged rate cell close the sheet. Any exception ends in
 * a message box.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PCBIM.Event.SettingEvent;
using PCBIM.Helper.Public;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Model.JsonData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using altelor.pcbim;
namespace PCBIM.Event.Bom
{
    class StandardComponentInfoEvent : BaseEvent
    {
        public override string EventName
        {
            get
            {
                return "标准构件统计表";
            }
        }

        protected override void EventExecute()
        {

            Document doc = _baseApp.ActiveUIDocument.Document;
            frmBase baseFrom = new frmBase();
            try
            {
                string strObj = ExApp.Subscribe.GlobalWnd.GetJsonString();
                // A missing key among the five read below throws KeyNotFoundException, which the
                // catch at the end reports; the key spellings must match what the window writes.
                Dictionary<string, string> objData = JsonConvert.DeserializeObject<Dictionary<string, string>>(strObj);
                string selType = objData["selType"];
                string savePath = objData["savePath"];
                string projectName = objData["proejctName"];
                string projectCode = objData["proejctCode"];
                string buildingNum = objData["buildingNum"];

                if (string.IsNullOrEmpty(savePath))
                {
                    MessageBox.Show("选择路径为空");
                    return;
                }

                // The file name is projectName-buildingNum#--标准构件统计表.xlsx. An existing file is
                // deleted so the package starts with an empty workbook, and deleting a file held
                // open elsewhere throws into the catch.
                string strExcelFile = Path.Combine(savePath, projectName + "-" + buildingNum + "#--标准构件统计表.xlsx");
                FileInfo exFileExist = new FileInfo(strExcelFile);
                if (exFileExist.Exists)
                {
                    File.Delete(strExcelFile);
                }

                ExcelPackage exPackage = new ExcelPackage(exFileExist);

                //设置sheet名称
                var sheet = exPackage.Workbook.Worksheets.Add("标准构件统计表");
                sheet.Cells.Style.WrapText = true;
                int rowIndex = SetSheetHead(sheet);
                // Type names are kept in first-seen order, which fixes the order of the type rows.
                List<Element> floorSlabs = RvPublic.GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB);
                List<string> typeNames = new List<string>();
                foreach (Element e in floorSlabs)
                {
                    FloorSlabInfoData fSInfo = RvPublic.GetFloorSlabInfoData(e);
                    string typeName = fSInfo.FloorSlabType.Name;
                    if (!typeNames.Contains(typeName))
                    {
                        typeNames.Add(typeName);
                    }
                }

                // SetSheetHead returned 2, so the merged project cells start on row 3 and span
                // typeNames.Count + 1, one per type row plus the total row. rowIndex is then
                // stepped back so the loop's pre-increment writes the first type on row 3.
                rowIndex++;
                RvPublic.MergeAndSetCellContent(rowIndex, 1, typeNames.Count + 1, 1, sheet, projectCode, 11, Color.LightBlue);
                RvPublic.MergeAndSetCellContent(rowIndex, 2, typeNames.Count + 1, 1, sheet, projectName, 11, Color.LightBlue);
                RvPublic.MergeAndSetCellContent(rowIndex, 3, typeNames.Count + 1, 1, sheet, "", 11, Color.LightBlue);
                RvPublic.MergeAndSetCellContent(rowIndex, 4, typeNames.Count + 1, 1, sheet, "", 11, Color.LightBlue);

                rowIndex--;
                int totalSum = 0;
                int standardTotalSum = 0;
                foreach (string typeName in typeNames)
                {
                    rowIndex++;
                    //dic保存的构件数为单层中的构件数之和
                    Dictionary<string, int> outlineNumDic = new Dictionary<string, int>();
                    Dictionary<string, int> layerCountDic = new Dictionary<string, int>();
                    // Each returned row names a standard layer id; counting rows per id gives the
                    // multiplier applied to every slab on that layer.
                    List<Dictionary<string, string>> floorRows = SqlHelper.StandardFloorSearch(baseFrom, projectCode, buildingNum, typeName);
                    foreach (Dictionary<string, string> floorRow in floorRows)
                    {
                        string layerId = floorRow["standardlayerid"];
                        if (!layerCountDic.ContainsKey(layerId))
                        {
                            layerCountDic.Add(layerId, 1);
                        }
                        else
                        {
                            layerCountDic[layerId]++;
                        }
                    }

                    foreach (var layer in layerCountDic)
                    {
                        List<Element> layerSlabs = RvPublic.GetElementsFromDoc(doc, FamilySymbolName.FLOORSLAB, layer.Key);
                        foreach (Element e in layerSlabs)
                        {
                            FloorSlabInfoData fSInfo = RvPublic.GetFloorSlabInfoData(e);
                            if (!fSInfo.FloorSlabType.Name.Equals(typeName))
                            {
                                continue;
                            }
                            OutlineData outline = fSInfo.Outline;
                            // Both orientations are built so that 3000x1200x60 and 1200x3000x60
                            // share one entry; a square outline gives equal keys.
                            string key1 = outline.Length.ToString() + "x" + outline.Width.ToString() + "x" + outline.PrefabricateThickness.ToString();
                            string key2 = outline.Width.ToString() + "x" + outline.Length.ToString() + "x" + outline.PrefabricateThickness.ToString();
                            // A slab adds its layer's row count, not 1. Example: a layer found in
                            // 3 rows that holds one 3000x1200x60 slab and one 1200x3000x60 slab
                            // adds 6 to key 3000x1200x60.
                            if (!ContainsOutline(outlineNumDic, key1, key2))
                            {
                                outlineNumDic.Add(key1, layer.Value);
                            }
                            else
                            {
                                // Only one orientation of each pair is ever stored, so this picks
                                // the one that is present.
                                string existKey = outlineNumDic.ContainsKey(key1) ? key1 : key2;
                                outlineNumDic[existKey] += layer.Value;
                            }
                        }
                    }

                    int sum = 0;
                    int standardSum = 0;
                    int standardKind = 0;
                    int nonStandardKind = 0;
                    // Counts are summed only when selType is 轮廓; any other value leaves all four
                    // numbers at 0.
                    if (selType.Equals("轮廓"))
                    {
                        //数量重复的求和
                        foreach (var dic in outlineNumDic)
                        {
                            sum += dic.Value;
                            // The threshold is strict, so an outline counted exactly 50 times is
                            // non-standard. Example: counts 60, 30 and 51 give sum 141,
                            // standardSum 111, two standard kinds, one non-standard kind and
                            // 78.72%.
                            if (dic.Value > 50)
                            {
                                standardSum += dic.Value;
                                standardKind++;
                            }
                        }
                        nonStandardKind = outlineNumDic.Count - standardKind;
                    }
                    totalSum += sum;
                    standardTotalSum += standardSum;
                    // When sum is 0 the double division gives NaN instead of throwing, and that
                    // NaN is what the cell shows.
                    string proportion = Math.Round(((double)standardSum * 100 / sum), 2).ToString() + "%";

                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 5], typeName, 11, Color.LightBlue);
                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 6], "", 11, Color.LightBlue);
                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 7], sum.ToString(), 11, Color.LightBlue);
                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 8], standardSum.ToString(), 11, Color.LightBlue);
                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 9], proportion, 11, Color.LightBlue);
                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 10], standardKind.ToString(), 11, Color.LightBlue);
                    RvPublic.SetCellContent(sheet.Cells[rowIndex, 11], nonStandardKind.ToString(), 11, Color.LightBlue);
                }

                // The total row sits directly below the last type row and reuses the same columns,
                // leaving the kind columns blank.
                rowIndex++;
                string totalProportion = Math.Round(((double)standardTotalSum * 100 / totalSum), 2).ToString() + "%";
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 5], "合计", 11, Color.LightBlue);
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 6], "", 11, Color.LightBlue);
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 7], totalSum.ToString(), 11, Color.LightBlue);
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 8], standardTotalSum.ToString(), 11, Color.LightBlue);
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 9], totalProportion, 11, Color.LightBlue);
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 10], "", 11, Color.LightBlue);
                RvPublic.SetCellContent(sheet.Cells[rowIndex, 11], "", 11, Color.LightBlue);


                // Stepping back by the type count returns to the first type row, so the rate cell
                // in column 12 spans the type rows and the total row like the project cells. With
                // no types, the total lands on row 3 and its proportion is NaN.
                rowIndex -= typeNames.Count;
                //设置标准构件率
                RvPublic.MergeAndSetCellContent(rowIndex, 12, typeNames.Count + 1, 1, sheet, totalProportion, 11, Color.LightBlue);
                // Save writes to the FileInfo given to the package constructor.
                exPackage.Save();
                MessageBox.Show("导出成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.EventName + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// True when either orientation key is present, which lets the caller treat rotated
        /// outlines as one.
        /// </summary>
        private bool ContainsOutline(Dictionary<string, int> outlineNumDic, string key1 , string key2)
        {
            if (outlineNumDic.ContainsKey(key1) || outlineNumDic.ContainsKey(key2))
            {
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Sets widths for the twelve columns (15 or 18), merges row 1 across them for the title,
        /// writes the twelve headers on row 2 and returns 2, the last row it used.
        /// </summary>
        private int SetSheetHead(ExcelWorksheet sheet)
        {

            int rowIndex = 1;
            double col1 = 15;
            double col2 = 18;


            sheet.Column(1).Width = col1;
            sheet.Column(2).Width = col2;
            sheet.Column(3).Width = col1;
            sheet.Column(4).Width = col1;
            sheet.Column(5).Width = col2;
            sheet.Column(6).Width = col1;
            sheet.Column(7).Width = col2;
            sheet.Column(8).Width = col1;
            sheet.Column(9).Width = col2;
            sheet.Column(10).Width = col2;
            sheet.Column(11).Width = col2;
            sheet.Column(12).Width = col1;

            sheet.Cells[rowIndex, 1, rowIndex, 12].Merge = true;
            sheet.Cells[rowIndex, 1, rowIndex, 12].Style.Border.BorderAround(ExcelBorderStyle.Thin);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 1], "标准构件统计表", 12, Color.LightYellow, true);


            rowIndex++;
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 1], "项目编号", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 2], "项目名称(子项)", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 3], "项目负责人", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 4], "面积(㎡)", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 5], "预制构件类型", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 6], "专业负责人", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 7], "总预制构件数", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 8], "标准构件数", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 9], "标准构件占比", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 10], "标准构件种类", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 11], "非标准构件种类", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 12], "标准构件率", 12, Color.LightYellow, true);
            return rowIndex;
        }
    }
}
