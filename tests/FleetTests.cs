using System.Collections.Generic;
using System.Reflection;
using Xunit;

// Fleets: the fleet dialog from the main menu's fleet button, its ships, a ship put in and taken out, the fleet frame.
public class FleetTests
{
    const string Fleet = "DialogRoot/_D_Fleet(Clone)", Change = "DialogRoot/_D_Top_ChangeBattleFleet(Clone)/Main/Scroll View/Viewport/Content";

    // The fleet button opens the player's fleet (the stand-in's team and its two ships, their power summed); an empty slot
    // opens the change dialog, the destroyer tab lists the idle destroyer and its select button puts it in the fleet;
    // a ship's exchange button offers it to take down, and yes (after the game's question) takes it out.
    [Fact]
    public void FleetTakesAShipInAndOut()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"show {Fleet}",
            $"tap {Fleet}/Tab_1/List/Viewport/Content/List_3/Free", "wait 1",
            $"tap {Change}/Ships/Menu/Scroll View/Viewport/Content/Button03", "wait 1",
            $"tap {Change}/Ships/Main/Busy/Scroll View/Viewport/Content/_FleetSelectItem(Clone)/Busy/Btn_01", "wait 1", $"show {Fleet}",
            $"tap {Fleet}/Tab_1/List/Viewport/Content/List_2/Busy/Btn_exchange", "wait 1",
            $"tap {Change}/TopInf_02/BtnDown", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {Fleet}", "key escape", "wait 1", "show DialogRoot", "quit"]);
        int shown = output.IndexOf("_D_Fleet(Clone)\n  Tab_1");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var views = output.Substring(shown).Split("_D_Fleet(Clone)\n  Tab_1");
        Assert.Contains("Text_Tab1: \"Vanguard\"", views[1]);
        Assert.Contains("Cruiser", views[1]);
        Assert.Contains("Frigate", views[1]);
        Assert.Contains("战斗力：210", views[1]);
        Assert.Contains("Destroyer", views[2]); // put in
        Assert.Contains("战斗力：250", views[2]);
        Assert.Contains("是否将下阵战舰的装备、舰长、雷达和粒子矩阵全部卸下？", views[2]);
        Assert.DoesNotContain("Frigate", views[3]); // taken out
        Assert.Contains("战斗力：160", views[3]);
        Assert.DoesNotContain("_D_Fleet", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    // A fleet's power is the sum of its ships' fight; ships of other teams and idle ships don't count.
    [Fact]
    public void FleetPower_SumsItsShips()
    {
        var yard = Singleton<ShipYardInfo>.Instance;
        typeof(ShipYardInfo).GetField("_info", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(yard, new P_ShipYardInfo
        {
            all_ships = new List<P_ShipInfo>
            {
                new P_ShipInfo { ship_id = 10100101, team_id = 1, fight = 120 }, new P_ShipInfo { ship_id = 10100201, team_id = 1, fight = 90 },
                new P_ShipInfo { ship_id = 10100301, team_id = 0, fight = 40 }, new P_ShipInfo { ship_id = 10100401, team_id = 2, fight = 7 },
            },
            team_names = new List<P_ShipTeamInfo>(),
        });
        yard.RebuildCacheShips();
        Assert.Equal(210, yard.GetTeamTotalPower(1));
        Assert.Equal(7, yard.GetTeamTotalPower(2));
        Assert.Equal(0, yard.GetTeamTotalPower(3));
    }

    // The fleet frame (the fleet's chip button) shows the fleet's ships at their battle places and three chip slots; a free
    // slot lists the player's two chips (getShipTeamChipInfo), one shows its detail, and equip puts it on the fleet. The
    // screen button offers the chips' families (_D_Top_ScreenChip); choosing one leaves its chip alone in the list.
    [Fact]
    public void ChipGoesOnTheFleet()
    {
        const string Select = "DialogRoot/_D_SelectFleetChip(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"tap {Fleet}/ButtonFleetChip", "wait 1",
            "show DialogRoot/_D_FleetFrame(Clone)/Tab/Cards", "tap DialogRoot/_D_FleetFrame(Clone)/Tab/ChipInf/01/Free/Icon", "wait 1",
            $"tap {Select}/Bag/Scroll View/Viewport/Content/_SelectFleetChipItem(Clone)/ImageIcon", "wait 1", $"show {Select}",
            $"tap {Select}/Mid/Busy/ButtonEquip", "wait 1", $"show {Select}/Menu", $"tap {Select}/Bag/Sort/ButtonScreen", "wait 1",
            "show DialogRoot/_D_Top_ScreenChip(Clone)", "tap DialogRoot/_D_Top_ScreenChip(Clone)/Main/Scroll View/Viewport/Content/_ScreenChipItem(Clone)[1]",
            "wait 1", $"show {Select}/Bag", "quit"]);
        int frame = output.IndexOf("Cards\n  01");
        Assert.True(frame > 0, output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextName: \"Lv.3 Frigate\"", output.Substring(frame));
        Assert.Contains("TextName: \"Lv.5 Cruiser\"", output.Substring(frame));
        var list = output[output.IndexOf("_D_SelectFleetChip(Clone)\n  Menu")..output.LastIndexOf("Menu\n  Image")];
        Assert.Equal(2, list.Split("_SelectFleetChipItem(Clone)").Length - 1);
        Assert.Contains("Text_name: \"Beta-Core +2\"", list);
        Assert.Contains("Cannon +100", list);
        Assert.Contains("TextChipName: \"Beta-Core +2\"", output.Substring(output.LastIndexOf("Menu\n  Image")));
        Assert.Contains("Text: \"Gamma\"", ChatMailTests.Shown(output, "_D_Top_ScreenChip(Clone)"));
        var screened = ChatMailTests.Shown(output, "Bag");
        Assert.Contains("ButtonScreen\n      Text: \"Alpha\"", screened);
        Assert.Equal(1, screened.Split("_SelectFleetChipItem(Clone)").Length - 1);
    }

