using System;
using Xunit;

// Missions: the task bar on the bottom menu opens the mission dialog (getUserMission's main and branch missions, cfg_mission
// rows); a finished one's reward is claimed (getMissionReward) and the chapter it ends shows, whose button runs the chapter's
// guide flow to the stages. A mission's go button runs its click flow: a talk (_D_NoviceBoot) and then the dialog it names.
public class MissionTests
{
    static void Has(string output, string text) => Assert.True(output.Contains(text), text + "\n---\n" + output);

    const string Bar = "Loading/pfb_MainMenuBottom/Canvas/Menu/Bars/TaskBar/Root/Mask/Main/Image";
    const string Principal = "DialogRoot/_D_Mission(Clone)/Main/PrincipalLine/ScrollView_Main/Viewport/Content/ItemMission(Clone)";
    static readonly string[] OpenAndClaim = { "wait 8", $"show {Bar}/Mid", $"tap {Bar}/Head/Btn_OpenMissionDia", "wait 1", "show DialogRoot/_D_Mission(Clone)/Main",
        "tap DialogRoot/_D_Mission(Clone)/Btn_Tap/Btn_Tab1", "wait 1", "show DialogRoot/_D_Mission(Clone)/Main", $"tap {Principal}/BtnGet", "wait 2" };

