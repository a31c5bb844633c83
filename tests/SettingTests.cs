using System.IO;
using Xunit;

// Settings and account, from the city by taps.
public class SettingTests
{
    const string Setting = "DialogRoot/_D_Setting(Clone)/Scroll View/Viewport/Content";
    static readonly string[] OpenSetting = { "wait 8", "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Setting", "wait 1" };

    // The setting's options switch (auto refill before battle) is kept in PlayerPrefs: after a restart of the player it shows
    // as the player left it. The anti-addiction row (the server's prevent_addiction) shows its rules with the time played.
    [Fact]
    public void OptionsKeepTheirValueAcrossARestart()
    {
        const string Options = "DialogRoot/_D_Options(Clone)/Main/03";
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        string[] open = [.. StartTests.SignIn, .. OpenSetting, $"tap {Setting}/04", "wait 1"];
        var first = StartTests.RunIn(data, StartTests.ServerPort, [.. open, $"show {Options}", $"tap {Options}/Button_Open",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "tap DialogRoot/_D_Options(Clone)/CloseButton", "wait 1", "quit"]);
        var second = StartTests.RunIn(data, StartTests.ServerPort, [.. open, $"show {Options}", "tap DialogRoot/_D_Options(Clone)/CloseButton",
            $"tap {Setting}/14", "wait 1", "show DialogRoot/_D_AntiAddiction(Clone)/Main", "quit"]);
        Directory.Delete(data, true);
        Assert.DoesNotContain("Exception", first + second);
        Assert.Contains("03\n  Button_Open", first);
        Assert.Contains("战前自动补兵已关闭", first);
        Assert.Contains("03\n  Button_Close", second);
        Assert.Contains("Main\n  Inf_03\n    TextTime3: \"当前累计在线 00:", second);
    }

