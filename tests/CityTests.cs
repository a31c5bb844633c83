using System;
using System.IO;
using System.Threading;
using Xunit;

// The city: the restart after an error alert, its buildings' rules (its clean start and the re-login are checked with the login:
// StartTests.LoginEntersTheCityLogsOutAndInAgain).
public class CityTests
{
    // the sign-in, with time for the login screen on a loaded machine
    internal static readonly string[] SignIn = ["wait 4", .. StartTests.SignIn];

    // Tapping the command center opens its menu; its upgrade (_D_Top_Building) sends doBuildingLvUp: the reply's cost comes
    // off the top bar and the building queue shows it. Reopened, its speed-up asks the league's help, then opens
    // _D_SelectSpeedUp: an item (_D_Top_SpeedUpComplex, useAccTimeItemMutiple) takes a minute off, gold finishes it
    // (BuildingLvUpNowCharge): the gold comes off, the queue is idle and the building stands at level 2.
    [Fact]
    public void BuildingUpgradeAndSpeedUps()
    {
        const string building = "City/Scene/MainBuildings/Building_010/Building_010_0/Building_010_0_0",
            lvUp = "CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnLvUp",
            speedUp = "DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/ConstructingView/BtnSpeedup",
            select = "DialogRoot/_D_SelectSpeedUp(Clone)/Main/";
        var output = StartTests.Run(StartTests.ServerPort, [.. SignIn, "wait 10", "tap " + building, "wait 1", "tap " + lvUp, "wait 2",
            "show DialogRoot", "tap DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/NormalView/BtnLvUp", "wait 2",
            "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/Nub", "show CityUIRoot(Clone)/pfb_CityOutline(Clone)/BtnList",
            "tap " + building, "wait 1", "tap " + lvUp, "wait 2", "tap " + speedUp, "wait 1", "tap " + speedUp, "wait 2",
            "show " + select + "Banner", "tap " + select + "List2/ScrollView/Viewport/Content/SelectSpeedUpItem(Clone)/BtnItem/UseBtns/BtnUseItem",
            "wait 1", "tap DialogRoot/_D_Top_SpeedUpComplex(Clone)/Main/Button/BtnUse", "wait 2", "show " + select + "Banner",
            "tap " + select + "List1/01/GoldButton", "wait 1", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 3",
            "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/Money", "show CityUIRoot(Clone)/pfb_CityOutline(Clone)/BtnList",
            "show CityUIRoot(Clone)/CityBuildingUI/LvRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("failed", output);
        Assert.Contains("Text_Title: \"Lv.1 指挥中心\"", output);
        Assert.Contains("Text_01: \"合金\"\n                  Text_02: \"1000\"\n                  Text_03: \"5000\"", output);
        Assert.Contains("TextMetal: \"4000\"", output);
        Assert.Contains("TextEnergy: \"1500\"", output);
        Assert.Contains("TextName: \"指挥中心\"", output);
        Assert.Contains("NameText: \"指挥中心 Lv.1 -> Lv.2\"\n  Slider\n    TimeText: \"00:08:", output);
        Assert.Contains("TimeText: \"00:07:", output);
        Assert.Matches("TextGold: \"4[0-9][0-9]\"", output); // the gold the dialog priced the time left at
        Assert.Contains("BtnBuildingTeam\n    PFB_idle\n    TextState: \"空闲中\"", output.Substring(output.LastIndexOf("BtnList")));
        Assert.Contains("pfb_BuildingUILv(Clone): \"2\"", output);
    }

    // A building queue with no free VIP window (do_free false): the item speed-up still lets as many items as the time left
    // needs (600 s of 1-minute items: both held), not just one.
    [Fact]
    public void BuildingSpeedUpWithoutAFreeWindowTakesSeveralItems()
    {
        const string building = "City/Scene/MainBuildings/Building_010/Building_010_0/Building_010_0_0",
            lvUp = "CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnLvUp",
            speedUp = "DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/ConstructingView/BtnSpeedup",
            use = "DialogRoot/_D_Top_SpeedUpComplex(Clone)/Main/UsePart";
        int port = StartTests.ServerWith("doBuildingLvUp.json", "\"do_free\":true", "\"do_free\":false");
        var output = StartTests.Run(port, [.. SignIn, "wait 10", "tap " + building, "wait 1", "tap " + lvUp, "wait 2",
            "tap DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/NormalView/BtnLvUp", "wait 2",
            "tap " + building, "wait 1", "tap " + lvUp, "wait 2", "tap " + speedUp, "wait 1", "tap " + speedUp, "wait 2",
            "tap DialogRoot/_D_SelectSpeedUp(Clone)/Main/List2/ScrollView/Viewport/Content/SelectSpeedUpItem(Clone)/BtnItem/UseBtns/BtnUseItem",
            "wait 1", $"tap {use}/Btn_add", "wait 1", $"show {use}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.True(output.Contains("Text_get2: \"总计加速 00:02:00\""), output);
    }

    // At commander level 20 (second queue unlocked, not bought) with the queue busy on the command center, the warehouse's upgrade
    // shows the queues: the second is the commercial queue's offer (its buy button), with no speed-up button of its own.
    [Fact]
    public void BusyQueueShowsTheSecondQueuesOfferWithoutASpeedUp()
    {
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":20,");
        const string entry = "CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnLvUp",
            lvUp = "DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/NormalView/BtnLvUp";
        var output = StartTests.Run(port, [.. SignIn, "wait 10", "tap City/Scene/MainBuildings/Building_010/Building_010_0/Building_010_0_0",
            "wait 1", "tap " + entry, "wait 2", "tap " + lvUp, "wait 2",
            "tap City/Scene/MainBuildings/Building_030/Building_030_0/Building_030_0_0", "wait 1", "tap " + entry, "wait 2",
            "show DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/new", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("01\n    Text_name: \"指挥中心\"", output);
        Assert.Contains("02\n    Text_name: \"商用建造队列\"\n    Img_icon\n    BuyButton\n    DescText: \"购买一个额外的建筑建造队列\"", output);
    }

    // Building on a free place: the metal field 102 (level 0) opens on a tap (unlockBuilding) and stands at level 1.
    // Collecting: the command center's tax tab (where a field's resource tip leads) collects (gainTax) and the top bar's
    // counts grow by the reply's resources. Not enough metal for the warehouse's upgrade: the game's resource dialog.
    [Fact]
    public void BuildOnAFreePlaceAndCollect()
    {
        const string lvRoot = "show CityUIRoot(Clone)/CityBuildingUI/LvRoot";
        var output = StartTests.Run(StartTests.ServerPort, [.. SignIn, "wait 10", lvRoot,
            "tap City/Scene/MetalFields/Building_102/Building_102_0/Building_102_0_0", "wait 2", lvRoot,
            "tap City/Scene/MainBuildings/Building_010/Building_010_0/Building_010_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 2",
            "tap DialogRoot/_D_CommandCenter(Clone)/Tab_2/Button/ButtonHarvest", "wait 2", "show DialogRoot/_D_CommandCenter(Clone)/Tab_2/Main_02/07",
            "key escape", "wait 1", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/Nub",
            "tap City/Scene/MainBuildings/Building_030/Building_030_0/Building_030_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnLvUp", "wait 2",
            "tap DialogRoot/_D_Top_Building(Clone)/Main/CanUpLevel/NormalView/BtnLvUp", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("failed", output);
        var levels = output.Split("LvRoot\n");
        Assert.Equal(levels[1].Split("pfb_BuildingUILv(Clone): \"1\"").Length, levels[2].Split("pfb_BuildingUILv(Clone): \"1\"").Length - 1);
        Assert.Contains("07\n  Text_Res1: \"1000\"\n  Text_Res2: \"400\"\n  Text_Res3: \"200\"", output); // the fields' output an hour
        Assert.Contains("Inf_01\n    Text: \"指挥官，您的金属不足！", output); // the warehouse's level 2 needs 100000 metal
        Assert.Contains("TextMetal: \"6000\"\n  02\n    TextCrystal: \"5800\"\n  03\n    TextEnergy: \"2400\"", output);
    }

    // An exception in the city (a reply the code can't parse: the building team's recommended place) shows the error alert;
    // its OK logs out to the login screen.
    [Fact]
    public void ErrorAlertOkRestartsToTheLoginScreen()
    {
        var replies = Directory.CreateTempSubdirectory("replies").FullName;
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "replies")))
            File.Copy(file, Path.Combine(replies, Path.GetFileName(file)));
        File.WriteAllText(Path.Combine(replies, "getRecommendBuildingList.json"), "[1,\"x\"]"); // not the place (an int) the code parses
        int port = StartTests.FreePort();
        new Thread(() => GameServer.Main(new[] { port.ToString(), replies })) { IsBackground = true }.Start();
        var output = StartTests.Run(port, [.. SignIn, "wait 10",
            "tap CityUIRoot(Clone)/pfb_CityOutline(Clone)/BtnList/BtnBuildingTeam", "wait 2", "show AlertError(Clone)", "tap AlertError(Clone)/Btn_Ok",
            "wait 5", "show pfb_Login(Clone)", "quit"]);
        Assert.Contains("AlertError(Clone)\n  Text: \"System.FormatException", output);
        Assert.Contains("pfb_Login(Clone)\n  Canvas", output);
        Assert.Contains("ButtonStartGame", output);
    }

    // A building's place: its type plus 1000 per base, found only where its config rows stand; a resource field's level
    // rows are its type's (pos / 100).
    [Fact]
    public void BuildingPlaceLookup()
    {
        var building = new DataBuilding();
        building.Init([new cfg_lv_building { building_type = 8, place = 0, building_level = 1 },
            new cfg_lv_building { building_type = 8, place = 1, building_level = 1 },
            new cfg_lv_building { building_type = 1, place = 0, building_level = 2 }], [], new());
        Assert.Equal(8, building.GetBuildingPosByBaseTBuildT(0, BuildingType.ShieldBuilding));
        Assert.Equal(1008, building.GetBuildingPosByBaseTBuildT(1, BuildingType.Shipyard));
        Assert.Contains("find no pos = 2008", Assert.Throws<Exception>(() => building.GetBuildingPosByBaseTBuildT(2, 8)).Message);
        Assert.Equal(2, building.GetData(102, 2).building_level);
        Assert.Null(building.GetData(102, 3));
        Assert.Equal(1, building.GetBuildingTypeByPos(102));
        Assert.Equal(8, building.GetBuildingTypeByPos(1008));
    }

    // A building's activation: one met group of its unlock conditions (';' between groups) opens it; with every group short
    // of the commander's level it stays closed and tells the first group's need.
    [Fact]
    public void BuildingActiveTipStaysWhileEveryUnlockGroupFails()
    {
        Singleton<PlayerInfo>.Instance.CreateEmpty();
        Singleton<BuildingInfo>.Instance.InitBuildInfos([new P_BuildingInfo { building_pos = 102 }], null);
        Cfg.Building.UnlockData[102] = new cfg_building_unlock { unlock_condition = "1|30;1|40", unlock_item = "" };
        var manager = (_BuildingManager)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(_BuildingManager));
        Assert.Equal("需要指挥官30级解锁", manager.GetBuildingActiveTip(102));
    }

    // A building bar's guide bubble on its speed-up, removed when its guide step ends, shows again when the step comes back.
    [Fact]
    public void SpeedUpBubbleShowsAgainAfterItWasRemoved()
    {
        var button = new UnityEngine.GameObject("speedup").AddComponent<UnityEngine.UI.Button>();
        var bubble = new S_SpeedUpBubble(button, ProgressBarType.Build, 10);
        bubble.AddEffect();
        bubble.RemoveEffect();
        bubble.AddEffect();
        UnityEngine.EngineLoop.Frame();
        Assert.Equal(1, button.transform.childCount);
        Assert.True(button.transform.GetChild(0).gameObject.activeSelf);
    }
}
