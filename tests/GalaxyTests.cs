using Xunit;

// The galaxy scene and the other scenes reached from the world map.
public class GalaxyTests
{
    const string Galaxy = "Galaxy/Star_map", Menu = "World/WorldWithoutCamera/pfb_WorldMainMenu";

    // The world's minimap opens the galaxy scene on the player's area: its name and its NPC forts (getAreaMap, named by the
    // cfg_npc_castle_name rows); the universe stays locked at map step 0 with the game's tip; the focus button goes back to
    // the world at the focused place (the player's planet), and the base button to the city.
    [Fact]
    public void MiniMapOpensTheGalaxyWithItsFortsAndTheFocusReturnsToTheWorld()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Menu}/MiniMap/BG", "wait 4", $"show {Galaxy}",
            $"tap {Galaxy}/_btn_UniverseUnlock", "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {Galaxy}/Focus", "wait 4", $"show {Menu}/_txtPosition", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonBase", "wait 5",
            "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User/TextName", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_Galaxy: \"Area 6\"", output);
        Assert.Contains("name: \"Vega Fort\"", output);
        Assert.Contains("name: \"Lyra Gate\"", output);
        Assert.Contains("Text: \"攻占Area 6后开启宇宙!\"", output);
        Assert.Contains("_txtPosition: \"坐标 [120,130]\"", output);
        Assert.Contains("TextName: \"Commander\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // At map step 50 the galaxy offers the universe (_D_UniverseMap): getViewMapPos opens the player's area 6 and shows area 7
    // locked, each named by its cfg_npc_castle_name row; areas the reply leaves out stay unknown. Tapping an area enters it
    // when the finger lifts (the dialog's Update reads the mouse): the universe closes and the galaxy shows that area.
    [Fact]
    public void AtMapStep50TheGalaxyOpensTheUniverseWithItsAreas()
    {
        const string Universe = "DialogRoot/_D_UniverseMap(Clone)";
        int port = StartTests.ServerWith("getMapStep.json", "[1,0]", "[1,50]");
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Menu}/MiniMap/BG", "wait 4",
            $"tap {Galaxy}/_btn_Universe", "wait 2", $"show {Universe}/_btnArea_5", $"show {Universe}/_btnArea_6", $"show {Universe}/_btnArea_7",
            $"tap {Universe}/_btnArea_7", "wait 2", "show DialogRoot", $"show {Galaxy}/Text_Galaxy", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_btnArea_5\n  _nameNull: \"未知区域\"", output);
        Assert.Contains("_btnArea_6\n  name: \"Area 6\"\n  Point\n", output);
        Assert.Contains("_btnArea_7\n  name: \"Area 7\"\n  Lock\n", output);
        Assert.Contains("\nDialogRoot\nText_Galaxy: \"Area 7\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // With the first moon base's tunnel (building 1020) the tunnel offers its buttons: the dispatch opens on the main base
    // (its area and name) and offers the first moon base (getBaseMoonsInMap's moon_1); choosing it lists the main base's
    // ships, and one chosen is sent (startBattleShipTransfer: "开始调度"). The details list the transfers under way
    // (getSpaceTunnelInfo: a carrier from the main base to the first moon base); cancelling one asks first, then sends
    // cancelSpaceTunnelTransfer and tells the fleet turns back.
    [Fact]
    public void TunnelWithAMoonsTunnelDispatchesAndListsItsTransfers()
    {
        const string Tunnel = "DialogRoot/_D_Tunnel(Clone)", Details = "DialogRoot/_D_TunnelDetails(Clone)", Ships = "DialogRoot/_D_DispatchShip(Clone)";
        int port = StartTests.ServerWith("getBuildingInfo.json", "[1,[", "[1,[{\"building_pos\":1020,\"building_type\":20,\"building_level\":1},",
            ("getBaseMoonsInMap.json", "\"moon_1\":0", "\"moon_1\":1122132"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap City/Scene/MainBuildings/Building_020/Building_020_0/Building_020_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            $"tap {Tunnel}/Main/Button/ButtonOK", "wait 2", "show DialogRoot/_D_Dispatch(Clone)/Main",
            "tap DialogRoot/_D_Dispatch(Clone)/Main/Main/02/Button", "wait 2",
            $"tap {Ships}/Main_01/Scroll View/Viewport/Content/DispatchShipItem(Clone)[2]/ship", $"show {Ships}/Main_01/Inf",
            $"tap {Ships}/Button/ButtonStart", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "wait 1", $"tap {Tunnel}/Main/Button/ButtonCheck", "wait 2",
            $"show {Details}/Main", $"tap {Details}/Main/Scroll View/Viewport/Content/ShipDispatchItem(Clone)/Button", "wait 1",
            "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Midinf\n    TextName: \"Area 6\"\n    TextPos: \"主基地\"", output);
        Assert.Contains("02\n      TextName: \"Area 6\"\n      TextPos: \"小行星\"", output);
        Assert.Contains("TextShips1: \"已选战舰：1/3\"", output);
        Assert.Contains("HintWithBg(Clone): \"开始调度\"", output);
        Assert.Contains("TextFrom: \"主基地\"", output);
        Assert.Contains("TextTo: \"小行星\"", output);
        Assert.Contains("Text: \"是否取消此次调度，返航时间为10秒\"", output);
        Assert.Contains("HintWithBg(Clone): \"调度已取消，舰队开始返航\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // With 20 wreckage pieces (getWreckageObjInfo: object 3, 30 pieces) the city's wreckage opens its reform (_D_Wreckage: the
    // cfg_wreckage_reform row's text), which sends reformWreckageObj (object 3 at stage 2); the city then shows the dead star,
    // whose tap switches to the dead star's scene (its base, place 3: the research center 3006, the shipyard 3008, the terrain reformer
    // 3040). The reformer's menu opens its detail (_D_MoonConstructer_Detail: its levels and their build speed) and its
    // upgrade, which sends doBuildingLvUp on the dead star's queue (team 300). After the first mission (getUserMission's
    // end_point_mission 1) the outline offers the bases (the city and the dead star), whose city button switches back to the
    // city, with no error on the way.
    [Fact]
    public void TheWreckageReformedOpensTheDeadStarWhoseReformerUpgradesAndTheCityComesBack()
    {
        const string Reformer = "DeadStar/Scene/MainBuildings/Building_040/Building_040_0/Building_040_0_0",
            Entry = "CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/",
            Outline = "CityUIRoot(Clone)/pfb_CityOutline(Clone)";
        int port = StartTests.ServerWith("getWreckageObjInfo.json", "[1,[]]", "[1,[{\"obj_id\":3,\"stage\":0,\"wreckage_count\":30}]]",
            ("getTechFactoryInfo.json", "\"factories\":[", "\"factories\":[{\"building_pos\":3006,\"promote_lv\":0,\"produce_team\":[]},"),
            ("getBuildingInfo.json", "[1,[", "[1,[{\"building_pos\":3006,\"building_type\":6,\"building_level\":1},{\"building_pos\":3008,\"building_type\":8,\"building_level\":1},{\"building_pos\":3040,\"building_type\":40,\"building_level\":1},"),
            ("getBuildingTeamInfo.json", "\"team_id\":1,", "\"team_id\":300,\"used\":0},{\"team_id\":1,"),
            ("doBuildingLvUp.json", "{\"team_id\":1,\"used\":1,\"do_free\":true,\"building_pos\":10,\"building_type\":10",
                "{\"team_id\":1,\"used\":0},{\"team_id\":300,\"used\":1,\"do_free\":true,\"building_pos\":3040,\"building_type\":40"),
            ("getUserMission.json", "\"end_point_mission\":\"\"", "\"end_point_mission\":\"1\""));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap City/Scene/Wreckage/Wreckage_0", "wait 1",
            "show DialogRoot/_D_Wreckage(Clone)/UI_02", "tap DialogRoot/_D_Wreckage(Clone)/UI_02/Button", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            "tap City/Scene/Wreckage/Wreckage_3", "wait 3", "show DeadStar/Scene",
            $"tap {Reformer}", "wait 1", $"tap {Entry}BtnEnter", "wait 2", "show DialogRoot/_D_MoonConstructer_Detail(Clone)", "key escape", "wait 1",
            $"tap {Reformer}", "wait 1", $"tap {Entry}BtnLvUp", "wait 2", "tap DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/NormalView/BtnLvUp", "wait 2",
            $"show {Outline}/BtnList/BtnBuildingTeam", $"tap {Outline}/BtnList/BtnOutLine", "wait 1", $"show {Outline}/Panel/Main/BaseBtn",
            $"tap {Outline}/Panel/Main/BaseBtn/Layout/Button_01", "wait 2",
            "show DeadStar/Scene", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("DescText: \"将战舰残骸改造为死星基地\"", output);
        Assert.Contains("HintWithBg(Clone): \"残骸成功改造\"", output);
        Assert.Contains("MainBuildings\n    Building_006\n", output);
        Assert.Contains("Building_040\n      Building_040_0\n", output);
        Assert.Contains("Lv: \"1\"\n            value: \"本基地建造速度+5%\"", output);
        Assert.Contains("Lv: \"2\"\n            value: \"本基地建造速度+10%\"", output);
        Assert.Contains("__TextLvTitle: \"Lv.1 地形改造器\"", output);
        Assert.Contains("TextName: \"地形改造器\"", output);
        Assert.Contains("Layout\n    Button_01\n      Text: \"\"\n      corner\n    Button_02\n", output);
        Assert.Contains("show failed: no active object DeadStar/Scene", output);
        Assert.Contains("TextName: \"Commander\"", output);
        Assert.Contains("TextMetal: \"4000\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The wreckage checked again (each wreckage update, a move of the base) keeps one click handler on its model, so a tap
    // opens its dialog once.
    [Fact]
    public void WreckageCheckedAgainKeepsOneClickHandler()
    {
        var wreckage = new UnityEngine.GameObject("Wreckage");
        for (int i = 0; i < 4; i++)
        {
            var body = new UnityEngine.GameObject("Wreckage_" + i);
            body.transform.SetParent(wreckage.transform);
            new UnityEngine.GameObject("Model").AddComponent<UnityEngine.BoxCollider>().transform.SetParent(body.transform);
        }
        var infos = Singleton<WreckageInfo>.Instance.Infos;
        for (int i = 0; i < 3; i++) infos[i] = new P_WreckageInfo { obj_id = i + 1, wreckage_count = 30 };
        var item = wreckage.AddBehaviour<WreckageItem>();
        item.CheckWreckageShow();
        item.CheckWreckageShow();
        Assert.Single(wreckage.transform.GetChild(0).GetComponentsInChildren<_ModelClickable>());
        System.Array.Clear(infos);
        UnityEngine.Object.DestroyImmediate(wreckage);
    }

    // The tunnel (city building 20) tells what it does; with no moon base's tunnel (1020, 2020, 3020) it shows its hint
    // instead of the dispatch buttons. On the world map the black hole's monitor station shows its state (getBHMonitorInfo)
    // over the planet; tapping it selects the planet, whose panel (_D_MStationPanel) names it with its place and march time.
    // Asked again (the copy's second answer: status 6, stability 80) the panel offers the garrison (_D_MStationGarrison): the
    // stationed fleets (getBHMonitorDefendInfo), the player's own with its recall button; its command
    // opens the fleet action on the station, which asks for a fleet when none is chosen and sends one (defendBHMonitor).
    [Fact]
    public void TunnelTellsItsUseAndTheMonitorStationOpensFromTheMap()
    {
        const string Station = "World/WorldWithoutCamera/UnitAnchor/PFB_world_heidongjiancezhan/UIroot/MStationPlanetPrdc(Clone)",
            Garrison = "DialogRoot/_D_MStationGarrison(Clone)/Main", Fleet = "DialogRoot/_D_FleetAction_base(Clone)";
        int port = StartTests.ServerWith("getBHMonitorInfo.2.json", "\"status\":4", "\"status\":6,\"stable\":80");
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap City/Scene/MainBuildings/Building_020/Building_020_0/Building_020_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            "show DialogRoot/_D_Tunnel(Clone)", "tap DialogRoot/_D_Tunnel(Clone)/CloseButton", "wait 1",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"show {Station}", $"tap {Station}", "wait 2",
            "show DialogRoot/_D_MStationPanel(Clone)/Main", "tap DialogRoot/_D_MStationPanel(Clone)/Main/Btn_reinforce", "wait 2", $"show {Garrison}",
            $"tap {Garrison}/Button/BtnCommand", "wait 2", $"tap {Fleet}/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/Content/FleetRoot(Clone)/pfb_Action_Fleet(Clone)/_btnInAction",
            $"tap {Fleet}/_btnDefense", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {Fleet}/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/Content/FleetRoot(Clone)/pfb_Action_Fleet(Clone)/_btnInAction",
            $"tap {Fleet}/_btnDefense", "wait 1", "show Alert", "show DialogRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_D_Tunnel(Clone)\n  Main\n    TexSub\n    InputField\n      Text: \"1.经由空间隧道", output);
        Assert.DoesNotContain("ButtonOK", output);
        Assert.Contains("Text_state: \"等待黑洞开启\"", output);
        Assert.Contains("Text_name: \"通用黑洞监测站\"", output);
        Assert.Contains("Text_pos: \"坐标: [123,128]\"", output);
        Assert.Contains("Text_time: \"航行时间: 00:40\"", output);
        Assert.Contains("监测站稳定度：80%,监测站会受到5轮海盗进攻", output);
        Assert.Contains("TextSoldier: \"当前总兵力：<Color=#00ccffff>800</Color>\"", output);
        Assert.Matches("TextName: \"Vanguard\"\\s+TextRobot: \"500\"\\s+Text_userName: \"Commander\"\\s+BtnBack", output);
        Assert.Matches("TextRobot: \"300\"\\s+Text_userName: \"Orion\"\\s+Button", output);
        Assert.Contains("HintWithBg(Clone): \"请选择出征舰队\"", output);
        Assert.Contains("Text: \"舰队已出发\"", output);
        Assert.Contains("DialogRoot\nshow failed: no active object AlertError(Clone)", output);
    }

    // Star travel opens from the strategic arms (city building 12): its stages (getArmedRebelInfo) stand last first, the battles
    // named by their cfg_armed_battle rows, a later non-boss stage as a reward stage, the next one (the first) lit; with no
    // fleet chosen yet, tapping the first stage asks for the fleet (_D_SetPirateFleet, the star travel's order). Choosing the fleet
    // and saving it opens the stage's attack, whose battle plays; then the team, the shop and the store open from the stages.
    [Fact]
    public void StarTravelShowsItsStagesAndTheFirstAsksForAFleet()
    {
        const string Travel = "DialogRoot/_D_StarTravel(Clone)/Scroll View";
        const string Fleet = "DialogRoot/_D_SetPirateFleet(Clone)/Main_01", Dialog = "DialogRoot/_D_StarTravel(Clone)";
        const string Shop = "DialogRoot/_D_StarTravel_Shop(Clone)/Main_01";
        const string Store = "DialogRoot/_D_StarTravel_Store(Clone)", Select = "DialogRoot/_D_StarTravelSelectShip(Clone)", Team = "DialogRoot/_D_StarTravelTeam(Clone)/Main";
        const string Stages = "\"armed_rebel_detail\":[{\"pos\":1,\"id\":101,\"is_battle\":1},{\"pos\":2,\"id\":201},{\"pos\":3,\"id\":102,\"is_battle\":1}]";
        int port = StartTests.ServerWith("getArmedRebelInfo.json", "\"armed_rebel_detail\":[]", Stages,
            ("saveArmedRebelShipOrder.json", "\"armed_rebel_detail\":[]", Stages));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap City/Scene/MainBuildings/Building_012/Building_012_0/Building_012_0_0", "wait 1", "tap DialogRoot/_D_StrategicArm(Clone)/Btn01",
            "wait 2", $"show {Travel}", $"tap {Travel}/Viewport/Content/_StarTravelRow(Clone)[2]/Node(Clone)/Btn", "wait 2",
            $"show {Fleet}", $"tap {Fleet}/FleetPanel/Viewport/Content/_PriateFleetItem(Clone)/Scroll View/Viewport/Content/01/ship", "wait 1",
            $"show {Fleet}", $"tap {Fleet}/Button", "wait 2", "show DialogRoot/_D_Top_AtkArmedRebel(Clone)/Main",
            "tap DialogRoot/_D_Top_AtkArmedRebel(Clone)/Main/Button", "wait 3", "show Battle/Background/BossRoot",
            "tap Battle/BattleUI/Root_Skip/Btns/Btn_nextRound", "wait 6", "key escape", "wait 2", $"show {Travel}", $"tap {Dialog}/BtnShips", "wait 1",
            $"show {Team}", "key escape", "wait 1", $"tap {Dialog}/BtnShop", "wait 1",
            $"show {Shop}", $"tap {Shop}/ItemList/Viewport/Content/_StarTravelShopItem(Clone)/Button",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1", $"show {Shop}", $"tap {Shop}/ButtonRefresh",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {Shop}", "key escape", "wait 1", $"tap {Dialog}/BtnStore", "wait 1",
            $"show {Store}", $"tap {Store}/Main_01/Scroll View/Viewport/Content/StorePairItem(Clone)/ButtonPutOn", $"show {Select}/Main/Main",
            $"tap {Select}/Main/Main/Scroll View/Viewport/Content/ShipItem(Clone)/Prop", $"tap {Select}/Main/Button/Button", "wait 0.5",
            "show DialogRoot", "key escape", $"tap {Dialog}/BtnShips", $"show {Team}/List", $"tap {Team}/List/Viewport/Content/ShipItem(Clone)/Busy/Btn_exchange",
            $"show {Store}", "key escape", "key escape", $"tap {Dialog}/BtnStore",
            $"tap {Store}/Main_01/Scroll View/Viewport/Content/StorePairItem(Clone)/ButtonTakeOff", "wait 0.5", $"show {Store}", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        var stages = output.IndexOf("Content\n      _StarTravelRow(Clone)\n        Node(Clone)\n          Text: \"Rebel flagship\"");
        Assert.True(stages > 0, output);
        var reward = output.IndexOf("Text: \"奖励关卡\"", stages);
        var first = output.IndexOf("Text: \"Rebel vanguard\"", reward);
        Assert.True(reward > 0 && first > 0, output);
        Assert.Equal(first, output.LastIndexOf("Text:", output.IndexOf("Pfb_btn_329_glow")));
        Assert.Contains("Text_Title: \"星海遨游舰队设置\"", output);
        Assert.Contains("TextTip: \"已配置0支舰队，请再配置1支舰队\"", output);
        // choosing the fleet shows its order and the save; saving (saveArmedRebelShipOrder) opens the first stage's attack
        Assert.Contains("Select\n                    Text: \"1\"", output);
        Assert.Contains("Text: \"请指派出征舰队\"\n  Button\n  Text_Title", output);
        Assert.Contains("Text: \"关卡阵容\"", output);
        Assert.Contains("Count: \"x100\"", output);
        // the attack (atkArmedRebel) plays its battle; back on the stages the first is cleared and the chest stage is next
        Assert.Contains("PFB_ship_ship_2(Clone)", output);
        var after = output.LastIndexOf("Content\n      _StarTravelRow(Clone)\n        Node(Clone)\n          Text: \"Rebel flagship\"");
        Assert.True(after > stages, output);
        Assert.True(output.IndexOf("Text: \"Supply cache\"", after) < output.IndexOf("Text: \"已通关\"", after), output);
        // the fleet's team: the attack's reply holds its two ships (120 + 90)
        Assert.Contains("Text_power: \"Vanguard总战斗力：210\"", output);
        // the shop's two offers (getArmedShopInfo: 500 coins, 3 refreshes); buying the first (buyArmedShopItem) costs 300 and leaves the
        // other; the refresh (refreshArmedShop) costs 10 crystals, one refresh, and offers both again
        var shop = output.IndexOf("TextCount: \"剩余数量:500\"\n  TextCount: \"剩余刷新次数:3\"");
        Assert.True(shop > 0 && output.IndexOf("Text_01: \"300\"", shop) < output.IndexOf("Text_01: \"200\"", shop), output);
        Assert.Contains("Text_Name: \"Nova\"", output);
        var bought = output.IndexOf("TextCount: \"剩余数量:200\"\n  TextCount: \"剩余刷新次数:3\"");
        Assert.True(bought > shop && output.IndexOf("Text_01:", bought) == output.IndexOf("Text_01: \"200\"", bought), output);
        var refreshed = output.IndexOf("TextCount: \"剩余数量:200\"\n  TextCount: \"剩余刷新次数:2\"");
        Assert.True(refreshed > bought && output.IndexOf("Text_01:", refreshed) == output.IndexOf("Text_01: \"300\"", refreshed), output);
        Assert.Contains("__BtnRecharge: \"590\"", output);
        // the store lists the attack's captain equipment with its two skills learned at its level
        Assert.Contains("Text_Name: \"Nova\"\n              Text: \"剩余次数:3\"\n              SkillItem1", output);
        Assert.Contains("SkillItem2", output);
        // putting it on lists the fleet's ships of the captain's type (the cruiser, two empty rows); choosing it and confirming
        // (putArmedEquipOnShip) closes the choice and the store shows it on the cruiser; the team shows the captain on the cruiser
        var fitted = output.IndexOf("TextName: \"Cruiser\"\n            TextLv: \"Lv.5\"\n            BtnUnselect\n        ShipItem(Clone)\n          Empty\n        ShipItem(Clone)\n          Empty\nDialogRoot\n");
        Assert.True(fitted > 0 && !ChatMailTests.Shown(output[fitted..], "DialogRoot").Contains("_D_StarTravelSelectShip"), output);
        Assert.True(output.IndexOf("ButtonTakeOff\n                Text: \"Cruiser\"\n              Using", fitted) > 0, output);
        Assert.Contains("Lv.5  Cruiser </Color>\"\n          Text_soldier: \"100\"\n          Hero\n", output);
        // the store for the cruiser refuses: its captain is on it already
        Assert.Contains("Free_page\n    Text: \"暂无可以委任的舰长\"", output);
        // taking it off (takeOffArmedEquip) offers it again
        Assert.EndsWith("ButtonPutOn", output[..output.LastIndexOf("\n    Radar")]);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The league on the stand-in's second server holds black hole treasure past its cap (6 of 5): the country shows its button, and
    // the treasure shows MAX with the winner's tag and the claim; claiming sends getHdmbReward and its items show; the reward's icon
    // previews the winner's reward (cfg_func_attr hdmb_win_reward); closing goes back to the country, and its close to the city.
    [Fact]
    public void BlackHoleTreasureIsClaimedFromTheCountry()
    {
        const string Gold = "DialogRoot/_D_SW_BlackHoleGold(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, ["tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer", "wait 1",
            "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer", .. StartTests.SignIn,
            "wait 10", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2",
            "tap DialogRoot/_D_Country(Clone)/_btnBlackHoleGold", "wait 2", $"show {Gold}", $"tap {Gold}/BtnGet", "wait 1",
            "show MessageRoot/HintReward2(Clone)/Grid", $"tap {Gold}/IconReward", "wait 1", "show DialogRoot/_D_ShowRewards(Clone)/Main1",
            "key escape", "wait 1", $"tap {Gold}/Btn", "wait 1", "tap DialogRoot/_D_Country(Clone)/__BtnClose", "wait 1", "show DialogRoot",
            "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User/TextName", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_D_SW_BlackHoleGold(Clone)\n  Btn\n  _btnHelpDesc\n  Slider\n  TextExp: \"MAX\"\n  WinTag\n  BtnGet\n", output);
        Assert.Contains("RewardItem(Clone)\n        Icon\n        Text: \"x2000\"", output);
        Assert.Contains("Text_name: \"资源宝箱\"\n            Text_num: \"x1\"", output);
        Assert.Contains("Text_name: \"合金箱\"\n            Text_num: \"x2\"", output);
        Assert.Contains("Text_title: \"黑洞秘宝优胜奖励\"", output);
        Assert.Contains("\nDialogRoot\nTextName: \"Commander\"", output);
    }

    // Before the prep phase ends, a league whose treasure count reaches its cap exactly (5 of 5) is the winner and may claim.
    [Fact]
    public void BlackHoleTreasureAtItsCapIsClaimable()
    {
        int port = StartTests.ServerWith("2/getLeagueInfo.json", "\"hdmb_count\":6", "\"hdmb_count\":5", ("2/getLeagueInfo.2.json", "\"hdmb_count\":6", "\"hdmb_count\":5"));
        var output = StartTests.Run(port, ["tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer", "wait 1",
            "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer", .. StartTests.SignIn,
            "wait 10", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 2",
            "tap DialogRoot/_D_Country(Clone)/_btnBlackHoleGold", "wait 2", "show DialogRoot/_D_SW_BlackHoleGold(Clone)", "quit"]);
        Assert.Contains("TextExp: \"MAX\"\n  WinTag\n  BtnGet\n", output);
    }
}
