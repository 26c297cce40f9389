/*
 * Starts the report the way the shell does. It fills a parameter dictionary with an Oracle
 * connection from the application configuration, an empty parameter DataSet, a report-service
 * client, the company and the template path. It then passes the dictionary to the document's SetUp
 * and shows the document in a WPF window.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
using System.Windows;
using WPFExcelReport;

namespace Example
{
    /// <summary>
    /// Does the shell's part: builds the parameters, creates the document, calls SetUp and shows it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs a single-threaded apartment thread, and creating the Window fails without one.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["OracleDB"] = new OracleConnection(ConfigurationManager.ConnectionStrings["OracleDB"].ConnectionString);
            dic["dsParamaters"] = new DataSet();
            dic["proxy"] = new IntexReptServBLClient();
            dic["Company"] = "ZENVAREL";
            dic["ExcelFile"] = @"ZENVAREL\ZENVARELSummaryReport.xls";

            Development document = new Development();
            document.SetUp(dic);
            new Application().Run(new Window { Title = document.Name, Content = document });
        }
    }
}
