/*
 * Tests the Excel exports of DevelopmentReport against the template workbook on disk. Each export
 * is expected to copy a template sheet into a dated book in the report folder and write the
 * table's rows below the copied header. The theory builds a table whose columns are the header
 * cells of the template sheet, so it follows the template. The fact checks that an existing book
 * gains a sheet, that decimals stay numeric and that DBNull values leave cells empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using WPFExcelReport;
using Xunit;

public class ExportTests
{
    private const string Template = @"C:\intex.w\Report\ZENVAREL\ZENVARELSummaryReport.xls";

    private static HSSFWorkbook Read(string file)
    {
        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
        {
            return new HSSFWorkbook(fs);
        }
    }

    private static string Book(string name)
    {
        // The date parts are joined without zero padding, so month 3 and day 7 add 37 after the
        // year. The export is expected to build the same name.
        string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
        string book = @"C:\intex.w\Report\Development\" + name + dateName + ".xls";
        // A book left from an earlier run would otherwise gain another sheet. File.Delete does
        // nothing when the file is missing.
        File.Delete(Path.GetFullPath(book));
        return book;
    }

    // As the click handlers join them: the agent of a DevelopmentData made from the shell's dictionary.
    private static DevelopmentReport Report(DataTable table)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["Company"] = "ZENVAREL";
        dic["ExcelFile"] = @"ZENVAREL\ZENVARELSummaryReport.xls";
        DevelopmentReport rptx = new DevelopmentReport(dic);
        // FillInData writes through exAgent, which would be null otherwise. Here it comes from a
        // DevelopmentData built from the same dictionary.
        rptx.exAgent = new DevelopmentData(dic).exAgent;
        rptx.dsSource = new DataSet();
        rptx.dsSource.Tables.Add(table);
        return rptx;
    }

    [Theory]
    [InlineData("Yarn_Inventory_TO_EXCEL", "YARN_INVENTORY", "纱线库存表", "Technical_Yarn_Stock")]
    [InlineData("SalesOrder_Customer_TO_EXCEL", "VKPOS", "客户订单排名", "Technical_Sales_Summary")]
    [InlineData("SalesOrder_Article_TO_EXCEL", "SalesOrder", "品种订单排名", "Technical_Sales_Artical")]
    [InlineData("Yarn_Dyeing_TO_EXCEL", "ABPOS", "纱线生产明细表", "Technical_Yarn")]
    [InlineData("Finishing_Order_TO_EXCEL", "FINISHING_ORDER", "后整理订单工艺表", "Technical_Finishing")]
    [InlineData("Sizing_Technology_TO_EXCEL", "SIZING_TECHNOLOGY", "浆纱工艺表", "Technical_Sizing")]
    public void Export_WritesRowsUnderTemplateHeader(string export, string tableName, string bookName, string title)
    {
        string book = Book(bookName);
        // The template sheet's first row supplies the column names, one per header cell.
        IRow header = Read(Template).GetSheet(title).GetRow(0);
        DataTable table = new DataTable(tableName);
        foreach (ICell cell in header)
        {
            table.Columns.Add(cell.StringCellValue);
        }
        for (int i = 0; i < 2; i++)
        {
            DataRow dw = table.NewRow();
            foreach (DataColumn dc in table.Columns)
            {
                // Each value is its column name, a dash and its row index, so a value written to
                // the wrong row or column fails the comparison.
                dw[dc] = dc.ColumnName + "-" + i;
            }
            table.Rows.Add(dw);
        }

        DevelopmentReport rptx = Report(table);
        // The export is found by name and given the single argument EXCEL.
        typeof(DevelopmentReport).GetMethod(export).Invoke(rptx, new object[] { "EXCEL" });

        HSSFWorkbook wb = Read(book);
        // The new book holds only the copied sheet. Its header stays in row 0, and the two data
        // rows follow in NPOI rows 1 and 2, which are rows 2 and 3 in SetCellValue's one-based
        // count.
        Assert.Equal(1, wb.NumberOfSheets);
        ISheet sheet = wb.GetSheetAt(0);
        for (int j = 0; j < table.Columns.Count; j++)
        {
            Assert.Equal(table.Columns[j].ColumnName, sheet.GetRow(0).GetCell(j).StringCellValue);
            Assert.Equal(table.Columns[j].ColumnName + "-0", sheet.GetRow(1).GetCell(j).StringCellValue);
            Assert.Equal(table.Columns[j].ColumnName + "-1", sheet.GetRow(2).GetCell(j).StringCellValue);
        }
    }

    [Fact]
    public void Rules_SecondExportAddsSheet_NumbersStayNumbers_DBNullLeavesCellEmpty()
    {
        string book = Book("品种订单排名");
        // The book already exists with one sheet, so CreateNewSheet opens it and adds the copied
        // sheet after it.
        HSSFWorkbook earlier = new HSSFWorkbook();
        earlier.CreateSheet("0800");
        new FileInfo(book).Directory.Create();
        using (FileStream fs = new FileStream(book, FileMode.Create, FileAccess.Write))
        {
            earlier.Write(fs);
        }
        DataTable table = new DataTable("SalesOrder");
        table.Columns.Add("VKPART");
        // A decimal value goes through the numeric branch of SetCellValue and is stored as a
        // double.
        table.Columns.Add("QUANTITY", typeof(decimal));
        table.Rows.Add("A1", 12000.5m);
        table.Rows.Add("A2", DBNull.Value);

        Report(table).SalesOrder_Article_TO_EXCEL("EXCEL");

        HSSFWorkbook wb = Read(book);
        Assert.Equal(2, wb.NumberOfSheets);
        Assert.Equal("0800", wb.GetSheetName(0));
        ISheet sheet = wb.GetSheetAt(1);
        Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(1).CellType);
        Assert.Equal(12000.5, sheet.GetRow(1).GetCell(1).NumericCellValue);
        // FillInData skips DBNull, so the cell is never created and GetCell returns null.
        Assert.Null(sheet.GetRow(2).GetCell(1));
    }
}
