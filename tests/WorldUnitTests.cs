using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The world map's units that open a shop, an activity's dialog, the ruins' or the stellar selector when tapped.
public class WorldUnitTests
{
    const string Units = "World/WorldWithoutCamera/UnitAnchor", Harvest = "DialogRoot/_D_Top_Planet_Harvest(Clone)/Main",
        Shop = Harvest + "/Inf_02/Scroll View/Viewport/Content";

    // The castle the player holds (Vega Fort) opens its harvest panel from its button on the map; the second tab is the castle's
    // shop: its goods (cfg_castle_output's gain_shop_reward at the castle's place and level) priced in contribution coins, of which
    // the bag holds 500; a good asks first, then the exchange (exchangeGainShopReward) takes the coins and shows the reward.
    [Fact]
    public void CastleShopExchangesContributionForItsGoods()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Units}/PFB_world_npc_YING01/UIroot/Button_NpcHarvest0(Clone)", "wait 2",
            $"tap {Harvest}/TabBtn2", "wait 1", $"show {Shop}", $"tap {Shop}/ItemList/ListItemModel(Clone)/Content", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", $"show {Shop}/TitleCurrent", "show MessageRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextContribution: \"500\"", output);
        Assert.Contains("Text_Title: \"合金箱\"\n        Price\n          TextKr\n            Text: \"100\"", output);
        Assert.Contains("Text_Title: \"蓝图\"\n        Price\n          TextKr\n            Text: \"200\"", output);
        Assert.Contains("Text: \"是否消耗100贡献币购买合金箱?\"", output);
        Assert.Contains("TitleCurrent\n  TextContribution: \"400\"", output);
        Assert.Contains("HintReward2(Clone)", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    const string Fleet = "DialogRoot/_D_FleetAction_base(Clone)", FirstFleet = Fleet + "/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/Content/FleetRoot(Clone)/pfb_Action_Fleet(Clone)/_btnInAction",
        Gemini = "DialogRoot/_D_Top_2081GeminiBoss(Clone)/Main", Arms = "DialogRoot/_D_Top_Select2081SupportArm(Clone)/Main",
        Tili = "DialogRoot/_D_Top_Act2081GetTili(Clone)/Main_01/Scroll View/Viewport/Content/_Act2081TiliListItem(Clone)", Yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";

    // 2081's Gemini boss on the map (land type 276) opens its panel from getAct2081BossInfo (boss 601001: name, troops left) with the
    // activity's action points; the support arm picked (selectAct2081SupportArm; the test's player has unlocked the second) shows chosen
    // when the panel opens again; the action point shop buys for krypton (buyAct2081ShopItem: 500 less 100), the dear one asks to
    // recharge; the challenge with no fleet chosen asks for one, with the first fleet it sends atkAct2081Boss and closes.
    [Fact]
    public void GeminiBossPicksAnArmBuysActionPointsAndAttacks()
    {
        int port = StartTests.ServerWith("getActList.json", @"\""choose\"":1}]", @"\""choose\"":1},{\""sid\"":12,\""id\"":2,\""lv\"":1,\""choose\"":0}]");
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Units}/PFB_world_Boss", "wait 2", $"show {Gemini}",
            $"tap {Gemini}/BtnSelectSupportArm", $"tap {Arms}/Main/Scroll View2/Viewport/Content/02/Prop", $"tap {Arms}/Button/Viewport/Content/ButtonOk", "wait 1",
            $"tap {Gemini}/BtnSelectSupportArm", $"show {Arms}/Main/Scroll View2/Viewport/Content", $"tap {Arms}/Button/Viewport/Content/ButtonCancel",
            $"tap {Gemini}/BtnAddAAP", $"tap {Tili}/ButtonGold", "show AlertRoot", Yes, "wait 1", $"tap {Tili}[1]/ButtonGold", Yes, "wait 1",
            "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "key escape", "key escape", "wait 1", "show DialogRoot", $"tap {Gemini}/BtnChallenge", "wait 1",
            $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait 1", "show DialogRoot",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txtTarget: \"Gemini Colossus\"\n    _txtPosition: \"坐标:[124,126]\"", output);
        Assert.Contains("TextLeftHp: \"BOSS剩余兵力:<Color=#ffff66>2500</Color>/10K\"", output);
        Assert.Contains("Text: \"<color=#52d86b>10</color>/24\"", output);
        Assert.Contains("01\n    Prop\n      BtnUnselect\n      BtnShowSkill\n    Empty\n  02\n    Prop\n      BtnSelect", output); // arm 2 chosen
        Assert.Contains("Text: \"确定花费100氪晶购买双子星行动力×2吗？\"", output);
        Assert.Contains("Text: \"指挥官，您的氪晶不足!\n是否前往充值\"", output);
        Assert.Contains("__BtnRecharge: \"400\"", output);
        Assert.Contains("HintWithBg(Clone): \"请选择出征舰队\"", output);
        Assert.EndsWith("DialogRoot\nshow failed: no active object AlertError(Clone)", output.TrimEnd()); // the attack closed the panel
    }

    // The other activities' units on the map: another player's 2108 base (land type 10005) opens the star dialog's copy base page; 2108's
    // boss (820) shows its cost in gravity sensors, and with none its challenge says so and offers them; 2110's boss (821) at the player's
    // room shows the room's boss, its call for help sends shareAct2110BossToChat, and with no stamina its challenge offers it; the urgent
    // task's raider (812) opens the star dialog's raider page, whose attack (the first fleet chosen: put back, it asks for one) sends atkUrgentMonst.
    [Fact]
    public void ActivityBossesAndTheUrgentRaiderOpenTheirDialogs()
    {
        const string boss2108 = "DialogRoot/_D_Top_2108Boss(Clone)/Main", boss2110 = "DialogRoot/_D_Top_2110Boss(Clone)/Main";
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Units}/PFB_world_yuanzhengshaozhan_blue", "wait 2",
            "show DialogRoot/_D_Top_Star(Clone)", "key escape", "wait 1", $"tap {Units}/PFB_world_RunawayCore", "wait 2", $"show {boss2108}",
            $"tap {boss2108}/BtnChallenge", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show DialogRoot/_D_Top_2108GetTili(Clone)", "key escape", "key escape", "wait 1",
            $"tap {Units}/PFB_world_BalderDestructionPrism", "wait 2", $"show {boss2110}", $"tap {boss2110}/BtnSeekHelp", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {boss2110}/BtnChallenge", "wait 1", "show DialogRoot", "key escape", "key escape", "wait 1", $"tap {Units}/PFB_world_pirates_012", "wait 2",
            "show DialogRoot/_D_Top_Star(Clone)/_PD_monst_urgentTask", "tap DialogRoot/_D_Top_Star(Clone)/_PD_monst_urgentTask/_btnAtk", "wait 1",
            $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait 1", "show DialogRoot",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_PD_CopyBase", output);
        Assert.Contains("_textPlayerName: \"Lv.1 Vega\"", output);
        Assert.Contains("_txtTarget: \"救赎者核心机仆\"\n    _txtPosition: \"坐标:[125,131]\"", output);
        Assert.Contains("TextCost: \"本次挑战消耗1个重力传感器\"", output);
        Assert.Contains("HintWithBg(Clone): \"拥有重力传感器数量不足1\"", output);
        Assert.Contains("_D_Top_2108GetTili(Clone)\n  Main\n    ScrollView", output);
        Assert.Contains("_txtTarget: \"Lv.5 Prism Dreadnought\"\n    _txtPosition: \"坐标:[115,127]\"", output);
        Assert.Contains("TextLeftHp: \"BOSS剩余兵力:<Color=#ffff66>8000</Color>/10K\"", output);
        Assert.Contains("HintWithBg(Clone): \"求援信息已发送\"", output);
        Assert.Contains("_D_Top_Act2110GetTili(Clone)", output);
        Assert.Contains("_text_Def: \"基地情报舰内紧急探查到的战斗狂热者\"", output);
        Assert.Contains("HintWithBg(Clone): \"请选择出征舰队\"", output);
        Assert.EndsWith("DialogRoot\nshow failed: no active object AlertError(Clone)", output.TrimEnd()); // the attack closed the dialog
    }

    // The player's own 2108 base (the test's copy of the replies: the base held by the player, three fleets chosen for the activity,
    // getAct2108BattleTeamShip placing the base with a ship in each and its shield) opens _D_Outpost with the three fleets; its
    // auto-resupply sends openAct2108AutoGiveSoldier and offers to stop it; the shield tab shows the shield. With the base, the
    // circular ruins' send offers the base's fleets against the ruins, with none chosen asks for one, and with the first sends them
    // to the ruins' centre ring (moveShipToRuinCenterRing): the fleet screen closes.
    [Fact]
    public void OwnActivityBaseOpensTheOutpost()
    {
        const string outpost = "DialogRoot/_D_Outpost(Clone)";
        var ships = string.Join(",", new[] { 1, 2, 3 }.Select(team => $"{{\"ship_id\":10201001,\"ship_lv\":2,\"type\":2,\"qua\":2,\"team_id\":{team},\"pos\":{team}01,\"hp\":80,\"hp_max\":80}}"));
        int port = StartTests.ServerWith("getLocalMapByPos.json", "\"planet_name\":\"Vega\",\"cqr_uid\":20002}", "\"planet_name\":\"Commander\",\"cqr_uid\":10001}",
            ("getActList.json", "choose_team\\\":\\\"\\\"", "choose_team\\\":\\\"1,2,3\\\""),
            ("getAct2108BattleTeamShip.json", "\"ship_list\":[],\"shield\":0,\"shield_max\":0", $"\"ship_list\":[{ships}],\"shield\":300,\"shield_max\":1000"),
            ("getAct2108BattleTeamShip.json", "\"castle_id\":0", "\"castle_id\":1116134"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Units}/PFB_world_yuanzhengshaozhan_blue", "wait 2", $"show {outpost}/Tab_1/Fleet1/Fleet/_txtIndexTitle", $"show {outpost}/AutoRepair",
            $"tap {outpost}/AutoRepair/Btn_enable", "wait 1", $"show {outpost}/AutoRepair", $"tap {outpost}/Btn_Tap/Btn_Tab2", "wait 1", $"show {outpost}/Tab_2/Mid",
            "key escape", "wait 1", $"tap {Units}/PFB_world_player_npchx_FEIQI", "wait 1", $"tap {Ruins}/Btn_sendTeam", "wait 2", $"show {Fleet}/_text_BattleType",
            $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txtIndexTitle: \"Vanguard\"", output);
        Assert.Contains("AutoRepair\n  Btn_enable\nAutoRepair\n  Btn_disenable", output);
        Assert.Contains("Text_shieldValue: \"300\"", output);
        Assert.Contains("_text_BattleType: \"Lv.1 环形废墟\"", output); // the ruins' fleets march from the base
        Assert.Contains("HintWithBg(Clone): \"请选择出征舰队\"", output);
        Assert.EndsWith("DialogRoot\nshow failed: no active object AlertError(Clone)", output.TrimEnd()); // the fleets went out
    }

    const string Ruins = Units + "/PlanetFrame(Clone)/UIroot/ClickCircleRuins(Clone)/Content";

    // The circular ruins (land type 1902, 19 cells) show 2108's ring battle on the map (getRuinsCenterRingFightTeamInfo: the soldiers of
    // both sides, the last clash); a tap on them opens the selector's ruins panel at their place (ShowCircleRuins), whose detail opens
    // the star dialog's page of the ruins, and whose send, with no base in the ruins' area, says it is too far.
    [Fact]
    public void CircularRuinsOfferTheirDetailAndRefuseAFleetFromAfar()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"show {Units}/PFB_world_player_npchx_FEIQI/UIroot/CircleRuinsSituationRoot(Clone)",
            $"tap {Units}/PFB_world_player_npchx_FEIQI", "wait 1", $"show {Units}/PlanetFrame(Clone)/UIroot", $"tap {Ruins}/Btn_detail", "wait 2",
            "show DialogRoot/_D_Top_Star(Clone)/_PD_StarGate/_infoMod", "key escape", "wait 1", $"tap {Units}/PFB_world_player_npchx_FEIQI", "wait 1",
            $"tap {Ruins}/Btn_sendTeam", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show DialogRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Slider1\n        Text: \"3000[攻]\"\n      Slider2\n        Text: \"[守]1000\"", output);
        Assert.Contains("Atk: \"80 1[Commander]\"\n        Def: \"[Raider]1 40\"", output);
        Assert.Contains("Text_Pos: \"<color=#99FFFFFF>坐标:</color>[113,124]\"\n    Content\n      Btn_detail\n      Btn_sendTeam", output);
        Assert.Contains("_textPos: \"坐标: [113,124]\"", output);
        Assert.Contains("_textNpcName: \"Lv.1 环形废墟\"", output);
        Assert.Contains("HintWithBg(Clone): \"距离过远，无法出征\"", output);
        Assert.Contains("DialogRoot\nshow failed: no active object AlertError(Clone)", output); // no fleet dialog
    }

    const string Stellar = Units + "/PlanetFrame(Clone)/UIroot/ClickStellarPlanet(Clone)";

    // The stellar contest's units: the focus planet (land type 1302) and the stellar point (1801) open the selector's stellar panel at
    // their place (ShowClickStellar), whose detail, out of a league, tells to join one; the stellar building (2001) opens
    // _D_StellarBPanel with its cfg_supremacy_building row.
    [Fact]
    public void StellarUnitsOpenTheStellarPanelAndAskForALeague()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Units}/PFB_world_Mechanical_Ball2_Purple", "wait 1", $"show {Stellar}",
            $"tap {Stellar}/Content/Btn_detail", "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {Units}/PFB_world_player_StarPoint_purple1",
            "wait 1", $"show {Stellar}", $"tap {Units}/PFB_stellar_b_1", "wait 2", "show DialogRoot/_D_StellarBPanel(Clone)/Panel/_infoMod", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_Pos: \"<color=#99FFFFFF>坐标:</color>[112,135]\"\n  Content\n    Btn_detail\n    Btn_sendTeam", output);
        Assert.Contains("Text: \"加入联盟后才能参与黑洞争夺战\"", output);
        Assert.Contains("Text_Pos: \"<color=#99FFFFFF>坐标:</color>[127,123]\"", output);
        Assert.Contains("Text_name: \"引力炮台\"", output);
        Assert.Contains("Text_desc: \"建筑效果: <Color=#00ccff>驻守舰队攻击提升一成</Color>\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // In a league (the test's copy of the replies: getLeagueInfo as on the second server), the stellar point's detail opens
    // _D_StellarPanel and the focus planet's _D_StellarStarPanel (its name from cfg_npc_castle_name), each with its place. In 2087's
    // battle step (the copy: step 2 round the focus planet and the league's point Aegis Post, getSupremacyBattle's situations,
    // getSupremacyBattleTeam's two defenders Lancer and Bulwark) the protected focus planet refuses a fleet; the attack on another
    // league's point (Rift Post) with the main base's fleet warns that the protected base loses its protection, then sends
    // doSupremacyBattle (the base's protection refreshed: getCastleProtectTs, none left); the point's shield
    // generator (getCastleSupremacyAllBuilding) takes soldiers (addSoliderToAssistantArmy: 1000 of the 1500, then the 500 left are
    // too few); in its fleet list the full Bulwark's supply is not interactable (nothing sent: Lancer still 600), Lancer's supply
    // sends doSupremacyBattle (command 3), whose push 2614 (the copy's doSupremacyBattle.op2614) shows Lancer full, and Bulwark's
    // recall (command 4) is refused in the reply (doSupremacyBattle.2: team 3); after the attack on Rift Post the fleet list
    // sends the main base's fleet to defend the point (doSupremacyBattle, the dialogs close); an empty cell beside
    // it places a building (castleSupremacyBuild), whose detail (_D_StellarBDetail) tells its condition, unmet by the beacon.
    [Fact]
    public void StellarPanelsOpenInALeague()
    {
        const string donate = "DialogRoot/_D_Top_StellarDonateSoldier(Clone)", fleets = "DialogRoot/_D_Top_StellarFleet(Clone)/Main",
            action = "DialogRoot/_D_FleetAction_PlanetContend(Clone)", put = "DialogRoot/_D_StellarPutBuilding(Clone)/Main",
            card = put + "/Scroll View/Viewport/Content/Content_0(Clone)", search = "DialogRoot/_D_CoordSearch(Clone)",
            row = fleets + "/Main/ScrollView/Viewport/Content/_StellarFleetItem(Clone)";
        var replies = Path.Combine(AppContext.BaseDirectory, "replies");
        int port = StartTests.ServerWith("getLeagueInfo.json", File.ReadAllText(Path.Combine(replies, "getLeagueInfo.json")), File.ReadAllText(Path.Combine(replies, "2", "getLeagueInfo.json")),
            ("getActList.json", @"\""step\"":1,\""map_step\"":1,\""focus_pos\"":0,\""point_pos\"":[]", @"\""step\"":2,\""map_step\"":1,\""focus_pos\"":1112135,\""point_pos\"":[1127123]"),
            ("getLocalMapByPos.json", "\"land_type\":1801,\"land_lv\":1}", "\"land_type\":1801,\"land_lv\":1,\"league_id\":101,\"planet_name\":\"Aegis Post\"}"),
            ("getLocalMapByPos.json", "\"land_type\":1302,\"land_lv\":1}", "\"land_type\":1302,\"land_lv\":1,\"protect_ts\":3600}"),
            ("getLocalMapByPos.json", "\"land_type\":2001,\"land_lv\":1}", "\"land_type\":2001,\"land_lv\":1},{\"planet_id\":1130127,\"pos_x\":130,\"pos_y\":127,\"land_type\":1801,\"land_lv\":1,\"league_id\":102,\"planet_name\":\"Rift Post\"}"),
            ("getPlayerInfo.json", "\"castle_id\":1120130}", "\"castle_id\":1120130,\"protect_ts\":1700028800}"),
            ("getShipYardInfo.json", "\"Vanguard\"}", "\"Vanguard\"},{\"pos\":100,\"team_id\":2,\"team_name\":\"Lancer\"},{\"pos\":100,\"team_id\":3,\"team_name\":\"Bulwark\"}"),
            ("getAllSoldiers.json", "[]", "[{\"building_pos\":21,\"soldier_count\":1500}]"), ("getAllSoldiers.2.json", "1500", "500"),
            ("doSupremacyBattle.op2614.json", "[1,\"\"]", "{\"id\":2,\"uid\":10001,\"team_id\":2,\"soldier\":1000,\"hp_max\":1000,\"b_status\":2,\"ori\":1120130,\"castle_id\":1127123}"),
            ("doSupremacyBattle.2.json", "\"\"", "\"3\""), ("doSupremacyBattle.3.json", "\"\"", "\"\""));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Units}/PFB_world_player_StarPoint_blue1", "wait 1",
            $"tap {Stellar}/Content/Btn_detail", "wait 2", "show DialogRoot/_D_StellarPanel(Clone)/New_01/_infoMod", "key escape", "wait 1",
            $"tap {Units}/PFB_world_Mechanical_Ball2_Purple", "wait 1", $"tap {Stellar}/Content/Btn_detail", "wait 2",
            "show DialogRoot/_D_StellarStarPanel(Clone)/New_01/_infoMod", "key escape", "wait 1", $"tap {Stellar}/Content/Btn_sendTeam",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {Units}/PFB_world_player_StarPoint_blue1", "wait 1", $"tap {Stellar}/Content/Btn_donate", "wait 2",
            $"tap {donate}/Main/Button", "wait 2", $"show {donate}/Main/Main", $"tap {donate}/Main/Button", "wait 2", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01/Text",
            "key escape", "key escape", "wait 1", $"tap {Units}/PFB_world_player_StarPoint_blue1", "wait 1", $"tap {Stellar}/Content/Btn_sendTeam", "wait 2",
            $"tap {row}[1]/BtnApply", "wait 2", $"show {fleets}", $"tap {row}/BtnApply", "wait 2", $"show {fleets}/Main/ScrollView",
            $"tap {row}[1]/BtnBack", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "key escape", "wait 1",
            $"tap {Units}/PFB_world_player_StarPoint_red1", "wait 1", $"tap {Stellar}/Content/Btn_sendTeam", "wait 2",
            $"show {action}/_text_BattleType", $"tap {action}/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/_baseTabs/Scroll View/Viewport/Content/_FleetGroupBtn(Clone)[1]",
            "wait 1", $"tap {FirstFleet.Replace(Fleet, action)}", $"tap {action}/_btnAction", "wait 1", "show Alert/AlertYesNo(Clone)/Main/Scroll View",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", "show DialogRoot", $"tap {Units}/PFB_world_player_StarPoint_blue1", "wait 1",
            $"tap {Stellar}/Content/Btn_sendTeam", "wait 2", $"tap {fleets}/Button/BtnCommand", "wait 2", $"show {action}/_text_BattleType", $"tap {FirstFleet.Replace(Fleet, action)}",
            $"tap {action}/_btnAction", "wait 2", "show DialogRoot", "tap World/WorldWithoutCamera/pfb_WorldMainMenu/_btnJump", "wait 1",
            $"type {search}/_inputX 125", $"type {search}/_inputY 125", "wait 1", $"tap {search}/_btnJump", "wait 3", "tap World/WorldWithoutCamera/GridTsm", "wait 1",
            $"tap {Units}/PlanetFrame(Clone)/UIroot/EmptyArea(Clone)/Btn_putB", "wait 2", $"tap {card}[2]/Img_icon", "wait 1", "show DialogRoot/_D_StellarBDetail(Clone)/Main",
            "key escape", "wait 1", $"tap {card}[2]/Obj_unchoosed/Btn_choose", $"tap {card}/Obj_unchoosed/Btn_choose", "wait 1", $"show {put}/Scroll View",
            $"tap {put}/Btn", "wait 2", "show DialogRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_infoMod\n  Text_name: \"Lv.1 Aegis Post\"\n  Text_belong: \"所属: Orion\"\n  Text_pos: \"坐标: [127,123]\"", output);
        Assert.Contains("Text_sbEff: \"己方建筑效果：\n<Color=#00ccff>[护盾发生器]</Color>：驻守舰队防御提升一成\n\"", output); // the side's building at the point
        Assert.Contains("_infoMod\n  Text_name: \"焦点星(Nexus Core)\"\n  Text_belong: \"所属: 海盗\"\n  Text_pos: \"坐标: [112,135]\"", output);
        Assert.Contains("Text_defence: \"防御兵力：8000\"\n  Scroll View\n    Viewport\n      Content\n      Text_sbEff: \"暂无生效建筑\"", output); // none of the side's there
        Assert.Contains("HintWithBg(Clone): \"Nexus Core处于保护中，不可操作\"", output);
        Assert.Contains("_text_BattleType: \"<color=#00FFFFFF>进攻Rift Post [130,127]</color>\"", output);
        Assert.Contains("Text: \"参与黑洞争夺战会使您的主基地失去保护。\n确定继续吗？\"\nDialogRoot\n", output); // yes: the fleet sent, the dialog closed
        Assert.Contains("Text: \"消耗：士兵*1000\"\n  GetScore\n    Text: \"每次填充可获得500个人积分\"\n  TextDonateDetail: \"累计填充兵力: 1000\n模块剩余兵力: 2000\"", output);
        Assert.Contains("Text: \"指挥官，您战舰的士兵不足！\n商店可以购买士兵\"", output);
        Assert.Contains("TextLvAndName: \"Lv.1 Aegis Post\"\n      TextCoord: \"坐标: [127,123]\"\n      TextSoldier: \"当前总兵力：<Color=#00ccffff>5000</Color>\"", output);
        Assert.Contains("TextName: \"Lancer\"\n            TextRobot: \"<color=#ec5e01>600</color>/1000\"", output);
        Assert.Contains("TextName: \"Bulwark\"\n            TextRobot: \"<color=#00FF33>1000</color>/1000\"", output);
        Assert.Contains("ScrollView\n  Viewport\n    Content\n      _StellarFleetItem(Clone)\n        TextName: \"Lancer\"\n        TextRobot: \"<color=#00FF33>1000</color>/1000\"", output);
        Assert.Contains("HintWithBg(Clone): \"舰队Bulwark调遣失败\"", output);
        Assert.Contains("_text_BattleType: \"<color=#00FFFFFF>防守Aegis Post [127,123]</color>\"\nDialogRoot\n", output); // the fleet sent, the dialogs closed
        Assert.Contains("Text_name: \"跃迁信标\"\n  Img_icon\n  Text_desc: \"驻守舰队航速提升一成\"\n  Text_condition: \"据点已放置引力炮台\"", output);
        Assert.Contains("Text_name: \"引力炮台\"\n        Img_icon\n        Obj_choosed", output);
        Assert.Contains("Text_name: \"跃迁信标\"\n        Img_icon\n        Obj_unchoosed", output); // its condition unmet: not chosen
        Assert.EndsWith("DialogRoot\nshow failed: no active object AlertError(Clone)", output.TrimEnd()); // the building placed, the dialog closed
    }

    // Another player's base, with two relics held that act on it (the test's copy of getRemainSysInfo), shows the special attack, which
    // opens _D_UseRemain listing both; the spy relic, out of a league, asks to join one; the star destroyer sends doRemainEffect, whose
    // reply (an hour's cooldown) closes the dialog, and opened again the relic shows its cooldown.
    [Fact]
    public void SpecialAttackUsesARelicOnAnotherPlayersBase()
    {
        const string enemy = "DialogRoot/_D_Top_Star(Clone)/_PD_enemy", relics = "DialogRoot/_D_UseRemain(Clone)/Tab_1/List/Viewport/Content",
            tapBase = $"tap {Units}/PFB_world_player_UNITY01[1]";
        int port = StartTests.ServerWith("getRemainSysInfo.json", "\"remain_tactic_info\":[]", "\"remain_tactic_info\":[{\"mtid\":30003,\"lv\":1},{\"mtid\":30020,\"lv\":1}]");
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            tapBase, "wait 2", $"show {enemy}", $"tap {enemy}/_btn_ActiveSpecialAttack", "wait 1", $"show {relics}", $"tap {relics}/RemainsUseItemInWorld(Clone)/Btn_use",
            "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {relics}/RemainsUseItemInWorld(Clone)[1]/Btn_use",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show DialogRoot", tapBase, "wait 2", $"tap {enemy}/_btn_ActiveSpecialAttack", "wait 1", $"show {relics}", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("  _btn_ActiveSpecialAttack\n", output);
        Assert.Contains("Text_name: \"Lv.1 间谍遗迹\"", output);
        Assert.Contains("Text_name: \"Lv.1 歼星遗迹\"\n    Text_desc: \"对目标基地发动一次歼星打击\"\n    Btn_use\n      Text_use: \"使用\"", output);
        Assert.Contains("Text: \"当前功能需先加入联盟方可使用\"", output);
        Assert.Contains("HintWithBg(Clone): \"遗迹使用成功\"", output);
        Assert.Contains("\nDialogRoot\nContent\n", output); // the use closed the dialog
        Assert.Matches("歼星遗迹\"\n.*\n    Tag_2\n    Img_bg\n      Text_time: \"(01:00:00|00:59:5\\d)\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    const string Lv25 = "DialogRoot/_D_Lv25NpcPlanet(Clone)", BlackHole = "DialogRoot/_D_BlackHole_Planet(Clone)",
        Search = "DialogRoot/_D_CoordSearch(Clone)", Jump = "World/WorldWithoutCamera/pfb_WorldMainMenu/_btnJump";

    // A level-45 commander in a league at map step 50 (the test's copy of the replies: getPlayerInfo as on the second server,
    // getMapStep 50). The armed space station (land type 1501) opens _D_Lv25NpcPlanet, whose declaration opens the fleet screen:
    // with no fleet chosen it asks for one, with the first it sends createSpaceStation and closes. The search takes the map to
    // area 12's centre, where the black hole (1201) opens _D_BlackHole_Planet, whose declaration asks first, then sends
    // createAtkGroup and tells that the battle is declared.
    [Fact]
    public void Lv25NpcPlanetAndBlackHoleDeclareWar()
    {
        var replies = Path.Combine(AppContext.BaseDirectory, "replies");
        int port = StartTests.ServerWith("getMapStep.json", "[1,0]", "[1,50]",
            ("getPlayerInfo.json", File.ReadAllText(Path.Combine(replies, "getPlayerInfo.json")), File.ReadAllText(Path.Combine(replies, "2", "getPlayerInfo.json"))));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Units}/PFB_world_boss_01", "wait 2", $"show {Lv25}", $"tap {Lv25}/_btnAtk", "wait 2", $"show {Fleet}/_text_BattleType",
            $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot",
            $"tap {Jump}", "wait 1", $"type {Search}/_inputX 250", $"type {Search}/_inputY 250", "wait 1", $"tap {Search}/_btnJump", "wait 3",
            $"tap {Units}/PFB_world_npc_HUANGCHENG", "wait 2", $"show {BlackHole}", $"tap {BlackHole}/_btnAttack", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", "show Alert", "show DialogRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_textNpcName: \"Lv.25 空间站\"\n  _txtState: \"所属: 海盗\"\n  _txtPos: \"坐标: [120,126]\"", output);
        Assert.Contains("_txtAtk: \"宣战\"", output);
        Assert.Contains("_text_BattleType: \"进攻空间站\"", output);
        Assert.Contains("HintWithBg(Clone): \"请选择出征舰队\"\n  _back\nDialogRoot\n", output); // the station's attack went out
        Assert.Contains("_txtPos: \"坐标: [250,250]\"", output);
        Assert.Contains("_txtTitle: \"Lv.1 Castle\"", output);
        Assert.Contains("_txtAttack: \"宣战\"", output);
        Assert.Contains("Text: \"是否在此处发起战役？\n战役准备时间1小时。\"", output);
        Assert.Contains("Text: \"您已对目标发起了战役，准备时间结束后开战。指挥官可点击战役标识加入战役。\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The black hole's declaration waits for a commander of level 45: a level-1 commander in a league (the test's copy of the
    // replies: getPlayerInfo with a league, getMapStep 50) is told so, and no battle is asked for.
    [Fact]
    public void BlackHoleRefusesACommanderUnderLevel45()
    {
        int port = StartTests.ServerWith("getMapStep.json", "[1,0]", "[1,50]", ("getPlayerInfo.json", "\"castle_id\":1120130}", "\"castle_id\":1120130,\"league_id\":101}"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Jump}", "wait 1", $"type {Search}/_inputX 250", $"type {Search}/_inputY 250", "wait 1", $"tap {Search}/_btnJump", "wait 3",
            $"tap {Units}/PFB_world_npc_HUANGCHENG", "wait 2", $"tap {BlackHole}/_btnAttack", "wait 1", "show Alert", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"指挥官先磨砺至45级，再发动战役吧\"", output);
        Assert.DoesNotContain("是否在此处发起战役", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }
}
