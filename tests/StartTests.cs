using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The start as the README runs it: the built player as a subprocess, typed commands on stdin, a temporary data folder.
public class StartTests
{
    static string Run(params string[] commands)
    {
        var bin = new DirectoryInfo(AppContext.BaseDirectory); // tests/bin/<Configuration>/<tfm>/
        var player = Path.GetFullPath(Path.Combine(bin.FullName, "../../../../player/bin", bin.Parent.Name, bin.Name, "Player.dll"));
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        var psi = new ProcessStartInfo("dotnet", $"\"{player}\" \"{data}\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.Close();
        var output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(60000), "the player did not end");
        Directory.Delete(data, true);
        return output + err.Result;
    }

    [Fact]
    public void GameStartsFromMainAndRunsTheHotFixGame()
    {
        var output = Run("wait 6", "show", "quit");
        Assert.DoesNotContain("HotFix.dll", output); // the build put it where the game's DllLoader reads it
        Assert.Contains("start game", output);
        Assert.Contains("\nMain", output);
        Assert.Contains("\npfb_Login(Clone)", output); // HotFix's Game ran its start over several frames and opened the login
    }
}
