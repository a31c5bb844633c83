/*
 * Checks Lang lookup and server-text translation, Json's parameter arrays, TimeManager's offset
 * clock and time zone, countdown text, and the planet-id arithmetic in WorldPositionCul. The clock
 * test changes shared static time state, so it restores that state in a finally block.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class Core1Tests
{
    // The source text is the key; with args it is the format.
    [Theory]
    [InlineData("第{0}舰队", new object[] { 2 }, "第2舰队")]
    [InlineData("第{0}舰队", new object[0], "第{0}舰队")]
    public void Get_FallsBackToTheKeyAndFormatsWithArgs(string key, object[] args, string expected)
    {
        // With no args the key comes back as-is, braces and all.
        Assert.Equal(expected, Lang.Get(key, args));
    }

    // Server text (mail params, errors, names): a JSON format with args, or plain text.
    [Theory]
    [InlineData("{\"key\":\"{0}攻击了{1}\",\"args\":[\"一队海盗\",{\"key\":\"第{0}舰队\",\"args\":[2]}]}", false, "一队海盗攻击了第2舰队")]
    [InlineData("资源不足", false, "资源不足")]
    [InlineData("{\"uid\":1}", true, "{\"uid\":1}")]
    [InlineData("", true, "")]
    public void TranslateJsonString_FillsTheFormatWithTranslatedArgs(string text, bool translateText, string expected)
    {
        // Nested key/args objects are translated first: the inner one gives "第2舰队", which then
        // fills {1} of the outer format. JSON without a "key" field, and empty text, come back
        // unchanged.
        Assert.Equal(expected, Lang.TranslateJsonString(text, translateText));
    }

    [Fact]
    public void ToJsonString_GivesTheRpcParamsAsOneArrayInCallOrder()
    {
        Assert.Equal("[]", Json.ToJsonString());
        Assert.Equal("[1,\"a\",[2,3],true]", Json.ToJsonString(1, "a", new List<int> { 2, 3 }, true));
        // An object array passed alone fills the params array itself, so the result is [7] and not
        // [[7]].
        Assert.Equal("[7]", Json.ToJsonString(new object[] { 7 }));
    }

    [Fact]
    public void ServerTime_IsTheLocalClockPlusTheServersOffsetInItsZone()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        TimeManager.SetServerTime(now + 100, 8);
        try
        {
            // The range allows for a second boundary passing between taking now and reading the
            // clock.
            Assert.InRange(TimeManager.ServerTimestamp - now, 99, 101);
            Assert.Equal(new DateTime(1970, 1, 1, 8, 0, 0), TimeManager.ToServerDateTime(0));
            // 82800 s is 23 h; adding the 8 h zone gives 31 h, which is 07:00 on the next day.
            Assert.Equal(new DateTime(1970, 1, 2, 7, 0, 0), 82800L.ToServerDateTime());
        }
        finally
        {
            // Setting offset and zone back to zero keeps this test's offset from shifting later
            // tests.
            TimeManager.SetServerTime(now, 0);
        }
    }

    [Theory]
    [InlineData(90061, false, "25:01:01")]
    [InlineData(90061, true, "1天01:01:01")]
    [InlineData(59, true, "00:00:59")]
    public void Seconds2Countdown_ShowsHoursOrDays(long seconds, bool showDay, string expected)
    {
        // Without showDay, hours run past 24. Under a day no day prefix appears even when showDay
        // is set.
        Assert.Equal(expected, TimeParse.Seconds2Countdown(seconds, showDay));
    }

    // Planet id 1000000 + x*1000 + y; 5x5 areas of 100 tiles, the row from x.
    [Theory]
    [InlineData(1001001, 0, "[1,1]")]
    [InlineData(1500500, 24, "[500,500]")]
    [InlineData(1101100, 5, "[101,100]")]
    public void PlanetId_GivesItsAreaAndShownCoordinates(int planetId, int area, string shown)
    {
        Assert.Equal(area, WorldPositionCul.GetAreaIndex(planetId));
        // 1101100 gives x 101 and y 100. The row is (101-1)/100 = 1 and the column is (100-1)/100
        // = 0, so the area is 1*5+0 = 5. [500,500] gives 4*5+4 = 24, the last area.
        Assert.Equal(shown, WorldPositionCul.PlanetId_to_WorldPos_String(planetId));
    }
}
