using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// The start as the README runs it: the built player as a subprocess, typed commands on stdin, a temporary data folder,
// GAME_SERVER pointing at the game server's stand-in on 127.0.0.1 (run here in-process).
public class StartTests
{
    internal static readonly int ServerPort = FreePort(), ClosedPort = FreePort();

    static StartTests() => new Thread(() => GameServer.Main(new[] { ServerPort.ToString() })) { IsBackground = true }.Start();

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    internal static string Run(int serverPort, params string[] commands)
    {
        var bin = new DirectoryInfo(AppContext.BaseDirectory); // tests/bin/<Configuration>/<tfm>/
        var player = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../player/bin", bin.Parent.Name, bin.Name, "Player.dll"));
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        var psi = new ProcessStartInfo("dotnet", $"\"{player}\" \"{data}\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.Environment["GAME_SERVER"] = $"http://127.0.0.1:{serverPort}";
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEndAsync();
        Assert.True(p.WaitForExit(60000), "the player did not end");
        Directory.Delete(data, true);
        return output.Result + err.Result;
    }

    // Game.DelayStart ends in the login screen, which asks the server list over HTTP: with the server up it shows the
    // chosen server and the start button; with it down, a retry alert over the login screen.
    [Theory]
    [InlineData(true, "TextServerName: \"Stand-in\"")]
    [InlineData(false, "获取服务列表失败:Connection refused")]
    public void StartReachesTheLoginScreen(bool serverUp, string expected)
    {
        var output = Run(serverUp ? ServerPort : ClosedPort, "wait 6", "show pfb_Login(Clone)", "show Alert", "quit");
        Assert.Contains("start game", output); // __Game__ loaded HotFix.dll from where the build put it and drove its Game
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("pfb_Login(Clone)\n  Canvas\n    TextVersion: \"1.0\"", output);
        Assert.Contains("Btn_Account", output);
        Assert.Contains(expected, output);
        Assert.Equal(serverUp, output.Contains("ButtonStartGame"));
    }

    // The login job: the tester types a local account, taps start, confirms the sign-in and taps start again; the game logs in,
    // loads its tables and the loading scene, and enters the city (its main menu up). Escape asks to go back to the login
    // screen, and yes returns there.
    internal static readonly string[] SignIn = { "wait 4", "type LocalAccount(Clone)/InputAccount tester", "type LocalAccount(Clone)/InputPasswords pw",
        "tap pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame", "wait 1", "tap AlertSelect(Clone)/Btn_Ok", "wait 2",
        "tap pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame" };

    [Fact]
    public void LoginEntersTheCityAndLogsOut()
    {
        var output = Run(ServerPort, [.. SignIn, "wait 8", "show CityUIRoot(Clone)", "key escape", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 4", "show pfb_Login(Clone)", "quit"]);
        var city = output.IndexOf("CityUIRoot(Clone)\n  pfb_CityMainMenu(Clone)");
        Assert.True(city > 0, output);
        Assert.DoesNotContain("Exception", output.Substring(0, city));
        Assert.Contains("是否返回登录界面?", output);
        Assert.Contains("pfb_Login(Clone)\n  Canvas", output.Substring(output.IndexOf("是否返回登录界面?")));
    }

    // A login reply with an error code: the login screen shows the server's error text in the game's alert.
    [Fact]
    public void LoginErrorShowsTheAlert()
    {
        var replies = Directory.CreateTempSubdirectory("replies").FullName;
        File.Copy(Path.Combine(AppContext.BaseDirectory, "replies", "get_server_list.json"), Path.Combine(replies, "get_server_list.json"));
        File.WriteAllText(Path.Combine(replies, "login.json"), "[0,\"refused by the stand-in\"]");
        int port = FreePort();
        new Thread(() => GameServer.Main(new[] { port.ToString(), replies })) { IsBackground = true }.Start();
        var output = Run(port, [.. SignIn, "wait 2", "show Alert", "quit"]);
        Assert.Contains("refused by the stand-in", output);
        Assert.DoesNotContain("CityUIRoot", output);
    }
}
