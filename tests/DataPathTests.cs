/*
 * Tests the data path from DevelopmentData through the report-service client to a ReportService
 * hosted in-process over HTTP on a SQLite file. Each test gets a new database file and a free
 * loopback port. One test checks that GetGABEW copies the earliest kind-13 booking into
 * ACTENDDATE. The other checks that ImportDataTable merges tables of the same name and that a
 * failed service call is traced.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using IntexReptServBL;
using Mono.Data.Sqlite;
using WPFExcelReport;
using Xunit;

public class DataPathTests : IDisposable
{
    private readonly string dbFile = Path.GetTempFileName();
    private readonly string address;
    private readonly ServiceHost host;

    public DataPathTests()
    {
        // GetTempFileName creates an empty file, and deleting it makes ReportService treat the
        // database as new and build its tables from schema.sql.
        File.Delete(dbFile);
        // Port 0 lets the system pick a free port, and the listener is stopped so the host can
        // bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/IntexReptServBL";
        free.Stop();
        host = new ServiceHost(new ReportService(dbFile));
        host.AddServiceEndpoint(typeof(IIntexReptServBL), new BasicHttpBinding(), address);
        host.Open();
    }

    public void Dispose()
    {
        // The host is closed before the database file is deleted.
        host.Close();
        File.Delete(dbFile);
    }

    private DevelopmentData Data(string serviceAddress)
    {
        // As Development.SetUp joins them.
        DevelopmentData data = new DevelopmentData();
        data.OracleDB = new OracleConnection("Data Source=INTEX");
        // The binding and address are passed in, so a test can point the client at its own host or
        // at a port nothing listens on.
        data.proxy = new IntexReptServBLClient(new BasicHttpBinding(), new EndpointAddress(serviceAddress));
        return data;
    }

    private static DataTable Abpos(params string[] lfd)
    {
        // Every column holds strings, and each row gets company GP, position 001 and an empty
        // ACTENDDATE.
        DataTable dt = new DataTable("ABPOS");
        foreach (string column in new[] { "ABPAUFKRS", "ABPAUFLFD", "ABPAUFPOS", "ACTENDDATE" })
        {
            dt.Columns.Add(column);
        }
        foreach (string l in lfd)
        {
            dt.Rows.Add("GP", l, "001", "");
        }
        return dt;
    }

    [Fact]
    public void YarnDyeing_GetsEarliestBooking13OrNone()
    {
        using (SqliteConnection conn = new SqliteConnection("Data Source=" + dbFile))
        using (SqliteCommand cmd = conn.CreateCommand())
        {
            conn.Open();
            // Order 000123 position 001 has two kind-13 bookings, and position 002 has an earlier
            // one. Order 000124 has only a kind-10 booking.
            cmd.CommandText = "INSERT INTO GABEW VALUES ('GP','000123','001','13',20261105), ('GP','000123','001','13',20261101)," +
                              " ('GP','000123','002','13',20261001), ('GP','000124','001','10',20261020)";
            cmd.ExecuteNonQuery();
        }
        DevelopmentData data = Data(address);

        DataSet setUI = data.ImportDataTable(new DataSet(), Abpos("000123", "000124"));
        foreach (DataRow dw in setUI.Tables["ABPOS"].Rows)
        {
            setUI = data.GetGABEW(setUI, dw);
        }

        // The earlier of the two position-001 bookings is expected, not the position-002 one, and
        // order 000124 ends with DBNull.
        Assert.Equal("20261101", setUI.Tables["ABPOS"].Rows[0]["ACTENDDATE"]);
        Assert.Equal(DBNull.Value, setUI.Tables["ABPOS"].Rows[1]["ACTENDDATE"]);
    }

    [Fact]
    public void Rules_ImportAddsToSameNamedTable_UnreachableServiceIsTraced()
    {
        // Nothing listens on port 1, so the call fails with EndpointNotFoundException.
        DevelopmentData data = Data("http://127.0.0.1:1/IntexReptServBL");
        DataSet setUI = data.ImportDataTable(new DataSet(), Abpos("000123"));
        setUI = data.ImportDataTable(setUI, Abpos("000124"));
        Assert.Single(setUI.Tables);
        Assert.Equal(2, setUI.Tables["ABPOS"].Rows.Count);

        // Tracer writes to Console.Error. The finally block restores it so a failing call cannot
        // leave later output in the StringWriter.
        TextWriter error = Console.Error;
        StringWriter traced = new StringWriter();
        Console.SetError(traced);
        try
        {
            setUI = data.GetGABEW(setUI, setUI.Tables["ABPOS"].Rows[0]);
        }
        finally
        {
            Console.SetError(error);
        }
        Assert.Contains("EndpointNotFoundException", traced.ToString());
        // After the failure the row keeps the empty string it was imported with.
        Assert.Equal("", setUI.Tables["ABPOS"].Rows[0]["ACTENDDATE"]);
    }
}
