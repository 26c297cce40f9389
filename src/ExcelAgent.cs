using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace exExcel
{
    /// <summary>
    /// Writes a report into an .xls workbook: each report sheet starts as a copy of a sheet of the template.
    /// </summary>
    public class ExcelAgent
    {
        public string Company = "";
        public string strExcelFile = "";

        private string strTemplate;
        private HSSFWorkbook wbTemplate;
        private HSSFWorkbook wbBook;
        private string strBookFile;
        private ISheet sheet;

        public void Open(string template)
        {
            this.strTemplate = template;
            using (FileStream fs = new FileStream(template, FileMode.Open, FileAccess.Read))
            {
                this.wbTemplate = new HSSFWorkbook(fs);
            }
        }

        /// <summary>
        /// Opens the workbook book in the report folder (the template's folder less strExcelFile), or starts
        /// one, and copies the template's sheet title into it as sheetName, the sheet written to from then on.
        /// </summary>
        public void CreateNewSheet(string book, string title, string sheetName, string strA, string strB)
        {
            string folder = strTemplate.Substring(0, strTemplate.Length - strExcelFile.Length);
            this.strBookFile = folder + Company + book;
            // File.Exists misses a Windows path under Mono's MONO_IOMAP; the full path is mapped.
            if (File.Exists(Path.GetFullPath(strBookFile)))
            {
                using (FileStream fs = new FileStream(strBookFile, FileMode.Open, FileAccess.Read))
                {
                    this.wbBook = new HSSFWorkbook(fs);
                }
            }
            else
            {
                this.wbBook = new HSSFWorkbook();
            }
            wbTemplate.GetSheet(title).CopyTo(wbBook, sheetName, true, true);
            this.sheet = wbBook.GetSheet(sheetName);
        }

        /// <summary>
        /// Writes value into the cell at row, col, counted from 1; a number is written as a number.
        /// </summary>
        public void SetCellValue(int row, int col, object value)
        {
            IRow xRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            ICell cell = xRow.GetCell(col - 1) ?? xRow.CreateCell(col - 1);
            if (value is int || value is long || value is short || value is byte || value is decimal
                || value is double || value is float)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }

        public void Save(string strFile)
        {
            new FileInfo(strBookFile).Directory.Create();
            using (FileStream fs = new FileStream(strBookFile, FileMode.Create, FileAccess.Write))
            {
                wbBook.Write(fs);
            }
        }

        public void Close()
        {
            this.wbBook = null;
            this.wbTemplate = null;
            this.sheet = null;
        }
    }
}
