/*
 * Exports development data to Excel workbooks. Each public TO_EXCEL method adds a fixed list of
 * field names to the inherited columns list, then opens the shared summary template through
 * exAgent. It then creates a book and sheet named from the current date and time, writes one table
 * of dsSource into that sheet through FillInData, and saves and closes the agent. The six exports
 * differ only in their columns, sheet title, book name prefix and source table, while columns,
 * exAgent and dsSource are inherited state that every method uses.
 */
using System.Collections.Generic;
using exExcel;
using System;

namespace WPFExcelReport
{
    #region DevelopmentReport
    public class DevelopmentReport : BaseReport
    {
        /// <summary>
        /// Holds the company code, which the dictionary constructor replaces with the trimmed
        /// "Company" entry.
        /// </summary>
        private string strCompany = "ZENVAREL";
        /// <summary>
        /// Holds the template path relative to the report folder; every TO_EXCEL method assigns the
        /// fixed summary template here before opening it, so an "ExcelFile" value given to the
        /// constructor is replaced at export time.
        /// </summary>
        private string strExcelFile = "";

        #region 构造函数
        public DevelopmentReport()
        {
        }

        /// <summary>
        /// Passes the parameters to BaseReport first, then reads two keys; a missing "Company" or
        /// "ExcelFile" key throws KeyNotFoundException, and a null value throws
        /// NullReferenceException at ToString.
        /// </summary>
        public DevelopmentReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            this.strCompany = dicParamater["Company"].ToString().Trim();
            this.strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
        }
        #endregion

        /// <summary>
        /// Adds nine names whose order is the column order handed to FillInData for the yarn
        /// inventory export.
        /// </summary>
        private void Yarn_Inventory_COLUMNS()
        {
            columns.Add("CODE");
            columns.Add("GLLB");
            columns.Add("ART");
            columns.Add("VAR");
            columns.Add("SUPPLIER");
            columns.Add("BATCH");
            columns.Add("SUPPLIERBATCH");
            columns.Add("INCOMEDATE");
            columns.Add("WEI");
        }

