using System.Collections.Generic;
using Xunit;

// League and country, from the city's main menu.
public class LeagueTests
{
    // Out of a league, the state button opens the join list with the stand-in's two leagues (their level, commander, members
    // of the level's population, language); creating one with a name that is not three letters shows the game's alert, and
    // joining one sends the join, whose reply without the league's detail leaves the application waiting for approval. Creating
    // one with a three-letter name asks for its cost and sends the create: the krypton leaves the bag and the new league's country
    // opens (the stand-in's getLeagueInfo from its second ask on).
    [Fact]
    public void StateButtonListsTheLeaguesToJoinAndCreatesOne()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 1", "show DialogRoot/_D_JoinLeagueList(Clone)",
            "tap DialogRoot/_D_JoinLeagueList(Clone)/Button/BtnCreate", "wait 1",
            "type DialogRoot/_D_Top_CreateLeague(Clone)/content/Input/InputField abcd", "tap DialogRoot/_D_Top_CreateLeague(Clone)/content/BtnCreate",
            "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", "key escape", "wait 1",
            "tap DialogRoot/_D_JoinLeagueList(Clone)/Tab/List/Viewport/Content/_JoinLeagueItem(Clone)/BtnJoinIn", "wait 1",
            "show DialogRoot/_D_JoinLeagueList(Clone)/Tab", "tap DialogRoot/_D_JoinLeagueList(Clone)/Button/BtnCreate", "wait 1",
            "type DialogRoot/_D_Top_CreateLeague(Clone)/content/Input/InputField abc", "tap DialogRoot/_D_Top_CreateLeague(Clone)/content/BtnCreate",
            "wait 1", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", "show DialogRoot", "quit"]);
        Assert.Contains("TextName: \"Lv.3 Orion\"", output);
        Assert.Matches("TextCount: \"12/40\"\\s+TextLang: \"English\"\\s+BtnJoinIn", output);
        Assert.Contains("TextName: \"Lv.2 Lyra\"", output);
        Assert.Matches("TextCount: \"8/30\"\\s+TextLang: \"English\"\\s+BtnApplication", output);
        Assert.Contains("Text: \"请输入3个英文字符组成联盟名称\"", output);
        // joined without the league's detail in the reply: the application waits for approval
        Assert.Matches("TextName: \"Lv.3 Orion\"(\\s+\\w+: \"[^\"]*\")+\\s+BtnUnderApproval", output.Substring(output.IndexOf("请输入3个英文字符组成联盟名称")));
        // created: the name upper-cased in the cost prompt, the country of the new league, 400 of the player's 500 krypton spent
        Assert.Contains("Text: \"确定花费400氪晶创建联盟ABC吗？\"", ChatMailTests.Shown(output, "Alert"));
        var country = ChatMailTests.Shown(output, "DialogRoot");
        Assert.DoesNotContain("_D_JoinLeagueList", country);
        Assert.Contains("Text_Title: \"ABC\"", country);
        Assert.Contains("TextMemberCount: \"成员：<Color=#66e0ff>1/20</Color>\"", country);
        Assert.Contains("__BtnRecharge: \"100\"", country);
        Assert.DoesNotContain("Exception", output);
    }

    // The stand-in's second server holds the commander in a league (its replies/2/): the login goes there from the server list.
    static readonly string[] InALeague = ["tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer", "wait 1",
        "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer", .. StartTests.SignIn, "wait 10"];
    const string Country = "DialogRoot/_D_Country(Clone)", Help = "DialogRoot/_D_StateHelp(Clone)";
    static readonly string[] Setting = [$"tap {Country}/Main/Icon/Text/TextMainLanguage/BtnSetting", "wait 1",
        "tap DialogRoot/_D_Top_CountrySetting(Clone)/Main/Main/BtnMainLang", "wait 1"];

    // In a league, the state button opens the country: its name, commander, members of the level's population. The help bar
    // counts the allies' two requests, and the country's help button lists them; helping one takes it off the list and adds
    // the reply's score to the day's help score. The commander hands the command to the vice commander (the one candidate):
    // the transfer button is gone. The league's main language is changed by the commander (modifyLeagueLanguage), and refused
    // to him once he is no longer the commander.
    [Fact]
    public void CountryShowsTheLeagueAndAnAllyIsHelped()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague, "show Loading/pfb_MainMenuBottom/Canvas/Menu/_btnStateHelp",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2", $"show {Country}",
            .. Setting, "tap DialogRoot/_D_Top_LeagueLanguage(Clone)/Main/Main/Scroll View/Viewport/Content/Chinese/ButtonDefault",
            "tap DialogRoot/_D_Top_LeagueLanguage(Clone)/Main/BtnSave", "wait 1", "tap Alert/League/Main/Button/BtnYes", "wait 1",
            "tap DialogRoot/_D_Top_CountrySetting(Clone)/Main/BtnCancel", "wait 1", $"show {Country}/Main/Icon/Text",
            $"tap {Country}/Main/Button/BtnHelp", "wait 1", $"show {Help}",
            $"tap {Help}/OtherInf/Viewport/Content/StateHelpItem(Clone)/HelpBtn", "wait 1", $"show {Help}", "key escape", "wait 1",
            $"show {Country}/BtnTransfer", $"tap {Country}/BtnTransfer", "wait 1", "show DialogRoot/_D_Top_LeaderInherit(Clone)/Main/Main",
            "tap DialogRoot/_D_Top_LeaderInherit(Clone)/Main/Button/Button", "wait 1", $"show {Country}", .. Setting, "show Alert", "quit"]);
        Assert.Contains("_numStateHelp: \"2\"", output);
        var country = ChatMailTests.Shown(output, "_D_Country(Clone)");
        Assert.Contains("Text_Title: \"Orion\"", country);
        Assert.Contains("TextCommander: \"司令：<Color=#ffcc00>Commander</Color>\"", country);
        Assert.Contains("TextMemberCount: \"成员：<Color=#66e0ff>3/40</Color>\"", country);
        var before = output.Substring(output.IndexOf("\n_D_StateHelp(Clone)\n"));
        Assert.Contains("itemName: \"<color=#00CCFFFF>Vega</color> Lv.1 晶体开采\"", before);
        Assert.Contains("itemName: \"<color=#00CCFFFF>Deneb</color> Lv.2 晶体开采\"", before);
        Assert.Contains("Text: \"100/2000\"", before);
        var after = ChatMailTests.Shown(output, "_D_StateHelp(Clone)");
        Assert.DoesNotContain("Vega", after);
        Assert.Contains("Deneb", after);
        Assert.Contains("Text: \"120/2000\"", after);
        Assert.Contains("\nBtnTransfer\n", output);
        var candidates = ChatMailTests.Shown(output, "Main");
        Assert.Contains("TextName: \"Vega\"", candidates);
        Assert.Contains("ShipName: \"副司令\"", candidates);
        Assert.DoesNotContain("BtnTransfer", ChatMailTests.Shown(output, "_D_Country(Clone)"));
        Assert.Contains("TextMainLanguage: \"主语言：<Color=#66e0ff>简体中文</Color>\"", output);
        Assert.Contains("Text: \"您不是司令，无权变更\"", ChatMailTests.Shown(output, "Alert"));
        Assert.DoesNotContain("Exception", output);
    }

    // From the country: the state war lists the league's two base wars (attacker and defender, the time left); a state gift is
    // opened and shows its reward; a glory build sends the build and the day's builds left go down; the state ranks list the
    // city battle's leaders and the player's rank against the three reward steps.
    [Fact]
    public void StateWarGiftsAndGloryFromTheCountry()
    {
        const string Gift = "DialogRoot/_D_StateGift(Clone)/Main", Glory = "DialogRoot/_D_StateGlory(Clone)/Main_01";
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague,
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2",
            $"tap {Country}/Main/Button/BtnBattles/BtnBattle", "wait 1", "show DialogRoot/_D_StateWar(Clone)/Tab_01", "key escape", "wait 1",
            $"tap {Country}/Main/Button/BtnGifts/BtnGift", "wait 1", $"tap {Gift}/ScrollView/Viewport/Content/StateGiftItem(Clone)/Btn_open",
            "wait 1", $"show {Gift}", "key escape", "wait 1",
            $"tap {Country}/ButtonTactic", "wait 1", $"show {Glory}", $"tap {Glory}/ButtonBuild", "wait 2", $"show {Glory}", "key escape", "wait 1",
            $"tap {Country}/Main/Button/BtnRanks/BtnRankList", "wait 1", "show DialogRoot/_D_Top_Country_Rank(Clone)", "quit"]);
        var war = ChatMailTests.Shown(output, "Tab_01");
        Assert.Matches("Text_name: \"Lv.30 Vega\"\\s+Text_soldier: \"5000\"", war);
        Assert.Contains("Text_name: \"Rigel\"", war);
        Assert.Matches("Text_time: \"倒计时 (01:00:00|00:59:[0-5]\\d)\"", war); // the hour counts down as the run goes
        Assert.Contains("Text_name: \"Commander\"", war);
        var gift = ChatMailTests.Shown(output, "Main");
        Assert.Matches("Text_name: \"资源宝箱\"\\s+Text_reward: \"<color=#\\w+>帮助积分x5</color>", gift);
        Assert.Contains("Text_getLimit: \"领取上限：<Color=#00ff00ff>1</Color>/300\"", gift);
        Assert.Contains("TextChallenge: \"Lv.1 国家挑战\n占领星球(<Color=#00ff00>1</Color>/2)\"", output);
        Assert.Contains("TextMedalCount: \"今日可捐赠次数（<color=#00ff33>8</color>/8）\"", output);
        Assert.Contains("TextMedalCount: \"今日可捐赠次数（<color=#00ff33>7</color>/8）\"", output.Substring(output.LastIndexOf("\nMain_01\n")));
        var ranks = ChatMailTests.Shown(output, "_D_Top_Country_Rank(Clone)");
        Assert.Matches("TextRank: \"1\"\\s+TextName: \"Vega\"\\s+TextCount: \"900\"", ranks);
        Assert.Matches("Rank: \"当前排名: 2\"\\s+Count: \"当前次数: 300次\"", ranks);
        Assert.Contains("Text: \"本周袭击成功1000次时可领取\"", ranks);
        Assert.DoesNotContain("Exception", output);
    }

    // A state war's detail button opens the wars at its target (getGroupInfoDetailByPos): both sides, their leagues, troops and
    // time left. On the player's own attack the call-backup button asks the chat for help (sendPlayGroupInfoToChat). Joining
    // another's war opens the fleet dialog: sending no fleet is refused with the game's hint; with the first fleet it is
    // sent (addToGroup) and the dialog closes. On the world map a league mate's base (Vega) under a summons shows the call
    // button: its _D_CallAllies (getSummonsInfo) tells the places left and the time, and heeding it moves the main base there
    // (acceptSummons).
    [Fact]
    public void StateWarDetailCallsForHelpAndJoinsAWar()
    {
        const string Join = "DialogRoot/_D_JoinBattle(Clone)/Content", Fleet = "DialogRoot/_D_FleetAction_base(Clone)",
            Detail = "DialogRoot/_D_StateWar(Clone)/Tab_01/ScrollView/Viewport/Content/WarBaseTypeItem(Clone)/stateWarItem/ListItemModel(Clone)/bg/Btn_detail", Call = "DialogRoot/_D_CallAllies(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague,
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2",
            $"tap {Country}/Main/Button/BtnBattles/BtnBattle", "wait 1", $"tap {Detail}", "wait 1", $"show {Join}",
            $"tap {Join}/warItem[1]/_btnCallBackup", "wait 1", "show DialogRoot/_D_Tips_CallBackup(Clone)",
            "tap DialogRoot/_D_Tips_CallBackup(Clone)/_btnSendMail", "wait 1", "show DialogRoot",
            $"tap {Detail}", "wait 1", $"tap {Join}/warItem/_btnEngage", "wait 1", $"show {Fleet}/_text_BattleType", $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {Fleet}/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/Content/FleetRoot(Clone)/pfb_Action_Fleet(Clone)/_btnInAction",
            $"tap {Fleet}/_btnAction", "wait 1", "show DialogRoot", "key escape", "key escape", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            "tap World/WorldWithoutCamera/UnitAnchor/PFB_world_player_UNITY04/UIroot/Button_CallAllies(Clone)", "wait 1", $"show {Call}",
            $"tap {Call}/_btnHeedCall", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "quit"]);
        var wars = ChatMailTests.Shown(output, "Content");
        Assert.Matches("_btnEngage: \"加入战役\"\\s+_playerBtn1: \"\\[攻\\]Vega\"\\s+_playerBtn2: \"\\[守\\]Rigel\"", wars);
        Assert.Matches("_txtLeagueName1: \"Orion\"\\s+_txtLeagueName2: \"Draco\"\\s+_timeInfo: \"(60:00|59:5\\d)\"", wars);
        Assert.Matches("_btnCallBackup\\s+_playerBtn1: \"\\[攻\\]Commander\"", wars);
        Assert.Contains("_txt_Front: \"我对Rigel<color=#ffdd20ff>[120,131]</color>发起了进攻，请求火力支援！\"", output);
        Assert.Contains("本次战斗还可发送3次", output);
        Assert.Contains("HintWithBg(Clone): \"请选择出征舰队\"", output);
        Assert.Contains("_text_BattleType: \"<color=#00FFFFFF>参与进攻</color>", output);
        var after = ChatMailTests.Shown(output, "DialogRoot");
        Assert.Contains("_D_StateWar(Clone)", after);
        Assert.DoesNotContain("_D_FleetAction_base", after);
        Assert.DoesNotContain("_D_Tips_CallBackup", output.Substring(output.IndexOf("\nDialogRoot\n")));
        Assert.Matches(@"_txtPlayerCount: ""本次召唤人数: <Color=#ffff66ff>3/5</Color>""\s+_txtTitle: ""响应召唤""\s+_txtLastTime: ""本次召唤持续时间: <Color=#00ff00ff>(60:00|59:\d\d)</Color>""", output); // the clock runs on through the world's loading
        Assert.Contains("Text: \"响应召唤将迁移主基地至该星区的随机位置,是否确定？\"", output);
        Assert.Contains("HintWithBg(Clone): \"指挥官，主基地已迁移至[123,134]\"", output);
        Assert.DoesNotContain("AlertError", output);
        Assert.DoesNotContain("Exception", output);
    }

    // The country's office button lists the officials: the commander and the vice commander in their slots, the other posts free
    // with an appoint button. A free vice commander's post offers the members below it (Deneb, a member); confirming the game's
    // question sends appointChief and Deneb fills the post. The privileges tab lists each right with the ranks that hold it.
    [Fact]
    public void OfficeAppointsAMemberToAFreePost()
    {
        const string Office = "DialogRoot/_D_Top_Country_Official(Clone)", Pos = "DialogRoot/_D_AppointPos(Clone)/Main/ScrollView/Viewport/Content";
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague,
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2", $"tap {Country}/Main/Button/BtnOffice", "wait 2",
            $"show {Office}/Tab_01", $"tap {Office}/Tab_01/Scroll View/Viewport/Content/01/01 (2)/Free/Btn_add", "wait 1", $"show {Pos}",
            $"tap {Pos}/_OfficialAppointItem2(Clone)/Btn", "wait 1", "show Alert", "tap Alert/is_craet/Main/Button/BtnYes", "wait 1",
            $"show {Office}/Tab_01/Scroll View/Viewport/Content/01", $"tap {Office}/Menu/Btn_02", "wait 1", $"show {Office}/Tab_02/List/01", "quit"]);
        var before = ChatMailTests.Shown(output, "Tab_01");
        Assert.Matches("Inf_01\\s+Busy\\s+Img_head\\s+Text_name: \"Commander\"", before);
        Assert.Matches("01 \\(1\\)\\s+Busy\\s+Img_head\\s+Text_name: \"Vega\"", before);
        Assert.Matches("01 \\(2\\)\\s+Free\\s+Btn_add", before);
        var members = ChatMailTests.Shown(output, "Content");
        Assert.Matches("Text_uchief: \"成员\"\\s+Text_name: \"Deneb\"\\s+Text_lv: \"Lv.12\"", members);
        Assert.DoesNotContain("Vega", members);
        Assert.Contains("Text: \"是否确认任命\"", ChatMailTests.Shown(output, "Alert"));
        Assert.Matches("01 \\(2\\)\\s+Busy\\s+Img_head\\s+Text_name: \"Deneb\"", ChatMailTests.Shown(output.Remove(output.LastIndexOf("\n01\n")), "01"));
        Assert.Equal("01\n  Text: \"修改公告\"\n  Check1\n  Check2", ChatMailTests.Shown(output, "01").TrimEnd());
        Assert.DoesNotContain("AlertError", output);
        Assert.DoesNotContain("Exception", output);
    }

    // Past chapter 3, the country's state mission button opens the league's missions: the store against the level's caps, the
    // day's progress, each mission's progress and rewards. A finished one's reward is claimed (getStateMissionReward) and the
    // progress grows by the reply's exp; an unfinished one's button reads 未完成 and claims nothing. The store's button draws its
    // resources into the city's.
    [Fact]
    public void StateMissionsListAndAFinishedOneIsClaimed()
    {
        const string Missions = "DialogRoot/_D_StateMission(Clone)", Item = Missions + "/Tab_01/Scroll View/Viewport/Content/_StateMissionItem(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague,
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2",
            $"tap {Country}/Main/StateMission/Busy/BtnStateMission", "wait 2", $"show {Missions}", $"tap {Item}/Busy/ButtonGet", "wait 1",
            $"tap {Item}[1]/Busy/ButtonGet", "wait 1", $"show {Missions}", $"tap {Missions}/Tab_01/Banner/Button", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 0.5", "show MessageRoot/HintReward2(Clone)/Grid", "key escape", "wait 1",
            "key escape", "wait 1", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/Nub", "quit"]);
        var before = output.Substring(output.IndexOf("\n_D_StateMission(Clone)\n"));
        Assert.Contains("Text: \"500/10K\"", before);
        Assert.Matches("Title: \"采集资源3次   \\(<Color=#00ff00>3</Color>/3\\)\"\\s+ButtonGet\\s+Text: \"领取奖励\"", before);
        Assert.Matches("TextCount: \"x500\"\\s+TextName: \"合金\"", before);
        Assert.Contains("TextProcess: \"今日进度 <Color=#00ff00>20</Color>/100\"", before);
        var after = ChatMailTests.Shown(output, "_D_StateMission(Clone)");
        Assert.Contains("Text: \"已领取\"", after);
        Assert.Matches("帮助盟友2次[^\\n]*\\s+ButtonGet\\s+Text: \"未完成\"", after);
        Assert.Contains("TextProcess: \"今日进度 <Color=#00ff00>30</Color>/100\"", after);
        // the store's resources are drawn (drawResourceFromStateStore) after the game's question: the hint and the city's bar show them
        Assert.Contains("Text: \"是否领取国家仓库中的资源？\"", ChatMailTests.Shown(output, "Alert"));
        Assert.Matches("Text: \"x1000\"\\s+RewardItem\\(Clone\\)\\s+Icon\\s+Text: \"x500\"", ChatMailTests.Shown(output, "Grid"));
        Assert.Matches("TextMetal: \"6000\"\\s+02\\s+TextCrystal: \"5500\"", ChatMailTests.Shown(output, "Nub"));
        Assert.DoesNotContain("Exception", output);
    }

    // The glory's tactic tab lists the level's tactic; its study dialog shows the need (tactic points from the bag, energy,
    // time). Starting it sends produceTactical: the reply's cost is taken (points 10 to 0) and the tab shows the study with its
    // time left; the tactic's dialog then offers no second study while one runs, and shows the points short in red.
    [Fact]
    public void TacticStudyStartsFromTheGloryTab()
    {
        const string Tab = "DialogRoot/_D_StateGlory(Clone)/Main_02", Study = "DialogRoot/_D_Top_StudyTactic(Clone)",
            Tactic = Tab + "/Scroll View/Viewport/Content/_StateTacticListItem(Clone)/icon01";
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague,
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2", $"tap {Country}/ButtonTactic", "wait 1",
            "tap DialogRoot/_D_StateGlory(Clone)/Btn_Tab/Btn_Tab2", "wait 1", $"tap {Tactic}", "wait 1", $"show {Study}",
            $"tap {Study}/Main/Btn/ButtonStart", "wait 2", $"show {Tab}", $"tap {Tactic}", "wait 1", $"show {Study}", "quit"]);
        var before = output.Substring(output.IndexOf("\n_D_Top_StudyTactic(Clone)\n"));
        Assert.Contains("TextNeedTactic: \"所需战术值: <Color=#00FF33>10</Color>/10\"", before);
        Assert.Contains("ButtonStart", before);
        var tab = ChatMailTests.Shown(output, "Main_02");
        Assert.Matches("TextTechName: \"集结号令 Lv.1\"\\s+Slider\\s+TextLeftTime: \"00:09:5\\d\"", tab);
        Assert.Contains("TextTecticPoint: \"战术值:0\"", tab);
        var after = ChatMailTests.Shown(output, "_D_Top_StudyTactic(Clone)");
        Assert.Contains("TextNeedTactic: \"所需战术值: <Color=#ff3333>0</Color>/10\"", after);
        Assert.Contains("TextWaitTips", after);
        Assert.DoesNotContain("ButtonStart", after);
        Assert.DoesNotContain("Exception", output);
    }

    // The commander's notice button in the country opens the league notice, titled with the league's name; an empty notice is
    // refused with the game's alert, a typed one is sent (modifyLeagueDesc) and the game tells it is changed. The leave button
    // asks again and leaving is sent (leaveLeague): the game tells the league is left, the country closes, and the state button
    // then lists the leagues to join.
    [Fact]
    public void CommanderChangesTheLeagueNotice()
    {
        const string Notice = "DialogRoot/_D_ChangeNotice(Clone)";
        // The league's reply from its third ask on (after the leave) is the first server's: no league.
        int port = StartTests.ServerWith("2/getLeagueInfo.3.json", "league_ts_info", "league_ts_info");
        var output = StartTests.Run(port, [.. InALeague,
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2", $"tap {Country}/Main/Notice/Notice/Button",
            "wait 1", $"show {Notice}", $"type {Notice}/InputField ", $"tap {Notice}/Button/Btn_send", "wait 1", "show Alert",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", $"type {Notice}/InputField Welcome to Orion", $"tap {Notice}/Button/Btn_send",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {Country}/BtnLeave", "wait 1",
            "tap DialogRoot/_D_Top_LeaveLeague(Clone)/content/BtnLeave", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "wait 2", "show DialogRoot",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2", "show DialogRoot", "quit"]);
        Assert.Contains("Title: \"Orion公告\"", ChatMailTests.Shown(output, "_D_ChangeNotice(Clone)"));
        Assert.Contains("HintWithBg(Clone): \"已离开联盟\"", output);
        Assert.Contains("\nDialogRoot\nDialogRoot\n  _D_JoinLeagueList(Clone)", output); // the country closed; the state button lists leagues to join
        Assert.Contains("Text: \"公告不能为空\"", ChatMailTests.Shown(output, "Alert"));
        Assert.Contains("HintWithBg(Clone): \"公告已成功修改\"", output);
        Assert.DoesNotContain("Exception", output);
    }

    // The star meeting (its building in the city) shows its agenda tab when the player has a department: the department's name
    // and round, the nodes opened of the round's nodes.
    [Fact]
    public void StarMeetingListsTheAgenda()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. InALeague, "tap City/Scene/MainBuildings/Building_026/Building_026_0/Building_026_0_0",
            "wait 1", "tap DialogRoot/_D_StarMeeting(Clone)/Btn_Tap/Btn_Tab3", "wait 1", "show DialogRoot/_D_StarMeeting(Clone)/Main_03", "quit"]);
        var agenda = ChatMailTests.Shown(output, "Main_03");
        Assert.Contains("TextName: \"舰队后勤\"", agenda);
        Assert.Contains("TextRound: \"轮次:1，议程节点:<Color=#00ff66>1</Color>/2\"", agenda);
        Assert.DoesNotContain("Exception", output);
    }

    // A defence slot of the star meeting stops its per-second repair text when its object is destroyed: a slot of a screen
    // built again leaves no old slot ticking.
    [Fact]
    public void StarMeetingDefenceSlotStopsTickingWhenDestroyed()
    {
        int Ticks() => TimeManager.Instance.TimePassSecond?.GetInvocationList().Length ?? 0;
        int before = Ticks();
        var slot = UnityEngine.GameObject.CreatePlaceholder("List_1");
        new _ShipSDItem(slot.transform);
        Assert.Equal(before + 1, Ticks());
        UnityEngine.Object.Destroy(slot);
        UnityEngine.EngineLoop.Frame();
        Assert.Equal(before, Ticks());
    }

    // The state war list groups the wars by their base type: "0" is the base war, "a,b" a base war around a body (the body's
    // type before the base's), each weighted for the order; a glory mission counts as finished by its own row only.
    [Fact]
    public void WarsGroupByBaseTypeAndGloryMissionsByTheirRow()
    {
        Assert.Equal(("100", 100), (new P_War { base_type = "0" }.BaseType(), new P_War { base_type = "0" }.BaseWarTypeWeight()));
        Assert.Equal(("20", 20), (new P_War { base_type = "0,2" }.BaseType(), new P_War { base_type = "0,2" }.BaseWarTypeWeight()));
        Assert.Equal(("3", 3), (new P_War { base_type = "3" }.BaseType(), new P_War { base_type = "3" }.BaseWarTypeWeight()));
        Assert.Equal(0, new P_War { base_type = "7" }.BaseWarTypeWeight());
        var glory = new P_StateGlory { mission = [new P_StateMission { tid = 9001, finished = 1 }, new P_StateMission { tid = 9002 }] };
        Assert.True(glory.IsGloryMissionFinished(9001));
        Assert.False(glory.IsGloryMissionFinished(9002));
        Assert.False(glory.IsGloryMissionFinished(9003));
    }

    // A member's rights by rank: the chief_rights row 8 gives each rank (job1 commander ... job0 member) its approval right;
    // a rank that the row does not hold throws.
    [Fact]
    public void ApprovalRightFollowsTheRank()
    {
        var rights = new DataChiefRights();
        rights.Init(new Dictionary<int, cfg_chief_rights> { [8] = new cfg_chief_rights { id = 8, job0 = 0, job1 = 1, job2 = 1, job3 = 0, job5 = 0 } });
        Assert.True(rights.HaveApprovalAuthority(1));
        Assert.True(rights.HaveApprovalAuthority(2));
        Assert.False(rights.HaveApprovalAuthority(3));
        Assert.False(rights.HaveApprovalAuthority(0));
        Assert.Throws<KeyNotFoundException>(() => rights.HaveApprovalAuthority(4));
    }
}
