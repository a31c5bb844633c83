using System.Collections.Generic;
using System.Linq;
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

    // 2084 (overflow bonus) has no page of its own: while it runs, the world's buff bar opens the buffs, and the overflow buff
    // (13036, from getBuffInfo) tells the bonus of the activity's reply (avalue buff 20) in its description.
    [Fact]
    public void Act2084_TheOverflowBuffTellsTheActivitysBonus()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            "tap World/WorldWithoutCamera/pfb_WorldMainMenu/Buff/_buffAnchor0", "wait 1", "show DialogRoot/_D_Buff(Clone)", "quit"]);
        Assert.Matches(@"_txtName: ""资源溢出加成""\s+_txtTime: ""已激活""\s+_txtBuff: ""基地资源存储上限提升20%""", output);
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

    // The season: the quick buttons' season button shows while the season info says so; its dialog tells the next season's
    // times (getNextSeasonInfo), joining sends applyToJoinSeason and the tab says the player is in; the wandering planet's
    // rank button lists the season's rewards by rank (getSeasonEndReward).
    [Fact]
    public void SeasonTellsTheNextSeasonJoinsItAndListsItsRewards()
    {
        const string season = "DialogRoot/_D_SW_Season(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/SeasonButton", "wait 1",
            $"tap {season}/Btn_Tap/Btn_Tab1", $"show {season}/Main3", $"tap {season}/Main3/BtnJoin", "wait 1", $"show {season}/Main3",
            $"tap {season}/Btn_Tap/Btn_Tab2", $"tap {season}/Main1/BtnRank", "wait 1", "show DialogRoot/_D_SW_SeasonAward(Clone)/Main", "quit"]);
        var joined = output.LastIndexOf("Main3");
        Assert.True(joined > 0, output);
        Assert.Contains("开始时间：11月23日 00:40", output);
        Assert.Contains("BtnJoin", output.Substring(0, joined));
        Assert.Contains("JoinedTip: \"报名成功\"", output.Substring(joined));
        Assert.Matches(@"index: ""1""\s+member: ""50""\s+commander1: ""100""[\s\S]*index: ""2-3""\s+member: ""20""", output.Substring(joined));
        Assert.DoesNotContain("Exception", output);
    }

    // The season's state ranking (the wandering planet's state list, getSeasonLeagueRankList) lists the states of the war zone
    // in rank order, and a state opens its details: name, chief commander, declaration.
    [Fact]
    public void SeasonStateRankListsTheStatesAndOpensOne()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/SeasonButton", "wait 1",
            "tap DialogRoot/_D_SW_Season(Clone)/Main1/StateListButton", "wait 1", "show DialogRoot/_D_SW_StateRank(Clone)/ScrollView",
            "tap DialogRoot/_D_SW_StateRank(Clone)/ScrollView/Viewport/Content/StateRankItem(Clone)", "wait 1",
            "show DialogRoot/_D_SW_StateDetailInfo(Clone)", "quit"]);
        Assert.Matches(@"_index: ""1""\s+_server: ""第3战区""\s+_name: ""Orion State""[\s\S]*_index: ""2""\s+_server: ""第3战区""\s+_name: ""Lyra State""", output);
        Assert.Matches(@"_stateName: ""Orion State""\s+_stateInfo02: ""总司令：<Color=#00ffccff>Orion</Color>""[\s\S]*_stateAnnouncement: ""We hold the line.""", output);
        Assert.DoesNotContain("Exception", output);
    }

    // The season's key search (2109, its own tab): the free pool gives keys (takeAct2109FreePoolKey) and the tab moves on to the
    // player's own pool, whose exchange the player's resources don't cover: the game's resource prompt. The tab's rank button
    // lists the states by their submitted keys (getAct2109SubmitRank), named from the server's league list.
    [Fact]
    public void SeasonKeySearchTakesTheFreeKeysAndChecksTheResources()
    {
        const string keys = "DialogRoot/_D_SW_Season(Clone)/Main4";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/SeasonButton", "wait 1",
            "tap DialogRoot/_D_SW_Season(Clone)/Btn_Tap/Btn_Tab3", $"tap {keys}/Layout/Inf_01_01/Button",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"show {keys}", $"tap {keys}/Layout/Inf_01_02/ButtonSubmitRes", "wait 1",
            "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "tap DialogRoot/_D_SW_Season(Clone)/CloseBtn/ButtonKeyRank", "wait 1",
            "show DialogRoot/_D_SW_StateKeyRank(Clone)", "quit"]);
        Assert.Contains("HintWithBg(Clone): \"获得密钥x2\"", output);
        Assert.Matches(@"TextRank: ""1""\s+TextState: ""Orion""\s+TextKeyNum: ""12""\s+TextScore: ""1200""\s+[\s\S]*TextRank: ""2""\s+TextState: ""Lyra""", output);
        Assert.Matches(@"SliderExchange\s+Text: ""10/10""[\s\S]*TextMetal: ""x100K""[\s\S]*TextKeyCount: ""x6""", output);
        Assert.Contains("指挥官，您的晶体不足！", output);
        Assert.DoesNotContain("Exception", output);
    }

    // The key search's weekly rewards: a tier whose fixed keys are reached is taken (get2109WeekReward) and shows as got; a
    // tier not reached stays closed.
    [Fact]
    public void SeasonKeyRewardsTakeAReachedTier()
    {
        const string rewards = "DialogRoot/_D_SW_KeySubmitReward(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/SeasonButton", "wait 1",
            "tap DialogRoot/_D_SW_Season(Clone)/Btn_Tap/Btn_Tab3", "tap DialogRoot/_D_SW_Season(Clone)/Main4/Layout/Inf_03/Image/ButtonKeyReward",
            $"show {rewards}", $"tap {rewards}/Main/Scroll View/Viewport/Content/_Act2109RewardsItem(Clone)/BtnGet", "wait 1", $"show {rewards}", "quit"]);
        var taken = output.LastIndexOf("_D_SW_KeySubmitReward(Clone)");
        Assert.True(taken > 0, output);
        Assert.Matches(@"TextPro: ""<Color=#00ff00>6</Color>/5""\s+BtnGet[\s\S]*TextPro: ""<Color=#00ff00>6</Color>/10""\s+UnGet", output.Substring(0, taken));
        Assert.Matches(@"TextPro: ""<Color=#00ff00>6</Color>/5""\s+Got[\s\S]*TextPro: ""<Color=#00ff00>6</Color>/10""\s+UnGet", output.Substring(taken));
        Assert.DoesNotContain("Exception", output);
    }

    // A key pool's exchange cost is the row whose range holds the keys left; the pool's rows are read from its last one back.
    [Fact]
    public void Act2109_ExchangeCostFollowsTheKeysLeft()
    {
        var data = new DataActivity2109();
        data.Init([], [], [new cfg_act_2109_key_pool { type = 2, pool_num = 5, need_items = "2|300" }, new cfg_act_2109_key_pool { type = 2, pool_num = 10, need_items = "2|100" }]);
        Assert.Equal(100, data.GetExchangeCost(2, 10)[0].count);
        Assert.Equal(300, data.GetExchangeCost(2, 11)[0].count);
        Assert.Null(data.GetExchangeCost(2, 16));
        Assert.Equal(15, data.GetPoolMaxCount(2));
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
    // 2115's board: nine cards, the drawn one (pos 2) face up from the activity's pool. A face-down card sends
    // drawAct2115Pool with its place, turns up the reply's new pool entry and the ticket is spent.
    [Fact]
    public void Act2115_DrawTurnsACardAndSpendsTheTicket()
    {
        var page = $"{Calendar}/Main/_Activity_2115_01(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line2/Viewport/Content/2115", $"show {page}",
            $"tap {page}/IconMid/Scroll View/Viewport/Content/_Act2115DrawItem(Clone)/Free", "wait 2", $"show {page}", "quit"]);
        var drawn = output.LastIndexOf("_Activity_2115_01(Clone)");
        Assert.True(drawn > 0, output);
        Assert.Matches(@"Content\s+_Act2115DrawItem\(Clone\)\s+Free\s+_Act2115DrawItem\(Clone\)\s+Busy\s+Img_icon\s+qua\s+Text_num: ""1""", output.Substring(0, drawn));
        Assert.Matches(@"Content\s+_Act2115DrawItem\(Clone\)\s+Busy\s+Img_icon\s+qua\s+Text_num: ""2""", output.Substring(drawn)); // pool entry 1, 20001|2
        Assert.Matches(@"ImageIcon\s+Button\s+Text: ""0""", output.Substring(drawn));
        Assert.DoesNotContain("Exception", output);
    }

    // 2113's gift: buying before a gift is chosen shows the game's tip; with each shelf filled the buy asks to confirm
    // the gift's price, sends createAct2113PayOrder and hands the order to the platform, whose purchase is never paid.
    [Fact]
    public void Act2113_BuyNeedsEveryShelfAndGoesToThePlatformsPayment()
    {
        var page = $"{Calendar}/Main/_Activity_2113_01(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line2/Viewport/Content/2113", $"tap {page}/ButtonBuy", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {page}/01/CommodityList/01/ButtonSelect", $"tap {page}/02/CommodityList/02/ButtonSelect",
            $"tap {page}/03/CommodityList/01/ButtonSelect", $"tap {page}/03/CommodityList/03/ButtonSelect", $"show {page}/ButtonBuy",
            $"tap {page}/ButtonBuy", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", "show AlertSelect(Clone)", "quit"]);
        Assert.Contains("HintWithBg(Clone): \"礼物货柜须选购1件商品\"", output);
        Assert.Contains("Text: \"确定以￥6价格购买礼包组合?\"", output);
        Assert.Contains("Text: \"Purchase?\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    // 2118's firecrackers: lighting one without a firecracker shows the game's alert; making one sends act2118MakeFirecracker
    // and spends the three materials, lighting it sends act2118FireFirecracker and the reply's points fill the slider.
    [Fact]
    public void Act2118_MakesAFirecrackerAndLightsIt()
    {
        var page = $"{Calendar}/Main/_Activity_2118_01(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line2/Viewport/Content/2118", $"tap {page}/Min_01/FireCrackers/Ani/baozu", "show Alert",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {page}/Min_01/Btn_makeFire", "wait 1", $"show {page}",
            $"tap {page}/Min_01/FireCrackers/Ani/baozu", "wait 1", $"show {page}", "quit"]);
        var lit = output.LastIndexOf("_Activity_2118_01(Clone)");
        Assert.True(lit > 0, output);
        Assert.Contains("Text: \"<color=#00FF33FF>爆竹</color>不足1\"", output);
        Assert.Matches(@"Text_fireNum: ""当前拥有爆竹：1""\s+Icon1\s+Text: ""拥有:0""", output.Substring(0, lit));
        Assert.Contains("TextValue: \"20/100\"", output.Substring(0, lit));
        Assert.Contains("Text_fireNum: \"当前拥有爆竹：0\"", output.Substring(lit));
        Assert.Contains("TextValue: \"40/100\"", output.Substring(lit));
        Assert.DoesNotContain("Exception", output);
    }

    // 2118's gift shop, once destroyed, takes its listeners with it: a later shop update reaches no list of the dead dialog.
    [Fact]
    public void Act2118_TheDestroyedGiftShopNoLongerHearsShopUpdates()
    {
        var update = EventCenter.Instance.Update2118ShopInfo;
        int Listeners() => ((System.Delegate)typeof(JDEvent).GetField("_action", System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Instance).GetValue(update))?.GetInvocationList().Length ?? 0;
        int before = Listeners();
        var go = new UnityEngine.GameObject("_D_Top_2118BuyFirecracker");
        UnityEngine.GameObject.CreatePlaceholder("Main_01", go.transform);
        UnityEngine.GameObject.CreatePlaceholder("Bg_InterfaceMask", go.transform);
        go.AddBehaviour<_D_Top_2118BuyFirecracker>().DoCreate();
        Assert.Equal(before + 1, Listeners());
        UnityEngine.Object.Destroy(go);
        UnityEngine.EngineLoop.Frame();
        Assert.Equal(before, Listeners());
    }

    // 2108 (the ruins): its page counts down and shows the flagship's three empty module slots; its missions list the done
    // score mission with its claim first; claiming sends getAct2108TaskReward and the reply moves it, got, behind the running one.
    [Fact]
    public void Act2108_ClaimsADoneScoreMission()
    {
        var page = $"{Calendar}/Main/_Activity_2108_01(Clone)";
        const string missions = "DialogRoot/_D_Top_2108Mission(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line2/Viewport/Content/2108", $"show {page}", $"tap {page}/ButtonMission", "wait 1",
            $"show {missions}", $"tap {missions}/Main/Tab01/Mask/MissionPanel/ScrollView2/Viewport/Content/_Act2108MissionItem(Clone)/BtnGet",
            "wait 1", $"show {missions}", "quit"]);
        var claimed = output.LastIndexOf("_D_Top_2108Mission(Clone)\n");
        Assert.True(claimed > 0, output);
        Assert.Matches(@"TextCountDown: ""活动倒计时 [\d:]+""[\s\S]*Equip01\s+Star\s+Empty\s+Equip02", output);
        Assert.Matches(@"TextName: ""击败海盗""\s+TextPro: ""<Color=#00ff00>1</Color>/1""\s+BtnGet[\s\S]*?TextName: ""击败精英海盗""[\s\S]*?UnGet",
            output.Substring(0, claimed));
        Assert.Matches(@"TextName: ""击败精英海盗""\s+TextPro: ""<Color=#00ff00>2</Color>/5""\s+UnGet[\s\S]*?TextName: ""击败海盗""[\s\S]*?Got",
            output.Substring(claimed));
        Assert.DoesNotContain("Exception", output);
    }

    // 2110's boss hunt: the bosses found, the player's own first; refreshing one's level asks with the free refreshes left,
    // sends refreshAct2110BossLv and the reply's boss takes its place. With no prism core the core panel offers none to open.
    // The shop exchanges the one-time offer (buyAct2110Shop: 30 energy less 20), which then shows as got; the dear one can't.
    [Fact]
    public void Act2110_RefreshesAFoundBossesLevel()
    {
        var page = $"{Calendar}/Main/_Activity_2110_01(Clone)";
        const string shop = "DialogRoot/_D_Top_2110Exchange(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line1/Viewport/Content/2110", $"show {page}",
            $"tap {page}/Main_01/Mid_02/Scroll View/Viewport/Content/_2110SearchBossItem(Clone)/ButtonRefresh", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {page}/Main_01/Mid_02",
            $"tap {page}/Main_01/ButtonCore", $"show {page}/Main_Tips02",
            $"tap {page}/Main_01/ButtonShop", $"tap {shop}/Main/Scroll View/Viewport/Content/_Act2110ExchangeItem(Clone)/BtnExchange", "wait 1",
            $"show {shop}", "quit"]);
        var refreshed = output.LastIndexOf("Mid_02\n");
        Assert.True(refreshed > 0, output);
        Assert.Matches(@"TextName: ""Lv.5 Prism Dreadnought""\s+TextFinder: ""Commander""[\s\S]*?TextName: ""Lv.6 Prism Dreadnought""\s+TextFinder: ""Orion""", output.Substring(0, refreshed));
        Assert.Contains("Text: \"还剩5次免费刷新，是否刷新Boss等级？\"", output);
        Assert.Matches(@"TextName: ""Lv.6 Prism Dreadnought""\s+TextFinder: ""Commander""[\s\S]*?Text_solider: ""12K/12K""", output.Substring(refreshed));
        Assert.Contains("Text: \"还可开启0个棱镜核心\"", output.Substring(refreshed));
        Assert.Matches(@"TextCount: ""拥有数量：10""[\s\S]*?""x2""[\s\S]*?""<color=#ff0000>10</color>/20""\s+BtnExchange\s+TextDesc: ""还可兑换0次""\s+ObjGot" +
            @"[\s\S]*?""x1""[\s\S]*?""<color=#ff0000>10</color>/50""\s+TextDesc: """"\s+UnExchange", output.Substring(refreshed));
        Assert.DoesNotContain("Exception", output);
    }

    // 2110's attack from a chat link (the test's copy of the replies: Vega's chat line carries her room 3's link, the player
    // holds 10 of the stamina item 70089, getActDetail answers 2110 with the joined room): the link joins the room
    // (joinAct2110BossRoom, 2 stamina), the world opens and the boss dialog shows the room's boss; its challenge sends a fleet
    // (atkAct2110Boss, 2 more stamina: the bag's other tab shows 6 left).
    [Fact]
    public void Act2110_AChatLinkJoinsABossRoomWhoseDialogAttacks()
    {
        const string talk = "DialogRoot/_D_Talk(Clone)", boss = "DialogRoot/_D_Top_2110Boss(Clone)", fleet = "DialogRoot/_D_FleetAction_base(Clone)";
        int port = StartTests.ServerWith("op17-1.json", "Anyone for the rebels?", "<MixType=Link Color=#00FF00FF Url=2110|20002&3&1700200000>Help me hunt the boss!</MixType>",
            ("getBagAllInfo.json", "{\"itemid\":70039,\"count\":30}", "{\"itemid\":70039,\"count\":30},{\"itemid\":70089,\"count\":10}"),
            ("getActDetail.json", "{\"aid\":2054,\"startts\":1699990000,\"endts\":1700600000,\"avalue\":{\"do_number\":10,\"get_reward\":1,\"tid\":1,\"finished\":1}}",
                "{\"aid\":2110,\"startts\":1699990000,\"endts\":1700600000,\"avalue\":{\"data\":\"{\\\"room_list\\\":[{\\\"room_id\\\":3,\\\"create_uid\\\":20002," +
                "\\\"create_user_name\\\":\\\"Vega\\\",\\\"hp\\\":9000,\\\"hp_max\\\":12000,\\\"status\\\":0,\\\"end_ts\\\":1700200000,\\\"castle_id\\\":1125135," +
                "\\\"boss_id\\\":2,\\\"join_ticket\\\":7}],\\\"shop_info\\\":[],\\\"join_room_history\\\":[3]}\"}}"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Bars/Chat/Image", "wait 1",
            $"tap {talk}/MainWorld/Viewport/Content/ListItemModelOther(Clone)[1]/Chat/Img_bg/Text_msg", "wait 6", $"show {boss}",
            $"tap {boss}/Main/BtnChallenge", $"tap {fleet}/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/Content/FleetRoot(Clone)/pfb_Action_Fleet(Clone)/_btnInAction",
            $"tap {fleet}/_btnAction", "wait 1", "show DialogRoot", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Bag",
            "tap DialogRoot/_D_Bag(Clone)/Btn_Tap/Btn_03", "wait 1", "show DialogRoot/_D_Bag(Clone)/Tap_T1", "quit"]);
        Assert.Matches(@"_txtTarget: ""Lv.6 Prism Dreadnought""\s+_txtPosition: ""坐标:\[125,135\]""[\s\S]*?TextLeftHp: ""BOSS剩余兵力:<Color=#ffff66>9000</Color>/12K""" +
            @"[\s\S]*?Text: ""<color=#52d86b>8</color>/24""", output);
        Assert.Contains("DialogRoot\nTap_T1", output);
        Assert.Matches(@"CountText: ""×30""\s+List_01\(Clone\)\s+Prop\s+ImageIcon\s+ImageQua\s+CountText: ""×6""", output);
        Assert.DoesNotContain("Exception", output);
    }

    // 2117's dead star: the player's state's target planet and the corrupted fleets' attacks on bases, lowest level first;
    // a base's button goes to it on the world map.
    [Fact]
    public void Act2117_ListsTheAttackedBasesAndGoesToOne()
    {
        var page = $"{Calendar}/Main/_Activity_2117_01(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line1/Viewport/Content/2117", $"show {page}",
            $"tap {page}/Main_01/Mid/Scroll View/Viewport/Content/_Act2117BaseItem(Clone)/Button", "wait 5", "show World/WorldWithoutCamera/pfb_WorldMainMenu", "quit"]);
        Assert.Matches(@"Text: ""Commander""\s+Base\s+Text: ""\[150,150\]""[\s\S]*Text: ""Orion""\s+Base\s+Text: ""\[60,70\]""", output);
        Assert.Contains("本势力目标星球为<Color=#ffcc00>Vega Fort</Color>，坐标:[130,140]", output);
        Assert.Contains("_txtPosition: \"坐标 [150,150]\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    // A ranking (2021): its users in rank order; its reward panel lets the player take the tier of their own rank
    // (getActRankReward), and a tier not reached stays closed.
    [Fact]
    public void ActivityRank_ListsTheRankingAndTakesTheOwnTiersReward()
    {
        var page = $"{Calendar}/Main/_Activity_Rank_01(Clone)";
        var tiers = $"{page}/MainView/_Activity_Rank_01_Inf(Clone)/Scrollview";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton", "wait 1",
            $"tap {Calendar}/Scroll View/Viewport/Menu/Line1/Viewport/Content/2021", $"tap {page}/Btn_reward", $"show {page}",
            $"tap {tiers}/Viewport/Content/_ActRankRewards(Clone)/Btn_get", "wait 1", $"show {tiers}", "quit"]);
        var taken = output.LastIndexOf("Scrollview");
        Assert.True(taken > 0, output);
        Assert.Matches(@"Text_name: ""Commander""\s+Text_count: ""42""\s+Text_reward: ""1""", output);
        Assert.Contains("Text_title: \"建设排行\"", output);
        Assert.Contains("Text: \"领取\"", output.Substring(0, taken));
        Assert.Matches(@"Text_rank: ""第1名""\s+Text_reward: ""合金箱x5""\s+Text_desc: ""[^""]*""\s+Btn_get\s+Text: ""已领取""", output.Substring(taken));
        Assert.Matches(@"Text_rank: ""第2-10名""\s+Text_reward: ""合金箱x2""\s+Text_desc: ""[^""]*""\s+Btn_get\s+Text: ""未达成""", output.Substring(taken));
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("AlertError", output);
    }

    // A ranking's tier is the one whose rank range holds the rank; 0 outside every tier.
    [Theory]
    [InlineData(1, 1)]
    [InlineData(2, 2)]
    [InlineData(10, 2)]
    [InlineData(11, 0)]
    public void ActivityRank_TierHoldsTheRank(int rank, int tier)
    {
        var act = new ActInfo_ActivityRank();
        act._rewardData = [new P_RewardData { id = 1, min_rank = 1, max_rank = 1 }, new P_RewardData { id = 2, min_rank = 2, max_rank = 10 }];
        Assert.Equal(tier, act.GetRankLv(rank));
    }

    // 2115's drawn card is the pool entry the reply adds; when the reply empties the board, the first entry not yet
    // drawn; any other reply is refused.
    [Fact]
    public void Act2115_TheDrawnEntryIsTheOneTheReplyAdds()
    {
        var data = new DataActivity2115();
        data.Init([], [], new Dictionary<int, cfg_act_2115_pool> { [1] = new() { id = 1 }, [2] = new() { id = 2 }, [3] = new() { id = 3 } });
        List<P_2115PoolItem> before = [new() { id = 2, pos = 2 }];
        Assert.Equal(1, data.GetNewPoolId(before, [new() { id = 2, pos = 2 }, new() { id = 1, pos = 1 }]));
        Assert.Equal(1, data.GetNewPoolId(before, []));
        Assert.Throws<System.Exception>(() => data.GetNewPoolId(before, [new() { id = 3, pos = 1 }]));
    }

    // The activity pages from the calendar, opened from the world map (where 2010, running, tags the castle's production as
    // doubled, Act.PlanetGen): the notices 2040, 2041, 2057, 2053 and 2010 show their description; 2050 ranks on the rank
    // prefab; 2068's banquet (getBlackHoleBanquetInfo) tells its draws and prizes; 2071's shop lists the offers up to its
    // step 1 and buying one (buyAct2071AdvancedShopItem) spends 10 of the 30 badges; 2051's ship opens its card. 2046's box
    // short of experience tells so; its done mission's reward (getAct2046MissionReward) fills it and it opens (openAct2046Box)
    // to the next level. 2047's good dearer than the points tells so; buying one (buyAct2047Item) takes the points of the
    // reply, and the good bought up tells so.
    [Fact]
    public void Act2010To2071_ThePagesOpenFromTheCalendarAndDoTheirWork()
    {
        string menu = $"{Calendar}/Scroll View/Viewport/Menu", main = $"{Calendar}/Main", shop = "DialogRoot/_D_RebelBattle_Shop3(Clone)",
            act2046 = $"{main}/_Activity_2046_01(Clone)", box = $"{act2046}/Box", goods = $"{main}/_Activity_2047_01(Clone)/Goods/Viewport/Content/_Act2047GoodsItem(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            "show World/WorldWithoutCamera/UnitAnchor/PFB_world_npc_YING01/UIroot", "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/ActivityButton",
            "wait 1", .. new[] { "Line2/Viewport/Content/2040", "Line2/Viewport/Content/2041", "Line2/Viewport/Content/2057", "Line1/Viewport/Content/2053",
            "Line2/Viewport/Content/2010", "Line1/Viewport/Content/2050" }.SelectMany(a => new[] { $"tap {menu}/{a}", $"show {main}" }),
            $"tap {menu}/Line1/Viewport/Content/2068", $"tap {main}/_Activity_2068_01(Clone)/ButtonBanquet", "wait 1", "show DialogRoot/_D_BlackHoleBattle_Banquet(Clone)",
            "tap DialogRoot/_D_BlackHoleBattle_Banquet(Clone)/CloseBtn", $"tap {menu}/Line1/Viewport/Content/2071", $"tap {main}/_Activity_2071_01(Clone)/ButtonShop",
            "wait 1", $"show {shop}", $"tap {shop}/Content/ListModel(Clone)/_btnBuy", "tap DialogRoot/_D_RebelShop_Buy(Clone)/_btnBuy", "wait 1", $"show {shop}/_itemName",
            $"tap {shop}/CloseButton", $"tap {menu}/Line1/Viewport/Content/2051", $"show {main}", $"tap {main}/_Activity_2051_01(Clone)/Ship/Icon", "wait 2",
            "show DialogRoot/_D_2051ShipShow(Clone)/AirShip/CardPart", "key escape", $"tap {menu}/Line2/Viewport/Content/2046", $"tap {box}/ButtonOpen",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {act2046}/Missions/Viewport/Content/_Act2046MissionItem(Clone)/BtnGet", "wait 1", $"show {act2046}",
            $"tap {box}/ButtonOpen", "wait 1", $"show {box}", $"tap {menu}/Line2/Viewport/Content/2047", $"tap {goods}[1]/BtnBuy", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {goods}/BtnBuy", "wait 1", $"show {main}/_Activity_2047_01(Clone)", $"tap {goods}/BtnBuy", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "quit"]);
        Assert.Matches(@"NpcPlanetPrdc\(Clone\)[\s\S]*?_TagBuff\s+_TextBuff: ""翻倍活动""", output);
        foreach (var desc in new[] { "活动期间占领的矿区受到保护", "活动期间新的星域开放", "活动期间科技研究更快", "新版本已上线，感谢指挥官的支持", "活动期间占领的星球产出翻倍" })
            Assert.Contains($"Text_desc: \"{desc}\"", output);
        Assert.Matches(@"Text_name: ""Orion""\s+Text_count: ""900""[\s\S]*Text_name: ""Commander""\s+Text_count: ""300""", output);
        Assert.Contains("当前剩余抽卡次数：2", output);
        Assert.Contains("_prizeItem(Clone): \"<Color=#00ffccff>Orion</Color> 获得 <Color=#00CCFFFF>合金箱 x1</Color>\"", output);
        Assert.Matches(@"_itemName: ""暴动徽章 x30""[\s\S]*_name: ""合金箱""[\s\S]*_name: ""资源宝箱x2""", output);
        Assert.DoesNotContain("基础材料", output); // the step 2 offer
        Assert.Contains("_itemName: \"暴动徽章 x20\"", output);
        Assert.Contains("TextShipName: \"Destroyer\"", output);
        Assert.Contains("TextName: \"<color=#00CCFFFF>Destroyer</color>\"", output);
        Assert.Contains("HintWithBg(Clone): \"宝箱经验数量不足40/100\"", output);
        Assert.Matches(@"TextExp: ""100/100""[\s\S]*TextName: ""建造任意建筑3次""\s+TextPro: ""3/3""\s+Got\s[\s\S]*TextName: ""击败海盗5次""\s+TextPro: ""1/5""\s+BtnGo", output);
        Assert.Matches(@"TextName: ""Lv.2新春百宝箱""\s+TextExp: ""0/200""", output);
        Assert.Contains("HintWithBg(Clone): \"积分数量不足50/80\"", output);
        Assert.Matches(@"TextPoint: ""积分 20""[\s\S]*TextName: ""合金箱x2""\s+TextCost: ""30""\s+TextLimit: ""0/1""", output);
        Assert.Contains("HintWithBg(Clone): \"购买次数已达上限\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    // 2040's mines are the planets of its avalue; the mine panel's protection rests on it.
    [Fact]
    public void Act2040_ProtectsTheMinesOfItsList()
    {
        var act = new ActInfo_2040();
        act.InitInfo(new P_ActivityInfo { aid = 2040, avalue = new Dictionary<string, object> { ["planet_ids"] = "[1001001,1120130]" } });
        Assert.True(act.CheckMineInAction(1120130));
        Assert.False(act.CheckMineInAction(1120131));
    }

    // 2046's box needs the experience of its level's row in the activity's step; the levels above 4 take level 4's row.
    [Theory]
    [InlineData(0, 1, 0)]
    [InlineData(1, 1, 100)]
    [InlineData(6, 1, 400)]
    [InlineData(1, 3, 150)]
    public void Act2046_TheBoxNeedsItsLevelsExperience(int level, int step, int needExp)
    {
        var box = new DataActivity2046Box();
        box.Init(new Dictionary<int, cfg_act_2046_box> { [1] = new() { id = 1, level = 1, need_exp = 100, min_step = 1, max_step = 2 },
            [2] = new() { id = 2, level = 4, need_exp = 400, min_step = 1, max_step = 2 }, [3] = new() { id = 3, level = 1, need_exp = 150, min_step = 3, max_step = 9 } });
        Assert.Equal(needExp, box.GetNeedExp(level, step));
    }

    // 2047's good is bought while it isn't bought up and the points cover its cost.
    [Theory]
    [InlineData(0, 50, true)]
    [InlineData(1, 50, false)]
    [InlineData(0, 29, false)]
    public void Act2047_BuyingNeedsTheCountLeftAndThePoints(int bought, int points, bool canBuy)
    {
        var act = new ActInfo_2047();
        act.State.point = points;
        Assert.Equal(canBuy, act.CanBuy(new Act2047BuyInfo { cost = 30, already_buy = bought, buy_count = 1 }));
    }

    // 2108's upgrade previews a copy of the module at its next level; the copy keeps the module's skill.
    [Fact]
    public void Act2108_AModulesCopyKeepsItsSkill() => Assert.Equal(7, new P_2108ModuleInfo { lv = 2, skill_id = 7 }.Clone().skill_id);
}
