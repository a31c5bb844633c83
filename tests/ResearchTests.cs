using System.Collections.Generic;
using System.Reflection;
using HotFix.UI;
using Xunit;

// Research: the tech center (its tech list, research, the queue and the robot's speed-up), the robot talent, the commander.
public class ResearchTests
{
    static cfg_tech Tech(int tid, int ttype, int tlv, string blvneed, int tidneed = 0) =>
        new cfg_tech { tid = tid, ttype = ttype, tlv = tlv, blvneed = blvneed, tidneed = tidneed, totalstep = 2 };

    // A tech is unlocked when the building named in blvneed ("pos|level") has that level and its tidneed is finished;
    // the center's level lists the techs it unlocks, and a type's first level is offered first.
    [Fact]
    public void TechUnlock_NeedsTheCentersLevelAndThePreviousTech()
    {
        Cfg.Tech.Init(new Dictionary<int, cfg_tech>
        {
            [1001] = Tech(1001, 1000, 1, "6|1"), [1002] = Tech(1002, 1000, 2, "6|1", 1001),
            [12001] = Tech(12001, 12000, 1, "6|10"),
        });
        Singleton<BuildingInfo>.Instance.InitBuildInfos(new List<P_BuildingInfo> { new P_BuildingInfo { building_pos = 6, building_type = 6, building_level = 5 } }, null);
        var tech = Singleton<TechInfo>.Instance;
        Assert.True(tech.IsUnlock(1001));
        Assert.False(tech.IsUnlock(1002)); // 1001 not finished
        Assert.False(tech.IsUnlock(12001)); // center Lv.5 < 10
        Assert.Equal(new List<int> { 12001 }, Cfg.Tech.GetUnlockTech(6, 10));
        Assert.Equal(1001, tech.GetNextLvTech(1000));
        Assert.False(tech.IsAllTechFinished(BaseType.MainBase)); // the main base's center (6) still offers 1001
    }

    // The tech robot's energy points: every 10 points (rounded up, at most 5) add one upgrade_buff to its speed-up,
    // and a queue is sped up for free only when that covers the time left.
    [Theory]
    [InlineData(0, 300, false)]
    [InlineData(1, 360, true)]
    [InlineData(60, 600, true)]
    public void TalentPoints_RaiseTheRobotsSpeedUp(int points, int buff, bool coversTheQueue)
    {
        Cfg.Talent.Init(new Dictionary<int, cfg_talent> { [2001] = new cfg_talent { id = 2001, level = 1, buff = 300, upgrade_buff = 60, building_type = 6, building_level = 1 } });
        var talent = Singleton<TalentInfo>.Instance;
        talent.SetTalentInfo(new P_TalentInfo { talent = 2, id = 2001, point = points });
        Assert.Equal(buff, talent.GetTalentBuff(BuffBotType.TechRobot));
        Assert.Equal(coversTheQueue, talent.CanTechTalentSpeedUp(new P_ProduceItem { left_time = 350 }));
    }