    [Fact]
    public void MissionsListClaimAndEndTheChapter()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenAndClaim, "show DialogRoot/_D_ChapterFinished(Clone)",
            "tap DialogRoot/_D_ChapterFinished(Clone)/Main/Bg/Button", "wait 2",
            "show DialogRoot/_D_Stages(Clone)/Scroll View", "tap DialogRoot/_D_Stages(Clone)/Scroll View/Viewport/Content/_StageItem_Row(Clone)/StageItem(Clone)/Normal/Button",
            "wait 1", "show DialogRoot/_D_StageDetail(Clone)/Monst_rebel", "quit"]);
        Assert.False(output.Contains("Exception"), output);
        // the bar shows the first main mission; the dialog opens on the branch tab (a branch reward waits)
        Has(output, "Text_desc: \"Build the base");
        Has(output, "Desc: \"Collect metal\"\n            BtnGet");
        // an unfinished mission offers its go button, not a claim (ItemMission shows one of the two)
        Has(output, "Desc: \"Clear stage 2 <Color=#00FF66FF>1</Color>/2\"\n            Btn_Forward");
        Has(output, "Desc: \"Beat the rebels <Color=#00FF66FF>0</Color>/1\"\n            Desc2: \"<Color=#2e8ac7ff>Win the first stage</Color>\"\n            Btn_Forward");
        Has(output, "ChapterName\n        Text: \"Chapter 1\"");
        // the claim: 50 gold (item 10), and the reply's chapter 3 ends chapter 1
        Has(output, "Title: \"Chapter 1完成\"");
        Has(output, "__BtnRecharge: \"550\""); // the player's 500 gold and the reward's 50
        // the chapter's guide flow (22|3) opens the stages; the open stage's tap shows its detail (its first-win reward)
        Has(output, "Text: \"1-1\"");
        Has(output, "Text_Title: \"1-2 <Color=#FFCC00>(推荐战力:1200)</Color>\"");
        Has(output, "Text: \"氪晶\"\n              TextCount: \"x30\"");
    }

    // The task bar's finished first mission opens the accomplished dialog with its reward; its button claims it
    // (getMissionReward), which ends chapter 1.
    [Fact]
    public void TaskBarClaimsItsFinishedMission()
    {
        const string Done = "DialogRoot/_D_MissionAccomplished(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", $"tap {Bar}", "wait 1", $"show {Done}",
            $"tap {Done}/Main/ButtonGet", "wait 2", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Has(output, "TextDesc: \"Build the base\"\n    Text_Title: \"完成任务\"");
        Has(output, "CountText: \"x50\"\n            NameText: \"氪晶\"");
        var last = ChatMailTests.Shown(output, "DialogRoot");
        Assert.DoesNotContain("_D_MissionAccomplished", last);
        Has(last, "Title: \"Chapter 1完成\"");
        Has(last, "__BtnRecharge: \"550\"");
    }

    // The go button runs the mission's click flow: a talk whose lines go on tap by tap, then the stages button highlighted
    // (18|31) and the flow waiting until the player opens the stages with it (17|3).
    [Fact]
    public void GoButtonTalksAndHighlightsTheStagesButton()
    {
        const string talk = "DialogRoot/_D_NoviceBoot(Clone)", Stages = "Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Stages";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenAndClaim, "key escape", "wait 1",
            "show DialogRoot/_D_Mission(Clone)/Main", $"tap {Principal}/Btn_Forward", "wait 3", $"show {talk}", $"tap {talk}/Btn_Mask", "wait 1",
            $"show {talk}", $"tap {talk}/Btn_Mask", "wait 1", "show DialogRoot", $"show {Stages}", $"tap {Stages}", "wait 2", "show DialogRoot", "quit"]);
        Assert.False(output.Contains("Exception"), output);
        // after the claim the list holds chapter 3's mission, whose click is 2|1|2,18|31,17|3
        Has(output, "Desc: \"Grow the fleet\"\n            Btn_Forward");
        Has(output, "Text_Title: \"Adjutant\"\n  Text_Content: \"Commander, rebels were seen near the base.\"");
        Has(output, "Text_Content: \"Open the star map and drive them off.\"");
        Has(output, "\nDialogRoot\nButton_Stages\n  PFB_Guide_Finger_circular(Clone)\n"); // the talk closed, the button highlighted
        var last = output.Substring(output.LastIndexOf("DialogRoot\n", StringComparison.Ordinal));
        Has(last, "_D_Stages(Clone)");
    }

    // The mission dialog's milepost tab (icon 33): the nodes of cfg_milestone_desc, the first open with both tasks done
    // (getUserMileStoneInfo) and its reward claimed (getMilestoneReward); the second node not reached yet shows its tasks as
    // not open, and its claim button stays off.
    [Fact]
    public void MilepostShowsItsNodesAndClaimsAReward()
    {
        const string Tab = "DialogRoot/_D_Mission(Clone)/Main/Milepost";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", $"tap {Bar}/Head/Btn_OpenMissionDia", "wait 1",
            "tap DialogRoot/_D_Mission(Clone)/Btn_Tap/Btn_Tab4", "wait 2", $"show {Tab}", $"tap {Tab}/Inf/Button", "wait 1",
            "show MessageRoot/HintReward2(Clone)", $"tap {Tab}/Scroll View/Viewport/Content/_MilepostRow(Clone)/Node(Clone)", "wait 1",
            $"show {Tab}/Inf", "key escape", "wait 1", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/Money", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Has(output, "ImageLocked\n            Text: \"Fleet builder\"");
        Has(output, "TextName: \"First steps\"\n    TextTask1: \"·Reach level 2\"\n    TextTask2: \"·Win 3 stages\"\n    TextDo1: \"已完成\"\n    TextDo2: \"已完成\"");
        Has(ChatMailTests.Shown(output, "HintReward2(Clone)"), "Text: \"x100\"");
        Has(ChatMailTests.Shown(output, "Money"), "TextGold: \"600\""); // the reward is added to the 500 the player had
        Has(ChatMailTests.Shown(output, "Inf"), "TextName: \"Fleet builder\"\n  TextTask1: \"·Build a dock\"\n  TextTask2: \"·Train 100 soldiers\"\n  TextDo1: \"未开启\"");
    }

    // A world mission (show_in_world 2) shows on the world map's menu, not in the city's lists; its button opens its detail with
    // the progress and reward, and the confirm runs its action: the map moves to the next pirate that mapSearch lists.
    [Fact]
    public void WorldMissionFindsAPirate()
    {
        const string Menu = "World/WorldWithoutCamera/pfb_WorldMainMenu", Detail = "DialogRoot/_D_WorldMission_WantedPirate(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 10", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6",
            $"show {Menu}/_txtWorldMission", $"tap {Menu}/MapActList/_btnWorldMission", "wait 1", $"show {Detail}", $"tap {Detail}/_BtnConfirm", "wait 3",
            $"show {Menu}/_txtPosition", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Has(output, "_txtWorldMission: \"Hunt pirates\"");
        Has(output, "_TextTitle: \"Hunt pirates\"\n  _TextDesc1: \"Pirates gather near your base\"");
        Has(output, "当前进度 : <Color=#00ff33ff>1</Color>/3");
        Has(output, "Name: \"氪晶\"\n          Text_num: \"x15\"");
        Has(output, "_txtPosition: \"坐标 [140,150]\"");
    }

    // DoCustomFlow's step string: steps split on ',', each step's type before '|'; an empty string makes no steps, a
    // type that is not a number stops the chain, and an unknown type is skipped.
    [Fact]
    public void FlowStringMakesItsSteps()
    {
        var chain = MissionUtils.CreateFlowsByString("2|1|2,22|3,99|1", 103);
        Assert.Equal(103, chain.Mid);
        Assert.Equal(2, chain.GetChildrenCount());
        Assert.IsType<G_Conversation>(chain.GetChild(0));
        Assert.Equal(22, ((GuideFlow)chain.GetChild(1)).GuideType);
        Assert.Equal(0, MissionUtils.CreateFlowsByString("").GetChildrenCount());
        Assert.Throws<FormatException>(() => MissionUtils.CreateFlowsByString("go|3"));
    }

    // A mission's progress: finished missions sort first, then main before branch, then show_seq; the branch tab groups
    // a finished one under "done" (index 0) and an open base mission under index 1.
    [Fact]
    public void MissionProgressOrdersAndGroups()
    {
        Cfg.Mission.Init(new System.Collections.Generic.Dictionary<int, cfg_mission>
        {
            [1] = new cfg_mission { tid = 1, if_main_mission = 1, show_seq = 2 },
            [2] = new cfg_mission { tid = 2, if_main_mission = 0, show_seq = 1 },
        });
        var done = new P_Mission { tid = 2, finished = 1 };
        var open = new P_Mission { tid = 1, finished = 0, do_number = 1 };
        Assert.True(MissionInfo.ComparePriority(done, open) < 0);
        Assert.True(MissionInfo.ComparePriority(open, new P_Mission { tid = 2 }) < 0);
        Assert.Equal(0, done.GetIndex());
        Assert.Equal(1, open.GetIndex());
    }
}
