/*
 * Checks the `GLobal` helpers that format times and numbers, parse marked strings and floats, and
 * test ship ids. It then drives a subtitle component through engine frames and checks its
 * per-character colour tags. Last, it loads a copy of this test assembly through
 * `HybridCodeLoader` and calls methods on the game it creates. `LoaderProbeGame` appends each call
 * to a string, so the order of calls can be read back from `ToString`.
 */
using System;
using System.Collections;
using System.IO;
using RaiderHeroes.App.Scripts;
using Xunit;

public class AppTests
{
    [Theory]
    [InlineData(3725, false, false, "01:02")]
    [InlineData(93784.9f, false, true, "26:03:04")]
    [InlineData(86399, true, true, "23:59:59")]
    [InlineData(86400, true, true, "1d 00:00:00")]
    public void TimeFormat_HoursMinutesSeconds_DaysInFrontOnlyWithToDay(float ts, bool toDay, bool needSec, string expected)
    {
        // Without toDay, hours run past 24 and the fraction is dropped: 93784.9 gives 26:03:04.
        // With needSec false, 3725 gives 01:02. With toDay, 86400 becomes 1d 00:00:00.
        Assert.Equal(expected, GLobal.TimeFormat(ts, toDay, needSec));
    }

    [Theory]
    [InlineData(0, false, "0s")]
    [InlineData(3660, false, "1h1m")]
    [InlineData(90061, false, "25h1m1s")]
    [InlineData(90061, true, "1d1h1m1s")]
    public void TimeFormat3_NonZeroUnitsOnly(int ts, bool toDay, string expected)
    {
        // Zero units are skipped: 3660 gives 1h1m, while 0 still gives 0s. With toDay, 90061
        // starts with 1d.
        Assert.Equal(expected, GLobal.TimeFormat3(ts, toDay));
        Assert.Equal("01:05", GLobal.TimeFormat2(65));
    }

    [Theory]
    [InlineData(999, "999", "999", "999")]
    [InlineData(1000, "1000", "1K", "1000")]
    [InlineData(9999, "9999", "9.9K", "9999")]
    [InlineData(12345, "12K", "12.3K", "12345")]
    [InlineData(999999, "999K", "999.9K", "999999")]
    [InlineData(1000000, "1000K", "1M", "1M")]
    [InlineData(15000000, "15M", "15M", "15M")]
    [InlineData(10000000000, "10B", "10B", "10B")]
    [InlineData(-12345, "-12345", "-12345", "-12345")]
    public void NumFormats_AbbreviateFromTheirThresholds_CuttingNotRounding(long num, string numFormat, string numFormat2, string res)
    {
        // NumFormat cuts to whole K from 10000 and shows 1000000 as 1000K. NumFormat_2 keeps one
        // truncated decimal from 1000, so 9999 gives 9.9K, not 10K.
        Assert.Equal(numFormat, GLobal.NumFormat(num));
        Assert.Equal(numFormat2, GLobal.NumFormat_2(num));
        Assert.Equal(res, GLobal.NumFormatRes(num));
    }

    [Fact]
    public void Parsers_SplitMarksAndReadInvariantFloats()
    {
        // The string is split on ',' first, then each part on '|'.
        Assert.Equal(new[] { new[] { "1", "2" }, new[] { "3", "4" } }, GLobal.ParseWithMarks("1|2,3|4", ',', '|'));
        Assert.Empty(GLobal.ParseWithMark("", ','));
        Assert.Equal(6.99f, GLobal.ParseFloat("6.99"));
        // Text that is not a number gives 0 rather than throwing.
        Assert.Equal(0f, GLobal.ParseFloat("free"));
    }

    [Theory]
    [InlineData(10001, false)]
    [InlineData(10000000, true)]
    [InlineData(100000000, false)]
    public void IsShip_TheEightDigitPlayerShipIds(int id, bool expected)
    {
        // Five-digit and nine-digit ids both fail.
        Assert.Equal(expected, GLobal.IsShip(id));
    }

    // A dubbed subtitle line shows in white (its colour tag was of zero alpha, or malformed, so the characters were unseen).
    [Fact]
    public void SubTitle_ShowsADubbedLineInWhite()
    {
        var go = new UnityEngine.GameObject("SubTitle");
        var text = go.AddComponent<UnityEngine.UI.Text>();
        go.AddComponent<_SubTitle>().SetLines(new[] { "ab" }, new[] { 1 }, 0.02f, 0f);
        // Pumps at most 50 frames, 10 ms apart, so the timed reveal can pass; it stops once any
        // text appears.
        for (int i = 0; i < 50 && text.text == ""; i++) { System.Threading.Thread.Sleep(10); UnityEngine.EngineLoop.Frame(); }
        Assert.Equal("<color=#FFFFFF>a</color><color=#FFFFFF>b</color>", text.text);
        UnityEngine.Object.DestroyImmediate(go);
    }

    // The loader reads StreamingAssets/HotFix.dll; this test assembly stands in for it, as it holds a GameBase.
    [Fact]
    public void CodeLoader_MakesTheGameAndCallsItsMethods_TheCoroutineRunsCoroutineUpdate()
    {
        var dir = Directory.CreateTempSubdirectory("streaming").FullName;
        // Pointing streamingAssetsPath at this temporary folder makes the loader read this copy.
        File.Copy(typeof(AppTests).Assembly.Location, Path.Combine(dir, "HotFix.dll"));
        UnityEngine.Application.streamingAssetsPath = dir;
        ICodeLoader loader = new HybridCodeLoader();

        var game = (GameBase)loader.CreateInstance("LoaderProbeGame");
        // A separate type proves the instance came from the loaded copy, not from this assembly.
        Assert.NotSame(typeof(LoaderProbeGame), game.GetType());
        loader.Invoke(game, "OnApplicationFocus", true);
        loader.InvokeCached(game, loader.GetMethod(game, "Update", 0));
        var coroutine = (IEnumerator)((System.Reflection.MethodInfo)loader.GetMethod(game, "Coroutine", 0)).Invoke(game, null);
        Assert.True(coroutine.MoveNext());
        Assert.False(coroutine.MoveNext());
        // The lookup also matches the parameter count, so Update with one argument is not found.
        Assert.Null(loader.GetMethod(game, "Update", 1));
        Assert.Equal("focus:True update coroutine ", game.ToString());
        Directory.Delete(dir, true);
    }
}

public class LoaderProbeGame : GameBase
{
    string _calls = "";
    public override void Update() => _calls += "update ";
    public override void CoroutineUpdate() => _calls += "coroutine ";
    public override void OnApplicationFocus(bool hasFocus) => _calls += $"focus:{hasFocus} ";
    public override string ToString() => _calls;
}
