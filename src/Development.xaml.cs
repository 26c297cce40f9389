/*
 * Runs a set of fixed Oracle report queries, one per button, each through the shared
 * DevelopmentData helper, repairs GB2312 text that arrives as Latin-1 characters, and hands the
 * resulting DataSet to DevelopmentReport for export to Excel. SetUp must run before any button is
 * clicked: it takes the Oracle connection, the proxy client and the parameter dictionary from the
 * host and gives the connection and proxy to m_Data, which every handler uses for its query. Each
 * handler hides its own button while it works and renames the first result table to the name its
 * conversion loop looks up. It then builds a fresh DevelopmentData from the dictionary only to
 * pass that helper's exAgent to the report. Yarn_Dyeing alone goes further: it imports rows into
 * setUI and fills each order line's actual end date with a GABEW query per row before export.
 */
using System;
using System.Collections.Generic; 
using System.Text;
using System.Windows;
using System.Windows.Controls;

using System.Data;
using System.Data.OleDb;

using System.Data.OracleClient;


using ReflectionStudio.Core;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Components.UserControls;

namespace WPFExcelReport
{
    /// <summary>
    /// Development.xaml 的交互逻辑
    /// </summary>

    public partial class Development : DocumentBase 
    {
        /// <summary>
        /// Connection taken from the host dictionary in SetUp; every handler and m_Data create
        /// commands from it, so it is null until SetUp has run.
        /// </summary>
        public OracleConnection OracleDB;
        /// <summary>
        /// Service client from the host, handed on to m_Data and to each per-click m_DataX.
        /// </summary>
        public IntexReptServBLClient proxy;

        /// <summary>
        /// Kept so each handler can construct DevelopmentData and DevelopmentReport with the same
        /// global parameters the host passed to SetUp.
        /// </summary>
        private Dictionary<String, object> dicParamater;

        public DataSet dsResult;
        /// <summary>
        /// SetUp gives this command an "OrdNum" parameter, but every handler replaces it with a
        /// fresh command from OracleDB, so that parameter is sent with none of the report queries
        /// here.
        /// </summary>
        public OracleCommand orlReadCommand = new OracleCommand(); 

        /// <summary>
        /// Query helper shared by all handlers for the main query and, in Yarn_Dyeing, for the
        /// table import and the GABEW lookups.
        /// </summary>
        private DevelopmentData m_Data;
        /// <summary>
        /// Rebuilt on every click from the dictionary; only its exAgent is read, and it is handed
        /// to the report.
        /// </summary>
        private DevelopmentData m_DataX;
        
        public DataSet dsParamaters;

        public Development()
        {
            InitializeComponent();
           
            this.Name = "开发报表";
        }
 
        /// <summary>
        /// The "OracleDB", "dsParamaters" and "proxy" entries are read by cast; a missing key
        /// throws KeyNotFoundException and a wrong type throws InvalidCastException, and neither is
        /// caught here.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            base.SetUp(dicParamater);
            InitializeComponent(); 

            this.dicParamater = dicParamater;

            this.OracleDB = (OracleConnection)dicParamater["OracleDB"];
            this.dsParamaters = (DataSet)dicParamater["dsParamaters"];
            this.proxy = (IntexReptServBLClient)dicParamater["proxy"];

            this.orlReadCommand = OracleDB.CreateCommand();
            this.orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

            // m_Data is built with the parameterless constructor and then receives the connection
            // and proxy by assignment, unlike m_DataX, which is given the whole dictionary.
            this.m_Data = new DevelopmentData();
            this.m_Data.OracleDB = this.OracleDB;
            this.m_Data.proxy = this.proxy;
        }

        /// <summary>
        /// Working DataSet for Yarn_Dyeing: emptied by InitDataBinding at the start of each click,
        /// filled with the imported ABPOS and GABEW tables, then passed to the report.
        /// </summary>
        public DataSet setUI = new DataSet();

