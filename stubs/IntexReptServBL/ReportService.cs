// Replacement for the report service, which is a server outside this project: it hosts the
// IIntexReptServBL contract and runs each command on a SQLite file instead of the company database.
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;
using WPFExcelReport;

namespace IntexReptServBL
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ReportService : IIntexReptServBL
    {
        private readonly string connectionString;

        /// <summary>
        /// A new database file gets the tables of schema.sql, which lies beside this program.
        /// </summary>
        public ReportService(string databaseFile)
        {
            bool isNew = !File.Exists(databaseFile);
            this.connectionString = "Data Source=" + databaseFile;
            if (isNew)
            {
                string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql");
                using (SqliteConnection conn = new SqliteConnection(connectionString))
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    conn.Open();
                    cmd.CommandText = File.ReadAllText(schema);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public DataSet GetData(string commandText, string[] parameterNames, object[] parameterValues)
        {
            DataSet ds = new DataSet();
            using (SqliteConnection conn = new SqliteConnection(connectionString))
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                // Oracle writes a bind variable as :NAME and also as : NAME; SQLite takes :NAME.
                cmd.CommandText = Regex.Replace(commandText, @":\s+(?=\w)", ":");
                for (int i = 0; i < parameterNames.Length; i++)
                {
                    cmd.Parameters.AddWithValue(":" + parameterNames[i], parameterValues[i]);
                }
                new SqliteDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }

        public static void Main()
        {
            string address = ConfigurationManager.AppSettings["address"];
            ServiceHost host = new ServiceHost(new ReportService(ConfigurationManager.AppSettings["database"]));
            host.AddServiceEndpoint(typeof(IIntexReptServBL), new BasicHttpBinding(), address);
            host.Open();
            Console.WriteLine("Report service replacement at " + address + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
