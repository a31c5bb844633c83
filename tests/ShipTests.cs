using System.Collections.Generic;
using System.IO;
using Xunit;

// Ships: the shipyard's list, building ships in the ship factory, the dock's training room, a ship's equipment; the rules
// they rest on.
public class ShipTests
{
    const string Factory = "City/Scene/MainBuildings/Building_007/Building_007_0/Building_007_0_0";
    const string Pools = "DialogRoot/_D_ShipFactory(Clone)/ContentPanel/ShipDetail/ShipFactory0/ViewPort/content/";
    const string Build = "DialogRoot/_D_SpaceSales(Clone)/Tab/Btns/";

    // a building with a menu (shipyard 8, dock 17): tap its model, then the menu's enter button
    static string[] Enter(int pos) => [$"tap City/Scene/MainBuildings/Building_0{pos:00}/Building_0{pos:00}_0/Building_0{pos:00}_0_0", "wait 1",
        "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1"];

    // The ship factory (of the main base) lists the entrust shop's tab beside the build (the stand-in's entrust). Its basic
    // pool builds as many ships as the blueprints allow (3, x3): drawShip's new ship is shown, then the box's rewards (the built
    // ship's card, the blueprints left), whose card opens where the ship is got (_D_ShipWay: get_ways); the pool's cost turns
    // red (no blueprint left), and the shipyard lists the new ship beside the stand-in's five. (The box's rewards were
    // ItemTests' own run of the same build.)
    [Fact]
    public void FactoryBuildsShipsAndTheShipyardListsThem()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10", $"tap {Factory}", "wait 1",
            "show DialogRoot/_D_ShipFactory(Clone)/ContentPanel/Scroll View", $"tap {Pools}Main_01/Btn", "wait 1", $"show {Build}Btn_more",
            $"tap {Build}Btn_more", "wait 2", "show DialogRoot/_D_ShipDisplay(Clone)/UI/Text_title", "key escape", "wait 2",
            "show DialogRoot/_D_BoxReward(Clone)", "tap DialogRoot/_D_BoxReward(Clone)/Rewards/ship(Clone)/Img_icon", "wait 4",
            "show DialogRoot/_D_ShipWay(Clone)/Main", "key escape", "wait 1", "key escape", "wait 1", "key escape", "wait 1",
            $"show {Pools}Main_01/Img_icon", "key escape", "wait 1", .. Enter(8),
            "show DialogRoot/_D_Shipyard(Clone)/Tab_Idle", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"委托\"\n        Remind\n      content_0(Clone)\n        Text: \"委托商店\"", output);
        Assert.Contains("Btn_more\n  Btn_text: \"造舰3次\"\n  Cost\n    Img_icon\n    Text_num: \"x3\"", output);
        Assert.Contains("Text_title: \"恭喜获得\"", output);
        Assert.Contains("Text_num: \"<color=#00FF33FF>0</color>/100\"", output); // the blueprints left
        Assert.Contains("ship(Clone)\n      Img_bg\n      Text_name: \"Destroyer\"", output);
        Assert.Contains("TextWay: \"获取途径：基地造舰\"", output);
        Assert.Contains("TextPoint: \"战舰评分 150\"", output);
        Assert.Contains("Text_cost: \"<color=#FF3333FF>x1</color>\"", output);
        Assert.Contains("TextNum: \"当前上阵战舰数量：2/5\"", output);
        Assert.Equal(6, output.Split("_ShipyardItemIdle(Clone)").Length - 1);
        Assert.Contains("Text_01: \"<Color=#00CCFFFF>Lv.1  Destroyer </Color>\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The advanced pool with no blueprint costs crystal (200, 10 for 1800): more than the player's 1000 shows the game's
    // prompt to recharge, and nothing is sent.
    [Fact]
    public void BuildWithoutEnoughCrystalShowsTheRechargePrompt()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10", $"tap {Factory}", "wait 1",
            $"tap {Pools}Main_02/Btn", "wait 1", $"tap {Build}Btn_more", "wait 1",
            "show DialogRoot/_D_JumpConfirm(Clone)/Inf_01", "show DialogRoot/_D_BoxReward(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"指挥官，您的氪晶不足!\n是否前往充值\"", output);
        Assert.Contains("show failed: no active object DialogRoot/_D_BoxReward(Clone)", output);
    }

    // The dock's level exchange (from commander level 120): with no ship chosen the game asks for two; the first two ships
    // chosen, the transfer costs 50 crystal (exchangeShipExpLv swaps their levels), the dialog closes, and reopened it has two
    // transfers left, the next one dearer.
    [Fact]
    public void DockExchangesTwoShipsLevelsAtCommanderLevel120()
    {
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":120,");
        const string exchange = "DialogRoot/_D_ExchangeShipExp(Clone)/Main/", ships = exchange + "BottomPanel/Scroll View/Viewport/Content/_exchangeShipItem(Clone)";
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap City/Scene/MainBuildings/Building_017/Building_017_0/Building_017_0_0", "wait 1",
            "tap DialogRoot/_D_Dock(Clone)/CloseBtn/ButtonExchange", "tap " + exchange + "BottomPanel/Button/Btn", "show Alert/AlertOK(Clone)",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {ships}[0]/Button", $"tap {ships}[1]/Button", "show " + exchange + "TopPanel",
            "tap " + exchange + "BottomPanel/Button/Btn", "show Alert/AlertYesNo(Clone)", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1",
            "tap DialogRoot/_D_Dock(Clone)/CloseBtn/ButtonExchange", "show " + exchange + "BottomPanel", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"请选择两艘战舰进行交换\"", output);
        Assert.Contains("_txtName: \"<Color=#00CCFFFF> Cruiser +1</Color>\"", output);
        Assert.Contains("Text_exp: \"Lv.3\"", output);
        Assert.Contains("Text: \"是否使用50氪晶进行等级转移？\"", output);
        Assert.Contains("TextMoney: \"100\"", output);
        Assert.Contains("TextCount: \"今日剩余次数：2\"", output);
        Assert.Contains("_txtName: \"<Color=#00CCFFFF>Lv.5 Cruiser +1</Color>\"", output);
        Assert.Contains("_txtName: \"<Color=#00CCFFFF>Lv.2 Frigate </Color>\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The dock's training room (level 1: two rooms) starts empty; a ship chosen for it (changeDockTrainingShip) shows there.
    [Fact]
    public void DockTrainsAChosenShip()
    {
        const string rooms = "DialogRoot/_D_Dock(Clone)/Tab_01/Scroll View/Viewport/Content/_ShipTrainItem(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap City/Scene/MainBuildings/Building_017/Building_017_0/Building_017_0_0", "wait 1", $"show {rooms}", $"tap {rooms}/ButtonAdd", "wait 1",
            "tap DialogRoot/_D_Top_ChangeBattleFleet(Clone)/Main/Scroll View/Viewport/Content/Ships/Main/Busy/Scroll View/Viewport/Content/_FleetSelectItem(Clone)/Busy/Btn_01",
            "wait 1", $"show {rooms}", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_ShipTrainItem(Clone)\n  ButtonAdd\n", output);
        Assert.Contains("TextName: \"<Color=#00CCFFFF>Lv.2 Cruiser</Color>\"", output);
        Assert.Contains("Text_Exp: \"25.0%\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // A ship of the shipyard's list opens its detail (_D_Airship): its locked reform tells the level it opens at; its info opens
    // the property tip, its level button the upgrade with the level's exp (350 of type 2's levels 3 at 300 and 4 at 600) and
    // the exp books held (2 of 14007); a press on the book counts (ShipExpBox) and meets the rule that a ship levels no higher
    // than its commander (Lv.1 here), so the game's tip shows and nothing is sent.
    [Fact]
    public void ShipDetailOpensItsPropertiesAndItsUpgrade()
    {
        const string ship = "DialogRoot/_D_Airship(Clone)/_D_Airship02/";
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10", .. Enter(8),
            "tap DialogRoot/_D_Shipyard(Clone)/Tab_Idle/Scroll View/Viewport/Content/_ShipyardItemIdle(Clone)/Bg", "wait 1",
            $"tap {ship}Button1/02Lock", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"tap {ship}Equip1/Inf", "wait 1", "show DialogRoot/_D_ShipPropertyTip(Clone)/Main", "key escape",
            $"tap {ship}Button1/03", "wait 1", "show DialogRoot/_D_ShipUpgrade(Clone)/Main/Main",
            "tap DialogRoot/_D_ShipUpgrade(Clone)/Main/Main/Exp01/Button", "wait 1", "show Alert", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("HintWithBg(Clone): \"需要指挥官20级解锁\"", output); // the reform opens at commander level 20
        Assert.Contains("TextName: \"<Color=#00CCFFFF>Frigate  Lv.3</Color>\"", output);
        Assert.Contains("TextFurstAtk: \"<Color=#00ccffff>首次攻击</Color>: 1.0 秒\"", output);
        Assert.Contains("TextExp: \"<Color=#ffcc00>50</Color>/300\"", output);
        Assert.Contains("Exp01\n    Button\n    Box\n      TextCount: \"x2\"", output);
        Assert.Contains("Text: \"战舰等级不能超过指挥官等级\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // At commander level 20 (a level-20 player's replies) the Frigate's exp book counts (upgradeShipLv: Lv.4, 100 of the 400 to
    // Lv.5, one book left), and its reform opens: stage 2 wants 10 parts of the 5 held (red) and offers no reform; getting the
    // parts offers the 3 universal parts of the ship's quality, which turn into its parts (useAllTypeShipChip: 8 held), and the
    // reform shows again at stage 1, which wants 5; its reform (upgradeShip, a stage time already passed) turns the reform
    // button into the done button, whose confirm (chickUpgradeShip) shows the stage's gains.
    [Fact]
    public void ShipUpgradesAndReformsAtCommanderLevel20()
    {
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":20,");
        const string ship = "DialogRoot/_D_Airship(Clone)/_D_Airship02/", upgrade = "DialogRoot/_D_ShipUpgrade(Clone)/Main/Main";
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", .. Enter(8),
            "tap DialogRoot/_D_Shipyard(Clone)/Tab_Idle/Scroll View/Viewport/Content/_ShipyardItemIdle(Clone)/Bg", "wait 1",
            $"tap {ship}Button1/03", "wait 1", $"tap {upgrade}/Exp01/Button", "wait 1", $"show {upgrade}", "key escape", "wait 1",
            $"tap {ship}Button1/01", "wait 1", $"tap {ship}Equip2/Mid/02/Button", "wait 1", $"show {ship}Equip2/Inf2",
            $"tap {ship}Equip2/Inf2/Icon02/GetParts", "wait 1", "tap DialogRoot/_D_QuickGetProp(Clone)/Main/List_03/ScrollView/ViewPort/Content/00/Button",
            "wait 1", "show DialogRoot/_D_UseCommonShipParts(Clone)/Main", "tap DialogRoot/_D_UseCommonShipParts(Clone)/Main/Button/Btn_use", "wait 1",
            $"show {ship}Equip2/Inf2", $"tap {ship}Equip2/Inf2/BtnReform", "wait 1",
            $"show {ship}Equip2/Inf2", $"tap {ship}Equip2/Inf2/BtnReformDone", "wait 0.3", "show MessageRoot/HintAttrChange(Clone)",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextLv: \"Lv.4\"\n  TextExp: \"<Color=#ffcc00>100</Color>/400\"", output);
        Assert.Contains("TextCount: \"x1\"", output);
        Assert.Contains("Inf2\n  Icon02\n    Icon\n      Image\n      ImageQua\n    Num: \"<color=#ff0000ff>5</color>/10\"", output);
        Assert.Contains("Text_name: \"通用零件\"", output);
        Assert.Contains("Text_count: \"x3\"", output);
        Assert.Contains("Inf2\n  BtnReform: \"改造\"\n  Icon02\n    Icon\n      Image\n      ImageQua\n    Num: \"<color=#00ff33>8</color>/5\"", output);
        Assert.Contains("Inf2\n  BtnReformDone\n", output);
        Assert.Contains("Text: \"<Color=#00ff33ff>激光防御 +20</Color>", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The ship's equipment (getAllShipEquipInfo: a spare missile): its free missile slot offers the spare, which goes on
    // (putOnEquip); the fitted missile's upgrade shows the next quality and its cost (2 of the 8 basic materials held), and the
    // upgrade (equipUpgrade) takes them and shows the quality after.
    [Fact]
    public void EquipmentGoesOnAndUpgrades()
    {
        const string slot = "DialogRoot/_D_Airship(Clone)/_D_Airship02/Equip1/Equip01/03", upgrade = "DialogRoot/_D_ShipEquipUpgrade(Clone)/ShipEquipUpgrade/";
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10", .. Enter(8),
            "tap DialogRoot/_D_Shipyard(Clone)/Tab_Idle/Scroll View/Viewport/Content/_ShipyardItemIdle(Clone)/Bg", "wait 1",
            $"tap {slot}/Image_Free/Image", "wait 1", $"show {upgrade}Main2", $"tap {upgrade}Main2/Scroll View/Viewport/Content/_EquipChangeListItem(Clone)/Button",
            "wait 1", $"show {slot}", $"tap {slot}/Image", "wait 1", "tap DialogRoot/_D_QuickShipEquip(Clone)/Mid1/IconInf/Btns/ButtonLvUp", "wait 1",
            $"show {upgrade}Main1", $"tap {upgrade}Main1/UpgradeView/Button", "wait 1", $"show {upgrade}Main1", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_EquipChangeListItem(Clone)\n          Name: \"Missile\"", output);
        Assert.Contains("03\n  Image\n    ShipIcon_01", output); // the slot holds the missile
        Assert.Contains("TextName: \"Missile II\"", output);
        Assert.Contains("Text: \"<Color=#00ff00ff>8</Color>/2\"", output);
        Assert.Contains("TextName: \"Missile III\"", output);
        Assert.Contains("Text: \"<Color=#00ff00ff>6</Color>/4\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // A spare piece in the bag's equipment tab opens its resolve (what it gives back, from its cfg_manufactory row); resolving it
    // (yes, resolveEquip) shows the rewards, and the tab keeps only the other spare. An officer of rank 9 resolves in batches:
    // the batch's slot offers the spares left (_D_EquipChoose), the chosen one fills the slot and is resolved (resolveEquip). Its
    // gilding tab fuses platings: none chosen gets the game's alert; the one-click set fills a slot with the plating held, the slot's picker
    // (_D_Top_SelectFusionGilding) marks it chosen, the break setting turns a type off (setTorneVexStatusKey), and the
    // fusion (yes; resolvePlatingItem: no save lock set, so its quality-5 check passes) gives crystals back and empties the slot.
    [Fact]
    public void SpareEquipmentIsResolvedFromTheBag()
    {
        const string bag = "DialogRoot/_D_Bag(Clone)/", spares = bag + "Tap_T1/Scroll_root/Viewport/ContentsAll/Content_2",
            batch = "DialogRoot/_D_Top_ItemBreak(Clone)/Main/Main_01", choose = "DialogRoot/_D_EquipChoose(Clone)/Main/Main/ScrollView/Viewport/Content/EquipChooseItem(Clone)",
            plating = "DialogRoot/_D_Top_ItemBreak(Clone)/Main";
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":1,\"uoffice_lv\":9,",
            ("getBagAllInfo.json", "{\"itemid\":70039,\"count\":30}", "{\"itemid\":400101,\"count\":1}"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Bag", "wait 1", $"tap {bag}Btn_Tap/Btn_02", "wait 1", $"show {spares}",
            $"tap {spares}/List_01(Clone)/Prop", "wait 1", "show DialogRoot/_D_ShipEquipResolve(Clone)/Main",
            "tap DialogRoot/_D_ShipEquipResolve(Clone)/Main/Button/Btn", "wait 1", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1",
            "show DialogRoot/_D_ShowRewards(Clone)/Main1", "tap DialogRoot/_D_ShowRewards(Clone)/Main1/Btn", "wait 1", $"tap {bag}Btn_Tap/Btn_01",
            "wait 1", $"tap {bag}Btn_Tap/Btn_02", "wait 1", $"show {spares}", $"tap {bag}CloseBtn/Btn_Resolve", "wait 1",
            $"tap {batch}/01/Btn_change", "wait 1", "show DialogRoot/_D_EquipChoose(Clone)/Main/Main/ScrollView",
            $"tap {choose}/Btn_add", "tap DialogRoot/_D_EquipChoose(Clone)/Main/Main/Btn_ok", "wait 1", $"show {batch}/01",
            $"tap {batch}/Btn_resolve", "wait 1", $"show {batch}/01", "show DialogRoot/_D_ShowRewards(Clone)/Main1/Text_title",
            "tap DialogRoot/_D_ShowRewards(Clone)/Main1/Btn", "wait 1", $"tap {plating}/Bg/Menu/TabBtn2", $"tap {plating}/Main_02/BtnBreak", "wait 1",
            "show Alert/AlertOK(Clone)/Main/Scroll View", $"tap {plating}/Main_02/BtnOneClickSet", "wait 1", $"show {plating}/Main_02",
            $"tap {plating}/Main_02/01/Btn_change", "wait 1", "show DialogRoot/_D_Top_SelectFusionGilding(Clone)/Main/Main",
            "tap DialogRoot/_D_Top_SelectFusionGilding(Clone)/Main/Main/Btn_ok", "wait 0.3", $"tap {plating}/Main_02/Tipsbtn", "wait 1",
            "show DialogRoot/_D_Top_GildingBreakSetting(Clone)/Main", "tap DialogRoot/_D_Top_GildingBreakSetting(Clone)/Main/Scroll View/Viewport/Content/01/Button_Open",
            "wait 0.5", "show DialogRoot/_D_Top_GildingBreakSetting(Clone)/Main/Scroll View/Viewport/Content", "tap DialogRoot/_D_Top_GildingBreakSetting(Clone)/CloseButton", "wait 0.3",
            $"tap {plating}/Main_02/BtnBreak", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 0.3", "show MessageRoot",
            $"show {plating}/Main_02", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        int resolve = output.IndexOf("Main\n  Text_name: \"Cannon\"");
        Assert.True(resolve > 0, output);
        Assert.Equal(2, output.Substring(0, resolve).Split("Prop").Length - 1);
        Assert.Contains("Text_reward: \"分解可获得<color=#CCCCCCFF> 基础材料x1</color>\"", output);
        Assert.Contains("Text_title: \"拆解完成\"", output);
        Assert.Equal(1, output.Substring(output.LastIndexOf("Content_2")).Split("Prop").Length - 1);
        Assert.Equal(1, output.Substring(output.LastIndexOf("\nScrollView\n")).Split("EquipChooseItem(Clone)").Length - 1);
        Assert.Contains("01\n  Img_icon\n  Img_qua\n  Btn_change", output); // the chosen spare in the batch's first slot
        Assert.Contains("01\n  Btn_change\n", output.Substring(output.LastIndexOf("\n01\n"))); // resolved: the slot is empty
        Assert.Equal(2, output.Split("Text_title: \"拆解完成\"").Length - 1);
        Assert.Contains("Text: \"请选择需要融合的镀层材料\"", output);
        Assert.Contains("Main_02\n  01\n    Busy\n      Img_icon", output); // the one-click set put the plating in the first slot
        Assert.Contains("Text_name: \"烈焰镀层\"\n          DescObj\n            Text_content: \"激光防御 +20\n制空防御 +20\"\n          Btn_remove", output); // the picker marks the chosen one
        Assert.Contains("Content\n  01\n    Button_Close\n    Text_Default: \"\"\n  02\n    Button_Open", output); // setTorneVexStatusKey: the first type is off
        Assert.Contains("RewardItem(Clone)\n            Icon\n            Text: \"x5\"", output.Substring(output.LastIndexOf("MessageRoot"))); // the crystals back
        Assert.Contains("Main_02\n  01\n    Btn_change\n    Free", output.Substring(output.LastIndexOf("MessageRoot"))); // fused: the slot is empty
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // With the captain equipment factory at level 20 coating opens: the main base's bubble opens the base coating, which lists
    // the owned coating (in use) and the free one to exchange; taking the used one off (yes: showCoating) offers its use again,
    // and its use with the mall below level 20 shows the game's tip.
    [Fact]
    public void BaseCoatingIsTakenOffAndItsUseWantsTheMallAtLevel20()
    {
        const string coating = "DialogRoot/_D_BaseCoating(Clone)", owned = coating + "/Main/Scroll View/Viewport/Content/_CoatingItem(Clone)";
        int port = StartTests.ServerWith("getBuildingInfo.json", "{\"building_pos\":13,\"building_type\":13,\"building_level\":1}",
            "{\"building_pos\":13,\"building_type\":13,\"building_level\":20}");
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", "tap City/Scene/MainBuildings/Building_010/Building_010_0/Building_010_0_0",
            "wait 1", $"show {coating}", $"tap {owned}/BtnCancel", "wait 1", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1",
            $"show {owned}", $"tap {owned}/BtnUse", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("name: \"星辰基地\"\n            desc: \"闪耀的基地涂装\"\n            time: \"\"\n            BtnCancel\n            IsUsing", output);
        Assert.Contains("name: \"钢铁堡垒\"\n            desc: \"坚固的基地涂装\"\n            time: \"\"\n            BtnExchange", output);
        Assert.Contains("_CoatingItem(Clone)\n  Img\n    Icon\n  name: \"星辰基地\"\n  desc: \"闪耀的基地涂装\"\n  time: \"\"\n  BtnUse\n", output);
        Assert.Contains("等级不足20级，无法使用\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // Coatings that list the same attribute each keep their own bonus (a percent one in ten-thousandths).
    [Fact]
    public void CoatBuffIsTheCoatingsOwnWhenCoatingsShareAnAttribute()
    {
        var coating = new DataCoating();
        coating.Init([new cfg_coating { id = 100, attribute = "510|500" }, new cfg_coating { id = 102, attribute = "510|800,8|30" }]);
        Assert.Equal(0.05f, coating.GetCoatBuff(100, 510), 4);
        Assert.Equal(0.08f, coating.GetCoatBuff(102, 510), 4);
        Assert.Equal(30f, coating.GetCoatBuff(102, 8), 4);
        Assert.Equal(0f, coating.GetCoatBuff(100, 8), 4);
    }

    // Gilding (cfg_icon_open 49 from map step 50) offers itself on a fitted piece of quality 5 (Missile V): the random gilding
    // (yes to the prompt; platingEquipRandom) plates it at once, a second roll (the reply's second answer) waits for a choice
    // that the confirm keeps (confirmPlatingEquipRandomResult); the precise one plates it with the chosen material
    // (platingEquipPrecision); with the crystals spent (25, 10 a roll, 5 the precise) the random gilding sends nothing.
    [Fact]
    public void QualityFiveEquipmentIsGildedRandomlyAndPrecisely()
    {
        const string gilding = "DialogRoot/_D_ShipEquipUpgrade(Clone)/ShipEquipUpgrade/Main3", yes = "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";
        int port = StartTests.ServerWith("getMapStep2.json", "[1,0]", "[1,50]", ("getAllShipEquipInfo.json", "}]]",
            "},{\"e_id\":2,\"model\":5,\"ue_id\":5,\"uship_id\":10100201,\"uship_slot\":2}]]"),
            ("getBagAllInfo.json", "{\"itemid\":70039,\"count\":30}", "{\"itemid\":400000,\"count\":25},{\"itemid\":400101,\"count\":1}"));
        var output = StartTests.Run(port, [.. CityTests.SignIn, "wait 10", .. Enter(8),
            "tap DialogRoot/_D_Shipyard(Clone)/Tab_Idle/Scroll View/Viewport/Content/_ShipyardItemIdle(Clone)/Bg", "wait 1",
            "tap DialogRoot/_D_Airship(Clone)/_D_Airship02/Equip1/Equip01/03/Image", "wait 1",
            "tap DialogRoot/_D_QuickShipEquip(Clone)/Mid1/IconInf/Btns/ButtonGilding", "wait 1", $"show {gilding}/01/Inf", $"tap {gilding}/01/Inf/ButtonRandom", yes,
            "wait 1", $"show {gilding}/01/Inf", $"tap {gilding}/01/Inf/ButtonRandom", yes, "wait 1", "show DialogRoot/_D_Top_RandomGilding(Clone)/Main/Main",
            "tap DialogRoot/_D_Top_RandomGilding(Clone)/Main/Main/Button/ButtonConfirm", "wait 1", $"show {gilding}/01/Inf", $"tap {gilding}/Menu/TabBtn2",
            $"tap {gilding}/02/Inf/Button/02_Free", "wait 1",
            "tap DialogRoot/_D_Top_SelectGildingMat(Clone)/Main/Main/Scroll View/Viewport/Content/_SelectGildingItem(Clone)/ButtonUp", "wait 1",
            $"show {gilding}/02/Inf/Button", $"tap {gilding}/02/Inf/Button/ButtonAccurate", "wait 1", $"show {gilding}/02/Inf", $"tap {gilding}/Menu/TabBtn1",
            $"tap {gilding}/01/Inf/ButtonRandom", "wait 1", "show AlertRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("ButtonRandom\n    TextCost: \"<color=#00ff00>25</color>/10\"\n  Title\n    TextGildingName: \"未镀层\"", output);
        Assert.Contains("TextGildingName: \"烈焰镀层\"\n  Text\n    TextSuitEffect: \"<color=#999999>[同镀层2件]激光防御 +50</color>\n\"\n  Lemma1\n    Text: \"激光防御 +20\"", output);
        Assert.Contains("TextGildingName: \"烈焰镀层\"", output.Substring(output.IndexOf("\nMain\n  Button\n")));
        Assert.Contains("TextCost: \"<color=#ff0000>5</color>/10\"\n  Title\n    TextGildingName: \"寒冰镀层\"", output);
        Assert.Contains("02\n    ImageIcon\n    ImageQua\n    Text: \"<Color=#00ff00>1</Color>/1\"", output); // the chosen material
        Assert.Contains("02_Free\n  Title\n    TextGildingName: \"烈焰镀层\"", output);
        Assert.Contains("AlertRoot\nshow failed: no active object AlertError(Clone)", output);
    }

    // In a league (the second server). The repair station (_D_RepairStation: the country's button while activity 2112 runs)
    // shows the damaged soldiers, a finished queue and a free one; auto repair with a queue to collect gets the game's alert; the
    // harvest (gainAct2112Soldier) empties the queue, and a repair (repairAct2112Soldier) fills one and takes its energy; a second
    // waits and is cancelled (cancel2112Soldier, the energy back), the first is sped up for crystals (finishAct2112SoldierByGold),
    // harvested with the one-click button (oneClickGainAct2112Soldier), and auto repair goes on and off (autoFixAct2112Soldier). The
    // country's battles list the state's planets (getStatePlanetInfo); a damaged one's repair opens its panel (getCastleInfo),
    // whose button opens the ship choice (_D_Top_RepairShipSelect) for the planet's details (getLocalMapByPos); the chosen
    // special ship goes to repair it (sendTeamToRepairCastleCrystal) and the choice closes. A
    // fleet's ships (_D_ShipTeamPropertyTip): at map step 50 the universe, with activity 2108 running and no fleet chosen for it,
    // asks for its fleets (_D_Act2108SelectCopyFleet); a slot lists the fleets, and a fleet's detail button shows its ships.
    [Fact]
    public void InALeagueTheRepairStationRepairsAndAFleetShowsItsShips()
    {
        const string station = "DialogRoot/_D_RepairStation(Clone)/Main", queue = station + "/Scroll View/Viewport/Content/_RepairSoldierItem(Clone)",
            fleets = "DialogRoot/_D_SetPirateFleet(Clone)/Main_01/FleetPanel/Viewport/Content/_PriateFleetItem(Clone)/Scroll View/Viewport/Content";
        int port = StartTests.ServerWith("getMapStep.json", "[1,0]", "[1,50]", ("getActList.json", "{\"in_act\":[", "{\"in_act\":[{\"aid\":2112," +
            "\"startts\":1699990000,\"endts\":1700600000,\"avalue\":{\"data\":\"{\\\"soldier_num\\\":300,\\\"auto_fix\\\":0,\\\"team_list\\\":[{\\\"id\\\":1," +
            "\\\"soldier\\\":100,\\\"begin_ts\\\":1699990000,\\\"finish_ts\\\":1699993600,\\\"status\\\":2}]}\"}},"),
            ("2/getLocalMapByPos.json", "[1,[", "[1,[{\"planet_id\":1130140,\"pos_x\":130,\"pos_y\":140,\"land_type\":1001,\"land_lv\":1,\"planet_name\":\"Vega Fort\"},"),
            ("getAllShipsForMine.json", "\"all_gatherships\":[]", "\"all_gatherships\":[{\"ship_id\":10201001,\"index_pos\":1,\"status\":1}]"));
        var output = StartTests.Run(port, ["wait 4", "tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer", "wait 1",
            "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer", .. StartTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 1", "tap DialogRoot/_D_Country(Clone)/ButtonRepairStation",
            "wait 1", $"show {station}", $"tap {station}/Text/Image/BtnStartAutoRepair", "wait 1", "show Alert/AlertOK(Clone)/Main/Scroll View",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {queue}/Busy/ButtonHarvest", "wait 1", $"tap {queue}/normal/Btn_02", "wait 1",
            $"show {station}", $"tap {queue}[1]/normal/Btn_02", "wait 1", $"show {station}/Scroll View", $"tap {queue}[1]/Busy/ButtonCancel", "wait 1",
            "show MessageRoot/HintReward2(Clone)/Grid", $"tap {queue}/Busy/BtnSpeedup", "wait 1", "show DialogRoot/_D_SelectSpeedUp(Clone)/Main/Banner",
            "show DialogRoot/_D_SelectSpeedUp(Clone)/Main/List1/01/GoldButton", "tap DialogRoot/_D_SelectSpeedUp(Clone)/Main/List1/01/GoldButton",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1", $"show {station}", $"tap {station}/Text/Image/BtnOneClickHarvest", "wait 1",
            $"tap {station}/Text/Image/BtnStartAutoRepair", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {station}/Text",
            $"tap {station}/Text/Image/BtnStopAutoRepair", "wait 1", $"show {station}/Text",
            "key escape", "wait 1", "tap DialogRoot/_D_Country(Clone)/Main/Button/BtnBattles/BtnBattle", "wait 1",
            "tap DialogRoot/_D_StateWar(Clone)/Menu/Btn_Tab2", "wait 1", "show DialogRoot/_D_StateWar(Clone)/Tab_02",
            "tap DialogRoot/_D_StateWar(Clone)/Tab_02/ScrollView/Viewport/Content/_StatePlanetItem(Clone)/Btns/Btn_repair", "wait 1",
            "show DialogRoot/_D_NpcPlanetGarrisonOrRepair(Clone)/Main_Other", "tap DialogRoot/_D_NpcPlanetGarrisonOrRepair(Clone)/Main_Other/Inf02/Button/BtnRepairAndGarrison",
            "wait 1", "show DialogRoot/_D_Top_RepairShipSelect(Clone)/Main", "tap DialogRoot/_D_Top_RepairShipSelect(Clone)/Main/Scroll View/Viewport/Content/_ExploreShipSelectItem(Clone)/ButtonBusy",
            "tap DialogRoot/_D_Top_RepairShipSelect(Clone)/Main/ButtonList/ButtonRepair", "wait 1", "show DialogRoot/_D_Top_RepairShipSelect(Clone)",
            "show AlertError(Clone)", "key escape", "wait 1", "key escape", "wait 1", "key escape", "wait 1",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", "tap World/WorldWithoutCamera/pfb_WorldMainMenu/MiniMap/BG", "wait 4",
            "tap Galaxy/Star_map/_btn_Universe", "wait 2", "tap DialogRoot/_D_Act2108SelectCopyFleet(Clone)/Main_01/Fleet/01/null/Button", "wait 1",
            $"show {fleets}/01", $"tap {fleets}/01/Button", "wait 1", "show DialogRoot/_D_ShipTeamPropertyTip(Clone)/Main", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextInfo: \"受损士兵：300/1000\n<color=#00ff33>可收取：100</color>\"", output);
        Assert.Contains("Busy\n            TextName: \"士兵 100\"\n            Slider\n            TextLeftTime: \"完成\"\n            ButtonHarvest", output);
        Assert.Contains("Text: \"请先收取修复完成的机械士兵\"", output);
        var shows = output.Split("\nMain\n  Text\n");
        var after = shows[2];
        Assert.Contains("TextInfo: \"受损士兵：200/1000\n<color=#00ff33>可收取：0</color>\"", after);
        Assert.Contains("Busy\n            TextName: \"士兵 100\"\n            Slider\n            TextLeftTime: \"修复中", after);
        Assert.Contains("TextNeedEnergy: \"消耗能源：<Color=#00ff00>1900</Color>/100\"", after); // 2000 energy before
        Assert.Contains("TextLeftTime: \"等待前一队列完成\"\n          ButtonCancel", after); // a second repair waits for the first
        Assert.Contains("RewardItem(Clone)\n        Icon\n        Text: \"x100\"", after); // its cancel gives the energy back
        Assert.Matches("NameText: \"士兵 100\"\n  Slider\n    TimeText: \"(01:00:00|00:59:[0-5]\\d)\"", after); // the speed-up (its time may have ticked)
        Assert.Contains("GoldButton\n  NumText: \"60\"", after);
        Assert.Contains("<color=#00ff33>可收取：100</color>\"", shows[3]); // done for crystals
        Assert.Contains("TextLeftTime: \"完成\"\n            ButtonHarvest", shows[3]);
        Assert.Contains("TextNeedEnergy: \"消耗能源：<Color=#00ff00>1900</Color>/100\"", shows[3]);
        Assert.Contains("可收取：0</color>\"\n    BtnStopAutoRepair\n    BtnOneClickHarvest\nText\n  Image\n    TextInfo: \"受损士兵：200/1000\n" +
            "<color=#00ff33>可收取：0</color>\"\n    BtnStartAutoRepair", shows[3]); // harvested all, auto repair on, then off
        Assert.Contains("Text_defense: \"天体防御 : <Color=#ff3333>150</Color>/200\"\n            Text_crystal: \"\"\n            Img_planet\n          Btns\n            Btn_repair", output);
        Assert.Contains("DefValue: \"75.0 %(0.0 %/h)\"", output); // getCastleInfo
        Assert.Contains("TextRepairNum: \"星球修复战舰:0/5\"", output);
        Assert.Contains("Main\n  Name: \"Lv.1 Vega Fort\"\n  Text\n    TextRepairTime: \"修复时间 04:00:00\"", output); // the repair's ship choice
        Assert.Contains("_ExploreShipSelectItem(Clone)\n          ButtonBusy\n            Text_Lv: \"Lv.2\"\n            TextName: \"Cruiser\"", output); // the special ship
        Assert.Contains("Lock\n            Text: \"解锁星际议会\"", output);
        Assert.Contains("show failed: no active object DialogRoot/_D_Top_RepairShipSelect(Clone)", output); // sent (sendTeamToRepairCastleCrystal)
        Assert.Equal(2, output.Split("show failed: no active object AlertError(Clone)").Length - 1);
        Assert.Contains("01\n  ship\n    _txtName: \"Vanguard\"", output);
        Assert.Contains("Main\n  TextName: \"Vanguard\"", output);
        Assert.Contains("TextLv: \"Lv.5\"\n          TextName: \"<Color=#CCCCCCFF> Cruiser </Color>\"\n          TextSoldier: \"最大士兵载量：100\"", output);
        Assert.Contains("TextLv: \"Lv.3\"\n          TextName: \"<Color=#00CCFFFF> Frigate </Color>\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // The build pools' rules: odd ids are the low pools (5 free builds a day, blueprint 30006), even ids the paid ones (1 a
    // day, blueprint 30007); a pool's next level is 10 up in the main base, 1 down on the moons.
    [Fact]
    public void BuildPoolRules()
    {
        var pools = new DataShipDisplay();
        Assert.True(pools.IsLowLvDraw(1));
        Assert.Equal(5, pools.GetFreeCountOneDay(1));
        Assert.Equal(1, pools.GetFreeCountOneDay(2));
        Assert.Equal(30006, pools.GetNormalBlueDraw(1));
        Assert.Equal(30007, pools.GetNormalBlueDraw(2));
        Assert.Equal(12, pools.NextLv(2));
        Assert.Equal(BaseType.Moon1, pools.GetBaseTypeById(100));
        Assert.Equal(99, pools.NextLv(100));
    }

    // Gilding's rules: the random gilding costs the roll row's first item; a suit's bonus counts from its first tier's pieces
    // (none below it, the highest tier reached above); a plating's shown quality is 3 up (capped at 6), so from its quality 2
    // breaking it down asks the save lock.
    [Fact]
    public void GildingRules()
    {
        var gilding = new DataGilding();
        gilding.Init(new Dictionary<int, cfg_item_plating> { [400101] = new cfg_item_plating { id = 400101, suit_id = 1, qua = 2 } },
            new Dictionary<int, cfg_item_plating_attr_entry>(),
            [new cfg_item_plating_suit { id = 1, min_suit_num = 2 }, new cfg_item_plating_suit { id = 1, min_suit_num = 4 }],
            [new cfg_item_plating_roll { id = 1, cost_item = "400000|10" }]);
        Assert.Equal(400000, gilding.RandomGildingCost.id);
        Assert.Equal(10, gilding.RandomGildingCost.count);
        Assert.Null(gilding.GetSuitData(1, 1));
        Assert.Equal(2, gilding.GetSuitData(1, 3).min_suit_num);
        Assert.Equal(4, gilding.GetSuitData(1, 6).min_suit_num);
        Assert.Equal(5, gilding.GetMatData(400101).quaInShow);
        Assert.Equal(4, new cfg_item_plating { qua = 1 }.quaInShow);
        Assert.Equal(6, new cfg_item_plating { qua = 5 }.quaInShow);
    }

    // An enhanced piece's description: its enhancement's text, then its type's power, as a piece not enhanced shows.
    [Fact]
    public void EnhancedEquipDescriptionKeepsItsPower()
    {
        Cfg.Equip.Init([new cfg_equip { id = 209, type = 2, model = 9, missile = 90 }]);
        Cfg.EquipEnhance.Init(new() { [7] = new cfg_equip_enhance { hid = 7, id = 209, desc = "强化+1" } }, new());
        var desc = Singleton<ShipEquipEnhanceInfo>.Instance.GetEquipDesc(new P_ShipEquip { e_id = EquipType.Missile, model = 9, hid = 7 }, false);
        Assert.Equal("强化+1\n制空秒伤+<Color=#ffff66ff>90</Color>\n", desc);
    }
}
