/*
 * Extends BaseFunction with a lookup that fills an order line's actual end date from GABEW
 * bookings. GetGABEW queries the earliest booking date with GABBS '13' for the row's three order
 * keys, writes it into the row, and imports the result into the caller's DataSet as table GABEW.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.OleDb;
using System.Windows.Media.Animation;
using System.Windows.Resources;

using System.Data.OracleClient;

using ReflectionStudio.Core;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    public class DevelopmentData : BaseFunction
    {
        public DevelopmentData()
	    {
	    }

        public DevelopmentData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }
        /// <summary>
        /// //////////////////////////ABPOS->GABEW/////////////////
        /// </summary>
        /// <param name="dsTarget"></param>
        /// <param name="dwABPOS"></param>
        /// <returns></returns>
        public DataSet GetGABEW(DataSet dsTarget, DataRow dwABPOS)
        {
            string strTableName = "GABEW";
            try
            {
                // A new command per call starts with an empty parameter collection; reusing one
                // command would add the three parameters again for every row.
                this.orlReadCommand = this.OracleDB.CreateCommand();
                // MIN without GROUP BY yields one row, which holds NULL when no booking matches.
                this.orlReadCommand.CommandText = " SELECT MIN(GABBUCHDAT) AS ACTENDDATE FROM GABEW WHERE GABBS = '13' " +
                                                  " AND GABAUFKRS =:GABAUFKRS " +
                                                  " AND GABAUFLFD =:GABAUFLFD " +
                                                  " AND GABAUFPOS = : GABAUFPOS ";

                // Keys are read with ToString, so a DBNull key is sent as an empty string.
                this.orlReadCommand.Parameters.Add("GABAUFKRS", OracleType.NVarChar).Value = dwABPOS["ABPAUFKRS"].ToString();
                this.orlReadCommand.Parameters.Add("GABAUFLFD", OracleType.NVarChar).Value = dwABPOS["ABPAUFLFD"].ToString();
                this.orlReadCommand.Parameters.Add("GABAUFPOS", OracleType.NVarChar).Value = dwABPOS["ABPAUFPOS"].ToString();

                this.dsResult = Connect2Proxy(this.orlReadCommand);

                if (this.dsResult.Tables.Count > 0)
                {
                    this.dsResult.Tables[0].TableName = strTableName;
                    this.dsResult.AcceptChanges();
                }

                // With the single aggregate row this assigns once, overwriting any earlier
                // ACTENDDATE, even with a null value.
                foreach (DataRow dw in this.dsResult.Tables[strTableName].Rows)
                {
                    dwABPOS["ACTENDDATE"] = dw["ACTENDDATE"];
                }
              
                foreach (DataTable dt in this.dsResult.Tables)
                {
                    // Rows from the previous call are cleared before the new result is imported.
                    if (dsTarget.Tables.Contains(strTableName))
                    {
                        dsTarget.Tables[strTableName].Clear();
                    }
                    dsTarget = this.ImportDataTable(dsTarget, dt);
                }

                // In the Yarn_Dyeing loop the ABPOS row belongs to dsTarget, so this also commits
                // the ACTENDDATE just written.
                dsTarget.AcceptChanges();
              
            }
            catch (Exception exc)
            {
                // Errors are only logged and dsTarget is still returned, so one failed lookup does
                // not stop the caller's loop over order lines.
                Tracer.Error(exc.StackTrace, exc);
            }

            return dsTarget;
        }



    }
}
