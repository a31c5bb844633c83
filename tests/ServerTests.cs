// The login and a server call through the project's socket client against the game server's
// stand-in, and the config database read into its classes.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;
using Microsoft.Data.Sqlite;
using RaiderHeroes.App.Scripts;
using UnityEngine;
using Xunit;

public class ServerTests
{
    // Starts the stand-in on a free port, answering from its own replies or the given folder.
    static int StartServer(params string[] replies)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The port is the first argument and any replies follow it; a background thread does not
        // keep the test process alive.
        new Thread(() => GameServer.Main(new[] { port.ToString() }.Concat(replies).ToArray())) { IsBackground = true }.Start();
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { Thread.Sleep(20); }
        }
        return port;
    }

    static void Connect(int port)
    {
        if (_JDSocketManager.Instance == null)
            new GameObject("Network").AddComponent<_JDSocketManager>();
        bool connected = false;
        // The success callback has to run inside ConnectSocket itself, because the flag is checked
        // on the very next line.
        _JDSocketManager.Instance.ConnectSocket("127.0.0.1", port, () => connected = true, null);
        Assert.True(connected);
    }

    // Runs the socket manager's frame updates until done or 5 s.
    static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            // The tests wait for their callbacks by driving Update themselves in this loop.
            _JDSocketManager.Instance.Update();
            Thread.Sleep(10);
        }
        // Checking again makes a timeout fail the test instead of returning quietly.
        Assert.True(done());
    }

    [Fact]
    public void Login_GetsUserFromServer()
    {
        Connect(StartServer());
        string reply = null;
        LoginHelper.DoLogin("1", r => reply = r);
        Pump(() => reply != null);
        JsonData root = JsonMapper.ToObject(reply);
        Assert.Equal(1, (int)root[0]);
        Assert.Equal(10001, (int)root[1][1]);
    }

    [Fact]
    public void SocketManager_ASecondInstanceWithoutSocketsResumesAndIsDestroyedQuietly()
    {
        if (_JDSocketManager.Instance == null)
            new GameObject("Network").AddComponent<_JDSocketManager>();
        var second = new GameObject("Network2").AddComponent<_JDSocketManager>();
        string error = null;
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) error = text; };
        Application.logMessageReceived += log;
        second.OnApplicationPause(false);
        UnityEngine.Object.DestroyImmediate(second.gameObject);
        // The handler is removed before the assertion so that a failure does not leave it attached
        // to the global log.
        Application.logMessageReceived -= log;
        Assert.Null(error);
    }

    /// <summary>
    /// "[1,5]" delivers 5 to the success callback; "[0,\"busy\"]" delivers "busy" as the error and
    /// leaves got at 0.
    /// </summary>
    [Theory]
    [InlineData("[1,5]", null, 5)]
    [InlineData("[0,\"busy\"]", "busy", 0)]
    public void Rpc_RoutesResultCode(string reply, string error, int result)
    {
        string replies = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(replies, "getCount.json"), reply);
        Connect(StartServer(replies));
        string gotError = null;
        int got = 0;
        bool done = false;
        Rpc.Send<int>("getCount", "[]", r => { got = r; done = true; }, e => { gotError = e; done = true; }, false);
        Pump(() => done);
        Assert.Equal(error, gotError);
        Assert.Equal(result, got);
    }

    [Fact]
    public void DataBase_ReadsRowsIntoTableClass()
    {
        // The path is set before Connect so that the database is created in a fresh, empty folder.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        DataBase.Connect();
        using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, Config.DatabaseName)))
        {
            connection.Open();
            SqliteCommand insert = connection.CreateCommand();
            // The values are positional, so they must follow the table's column order.
            insert.CommandText = "INSERT INTO cfg_fission_start_condition VALUES ($id, $type, $limit, $count)";
            insert.Parameters.AddWithValue("$id", 7);
            insert.Parameters.AddWithValue("$type", 2);
            insert.Parameters.AddWithValue("$limit", "10|20");
            insert.Parameters.AddWithValue("$count", 3);
            insert.ExecuteNonQuery();
        }
        var rows = DataBase.TableAsDictionary<int, cfg_fission_start_condition>(v => v.id);
        DataBase.Close();
        Assert.Equal("10|20", rows[7].limit);
        Assert.Equal(3, rows[7].count);
    }
}
