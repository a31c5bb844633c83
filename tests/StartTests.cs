using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

    // A stand-in on a free port answering from a copy of the replies with one reply file's text replaced (another player's state),
    // or more; a <call>.<K>.json that doesn't stand yet is made from the common <call>.json (the call's reply from its K-th time on).
    internal static int ServerWith(string reply, string from, string to, params (string file, string from, string to)[] more)
    {
        var replies = Directory.CreateTempSubdirectory("replies").FullName;
        var source = Path.Combine(AppContext.BaseDirectory, "replies");
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(replies, Path.GetRelativePath(source, file))));
            File.Copy(file, Path.Combine(replies, Path.GetRelativePath(source, file)));
        }
        foreach (var (file, f, t) in more.Prepend((reply, from, to)))
            File.WriteAllText(Path.Combine(replies, file), File.ReadAllText(File.Exists(Path.Combine(replies, file)) ? Path.Combine(replies, file)
                : Path.Combine(replies, Path.GetFileName(file).Remove(Path.GetFileName(file).IndexOf('.')) + ".json")).Replace(f, t));
        int port = FreePort();
        new Thread(() => GameServer.Main(new[] { port.ToString(), replies })) { IsBackground = true }.Start();
        return port;
    }

    internal static string Run(int serverPort, params string[] commands)
    {
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        var output = RunIn(data, serverPort, commands);
        Directory.Delete(data, true);
        return output;
    }

    // The same in a given data folder, kept for the next start.
    internal static string RunIn(string data, int serverPort, params string[] commands)
    {
        var bin = new DirectoryInfo(AppContext.BaseDirectory); // tests/bin/<Configuration>/<tfm>/
        var player = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../player/bin", bin.Parent.Name, bin.Name, "Player.dll"));
        var psi = new ProcessStartInfo("dotnet", $"\"{player}\" \"{data}\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.Environment["GAME_SERVER"] = $"http://127.0.0.1:{serverPort}";
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEndAsync();
        InProcessTurnAttribute.Turn.Release(); // the player runs in its own process: the other tests take their turns meanwhile
        var ended = p.WaitForExit(180000);
        InProcessTurnAttribute.Turn.Wait();
        Assert.True(ended, "the player did not end");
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

    // The login: the tester types a local account, taps start, confirms the sign-in and taps start again; the game logs in,
    // loads its tables and the loading scene, and enters the city (its main menu up). Escape asks to go back to the login
    // screen, and yes returns there. With it the city's clean start (once CityTests' own run of the same sign-in and logout):
    // the player's buildings stand (getBuildingInfo's places), the main menu's buttons show, and the start button on the login
    // screen reaches the city again (the scenes' loaded bundles reused).
    internal static readonly string[] SignIn = { "wait 6", "type LocalAccount(Clone)/InputAccount tester", "type LocalAccount(Clone)/InputPasswords pw",
        "tap pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame", "wait 1", "tap AlertSelect(Clone)/Btn_Ok", "wait 2",
        "tap pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame" };

    [Fact]
    public void LoginEntersTheCityLogsOutAndInAgain()
    {
        var output = Run(ServerPort, [.. SignIn, "wait 10", "show CityUIRoot(Clone)", "show City/Scene/MainBuildings",
            "show Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main", "show Loading/pfb_MainMenuBottom/CanvasHigher", "key escape", "wait 1",
            "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 5", "show pfb_Login(Clone)",
            "tap pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame", "wait 10", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User",
            "show AlertError(Clone)", "quit"]);
        var city = output.IndexOf("CityUIRoot(Clone)\n  pfb_CityMainMenu(Clone)");
        Assert.True(city > 0, output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("MainBuildings\n  Building_006\n", output);
        Assert.Contains("  Building_010\n", output);
        Assert.Contains("  Building_051\n", output);
        foreach (var button in new[] { "Button_Fleet", "Button_Mail", "Button_State", "Button_Stages", "Button_Bag", "ButtonWorld" })
            Assert.Contains(button, output);
        Assert.Contains("是否返回登录界面?", output);
        var login = output.IndexOf("pfb_Login(Clone)\n  Canvas", output.IndexOf("是否返回登录界面?"));
        Assert.True(login > 0, output);
        Assert.Contains("\nUser\n  TextName: \"Commander\"", output.Substring(login));
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The server list's loading alert hides once the list has come, not at its 15 s timeout.
    [Fact]
    public void ServerListLoadingHidesWhenTheListComes()
    {
        var output = Run(ServerPort, "wait 6", "show pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame", "show HttpLoading", "quit");
        Assert.Contains("\nButtonStartGame", output);
        Assert.Contains("show failed: no active object HttpLoading", output);
    }

    // An asset that the resource lookup lists loads from the bundle the lookup names (it looked itself up again, forever).
    [Fact]
    public void ResourcesLoadAListedAssetFromItsBundle()
    {
        var lookup = UnityEngine.ScriptableObject.CreateInstance<RaiderHeroes.App.Scripts.JDResourcesLookup>();
        typeof(RaiderHeroes.App.Scripts.JDResourcesLookup).GetField("_list", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(lookup, new List<RaiderHeroes.App.Scripts.AssetPathPair> { new() { path = "ListedIcon", bundle = "icons.ab" } });
        typeof(JDResources).GetField("_assetChecked", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        typeof(JDResources).GetField("_resLookup", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, lookup);
        typeof(JDResources).GetField("_abUnloadInfo", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new HashSet<string>());
        var asset = JDResources.LoadAsset(new UnityEngine.AssetBundle { name = "other.ab" }, "ListedIcon", typeof(UnityEngine.Sprite));
        Assert.Equal("ListedIcon", asset.name);
    }

    // An asset loaded from a bundle is kept under its own name: the second load returns it (it was kept under the bundle's name).
    [Fact]
    public void ResourcesCacheALoadedAssetUnderItsName()
    {
        UseLookup();
        var bundle = new UnityEngine.AssetBundle { name = "plain.ab" };
        var first = JDResources.LoadAsset(bundle, "PlainIcon", typeof(UnityEngine.Sprite));
        Assert.Same(first, JDResources.LoadAsset(bundle, "PlainIcon", typeof(UnityEngine.Sprite)));
    }

    // A scene's bundle, loaded already, asked again while its last request waits: both requests complete.
    [Fact]
    public void ResourcesABundleAskedAgainWhileItsRequestWaitsLoadsBoth()
    {
        UseLookup();
        JDResources.LoadSceneAssetBundle("AskTwice");
        int loaded = 0;
        JDResources.LoadSceneAssetBundleAsyn("AskTwice", () => loaded++);
        JDResources.LoadSceneAssetBundleAsyn("AskTwice", () => loaded++);
        for (int i = 0; i < 4; i++) { UnityEngine.EngineLoop.Frame(); JDResources.Update(); }
        Assert.Equal(2, loaded);
    }

    static void UseLookup()
    {
        var lookup = UnityEngine.ScriptableObject.CreateInstance<RaiderHeroes.App.Scripts.JDResourcesLookup>();
        typeof(RaiderHeroes.App.Scripts.JDResourcesLookup).GetField("_list", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(lookup, new List<RaiderHeroes.App.Scripts.AssetPathPair>());
        typeof(JDResources).GetField("_assetChecked", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        typeof(JDResources).GetField("_resLookup", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, lookup);
        typeof(JDResources).GetField("_abUnloadInfo", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new HashSet<string>());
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

    // The login screen's notice shows the stand-in's notice text; the server list shows its two servers, and the one chosen
    // is the one the login goes to (its index in the login, as the platform's setServer event reports it).
    [Fact]
    public void ServerListChoosesTheServerTheLoginGoesTo()
    {
        var output = Run(ServerPort, ["tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer", "wait 1", "show DialogRoot",
            "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer",
            "tap pfb_Login(Clone)/Canvas/Layout/Btn_Notice", "wait 1", "show DialogRoot", "tap DialogRoot/_D_Notice(Clone)/Main/Button",
            .. SignIn, "wait 8", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User", "quit"]);
        Assert.Contains("Content: \"Stand-in notice: the servers are open.\"", output);
        Assert.Contains("TextServerName: \"Stand-in 2\"\n              Text: \"\"\n            ServerListItem(Clone)", output);
        Assert.Contains("setServer, extra: 10001|2", output);
        Assert.Contains("\nUser\n  TextName: ", output); // in the city
        Assert.DoesNotContain("Exception", output);
    }

    // The debug panel (five taps on the version, its password) runs the update check: the stand-in's patch list names the
    // hot-fix assembly, which is downloaded into the hot-fix folder with the merged list, and the next start loads it and
    // shows the new version. A patch missing from the stand-in fails its download with the error alert and writes nothing.
    [Theory]
    [InlineData("HotFix.dll", "游戏更新成功,需要重新启动游戏以使更新生效!")]
    [InlineData("Missing.dll", "HTTP/1.1 404 Not Found")]
    public void HotUpdateDownloadsThePatchThatTheNextStartLoads(string patch, string alert)
    {
        var server = Directory.CreateTempSubdirectory("server").FullName;
        Directory.CreateDirectory(Path.Combine(server, "replies"));
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "replies")))
            File.Copy(file, Path.Combine(server, "replies", Path.GetFileName(file)));
        Directory.CreateDirectory(Path.Combine(server, "patches"));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "HotFix.dll"), Path.Combine(server, "patches", "HotFix.dll"));
        File.WriteAllText(Path.Combine(server, "patches", "filelist.txt"), $"1|{patch} patch-1\n");
        int port = FreePort();
        new Thread(() => GameServer.Main(new[] { port.ToString(), Path.Combine(server, "replies") })) { IsBackground = true }.Start();
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        var output = RunIn(data, port, ["wait 6", .. Enumerable.Repeat("tap pfb_Login(Clone)/Canvas/TextVersion", 5), "wait 1",
            "type pfb_SwitchServerList(Clone)/InputField DEBUG_PASSWORD_PLACEHOLDER", "tap pfb_SwitchServerList(Clone)/ButtonHotUpdate", "wait 2",
            "show Alert", "quit"]);
        Assert.Contains(alert, output);
        Assert.Equal(patch == "HotFix.dll", File.Exists(Path.Combine(data, "hotfix", "filelist.txt")));
        var next = RunIn(data, port, "wait 6", "show pfb_Login(Clone)/Canvas/TextVersion", "quit");
        Assert.Equal(patch == "HotFix.dll", next.Contains("load patch " + Path.Combine(data, "hotfix", "HotFix.dll")));
        Assert.Contains(patch == "HotFix.dll" ? "TextVersion: \"1.0.1\"" : "TextVersion: \"1.0\"", next);
        Directory.Delete(data, true);
    }

    // A login answered with the version error (-7) and a hot update starts the download of the patch list's changed patches;
    // its end offers to quit so that the next start loads them, and a failed download tells its error with the same quit.
    [Theory]
    [InlineData("HotFix.dll", "游戏更新成功,需要重新启动游戏以使更新生效!")]
    [InlineData("Missing.dll", "很抱歉，游戏更新失败，请重试或联系客服.\n[HTTP/1.1 404 Not Found]")]
    public void LoginVersionErrorStartsTheHotUpdate(string patch, string alert)
    {
        var server = Directory.CreateTempSubdirectory("server").FullName;
        Directory.CreateDirectory(Path.Combine(server, "replies"));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "replies", "get_server_list.json"), Path.Combine(server, "replies", "get_server_list.json"));
        File.WriteAllText(Path.Combine(server, "replies", "login.json"),
            "[-7,\"{\\\"type\\\":2,\\\"newver\\\":\\\"1.0.1\\\",\\\"url\\\":\\\"http://127.0.0.1:{port}/patches\\\",\\\"force\\\":1}\"]");
        Directory.CreateDirectory(Path.Combine(server, "patches"));
        File.Copy(Path.Combine(AppContext.BaseDirectory, "HotFix.dll"), Path.Combine(server, "patches", "HotFix.dll"));
        File.WriteAllText(Path.Combine(server, "patches", "filelist.txt"), $"1|{patch} patch-1\n");
        int port = FreePort();
        new Thread(() => GameServer.Main(new[] { port.ToString(), Path.Combine(server, "replies") })) { IsBackground = true }.Start();
        var output = Run(port, [.. SignIn, "wait 3", "show Alert", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains(alert, output);
        Assert.Contains("Text_Button: \"退出游戏\"", output);
    }

    // HotUpdateManager's changed-file list: a patch that the local list lacks or holds with another md5 is downloaded; the
    // merged list is the local one with the new entries over it.
    [Fact]
    public void HotUpdateListsTheChangedPatches()
    {
        UnityEngine.Application.persistentDataPath = Directory.CreateTempSubdirectory("player-data").FullName;
        Directory.CreateDirectory(Path.Combine(UnityEngine.Application.persistentDataPath, "hotfix"));
        File.WriteAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "hotfix", "filelist.txt"), "1|a.dll m1\n1|b.dll m1\n1|d.dll m1\n");
        var args = new object[] { "1|a.dll m1\r\n2|b.dll m2\n\n3|c.dll m3\nbad line\n", null };
        var updates = (List<HotfixMetaInfo>)typeof(HotUpdateManager).GetMethod("GetUpdateList", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        Assert.Equal(["b.dll", "c.dll"], updates.ConvertAll(u => u.Path));
        Assert.Equal("1|a.dll m1\n2|b.dll m2\n1|d.dll m1\n3|c.dll m3\n", args[1]);
    }

    // Reconnect: the stand-in closes the socket on the setting's customer-service call (its reply file says "close"); the
    // game reconnects to the same server and logs in again there, and goes on in the city.
    [Fact]
    public void ReconnectAfterTheServerClosesTheSocket()
    {
        var replies = Directory.CreateTempSubdirectory("replies").FullName;
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "replies")))
            File.Copy(file, Path.Combine(replies, Path.GetFileName(file)));
        File.WriteAllText(Path.Combine(replies, "getUserPayfeeSum.json"), "close");
        int port = FreePort();
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")}\" {port} \"{replies}\"") { RedirectStandardOutput = true };
        using var server = Process.Start(psi);
        server.StandardOutput.ReadLine(); // the stand-in listens
        var output = Run(port, [.. SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Setting", "wait 1",
            "tap DialogRoot/_D_Setting(Clone)/Scroll View/Viewport/Content/08", "wait 2", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User", "quit"]);
        server.Kill();
        var log = server.StandardOutput.ReadToEnd();
        Assert.Contains("jd try reconnect...", output);
        Assert.Contains("\nUser\n  TextName: ", output.Substring(output.IndexOf("jd try reconnect..."))); // still in the city
        Assert.Matches("socket closed on getUserPayfeeSum\nsocket on [^\n]*\ncall login\n", log);
    }
    // The lost connection: the stand-in is gone (killed once it got the setting's customer-service call); the game's reconnect
    // tries fail and it shows its reconnect loading over the city, without an error.
    [Fact]
    public void LostServerShowsTheReconnectLoading()
    {
        int port = FreePort();
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")}\" {port} \"{Path.Combine(AppContext.BaseDirectory, "replies")}\"") { RedirectStandardOutput = true };
        using var server = Process.Start(psi);
        new Thread(() => { while (server.StandardOutput.ReadLine() is string line) if (line == "call getUserPayfeeSum") server.Kill(); }) { IsBackground = true }.Start();
        var output = Run(port, [.. SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Setting", "wait 1",
            "tap DialogRoot/_D_Setting(Clone)/Scroll View/Viewport/Content/08", "wait 6", "show _NetworkLoading", "show AlertError(Clone)", "quit"]);
        Assert.True(server.HasExited);
        Assert.Contains("jd try reconnect...", output);
        Assert.Contains("Connection refused", output);
        Assert.Contains("_NetworkLoading\n  _content\n", output);
        Assert.DoesNotContain("\nException: ", output); // the game logs the socket errors it handles, but nothing throws
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }
    // The local platform's logout and sign-in again: the setting's logout button asks and returns to the login screen; there the
    // account button asks to switch the account, and yes signs in with the account typed before, whose start enters the city.
    [Fact]
    public void SettingLogsOutAndTheAccountButtonSignsInAgain()
    {
        var output = Run(ServerPort, [.. SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Setting", "wait 1",
            "tap DialogRoot/_D_Setting(Clone)/Scroll View/Viewport/Content/12", "wait 1", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes",
            "wait 4", "tap pfb_Login(Clone)/Canvas/Layout/Btn_Account", "wait 1", "show AlertSelect(Clone)", "tap AlertSelect(Clone)/Btn_Ok", "wait 2",
            "tap pfb_Login(Clone)/Canvas/Main_01/Login/ButtonStartGame", "wait 8", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"是否返回登录界面?\"", output);
        Assert.Contains("AlertSelect(Clone)\n  Title: \"null\"\n  Text: \"SwitchAccount?\"", output);
        Assert.Contains("\nUser\n  TextName: \"Commander\"", output.Substring(output.IndexOf("SwitchAccount?")));
    }
    // The debug panel (five taps on the version): a wrong password is refused, and so is the live list (a local build needs the
    // second password); the repair button resets the version and offers only to quit; the test list button with the password
    // switches to the local platform (made anew) and its server list.
    [Fact]
    public void DebugPanelRefusesAWrongPasswordAndSwitchesToTheTestList()
    {
        const string Panel = "pfb_SwitchServerList(Clone)";
        var output = Run(ServerPort, ["wait 6", .. Enumerable.Repeat("tap pfb_Login(Clone)/Canvas/TextVersion", 5), "wait 1",
            $"type {Panel}/InputField wrong", $"tap {Panel}/ButtonTest", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {Panel}/ButtonNomal", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"type {Panel}/InputField DEBUG_PASSWORD_PLACEHOLDER", $"tap {Panel}/ButtonFix", "wait 1", "show Alert", $"tap {Panel}/ButtonTest",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"show {Panel}", "wait 2", "show HintWithBg(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("HintWithBg(Clone): \"密码错误！\"", output);
        Assert.Contains("HintWithBg(Clone): \"内部测试包不允许切换到线上服!\"", output);
        Assert.Contains("Text: \"游戏资源异常,请重新启动游戏,尝试自动修复!\"\n      Button\n        Button\n          Text_Button: \"退出\"", output);
        var switched = output.Substring(output.LastIndexOf("\nAlert\n"));
        Assert.Contains("PlatformLocal Constructor.", switched);
        Assert.Contains("HintWithBg(Clone): \"切换到测试服列表\"", switched);
        Assert.Contains("show failed: no active object " + Panel, switched); // the panel closed
        Assert.Contains("show failed: no active object HintWithBg(Clone)", switched); // the hint slid in and went back to its pool
    }
    // A forced notice in the server list pops by itself on the login screen; ticked "don't show today", the next start shows
    // no notice (PlayerPrefs), and the notice button still opens it.
    [Fact]
    public void ForcedNoticePopsUntilTickedForToday()
    {
        const string Notice = "DialogRoot/_D_Notice(Clone)/Main";
        int port = ServerWith("get_server_list.json", "\"is_force\":0", "\"is_force\":1");
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        var first = RunIn(data, port, "wait 6", $"show {Notice}", $"tap {Notice}/Bottom_inf/Btn_CheckBox", $"show {Notice}/Bottom_inf", $"tap {Notice}/Button",
            "wait 1", "quit");
        var second = RunIn(data, port, "wait 6", "show DialogRoot", "tap pfb_Login(Clone)/Canvas/Layout/Btn_Notice", "wait 1", $"show {Notice}", "quit");
        Directory.Delete(data, true);
        Assert.DoesNotContain("Exception", first + second);
        Assert.Contains("Content: \"Stand-in notice: the servers are open.\"", first);
        Assert.Contains("Bottom_inf\n  Btn_CheckBox\n  Img_Tick", first);
        Assert.Contains("\nDialogRoot\n", second);
        Assert.DoesNotContain("_D_Notice", ChatMailTests.Shown(second, "DialogRoot"));
        Assert.Contains("Content: \"Stand-in notice: the servers are open.\"", second);
    }
    // The platform is picked at compile time: without UNITY_ANDROID/UNITY_IOS the local one. It hands the log events the login
    // sends (_D_SelectServer's setServer, the loading's _tdFinishLoading), the AF events and the bundle copy to an Android
    // platform, whose Java calls the device stand-in records.
    [Fact]
    public void LocalPlatformHandsItsEventsToTheAndroidCalls()
    {
        var platform = PlatformSdk.GetInstance();
        Assert.Equal(PlatformType.Local, PlatformSdk.PlatformType);
        Assert.IsType<PlatformLocal>(platform);
        int before = UnityEngine.AndroidJavaObject.Calls.Count;
        platform.PlatformLogEvent("setServer", "10001|1");
        platform.AFLogEvent("af_mall_opened", "");
        platform.CopyAssetBundleZip("ab.zip");
        Assert.Equal(new[] { "com.frame.FrameManager.doLogEvent", "com.frame.FrameManager.doAfSdkLog", "com.frame.FrameManager.copyAssetBundleZip" },
            UnityEngine.AndroidJavaObject.Calls.Skip(before));
    }
}
