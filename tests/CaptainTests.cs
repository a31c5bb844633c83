using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Captains: the captains' home from its building, recruit, training, the prison, groups, the rules of a captain's level and skills.
public class CaptainTests
{
    const string Home = "DialogRoot/_D_CaptainHome(Clone)";
    static readonly string[] ToHome = [.. StartTests.SignIn, "wait 8", "tap City/Scene/MainBuildings/Building_045/Building_045_0/Building_045_0_0", "wait 1"];

    // The home's free recruit button opens the captains not yet owned (Orion, free from commander Lv.1); recruit sends
    // summonCaptain and _D_CaptainGet shows who came. (Opening the recruit throws in DoSkillItemsAnime: it reads the last of
    // the skill slots that the art's children make, and a blank placeholder has none.)
    [Fact]
    public void RecruitBringsAFreeCaptain()
    {
        const string Recruit = "DialogRoot/_D_CaptainRecruit(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. ToHome, $"tap {Home}/BtnFreeCaptain", "wait 1", $"show {Recruit}",
            $"tap {Recruit}/Inf/IntroPanel/BtnRecruit", "wait 2", "show DialogRoot/_D_CaptainGet(Clone)", "key escape", "wait 1",
            $"show {Recruit}", "quit"]);
        int shown = output.IndexOf("_D_CaptainRecruit(Clone)\n  Hero");
        Assert.True(shown > 0, output);
        Assert.Contains("TextName: \"Orion\"", output.Substring(shown));
        Assert.Contains("Condition: \"指挥官 Lv.1 即可招募\"", output.Substring(shown));
        var got = output.Substring(output.IndexOf("_D_CaptainGet(Clone)\n  Main"));
        Assert.Contains("Text_name: \"Orion\"", got);
        Assert.Contains("Text_cidDesc: \"A destroyer captain\"", got);
        // Closing who came runs the recruit's callback once: Orion leaves the list and the next free captain shows.
        Assert.Contains("_D_CaptainRecruit(Clone)\n  Hero", got);
        Assert.Contains("TextName: \"Lyra\"", got.Substring(got.IndexOf("_D_CaptainRecruit(Clone)\n  Hero")));
    }

    // A captain's card (Reed, Lv.2, 50 of the 200 to Lv.3) trains for 100 gold after the game's question: captainTraining
    // brings him to Lv.5, where his Broadside grows, and the skill's tip shows its next grade; the card then shows Lv.5.
    [Fact]
    public void TrainingLevelsACaptainUpAndGrowsHisSkill()
    {
        const string Card = "DialogRoot/_D_Captain(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. ToHome,
            $"tap {Home}/Scroll View/Viewport/Content/_CommanderItem(Clone)/Image", "wait 1", $"show {Card}/Inf/EXP",
            $"tap {Card}/Inf/UnlockedView/TrainPanel/SyncTrain/Btn_costTrain", "wait 1", "show AlertRoot",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 3", "show DialogRoot", "key escape", "wait 2", $"show {Card}/Inf", "quit"]);
        int shown = output.IndexOf("EXP\n  Slider");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var views = output.Substring(shown);
        Assert.Contains("TextExp: \"50/200\"\n  TextLv: \"Lv.2\"", views);
        Assert.Contains("Text: \"是否花费100氪晶进行同步训练？\"", views);
        Assert.Contains("Name: \"Broadside\"", views);
        Assert.Contains("LvUpInfo: \"<Color=#ffff66ff>Lv.2:Cannon damage +8</Color>", views);
        Assert.Contains("__BtnRecharge: \"400\"", views);
        Assert.Contains("TextName: \"Lv.5 Reed\"", views.Substring(views.LastIndexOf("\nInf\n")));
    }

    // The prison's building lists the captains it holds (getPrisonInfo: Orion of Draco, Lyra of Sirius); a prisoner's
    // release asks first, and yes sends releaseCaptain: Orion leaves the list.
    [Fact]
    public void PrisonReleasesACaptain()
    {
        const string List = "DialogRoot/_D_CaptPrison(Clone)/Tab_01/List/Viewport/Content";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_050/Building_050_0/Building_050_0_0", "wait 1",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1",
            $"show {List}", $"tap {List}/PrisonItem(Clone)/Busy/Btn", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {List}", "quit"]);
        int shown = output.IndexOf("Content\n  PrisonItem(Clone)");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        var views = output.Substring(shown).Split("Content\n  PrisonItem(Clone)");
        Assert.Contains("Text_name: \"Orion\"\n      Text_ownerName: \"所属:[-]Draco\"", views[1]);
        Assert.Contains("Text_name: \"Lyra\"\n      Text_ownerName: \"所属:[-]Sirius\"", views[1]);
        Assert.Contains("Text: \"确定释放Draco的Orion舰长？\"", views[1]);
        Assert.DoesNotContain("Orion", views[2]);
        Assert.Contains("Text_name: \"Lyra\"", views[2]);
    }

    // Tapping the captains' home in the city, whose bubble tells that a captain can rank up, opens _D_CaptainHome with the
    // player's two captains (the stand-in's getCaptainInfo), the free training count, and the free recruit button (a free
    // captain at Lv.1 is not owned yet); the close button leaves it. Opened again, its group banner lists the player's groups
    // (getCaptainGroupInfo: Vanguard with Reed and Vega, Far stars whose captains are not owned); a group's detail offers its
    // full-member bonus, and activating it sends upgradeGroup: the bonus is active (Cannon damage +1%) and the next grade is
    // offered. (The home's list and the group were two runs of the same way in; one run shows both.)
    [Fact]
    public void CaptainHomeListsTheCaptainsAndAGroupActivatesItsBonus()
    {
        const string Groups = "DialogRoot/_D_CaptainGroup(Clone)", Detail = "DialogRoot/_D_CaptainGroupDetail(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. ToHome, $"show {Home}", $"tap {Home}/__BtnClose", "wait 1", "show DialogRoot",
            .. ToHome[^2..], $"tap {Home}/Banner/Button", "wait 1", $"show {Groups}",
            $"tap {Groups}/Scroll View/Viewport/Content/CaptainGroupItem(Clone)/Button", "wait 1", $"show {Detail}",
            $"tap {Detail}/Main/ScrollRect/Viewport/Content/CaptainGroupDetailItem(Clone)/Button", "wait HintWithBg(Clone)", $"show {Detail}",
            "show HintWithBg(Clone)", "quit"]);
        int home = output.IndexOf("_D_CaptainHome(Clone)\n  Scroll View"), shown = output.IndexOf("_D_CaptainGroup(Clone)\n  Scroll View");
        Assert.True(home > 0 && shown > home, output);
        Assert.DoesNotContain("Exception", output);
        var homeView = output[home..shown];
        Assert.Contains("Text_name: \"Reed\"\n          Text_lv: \"Lv.2\"", homeView);
        Assert.Contains("Text_name: \"Vega\"\n          Text_lv: \"Lv.1\"", homeView);
        Assert.Contains("Text_leftTrainTime: \"同步训练免费次数：0/3\"", homeView);
        Assert.Contains("BtnFreeCaptain", homeView);
        Assert.DoesNotContain("_D_CaptainHome", ChatMailTests.Shown(output, "DialogRoot"));
        var views = output.Substring(shown).Split("_D_CaptainGroupDetail(Clone)\n");
        Assert.Contains("TextTittle: \"Vanguard\"", views[0]);
        Assert.Contains("Text_name: \"Reed\"", views[0]);
        Assert.Contains("TextTittle: \"Far stars\"", views[0]);
        Assert.Contains("Text_name: \"Orion\"\n              Obj_notHave", views[0]);
        Assert.Contains("Condition: \"获得协战组合中的1个舰长\"\n            Button\n            DescText: \"Cannon damage +1%\"", views[1]);
        Assert.Contains("TextDesc: \"Cannon damage +<Color=#CCFF33FF>1%</Color>\"", views[2]);
        Assert.Contains("Condition: \"获得协战组合中的2个舰长\"", views[2]);
        Assert.Contains("HintWithBg(Clone): \"成功激活属性\"", views[2]);
    }

    static DataCaptain Captains()
    {
        var data = new DataCaptain();
        data.Init(new Dictionary<int, cfg_captain>
            {
                [1001] = new cfg_captain { id = 1001, upgrade_qua_medal = "10|20", skill_group = "2001,1|5|9;2002,3", skill_qua = "" },
            },
            new Dictionary<int, cfg_captain_story>(),
            new Dictionary<int, cfg_lv_captain_train> { [1] = new cfg_lv_captain_train { lv = 1, exp = 100 }, [2] = new cfg_lv_captain_train { lv = 2, exp = 200 }, [3] = new cfg_lv_captain_train { lv = 3, exp = 300 } },
            new List<cfg_captain_skill>
            {
                new cfg_captain_skill { lv = 1, id = 2001, type = 1, value = "500", attribute = "1", is_percentage = "1" },
                new cfg_captain_skill { lv = 1, id = 2002, type = 1, value = "300", attribute = "2", is_percentage = "1" },
            },
            new Dictionary<int, cfg_skill_tips>(), new Dictionary<int, cfg_captain_temporary_card>());
        return data;
    }

    // A skill unlocks at the first level of its skill_group entry and grows a grade at each later level listed; a skill
    // the captain lacks never unlocks (9999).
    [Theory]
    [InlineData(2001, 4, 1)]
    [InlineData(2001, 5, 2)]
    [InlineData(2001, 12, 3)]
    [InlineData(2002, 2, 0)]
    [InlineData(2002, 3, 1)]
    public void SkillGrade_FollowsTheCaptainsLevel(int skill, int captainLv, int grade)
    {
        var data = Captains();
        Assert.Equal(grade, data.GetSkillQua(1001, skill, captainLv, false));
        Assert.Equal(skill == 2001 ? 1 : 3, data.GetSkillUnlockLv(1001, skill));
        Assert.Equal(9999, data.GetSkillUnlockLv(1001, 2003));
    }

    // A captain's experience falls in the level band of the training rows' running totals (Lv.2 from 100, Lv.3 from 300):
    // the text shows the experience within the band over the band's size.
    [Theory]
    [InlineData(150, "50/200")]
    public void CaptainLevel_FromExperience(int exp, string shown)
    {
        var text = new GameObject("t").AddComponent<Text>();
        Captains().GetTrainExpPercent(exp, ref text);
        Assert.Equal(shown, text.text);
    }
    // The armoury (Building_013) lists the unlocked suit's piece (getAllCdrEquipInfo's show "1"); its produce button opens
    // _D_CaptEquipReform: quality 2 wants 20 material where the player holds 5, and the game's tip says so and offers where to
    // get it (_D_GetCaptEquipItem: the material's two ways); quality 1 wants 5, buildCommanderEquip makes it and the armoury
    // shows it in the making.
    [Fact]
    public void ArmouryMakesAPieceAndTellsWhenMaterialIsShort()
    {
        const string Factory = "DialogRoot/_D_CaptEquipFactory(Clone)/Tab_01", Reform = "DialogRoot/_D_CaptEquipReform(Clone)/Main";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_013/Building_013_0/Building_013_0_0",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1",
            $"tap {Factory}/Main/Right_view/Scroll View/Viewport/Content/_CaptEquipItem(Clone)/Btn_produce",
            $"tap {Reform}/Btn_tabs/Btn_tabs_0(Clone)[1]", $"tap {Reform}/NormalView/Btn_produce", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", "show DialogRoot/_D_GetCaptEquipItem(Clone)",
            "tap DialogRoot/_D_GetCaptEquipItem(Clone)/CloseButton", $"tap {Reform}/Btn_tabs/Btn_tabs_0(Clone)[0]", $"tap {Reform}/NormalView/Btn_produce",
            "wait 1", $"show {Factory}", "quit"]);
        int shown = output.IndexOf("\nTab_01\n  Busy");
        Assert.True(shown > 0, output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"<color=#CCCCCCFF>军备材料</color>数量不足\"", output);
        Assert.Contains("Text_num: \"拥有数量：<color=#ff0000ff>5</color>/20\"", output);
        Assert.Contains("Text_name: \"通过合成分解获取\"", output);
        Assert.Contains("Text_name: \"使用资源宝箱\"", output);
        var factory = output.Substring(shown);
        Assert.Contains("Busy\n    Text_name: \"总督帽\"", factory);
        Assert.Contains("Text_state: \"打造中\"", factory);
    }

    // The armoury's bag tab lists the owned piece (getAllCdrEquipInfo); its detail's put-on button opens _D_CaptEquipPutOn with
    // the two bars that the commander's level opens; the first bar's button sends putOnCdrEquip, the piece is tagged as worn
    // in bar 1, and tapping it now opens _D_Top_SwitchCaptWear with the piece as the one worn; its "卸下" sends takeOffCdrEquip
    // (the piece is free, its button puts it on again: putOnCdrEquip). Its upgrade button opens
    // _D_CaptEquipReform at the next quality (the material and the worn piece itself as its cost); produce asks to send the worn
    // piece, and yes sends buildCommanderEquip: the piece leaves the bag.
    [Fact]
    public void ArmouryPutsAnOwnedPieceOnAndUpgradesIt()
    {
        const string Factory = "DialogRoot/_D_CaptEquipFactory(Clone)", Bars = "DialogRoot/_D_CaptEquipPutOn(Clone)/Main/Main/Viewport/Content",
            Worn = "DialogRoot/_D_Top_SwitchCaptWear(Clone)/Main_new/List/equipDetail";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap City/Scene/MainBuildings/Building_013/Building_013_0/Building_013_0_0",
            "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1",
            $"tap {Factory}/Btn_Tap/Btn_Tab2", $"tap {Factory}/Tab_02/Scroll/Viewport/Content/_CaptEquipHoldItem(Clone)/Prop",
            "tap DialogRoot/_D_CaptEquipDetail(Clone)/Main/Button/Btn_replace", "wait 1", $"show {Bars}",
            $"tap {Bars}/_CaptEquipReplaceListItem2(Clone)/Btn_equip", "wait 1", $"show {Factory}/Tab_02",
            $"tap {Factory}/Tab_02/Scroll/Viewport/Content/_CaptEquipHoldItem(Clone)/Prop", "wait 1",
            $"show {Worn}", $"tap {Worn}/Layout/Btn_replace", "wait 1", $"show {Worn}", $"tap {Worn}/Layout/Btn_replace", "wait 1",
            $"tap {Worn}/Layout/Btn_lvUp", "wait 1",
            "tap DialogRoot/_D_CaptEquipReform(Clone)/Main/NormalView/Btn_produce", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {Factory}/Tab_02", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_cdrName: \"装备栏1\"", output);
        Assert.Contains("Text_cdrName: \"装备栏2\"", output);
        int worn = output.IndexOf("\nTab_02\n");
        Assert.True(worn > 0, output);
        Assert.Contains("tag\n              Text: \"1\"\n            Text_lv: \"Lv.1\"\n            Text_name: \"总督靴\"", output.Substring(worn));
        Assert.Contains("Text_state: \"当前装备\"", output.Substring(worn));
        Assert.Contains("Btn_replace\n      Text: \"卸下\"", output.Substring(worn));
        int off = output.IndexOf("\nequipDetail\n", output.IndexOf("\nequipDetail\n") + 1);
        Assert.True(off > 0, output);
        string offView = output.Substring(off, output.IndexOf("\nAlert\n") - off);
        Assert.Contains("Text_name: \"总督靴\"", offView);
        Assert.DoesNotContain("卸下", offView);
        Assert.DoesNotContain("当前装备", offView);
        Assert.Contains("Text: \"确定将<color=#CCCCCCFF>总督靴</color>送往军备实验室进行升级么？\"", output);
        Assert.DoesNotContain("Prop", output.Substring(output.LastIndexOf("\nTab_02\n")));
    }

    // In the charge period (getFemaleCaptainInfo: open, period 1, one free charge, the period's three captains) the captains'
    // home shows the female captains' button; it opens _D_FemaleCaptGet's charge panel, whose free charge sends chargeCaptain:
    // the progress grows and the button asks for a paid charge, which the player's 500 crystals don't cover: the game's jump
    // to recharge. The preview lists the sects with the captains each may bring (Lyra; Orion from commander Lv.30).
    [Fact]
    public void FemaleCaptainsAreCharged()
    {
        const string Charge = "DialogRoot/_D_FemaleCaptGet(Clone)/Main_01/Canvas";
        int port = StartTests.ServerWith("getFemaleCaptainInfo.json", "\"charge_captain_list\":{}",
            "\"period\":1,\"open\":1,\"free_draw_count\":1,\"charge_captain_list\":{\"1\":1001,\"2\":1003,\"3\":1004}");
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap City/Scene/MainBuildings/Building_045/Building_045_0/Building_045_0_0",
            "tap DialogRoot/_D_CaptainHome(Clone)/BtnToNvCaptain", "wait 1", $"show {Charge}", $"tap {Charge}/Btn_charge", "wait 1",
            $"show {Charge}", $"tap {Charge}/Btn_charge", "wait 1", "show DialogRoot/_D_JumpConfirm(Clone)",
            "key escape", "wait 1", "tap DialogRoot/_D_FemaleCaptGet(Clone)/Btn_preview", "wait 1",
            "show DialogRoot/_D_FemaleCaptPreview(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("指挥官，您的氪晶不足!", ChatMailTests.Shown(output, "_D_JumpConfirm(Clone)"));
        var preview = ChatMailTests.Shown(output, "_D_FemaleCaptPreview(Clone)");
        Assert.Contains("Text_sectName: \"Sect 1\"", preview);
        Assert.Contains("Text_name: \"Lyra\"", preview);
        Assert.Contains("Text_unlockLv: \"30级解锁\"", preview);
        int first = output.IndexOf("\nCanvas\n"), last = output.LastIndexOf("\nCanvas\n");
        Assert.True(first > 0 && last > first, output);
        Assert.Contains("Text_progress: \"0/100\"", output[first..last]);
        Assert.Contains("Text: \"免费充能\"", output[first..last]);
        var after = output[last..output.IndexOf("\n_D_JumpConfirm(Clone)\n")];
        Assert.Contains("Text_progress: \"10/100\"", after);
        Assert.Contains("Text: \"充能\"", after);
    }

    // A free charge that fills the bar (chargeCaptain: period 2, 100/100, two rewards to claim) claims the rewards
    // (getChargeReward) and asks the hall again: the decode period (the second getFemaleCaptainInfo: the three captains to
    // choose from) offers Reed, owned; choosing him (the game's question, selectDecodeObject) opens period 3 with the decode's
    // three captains, the ticket (none) and the price of a decode; the decode asks for its 100 crystals, and decodeCaptain's
    // five rewards show in _D_FemaleCaptReward with Reed's medals (2 of the 20 to his next quality) and his odds; decoding
    // again there costs 100 more and brings 2 more medals.
    [Fact]
    public void FemaleCaptainsAreDecoded()
    {
        const string Hall = "DialogRoot/_D_FemaleCaptGet(Clone)/Main_02", Reward = "DialogRoot/_D_FemaleCaptReward(Clone)";
        int port = StartTests.ServerWith("getFemaleCaptainInfo.2.json", "\"female_captain_list\":\"\",\"decode_captain_list\":[]",
            "\"period\":2,\"open\":1,\"female_captain_list\":\"1001,1003,1004\",\"decode_captain_list\":[1001,1003,1004]",
            ("getFemaleCaptainInfo.json", "\"charge_captain_list\":{}", "\"period\":1,\"open\":1,\"free_draw_count\":1,\"charge_captain_list\":{\"1\":1001,\"2\":1003,\"3\":1004}"),
            ("chargeCaptain.json", "\"period\":1,\"open\":1,\"free_draw_count\":0,\"progress\":10,\"can_get_rewards\":\"\"",
                "\"period\":2,\"open\":1,\"free_draw_count\":0,\"progress\":100,\"can_get_rewards\":\"20001|1,70001|1\""));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap City/Scene/MainBuildings/Building_045/Building_045_0/Building_045_0_0",
            "tap DialogRoot/_D_CaptainHome(Clone)/BtnToNvCaptain", "wait 1", "tap DialogRoot/_D_FemaleCaptGet(Clone)/Main_01/Canvas/Btn_charge", "wait 1",
            "show MessageRoot/HintReward2(Clone)", "wait 5", $"show {Hall}", $"tap {Hall}/Btn_decode", "wait 1",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {Hall}", $"tap {Hall}/Btn_draw", "wait 1", "show AlertRoot",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 2", $"show {Reward}", $"tap {Reward}/Tips/Btns/Btn_draw", "wait 1",
            "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 2", $"show {Reward}", "quit"]);
        Assert.Contains("RewardItem(Clone)\n          Icon\n          Text: \"x1\"", ChatMailTests.Shown(output, "HintReward2(Clone)"));
        Assert.DoesNotContain("Exception", output);
        int first = output.IndexOf("\nMain_02\n"), last = output.LastIndexOf("\nMain_02\n");
        Assert.True(first > 0 && last > first, output);
        Assert.Contains("Text_captName: \"Reed[已获得]\"", output[first..last]);
        Assert.Contains("Btn_decode", output[first..last]);
        var chosen = ChatMailTests.Shown(output, "Main_02");
        Assert.Contains("Text_notice: \"<Color=#00ccffff>[航行日志]</Color>-解码过程有几率获得Reed舰长勋章\"", chosen);
        Assert.Contains("Text: \"Orion\"", chosen);
        Assert.Contains("Text_name: \"解码券\"\n      Text_num: \"x0\"", chosen);
        Assert.Contains("Text_costNum: \"100\"", chosen);
        Assert.Contains("解码舰长需要100氪晶，是否继续", output);
        int got = output.IndexOf("\n_D_FemaleCaptReward(Clone)\n");
        Assert.True(got > 0, output);
        var reward = output[got..output.LastIndexOf("\n_D_FemaleCaptReward(Clone)\n")];
        Assert.Contains("Text_count: \"x2\"\n        Text_name: \"Reed勋章\"", reward);
        Assert.Contains("Text_name: \"合金箱\"", reward);
        Assert.Contains("Text: \"<Color=#00ff33ff>2</Color>/20\"", reward);
        Assert.Contains("几率为<Color=#00FF33FF>30%</Color>", reward);
        Assert.Contains("Text_num: \"x400\"", reward);
        var again = ChatMailTests.Shown(output, "_D_FemaleCaptReward(Clone)");
        Assert.Contains("Text: \"<Color=#00ff33ff>4</Color>/20\"", again);
        Assert.Contains("Text_num: \"x300\"", again);
    }
}