    const string Frame = "DialogRoot/_D_FleetFrame(Clone)", GradeUp = "DialogRoot/_D_ChipGradeUp(Clone)";
    static readonly string[] ToGradeUp = ["tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1",
        $"tap {Fleet}/ButtonFleetChip", "wait 1", $"tap {Frame}/CloseBtn/ButtonChip", "wait 1"];

    // A chip chest in the bag (item 72000, its own server's bag) opens the chip box: its two chips; the second chosen and used
    // (chooseChestItem) tells the chip got and the chest leaves the bag. The Gamma chest (410008) opens the same box with a
    // chip and an item: the item chosen and used (the call's second reply) tells the item got, and that chest leaves too.
    [Fact]
    public void ChipChestFromTheBagGivesTheChosenChip()
    {
        int port = StartTests.ServerWith("getBagAllInfo.json", "{\"itemid\":70001,\"count\":5}", "{\"itemid\":72000,\"count\":1},{\"itemid\":410008,\"count\":1}",
            ("chooseChestItem.2.json", "72000|1", "410008|1"), ("chooseChestItem.2.json", "\"get_items\":\"\"", "\"get_items\":\"70074|1\""));
        const string Row = "DialogRoot/_D_Bag(Clone)/Tap_T1/Scroll_root/Viewport/ContentsAll/Content_0/List_01(Clone)",
            Box = "DialogRoot/_D_Top_UseChipBox(Clone)/Main";
        string[] use = [$"tap {Row}/Btn_use", "wait 1", $"tap {Box}/Scroll View/Viewport/Content/_UseChipBoxItem(Clone)[1]/Prop/BtnSelect",
            $"show {Box}", $"tap {Box}/ButtonUse", "wait HintWithBg(Clone)", "show HintWithBg(Clone)"];
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Bag", "wait 1", .. use, .. use, $"show {Row}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_name: \"Chip chest\"", output);
        Assert.Contains("TextName: \"Alpha-Core\"\n            BtnSelect", output);
        Assert.Contains("TextName: \"Beta-Core\"\n            BtnUnselect", output);
        Assert.Contains("HintWithBg(Clone): \"已获得Beta-Core芯片\"", output);
        Assert.Contains("Text_name: \"Gamma chest\"", output);
        Assert.Contains("TextName: \"Gamma-Core\"\n            BtnSelect", output);
        Assert.Contains("TextName: \"Reform crystal\"\n            BtnUnselect", output);
        Assert.Contains("HintWithBg(Clone): \"已获得Reform crystal\"", output);
        Assert.DoesNotContain("Chip chest</Color>", output);
        Assert.DoesNotContain("Gamma chest</Color>", output);
    }

    // The fleet frame's chip button opens the grade-up of the first chip (Alpha-Core +1); a free material slot opens the chip
    // picker (the idle chips, Vega's Gamma-Core V with its captain): ok with nothing chosen says to choose one, Beta-Core chosen
    // and ok puts it in the first slot; one click puts the other idle chips in as material (their exp previewed: 150 of the 100
    // to +2), the quality-5 ones among them ask first, and yes sends upgradeShipTeamChip: the bar runs to the reply's exp (+2,
    // 50 of 200).
    [Fact]
    public void ChipIsGradedUpWithTheOtherChips()
    {
        const string Pick = "DialogRoot/_D_Top_SelectChip(Clone)/Main", Slots = GradeUp + "/Inf1/Item1/Scroll View/Viewport/Content";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. ToGradeUp,
            $"tap {Slots}/ListItemModel1/Free", "wait 1", $"tap {Pick}/Btn_ok", "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {Pick}/Main/ScrollView/Viewport/Content/_SelectChipItem(Clone)[2]/Btn_add", $"show {Pick}/Main/ScrollView", $"tap {Pick}/Btn_ok",
            "wait 1", $"show {Slots}", $"tap {GradeUp}/Inf1/Item1/BtnOneClickSelect", "wait 1", $"show {GradeUp}/Inf1/EXP", $"tap {GradeUp}/Inf1/Btn_reform", "wait 1",
            "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", $"show {GradeUp}/Inf1/EXP", "quit"]);
        int shown = output.IndexOf("EXP\n  Exp");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var picked = output.Substring(0, shown);
        Assert.Contains("Text: \"请选择一个芯片\"", picked);
        Assert.Equal(3, picked.Split("_SelectChipItem(Clone)").Length - 1);
        Assert.Contains("Text_name: \"Gamma-Core V +1\"", picked);
        Assert.Contains("Text_Captain: \"舰长：Vega\"", picked);
        Assert.Contains("Text_name: \"Beta-Core +2\"\n        Text\n          Text: \"<Size=29>Cannon +100</Size>\n\n\"\n        Btn_remove", picked);
        Assert.Contains("ListItemModel1\n    Busy\n      ImageIcon\n      ImageQua\n      TextLv: \"+2\"\n  ListItemModel2\n    Free", picked);
        var views = output.Substring(shown).Split("EXP\n");
        Assert.Contains("Text: \"150/100\"\n  ExpReview\n  TextLvStart: \"+1\"\n  TextLvEnd: \"+2\"", views[1]);
        Assert.Contains("Text: \"当前选择的素材存在高品质芯片，是否改进\"", views[1]);
        Assert.Contains("Text: \"50/200\"\n  ExpReview\n  TextLvStart: \"+2\"\n  TextLvEnd: \"+2\"", views[2]);
    }

    // The grade-up's change button opens the chip refactor; its first tab lists the chip with a captain (Vega's Gamma-Core V),
    // shows the captains it may change to (Orion) and the cost (one of the two reform crystals), and yes sends
    // teamChipConversion: the result shows Orion's Gamma-Core O. The second tab lists the quality-5 chip that has a reform
    // pair, shows it beside its pair with the cost (the crystal left), and yes sends reformShipTeamChip: the chip comes back
    // as its pair (Gamma-Core R, its main attribute the shield).
    [Fact]
    public void ChipIsReformedIntoItsPair()
    {
        const string Refactor = "DialogRoot/_D_ChipRefactor(Clone)", Chip = Refactor + "/Bag1/Scroll View/Viewport/Content/_changeChipSelectItem(Clone)/Busy",
            Rewards = "DialogRoot/_D_ShowRewards(Clone)/Main1";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. ToGradeUp,
            $"tap {GradeUp}/CloseBtn/ButtonChange", "wait 1", $"tap {Chip}", "wait 1", $"show {Refactor}/Inf/01", $"tap {Refactor}/Inf/01/02/Busy/ButtonChange",
            "wait 1", "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {Rewards}", $"tap {Rewards}/Btn", "wait 1",
            $"tap {Refactor}/Btn_Tab/Btn_Tab2", "wait 1", $"tap {Chip}", "wait 1",
            $"show {Refactor}/Inf", $"tap {Refactor}/Inf/02/02_02/Busy/Button", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"tap {Chip}", "wait 1", $"show {Refactor}/Inf", "quit"]);
        int shown = output.IndexOf("Inf\n  02\n    01_02\n      Busy");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("AlertError", output);
        var converted = output.Substring(0, shown);
        Assert.Contains("TextName: \"Gamma-Core V +1\"\n        TextCaptain: \"舰长：Vega\"", converted);
        Assert.Contains("TextDetail: \"转化成功后，对应舰长为<Color=#FFCC00>Orion</Color>中的随机一位，或无舰长限制\"", converted);
        Assert.Contains("TextCost: \"<Color=#00ff33>2</Color>/1\"\n          TextCostName: \"Reform crystal\"", converted);
        Assert.Contains("Text: \"是否消耗Reform crystalx1对选择芯片进行转化？转化成功后对应舰长将从<Color=#FFCC00>Vega</Color>变为<Color=#FFCC00>Orion</Color>中的随机一位，或无舰长限制\"", converted);
        Assert.Contains("Text_name: \"Gamma-Core O\"", converted);
        Assert.Contains("Text_title: \"转化结果\"", converted);
        var views = output.Substring(shown).Split("Inf\n  02\n");
        Assert.Contains("Text: \"Gamma-Core +1\"", views[1]);
        Assert.Contains("TextDesc1: \"Cannon +100\"\n        TextDesc2: \"Shield +200\"", views[1]);
        Assert.Contains("Text: \"Reform crystal\"\n            TextCost: \"<Color=#00ff33>1</Color>/1\"", views[1]);
        Assert.Contains("Text: \"是否消耗Reform crystalx1对芯片进行变构？\"", views[1]);
        Assert.Contains("Text: \"Gamma-Core R +1\"", views[2]);
        Assert.Contains("TextDesc1: \"Shield +200\"\n        TextDesc2: \"Cannon +100\"", views[2]);
    }

    // The grade-up's break button opens the chip break; its setting turns quality A off (setTorneVexStatusKey), so one click
    // chooses nothing and break shows the game's tip; A turned on again, one click chooses the idle chips of the qualities set
    // to break (the quality-3 Beta-Core, its 10 chip crystals expected), and after the question breakDownTeamChip gives the
    // crystals, the chips are fetched again and the slots are empty.
    [Fact]
    public void ChipsAreBrokenIntoCrystals()
    {
        const string Break = "DialogRoot/_D_Top_ChipBreak(Clone)/Main/Main", Setting = "DialogRoot/_D_Top_ChipBreakSetting(Clone)",
            Qua3 = Setting + "/Main/Scroll View/Viewport/Content/01";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. ToGradeUp,
            $"tap {GradeUp}/CloseBtn/ButtonBreak", "wait 1", "tap DialogRoot/_D_Top_ChipBreak(Clone)/Main/Tipsbtn", $"tap {Qua3}/Button_Open", "wait 1",
            $"show {Qua3}", $"tap {Setting}/CloseButton", $"tap {Break}/BtnOneClickSet", $"tap {Break}/BtnBreak", "wait 1", "show Alert",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", "tap DialogRoot/_D_Top_ChipBreak(Clone)/Main/Tipsbtn", $"tap {Qua3}/Button_Close", "wait 1",
            $"tap {Setting}/CloseButton", $"tap {Break}/BtnOneClickSet", "wait 1", $"show {Break}",
            $"tap {Break}/BtnBreak", "wait 1", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1",
            $"show {Break}", "quit"]);
        int shown = output.IndexOf("Alert\n  AlertOK(Clone)");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("01\n  Button_Close\n  Text_Default", output.Substring(0, shown));
        var views = output.Substring(shown).Split("\nMain\n");
        Assert.Contains("Text: \"请选择需要拆解的芯片\"", views[0]);
        Assert.Contains("01\n    Busy\n      Img_icon\n      Img_qua\n      Text: \"+2\"", views[1]);
        Assert.Contains("TextExpect: \"本次拆解预计获得<MixType = Image content=Item/item_70073/>x10\"", views[1]);
        Assert.Contains("01\n    Btn_change\n    Free", views[2]);
        Assert.Contains("TextExpect: \"\"", views[2]);
    }

    // The strategic arms' building (its bubble: a weapon can level up) opens the player's two weapons (getStrategicWeaponInfo)
    // with their buffs and heavy hydrogen costs; level up sends upgradeStrategicWeaponLv, the reply raises the Ion lance to
    // Lv.2 and takes its 100 heavy hydrogen; the next level's 1000 is more than is left, and the game says so.
    [Fact]
    public void StrategicArmLevelsUpAWeapon()
    {
        const string Arm = "DialogRoot/_D_StrategicArm(Clone)", Up = Arm + "/Main/Scroll View/Viewport/Content/StrategicArmItem(Clone)/Main/Btn_UpLevel";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_012/Building_012_0/Building_012_0_0", "wait 1", $"show {Arm}",
            $"tap {Up}", "wait 1", $"show {Arm}", $"tap {Up}", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "quit"]);
        int shown = output.IndexOf("_D_StrategicArm(Clone)\n  Title_Main");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var views = output.Substring(shown).Split("_D_StrategicArm(Clone)\n");
        Assert.Contains("Text: \"500\"", views[1]);
        Assert.Contains("Title: \"Ion lance Lv.1\"\n                BuffDes: \"激光秒伤+55\n\"", views[1]);
        Assert.Contains("Title: \"Flak grid Lv.1\"\n                BuffDes: \"制空秒伤+45\n\"", views[1]);
        Assert.Contains("Text_Slider: \"升级进度 40%\"\n              Btn_UpLevel\n                NeedHydroText: \"100\"", views[1]);
        Assert.Contains("Text: \"400\"", views[2]);
        Assert.Contains("Title: \"Ion lance Lv.2\"\n                BuffDes: \"激光秒伤+60\n\"", views[2]);
        Assert.Contains("HintWithBg(Clone): \"拥有重氢不足1000\"", views[2]);
    }

    // A ship card's captain button in the fleet frame opens the captain choice with the idle captain (Vega) chosen; select
    // sends appointCaptainToShip and the frigate's card shows its captain. (Choosing throws in _SelectCaptainDetail's
    // RefreshSkills: it reads the first of the skill slots that the art's children make, and a blank placeholder has none.)
    [Fact]
    public void CaptainIsPutIntoTheFleet()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"tap {Fleet}/ButtonFleetChip", "wait 1",
            $"tap {Frame}/Tab/Cards/01/Ship/ImageCaptain", "wait 1", "show DialogRoot/_D_Top_SelectCaptain(Clone)/Main/UniquePanel/UniqueHero",
            "tap DialogRoot/_D_Top_SelectCaptain(Clone)/Main/Button/ButtonSelect", "wait 1", $"show {Frame}/Tab/Cards/01", "quit"]);
        int shown = output.IndexOf("UniqueHero\n  Hero");
        Assert.True(shown > 0, output);
        Assert.Contains("TextName: \"Vega\"", output.Substring(shown));
        Assert.Contains("01\n  Captain\n    Icon\n      ImageHead\n      ImageQua\n      TextName: \"Lv.1 Vega\"", output.Substring(shown));
    }

    // The fleet frame's combat button opens the upgrade of the player's combat systems (Hornet and Aegis at Lv.1, two time
    // crystals held); the random upgrade sends upgradeAutonomousFleetIntellect: Hornet gets 120 exp and reaches Lv.2, and its
    // detail shows the new grade. Hornet's Lv.2 opens Phantom (Lv.0, waiting): the dialog offers only its unlock, which sends
    // unlockAutonomousFleetIntellect and shows the unlocked system; its close button leaves it, both crystals are spent, and
    // the next upgrade says the game's shortage.
    [Fact]
    public void CombatSystemIsUpgraded()
    {
        const string Upgrade = "DialogRoot/_D_Top_UpgradeCombatSystem(Clone)", Active = "DialogRoot/_D_Top_ActiveCombatIItem(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"tap {Fleet}/ButtonFleetChip", "wait 1",
            $"tap {Frame}/CloseBtn/ButtonCombat", "wait 1", $"show {Upgrade}/Main", $"tap {Upgrade}/Main/GradeUp/Button_random", "wait 3",
            "show DialogRoot", $"tap {Upgrade}/Main/GradeUp/Button_active", "wait 3", $"show {Active}", $"tap {Active}/Close", "wait 1",
            $"tap {Upgrade}/Main/GradeUp/Button_random", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)", "quit"]);
        int shown = output.IndexOf("Main\n  Main\n    Scroll View");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var views = output.Substring(shown).Split("\nDialogRoot\n");
        Assert.Contains("Name: \"Hornet\"\n            Type: \"Mk.I\"\n            Lv: \"Lv.1\"", views[0]);
        Assert.DoesNotContain("Phantom", views[0]);
        Assert.Contains("Text: \"<color=#99FFFF>2</color>/1\"", views[0]);
        Assert.Contains("Name: \"Hornet\"\n                Type: \"Mk.I\"\n                Lv: \"Lv.2\"", views[1]);
        Assert.Contains("Name: \"Mk.I Hornet\"\n      Exp: \"20/200\"\n      Lv: \"Lv.2\"", views[1]);
        Assert.Contains("NextLvDesc: \"下一级提升: Damage +11%\"", views[1]);
        Assert.Contains("Name: \"Phantom\"\n                Type: \"Mk.I\"\n                Lv: \"Lv.0\"\n                Slider\n                UnActiveTag", views[1]);
        Assert.Contains("GradeUp\n        Button_active\n        Cost\n          Mat\n            Text: \"<color=#99FFFF>1</color>/1\"", views[1]);
        Assert.Contains("TextName: \"Phantom\"\n      TextType: \"Mk.I\"\n      TextAtt: \"Evasion +5%\"", views[1]);
        Assert.Contains("Text: \"时间水晶不足，可前往材料工厂进行生产\"", views[1]);
    }

    // A chip can be graded up unless it is food for other chips (is_dog_food).
    [Fact]
    public void ChipGradeUp_OnlyForChipsThatAreNotFood()
    {
        var chips = new DataFleetChip();
        chips.Init(new Dictionary<int, cfg_team_chip>
            {
                [301] = new cfg_team_chip { id = 301, slot = 1, quality = 2, max_level = 15, name = "Alpha-Core", captain_group = "" },
                [401] = new cfg_team_chip { id = 401, slot = 1, quality = 1, max_level = 1, name = "Food", captain_group = "", is_dog_food = 1 },
            }, new List<cfg_team_chip_attribute>(), new Dictionary<int, cfg_team_chip_food>(), new List<cfg_team_chip_lv>(),
            new Dictionary<int, cfg_team_chip_material_cost>(), new Dictionary<int, cfg_team_chip_material_exchange>(), new Dictionary<int, cfg_team_chip_reform_cost>());
        Assert.True(chips.CheckGradeUp(301, 1));
        Assert.False(chips.CheckGradeUp(401, 1));
    }

    // The fleet frame's empty combat system opens the choice of the player's unlocked combat systems (two, from
    // getAutonomousFleetIntellectInfo); select puts the first on the fleet, and it moves to the banner with the fleet's mark.
    // Back in the frame, the fleet's combat system shows its name, and its tips button opens its detail (_D_Top_CombatItemDetail).
    [Fact]
    public void CombatSystemIsChosenForTheFleet()
    {
        const string Choose = "DialogRoot/_D_Top_SelectCombatSystem(Clone)/Main/Main";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"tap {Fleet}/ButtonFleetChip", "wait 1",
            "show DialogRoot/_D_FleetFrame(Clone)/Tab", "tap DialogRoot/_D_FleetFrame(Clone)/Tab/CombatEmpty/Button", "wait 1", $"show {Choose}",
            $"tap {Choose}/Scroll View/Viewport/Content/_FleetCombatItem(Clone)/ButtonSelect", "wait 1", $"show {Choose}", "key escape", "wait 1",
            "tap DialogRoot/_D_FleetFrame(Clone)/Tab/CombatSystem/ButtonTips", "wait 1", "show DialogRoot/_D_Top_CombatItemDetail(Clone)", "quit"]);
        int shown = output.IndexOf("Main\n  Scroll View");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var frame = ChatMailTests.Shown(output, "Tab"); // no combat system yet: only the empty view shows
        Assert.Contains("\n  CombatEmpty\n", frame);
        Assert.DoesNotContain("\n  CombatSystem\n", frame);
        var views = output.Substring(shown).Split("\nMain\n");
        Assert.Contains("Name: \"Mk.I Hornet\"", views[0]);
        Assert.Contains("Name: \"Mk.I Aegis\"", views[0]);
        Assert.Contains("Banner\n    Icon\n      Icon\n      FleetBack\n        FleetText: \"1\"\n    Name: \"Mk.I Hornet\"", views[1]);
        Assert.Equal(1, views[1].Split("_FleetCombatItem(Clone)").Length - 1);
        var detail = ChatMailTests.Shown(output, "_D_Top_CombatItemDetail(Clone)");
        Assert.Contains("Name: \"Mk.I Hornet\"", detail);
        Assert.Contains("NextLvDesc: \"下一级提升: Damage +8%\"", detail);
    }

    // At command center level 9 the fleet's power tip offers the rename: an empty name is refused with the game's tip, a
    // name is sent (changeTeamName) and the fleet tab shows it.
    [Fact]
    public void FleetIsRenamedFromCommandCenterLevel9()
    {
        const string Name = "DialogRoot/_D_ChangeFleetName(Clone)/Main";
        int port = StartTests.ServerWith("getBuildingInfo.json", "\"building_type\":10,\"building_level\":1", "\"building_type\":10,\"building_level\":9");
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"tap {Fleet}/PowerTip/Button", "wait 1",
            "tap DialogRoot/_D_SetFleetInfo(Clone)/Inf/ButtonName", "wait 1", $"tap {Name}/Button/saveBtn", "wait 1", "show Alert",
            "tap Alert/AlertOK(Clone)/Main/Button/Button", $"type {Name}/Input/Text Aurora", $"tap {Name}/Button/saveBtn", "wait 1",
            $"show {Fleet}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"舰队名不能为空\"", ChatMailTests.Shown(output, "Alert"));
        Assert.Contains("Text_Tab1: \"Aurora\"", ChatMailTests.Shown(output, "_D_Fleet(Clone)"));
    }
}
