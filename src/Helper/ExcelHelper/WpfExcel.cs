/*
 * Wraps an EPPlus ExcelPackage to load one worksheet of an existing workbook and record the bounds
 * of its used range. The constructor only stores the path and mode. ReadExcel opens the file,
 * selects the sheet and fills the min/max row and column properties from the sheet's Dimension. If
 * the file is missing or the sheet is empty, a message box appears and the bounds keep their
 * previous values (0 on a fresh object). Dispose releases the package only if one was opened.
 */
using OfficeOpenXml;
using System.IO;
using System.Windows;

namespace PCBIM.Helper.ExcelHelper
{
    public class WpfExcel
    {
        private string _path;

        private ExcelOpenMode _openMode;

        public FileInfo fileInfo;

        private ExcelPackage package;

        public ExcelWorksheet ExcelSheet { get; set; }

        public int MaxRowNum { get; set; }

        public int MinColumnNum { get; set; }

        public int MaxColumnNum { get; set; }

        public int MinRowNum { get; set; }

        /// <summary>
        /// 创建WPF操作Excel对象
        /// </summary>
        /// <param name="path">文件打开或创建所在路径</param>
        /// <param name="openMode">模式 打开或创建</param>
        public WpfExcel(string path, ExcelOpenMode openMode)
        {
            _path = path;
            _openMode = openMode;
        }

        public enum ExcelOpenMode
        {
            OPEN,
            CREATE,
        }

        /// <summary>
        /// 读取Excel文件到内存中
        /// </summary>
        public void ReadExcel(int sheetIndex)
        {
            fileInfo = new FileInfo(_path);
            if (!fileInfo.Exists)
            {
                // In this case package stays null, so a later Dispose does nothing.
                MessageBox.Show("Excel文档不存在");
            }
            else
            {
                package = new ExcelPackage(fileInfo);
                // Sheet indexes count from 0, as the callers pass them.
                package.Compatibility.IsWorksheets1Based = false;
                ExcelSheet = package.Workbook.Worksheets[sheetIndex];
                if (ExcelSheet.Dimension == null)
                {
                    MessageBox.Show("工作簿为空");
                }
                else
                {
                    // Dimension is the used range and is 1-based; for data in B2:D10, columns run
                    // from 2 to 4 and rows from 2 to 10.
                    MaxColumnNum = ExcelSheet.Dimension.End.Column;
                    MinColumnNum = ExcelSheet.Dimension.Start.Column;
                    MaxRowNum = ExcelSheet.Dimension.End.Row;
                    MinRowNum = ExcelSheet.Dimension.Start.Row;
                }


            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            package?.Dispose();
        }
    }
}
