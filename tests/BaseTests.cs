using System.Collections.Generic;
using System.Linq;
using Xunit;

// Base facilities, each from its building's entry menu.
public class BaseTests
{
    static string[] Enter(int pos, int button = 2) => [$"tap City/Scene/MainBuildings/Building_{pos:D3}/Building_{pos:D3}_0/Building_{pos:D3}_0_0",
        $"tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_{button:D2}/BtnEnter", "wait 1"];

    // The warehouse: each resource against its capacity (cfg_lv_store's 100K, +5% for the one attack getBeAttackedTimes
    // counts); escape leaves it.
    [Fact]
    public void WarehouseShowsItsCapacity()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(30),
            "show DialogRoot", "key escape", "wait 1",
            "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("__TextLvTitle: \"Lv.1 仓库\"", output);
        Assert.Contains("resNum: \"<Color=#00ff00>5000</Color>/<Color=#00ff00>105K</Color>\"", output);
        Assert.DoesNotContain("_D_Warehouse", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    // The warning tower: the incoming attack (getWarningTowerInfo, its end still ahead) opens its fleets
    // (getWarningTowerDetail); the history tab lists the ended ones, newest first, with their outcome.
    [Fact]
    public void WarningTowerShowsIncomingAndPastAttacks()
    {
        const string tower = "DialogRoot/_D_WarningTower(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(16),
            $"tap {tower}/Tab_01/ScrollView_Main/Viewport/Content/_TowerEmenyInfoItem(Clone)/Info", "wait 1", $"show {tower}/Tab_01",
            $"tap {tower}/Btn_Tap/Btn_Tab2", "wait 1", $"show {tower}/Tab_02", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"当基地受到攻击时，警戒塔会给予警示\"", output);
        Assert.Contains("TextName: \"海盗舰队\"\n                  TextPower: \"5,000\"", output);
        Assert.Contains("Text: \"当前记录能保留3天内的20条最新信息\"", output);
        var history = output.Substring(output.IndexOf("Tab_02"));
        Assert.True(history.IndexOf("星际海盗") < history.IndexOf("叛军舰队"), history);
        Assert.Contains("TextTime: \"我方战败\"", history);
    }

    // The radar station: the player's ships and the radars in the bag (getUserRadarList); a radar whose main skill suits
    // cruisers only asks before it goes on the frigate (putRadarOnShip), then shows as fitted; reform upgrades it for 10
    // antennas (upgradeRadar), and the next level's 20 are more than the 5 left: the jump to dismantling, where the choice
    // (_D_RadarChoose) takes the placed radar out of its slot and puts it back, and the dismantle (resolveRadar) gives antennas.
    [Fact]
    public void RadarIsFittedAndUpgraded()
    {
        const string radar = "DialogRoot/_D_Radar(Clone)", reform = "DialogRoot/_D_RadarReform(Clone)/OutSize/Inf";
        const string resolve = "tap DialogRoot/_D_RadarResolve(Clone)/Main/Main", choose = "tap DialogRoot/_D_RadarChoose(Clone)/Main/Main";
        const string slot = "show DialogRoot/_D_RadarResolve(Clone)/Main/Main/01", row = $"{choose}/ScrollView/Viewport/Content/RadarChooseItem(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(11, 1),
            $"tap {radar}/Bag/Scroll View/Viewport/Content/_RadarItem4(Clone)/ListItem1/ImageIcon",
            $"tap {radar}/Mid/RadarInfo/ButtonEquip", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {radar}/Mid",
            $"tap {radar}/Mid/RadarInfo/ButtonReform", "wait 1", $"tap {reform}/WireObj/Btn_reform", "wait 2", $"show {reform}",
            $"tap {reform}/WireObj/Btn_reform", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_04",
            "tap DialogRoot/_D_JumpConfirm(Clone)/Inf_04/Button", "wait 1", $"{resolve}/Btn_place", $"{resolve}/01/Btn_change", "wait 1",
            "show DialogRoot/_D_RadarChoose(Clone)", $"{row}/Btn_remove", $"{choose}/Btn_ok", slot, $"{resolve}/01/Btn_change", "wait 1",
            $"{row}/Btn_add", $"{choose}/Btn_ok", slot, $"{resolve}/Btn_resolve", "wait 1",
            "show DialogRoot/_D_ShowRewards(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"本雷达主技能仅巡洋舰可以发动，是否继续装备？\"", output);
        Assert.Contains("RadarInfo\n    ButtonUnload\n    ButtonReform", output);
        Assert.Contains("TextName: \"侦察雷达\"\n    TextProperty: \"<Color=#ffff66><Color=#00ffccff>[火力]</Color> 火力+20</Color>\n<Color=#00ffccff>[主技能]</Color> 命中+8%\"", output);
        Assert.Contains("FlagImage", output);
        Assert.Contains("Text_name: \"侦察雷达 +1\"\n  WireObj\n    Img_icon\n    Text_count: \"x5\"\n    Text_cost: \"消耗天线*20\"", output);
        Assert.Contains("Text: \"指挥官，强化雷达需要天线\n您的天线不足，是否前往拆解\"", output);
        var choice = output.Substring(output.IndexOf("_D_RadarChoose(Clone)"));
        Assert.Contains("Text_name: \"护盾雷达+1\"\n              DescObj\n                Text_content: \"\"\n                Text_main: \"<Color=#00ffccff>[护盾]</Color> 护盾+33\"\n              Btn_remove", choice);
        Assert.Contains("01\n  Btn_change\n  Text: \"\"\n01\n  Img_icon\n  Img_qua\n  Btn_change\n  Text: \"+1\"", choice);
        Assert.Contains("Text_name: \"天线\"\n              Text_num: \"x5\"", output.Substring(output.LastIndexOf("_D_ShowRewards")));
    }

    // The radar shop from the radar station (getRadarShopInfo): its level, refreshes and two goods from cfg_radar_shop;
    // 5 antennas for 50 krypton after the game's question (buyRadarShopItem); the radar paid with 100 of item 50001 (the
    // copy's bag holds 100): the second buyRadarShopItem carries the radar, shown in _D_GetRadarItem and put in the bag
    // as new; a second radar, with none of item 50001 left, jumps to getting it.
    [Fact]
    public void RadarShopSellsAntennasForKrypton()
    {
        const string shop = "DialogRoot/_D_RadarShop(Clone)", goods = $"{shop}/Tab_01/Scroll View/Viewport/Content/_RadarShopItem(Clone)";
        int port = StartTests.ServerWith("getBagAllInfo.json", "{\"itemid\":50002,\"count\":15}", "{\"itemid\":50002,\"count\":15},{\"itemid\":50001,\"count\":100}",
            ("buyRadarShopItem.2.json", "\"get_item\":\"50002|5\",\"cost_item\":\"10|50\"",
                "\"get_item\":\"\",\"cost_item\":\"50001|100\",\"radar\":{\"id\":3,\"radar_id\":62001,\"main_attr\":1,\"extra_attr\":\"{\\\"1001\\\":1}\",\"ship_id\":0,\"upgrade_lv\":0}"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", .. Enter(11, 1),
            "tap DialogRoot/_D_Radar(Clone)/CloseBtn/ButtonBuy", "wait 1", $"show {shop}", $"tap {goods}/Button", "show AlertRoot",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1", $"tap {goods}[1]/Button", "wait 1",
            "tap DialogRoot/_D_BuyRadar(Clone)/Main/Main/Btn", "wait 1", "show DialogRoot/_D_GetRadarItem(Clone)/Main",
            "tap DialogRoot/_D_GetRadarItem(Clone)/Close", $"tap {goods}[1]/Button", "wait 1",
            "tap DialogRoot/_D_BuyRadar(Clone)/Main/Main/Btn", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_04",
            "key escape", "key escape", "key escape", "wait 1", "show DialogRoot/_D_Radar(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextCount: \"剩余刷新次数：3\"", output);
        Assert.Contains("Text_intimacy: \"亲密度 Lv.1\"\n      Slider\n        Text_intimacyProcText: \"30/100\"", output);
        Assert.Contains("Count: \"x5\"\n            Mask_Icon\n            Text_Name: \"天线\"\n            Button\n              ObjKr\n                Text_02: \"50\"", output);
        Assert.Contains("Text_Name: \"侦察雷达\"\n            Button\n              ObjBd\n                Text_01: \"100\"", output);
        Assert.Contains("Text: \"是否花费50氪晶购买\"", output);
        Assert.Contains("TextName: \"侦察雷达\"\n    TextAtt: \"<Color=#ffff66><Color=#00ffccff>[火力]</Color>\n火力+20</Color>\n<Color=#00ffccff>[主技能]</Color>\n命中+5%\"", output);
        Assert.Contains("Text: \"指挥官，您的波导不足!\n是否前往购买\"", output.Substring(output.IndexOf("TextAtt")));
        var station = output.Substring(output.LastIndexOf("_D_Radar(Clone)"));
        Assert.Contains("ListItem2\n              ImageIcon\n              ImageQua\n              Text: \"\"\n              Lock\n                Image\n              New", station);
        Assert.Contains("TianXian\n      Text: \"20\"", station);
        Assert.Contains("__BtnRecharge: \"450\"", station);
    }

    // A radar's suit rule ("2|types" on its main skill): no question for a ship of those types, else the game's tip; its
    // main attribute grows by the upgrade level's rate (20 at +1, rate 0.1: 22).
    [Fact]
    public void RadarSuitsItsShipTypesAndGrowsWithItsLevel()
    {
        Cfg.RadarAttribute.Init(new Dictionary<int, cfg_radar_attribute>
        {
            [1] = new cfg_radar_attribute { id = 1, name = "火力", desc = "火力+{0}", desc_params = "20", condition = "", type = 0 },
            [1001] = new cfg_radar_attribute { id = 1001, name = "锁定", desc = "命中+{0}%", desc_params = "5", condition = "", type = RDAttrType.Main, unsuit_info = "2|3" },
        });
        Cfg.RadarLvUp.Init(new Dictionary<int, cfg_radar_upgrade> { [1] = new cfg_radar_upgrade { upgrade_lv = 1, need_wire = 10, value_add_rate = 0.1f } });
        var radar = new P_RadarInfo { main_attr = 1, _extraAttr = new Dictionary<string, int> { ["1001"] = 1 } };
        Assert.Null(Cfg.RadarAttribute.GetSuitTypeDesc(radar, 3));
        Assert.Equal("本雷达主技能仅巡洋舰可以发动，是否继续装备？", Cfg.RadarAttribute.GetSuitTypeDesc(radar, 2));
        Assert.Null(Cfg.RadarAttribute.GetSuitTypeDesc(new P_RadarInfo { main_attr = 1, _extraAttr = new Dictionary<string, int>() }, 2));
        Assert.Equal("<Color=#00ffccff>[火力]</Color> 火力+22", Cfg.RadarAttribute.GetMainDescByLv(1, 1));
    }

    // The robot factory: its free team recruits 50 robots for 30 energy each out of 2000 (produceSoldier); the team then
    // shows busy with its count and time left.
    [Fact]
    public void RobotFactoryRecruitsRobots()
    {
        const string factory = "DialogRoot/_D_RobotFactory(Clone)/Tab_2";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(21), $"show {factory}",
            $"tap {factory}/Scroll View/Viewport/Content/_soldierProduceListItem(Clone)/normal/Btn_02", "wait 1", $"show {factory}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"能源：1500/2000\"\n            Nub\n              Text: \"50\"", output);
        var after = output.Substring(output.LastIndexOf("Tab_2"));
        Assert.Contains("Busy\n            TextName: \"士兵 <color=#00ff00> 50</color>\"", after);
        Assert.Contains("__TextBusyTeam: \"1\"", after);
    }

    // The barracks' speed-up, for a holder of the VIP 5 gift (a copy of the replies: vip_buy_gift holds it, the soldier-limit
    // buff runs, both queues busy for 5 hours, a 1-hour speed-up card held): the factory offers the speed-up instead of
    // recruiting; both queues want some 540 krypton beside the card, more than the 500 held (the jump to recharge); one queue takes
    // the card and 240 krypton (oneClickSoldierProFinishNow) and puts its 50 soldiers in the barracks.
    [Fact]
    public void SoldierSpeedUpFinishesAQueueWithACardAndKrypton()
    {
        const string speedUp = "DialogRoot/_D_SoilderSpeedUp(Clone)", yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";
        const string team = "{\"id\":1,\"team_id\":1,\"left_time\":17999,\"total_time\":17999,\"used\":1,\"count\":50,\"building_pos\":21}";
        string team2 = team.Replace("\"id\":1,\"team_id\":1", "\"id\":2,\"team_id\":2"), teams = $"\"produce_team\":[{team},{team2}]";
        int port = StartTests.ServerWith("getGiftPackageInfo.json", "\"vip_buy_gift\":\"\"", "\"vip_buy_gift\":\"50500001\"",
            ("getUserBuffList.json", "[1,[]]", "[1,[{\"type\":10,\"value\":20,\"end_ts\":1700086400}]]"),
            ("getBagAllInfo.json", "{\"itemid\":20001,\"count\":3},", "{\"itemid\":20001,\"count\":3},{\"itemid\":13172,\"count\":1},"),
            ("getSoldierFactoryInfo.json", "\"promote_lv\":0,\"barr_time_lv\":0,\"produce_team\":[]}],\"produce_team\":[]",
                $"\"promote_lv\":1,\"barr_time_lv\":0,{teams}}}],\"promote_lv\":1,{teams}"),
            ("oneClickSoldierProFinishNow.json", "\"gold\":60,\"items_info\":\"\",\"soldier_team\":[]",
                $"\"gold\":240,\"items_info\":\"13172|1\",\"soldier_team\":[{team2}]"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", .. Enter(21), "show DialogRoot/_D_RobotFactory(Clone)/Tab_2/Menu",
            "tap DialogRoot/_D_RobotFactory(Clone)/Tab_2/Menu/BtnSpeedUp", "wait 1", $"show {speedUp}", $"tap {speedUp}/Main/ButtonSpeedUp", yes,
            "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "tap DialogRoot/_D_JumpConfirm(Clone)/__BtnClose",
            $"tap {speedUp}/Main/Main/Mid/btnDes", $"show {speedUp}", $"tap {speedUp}/Main/ButtonSpeedUp", "show AlertRoot", yes,
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show DialogRoot/_D_RobotFactory(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Menu\n  BtnSpeedUp\n", output);
        Assert.Contains("txtLv: \"2\"", output);
        Assert.Contains("加速后兵力 <Color=#FFCC00FF>100</Color>/150", output);
        Assert.Contains("Text: \"指挥官，您的氪晶不足!\n是否前往充值\"", output);
        var one = output.Substring(output.LastIndexOf("_D_SoilderSpeedUp(Clone)"));
        Assert.Contains("txtLv: \"1\"", one);
        Assert.Contains("加速后兵力 <Color=#FFCC00FF>50</Color>/150", one);
        Assert.Contains("Text: \"x1\"", one);
        Assert.Contains("Text: \"x240\"", one);
        Assert.Contains("是否花费240氪晶进行加速?", one);
        Assert.Contains("HintWithBg(Clone): \"50士兵已编入第一兵营\"", one);
        Assert.Contains("Text_RobotNum: \"本营现有兵力：50\"", one);
        Assert.Contains("__TextFreeTeam: \"1\"", one);
        Assert.Contains("__BtnRecharge: \"260\"", one);
    }

    // The workshop: its free team opens the choice of blueprints (a blue one, x2) with the cost of green material; produce
    // (produceMaterial) takes 1000 crystal, 2000 metal and a blueprint; after the second the choice has no blueprint left.
    [Fact]
    public void WorkshopProducesMaterialFromBlueprints()
    {
        const string team = "tap DialogRoot/_D_Workshop(Clone)/Tab_2/Scroll View/Viewport/Content/_soldierProduceListItem(Clone)/normal/Button";
        const string select = "DialogRoot/_D_WorkshopSelect(Clone)/Main/Mid_01";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(28), team, "wait 1",
            $"tap {select}/Button", "wait 1", team, "wait 1", $"show {select}", $"tap {select}/Button", "wait 1", team, "wait 1",
            $"show {select}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextColor: \"绿色材料生产消耗：\"\n    TextDrawing: \"蓝色图纸x1\"\n    TextTime: \"生产时间 00:10:00\"\n" +
            "    TextCry: \"<Color=#00ff00ff>4000</Color>/1000\"\n    TextMat: \"<Color=#00ff00ff>3000</Color>/2000\"", output);
        Assert.Contains("01\n      ImageSelect\n      ImageIcon\n      Text: \"x1\"", output);
        var last = output.Substring(output.LastIndexOf("Mid_01"));
        Assert.Contains("Free_page\n    Text: \"当前无可消耗的蓝色图纸\"", last);
        Assert.DoesNotContain("  Button\n", last);
    }

    // The barracks' added time, from the robot factory: 5 minutes a recruit, 10 after the next level for 3000 metal
    // (upgradeBarrBuyTime, "加时成功"); with 2000 metal left the second buy jumps to getting metal.
    [Fact]
    public void BarracksBuysRecruitingTimeUntilMetalIsShort()
    {
        const string add = "tap DialogRoot/_D_RobotFactory(Clone)/CloseBtn/ButtonAddTime", buff = "DialogRoot/_D_BarracksBuff(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(21), add, "wait 1", $"show {buff}",
            $"tap {buff}/Main/ButtonBuy", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", add, "wait 1", $"tap {buff}/Main/ButtonBuy", "wait 1",
            "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_01: \"当前每次募兵时间\n 5分钟\"", output);
        Assert.Contains("Text_02: \"加时后每次募兵时间\n<Color=#FFCC00FF>10分钟</Color>\"\n    ButtonBuy\n      Text: \"3000\"", output);
        Assert.Contains("HintWithBg(Clone): \"加时成功\"", output);
        Assert.Contains("Text: \"指挥官，您的金属不足！\n是否通过下面途径前往获取\"", output);
    }

    // The star sea wonders: the remains shop (level 1, 50/100) and the directed draw's progress; the shop offers a free
    // box and one for 10 expansion parts; the free one is taken (buyRemainShopItem: its reward shows, 60/100, one offer
    // left); the paid one without the parts is not bought; closed, the draw (open 0) lists its relic to level up, not held.
    [Fact]
    public void StarSeaWondersRemainsShopGivesItsFreeOffer()
    {
        const string pool = "DialogRoot/_D_StarSeaWonders(Clone)/Tab_1/Viewport/Content", shop = "DialogRoot/_D_RemainsShop(Clone)/Tab_1";
        const string buy = $"tap {shop}/Scroll View/Viewport/Content/SellItem(Clone)/Button";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(51, 1), $"show {pool}",
            $"tap {pool}/_RemainShopItem/Button", "wait 1", $"show {shop}", buy, "wait 1", "show MessageRoot/HintReward2(Clone)/Grid",
            buy, "wait 1", $"show {shop}", "tap DialogRoot/_D_RemainsShop(Clone)/__BtnClose", $"tap {pool}/_RemainProgressItem", "wait 1", "show DialogRoot/_D_RemainsDraw(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"遗迹商店\"\n    Text_tip: \"当前探索等级 Lv.1\"", output);
        Assert.Contains("Text: \"定向探索\"\n    Slider\n      Text_pro: \"30.00%\"", output);
        Assert.Contains("Text_exp: \"50/100\"", output);
        Assert.Contains("Text_name: \"资源宝箱\"\n          Button\n            Text: \"免费\"", output);
        Assert.Contains("RewardItem(Clone)\n        Icon\n        Text: \"x1\"", output);
        var after = output.Substring(output.LastIndexOf("Banner_01"));
        Assert.Contains("Text_exp: \"60/100\"", after);
        Assert.Equal(2, after.Split("SellItem(Clone)").Length); // one offer left
        Assert.Contains("Text_name: \"合金箱\"\n          Text\n            Text_cost: \"10\"", after);
        // the draw closed (open 0): its relics to level up, 30001 not held
        Assert.Contains("Text_name: \"突击遗迹\"\n            Text_note: \"未获得\"", output.Substring(output.LastIndexOf("_D_RemainsDraw(Clone)")));
    }

    // The remains shop's next tier: the map step (1) asks getRemainShopInfo again, which now names tier 2; the shop then
    // announces it (_D_RemainsUnlock: its new relic 30002), whose row previews the relic not held at Lv.1 and Lv.10
    // (_D_RemainsPreview_02); closed, the level tab lists it locked until shop level 2, and the shop's next-unlock icon
    // previews it too; the draw (open, now display 102) announces its own next tier. From commander level 45 the quick
    // buttons' strategy opens the remains overview (12 slots).
    [Fact]
    public void RemainsShopAnnouncesItsNextTierAndPreviewsTheRelicToCome()
    {
        const string shop = "DialogRoot/_D_RemainsShop(Clone)", unlock = "DialogRoot/_D_RemainsUnlock(Clone)", preview = "DialogRoot/_D_RemainsPreview_02(Clone)";
        int port = StartTests.ServerWith("getMapStep.json", "[1,0]", "[1,1]", ("getRemainShopInfo.json", "\"end_ts\":0,\"free_count\":0,",
            "\"end_ts\":1700086400,\"free_count\":1,\"open\":1,"), ("getRemainShopInfo.2.json", "\"type\":1,", "\"type\":2,"),
            ("getRemainShopInfo.2.json", "\"display_id\":101", "\"display_id\":102"), ("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":45,"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/Strategy",
            "wait 1", "show DialogRoot/_D_RemainsOverView(Clone)/Tab_1", "tap DialogRoot/_D_RemainsOverView(Clone)/__BtnClose", .. Enter(51, 1),
            "show DialogRoot/_D_StarSeaWonders(Clone)/Tab_1/Viewport/Content/_RemainShopItem",
            "tap DialogRoot/_D_StarSeaWonders(Clone)/Tab_1/Viewport/Content/_RemainShopItem/Button", "wait 1", $"show {unlock}",
            $"tap {unlock}/Main/Scroll View/Viewport/Content/_RemainsNewItem(Clone)/Img_bg", "wait 1", $"show {preview}", $"tap {preview}/__BtnClose",
            $"tap {unlock}/CloseButton", "wait 1", $"show {shop}/Tab_2", $"tap {shop}/Btn_Tab/Btn_Tab1", $"tap {shop}/Tab_1/Banner_01/Icon/Img_icon",
            "wait 1", $"show {preview}/Main/Title", $"tap {preview}/__BtnClose", $"tap {shop}/__BtnClose",
            "tap DialogRoot/_D_StarSeaWonders(Clone)/Tab_1/Viewport/Content/_RemainDrawItem", "wait 1", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Equal(13, output.Split("Content_0(Clone)").Length); // 12 slots
        Assert.Contains("Obj_none\n      Text_tip: \"暂无物品可使用\"", output);
        Assert.Contains("Text: \"遗迹商店·二阶\"\n  Text_tip: \"当前探索等级 Lv.1\n<Color=#00ccffff>下一级解锁遗迹</Color><Color=#00FF33FF>护盾遗迹</Color>\"", output);
        Assert.Contains("Text_tip: \"遗迹商店探索进阶至遗迹商店·二阶\n探索范围新增以下遗迹\"", output);
        Assert.Contains("_RemainsNewItem(Clone)\n            Img_icon\n            Text_name: \"护盾遗迹\"", output);
        const string shown = "Text_name: \"护盾遗迹\"\n      Text_tipSkill: \"遗迹技能\"\n    Img_bg\n      Img_icon\n    Desc\n      Text_01\n" +
            "        Text: \"<color=#00ffffff>Lv.1 效果</color>\n护盾提升5%\"\n      Text_02\n        Text: \"<color=#ffcc00ff>Lv.10 最高强度效果预览</color>\n护盾提升14%\"";
        Assert.Contains(shown, output);
        Assert.Contains("_RemainsLockItem(Clone)\n          Img_icon\n          Img_qua\n          Text_name: \"护盾遗迹\"\n          Text_note: \"探索等级2\"", output);
        Assert.Contains("Title\n  Text_name: \"护盾遗迹\"\n  Text_tipSkill: \"遗迹技能\"", output); // from the shop's next-unlock icon
        var last = output.Substring(output.LastIndexOf("\nDialogRoot\n"));
        Assert.Contains("Text_tip: \"定向探索探索进阶至定向探索·二阶\n探索范围新增以下遗迹\"", last);
        Assert.DoesNotContain("遗迹商店探索进阶", last); // the shop's announced once
    }

    // The remains draw while open (open 1, one free draw): its pool lists the relic 30001 (display 101's type 1), whose card
    // previews it at Lv.1 and Lv.10 (_D_RemainsPreview); the free
    // draw sends extractRemain and shows the relic got, marked new; the box's paid draw again (100 krypton, confirmed) gets
    // its part (the second extractRemain costs 10|100: x400); the ten draws (900) are refused for krypton. The shop's level
    // tab then lists the relic at 1/10; its reform takes the part (100/100, Lv.1 > Lv.2) and doRemainTacticLvUp makes it
    // Lv.2, nothing left to eat.
    [Fact]
    public void RemainsDrawGivesItsRelicAndTheReformLevelsIt()
    {
        const string draw = "DialogRoot/_D_RemainsDraw(Clone)", box = "DialogRoot/_D_RemainBoxReward(Clone)", reform = "DialogRoot/_D_RemainsReform(Clone)";
        int port = StartTests.ServerWith("getRemainShopInfo.json", "\"end_ts\":0,\"free_count\":0,", "\"end_ts\":1700086400,\"free_count\":1,\"open\":1,",
            ("extractRemain.2.json", "\"cost_item\":\"\"", "\"cost_item\":\"10|100\""));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", .. Enter(51, 1),
            "tap DialogRoot/_D_StarSeaWonders(Clone)/Tab_1/Viewport/Content/_RemainDrawItem", "wait 1", $"show {draw}",
            $"tap {draw}/Tab_1/List/Viewport/Content/CardPreview(Clone)/Img_bg", "wait 1", "show DialogRoot/_D_RemainsPreview(Clone)",
            "tap DialogRoot/_D_RemainsPreview(Clone)/__BtnClose", $"tap {draw}/Tab_1/Btns/Btn_free/Btn_free", "wait 1", "show DialogRoot", $"tap {box}/Btns/ReOpen",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1", $"show {box}", $"tap {box}/Btn_jumpAnim", $"tap {box}/__BtnClose", "wait 1",
            $"tap {draw}/Tab_1/Btns/Btn_multi", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "tap DialogRoot/_D_JumpConfirm(Clone)/__BtnClose",
            $"tap {draw}/__BtnClose", "tap DialogRoot/_D_StarSeaWonders(Clone)/Tab_1/Viewport/Content/_RemainShopItem/Button",
            "tap DialogRoot/_D_RemainsShop(Clone)/Btn_Tab/Btn_Tab2", "wait 1", "show DialogRoot/_D_RemainsShop(Clone)/Tab_2",
            "tap DialogRoot/_D_RemainsShop(Clone)/Tab_2/Scroll View/Viewport/Content/LvUpItem(Clone)/bg_01", "wait 1", $"show {reform}",
            $"tap {reform}/Main/Btn/Btn_lvUp", "wait 1", $"show {reform}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("AlertError", output);
        Assert.Contains("Text: \"定向探索\"\n  Tab_1\n    Btns\n      Btn_free", output);
        Assert.Contains("CardPreview(Clone)\n            Img_icon\n            Img_qua\n            Text_name: \"突击遗迹\"", output);
        Assert.Contains("Tip\n    Text_name: \"突击遗迹 Lv.1\"\n    Text_desc: \"攻击提升5%\"\n  TipMax\n    Text_name: \"突击遗迹 Lv.10\"\n    Text_desc: \"攻击提升14%\"", output);
        Assert.Contains("Rewards\n      RemainItem(Clone)\n        Img_icon\n        Img_qua\n        Tag\n        Text_name: \"突击遗迹\"", output);
        Assert.Contains("Text_num: \"x400\"", output);
        Assert.Contains("Rewards\n    RemainItem(Clone)\n      Img_icon\n      Img_qua\n      Text_name: \"突击遗迹\"", output); // a part, not new
        Assert.Contains("Text: \"指挥官，您的氪晶不足!\n是否前往充值\"", output);
        Assert.Contains("Text_name: \"突击遗迹\"\n          bg_01\n            Slider\n              Text_lv: \"1/10\"", output);
        Assert.Contains("Text_name: \"突击遗迹 Lv.1 > Lv.2\"", output);
        Assert.Contains("SliderText: \"100/100\"", output);
        var after = output.Substring(output.LastIndexOf("_D_RemainsReform(Clone)"));
        Assert.Contains("Text_name: \"突击遗迹 Lv.2\"", after);
        Assert.Contains("Text_desc1: \"当前效果:\n攻击提升6%\"", after);
        Assert.Contains("Text_tip: \"暂无升级所需遗迹\"", after);
        Assert.Contains("Text: \"前往探索\"", after);
    }

    // A relic's permanent buff (end time -1, which CheckBuffActive keeps) is active, as the tunnel's and the shield's texts read it.
    [Fact]
    public void PermanentRemainsBuffIsActive()
    {
        var effects = Singleton<RemainsEffInfo>.Instance;
        typeof(RemainsEffInfo).GetField("Info", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(effects, new P_RemainsEff { buff_list = [new P_RemainsBuff { buff_type = 29, end_ts = -1 }] });
        Assert.True(effects.IsBuffTypeActive(29));
    }

    // The barracks' bought queue, from the robot factory's extend row: 100 krypton for one more queue and +50 capacity
    // (promoteBarrByGold, "征兵队列+1": 1+1 queues, 150); the next (99999) is more than the 500 held: nothing is bought.
    [Fact]
    public void BarracksExtendBuysAQueueUntilKryptonIsShort()
    {
        const string factory = "DialogRoot/_D_RobotFactory(Clone)/Tab_2", extend = "DialogRoot/_D_BarracksExtend(Clone)";
        const string row = $"tap {factory}/Scroll View/Viewport/Content/_soldierProduceListItem(Clone)";
        string[] buy = [$"tap {extend}/Main/ButtonBuy", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes"];
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(21), $"{row}[1]/Extend/Button",
            "wait 1", $"show {extend}", .. buy, "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "wait 1", $"show {factory}", $"{row}[2]/Extend/Button", "wait 1", .. buy,
            "wait 1", $"show {extend}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_02\n        Text_01: \"募兵队列：1<Color=#00ff00ff>+1</Color>\"\n        Text_02: \"兵营容量：100 <Color=#00ff00ff>+50</Color>\"\n" +
            "    ButtonBuy\n      Text: \"100\"", output);
        Assert.Contains("HintWithBg(Clone): \"征兵队列+1\"", output);
        Assert.Contains("Text_RobotSum: \"本营容量上限：150\"\n      Text_Extend: \"扩建队列：1+1\"", output);
        var last = output.Substring(output.LastIndexOf("_D_BarracksExtend(Clone)"));
        Assert.Contains("Text_01: \"当前募兵队列：2\"", last);
        Assert.Contains("Text: \"99999\"", last); // still open: the too dear buy sent nothing
    }

    // The workshop's bought queue, from its extend row: the first costs 500 krypton (promoteWorkShopTeamByGold,
    // "生产队列+1"); the workshop then reads its queues again from the server; with 0 krypton left the next try sends nothing.
    // Its blueprint tab: both blueprints would cost 6000 of the 5000 crystal (red); one is broken down (resolveGraph) into
    // 1000 alloy and one is left.
    [Fact]
    public void WorkshopExtendBuysAQueueAndBreaksDownABlueprint()
    {
        const string graph = "DialogRoot/_D_WorkshopGraph(Clone)/Main";
        const string extend = "DialogRoot/_D_WorkShopExtend(Clone)", yes = "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes";
        const string row = "tap DialogRoot/_D_Workshop(Clone)/Tab_2/Scroll View/Viewport/Content/_soldierProduceListItem(Clone)[1]/Extend/Button";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(28), row, "wait 1",
            $"show {extend}", $"tap {extend}/Main/Btn_Add", "show Alert", yes, "wait HintWithBg(Clone)", "show HintWithBg(Clone)", row, "wait 1",
            $"tap {extend}/Main/Btn_Add", yes, "wait 1", $"show {extend}", $"tap {extend}/CloseButton", "tap DialogRoot/_D_Workshop(Clone)/Btn_Tab4",
            "tap DialogRoot/_D_Workshop(Clone)/Tab_4/Scroll View/Viewport/Content/_WorkshopTab5Item(Clone)/Prop", "wait 1",
            $"tap {graph}/UsePart/Btn_add", $"show {graph}", $"tap {graph}/UsePart/Btn_reduce", $"tap {graph}/Button/Btn", yes, "wait 1",
            "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_01: \"当前生产队列：1\"\n      Text_02\n        Text_01: \"生产队列：1<Color=#00ff00ff>+1</Color>\"\n" +
            "    Btn_Add\n      PriceText: \"500\"", output);
        Assert.Contains("Text: \"是否花费500氪晶购买一个生产队列?\"", output);
        Assert.Contains("HintWithBg(Clone): \"生产队列+1\"", output);
        var last = output.Substring(output.LastIndexOf("_D_WorkShopExtend(Clone)"));
        Assert.Contains("__BtnRecharge: \"0\"", last); // still open: the buy without krypton sent nothing
        Assert.Contains("TextContent: \"<Color=#ffcc00><Color=#CCCCCCFF>合金</Color>x1000</Color>\"\n  Content2\n" +
            "    Text: \"分解需要消耗：水晶 6000/<Color=#ff0000>5000</Color>\"", output);
        last = output.Substring(output.LastIndexOf("DialogRoot"));
        Assert.Contains("CountText: \"x1\"", last);
        Assert.Contains("Text_name: \"合金\"\n                Text_num: \"x1000\"", last);
    }

    // The buffs from the world's buff bar (getBuffInfo): the lasting one and a timed one (its card's name, 24h+ left); the
    // timed one's card is not held: the game says gifts give it and goes to them.
    [Fact]
    public void BuffsListTheBuffsAndSendForTheMissingCard()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            "tap World/WorldWithoutCamera/pfb_WorldMainMenu/Buff/_buffAnchor1", "wait 1", "show DialogRoot/_D_Buff(Clone)",
            "tap DialogRoot/_D_Buff(Clone)/ScrollView_Item/Viewport/Content/_BuffItem(Clone)[1]/_btn", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txtName: \"资源溢出加成\"\n          _txtTime: \"已激活\"", output);
        Assert.Contains("_txtName: \"采集加速卡\"\n          _txtTime: \"24h+\"\n          _txtBuff: \"采集速度提升50%\"", output);
        Assert.Contains("Text: \"购买礼包可获得\"\n      Button\n        BtnYes\n          Text: \"前往购买\"", output);
        Assert.Contains("_D_Gift(Clone)", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    // The luck draw from the ship factory's entrust tab (getEntrustInfo): the destroyer and its captain's entrust; a draw for
    // 100 krypton after the game's question (snatchTreasure) counts one more; five for 450 of the 400 left jump to recharging.
    [Fact]
    public void LuckDrawDrawsOnceUntilKryptonIsShort()
    {
        const string draw = "DialogRoot/_D_LuckDraw(Clone)/Main", yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_007/Building_007_0/Building_007_0_0", "wait 1",
            "tap DialogRoot/_D_ShipFactory(Clone)/ContentPanel/Scroll View/Viewport/content/content_0(Clone)[1]", "wait 1",
            "show DialogRoot/_D_ShipFactory(Clone)/ContentPanel/ShipDetail/LuckDrawTab(Clone)/Inf",
            "tap DialogRoot/_D_ShipFactory(Clone)/ContentPanel/ShipDetail/LuckDrawTab(Clone)/Button", "wait 1", $"show {draw}",
            $"tap {draw}/Buy1", "show AlertRoot", yes, "wait 5", $"show {draw}", $"tap {draw}/Buy5", yes, "wait 1",
            "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextName: \"<Color=#00CCFFFF>Destroyer</Color>\"", output);
        Assert.Contains("TextTimes: \"额外奖励：本期累计0次\"", output);
        Assert.Contains("Buy1: \"100 买1次\"\n  Buy5: \"450 买5次\"", output);
        Assert.Contains("Text: \"确定花费100氪晶夺宝1次？\"", output);
        var last = output.Substring(output.LastIndexOf("DialogRoot"));
        Assert.Contains("TextTimes: \"额外奖励：本期累计1次\"", last);
        Assert.Contains("__BtnRecharge: \"400\"", last);
        Assert.Contains("Text: \"指挥官，您的氪晶不足!\n是否前往充值\"", last);
    }

    // The odyssey plan (a copy of the replies: 150 of its exp item 600101 in the bag): the quick buttons' odyssey button, marked,
    // opens it with prize levels 100 and 300; level 100's free prize is claimed (getOdysseyPlanPrize: x500; the next
    // getOdysseyPlanInfo marks it got), its pro prizes are refused while the pro pool is locked; level 300 is not reached.
    [Fact]
    public void OdysseyPlanClaimsAReachedPrize()
    {
        const string odyssey = "DialogRoot/_D_Odyssey(Clone)", row = odyssey + "/Main/Scroll View/Viewport/Content/OdysseyItem(Clone)";
        int port = StartTests.ServerWith("getBagAllInfo.json", "\"item\":[", "\"item\":[{\"itemid\":600101,\"count\":150},",
            ("getOdysseyPlanInfo.2.json", "\"detail\":[]", "\"detail\":[{\"id\":0,\"type\":1}]"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "show Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/OdysseyButton", "wait 1", $"show {odyssey}", $"tap {row}/ButtonGet0",
            "wait 1", "show MessageRoot/HintReward2(Clone)/Grid", $"show {odyssey}/Main/Scroll View", $"tap {row}/ButtonGet1", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("OdysseyButton\n    Nub", output);
        Assert.Contains("TextCount: \"150\"\n      TextTime: \"有效期 6天\"", output);
        Assert.Contains("Text: \"1000\"\n              Lock\n            ButtonGet0\n            Icon02\n              Lv: \"100\"", output);
        Assert.Contains("UnReach: \"未达成\"\n            Icon02\n              Lv: \"300\"", output);
        Assert.Contains("RewardItem(Clone)\n        Icon\n        Text: \"x500\"", output);
        var after = output.Substring(output.LastIndexOf("Scroll View"));
        Assert.Contains("Text: \"500\"\n          GetTip", after);
        Assert.Contains("ButtonGet1\n        Icon02\n          Lv: \"100\"", after);
        Assert.Contains("HintWithBg(Clone): \"解锁高级奖池后可领取更多超值奖励\"", after);
    }

    // The matrix plan, while a season runs (a copy of the replies: the plan open, season_mode 1, a level-90 commander, 150
    // particles): from the wandering planet's page it lists the prize levels 100 and 300 and the EX row; level 100's free
    // prize is claimed (drawMatrixPlanPrize: x500; the next getMatrixPlanPrizeInfo marks it got), its pro prize is refused
    // while the pro pool is locked; level 300 is not reached. The held badge (16401) unlocks the pro pool (useItem; the
    // third getMatrixPlanPrizeInfo has lv_prize 2); its buy button opens the two krypton gifts (cfg_matrix_plan_gift 70022,
    // 70023): the first is bought (buyMatrixPlanPrizeGift: 100 particles, 100 krypton), the second (450) is refused with 400
    // left; level 100's pro prize is then claimed (x1000, x50) and the row shows both got.
    [Fact]
    public void MatrixPlanClaimsAReachedPrizeWhileASeasonRuns()
    {
        const string list = "DialogRoot/_D_MatrixPlan(Clone)/Main/Scroll View01", row = list + "/Viewport/Content/MatrixPlanItem(Clone)";
        int port = StartTests.ServerWith("getServerInfoOpen.json", "\"cdkey_open\":1,", "\"cdkey_open\":1,\"matrix_plan_open\":1,",
            ("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":90,"), ("getSeasonInfo.json", "\"season_mode\":0", "\"season_mode\":1"),
            ("getSeasonInfo.json", "\"start_ts\":1700700000", "\"start_ts\":1699900000"), ("getMatrixPlanPrizeInfo.json", "\"mission_list\":[]", "\"mission_list\":[],\"exp\":150"),
            ("getMatrixPlanPrizeInfo.2.json", "\"detail\":[]", "\"detail\":[{\"id\":1,\"type\":1}]"),
            ("getMatrixPlanPrizeInfo.3.json", "\"detail\":[]", "\"detail\":[{\"id\":1,\"type\":1}],\"lv_prize\":2"),
            ("getMatrixPlanPrizeInfo.4.json", "\"detail\":[],\"mission_list\":[],\"exp\":150", "\"detail\":[{\"id\":1,\"type\":1},{\"id\":1,\"type\":2}],\"lv_prize\":2,\"mission_list\":[],\"exp\":250"),
            ("getBagAllInfo.json", "{\"itemid\":20001,\"count\":3}", "{\"itemid\":20001,\"count\":3},{\"itemid\":16401,\"count\":1}"),
            ("useItem.json", "\"70001|2\",\"get_items\":\"1|1000,2|1000\"", "\"16401|1\",\"get_items\":\"\""), ("drawMatrixPlanPrize.2.json", "2|500", "2|1000,10|50"));
        const string plan = "DialogRoot/_D_MatrixPlan(Clone)/Main/Banner", buy = "DialogRoot/_D_MatrixPlanBuy(Clone)", yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/SeasonButton",
            "wait 1", "show DialogRoot/_D_SW_Season(Clone)/Main1/Title", "tap DialogRoot/_D_SW_Season(Clone)/Main1/BtnMatrix", "wait 1",
            "show DialogRoot/_D_MatrixPlan(Clone)", $"tap {row}/ButtonGet0", "wait 1", "show MessageRoot/HintReward2(Clone)/Grid", $"show {list}",
            $"tap {row}/ButtonGet1", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"tap {plan}/LockGo/Button", "wait 1", $"tap {plan}/UnLockGo/Button", $"show {buy}",
            $"tap {buy}/Main/Content/01/Btn", "show AlertRoot", yes, "wait 1", "show MessageRoot/HintReward2(Clone)/Grid", $"tap {buy}/Main/Content/02/Btn", yes,
            "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", $"tap {buy}/__BtnClose", $"tap {row}/ButtonGet1", "wait 1", "show MessageRoot/HintReward2(Clone)/Grid",
            "show DialogRoot/_D_MatrixPlan(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"赛季进行中\"", output);
        Assert.Contains("TextCount: \"裂变粒子总数 <Color=#ffff00ff>150</Color>\"", output);
        Assert.Contains("Text: \"50\"\n              Lock\n              Bg0\n            ButtonGet0\n            Icon02\n              Lv: \"100\"", output);
        Assert.Contains("UnReach: \"未达成\"\n            Icon02\n              Lv: \"300\"", output);
        Assert.Contains("Lv: \"EX\"", output);
        Assert.Contains("RewardItem(Clone)\n        Icon\n        Text: \"x500\"", output);
        Assert.Contains("LockGo\n        Button: \"使用矩阵徽章解锁高级奖池\"", output);
        var bought = output.Substring(output.IndexOf("_D_MatrixPlanBuy(Clone)"));
        var after = output.Remove(output.Length - bought.Length).Substring(output.IndexOf("\nScroll View01"));
        Assert.Contains("Text: \"500\"\n          GetTip\n          Bg0", after);
        Assert.Contains("ButtonGet1\n        Icon02\n          Lv: \"100\"", after);
        Assert.Contains("HintWithBg(Clone): \"解锁高级奖池后可领取更多超值奖励\"", after);
        Assert.Contains("NameText: \"粒子补给\"\n        DescText: \"立即获得100裂变粒子和1000水晶\"\n        Btn\n          Nub\n            PriceText: \"100\"", bought);
        Assert.Contains("NameText: \"粒子宝库\"\n        DescText: \"立即获得500裂变粒子和5000水晶\"\n        Btn\n          Nub\n            PriceText: \"450\"", bought);
        Assert.Contains("Text: \"确定花费100氪晶购买粒子补给×1吗？\"", bought);
        Assert.Contains("Text: \"x1000\"\n      RewardItem(Clone)\n        Icon\n        Text: \"x100\"", bought);
        Assert.Contains("Inf_01\n  Text: \"指挥官，您的氪晶不足!\n是否前往充值\"", bought);
        Assert.Contains("Text: \"x1000\"\n      RewardItem(Clone)\n        Icon\n        Text: \"x50\"", bought);
        var last = output.Substring(output.LastIndexOf("_D_MatrixPlan(Clone)"));
        Assert.Contains("TextCount: \"裂变粒子总数 <Color=#ffff00ff>250</Color>\"", last);
        Assert.Contains("Text: \"50\"\n              GetTip\n              Bg0\n            UnReach: \"已领取\"\n            Icon02\n              Lv: \"100\"", last);
        Assert.Contains("__BtnRecharge: \"450\"", last);
    }

    // The fission station, once destroyed, leaves no per-second tick behind on its dead dialog.
    [Fact]
    public void FissionStationStopsTickingWhenDestroyed()
    {
        var go = new UnityEngine.GameObject("_D_FissionStation");
        foreach (var child in new[] { "Btn_Tab", "Main_00", "LvTitle", "Main_01", "Main_02", "Main_03", "Main_05", "CloseBtn" })
            UnityEngine.GameObject.CreatePlaceholder(child, go.transform);
        for (int i = 0; i < 8; i++) // the four filter buttons of the shop and of the quick install tab
            UnityEngine.GameObject.CreatePlaceholder("Filter", go.transform.Find(i < 4 ? "Main_01/Menu/Viewport/Content" : "Main_05/Menu/Viewport/Content"));
        var station = go.AddBehaviour<_D_FissionStation>();
        station.DoCreate();
        bool Ticking() => TimeManager.Instance.TimePassSecond?.GetInvocationList().Any(d => d.Target == station) == true;
        Assert.True(Ticking());
        UnityEngine.Object.Destroy(go);
        UnityEngine.EngineLoop.Frame();
        Assert.False(Ticking());
    }

    // Particle matrices, shown while the season button is (show_season 1), on a ship from level 80 (a copy of the replies:
    // the idle missile ship at 80): the airship's fifth slot opens the matrices; the held one (attack and shield, named by
    // its attack) is fitted (putParticleMatrixOnShip): the ship's panel shows it and the bag is empty.
    [Fact]
    public void ParticleMatrixIsFittedToALevel80Ship()
    {
        const string matrices = "DialogRoot/_D_ParticleM(Clone)";
        int port = StartTests.ServerWith("getShipYardInfo.json", "\"ship_id\":10100201,\"ship_lv\":3,", "\"ship_id\":10100201,\"ship_lv\":80,");
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", .. Enter(8),
            "tap DialogRoot/_D_Shipyard(Clone)/Tab_Idle/Scroll View/Viewport/Content/_ShipyardItemIdle(Clone)/Bg", "wait 1",
            "tap DialogRoot/_D_Airship(Clone)/_D_Airship02/Equip1/Equip05/01", "wait 1",
            $"tap {matrices}/Bag/Scroll View/Viewport/Content/_ParticleMItemRow(Clone)/ListItem0/ImageIcon", "wait 1", $"show {matrices}/Main",
            $"tap {matrices}/Main/02/Btns/Btn_equip", "wait 1", $"show {matrices}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("02\n    Text_name: \"攻击矩阵\"", output);
        Assert.Contains("Btns\n      Btn_equip", output);
        var after = output.Substring(output.LastIndexOf("_D_ParticleM(Clone)"));
        Assert.Contains("TextLv: \"Lv.80\"\n            ImageType\n            Image_01\n              Text: \"1\"\n            ImageParticleM\n            ImageSelect", after);
        Assert.Contains("Info\n      Icon\n        ImageIcon\n        ImageQua\n      TextName: \"攻击矩阵\"", after);
        Assert.Contains("<Color=#00ffccff>[随机]</Color> <Color=#FF3333FF>攻击+50</Color>", after);
        Assert.DoesNotContain("ImageQua\n              Text", after); // the bag holds none
    }
}