    // The commander (the city menu's player button): its loadout pages, as many as the level's equip_num unlocks
    // (6 a page), then the next page locked with the level that opens it; the close button leaves it. Opened again the same
    // way, its portrait button lists the six default heads and the player's captains; a chosen head is sent (changeUserPhoto)
    // and the change is told. (The pages and the portrait were two runs of the same way in, the portrait's in SettingTests.)
    [Fact]
    public void CommanderShowsItsPagesAndChangesThePortrait()
    {
        const string Heads = "DialogRoot/_D_Top_ChangePlayerHead(Clone)/Main", Player = "tap CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User/ButtonPlayerInfo";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", Player, "wait 1", "show DialogRoot",
            "tap DialogRoot/_D_Commander(Clone)/__BtnClose", "wait 1", "show DialogRoot", Player, "wait 1",
            "tap DialogRoot/_D_Commander(Clone)/Button/BtnAssign", "wait 1", $"show {Heads}",
            $"tap {Heads}/Main/Scroll View/Viewport/Content/_SelectCaptainItem(Clone)/Prop/BtnUnselect", $"tap {Heads}/Button/Button",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "quit"]);
        int shown = output.IndexOf("DialogRoot\n  _D_Commander(Clone)"), closed = output.IndexOf("\nDialogRoot\n", shown + 1);
        Assert.True(shown > 0 && closed > shown, output);
        Assert.DoesNotContain("Exception", output);
        var dialog = output[shown..closed];
        Assert.Contains("TextName: \"Commander\"", dialog);
        Assert.Equal(3, dialog.Split("Btn_style(Clone)").Length - 1);
        Assert.Contains("Text: \"Lv.2\n开启\"", dialog);
        Assert.DoesNotContain("_D_Commander", ChatMailTests.Shown(output, "DialogRoot"));
        var list = ChatMailTests.Shown(output, "Main");
        Assert.Equal(9, list.Split("_SelectCaptainItem(Clone)").Length - 1); // six heads, two captains and a blank to fill the row
        Assert.Contains("TextName: \"Reed\"", list);
        Assert.Contains("更换指挥官形象成功", output);
    }

    const string Center = "DialogRoot/_D_TechCenter(Clone)";

    // The tech center from its building: the unlocked techs with the player's steps; the robot is enabled (openTalent),
    // a tech is researched (produceTech) and its queue shows it; the robot speeds it up for 3 of its energy points
    // (techTalentAcc) and the harvest finishes the level (gainTech); charging the robot costs 100 gold (chargeTalent);
    // in the tree a tech whose center level is not reached is locked, and a tech's tip shows its level; escape leaves.
    [Fact]
    public void TechCenterResearchesATech()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_006/Building_006_0/Building_006_0_0",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 1",
            $"show {Center}/Tab_2/Study",
            $"tap {Center}/Tab_2/Banner/ButtonPower/ButtonLvUp",
            $"tap {Center}/Tab_2/Study/Scroll View/Viewport/Content/_TechListItem(Clone)/Busy/Btn_02",
            "tap DialogRoot/_D_Top_Research(Clone)/Main/Btn/Button", "wait 1",
            $"show {Center}/Tab_2/Studying",
            $"tap {Center}/Tab_2/Studying/TopInf/Busy/BtnFreeSpeedup",
            $"tap {Center}/Tab_2/Studying/TopInf/Busy/BtnHarvest", "wait 1",
            "show MessageRoot/TechHint(Clone)",
            $"tap {Center}/Tab_2/Banner/ButtonPower/ButtonPower",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1",
            $"show {Center}/Tab_2/Banner/Inf_01", $"show {Center}/__BtnRecharge",
            $"tap {Center}/Btn_Tab3", $"show {Center}/Tab_3/Main",
            $"tap {Center}/Tab_3/Main/Viewport/ContentAll/Content/_TechTreeItem(Clone)", "wait 1",
            $"show {Center}/Tab_3/Tips", "key escape", "wait 1", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("failed", output);
        Assert.Contains("TextTechName: \"晶体开采 Lv.2\"\n            TextTechDesc: \"晶体产量提高10%\"\n            TextTechStep: \"研究进度: 1/2\"", output);
        Assert.Contains("TextTechName: \"金属冶炼 Lv.1\"", output);
        Assert.Contains("Studying\n  TopInf\n    Busy\n      TextTechStep: \"研究进度: 1/2\"", output);
        Assert.Contains("BtnFreeSpeedup", output);
        Assert.Contains("TextName: \"Lv.2晶体开采(2/2)\"", output);
        Assert.Contains("TextPower: \"能量点数:20/50\"", output);
        Assert.Contains("__BtnRecharge: \"400\"", output);
        Assert.Contains("Text: \"舰船攻击\"\n          Lv: \"Lv.1\"\n          Lock", output); // its center level (10) not reached
        Assert.Contains("TextName: \"Lv.2 晶体开采\"", output.Substring(output.LastIndexOf("Tips")));
        Assert.DoesNotContain("_D_TechCenter", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    // Tactics: the main menu's sect button opens the sects' recommended lineups (getShipTeamHotInfo) with the sects they
    // combine; the right arrow turns to the next lineup; the player's own captains are marked; escape leaves.
    [Fact]
    public void SectStrategyTurnsItsLineups()
    {
        const string sect = "DialogRoot/_D_SectStrategy(Clone)/Main_01";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Show2nd",
            "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Sect", "wait 1",
            $"show {sect}/Text", $"show {sect}/Inf_01/01", $"tap {sect}/ButtonRight", "wait 1", $"show {sect}/Inf_01/01",
            "key escape", "wait 1", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("01\n    Text: \"Sect 1\"\n  02\n    Text: \"Sect 2\"", output);
        Assert.Contains("TextName: \"Reed\"\n      ImageHave", output);
        Assert.Contains("TextName: \"Vega(专属)\"", output);
        Assert.DoesNotContain("_D_SectStrategy", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    // A lineup whose first ship has no captain shows that slot empty and the later ships in their own slots.
    [Fact]
    public void SectStrategyShowsTheShipsAfterACaptainlessOne()
    {
        const string sect = "DialogRoot/_D_SectStrategy(Clone)/Main_01";
        int port = StartTests.ServerWith("getShipTeamHotInfo.json", "{\"captain_id\":1001,", "{\"captain_id\":0,");
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Show2nd",
            "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Sect", "wait 1", $"show {sect}/Inf_01", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("TextName: \"Reed\"", output);
        Assert.Contains("TextName: \"Vega\"", output);
    }

    // Tech clone, from a ship of the shipyard (its airship's clone button, red-pointed while one can be activated): the
    // ship's clones with their conditions' progress; the one whose condition holds is activated (openShipTechClone) and
    // its bonus sums at the top, the one not reached offers no button; the close button leaves it.
    [Fact]
    public void TechCloneActivatesTheCloneWhoseConditionHolds()
    {
        const string clone = "DialogRoot/_D_Top_TechClone(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_008/Building_008_0/Building_008_0_0",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1",
            "tap DialogRoot/_D_Shipyard(Clone)/Tab_Idle/Scroll View/Viewport/Content/_ShipyardItemIdle(Clone)/Bg", "wait 1",
            "tap DialogRoot/_D_Airship(Clone)/_D_Airship02/Button1/02", "wait 1", $"show {clone}/Main/Main",
            $"tap {clone}/Main/Main/Viewport/Content/_TechCloneItem(Clone)/Button/Button", "wait 1", $"show {clone}/Main",
            $"tap {clone}/CloseButton", "wait 1", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Button\n          Button\n        Name: \"导弹克隆 (2/1)\"", output);
        Assert.Contains("UnActive\n            Text: \"未达成\"\n        Name: \"护盾克隆 (0/2)\"", output);
        var after = output.Substring(output.LastIndexOf("TopInf"));
        Assert.Contains("power: \"制空秒伤: <Color=#00ff66ff>+100</Color>\"", after);
        Assert.Contains("Actived\n            Text: \"已激活\"\n          Button\n          Name: \"导弹克隆 (2/1)\"", after);
        Assert.DoesNotContain("_D_Top_TechClone", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    static cfg_ship_tech_clone Clone(string id, int type, int pro, string condition) =>
        new cfg_ship_tech_clone { id = id, type = type, pro_id = pro, ship_id = 10100201, condition = condition };

    // A clone's ship condition ("200,ship type,quality,count") counts the player's ships of that type and quality; an
    // activated clone ("type|pro_id" in the ship's tech_clone) shows with its type's next level, not before.
    [Fact]
    public void TechClone_ShipConditionCountsTheShipsAndTheNextLevelFollowsTheActive()
    {
        Cfg.ShipTechClone.Init(new Dictionary<string, cfg_ship_tech_clone>
        {
            ["a0"] = Clone("a0", 1, 0, "200,2,2,1"), ["a1"] = Clone("a1", 1, 1, "200,2,2,2"), ["b0"] = Clone("b0", 2, 0, "200,1,3,1"),
        });
        var yard = Singleton<ShipYardInfo>.Instance;
        var ship = new P_ShipInfo { ship_id = 10100201, type = 2, qua = 2 };
        typeof(ShipYardInfo).GetField("_info", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(yard, new P_ShipYardInfo
        {
            all_ships = new List<P_ShipInfo> { ship, new P_ShipInfo { ship_id = 10100301, type = 2, qua = 1 }, new P_ShipInfo { ship_id = 10100101, type = 1, qua = 2 } },
            team_names = new List<P_ShipTeamInfo>(),
        });
        yard.RebuildCacheShips();
        var shown = yard.RefreshShowTechClone(10100201);
        Assert.Equal(2, shown.Count);
        Assert.DoesNotContain("a1", shown.Keys);
        Assert.Equal(TechCloneStateType.Unlock, yard.GetTechCloneState("a0"));
        Assert.Equal(TechCloneStateType.Lock, yard.GetTechCloneState("b0"));
        Assert.Equal(1, yard.GetTechCloneFinishState("a0"));
        Assert.True(yard.CheckHasTechCloneUnlock(10100201));
        ship.tech_clone = "1|0";
        Assert.Contains("a1", yard.RefreshShowTechClone(10100201).Keys);
        Assert.Equal(TechCloneStateType.Actived, yard.GetTechCloneState("a0"));
        Assert.Equal(TechCloneStateType.Lock, yard.GetTechCloneState("a1")); // 1 of 2 ships
        Assert.False(yard.CheckHasTechCloneUnlock(10100201));
    }

    // Tactic points from the tech (the second server: the commander's state has its glory): with every tech the center
    // unlocks finished, the center offers them (_D_Top_GetTacticPoint) with its two costs against the player's stock;
    // starting (productNationTacticalByTech) takes 1000 alloy and 100 energy and shows the hour counting down.
    [Fact]
    public void FinishedTechCenterProducesTacticPoints()
    {
        const string dialog = "DialogRoot/_D_Top_GetTacticPoint(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, ["tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer",
            "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer", .. StartTests.SignIn,
            "wait 8", "tap City/Scene/MainBuildings/Building_006/Building_006_0/Building_006_0_0",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_01/BtnEnter", "wait 1",
            $"show {dialog}", $"tap {dialog}/Main/NormalView/ButtonStart", "wait 1", $"show {dialog}/Main", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"合金\"\n        Text_Need: \"1000\"\n        Text_Have: \"5000\"", output);
        Assert.Contains("TextDesc: \"预计可获得10战术值\"\n    NormalView\n      TextOriginTime: \"原始升级时间: 01:00:00\"", output);
        var started = output.Substring(output.LastIndexOf("Main\n"));
        Assert.Contains("Text_Have: \"4000\"", started);
        Assert.Contains("Text_Have: \"1900\"", started);
        Assert.Matches("ConstructingView\\s+Slider\\s+TextLeftTime: \"00:59:5\\d\"", started);
    }

    // The building queue's tap opens the tactic points by building when the state has its glory (the second server), every
    // building and mine field of the main base is at its highest config level (2) and the center stands at its first limit
    // mission's level (20 for 20130): the mine fields are counted by their positions (101, 201, 301 on).
    [Fact]
    public void MainBaseAtItsLimitProducesTacticPointsByBuilding()
    {
        const string dialog = "DialogRoot/_D_Top_GetTacticPoint(Clone)";
        int port = StartTests.ServerWith("2/getBuildingInfo.json", "\"building_level\":1}", "\"building_level\":2}",
            ("2/getBuildingInfo.json", "\"building_level\":0}", "\"building_level\":2}"),
            ("2/getBuildingInfo.json", "\"building_type\":10,\"building_level\":2}", "\"building_type\":10,\"building_level\":20}"));
        var output = StartTests.Run(port, ["tap pfb_Login(Clone)/Canvas/Main_01/Login/CurrentChoosedServer",
            "tap DialogRoot/_D_ServerList(Clone)/Main/Scroll View/Viewport/Content/ServerListItem(Clone)/SwitchServer", .. StartTests.SignIn,
            "wait 8", "tap CityUIRoot(Clone)/pfb_CityOutline(Clone)/BtnList/BtnBuildingTeam", "wait 1",
            $"show {dialog}", $"tap {dialog}/Main/NormalView/ButtonStart", "wait 1", $"show {dialog}/Main", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"合金\"\n        Text_Need: \"2000\"\n        Text_Have: \"5000\"", output);
        Assert.Contains("TextDesc: \"预计可获得20战术值\"\n    NormalView\n      TextOriginTime: \"原始升级时间: 02:00:00\"", output);
        var started = output.Substring(output.LastIndexOf("Main\n"));
        Assert.Contains("Text_Have: \"3000\"", started);
        Assert.Contains("Text_Have: \"1800\"", started);
        Assert.Matches("ConstructingView\\s+Slider\\s+TextLeftTime: \"01:58:5\\d\"", started);
    }
}