    // The options' sound and music sliders, dragged, show their percentage; closing saves them (GameSetting.SetVoice), and the
    // options opened anew (the setting closed, so the kept dialog is gone) show the saved values.
    [Fact]
    public void SoundSlidersKeepTheirValues()
    {
        const string Options = "DialogRoot/_D_Options(Clone)";
        string[] open = ["tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Setting", $"tap {Setting}/04"];
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. open, $"type {Options}/Main/01/Slider 0.3",
            $"type {Options}/Main/02/Slider 0.55", $"tap {Options}/CloseButton", "tap DialogRoot/_D_Setting(Clone)/__BtnClose", "wait 1",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Show2nd", .. open, "wait 1", $"show {Options}/Main", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("01\n    TextValue: \"30%\"", output);
        Assert.Contains("02\n    TextValue: \"55%\"", output);
    }

    // The language list marks the current language; choosing another asks first, and yes keeps the choice ("lang") and, in
    // the city, logs out and enters again: the city's idle queues show in that language's rows (cfg_lang_text), Traditional
    // Chinese (the list fills its rows in the code's order: zh-TW is the seventh). The next start's list marks it, and its
    // language prompt is in Traditional Chinese too.
    [Fact]
    public void LanguageChoiceIsKeptForTheNextStart()
    {
        const string Langs = "DialogRoot/_D_Language(Clone)/Scroll View/Viewport/Content";
        var data = Directory.CreateTempSubdirectory("player-data").FullName;
        string[] open = [.. StartTests.SignIn, .. OpenSetting, $"tap {Setting}/03", "wait 1"];
        var first = StartTests.RunIn(data, StartTests.ServerPort, [.. open, $"show {Langs}/English", $"tap {Langs}/Thai/ButtonDefault", "wait 1",
            "show Alert", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 10", "show CityUIRoot(Clone)/pfb_CityOutline(Clone)/BtnList", "quit"]);
        var second = StartTests.RunIn(data, StartTests.ServerPort, [.. open, $"show {Langs}/Thai", $"tap {Langs}/Chinese/ButtonDefault", "wait 1",
            "show Alert", "quit"]);
        Directory.Delete(data, true);
        Assert.DoesNotContain("Exception", first + second);
        Assert.Contains("English\n  ButtonSelect\n  Text: \"English\"", first);
        Assert.Contains("确定要将语言更改为繁體中文吗？该功能会重启您的游戏。", first);
        Assert.Equal(2, first.Split("_tdFinishLoading").Length - 1); // entered again
        Assert.Contains("BtnBuildingTeam\n    PFB_idle\n    TextState: \"空閒中\"", first);
        Assert.Contains("Thai\n  ButtonSelect\n  Text: \"繁體中文\"", second);
        Assert.Contains("確定要將語言更改為简体中文嗎？該功能會重啟您的遊戲。", second);
    }

    // The CD key dialog sends the typed key, and the gift of the reply shows as a reward.
    [Fact]
    public void CdkeyIsSentAndItsGiftShows()
    {
        const string Cdkey = "DialogRoot/_D_Cdkey(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenSetting, $"tap {Setting}/07", "wait 1",
            $"type {Cdkey}/Input_Field GIFT2026", $"tap {Cdkey}/Btn_Confirm", "wait 1", "show MessageRoot/HintReward2(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("RewardItem(Clone)\n", output);
        Assert.Contains("Text: \"x1\"", ChatMailTests.Shown(output, "HintReward2(Clone)"));
    }

    // The top bar's head opens the commander, whose name button leads to the name dialog: an empty name is refused with the
    // game's alert; a new one is bought with gold after the prompt, and the top bar shows it. (The commander's style buttons
    // throw on their blank art before that: the talents' area.)
    [Fact]
    public void NameChangeShowsOnTheTopBar()
    {
        const string Name = "DialogRoot/_D_Top_ChangePlayerName(Clone)/Main";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User/ButtonPlayerInfo", "wait 1", "tap DialogRoot/_D_Commander(Clone)/Button/Btn_changeName",
            "wait 1", "tap DialogRoot/_D_Top_ModifyPlayerInfo(Clone)/Main/Main/BtnModifyName", "wait 1", $"type {Name}/Main/Input/InputField",
            $"tap {Name}/Button", "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", $"type {Name}/Main/Input/InputField Nova",
            $"tap {Name}/Button", "wait 1", "show AlertRoot", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes", "wait 1",
            "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", "tap DialogRoot/_D_Commander(Clone)/__BtnClose", "wait 1",
            "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User", "quit"]);
        Assert.DoesNotContain("Exception", output.Substring(output.IndexOf("\nAlert\n")));
        Assert.Contains("Text: \"请输入名字！\"", output);
        Assert.Contains("确定花费500氪晶购买身份芯片×1吗？", output);
        Assert.Contains("道具购买成功，人物信息已修改", ChatMailTests.Shown(output, "Alert"));
        Assert.Contains("TextName: \"Nova\"", ChatMailTests.Shown(output, "User"));
    }

    // The commander's name plate button lists the chat titles: the owned one is worn (selectChatTitle), the other shows as not
    // owned, without a wear button. A name the server finds taken is refused with its alert: the dialog stays, no gold is taken.
    [Fact]
    public void NamePlateIsWornAndATakenNameIsRefused()
    {
        const string Plates = "DialogRoot/_D_Top_NamePlate(Clone)", Name = "DialogRoot/_D_Top_ChangePlayerName(Clone)/Main";
        const string Modify = "DialogRoot/_D_Commander(Clone)/Button/Btn_changeName";
        int port = StartTests.ServerWith("changeUserName.json", "[1,", "[0,\"名字已被使用\",");
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User/ButtonPlayerInfo",
            "wait 1", $"tap {Modify}", "wait 1", "tap DialogRoot/_D_Top_ModifyPlayerInfo(Clone)/Main/Main/BtnModifyPlate", "wait 1",
            $"tap {Plates}/Content/Scroll View/Viewport/Content/PlateItem(Clone)/Btn_wear", "wait 1", $"show {Plates}/Content", $"tap {Plates}/CloseButton",
            $"tap {Modify}", "wait 1", "tap DialogRoot/_D_Top_ModifyPlayerInfo(Clone)/Main/Main/BtnModifyName", "wait 1",
            $"type {Name}/Main/Input/InputField Orion", $"tap {Name}/Button", "wait 1", "tap AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes",
            "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        var plates = ChatMailTests.Shown(output, "Content");
        Assert.Contains("Img_wearing\n          Text_name: \"Star captain\"", plates);
        Assert.Contains("Text_name: \"Galaxy lord\"\n          Text_desc: \"Top of the galaxy rank\"\n          Obj_note", plates);
        Assert.Contains("Text: \"名字已被使用\"", ChatMailTests.Shown(output, "Alert"));
        var last = ChatMailTests.Shown(output, "DialogRoot");
        Assert.Contains("_D_Top_ChangePlayerName(Clone)", last);
        Assert.Contains("__BtnRecharge: \"500\"", last);
    }

    // The chat setting's head button lists the head frames (the default and two owned); wearing the default one moves the
    // wearing mark to it.
    [Fact]
    public void HeadFrameIsWorn()
    {
        const string Frames = "DialogRoot/_D_HeadFrame(Clone)/Content/Scroll View/Viewport/Content";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Bars/Chat/Image",
            "wait 1", "tap DialogRoot/_D_Talk(Clone)/Title/Btn_blocklist", "wait 1", "tap DialogRoot/_D_ChatSetting(Clone)/Main/Btn_head", "wait 1",
            $"show {Frames}", $"tap {Frames}/HeadItem(Clone)/Btn_wear", "wait 1", $"show {Frames}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        var before = output.Substring(0, output.LastIndexOf("\nContent\n"));
        Assert.Contains("Img_wearing\n    Img_head\n    Text_name: \"Silver crown\"", before);
        Assert.Contains("Text_name: \"Golden crown\"", before);
        Assert.Contains("Img_wearing\n    Img_head\n    Text_name: \"铜冠头饰\"", ChatMailTests.Shown(output, "Content"));
    }
    // The save lock opens from the bag's lock button at level 60 (a level-60 player's replies): a password set with a different
    // repeat is refused, a matching one is set (setPassword) and the lock shows as set; changing it with an old password that
    // the server does not take (an empty reply's check) is refused. With the lock set, resolving a gold-quality spare asks the
    // password first: the server's refusal (unlock 0) is told and nothing is resolved, its acceptance (unlock 1) resolves it.
    [Fact]
    public void SaveLockSetsAPasswordAndRefusesAWrongOne()
    {
        int port = StartTests.ServerWith("getPlayerInfo.json", "\"ulevel\":1,", "\"ulevel\":60,",
            ("getAllShipEquipInfo.json", "\"e_id\":1,\"model\":1,", "\"e_id\":2,\"model\":4,"), ("unlock.2.json", "[1,0]", "[1,1]"));
        const string Lock = "DialogRoot/_D_Bag(Clone)/CloseBtn/Btn_Lock", Set = "DialogRoot/_D_SaveLockSetPassPort(Clone)/Main_01",
            Change = "DialogRoot/_D_SaveLockChangePassPort(Clone)/Main_01", Input = "DialogRoot/_D_SaveLockInputPassPort(Clone)/Main_01";
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Bag", "wait 1",
            $"tap {Lock}", "wait 1", "tap DialogRoot/_D_SaveLock(Clone)/Main_01/Btn_set", $"type {Set}/Main/Input_01/InputField 1234",
            $"type {Set}/Main/Input_02/InputField 1235", $"tap {Set}/Btn_ok", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"type {Set}/Main/Input_02/InputField 1234",
            $"tap {Set}/Btn_ok", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "tap DialogRoot/_D_Bag(Clone)/Btn_Tap/Btn_02", "wait 1",
            "tap DialogRoot/_D_Bag(Clone)/Tap_T1/Scroll_root/Viewport/ContentsAll/Content_2/List_01(Clone)/Prop", "wait 1",
            "show DialogRoot/_D_ShipEquipResolve(Clone)/Main/Text_name", "tap DialogRoot/_D_ShipEquipResolve(Clone)/Main/Button/Btn", "wait 1",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"type {Input}/Main/Input_01/InputField 1111", $"tap {Input}/Btn_ok",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", $"type {Input}/Main/Input_01/InputField 1234", $"tap {Input}/Btn_ok", "wait 1",
            "show DialogRoot/_D_ShowRewards(Clone)/Main1/Text_title", "tap DialogRoot/_D_ShowRewards(Clone)/Main1/Btn", $"tap {Lock}", "wait 1", "show DialogRoot/_D_SaveLock(Clone)/Main_01",
            "tap DialogRoot/_D_SaveLock(Clone)/Main_01/Btn_change", $"type {Change}/Main/Input_01/InputField 9999", $"type {Change}/Main/Input_02/InputField 5678",
            $"type {Change}/Main/Input_03/InputField 5678", $"tap {Change}/Btn_ok", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("密码不一致，请重新输入", output);
        Assert.Contains("财产安全锁设置成功", output);
        Assert.Contains("Main_01\n  Btn_change\n  Main\n    Text\n      Text_setted", output);
        Assert.Contains("HintWithBg(Clone): \"旧密码不正确，请重新输入\"", output);
        Assert.Contains("Text_name: \"Missile IV\"", output);
        var unlock = output.IndexOf("HintWithBg(Clone): \"密码输入错误\"");
        Assert.True(unlock > 0 && output.IndexOf("Text_title: \"拆解完成\"") > unlock, output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // Share: a full fleet (at command center level 9 its power tip opens the fleet's info) is shared to the world channel after
    // the game's prompt (shareShipTeam), whose alliance channel is refused out of a league; a chat line's fleet link (a pushed
    // line of another player) opens the shared fleet (getShareShipTeamInfo) under its owner's name.
    [Fact]
    public void FleetIsSharedAndAChatLinkShowsASharedFleet()
    {
        const string Talk = "DialogRoot/_D_Talk(Clone)", Menu = "Loading/pfb_MainMenuBottom/Canvas/Menu", Info = "DialogRoot/_D_SetFleetInfo(Clone)";
        int port = StartTests.ServerWith("getBuildingInfo.json", "\"building_type\":10,\"building_level\":1", "\"building_type\":10,\"building_level\":9",
            ("getShipYardInfo.json", "\"team_ship\":5", "\"team_ship\":3"),
            ("getShipYardInfo.json", "\"ship_id\":10100301,\"ship_lv\":1,\"team_id\":0,", "\"ship_id\":10100301,\"ship_lv\":1,\"team_id\":1,\"seq_battle\":3,"),
            ("op17-1.json", "\"msg\":\"Anyone for the rebels?\"}", "\"msg\":\"Anyone for the rebels?\"}\n{\"uid\":20001,\"uname\":\"Orion\",\"ulevel\":12," +
                "\"uphoto\":1,\"channel\":3,\"channel2\":1,\"ustate\":1,\"mtype\":39,\"msgid\":3,\"ts\":1700000070,\"msg\":\"<MixType=Link Url=7|Orion&12>[舰队信息]</MixType>\"}"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", $"tap {Menu}/Button_Root_Main/Button_Fleet", "wait 1",
            "tap DialogRoot/_D_Fleet(Clone)/PowerTip/Button", "wait 1", $"tap {Info}/Inf/ShareButtonName", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnNo", "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "key escape", "key escape", "wait 1",
            $"tap {Menu}/Bars/Chat/Image", "wait 1", $"tap {Talk}/MainWorld/Viewport/Content/ListItemModelOther(Clone)[2]/Chat/Img_bg/Text_msg", "wait 1",
            "show DialogRoot/_D_ShareFleetShow(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("是否将该舰队信息分享到聊天频道？", ChatMailTests.Shown(output, "Alert"));
        Assert.Contains("HintWithBg(Clone): \"使用联盟频道前请先加入联盟\"", output); // no league (0): the alliance channel is refused
        Assert.Contains("HintWithBg(Clone): \"分享成功\"", output);
        var fleet = ChatMailTests.Shown(output, "_D_ShareFleetShow(Clone)");
        Assert.Contains("Text: \"Orion的舰队\"", fleet);
        Assert.Contains("TextName: \"Lv.5 Cruiser\"", fleet);
    }
}
