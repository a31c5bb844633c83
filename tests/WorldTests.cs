using System.Linq;
using UnityEngine;
using Xunit;

// The world map: entering it from the city, the coordinate search, and the planet id rules they rest on.
public class WorldTests
{
    const string Menu = "World/WorldWithoutCamera/pfb_WorldMainMenu", Search = "DialogRoot/_D_CoordSearch(Clone)";

    // The world button opens the map on the player's planet (getPlayerInfo's castle_id 1120130) with getLocalMapByPos's
    // units around it; the search jumps to a typed coordinate; a coordinate past the map's edge is clamped to 500, which lies
    // in another area and is refused at map step 0; the base button returns to the city.
    [Fact]
    public void WorldOpensOnThePlayersPlanetSearchesAndReturnsToTheCity()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"show {Menu}/_txtPosition", "show World/WorldWithoutCamera/UnitAnchor",
            $"tap {Menu}/_btnJump", "wait 1", $"type {Search}/_inputX 140", $"type {Search}/_inputY 150", "wait 1", $"tap {Search}/_btnJump", "wait 3",
            $"show {Menu}/_txtPosition", $"tap {Menu}/_btnJump", "wait 1", $"type {Search}/_inputX 999", "wait 1", $"tap {Search}/_btnJump", "wait 1",
            "show Alert", $"show {Menu}/_txtPosition", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonBase", "wait 5", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txtPosition: \"坐标 [120,130]\"", output);
        Assert.Contains("UserName_Mine: \"1.[海盗]Commander\"", output); // the player's own planet (cqr_uid)
        Assert.Contains("UserName_Default: \"3.[海盗]Neighbour\"", output);
        Assert.Contains("UserName_Default: \"1.海盗\"", output);
        var moved = output.IndexOf("_txtPosition: \"坐标 [140,150]\"");
        Assert.True(moved > 0, output);
        var refused = output.IndexOf("Text: \"现阶段无法观察到其他星区\"");
        Assert.True(refused > moved, output);
        Assert.Contains("_txtPosition: \"坐标 [140,150]\"", output.Substring(refused)); // the map stayed
        Assert.Contains("User\n  TextName: \"Commander\"", output.Substring(refused));
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    const string Units = "World/WorldWithoutCamera/UnitAnchor", Ground = "World/WorldWithoutCamera/GridTsm", Empty = Units + "/PlanetFrame(Clone)/UIroot/EmptyArea(Clone)",
        BuyProp = "DialogRoot/_D_BuyProp(Clone)", Star = "DialogRoot/_D_Top_Star(Clone)", Fleet = "DialogRoot/_D_FleetAction_base(Clone)",
        FirstFleet = Fleet + "/_fleetModAnchor/pfb_Action_FleetGroup(Clone)/Content/FleetRoot(Clone)/pfb_Action_Fleet(Clone)/_btnInAction";

    // Planets tapped on the map (the finger where the world's camera shows them; its ray hits their cell): the ground below the map's
    // place is the empty cell [120,129], whose move lists the move items (the one past the player's 500 krypton asks to recharge)
    // and sends moveCastle; one's own base (_PD_me: at map step 50 and in a league its summon) sends singsSummons; another's base
    // refuses the attack under commander level 30 and scouts (spyEnemy); a pirate's attack opens the fleet action, which sends
    // doAtkCastle. At [1,1] the ground lies off the map ([1,0]): the tap selects nothing. The map opens nothing for the old base tapped
    // while the move plays (its flash, on moveCastle's push 2034 of the new place; tapped after, it opens _PD_me) nor for a swipe
    // across the pirate, which moves the map instead.
    [Fact]
    public void TappedPlanetsOpenTheirDialogsWhoseActionsSendTheirCalls()
    {
        int port = StartTests.ServerWith("getMapStep.json", "[1,0]", "[1,50]",
            ("getLeagueInfo.json", "{\"league_ts_info\":[]}", "{\"league_info\":{\"info\":{\"id\":101,\"name\":\"Orion\"}},\"league_ts_info\":[]}"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Ground}", "wait 1", $"show {Empty}", $"tap {Empty}/Button", "wait 2", $"show {BuyProp}/_itemList0", $"tap {BuyProp}/_itemList2/Button", "wait 1",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01/Text", "tap DialogRoot/_D_JumpConfirm(Clone)/__BtnClose", "wait 1", $"tap {BuyProp}/_itemList0/Button", "wait 1",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", $"tap {Units}/pfb_PlanetFlash", .. Enumerable.Repeat("show HintWithBg(Clone)", 40), "show DialogRoot",
            $"tap {Units}/PFB_world_player_REPUBLIC01", "wait 2", $"show {Star}/_PD_me", $"tap {Star}/_PD_me/_btnCallAllies", "wait 2",
            "tap DialogRoot/_D_CallAllies(Clone)/_btnCallAllies", "wait 2", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {Units}/PFB_world_player_REPUBLIC01[1]", "wait 2", $"show {Star}/_PD_enemy/_infoMod", $"tap {Star}/_PD_enemy/_btnAtk", "wait 1", "show Alert",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {Star}/_PD_enemy/_btnReconnaissance", "wait 2", "show DialogRoot/_D_Reconnaissance(Clone)/_txtTitle",
            "tap DialogRoot/_D_Reconnaissance(Clone)/_btnDo", "wait 2", "show DialogRoot", "key escape", "wait 1",
            $"tap {Units}/PFB_world_pirates_01", "wait 2", $"tap {Star}/_PD_monst_pirate/_btnAtk", "wait 2", $"show {Fleet}/_text_BattleType",
            $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot", $"show {Menu}/_txtPosition", $"drag {Units}/PFB_world_pirates_01 200 0", "wait 2",
            $"show {Menu}/_txtPosition", "show DialogRoot", $"tap {Menu}/_btnJump", "wait 1", $"type {Search}/_inputX 1", $"type {Search}/_inputY 1", "wait 1", $"tap {Search}/_btnJump", "wait 3",
            $"tap {Ground}", "wait 1", $"show {Menu}/_txtPosition", $"show {Units}/PlanetFrame(Clone)", "show DialogRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_Pos: \"<color=#99FFFFFF>坐标:</color>[120,129]\"", output);
        Assert.Contains("NameText: \"迁移器\"", output);
        Assert.Contains("您的氪晶不足", output);
        Assert.Contains("基地已迁移至[120,129]", output); // moveCastle's target; its cost_gold 100 is paid:
        Assert.Contains("DialogRoot\n_PD_me", output); // the leaving base tapped while it flashes: nothing opened
        Assert.Contains("__BtnRecharge: \"400\"", output);
        Assert.Contains("_textPlayerName: \"Lv.1 Commander\"", output);
        Assert.Contains("_textCallCount: \"每日召唤次数: <Color=#00ff33ff>0/3</Color>\"", output);
        Assert.Contains("Text: \"召唤已发出，队友可迁移至本星区\"", output); // singsSummons' reply
        Assert.Contains("_textPlayerName: \"Lv.3 Neighbour\"", output);
        Assert.Contains("Text: \"指挥官不足30级，无法发起基地战\"", output);
        Assert.Contains("_txtTitle: \"侦察目标 <Color=#ff9900ff>[海盗] Lv.3 Neighbour</Color>\"", output);
        Assert.Contains("_text_BattleType: \"讨伐 Lv.1 海盗\"", output);
        Assert.Matches("_txtPosition: \"坐标 \\[120,129\\]\"\n_txtPosition: \"坐标 \\[(?!120,129)[^\\]]+\\]\"\nDialogRoot\n_txtPosition", output); // swiped: no dialog
        var off = output.IndexOf("_txtPosition: \"坐标 [001,001]\"");
        Assert.True(off > 0, output);
        Assert.DoesNotContain("EmptyArea", output.Substring(off)); // [1,0] is off the map
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // A tapped planet refreshed while its dialog is open (the test's copy of the replies: spyEnemy is followed by the push 2018 of
    // the Neighbour's place, whose next getLocalMapByPos has him at level 4) is tapped again: its dialog shows the new level. A
    // warp-leave push (2052, after getMapStep) of his place, come before the map held him, locks nothing that keeps it off.
    [Fact]
    public void ATappedPlanetRefreshedWhileItsDialogIsOpenShowsItsNewData()
    {
        int port = StartTests.ServerWith("spyEnemy.op2018.json", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "replies", "spyEnemy.json")), "1122132",
            ("getLocalMapByPos.3.json", "\"land_lv\":3,\"planet_name\":\"Neighbour\"", "\"land_lv\":4,\"planet_name\":\"Neighbour\""),
            ("getMapStep.op2052.json", "[1,0]", "1122132"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Units}/PFB_world_player_UNITY01[1]", "wait 2", $"show {Star}/_PD_enemy/_infoMod/_textPlayerName", $"tap {Star}/_PD_enemy/_btnReconnaissance", "wait 2",
            "tap DialogRoot/_D_Reconnaissance(Clone)/_btnDo", "wait 2", $"show {Star}/_PD_enemy/_infoMod/_textPlayerName", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_textPlayerName: \"Lv.3 Neighbour\"\n_textPlayerName: \"Lv.4 Neighbour\"", output);
    }

    // More kinds tapped on the map: the rebel (getPursuedRebelInfo: activated by the player) opens _D_AtkWorldRebel, whose challenge
    // opens the fleet action and sends atkPursuedRebel; the NPC fort (isHomePlanet) opens _D_Top_Star's NPC page, whose attack asks
    // for a league first (the page closes under the alert); the monitor station (the test's copy of getBHMonitorInfo: open, its
    // drops) opens _D_MStationPanel, whose war opens the fleet action and sends atkBHMonitor; the fission escapee (land type 299)
    // opens _D_MStationWild with its drops (getWildDropInfo), whose attack asks for a fleet when none is chosen and with one sends
    // doAtkCastle; the krypton ship opens _D_KrShipPanel (closed with escape), and a free crystal mine _D_Top_AtkMine with no
    // owner, whose gather takes the free exploration ship (the test's copy of getAllShipsForMine: a slot held) and sends
    // doAtkCastleRes; at commander level 30 (the test's copy of getPlayerInfo) another's base opens _D_CreateAttackPlayer,
    // whose attack opens the fleet action: with its fleet let go it asks for one, with it it sends createAtkUserGroup; the throne's
    // guard (land type 202) opens the fleet action straight away and sends doAtkCastle.
    [Fact]
    public void TappedRebelNpcStationShipAndMineOpenTheirPanels()
    {
        int port = StartTests.ServerWith("getAllShipsForMine.json", "\"all_gatherships\":[]", "\"all_gatherships\":[{\"ship_id\":10201001,\"index_pos\":1,\"status\":1}]",
            ("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":30,"), ("getBHMonitorInfo.json", "\"status\":4", "\"status\":2,\"drop\":\"20001|2,3|1000\""));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Units}/PFB_world_pirates_014", "wait 2", "show DialogRoot/_D_AtkWorldRebel(Clone)/Main/Inf", "tap DialogRoot/_D_AtkWorldRebel(Clone)/Main/BtnChallenge",
            "wait 2", $"show {Fleet}/_text_BattleType", $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot",
            $"tap {Units}/PFB_world_npc_YING01", "wait 2", $"show {Star}/_PD_npc_enemy/_infoMod/_textNpcName", $"tap {Star}/_PD_npc_enemy/_btnAttack", "wait 1",
            "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {Units}/PFB_world_heidongjiancezhan", "wait 2", "show DialogRoot/_D_MStationPanel(Clone)/Main/View1", "tap DialogRoot/_D_MStationPanel(Clone)/Main/Btn_reinforce",
            "wait 2", $"show {Fleet}/_text_BattleType", $"tap {Fleet}/_btnAction", "wait 2", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {Units}/PFB_world_liebiantaoyizheblue", "wait 2", $"show {Wild}/View1", $"tap {Wild}/Btn_atk", "wait 2", $"show {Fleet}/_text_BattleType", $"tap {FirstFleet}",
            $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot",
            $"tap {Units}/PFB_ship_yunshujian", "wait 2", "show DialogRoot/_D_KrShipPanel(Clone)/New_01/_infoMod", "key escape", "wait 1",
            $"tap {Units}/PFB_world_res_SHUIJING[2]", "wait 2", "show DialogRoot/_D_Top_AtkMine(Clone)/MainRoot", $"tap {Mine}/_mod_Detail/ButtonList/_btnHarvest",
            "wait 2", "show DialogRoot", $"tap {Units}/PFB_world_player_UNITY01[1]", "wait 2", $"tap {Star}/_PD_enemy/_btnAtk", "wait 2",
            "show DialogRoot/_D_CreateAttackPlayer(Clone)", "tap DialogRoot/_D_CreateAttackPlayer(Clone)/newAttackButton", "wait 2", $"show {Fleet}/_text_BattleType",
            $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {FirstFleet}", $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot",
            $"tap {Units}/PFB_world_pirates_elite_01", "wait 2", $"show {Fleet}/_text_BattleType", $"tap {Fleet}/_btnAction", "wait 2", "show DialogRoot",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txtTarget: \"金属走私者\"\n  _txtPosition: \"坐标:[118,131]\"", output);
        Assert.Contains("_text_BattleType: \"<color=#00FFFFFF>讨伐 Lv.1 金属走私者</color>", output);
        Assert.Contains("DialogRoot\n_textNpcName", output); // the attack sent: the fleet action closed
        Assert.Contains("_textNpcName: \"Lv.1 Vega Fort\"", output);
        Assert.Contains("Text: \"请先加入联盟，再发起宣战\"", output);
        Assert.Contains("Text_pos: \"坐标: [123,128]\"", output);
        Assert.Contains("_text_BattleType: \"讨伐 Lv.1 通用黑洞监测站\"", output);
        Assert.Contains("Text: \"舰队已出发\"", output); // atkBHMonitor sent
        Assert.Contains("Text_name: \"通用裂变逃逸者\"\n  Text_pos: \"坐标: [125,129]\"\n  Text_time: \"航行时间: 00:48\"", output);
        Assert.Contains("_text_BattleType: \"讨伐 Lv.1 通用裂变逃逸者\"\nHintWithBg(Clone): \"请选择出征舰队\"", output);
        Assert.Contains("请选择出征舰队\"\n  _back\nDialogRoot\n_infoMod", output); // doAtkCastle sent: the fleet action and _D_MStationWild closed
        Assert.Contains("Text_launchName: \"发起人：", output);
        Assert.Contains("_txt_playerName: \"所属: 暂无\"", output);
        Assert.Contains("_txtPos: \"坐标: [121,133]\"", output);
        var gather = output.IndexOf("ButtonBusy\n              Text_Lv: \"Lv.2\"\n              TextName: \"Cruiser\""); // the free exploration ship (getAllShipsForMine)
        Assert.True(gather > 0, output);
        var war = output.IndexOf("_txtTarget: \"Lv.3 Neighbour\"");
        Assert.True(war > gather, output);
        Assert.DoesNotContain("_D_Top_AtkMine", output.Substring(gather, war - gather)); // doAtkCastleRes sent: the panel closed
        Assert.DoesNotContain("_D_MStationPanel", output.Substring(gather)); // its war sent: the panel closed
        Assert.Contains("_txtTarget: \"Lv.3 Neighbour\"\n  _txtPosition: \"坐标:[122,132]\"\n  _txtTime: \"全部基地可参战\"", output);
        Assert.Contains("_text_BattleType: \"<color=#00FFFFFF>单人攻击</color> <color=#FFFF66FF>00:32</color>\"", output);
        var none = output.IndexOf("HintWithBg(Clone): \"请选择出征舰队\"", war); // the one fleet chosen for the base war is let go
        Assert.True(none > war, output);
        var guard = output.IndexOf("_text_BattleType: \"讨伐 Lv.1 王座守卫\""); // the throne's guard (cfg_thronehall)
        Assert.True(guard > 0, output);
        Assert.DoesNotContain("_D_FleetAction_base", output.Substring(none, guard - none)); // createAtkUserGroup sent: the fleet action closed
        Assert.DoesNotContain("_D_FleetAction_base", output.Substring(guard)); // attacked: the fleet action closed
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // A fleet action's fleet group whose object is destroyed (with its dialog) is no longer reached by a ship yard refresh nor by
    // the second's tick.
    [Fact]
    public void DestroyedFleetGroupHearsNoMoreEvents()
    {
        var go = Object.Instantiate((GameObject)Placeholder.Create(typeof(GameObject), "pfb_Action_FleetGroup"));
        var group = new _Action_FleetGroup();
        group.Init(null, null, go.GetComponent<ObjectGroup>());
        Object.DestroyImmediate(go);
        EventCenter.Instance.ShipYardRefresh.Broadcast();
        Assert.DoesNotContain(TimeManager.Instance.TimePassSecond?.GetInvocationList() ?? [], d => d.Target == group);
    }

    // The NPC fort still under its shield (protect_ts: an hour left) offers no war: the attack gives way to the disabled button and
    // the description counts down to when war may be declared.
    [Fact]
    public void ShieldedNpcFortOffersNoWarAndCountsDownItsShield()
    {
        int port = StartTests.ServerWith("getLocalMapByPos.json", "\"land_type\":1001,\"land_lv\":1,\"cqr_uid\":10001", "\"land_type\":1001,\"land_lv\":1,\"cqr_uid\":10001,\"protect_ts\":3600");
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"tap {Units}/PFB_world_npc_YING01", "wait 2", $"show {Star}/_PD_npc_enemy", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_textNpcName: \"Lv.1 Vega Fort\"", output);
        Assert.Contains("_btnCantAttack", output);
        Assert.DoesNotContain("_btnAttack", output);
        Assert.Matches("_descTextCenterArea1: \"(01:00:0[0-2]|00:59:[0-5]\\d)后，可对要塞宣战。\"", output);
    }

    // A planet id is 1000000 + x*1000 + y: both directions agree, the area is the 100x100 block (row from x), and a
    // position outside 1..500 is out of range, one the world clamps to the edge.
    [Fact]
    public void PlanetIdToCoordinatesAndBack()
    {
        Assert.Equal(1120130, WorldPositionCul.XY_to_CastleId(120, 130));
        Assert.Equal(1120130, new Vector2(120, 130).ToPlanetID());
        Assert.Equal(new Vector2(120, 130), WorldPosition.PlanetId_to_WorldPos_V2(1120130));
        Assert.Equal(new Vector2(500, 1), WorldPositionCul.PlanetId_to_WorldPosV2(1500001));
        Assert.Equal("[12,345]", 1012345.PlanetId_to_WorldPos_String());
        Assert.Equal(6, WorldPositionCul.GetAreaIndex(1120130));
        Assert.Equal(24, WorldPositionCul.GetAreaIndex(500f, 500f));
        Assert.False(WorldPosition.CheckPositionOutRange(new Vector2(1, 500)));
        Assert.True(WorldPosition.CheckPositionOutRange(new Vector2(0, 250)));
        Assert.True(WorldPosition.CheckPositionOutRange(new Vector2(250, 501)));
        WorldPosition.Inst.SetPosition(999f, 0f);
        Assert.Equal("[500,001]", WorldPosition.Inst.ShowPositionFormat());
    }

    // A fleet line's light pot made from its prefab (whose run length and speed are set there) runs forward along Z.
    [Fact]
    public void LightPotFromItsPrefabRunsForward()
    {
        var model = new GameObject("LightPot").AddComponent<_LightPotRunner>();
        foreach (var (field, value) in new[] { ("_frameDis", 191f), ("_speed", 1f) })
            typeof(_LightPotRunner).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(model, value);
        var pot = Object.Instantiate(model.gameObject).transform;
        Object.DestroyImmediate(model.gameObject);
        for (int i = 0; i < 5; i++) EngineLoop.Frame();
        Assert.True(pot.position.z > 0);
        Object.DestroyImmediate(pot.gameObject);
    }

    const string Compass = "DialogRoot/_D_Top_WorldCompass(Clone)/Main_01", Favourites = "DialogRoot/_D_World_Collection(Clone)", Mine = "DialogRoot/_D_Top_AtkMine(Clone)/MainRoot",
        Harvest = "DialogRoot/_D_Top_Planet_Harvest(Clone)", Wild = "DialogRoot/_D_MStationWild(Clone)/Main";

    // The compass lists its kinds from cfg_world_compass and getWorldCompassInfo; the pirates' level steps up to its max 5 and
    // no further; the search (mapCompassSearch) closes the compass and the map jumps to the pirate it found. The favourites
    // (the collection's second tab, getMapCollection) list planets with their place and march time; go jumps to one.
    [Fact]
    public void CompassAndFavouritesMoveTheMapToAPlanet()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Menu}/_btnCompass", "wait 2", $"show {Compass}/Menu",
            .. Enumerable.Repeat($"tap {Compass}/01/Inf_01/Input/ButtonAdd", 5), $"show {Compass}/01/Inf_01", $"tap {Compass}/01/Inf_01/BtnOk", "wait 3",
            "show DialogRoot", $"show {Menu}/_txtPosition", $"tap {Menu}/_btnCollection", "wait 2", $"tap {Favourites}/Btn_Tab2", "wait 1",
            $"show {Favourites}/ScrollView_02", $"tap {Favourites}/ScrollView_02/Viewport/Content/_WorldCollectionListItem(Clone)/__BtnGoto", "wait 3",
            $"show {Menu}/_txtPosition", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"海盗\"", output);
        Assert.Contains("Text: \"合金矿\"", output);
        Assert.Contains("TextName: \"海盗等级设置\"", output);
        Assert.Contains("TextLv: \"LV.5\"", output);
        Assert.Contains("DialogRoot\n_txtPosition: \"坐标 [121,127]\"", output);
        Assert.Contains("__TextName: \"Lv.3 Neighbour\"\n        __TextPos: \"坐标: [122,132]\"", output);
        Assert.Contains("__TextName: \"Lv.1 海盗\"\n        __TextPos: \"坐标: [121,127]\"\n        __TextTime: \"航行时间：32秒\"", output);
        Assert.Contains("__IconPlanet\n_txtPosition: \"坐标 [122,132]\"", output);
        Assert.DoesNotContain("__BtnCallResBack", output); // the give-up button is only for the player's own mine
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The player's own mine (cqr_uid the player's uid) shows its button on the map; its panel reads getResCollectInfo (reserve,
    // mining time) and the march time from the base; recall asks first, then gives the mine up (giveUpResCastle) and closes.
    // Another player's mine shows its in-harvest button; its panel offers the attack, which stays disabled with no mining ship.
    // The castle the player holds (Vega Fort, cqr_uid the player's uid) shows its harvest button once getCastleInfo says its
    // goods are made; its panel lists them and the harvest's cost, and the harvest asks for commander level 45.
    [Fact]
    public void MinesAndTheCastlePanelsShowTheirOwnerRecallAttackAndHarvest()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            "tap World/WorldWithoutCamera/UnitAnchor/PFB_world_res_JINSHU/UIroot/ResButtons(Clone)/Button_Res", "wait 3", $"show {Mine}/_infoMod",
            $"tap {Mine}/_mod_Detail/ButtonList/_btnCallBack", "wait 1", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2",
            "show DialogRoot", "tap World/WorldWithoutCamera/UnitAnchor/PFB_world_res_NENGLIANG/UIroot/ResButtons(Clone)/Button_ResInHarvest", "wait 2",
            $"show {Mine}", $"tap {Mine}/_mod_Detail/ButtonList/_btnAttack", "wait 1", "show Alert",
            "tap World/WorldWithoutCamera/UnitAnchor/PFB_world_npc_YING01/UIroot/Button_NpcHarvest0(Clone)", "wait 2", $"show {Harvest}/Main/Inf_01",
            $"tap {Harvest}/Main/Inf_01/mod2/_btnH2", "wait 1", "show Alert", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txt_playerName: \"所属: Commander\"", output);
        Assert.Contains("_text_res_left: \"储量：<Color=#00ff33ff>1200</Color>/5000\"", output);
        Assert.Contains("_txtReachTime: \"航行时间: 00:24\"", output);
        Assert.Contains("Text: \"是否放弃该资源矿，放弃后将立刻获得已开采的资源，您还可以占领2个资源矿。\"", output);
        Assert.Contains("DialogRoot\nMainRoot", output); // the recall closed the panel
        var other = output.IndexOf("_txt_playerName: \"所属: Vega\"");
        Assert.True(other > 0, output);
        Assert.Contains("_btnAttack\n        Text: \"前往占领\"", output.Substring(other));
        Assert.Contains("Text: \"解锁星际议会\"", output.Substring(other)); // no mining ship: the attack stays disabled
        Assert.Contains("Alert\nInf_01", output.Substring(other)); // no alert: the attack is disabled
        var castle = output.IndexOf("Inf_01\n  mod2\n    _btnH2"); // the castle's harvest is ready (getCastleInfo: crystal_status 1)
        Assert.True(castle > 0, output);
        Assert.Contains("_text_needItem: \"征收消耗:  能源x100\"", output.Substring(castle));
        Assert.Contains("itemName: \"合金箱\"", output.Substring(castle));
        Assert.Contains("itemName: \"蓝图\"", output.Substring(castle));
        Assert.Contains("Text: \"指挥官先磨砺至45级,再来征收装备图纸吧\"", output.Substring(castle)); // a level-1 commander harvests nothing
        Assert.Contains("show failed: no active object AlertError(Clone)", output.Substring(castle));
    }

    // A mine's reserve drops by its rate (max_count over max_time) from the server's last count (check_time), never below
    // zero. (The march time from the base, 8 a grid step, is asserted through the panel: 航行时间 00:24 for 3 steps.)
    [Fact]
    public void MineReserveFallsAtItsRateFromTheLastCount()
    {
        var mine = new P_ResHarvest { res_count = 1200, max_count = 7200, max_time = 3600, check_time = 1000 }; // 2 a second
        Assert.Equal(1200, mine.GetNowLeft(1000));
        Assert.Equal(700, mine.GetNowLeft(1250));
        Assert.Equal(0, mine.GetNowLeft(2000));
    }
}