        /// <summary>
        /// ///////////////////////////// 初始界面设置 /////////////////////
        /// </summary>
        private void InitDataBinding()
        {
            // Removes every table from setUI so a Yarn_Dyeing run starts empty instead of
            // importing into the previous run's tables; a failure here is only logged.
            try
            {
                this.setUI.Tables.Clear();
                this.setUI.AcceptChanges();                
               
                }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);
            }
        }

        private void Yarn_Inventory_Click(object sender, RoutedEventArgs e)
        {
            // The button is hidden while the report runs so it can't be clicked twice. It is shown
            // again at the end of the try block, or in the catch after an exception.
            this.Yarn_Inventory.Visibility = Visibility.Hidden;
            // Called by every handler, though only Yarn_Dyeing reads setUI afterwards.
            InitDataBinding();

            DataSet dsX = new DataSet();    
            dsX.Clear();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // WEI is summed per combination of the eight grouped columns, so for example the
                // same batch received on two INCOMEDATE values gives two separate lines.
                orlReadCommand.CommandText = " SELECT CODE,GLLB,ART,VAR,SUPPLIER,BATCH,SUPPLIERBATCH,INCOMEDATE,SUM(WEI) AS WEI  " +
                                              " FROM INVENTORY_YARN_REPORT_LB GROUP BY CODE,GLLB,ART,VAR,SUPPLIER,BATCH,SUPPLIERBATCH,INCOMEDATE ";
                
                dsX = m_Data.Connect2Proxy(orlReadCommand);
                // If the proxy returns no table, nothing is renamed, dsX.Tables["YARN_INVENTORY"]
                // is null, the foreach throws, and the catch logs the error and shows the button
                // again.
                if ( dsX.Tables.Count > 0 )
                {
                    dsX.Tables[0].TableName = "YARN_INVENTORY";                  
                }

                // 中文字转换
                foreach (DataRow dwx in dsX.Tables["YARN_INVENTORY"].Rows)
                {
                    foreach (DataColumn dcx in dsX.Tables["YARN_INVENTORY"].Columns)
                    {
                        // Only SUPPLIER is re-decoded. ISO-8859-1 maps each character U+0000 to
                        // U+00FF to one byte of the same value, so GB2312 bytes that came back as
                        // Latin-1 characters are recovered: the pair U+00D6 U+00D0 becomes bytes
                        // D6 D0, which GB2312 reads as 中. Trim runs first, and a DBNull value
                        // becomes an empty string.
                        if (dcx.ColumnName == "SUPPLIER") 
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }                                               
                    }
                }

                // EXCEL
                m_DataX = new DevelopmentData(dicParamater);
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                DevelopmentReport rptx = new DevelopmentReport(dicParamater);
                rptx.exAgent = m_DataX.exAgent;

                rptx.dsSource = dsX;
                rptx.Yarn_Inventory_TO_EXCEL("EXCEL");

                // Shown again only after the export call returns; if anything above throws, the
                // catch below does the same.
                this.Yarn_Inventory.Visibility = Visibility.Visible;   
            }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);               
                this.Yarn_Inventory.Visibility = Visibility.Visible;
            }
        }

        private void SalesOrder_Customer_Click(object sender, RoutedEventArgs e)
        {
            this.SalesOrder_Customer.Visibility = Visibility.Hidden;
            InitDataBinding();

            DataSet dsX = new DataSet();
            dsX.Clear();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Quantity per customer name, article and color. VKPOFFEN is divided by 0.9144
                // when the trimmed unit VKPMEEH is 'M', and by 100 in every case: 1,097,280 with
                // unit 'M' gives 1,097,280 / 0.9144 / 100 = 12,000. The inner join to KDSTAMM
                // drops order lines with no matching customer, and VKPSA <> 'AJ' also drops lines
                // whose VKPSA is NULL.
                orlReadCommand.CommandText = " SELECT KDKUNDNA,VKPART,VKPFARBE, " +
                                             " TRUNC(SUM(DECODE(TRIM(VKPMEEH),'M',VKPOFFEN/0.9144,VKPOFFEN)/100)) AS QUANTITY " +
                                             " FROM VKPOS,KDSTAMM WHERE VKPMANDANT = KDMANDANT AND VKPKUNDNR = KDKUNDNR AND VKPSA <> 'AJ' " +
                                             " GROUP BY KDKUNDNA,VKPART,VKPFARBE HAVING SUM(DECODE(TRIM(VKPMEEH),'M',VKPOFFEN/0.9144,VKPOFFEN)/100) >10000 ";

                dsX = m_Data.Connect2Proxy(orlReadCommand);
                if (dsX.Tables.Count > 0)
                {
                    dsX.Tables[0].TableName = "VKPOS";                                        
                }

                // 中文字转换
                foreach (DataRow dwx in dsX.Tables["VKPOS"].Rows)
                {
                    foreach (DataColumn dcx in dsX.Tables["VKPOS"].Columns)
                    {
                        // Customer name and color are the only columns converted here; the article
                        // and the numeric quantity are left as returned.
                        if (dcx.ColumnName == "KDKUNDNA")
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }

                        if (dcx.ColumnName == "VKPFARBE")
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }

                    }
                }

                // EXCEL
                m_DataX = new DevelopmentData(dicParamater);
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                DevelopmentReport rptx = new DevelopmentReport(dicParamater);
                rptx.exAgent = m_DataX.exAgent;

                rptx.dsSource = dsX;
                rptx.SalesOrder_Customer_TO_EXCEL("EXCEL");

                this.SalesOrder_Customer.Visibility = Visibility.Visible;  
            }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);
                this.SalesOrder_Customer.Visibility = Visibility.Visible;
            }
        }

        private void SalesOrder_Article_Click(object sender, RoutedEventArgs e)
        {
            this.SalesOrder_Article.Visibility = Visibility.Hidden;
            InitDataBinding();

            DataSet dsX = new DataSet();
            dsX.Clear();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Same quantity formula, grouped by article only. HAVING tests the untruncated
                // sum, so a group totalling 10,000.4 is dropped, while one totalling 10,000.6 is
                // kept and shown as 10,000 after TRUNC.
                orlReadCommand.CommandText = " SELECT VKPART, " +
                                             " TRUNC(SUM(DECODE(TRIM(VKPMEEH),'M',VKPOFFEN/0.9144,VKPOFFEN)/100)) AS QUANTITY " +
                                             " FROM VKPOS WHERE VKPSA <> 'AJ' " +
                                             " GROUP BY VKPART HAVING SUM(DECODE(TRIM(VKPMEEH),'M',VKPOFFEN/0.9144,VKPOFFEN)/100) >10000 ";

                dsX = m_Data.Connect2Proxy(orlReadCommand);
                // This report has no text conversion step; VKPART and QUANTITY go to the report as
                // returned.
                if (dsX.Tables.Count > 0)
                {
                    dsX.Tables[0].TableName = "SalesOrder";                   
                }

                // EXCEL
                m_DataX = new DevelopmentData(dicParamater);
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                DevelopmentReport rptx = new DevelopmentReport(dicParamater);
                rptx.exAgent = m_DataX.exAgent;

                rptx.dsSource = dsX;
                rptx.SalesOrder_Article_TO_EXCEL("EXCEL");

                this.SalesOrder_Article.Visibility = Visibility.Visible;   
            }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);
                this.SalesOrder_Article.Visibility = Visibility.Visible;
            }
        }

        private void Sizing_Technology_Click(object sender, RoutedEventArgs e)
        {
            this.Sizing_Technology.Visibility = Visibility.Hidden;
            InitDataBinding();

            DataSet dsX = new DataSet();
            dsX.Clear();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Every column is selected, so the columns the report receives follow whatever
                // SIZING_TECHNOLOGY holds.
                orlReadCommand.CommandText = " SELECT * FROM SIZING_TECHNOLOGY ";
                                             
                dsX = m_Data.Connect2Proxy(orlReadCommand);
                if (dsX.Tables.Count > 0)
                {
                    dsX.Tables[0].TableName = "SIZING_TECHNOLOGY";
                }

                // 中文字转换
                foreach (DataRow dwx in dsX.Tables["SIZING_TECHNOLOGY"].Rows)
                {
                    // Every text column is passed through the GB2312 fix, and DBNull in it becomes
                    // an empty string. Numeric and date columns are left as returned: an empty
                    // string cannot be stored in them.
                    foreach (DataColumn dcx in dsX.Tables["SIZING_TECHNOLOGY"].Columns)
                    {                     
                        if (dcx.DataType == typeof(string))
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }
                     }
                }

                // EXCEL
                m_DataX = new DevelopmentData(dicParamater);
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                DevelopmentReport rptx = new DevelopmentReport(dicParamater);
                rptx.exAgent = m_DataX.exAgent;

                rptx.dsSource = dsX;
                rptx.Sizing_Technology_TO_EXCEL("EXCEL");

                this.Sizing_Technology.Visibility = Visibility.Visible;    
            }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);
                this.Sizing_Technology.Visibility = Visibility.Visible;
            }
        }

        private void Yarn_Dyeing_Click(object sender, RoutedEventArgs e)
        {
            this.Yarn_Dyeing.Visibility = Visibility.Hidden; 

            DataSet dsX = new DataSet();
            dsX.Clear();

            InitDataBinding();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // Order lines of type 'GP'. The (+) outer joins keep lines with no matching
                // supplier in LIEFDAT or color in GSCOLOR and leave FACTORY or COLOR null for
                // them. '' AS ACTENDDATE adds an empty column for GetGABEW to fill per row; Oracle
                // treats '' as NULL.
                orlReadCommand.CommandText = " SELECT A.ABPAUFKRS,A.ABPAUFLFD,A.ABPAUFPOS,A.ABPART,A.ABPVAR, " +
                                             " TRIM(B.LSNAME1) AS FACTORY,TRIM(C.GSCBEZ) AS COLOR, " +
                                             " A.ABPFARBE,A.ABPSOLLMENGE5/100 AS QUANTITY,A.ABPSTARTDAT,A.ABPENDDAT,'' AS ACTENDDATE " +
                                             " FROM ABPOS A,LIEFDAT B,GSCOLOR C WHERE A.ABPMANDANT = B.LSMANDANT(+) AND A.ABPLIEFNR = B.LSLIEFNR(+) " +
                                             " AND A.ABPMANDANT = C.GSCMANDANT(+) AND A.ABPART = C.GSCART(+) AND A.ABPVAR = C.GSCVAR(+) " +
                                             " AND A.ABPFARBE = C.GSCFARBE(+) AND A.ABPAUFART = 'GP' ";

                dsX = m_Data.Connect2Proxy(orlReadCommand);
                if (dsX.Tables.Count > 0)
                {
                    dsX.Tables[0].TableName = "ABPOS";
                }

                // 中文字转换
                foreach (DataRow dwx in dsX.Tables["ABPOS"].Rows)
                {
                    foreach (DataColumn dcx in dsX.Tables["ABPOS"].Columns)
                    {
                        // All ABPOS text columns are re-decoded, which also trims the order keys
                        // before they are used as GABEW parameters. Numeric and date columns are
                        // left as returned: an empty string cannot be stored in them.
                        if (dcx.DataType == typeof(string))
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }
                    }
                }

                // Each returned table is imported into setUI, and then every ABPOS row in setUI
                // gets its ACTENDDATE from one GABEW query, so n order lines cost n more round
                // trips. If dsX held several tables, the ABPOS rows would be looked up again after
                // each import.
                foreach (DataTable dt in dsX.Tables)
                {
                    this.setUI = m_Data.ImportDataTable(this.setUI, dt);

                    // Relies on the import leaving a table named ABPOS in setUI; if it is absent,
                    // dtABPOS is null and the loop throws into the catch.
                    DataTable dtABPOS = this.setUI.Tables["ABPOS"];
                    foreach (DataRow dw in dtABPOS.Rows)
                    {
                        // GetGABEW writes into dw and returns the DataSet it was given, so setUI
                        // is reassigned from its result.
                        this.setUI = m_Data.GetGABEW(this.setUI, dw);
                    }
                }

                m_DataX = new DevelopmentData(dicParamater);
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                DevelopmentReport rptx = new DevelopmentReport(dicParamater);
                rptx.exAgent = m_DataX.exAgent;       

                // The report receives setUI rather than dsX, because only the setUI rows carry the
                // filled ACTENDDATE values.
                rptx.dsSource = setUI;
                rptx.Yarn_Dyeing_TO_EXCEL("EXCEL");
               
                this.Yarn_Dyeing.Visibility = Visibility.Visible;   
            }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);              
                this.Yarn_Dyeing.Visibility = Visibility.Visible;
            }            
        }

        private void Finishing_Order_Click(object sender, RoutedEventArgs e)
        {
            this.Finishing_Order.Visibility = Visibility.Hidden;
            InitDataBinding();

            DataSet dsX = new DataSet();
            dsX.Clear();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();
                // All columns of FINISHING_ORDER are passed on; the loop below converts only three
                // of them by name.
                orlReadCommand.CommandText = " SELECT * FROM FINISHING_ORDER ";

                dsX = m_Data.Connect2Proxy(orlReadCommand);
                if (dsX.Tables.Count > 0)
                {
                    dsX.Tables[0].TableName = "FINISHING_ORDER";                   
                }

                // 中文字转换
                foreach (DataRow dwx in dsX.Tables["FINISHING_ORDER"].Rows)
                {
                    foreach (DataColumn dcx in dsX.Tables["FINISHING_ORDER"].Columns)
                    {
                        // A listed column that is absent from the result is simply never matched,
                        // so it causes no error.
                        if (dcx.ColumnName == "ABPBESCHICH")
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }

                        if (dcx.ColumnName == "COMPOSITION")
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }

                        if (dcx.ColumnName == "FACTORY")
                        {
                            byte[] btValue = Encoding.GetEncoding("ISO-8859-1").GetBytes(dwx[dcx.ColumnName].ToString().Trim());
                            dwx[dcx.ColumnName] = Encoding.GetEncoding("gb2312").GetString(btValue);
                        }



                    }
                }

                // EXCEL
                m_DataX = new DevelopmentData(dicParamater);
                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                DevelopmentReport rptx = new DevelopmentReport(dicParamater);
                rptx.exAgent = m_DataX.exAgent;

                rptx.dsSource = dsX;
                rptx.Finishing_Order_TO_EXCEL("EXCEL");

                this.Finishing_Order.Visibility = Visibility.Visible;   
            }
            catch (Exception exc)
            {
                Tracer.Error(exc.StackTrace, exc);
                this.Finishing_Order.Visibility = Visibility.Visible;
            }
        }
    }
}
