using System.Collections.Generic;
using Xunit;

// Activities: the calendar from _QuickButtons' activity button, its pages and an activity's claim.
public class ActivityTests
{
    const string Calendar = "DialogRoot/_D_ActCalendar(Clone)";

    // The calendar opens on the activity with a reward to claim (2054, its mission done): the claim sends getAct2054Reward,
    // and the refreshed activity shows the reward as claimed. The calendar page lists the running and coming activities,
    // and a coming one shows its start time.
    [Fact]
    public void CalendarListsTheActivitiesAndAClaimChangesThePage()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Main/_Activity_2054_01(Clone)/ButtonGet", "wait 1", $"show {Calendar}/Main",
            $"tap {Calendar}/BtnCalendar", $"show {Calendar}/Main",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line2/Viewport/Content/2058", $"show {Calendar}/Main", "quit"]);
        Assert.Contains("TextPro: \"10/10\"", output);
        Assert.Contains("TextTip: \"司令已领取\"", output);
        Assert.Contains("司令的任务 活动时间", output);
        Assert.Contains("基地迁移 活动时间", output);
        Assert.Contains("LeftTime: \"2023年11月16日2点0分开启\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    // 2111 in its battle: the bases of the player's state and of the others from the activity's list; refreshing sends
    // refreshAct2111BattleInfo, and the reply's third base fills the free slot while the refresh cools down.
    [Fact]
    public void Act2111_RefreshShowsTheBattlesBases()
    {
        var page = $"{Calendar}/Main/_Activity_2111_01(Clone)/Main_01";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line1/Viewport/Content/2111", $"show {page}/Mid",
            $"tap {page}/OperateBtns/ButtonRefresh", "wait 1", $"show {page}", "quit"]);
        var refreshed = output.IndexOf("冷却中");
        Assert.True(refreshed > 0, output);
        Assert.Contains("Text: \"Ally\"", output);
        Assert.Contains("密钥数：6", output); // 3 keys at the key rate 2
        Assert.Contains("03\n      Free", output.Substring(0, refreshed));
        Assert.Contains("Text: \"Marauder\"", output.Substring(refreshed));
        Assert.DoesNotContain("Exception", output);
    }

    // Both ends of an activity's time are in it; it has ended only after its end.
    [Theory]
    [InlineData(99, false, false)]
    [InlineData(100, true, false)]
    [InlineData(200, true, false)]
    [InlineData(201, false, true)]
    public void ActivityTime_BothEndsAreInside(long now, bool running, bool ended)
    {
        var info = new P_ActivityInfo { now = now, startts = 100, endts = 200 };
        Assert.Equal(running, info.IsDuration());
        Assert.Equal(ended, info.IsEnd());
    }

    // 2054's reward can be claimed once its mission is finished, and not again.
    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(0, 0, false)]
    [InlineData(1, 1, false)]
    public void Act2054_ClaimNeedsAFinishedMissionNotYetClaimed(int finished, int claimed, bool canClaim)
    {
        var act = new ActInfo_2054();
        act.InitInfo(new P_ActivityInfo { aid = 2054, avalue = new Dictionary<string, object> { ["do_number"] = 10, ["get_reward"] = claimed, ["tid"] = 1, ["finished"] = finished } });
        Assert.Equal(canClaim, act.CanGetAward());
    }
}
