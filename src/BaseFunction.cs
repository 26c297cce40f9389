using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using exExcel;

namespace WPFExcelReport
{
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet dsResult;
        public ExcelAgent exAgent;

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            this.exAgent = new ExcelAgent();
        }

        /// <summary>
        /// Sends the command's text and its parameters through the report service and returns the rows.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            string[] names = new string[orlCommand.Parameters.Count];
            object[] values = new object[orlCommand.Parameters.Count];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = orlCommand.Parameters[i].ParameterName;
                values[i] = orlCommand.Parameters[i].Value;
            }
            return proxy.GetData(orlCommand.CommandText, names, values);
        }

        /// <summary>
        /// Copies the table into dsTarget; where dsTarget has a table of that name, its rows are added to it.
        /// </summary>
        public DataSet ImportDataTable(DataSet dsTarget, DataTable dtSource)
        {
            if (dsTarget.Tables.Contains(dtSource.TableName))
            {
                DataTable dtTarget = dsTarget.Tables[dtSource.TableName];
                foreach (DataRow dw in dtSource.Rows)
                {
                    dtTarget.ImportRow(dw);
                }
            }
            else
            {
                dsTarget.Tables.Add(dtSource.Copy());
            }
            return dsTarget;
        }
    }
}
