/*
 * Builds an Excel BOM workbook from export settings that arrive as JSON from the global window.
 * The fields are filled from that JSON in EventExecute before any sheet is written, and
 * ExportBomSheet reads them, so that order must hold. The workbook gets one worksheet per standard
 * floor, plus one per reuse entry whose source is that floor. Each sheet gets a two-row header
 * from SetSheetHead, then one block per component queried through SqlHelper, with its fittings and
 * rebars. A progress window is advanced through its dispatcher after each sheet, and the package
 * is saved once at the end.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using PCBIM.Helper.Revit;
using PCBIM.Helper.Sql;
using PCBIM.Model.DataUpload;
using PCBIM.UI.Public;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using altelor.pcbim;
using static altelor.pcbim.frmBase;
using static System.Convert;
using static PCBIM.ExApp.Subscribe;
using Color = System.Drawing.Color;

namespace PCBIM.Event.Bom
{
    internal class BomSheetEvent : BaseEvent
    {
        /// <summary>
        /// Type selection from the JSON; ExportBomSheet turns it into a type code for the component
        /// query, and it also forms part of the output file name.
        /// </summary>
        private string _selType;


        /// <summary>
        /// Project code used only as a filter in the component query.
        /// </summary>
        private string _proejctCode;


        /// <summary>
        /// Project name used only to build the output file name.
        /// </summary>
        private string _proejctName;


        /// <summary>
        /// Building number used both in the file name and as a filter in the component query.
        /// </summary>
        private string _buildingNum;

        /// <summary>
        /// Also prefixes the text of any error message shown by EventExecute.
        /// </summary>
        public override string EventName => "Bom清单";

        /// <summary>
        /// Matches the signature of DependencyObject.SetValue, so the progress bar's SetValue can
        /// be passed to Dispatcher.Invoke.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, Object value);

        protected override void EventExecute()
        {
            Document doc = this._baseApp.ActiveUIDocument.Document;
            // One instance is shared by every SqlHelper call made during this export.
            frmBase frmBase = new altelor.pcbim.frmBase();
            try
            {
                string strValue = GlobalWnd.GetJsonString();
                // The dictionary indexer throws KeyNotFoundException for any missing key; the
                // catch below shows it as a message box.
                Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(strValue);
                this._selType = dictionary["selType"];
                string path = dictionary["savePath"];
                this._proejctName = dictionary["proejctName"];
                this._proejctCode = dictionary["proejctCode"];
                this._buildingNum = dictionary["buildingNum"];
                string standardFloorsStr = dictionary["standardFloorsStr"];
                // The floor lists are JSON strings nested inside the outer JSON, so each needs a
                // second deserialization.
                List<string> standardFloors = JsonConvert.DeserializeObject<List<string>>(standardFloorsStr);
                string reuseFloorsStr = dictionary["reuseFloorsStr"];
                List<string> reuseFloors = JsonConvert.DeserializeObject<List<string>>(reuseFloorsStr);
                // This check runs only after every key has been read, so a missing key is reported
                // before an empty path.
                if (string.IsNullOrEmpty(path))
                {
                    MessageBox.Show("选择路径为空");
                    return;
                }
                // With project name P, building 3 and selection T, the file is named
                // "P-3#-T-Bom清单.xlsx" inside the chosen folder.
                string filePath = Path.Combine(path, this._proejctName + "-" + this._buildingNum + "#-" + this._selType + "-Bom清单" + ".xlsx");
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    // Deleting first makes the package start from an empty workbook instead of
                    // loading the old file's sheets.
                    File.Delete(filePath);
                }
                ExcelPackage package = new ExcelPackage(fileInfo);
                ProcessBarWnd processBarWnd = new ProcessBarWnd("", "进度");
                processBarWnd.Show();
                processBarWnd.ProgressBar.Maximum = 100.0;
                processBarWnd.ProgressBar.Value = 0.0;
                // Counts the sheets to be written so progress can be split evenly. For example, 2
                // standard floors with 3 matching reuse entries give 5 sheets, so each sheet adds
                // 20 to the bar.
                int sheetCount = 0;
                foreach (string standardFloor in standardFloors)
                {
                    sheetCount++;
                    foreach (string reuseFloor in reuseFloors)
                    {
                        // A reuse entry reads as source, dash, target; for "3F-5F" the source is
                        // "3F" and the target "5F". The source is matched against the standard
                        // floor.
                        string reuseSource = reuseFloor.Split(new char[] { '-' }).First().Trim();
                        if (reuseSource.Equals(standardFloor))
                        {
                            sheetCount++;
                        }
                    }
                }
                UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(processBarWnd.ProgressBar.SetValue);
                // If standardFloors is empty, sheetCount stays 0 and this becomes positive
                // infinity, but the bar is never advanced in that case.
                double progressStep = 100.0 / sheetCount;
                double progress = 0.0;
                foreach (string standardFloor in standardFloors)
                {
                    this.ExportBomSheet(frmBase, package, standardFloor, standardFloor);
                    progress += progressStep;
                    // Background priority queues the update below rendering work on the window's
                    // dispatcher, while the export itself runs synchronously.
                    processBarWnd.Dispatcher.Invoke(updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, new object[]
                    {
               RangeBase.ValueProperty,
               ToDouble(progress)
                    });
                    foreach (string reuseFloor in reuseFloors)
                    {
                        string reuseSource = reuseFloor.Split(new char[] { '-' }).First().Trim();
                        // The sheet is named after the reusing floor, but its data is queried with
                        // the standard floor. Reused floors therefore repeat the standard floor's
                        // components under their own name.
                        string floor = reuseFloor.Split(new char[] { '-' }).Last().Trim();
                        if (reuseSource.Equals(standardFloor))
                        {
                            // The new sheet takes the target floor as its name. EPPlus rejects a
                            // duplicate sheet name, so a repeated target throws and lands in the
                            // catch.
                            this.ExportBomSheet(frmBase, package, floor, standardFloor);
                            progress += progressStep;
                            processBarWnd.Dispatcher.Invoke(updatePbDelegate, System.Windows.Threading.DispatcherPriority.Background, new object[]
                            {
                 RangeBase.ValueProperty,
                 ToDouble(progress)
                            });
                        }
                    }
                }
                package.Save();
                processBarWnd.Close();
                MessageBox.Show("导出成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.EventName + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// Writes one worksheet. floor supplies the sheet name and the column 2 value, and
        /// dataFloor is the floor used in the database query.
        /// </summary>
        private void ExportBomSheet(frmBase frmBase, ExcelPackage package, string floor, string dataFloor)
        {
            ExcelWorksheet excelWorksheet = package.Workbook.Worksheets.Add(floor);
            excelWorksheet.Cells.Style.WrapText = true;
            int row = 1;
            // SetSheetHead returns 2, the column-title row; row is incremented before each
            // component, so the first component lands on row 3.
            row = this.SetSheetHead(excelWorksheet, row);
            // The type code is looked up once per sheet and reused for the component query.
            string typeCode = SqlHelper.GetTypeCode(frmBase, this._selType);
            List<BomComponent> components = SqlHelper.GetBomComponentInfo(frmBase, this._proejctCode, this._buildingNum, typeCode, dataFloor);
            // Sorting happens in place before numbering, so serial numbers follow the sorted
            // order.
            RvPublic.SortBomComponentInfo(components);
            int serialNum = 0;
            foreach (BomComponent bomComponent in components)
            {
                serialNum++;
                row++;
                // Openings accumulate as "(size)xcount," entries with a trailing comma. Two
                // openings, 100*200 once and 50*50 twice, give "(100*200)x1,(50*50)x2,".
                string openings = "";
                List<BomBuiltInFitting> fittings = new List<BomBuiltInFitting>();
                string pnCode = bomComponent.PnCode;
                List<BomBuiltInFitting> bomBuiltInFittingInfo = SqlHelper.GetBomBuiltInFittingInfo(frmBase, pnCode);
                foreach (BomBuiltInFitting bomBuiltInFitting in bomBuiltInFittingInfo)
                {
                    // Fittings with this name go only into the openings text in column 11; all
                    // other fittings become their own detail rows.
                    if (bomBuiltInFitting.Name.Equals("洞缺槽"))
                    {
                        openings = string.Concat(new string[]
                        {
                  openings,
                  "(",
                  bomBuiltInFitting.Size,
                  ")x",
                  bomBuiltInFitting.Num.ToString(),
                  ","
                        });
                    }
                    else
                    {
                        fittings.Add(bomBuiltInFitting);
                    }
                }
                List<BomRebar> bomRebarInfo = SqlHelper.GetBomRebarInfo(frmBase, pnCode);
                // The component's block holds one detail row per remaining fitting and one per
                // rebar. This count is passed to MergeAndSetCellContent for each of columns 1 to
                // 11.
                int blockRows = bomRebarInfo.Count + fittings.Count;
                RvPublic.MergeAndSetCellContent(row, 1, blockRows, 1, excelWorksheet, serialNum.ToString(), 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 2, blockRows, 1, excelWorksheet, floor.ToString(), 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 3, blockRows, 1, excelWorksheet, bomComponent.ComponentCode, 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 4, blockRows, 1, excelWorksheet, bomComponent.PnCode, 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 5, blockRows, 1, excelWorksheet, bomComponent.SnCode, 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 6, blockRows, 1, excelWorksheet, bomComponent.Name, 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 7, blockRows, 1, excelWorksheet, bomComponent.Length.ToString(), 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 8, blockRows, 1, excelWorksheet, bomComponent.Width.ToString(), 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 9, blockRows, 1, excelWorksheet, bomComponent.Thickness.ToString(), 11, Color.LightBlue, false);
                RvPublic.MergeAndSetCellContent(row, 10, blockRows, 1, excelWorksheet, "楼板", 11, Color.LightBlue, false);
                // Columns 1 to 11 describe the component itself; columns 12 to 19 hold one fitting
                // or rebar per row.
                RvPublic.MergeAndSetCellContent(row, 11, blockRows, 1, excelWorksheet, openings, 11, Color.LightBlue, false);
                // Steps back one row so the first fitting or rebar increment lands on the
                // component's own row, not the row below it. After the loops, row ends on the
                // block's last row.
                if (blockRows > 0)
                {
                    // With blockRows 0 nothing is undone, so the component still occupies its own
                    // single row. Example: component on row 3 with 2 fittings and 3 rebars; row
                    // drops to 2, fittings take rows 3 and 4, rebars take 5 to 7, and the next
                    // component starts on 8.
                    row--;
                }
                foreach (BomBuiltInFitting bomBuiltInFitting2 in fittings)
                {
                    row++;
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 12], bomBuiltInFitting2.Name, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 13], bomBuiltInFitting2.MaterialCode, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 14], bomBuiltInFitting2.Specification, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 15], bomBuiltInFitting2.Size, 11, Color.LightBlue, false);
                    // Fittings have no rebar description, so column 16 is written empty but still
                    // styled.
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 16], "", 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 17], bomBuiltInFitting2.Num.ToString(), 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 18], bomBuiltInFitting2.Quantity.ToString(), 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 19], bomBuiltInFitting2.Unit, 11, Color.LightBlue, false);
                }
                // Rebar rows always follow the fitting rows within the same component block.
                foreach (BomRebar bomRebar in bomRebarInfo)
                {
                    row++;
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 12], bomRebar.Name, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 13], bomRebar.MaterialCode, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 14], bomRebar.Specification, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 15], bomRebar.Length.ToString(), 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 16], bomRebar.ShapeDiscrible, 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 17], bomRebar.Num.ToString(), 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 18], bomRebar.Quantity.ToString(), 11, Color.LightBlue, false);
                    RvPublic.SetCellContent(excelWorksheet.Cells[row, 19], bomRebar.Unit, 11, Color.LightBlue, false);
                }
            }
            // Sets every row up to the last one written to 35 points, which covers the header
            // rows and every detail row.
            double rowHeight = 35.0;
            for (int i = 1; i <= row; i++)
            {
                excelWorksheet.Row(i).Height = rowHeight;
            }
        }

        /// <summary>
        /// Sets widths for all 19 columns, writes a merged title on rowIndex and the column titles
        /// on the next row, then returns that second row index. The caller treats the returned
        /// value as the last row used.
        /// </summary>
        private int SetSheetHead(ExcelWorksheet sheet, int rowIndex)
        {
            // Three widths are reused across the columns: narrow for serial, floor, dimensions and
            // the last three columns, wide for the PN, SN and model columns, and medium for the
            // rest.
            double narrowWidth = 8.0;
            double wideWidth = 24.0;
            double mediumWidth = 16.0;
            sheet.Column(1).Width = narrowWidth;
            sheet.Column(2).Width = narrowWidth;
            sheet.Column(3).Width = mediumWidth;
            sheet.Column(4).Width = wideWidth;
            sheet.Column(5).Width = wideWidth;
            sheet.Column(6).Width = mediumWidth;
            sheet.Column(7).Width = narrowWidth;
            sheet.Column(8).Width = narrowWidth;
            sheet.Column(9).Width = narrowWidth;
            sheet.Column(10).Width = mediumWidth;
            sheet.Column(11).Width = mediumWidth;
            sheet.Column(12).Width = mediumWidth;
            sheet.Column(13).Width = mediumWidth;
            sheet.Column(14).Width = wideWidth;
            sheet.Column(15).Width = mediumWidth;
            sheet.Column(16).Width = mediumWidth;
            sheet.Column(17).Width = narrowWidth;
            sheet.Column(18).Width = narrowWidth;
            sheet.Column(19).Width = narrowWidth;
            // The title is merged across all 19 columns and outlined with a thin border.
            sheet.Cells[rowIndex, 1, rowIndex, 19].Merge = true;
            sheet.Cells[rowIndex, 1, rowIndex, 19].Style.Border.BorderAround(ExcelBorderStyle.Thin);
            // Header cells use size 12, light yellow and true, where detail cells use size 11,
            // light blue and false.
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 1], "构件设计BOM明细数据", 12, Color.LightYellow, true);
            rowIndex++;
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 1], "序号", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 2], "楼层", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 3], "构件名称", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 4], "PN码", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 5], "SN码", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 6], "构件类型", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 7], "长度", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 8], "宽度", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 9], "厚度", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 10], "构造信息", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 11], "洞口信息", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 12], "物料类型", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 13], "物料编码", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 14], "型号", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 15], "规格", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 16], "钢筋描述", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 17], "数量", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 18], "计量", 12, Color.LightYellow, true);
            RvPublic.SetCellContent(sheet.Cells[rowIndex, 19], "单位", 12, Color.LightYellow, true);
            return rowIndex;
        }
    }
}
