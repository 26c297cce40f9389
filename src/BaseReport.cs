using System;
using System.Collections.Generic;
using System.Data;
using exExcel;

namespace WPFExcelReport
{
    public class BaseReport
    {
        public List<string> columns = new List<string>();
        public DataSet dsSource;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// Row i of dtSource, column j of columns goes to cell (startRow + i, startCol + j); an empty value leaves its cell empty.
        /// </summary>
        public void FillInData(List<string> columns, DataTable dtSource, int startRow, int startCol)
        {
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                for (int j = 0; j < columns.Count; j++)
                {
                    object value = dtSource.Rows[i][columns[j]];
                    if (value == DBNull.Value || value.ToString() == "")
                    {
                        continue;
                    }
                    exAgent.SetCellValue(startRow + i, startCol + j, value);
                }
            }
        }
    }
}