        /// <summary>
        /// Keeps a fixed order: the columns are added before FillInData receives them, and the
        /// template is opened through exAgent before the sheet is created, filled, saved and
        /// closed.
        /// </summary>
        public void Yarn_Inventory_TO_EXCEL(string fileType)
        {
            Yarn_Inventory_COLUMNS();
            string strBookName = "";
            string strSheetName = "";
            string strTitle = "Technical_Yarn_Stock";
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            // With the path set above, this resolves to
            // C:\intex.w\Report\ZENVAREL\ZENVARELSummaryReport.xls.
            string template = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(template);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            // Joins year, month and day with no zero padding, so month 3 and day 5 put "35" after
            // the year digits, while month 11 and day 5 put "115".
            string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            strBookName = "Development\\纱线库存表" + dateName + ".xls";
            // Strips colons from the short time, so a culture that shows 14:07 gives the sheet
            // name "1407".
            strSheetName = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strBookName, strTitle, strSheetName, "", "");
            // Writes the YARN_INVENTORY table of dsSource using the nine columns built above.
            FillInData(columns, dsSource.Tables["YARN_INVENTORY"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }

        /// <summary>
        /// Adds the customer name, article, colour and quantity fields, in that order, for the
        /// customer ranking export.
        /// </summary>
        private void SalesOrder_Customer_COLUMNS()
        {
            columns.Add("KDKUNDNA");
            columns.Add("VKPART");
            columns.Add("VKPFARBE");
            columns.Add("QUANTITY");
        }

        /// <summary>
        /// Follows the same steps as Yarn_Inventory_TO_EXCEL, with the customer ranking book
        /// prefix, its own title and the VKPOS table.
        /// </summary>
        public void SalesOrder_Customer_TO_EXCEL(string fileType)
        {
            SalesOrder_Customer_COLUMNS();
            string strBookName = "";
            string strSheetName = "";
            string strTitle = "Technical_Sales_Summary";
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            string template = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(template);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            strBookName = "Development\\客户订单排名" + dateName + ".xls";
            strSheetName = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strBookName, strTitle, strSheetName, "", "");
            // The VKPOS table is written using the four columns added by
            // SalesOrder_Customer_COLUMNS.
            FillInData(columns, dsSource.Tables["VKPOS"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }

        /// <summary>
        /// Adds two fields, article and quantity, for the article ranking export.
        /// </summary>
        private void SalesOrder_Article_COLUMNS()
        {
            columns.Add("VKPART");
            columns.Add("QUANTITY");
        }

        /// <summary>
        /// Follows the same template, naming and save steps as the other exports, but reads the
        /// SalesOrder table.
        /// </summary>
        public void SalesOrder_Article_TO_EXCEL(string fileType)
        {
            SalesOrder_Article_COLUMNS();
            string strBookName = "";
            string strSheetName = "";
            string strTitle = "Technical_Sales_Artical";
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            string template = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(template);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            strBookName = "Development\\品种订单排名" + dateName + ".xls";
            strSheetName = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strBookName, strTitle, strSheetName, "", "");
            FillInData(columns, dsSource.Tables["SalesOrder"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }

        /// <summary>
        /// Adds nine fields for the sizing export, listed in the order FillInData writes them.
        /// </summary>
        private void Sizing_Technology_COLUMNS()
        {
            columns.Add("BBKART");
            columns.Add("BBKVAR");
            columns.Add("BBKFARBE");
            columns.Add("LSLIEFNR");
            columns.Add("FACTORY");
            columns.Add("LOT");
            columns.Add("COMPOSITION");
            columns.Add("BSFDZ");
            columns.Add("SUPPLIER");
        }

        /// <summary>
        /// Follows the shared export steps with the sizing book prefix and the SIZING_TECHNOLOGY
        /// table.
        /// </summary>
        public void Sizing_Technology_TO_EXCEL(string fileType)
        {
            Sizing_Technology_COLUMNS();
            string strBookName = "";
            string strSheetName = "";
            string strTitle = "Technical_Sizing";
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            string template = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(template);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            strBookName = "Development\\浆纱工艺表" + dateName + ".xls";
            strSheetName = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strBookName, strTitle, strSheetName, "", "");
            FillInData(columns, dsSource.Tables["SIZING_TECHNOLOGY"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }

        /// <summary>
        /// Adds twelve fields for the yarn production detail export, starting with the three ABPAUF
        /// fields and ending with the date fields.
        /// </summary>
        private void Yarn_Dyeing_COLUMNS()
        {
            columns.Add("ABPAUFKRS");
            columns.Add("ABPAUFLFD");
            columns.Add("ABPAUFPOS");
            columns.Add("ABPART");
            columns.Add("ABPVAR");
            columns.Add("FACTORY");
            columns.Add("COLOR");
            columns.Add("ABPFARBE");
            columns.Add("QUANTITY");
            columns.Add("ABPSTARTDAT");
            columns.Add("ABPENDDAT");
            columns.Add("ACTENDDATE");
        }

        /// <summary>
        /// Follows the shared export steps with the yarn production book prefix and fills from the
        /// ABPOS table.
        /// </summary>
        public void Yarn_Dyeing_TO_EXCEL(string fileType)
        {
            Yarn_Dyeing_COLUMNS();
            string strBookName = "";
            string strSheetName = "";
            string strTitle = "Technical_Yarn";
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            string template = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(template);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            strBookName = "Development\\纱线生产明细表" + dateName + ".xls";
            strSheetName = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strBookName, strTitle, strSheetName, "", "");
            FillInData(columns, dsSource.Tables["ABPOS"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }

        /// <summary>
        /// Adds fourteen fields for the finishing order export, from the three ABPAUF fields
        /// through RECEIVEDATE.
        /// </summary>
        private void Finishing_Order_COLUMNS()
        {
            columns.Add("ABPAUFKRS");
            columns.Add("ABPAUFLFD");
            columns.Add("ABPAUFPOS");
            columns.Add("ABPART");
            columns.Add("ABPVAR");
            columns.Add("ABPFARBE");
            columns.Add("ABPBESCHICH");
            columns.Add("QUANTITY");
            columns.Add("COMPOSITION");
            columns.Add("FACTORY");
            columns.Add("ABPSTARTDAT");
            columns.Add("ISSUEDATE");
            columns.Add("ABPENDDAT");
            columns.Add("RECEIVEDATE");
        }

        /// <summary>
        /// Follows the shared export steps with the finishing order book prefix and the
        /// FINISHING_ORDER table.
        /// </summary>
        public void Finishing_Order_TO_EXCEL(string fileType)
        {
            Finishing_Order_COLUMNS();
            string strBookName = "";
            string strSheetName = "";
            string strTitle = "Technical_Finishing";
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            string template = @"C:\intex.w\Report\" + strExcelFile;
            exAgent.Open(template);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;
            string dateName = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            strBookName = "Development\\后整理订单工艺表" + dateName + ".xls";
            strSheetName = DateTime.Now.ToShortTimeString().Replace(":", "");
            exAgent.CreateNewSheet(strBookName, strTitle, strSheetName, "", "");
            // Writes the FINISHING_ORDER rows with the fourteen columns added above, before the
            // agent saves and closes the book.
            FillInData(columns, dsSource.Tables["FINISHING_ORDER"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            }
        }

    }
    #endregion
}
