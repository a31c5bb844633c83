using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

// Items and shops: the bag (its tabs, an item's tip and rewards, using a chosen count), the mall.
public class ItemTests
{
    const string Bag = "DialogRoot/_D_Bag(Clone)", Row = Bag + "/Tap_T1/Scroll_root/Viewport/ContentsAll/Content_0/List_01(Clone)",
        Use = "DialogRoot/_D_BagUseItem(Clone)/Main", Rewards = "DialogRoot/_D_ShowRewards(Clone)";

    // The bag button lists the stand-in's items in their tabs; the box's icon shows what it gives and a reward's tip; using it:
    // typing more than the player holds is cut to what they hold, two are used (useItem) and the rewards and the new count show.
    [Fact]
    public void Bag_ListsTheItemsShowsTipsAndUsesTwo()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Bag", "wait 1", $"show {Row}",
            $"tap {Row}/Icon", "wait 1", $"tap {Rewards}/Main1/Scroll View/Viewport/Content/PrizeItems(Clone)", "wait 1",
            "show DialogRoot/_D_ItemTip(Clone)", "key escape", "wait 1", "key escape", "wait 1",
            $"tap {Bag}/Btn_Tap/Btn_03", "wait 1", $"show {Bag}/Tap_T1", $"tap {Bag}/Btn_Tap/Btn_00", "wait 1",
            $"tap {Row}/Btn_use", "wait 1", $"type {Use}/UsePart/InputField 99", $"show {Use}/UsePart",
            $"tap {Use}/UsePart/Btn_reduce", $"tap {Use}/UsePart/Btn_reduce", $"tap {Use}/UsePart/Btn_reduce",
            $"tap {Use}/Button/Btn_use", "wait 1", $"show {Rewards}", $"show {Row}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_tip: \"x5\"", output);
        Assert.Contains("Text_name: \"<Color=#00FF33FF>资源宝箱</Color>\"", output);
        Assert.Contains("Text_Name: \"合金\"\n    Text_desc: \"建造和研究所需的基础资源\"", output); // the reward's tip
        Assert.Contains("CountText: \"×8\"", output); // the material in the other tab
        Assert.Contains("Text_get: \"开启5个宝箱\"", output); // 99 typed, 5 held
        Assert.Contains("Text_note: \"您已获得以下道具\"", output);
        Assert.Contains("Text_name: \"水晶\"", output);
        Assert.Contains("Text_tip: \"x3\"\n    Img_detail", output); // 5 - 2
    }

    // The mall building's entry opens the mall: its shop lists the stand-in's goods with their prices; buying one sends
    // buyVipShopItem and its price leaves the player's gold (500 - 100); eleven cost more than the player holds: the game's tip.
    [Fact]
    public void Mall_ListsTheGoodsBuysOneAndTipsWhenGoldIsShort()
    {
        const string goods = "DialogRoot/_D_Mall(Clone)/MallDetail/_Mall_001/Scroll View/Viewport/Content/GoodsItem(Clone)/Content",
            buy = "DialogRoot/_D_BuyMallItem(Clone)/Main_02";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_009/Building_009_0/Building_009_0_0", "wait 2",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            "show DialogRoot/_D_Mall(Clone)/MallDetail", $"tap {goods}", "wait 1", $"tap {buy}/Button_02", "wait 2", $"tap {goods}", "wait 1",
            $"tap {buy}/ButtonNub/ButtonA10", $"show {buy}", $"tap {buy}/Button_02", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_Title: \"合金箱\"", output);
        Assert.Contains("Text_Title: \"资源宝箱\"", output);
        Assert.Contains("Text_01: \"1000\"", output);
        Assert.Contains("TextPriceWithDis: \"1100\"", output);
        Assert.Contains("指挥官，您的氪晶不足!", output);
        Assert.Contains("__BtnRecharge: \"400\"", output);
    }

    // The command center's shield button offers the two shields at their gold prices; buying the 8-hour one asks, sends
    // doLockCastleByGold and the protection's time and the gold (500 - 200) show; the 24-hour one costs more than is left: the game's tip.
    [Fact]
    public void ShieldOffer_BuysOneWithGoldAndTipsWhenGoldIsShort()
    {
        const string prop = "DialogRoot/_D_BuyProp(Clone)", yes = "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_010/Building_010_0/Building_010_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 2",
            "tap DialogRoot/_D_CommandCenter(Clone)/Btn_Tab3", "wait 1", "tap DialogRoot/_D_CommandCenter(Clone)/Tab_3/List_01/01/Button", "wait 2",
            $"show {prop}", $"tap {prop}/_itemList0/Button", "wait 1", "show Alert", yes, "wait 1", $"show {prop}",
            $"tap {prop}/_itemList1/Button", "wait 1", yes, "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("NameText: \"24小时护盾\"\n    DescText: \"基地获得24小时保护\"\n    Nub\n      PriceText: \"600\"", output);
        Assert.Contains("Text: \"确定花费200氪晶购买8小时护盾×1吗？\"", output);
        Assert.Matches("_timeText: \"(08:00:00|07:59:[0-5]\\d)\"", output); // the shield's time runs as the run goes
        Assert.Contains("__BtnRecharge: \"300\"", output);
        Assert.Contains("指挥官，您的氪晶不足!", output);
    }

    // At commander level 20 the city's outline shows the commercial queue's button; it offers the 1- and 7-day queues at their gold
    // prices; buying the 1-day one asks, sends addBuildingTeamTsByGold, the queue's time and the gold (500 - 150) show and the button
    // turns into a working queue; the 7-day one costs more than is left: the game's tip.
    [Fact]
    public void CommercialQueueOffer_BuysOneDayWithGoldAndTipsWhenGoldIsShort()
    {
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":20,");
        const string prop = "DialogRoot/_D_BuyProp(Clone)", outline = "CityUIRoot(Clone)/pfb_CityOutline(Clone)",
            yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", $"show {outline}", $"tap {outline}/BtnList/BtnBussinessTeam", "wait 2",
            $"tap {prop}/_itemList0/Button", "wait 1", "show AlertRoot", yes, "wait 2", $"show {prop}", $"tap {prop}/_itemList1/Button", "wait 1",
            yes, "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "key escape", "wait 1", "key escape", "wait 1", $"show {outline}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("BtnBussinessTeam\n      TextName: \"商用队列\"", output);
        Assert.Contains("Text: \"确定花费150氪晶购买1天商用建造队×1吗？\"", output);
        Assert.Contains("NameText: \"7天商用建造队\"\n    DescText: \"获得7天商用建造队列\"\n    Nub\n      PriceText: \"900\"", output);
        Assert.Matches("_timeText: \"(24:00:00|23:59:[0-5]\\d)\"", output); // the queue's time runs as the run goes
        Assert.Contains("__BtnRecharge: \"350\"", output);
        Assert.Contains("指挥官，您的氪晶不足!", output);
        Assert.Contains("BtnBussinessTeam\n      PFB_idle\n      TextState: \"空闲中\"", output);
    }

    // The intelligence ship (building 46) opens from its menu at level 1 (rebel dungeon 1 cleared); its attack task (type 1) is revealed
    // (parseEmergencyAttackTask: the raider's planet [150,150] and the way there); its exploration task (type 3) takes a cruiser in its
    // second slot (_D_ExploreShipSelectShipPage, selectEmergencyMissionShip: 200%), takes it off again (chosen again in the page:
    // unloadEmergencyMissionShip, the slot empty, 150%) and launches with the frigate (exploreEmergencyMission: two hours to go);
    // its limited-time shop task (type 4) opens the shop's page: a 合金箱 at 30% off (70 of 100 gold, 3 left) and a 资源宝箱 for 600; buying the first asks, sends buyEmergencyShopItem and 2 are left; the
    // second costs more than the gold left (500 - 70): the game's tip.
    [Fact]
    public void IntelligenceShip_TasksRevealTheRaiderLaunchTheExplorationAndTheShopBuysOneWithGold()
    {
        const string ship = "DialogRoot/_D_BaseIntelligenceShip(Clone)", shop = ship + "/Main_04/Mid/Content/Scroll View/Viewport/Content";
        const string select = "DialogRoot/_D_ExploreShipSelectShipPage(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_046/Building_046_0/Building_046_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            $"show {ship}/Main_20220908/Main_01/lvText", $"tap {ship}/Main_20220908/Main_01/Point/Point(Clone)[1]",
            $"tap {ship}/Main_01/Mid/Content/Button1", "wait 1", $"show {ship}/Main_01", $"tap {ship}/Main_01/Mid/Bg/CloseButton",
            $"tap {ship}/Main_20220908/Main_01/Point/Point(Clone)[2]", $"tap {ship}/Main_03/Mid/Content/Ship/02/03/Image", "wait 1",
            $"show {select}", $"tap {select}/Main/Main/Scroll View/Viewport/Content/_EmergencyInf_ThreeShipLine(Clone)/02/Prop/BtnUnselect",
            $"tap {select}/Main/Button/Btn_ok", "wait 1", $"show {ship}/Main_03", $"tap {ship}/Main_03/Mid/Content/Ship/02/03/Image", "wait 1",
            $"show {select}/Main/Main", $"tap {select}/Main/Main/Scroll View/Viewport/Content/_EmergencyInf_ThreeShipLine(Clone)/02/Prop/BtnSelect",
            $"tap {select}/Main/Button/Btn_ok", "wait 1", $"show {ship}/Main_03", $"tap {ship}/Main_03/Mid/Content/Button1", "wait 1",
            $"show {ship}/Main_03", $"tap {ship}/Main_03/Mid/Bg/CloseButton",
            $"tap {ship}/Main_20220908/Main_01/Point/Point(Clone)", "wait 1", $"show {ship}/Main_04", $"tap {shop}/TimeSpaceStoresItem(Clone)",
            "wait 1", "show AlertRoot", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 2", $"show {shop}",
            $"tap {shop}/TimeSpaceStoresItem(Clone)[1]", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("lvText: \"情报等级:1\"", output);
        Assert.Contains("nameText: \"叛军讨伐\"", output);
        Assert.Contains("DescText: \"·叛军掠夺者已于Area 6<Color=#FFCC00>[150,150]</Color>出现，请于60分钟内攻击；", output);
        Assert.Contains("\n      Button2\n", output);
        Assert.Contains("_txtName: \"Lv.1 Frigate\"", output);
        Assert.Contains("Text_Title: \"选择战舰\"", output);
        Assert.Contains("TextName: \"Cruiser\"\n                  TextLv: \"Lv.2\"\n                  BtnUnselect", output);
        Assert.Contains("03\n            Ship\n              _txtName: \"Lv.2 Cruiser\"", output);
        Assert.Contains("Text_probility: \"探索成功率:<Color=#00ff33>200%</Color>\"", output);
        Assert.Contains("TextName: \"Cruiser\"\n              TextLv: \"Lv.2\"\n              BtnSelect", output); // the slot's own ship, chosen
        Assert.Contains("03\n            Image\n          04\n            Image\n      TopText\n        lvText: \"情报等级:1\"\n        timeText: \"预计", output);
        Assert.Contains("Text_probility: \"探索成功率:<Color=#00ff33>150%</Color>\"", output);
        Assert.Matches("timeText: \"探索时间：(02:00:00|01:59:[0-5]\\d)\"", output); // the exploration's time left (it may have ticked)
        Assert.Contains("Text_Title: \"合金箱\"\n              Text: \"限购次数:3\"\n              Price2\n                TextKr\n                  Text: \"100\"\n                  now: \"70\"", output);
        Assert.Contains("Text_Title: \"资源宝箱\"", output);
        Assert.Matches("Text: \"星域行商\\(剩余时间:(01:00:00|00:59:5\\d)\\)\"", output); // the clock runs between the time syncs
        Assert.Contains("Text: \"确定花费70氪晶购买？\"", output);
        Assert.Contains("Text: \"限购次数:2\"", output);
        Assert.Contains("指挥官，您的氪晶不足!", output);
        Assert.Contains("__BtnRecharge: \"430\"", output);
    }

    // Finished tasks (a copy of getEmergencyInfo: the attack and the exploration at status 2) are marked 可领奖; the attack task's
    // Button3 sends getEmergencyAttackTaskReward, the exploration's (探索已结束) getEmergencyMissionReward: each reward shows, the
    // task leaves the map.
    [Fact]
    public void IntelligenceShip_FinishedTasksGiveTheirRewards()
    {
        int port = StartTests.ServerWith("getEmergencyInfo.json", "\"id\":2,\"eid\":1001,\"status\":0", "\"id\":2,\"eid\":1001,\"status\":2",
            ("getEmergencyInfo.json", "\\\"castle_ids\\\":\\\"\\\"", "\\\"castle_ids\\\":\\\"1150150\\\""),
            ("getEmergencyInfo.json", "\"id\":3,\"eid\":3001,\"status\":0", "\"id\":3,\"eid\":3001,\"status\":2"));
        const string ship = "DialogRoot/_D_BaseIntelligenceShip(Clone)", points = ship + "/Main_20220908/Main_01/Point";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_046/Building_046_0/Building_046_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            $"show {points}", $"tap {points}/Point(Clone)[1]", $"show {ship}/Main_01/Mid/Content", $"tap {ship}/Main_01/Mid/Content/Button3", "wait 1",
            "show MessageRoot/HintReward2(Clone)/Grid", $"tap {points}/Point(Clone)[1]", $"show {ship}/Main_03/Mid/Content/TopText",
            $"tap {ship}/Main_03/Mid/Content/Button3", "wait 1", "show MessageRoot/HintReward2(Clone)/Grid", $"show {points}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Point(Clone)\n    Text: \"可领奖\"\n  Point(Clone)\n    Text: \"可领奖\"", output);
        Assert.Contains("Text: \"X1\"\n  Button3\n", output);
        Assert.Contains("timeText: \"探索已结束\"", output);
        Assert.Equal(2, output.Split("RewardItem(Clone)\n        Icon\n        Text: \"x1\"").Length - 1);
        Assert.DoesNotContain("可领奖", output.Substring(output.LastIndexOf("\nPoint\n")));
    }

    // The world shop (_D_WorldScene_BuyItems) from a legendary pirate's report mail (a copy of the replies: its reward costs 30
    // exploration energy, the player holds none): the claim asks to top up; yes opens the shop: the target, the cost, the store
    // (getSEItem: 0/100, 5 back in 10 minutes) and the energy supply for 100 gold; buying asks, sends buyResItemAndUse: 10/100, gold 400.
    [Fact]
    public void WorldShop_FromAPirateMailBuysEnergyWithGold()
    {
        int port = StartTests.ServerWith("getAllMails.json", "\"mtype\":201,", "\"mtype\":201,\"reward\":\"1|1000\",",
            ("getMailDetail.json", "\"mtype\":201,", "\"mtype\":201,\"se_cost\":30,"), ("getMailDetail.json", "\"def_photo\":1,", "\"def_photo\":210,"));
        const string report = "DialogRoot/_D_Top_Email(Clone)/MailTab3(Clone)", shop = "DialogRoot/_D_WorldScene_BuyItems(Clone)";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Mail",
            "wait 1", "tap DialogRoot/_D_Email(Clone)/List_Normal/Viewport/Content/_MailListItem(Clone)/Btn_open", "wait 1",
            $"tap {report}/FightInf/Btns/Btn_get", "wait 1", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", $"show {shop}",
            $"tap {shop}/_listRoot/_item0(Clone)[1]/_btnBuyUse", "wait 1", "show AlertRoot", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes",
            "wait 2", $"show {shop}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("领取本次奖励需消耗探索能量30；\n当前储量不足，是否进行补充", output);
        Assert.Contains("_txtBanner: \"目标：Pirates\n消耗：30\n储量：0/100\"", output);
        Assert.Contains("_txtDescLong: \"10分钟后将会为指挥官恢复5单位的探索能量\"", output);
        Assert.Contains("_txtName: \"探索能量补给\"", output);
        Assert.Contains("_txtPrice: \"100\"", output);
        Assert.Contains("Text: \"确定花费100氪晶购买探索能量补给吗？\"", output);
        Assert.Contains("储量：10/100\"", output);
        Assert.Contains("__BtnRecharge: \"400\"", output);
    }

    // The stages' loot shop (the first stage won, its loot not taken; 15 components held, a copy of the replies): it lists the
    // stage's loot at its component price; exchanging asks, sends getRebelEquip, the taken loot leaves the list and 10 components
    // leave the stages' count.
    [Fact]
    public void LootShop_ExchangesTheStagesLootForComponents()
    {
        int port = StartTests.ServerWith("getUserRebelStarInfo.json", "\"get_first\":1,", "\"get_first\":0,",
            ("getBagAllInfo.json", "{\"itemid\":60003,\"count\":100},", "{\"itemid\":60003,\"count\":100},{\"itemid\":34,\"count\":15},"));
        const string shop = "DialogRoot/_D_Top_LootShop(Clone)", stages = "DialogRoot/_D_Stages(Clone)";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Stages", "wait 2", $"show {stages}/Title", $"tap {stages}/ButtonShop", "wait 1",
            $"show {shop}", $"tap {shop}/Main/Content/Scroll View/Viewport/Content/StageExchangeItem(Clone)/ExchangeBtn", "wait 1", "show AlertRoot",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 2", $"show {shop}", "key escape", "wait 1", $"show {stages}/Title", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextCount: \"x2\"", output);
        Assert.Contains("TextName: \"合金箱\"\n                TextDesc: \"使用后获得1000合金\"\n              ExchangeBtn\n                TextPrice: \"10\"", output);
        Assert.Contains("Text: \"是否消耗10机体组件进行搜寻\"", output);
        Assert.Contains("Viewport\n          Content\n      Empty", output);
        Assert.Contains("Button_Components\n    Text: \"15\"", output);
        Assert.Contains("Button_Components\n    Text: \"5\"", output);
    }

    // A level-90 commander in an active season (a copy of the replies with both) finds the mall's server-war tab: its goods paid with
    // star fragments (getFragmentShopInfo); +10 stops at the good's limit and what 60 fragments pay (3), two are bought
    // (buyItemByFragment) and 20 fragments are left; the good for level 95 offers no buy button and tells its level.
    [Fact]
    public void ServerWarShop_ListsTheGoodsBuysTwoWithFragmentsAndTellsTheLevel()
    {
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":90,", ("getSeasonInfo.json", "\"season_mode\":0", "\"season_mode\":1"));
        const string shop = "DialogRoot/_D_Mall(Clone)/MallDetail/_Mall_ServerWar", good = shop + "/Scroll View/Viewport/Content/_ServerWarShopItem(Clone)",
            buy = "DialogRoot/_D_BuyMallItem_Temp1(Clone)";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_009/Building_009_0/Building_009_0_0", "wait 2",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            "tap DialogRoot/_D_Mall(Clone)/Btn_Menu5", "wait 1", $"tap {good}/Content", "wait 1", $"tap {buy}/_btnAdd10", $"show {buy}",
            $"tap {buy}/_btnRemove", $"tap {buy}/_btnBuy", "wait 1", $"show {shop}", $"tap {good}[1]/Content", "wait 1", $"show {buy}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextBuyLv: \"95级可购买\"", output);
        Assert.Contains("_txtPrice: \"60\"\n  _txtBuyCount: \"3\"", output);
        Assert.Contains("Text_count: \"20\"\n    Button\n    Text: \"星际碎片\"", output);
        Assert.Contains("_txtNotEnoughMoney: \"Lv.95指挥官可购买\"\n  _txtBuyCount: \"0\"\n  _btnAdd", output);
    }

    // The mall's other shops: the state shop lists the stand-in's goods at their help-point prices; the count stops at what the
    // points pay for (100 / 10); two are bought (buyItemByHelpScore) and their points leave the player's (100 - 20). The war shop
    // (open in its reply) lists its goods, the one above the shop's level locked; two are bought (buyBattleCoinShopItem), 100 - 60.
    [Fact]
    public void OtherShops_ListTheGoodsAndBuyTwoWithTheirPoints()
    {
        const string mall = "DialogRoot/_D_Mall(Clone)", state = mall + "/MallDetail/_Mall_003", war = mall + "/MallDetail/_Mall_005",
            buy = "DialogRoot/_D_BuyStateItem(Clone)/Main", buyWar = "DialogRoot/_D_BuyWarShopItem(Clone)/Main";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_009/Building_009_0/Building_009_0_0", "wait 2",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 2",
            $"tap {mall}/Btn_Menu3", "wait 1", $"show {state}", $"tap {state}/Scroll View/Viewport/Content/_StateShopItem(Clone)/Content",
            "wait 1", $"tap {buy}/ButtonNub/ButtonA10", $"tap {buy}/ButtonNub/ButtonA10", $"show {buy}/Button_02", $"tap {buy}/ButtonNub/ButtonR10",
            $"tap {buy}/ButtonNub/ButtonA1", $"show {buy}/IconInf", $"tap {buy}/Button_02", "wait 1", $"show {state}/Banner",
            $"tap {mall}/Btn_Menu7", "wait 1", $"show {war}", $"tap {war}/Scroll View/Viewport/Content/_WarShopItem(Clone)/Content", "wait 1",
            $"tap {buyWar}/ButtonNub/ButtonA10", $"show {buyWar}/Button_02", $"tap {buyWar}/ButtonNub/ButtonR10", $"tap {buyWar}/ButtonNub/ButtonA1",
            $"tap {buyWar}/Button_02", "wait 1", $"show {war}/Text", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextLimit: \"限购3/3次\"", output);
        Assert.Contains("TextPriceWithDis: \"100\"", output); // 10 at most
        Assert.Contains("Text_Count: \"合金箱x2\"", output);
        Assert.Contains("TextScore: \"80\"", output);
        Assert.Contains("TextEnergy: \"300/1000\"", output);
        Assert.Contains("Cond\n                Text: \"商店2级\"\n            TextLimit: \"限购3/3次\"", output); // the locked good
        Assert.Contains("Button_02\n  TextPriceWithDis: \"90\"", output); // 3 at most (100 / 30)
        Assert.Contains("Text\n  TextScore: \"40\"", output);
    }

    // The ship factory's third tab (委托商店) lists the entrust shop's goods at their voucher prices; the count stops at what the
    // vouchers pay for (30 / 10); two are bought (buyEntrustShopItem), their reward shows and the vouchers go 30 -> 10; the
    // overflowing parts are converted (_D_ItemOverflow, entrustShopPartConversion) into 50 vouchers; escape leaves the factory.
    [Fact]
    public void EntrustShop_BuysTwoWithVouchersAndConvertsTheOverflowingParts()
    {
        const string factory = "DialogRoot/_D_ShipFactory(Clone)", shop = factory + "/ContentPanel/ShipDetail/_Mall_Entrust(Clone)",
            buy = "DialogRoot/_D_BuyEntrustItem(Clone)/Main", overflow = "DialogRoot/_D_ItemOverflow(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_007/Building_007_0/Building_007_0_0", "wait 1",
            $"tap {factory}/ContentPanel/Scroll View/Viewport/content/content_0(Clone)[2]", "wait 1", $"show {shop}",
            $"tap {shop}/Scroll View/Viewport/Content/WTShopItem(Clone)", "wait 1", $"tap {buy}/ButtonNub/ButtonA10", $"show {buy}",
            $"tap {buy}/ButtonNub/ButtonR1", $"tap {buy}/Button_02", "wait 1", "show MessageRoot", $"show {shop}/Inf",
            $"tap {shop}/BtnExchange", "wait 1", $"show {overflow}", $"tap {overflow}/Main/ButtonOk", "wait 1", $"show {shop}/Inf",
            "key escape", "wait 1", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"10\"\n              Image1\n          TextLimit: \"\"\n          Text_Title: \"合金箱\"", output);
        Assert.Contains("Text: \"5\"\n              Image2\n          TextLimit: \"\"\n          Text_Title: \"资源宝箱\"", output);
        Assert.Contains("Text_Count: \"合金箱x3\"", output); // 11 asked, 3 paid for
        Assert.Contains("TextPriceWithDis: \"30\"", output);
        Assert.Contains("Text: \"x2\"", output);
        Assert.Contains("Text_count1: \"10\"", output);
        Assert.Contains("TextName: \"委托券\"", output);
        Assert.Contains("Text_count1: \"60\"", output);
        Assert.DoesNotContain("_D_ShipFactory", output.Substring(output.LastIndexOf("DialogRoot\n")));
    }

    static void Items() => Cfg.Item.Init(new Dictionary<int, cfg_item>
    {
        [70001] = new cfg_item { itemid = 70001, type = 1, usage = 2, show_in_bag = 1 },
        [17001] = new cfg_item { itemid = 17001, type = 1, usage = 0, show_in_bag = 1 },
        [20002] = new cfg_item { itemid = 20002, type = 1, usage = 1, show_in_bag = 0 },
    });

    // An item that can be used goes to the first tab, one that can't to the last, one not shown in the bag to none; the bag
    // says an item is short when more is asked than it holds, and a count never goes below zero.
    [Fact]
    public void BagTabsAndCounts()
    {
        Items();
        var bag = Singleton<BagInfo>.Instance;
        Assert.Equal(BagTab.Common, bag.GetTabByData(70001));
        Assert.Equal(BagTab.Other, bag.GetTabByData(17001));
        Assert.Equal(BagTab.Undefined, bag.GetTabByData(20002));
        bag.AddItemWithoutBroadCast(70001, 5, true);
        Assert.True(ItemHelper.IsCountEnough(70001, 5));
        Assert.False(ItemHelper.IsCountEnough(70001, 6));
        Assert.Throws<System.Exception>(() => bag.AddItemWithoutBroadCast(70001, -6));
    }

    // The mall's shop lists the goods on sale, sold-out ones (max_buy 0) and gift types (1, 5) left out, ordered by place;
    // a good costs its max_gold each without a discount, and gold pays when the player holds that much.
    [Fact]
    public void MallGoodsAndGoldCheck()
    {
        Cfg.VipShop.Init(new Dictionary<int, cfg_vip_shop>
        {
            [101] = new cfg_vip_shop { id = 101, itemid = 20001, type = 3, place = 2, max_gold = 100 },
            [102] = new cfg_vip_shop { id = 102, itemid = 70001, type = 3, place = 1, max_gold = 1000 },
            [103] = new cfg_vip_shop { id = 103, itemid = 17001, type = 3, place = 0 },
            [104] = new cfg_vip_shop { id = 104, itemid = 17001, type = 1, place = 0 },
        });
        var goods = new List<P_VipShopInfo> { new() { id = 101, type = 3, max_buy = 99 }, new() { id = 102, type = 3, max_buy = 99 },
            new() { id = 103, type = 3, max_buy = 0 }, new() { id = 104, type = 1, max_buy = 9 } };
        MallUtils.FilterItem(goods);
        Assert.Equal(new[] { 102, 101 }, MallUtils.GetSellItemsInNormalShop(goods, true).ConvertAll(g => g.id));
        if (Singleton<PlayerInfo>.Instance.Info == null) Singleton<PlayerInfo>.Instance.CreateEmpty();
        Singleton<PlayerInfo>.Instance.Info.ugold = 500;
        Assert.True(ItemHelper.IsCountEnough(10, 5 * Cfg.VipShop.GetData(101).max_gold));
        Assert.True(ItemHelper.IsCountEnough(10, 0));
        // The server-war shop leaves out what is bought up and what shows above the commander's level.
        Singleton<PlayerInfo>.Instance.Info.ulevel = 90;
        var star = new List<P_StopItem> { new() { id = 1, display_lv = 1, max_count = 5, buy_count = 5 }, new() { id = 2, display_lv = 90 }, new() { id = 3, display_lv = 91 } };
        Assert.Equal(new[] { 2 }, MallUtils.GetSellItemsInStarShop(star).ConvertAll(g => g.id));
    }
}
