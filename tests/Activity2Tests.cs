using System.Collections.Generic;
using Xunit;

// Activities: the pages of 2072, 2081, 2085, 2087, 2089, 2092, 2097, 2105 from the calendar, the
// dialogs only they open, and the Act activities 2007 to 2009 whose running time BuffInfo reads.
public class Activity2Tests
{
    const string Calendar = "DialogRoot/_D_ActCalendar(Clone)";
    const string Line1 = Calendar + "/Scroll View/Viewport/Menu/Line1/Viewport/Content/", Line2 = Calendar + "/Scroll View/Viewport/Menu/Line2/Viewport/Content/";
    static readonly string[] OpenCalendar = [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1"];

    // The world boss and the Gemini activity: 2072's daily missions claim a finished one (getAct2072MissionReward) and the
    // list shows it got, its challenge targets list the other missions; 2081's missions likewise (getAct2081TaskReward), its exchange spends 20 of the 30 dissipated energy
    // (exchangeAct2081Reward: one exchange left), its support arms (the test's player holds 250 battle crystals) upgrade the
    // first to its top level for 50 (upgradeAct2081SupportArm) and unlock the other for 200 (unlockAct2081SupportArm), whose
    // upgrade, with none left, tells so, and its shop's action points bought for 100 krypton (buyAct2081ShopItem) show on the page. The static pages
    // (2092, 2105) show their description; 2007, not started, shows its notice.
    [Fact]
    public void Act2072And2081_ClaimsAndTheExchangeChangeTheirDialogs()
    {
        const string daily = "DialogRoot/_D_Top_2072DailyMission(Clone)/Main", missions = "DialogRoot/_D_Top_2081Mission(Clone)/Main";
        const string exchange = "DialogRoot/_D_Top_2081Exchange(Clone)/Main", page = Calendar + "/Main/_Activity_2081_01(Clone)";
        const string arms = "DialogRoot/_D_Top_Upgrade2081SupportArm(Clone)/Main", arm = arms + "/Main/Scroll_root/Viewport/Content/_Act2081SupportArmItem(Clone)";
        int port = StartTests.ServerWith("getBagAllInfo.json", "{\"itemid\":50019,\"count\":30}", "{\"itemid\":50019,\"count\":30},{\"itemid\":70040,\"count\":250}");
        var output = StartTests.Run(port, [.. OpenCalendar,
            $"tap {Line1}2072", $"show {Calendar}/Main", $"tap {Calendar}/Main/_Activity_2072_01(Clone)/ButtonDailyMission",
            $"tap {daily}/Scroll View/Viewport/Content/_Act2072MissionItem(Clone)/BtnGet", "wait 1", $"show {daily}", $"tap {daily}/CloseBtn",
            $"tap {Calendar}/Main/_Activity_2072_01(Clone)/ButtonChallengeTarget", "show DialogRoot/_D_Top_2072ChallengeTarget(Clone)/Main",
            "tap DialogRoot/_D_Top_2072ChallengeTarget(Clone)/Main/CloseBtn",
            $"tap {Line1}2081", $"show {page}", $"tap {page}/ButtonMission",
            $"tap {missions}/Scroll View/Viewport/Content/_Act2081MissionItem(Clone)/BtnGet", "wait 1", $"show {missions}", $"tap {missions}/CloseBtn",
            $"tap {page}/ButtonExchange", $"tap {exchange}/Scroll View/Viewport/Content/_Act2081ExchangeItem(Clone)/BtnExchange", "wait 1",
            $"show {exchange}", $"tap {exchange}/CloseBtn", $"tap {page}/ButtonSupportArm", $"show {arms}", $"tap {arm}/BtnUpgrade", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {arm}[1]/BtnUnlock", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"show {arms}", $"tap {arm}[1]/BtnUpgrade", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {arms}/BtnOk", $"tap {page}/TextTili/ButtonAdd",
            "tap DialogRoot/_D_Top_Act2081GetTili(Clone)/Main_01/Scroll View/Viewport/Content/_Act2081TiliListItem(Clone)/ButtonGold",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1", "tap DialogRoot/_D_Top_Act2081GetTili(Clone)/__BtnClose", $"show {page}",
            $"tap {Line1}2092", $"show {Calendar}/Main", $"tap {Line2}2105", $"show {Calendar}/Main", $"tap {Line2}2007", $"show {Calendar}/Main", "quit"]);
        Assert.Matches(@"TextBoss: ""世界Boss正在侵蚀2级星球""\s+Slider\s+Text: ""30/100""", output);
        Assert.Matches(@"TextName: ""采集资源<Color=#00ff33>1</Color>次""\s+BtnGo\s+_Act2072MissionItem\(Clone\)\s+TextName: ""击败海盗<Color=#00ff33>5</Color>次""\s+Got", output);
        Assert.Matches(@"TextName: ""击败世界Boss护卫<Color=#00ff33>1</Color>次""\s+TextPro: """"\s+BtnGet[\s\S]*TextName: ""夺回被腐蚀的星球<Color=#00ff33>0</Color>次""\s+TextPro: """"\s+UnGet", output);
        Assert.Contains("TextTili: \"行动力：10\"", output);
        Assert.Contains("TextTili: \"行动力：12\"", output);
        Assert.Matches(@"TextName: ""讨伐双子Boss""\s+TextPro: ""<Color=#00ff00>3</Color>/3""\s+Got", output);
        Assert.Matches(@"TextCount: ""拥有数量：10""[\s\S]*TextDesc: ""还可兑换1次""\s+UnExchange", output);
        Assert.Matches(@"Text_name: ""Lv.1 护卫舰""[\s\S]*BtnUpgrade[\s\S]*Text_name: ""Lv.1 补给舰""[\s\S]*BtnUnlock\s+TextBattleCrystal: ""200""\s+Icon\s+TextBattleCrystal: ""250""", output);
        Assert.Contains("HintWithBg(Clone): \"辅助武装护卫舰升级至2级\"", output);
        Assert.Contains("HintWithBg(Clone): \"补给舰已解锁\"", output);
        Assert.Matches(@"Text_name: ""Lv.2 护卫舰""[\s\S]*MaxLv\s+_Act2081SupportArmItem\(Clone\)\s+Text_name: ""Lv.1 补给舰""[\s\S]*BtnUpgrade\s+TextBattleCrystal: ""50""\s+Icon\s+TextBattleCrystal: ""0""", output);
        Assert.Contains("Text: \"战斗晶体数量不足50\"", output);
        Assert.Contains("Text_desc: \"定制专属雷达\"", output);
        Assert.Contains("Text_desc: \"派遣舰队占领限时开放的星云\"", output);
        Assert.Matches(@"_Activity_Notice\s+TittleText: ""双倍招募""\s+LeftTime: ""2023年11月16日2点0分开启""", output);
        Assert.DoesNotContain("Exception", output);
    }

    // The chip shop, the planet contention's ranking, the star formations and the overflow conversion: 2085's chip bought for
    // 100 krypton after the game's question (buyAct2085ShopItem), the 900 one refused for the 400 left; 2087's page ranks the
    // states and its ranking (getAct2087RankList) lists the players, its reward icon at level 0 tells how to earn one; 2089's
    // kill gauge and spawn rewards; 2097 offers the overflowing parts (getShipPartOverShipItem), has no captain medals to
    // convert (the game's alert), and converts the parts (convertAct2097Items): 50 essence.
    [Fact]
    public void Act2085To2097_BuyRankReviewAndConvert()
    {
        const string yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", rank = "DialogRoot/_D_Act2087Rank(Clone)";
        const string overflow = "DialogRoot/_D_ItemOverflow(Clone)/Main";
        const string chips = "DialogRoot/_D_Top_Act2085GetChip(Clone)/Main_01/Scroll View/Viewport/Content/_Act2085ChipListItem(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. OpenCalendar,
            $"tap {Line1}2085", $"tap {Calendar}/Main/_Activity_2085_01(Clone)/ButtonGetChip", $"tap {chips}/ButtonGold", "show AlertRoot", yes, "wait 1",
            $"tap {chips}[1]/ButtonGold", yes, "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)", "tap DialogRoot/_D_JumpConfirm(Clone)/__BtnClose",
            "tap DialogRoot/_D_Top_Act2085GetChip(Clone)/__BtnClose",
            $"tap {Line1}2087", $"show {Calendar}/Main", $"tap {Calendar}/Main/_Activity_2087_01(Clone)/ButtonRank", "wait 1", $"show {rank}/Main_01",
            $"tap {rank}/Main_01/Inf/Icon", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {rank}/__BtnClose",
            $"tap {Line1}2089", $"tap {Calendar}/Main/_Activity_2089_01(Clone)/ButtonKillNum", "show DialogRoot/_D_Top_2089KillNum(Clone)/T_Main/Mid",
            "tap DialogRoot/_D_Top_2089KillNum(Clone)/T_Main/BtnOk", $"tap {Calendar}/Main/_Activity_2089_01(Clone)/ButtonRewardReview",
            "show DialogRoot/_D_Top_2089RewardReview(Clone)/Main", "tap DialogRoot/_D_Top_2089RewardReview(Clone)/Main/ButtonOk",
            $"tap {Line2}2097", $"tap {Calendar}/Main/_Activity_2097_01(Clone)/ButtonConvert", "wait 1", $"show {overflow}/Content",
            $"tap {overflow}/Content/Btn/ButtonCaptainPart", $"tap {overflow}/ButtonOk", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {overflow}/Content/Btn/ButtonShipPart", $"tap {overflow}/ButtonOk", "wait 1", $"show {Calendar}/Main", "show DialogRoot/_D_ItemOverflow(Clone)", "quit"]);
        var converted = output.LastIndexOf("_Activity_2097_01(Clone)");
        Assert.True(converted > 0, output);
        Assert.Contains("Text: \"确定花费100氪晶购买资源宝箱×1吗？\"", output);
        Assert.Matches(@"Text: ""指挥官，您的氪晶不足![\s\S]*__BtnRecharge: ""400""", output);
        Assert.Matches(@"TextScore: ""本国积分：1200""[\s\S]*TextName: ""Orion""\s+TextScore: ""1200""[\s\S]*TextName: ""Lyra""", output);
        Assert.Matches(@"TextNext: ""下一档个人积分：5000""[\s\S]*TextName: ""Orion""\s+TextRank: ""1""\s+TextCount: ""9000""", output);
        Assert.Contains("HintWithBg(Clone): \"与敌军舰队战斗，提升个人奖励等级\"", output);
        Assert.Contains("TextKillNum: \"星球战中已消耗敌方兵力：20M\"", output);
        Assert.Matches(@"TextTitle: ""成功讨伐一次本国阵型范围内的星卵""[\s\S]*TextTitle: ""成功讨伐一次本国阵型范围内的巨型星卵""", output);
        Assert.Matches(@"TextName: ""精华""\s+TextCount: ""70""[\s\S]*count: ""5""[\s\S]*count: ""2""", output);
        Assert.Contains("Text: \"没有溢出道具可用来兑换\"", output);
        Assert.Contains("TextEssence: \"拥有数量：50\"", output.Substring(converted));
        Assert.Contains("show failed: no active object DialogRoot/_D_ItemOverflow(Clone)", output.Substring(converted));
        Assert.DoesNotContain("Exception", output);
    }

    // While double recruit (2007) and the factory speed-up (2009) run (the test's copy starts them), the workshop's production
    // time is halved (10 minutes without) and the robot factory's team recruits 100 robots (50 without) for 3000 energy;
    // 2009's page shows its description.
    [Fact]
    public void Act2007And2009_DoubleTheRecruitAndHalveTheFactoryTime()
    {
        static string[] Enter(int pos) => [$"tap City/Scene/MainBuildings/Building_{pos:D3}/Building_{pos:D3}_0/Building_{pos:D3}_0_0",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1"];
        int port = StartTests.ServerWith("getActList.json", "\"aid\":2007,\"startts\":1700100000", "\"aid\":2007,\"startts\":1699990000",
            ("getActList.json", "\"aid\":2009,\"startts\":1700100000", "\"aid\":2009,\"startts\":1699990000"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", .. Enter(28),
            "tap DialogRoot/_D_Workshop(Clone)/Tab_2/Scroll View/Viewport/Content/_soldierProduceListItem(Clone)/normal/Button", "wait 1",
            "show DialogRoot/_D_WorkshopSelect(Clone)/Main/Mid_01", "key escape", "key escape", "wait 1", .. Enter(21),
            "show DialogRoot/_D_RobotFactory(Clone)/Tab_2", "key escape", "wait 1",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1", $"tap {Line2}2009", $"show {Calendar}/Main", "quit"]);
        Assert.Contains("TextTime: \"生产时间 00:05:00\"", output);
        Assert.Contains("Text: \"能源：3000/2000\"\n            Nub\n              Text: \"100\"", output);
        Assert.Contains("Text_desc: \"活动期间工厂生产时间减半\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    // The Act activities have classes of their own: GetClassName names no shared class for them, so the info and the page are
    // built as ActInfo_<aid> and _Activity_<aid>_UI.
    [Theory]
    [InlineData(2007, typeof(ActInfo_2007))]
    [InlineData(2008, typeof(ActInfo_2008))]
    [InlineData(2009, typeof(ActInfo_2009))]
    public void ActActivities_AreBuiltUnderTheirOwnNames(int aid, System.Type info)
    {
        Assert.Equal("", ActivityManager.GetClassName(aid));
        Assert.IsType(info, ActivityManager.CreateActivityInfoIns(aid));
        Assert.NotNull(System.Type.GetType($"_Activity_{aid}_UI, HotFix"));
    }

    // 2087's personal rewards are those of the player's reward level on the map's step; before the first level (or before
    // the ranking is fetched) there are none, and the ranking's reward icon tells how to earn them.
    [Fact]
    public void Act2087_PersonalRewardsFollowTheLevelAndTheMapStep()
    {
        Cfg.SupremacyReward.Init(new Dictionary<int, cfg_supremacy_reward>
        {
            [101] = new cfg_supremacy_reward { id = 101, lv = 1, step = 1, type = 2, reward = "20001|1" },
            [201] = new cfg_supremacy_reward { id = 201, lv = 1, step = 2, type = 2, reward = "20001|4,70001|1" },
        }, []);
        var act = new ActInfo_2087();
        act.InitInfo(new P_ActivityInfo { aid = 2087, now = 100, startts = 100, endts = 200, avalue = new Dictionary<string, object> { ["data"] = "{\"map_step\":2}" } });
        Assert.Empty(act.PersonRewards);
        act.RankData = new P_2087RankData { current_lv = 0 };
        Assert.Empty(act.PersonRewards);
        act.RankData.current_lv = 1;
        Assert.Equal([20001, 70001], act.PersonRewards.ConvertAll(item => item.id));
    }
}
