using System.Linq;
using Xunit;

// Chat, blacklist, mail and rank lists, from the city by taps.
public class ChatMailTests
{
    const string Talk = "DialogRoot/_D_Talk(Clone)", Menu = "Loading/pfb_MainMenuBottom/Canvas/Menu";
    static readonly string[] OpenChat = { "wait 8", $"tap {Menu}/Bars/Chat/Image", "wait 1" };

    // What `show ROOT` printed: the ROOT line and the indented lines under it (the last such print).
    internal static string Shown(string output, string root)
    {
        int start = output.LastIndexOf("\n" + root + "\n") + 1;
        Assert.True(start > 0, output);
        var lines = output.Substring(start).Split('\n');
        return string.Join("\n", lines.Take(1).Concat(lines.Skip(1).TakeWhile(l => l.StartsWith(" "))));
    }

    // The chat bar opens the talk window. The server's pushed lines fill the world list and the bar; its system line goes to the
    // system channel only. An empty message is refused with the game's tip; a typed one goes out and comes back in the list.
    [Fact]
    public void ChatShowsPushedLinesAndSendsAMessage()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", $"show {Menu}/Bars/Chat", $"tap {Menu}/Bars/Chat/Image",
            "wait 1", $"tap {Talk}/InputPanel/Input/Send/Btn_send", "wait HintWithBg(Clone)", "show HintWithBg(Clone)",
            $"type {Talk}/InputPanel/Input/Send/InputField hello all", $"tap {Talk}/InputPanel/Input/Send/Btn_send", "wait 1",
            $"show {Talk}/MainWorld", $"tap {Talk}/Channel/Sys", "wait 1", $"show {Talk}/MainSys", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("[Vega]</Color>: Anyone for the rebels?", Shown(output, "Chat"));
        Assert.Contains("HintWithBg(Clone): \"请输入聊天信息\"", output);
        var world = Shown(output, "MainWorld");
        Assert.Contains("Text_msg: \"Hello, commanders!\"", world);
        Assert.Contains("ListItemModelMe(Clone)", world.Substring(world.IndexOf("Anyone for the rebels?")));
        Assert.Contains("Text_msg: \"hello all\"", world);
        Assert.DoesNotContain("Server maintenance", world);
        Assert.Contains("Text_msg: \"<系统>Server maintenance at 02:00.\"", Shown(output, "MainSys"));
    }

    // Without an alliance, the alliance tab shows the game's tip and leaves the world channel, also when the chat opens again.
    [Fact]
    public void ChatAllianceTabWithoutAllianceKeepsTheWorldChannel()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenChat, $"tap {Talk}/Channel/State",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "key escape", "wait 1", $"tap {Menu}/Bars/Chat/Image", "wait 1", $"show {Talk}", "quit"]);
        Assert.Contains("HintWithBg(Clone): \"使用联盟频道前请先加入联盟\"", output);
        var talk = Shown(output, "_D_Talk(Clone)");
        Assert.Contains("MainWorld", talk);
        Assert.DoesNotContain("MainState", talk);
    }

    // A channel keeps its last 30 rows: 31 lines sent after the 2 pushed ones leave "line 2" to "line 31".
    [Fact]
    public void ChatKeepsTheLast30RowsOfAChannel()
    {
        var send = Enumerable.Range(1, 31).SelectMany(i => new[] { $"type {Talk}/InputPanel/Input/Send/InputField line {i}",
            $"tap {Talk}/InputPanel/Input/Send/Btn_send" });
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenChat, .. send, "wait 2", $"show {Talk}/MainWorld", "quit"]);
        var world = Shown(output, "MainWorld");
        Assert.Equal(30, world.Split('\n').Count(l => l.Contains("Text_msg: ")));
        Assert.DoesNotContain("Hello, commanders!", world);
        Assert.Contains("Text_msg: \"line 2\"", world);
        Assert.Contains("Text_msg: \"line 31\"", world);
    }

    // A chat line's head opens the player's info; its block button puts the player on the blacklist (the chat setting's list),
    // and a list entry's remove button takes one off.
    [Fact]
    public void BlacklistBlocksAndUnblocksAPlayer()
    {
        const string List = "DialogRoot/_D_Blacklist(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenChat,
            $"tap {Talk}/MainWorld/Viewport/Content/ListItemModelOther(Clone)/Img_Head", "wait 1",
            "tap DialogRoot/_D_CheckPlayerInfo(Clone)/GameObject/Layout/_btnBlockMsg", "wait 1",
            "show DialogRoot/_D_CheckPlayerInfo(Clone)/GameObject/Layout", "tap DialogRoot/_D_CheckPlayerInfo(Clone)/CloseButton",
            $"tap {Talk}/Title/Btn_blocklist", "wait 1", "tap DialogRoot/_D_ChatSetting(Clone)/Main/Btn_black", "wait 1", $"show {List}",
            $"tap {List}/Main/ScrollView/Viewport/Content/_BlackInfoItem(Clone)/Btn_remove", "wait HintWithBg(Clone)", $"show {List}", "show HintWithBg(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_btnBlockMsg\n    Text: \"取消拉黑\"", Shown(output, "Layout"));
        var before = Shown(output.Substring(0, output.LastIndexOf("\n_D_Blacklist(Clone)\n")), "_D_Blacklist(Clone)");
        Assert.Contains("Lv.9 Lyra", before);
        Assert.Contains("Lv.12 Orion", before);
        var after = Shown(output, "_D_Blacklist(Clone)");
        Assert.DoesNotContain("Lyra", after);
        Assert.Contains("Lv.15 Draco", after);
        Assert.Contains("Lyra已从黑名单移除", output);
    }

    // The mail button lists the mails in their tabs. A system mail opens with its attachment; deleting it before the claim is
    // refused; the claim marks it claimed, and then it is deleted. A report mail opens its battle report.
    [Fact]
    public void MailIsReadClaimedDeletedAndAReportOpens()
    {
        const string Mail = "DialogRoot/_D_Email(Clone)", Tab = "DialogRoot/_D_Top_Email(Clone)/MailTab1(Clone)/Prize";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", $"tap {Menu}/Button_Root_Main/Button_Mail", "wait 1",
            $"show {Mail}", $"tap {Mail}/List_System/Viewport/Content/_MailListItem(Clone)/Btn_open", "wait 1", $"tap {Tab}/Btn_dele2", "wait 1",
            "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", $"tap {Tab}/Btn_get", "wait 1", $"show {Tab}", $"tap {Tab}/Btn_dele2",
            "wait 1", "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 1", $"show {Mail}/List_System", $"tap {Mail}/Btn_Tab2", "wait 1",
            $"tap {Mail}/List_Normal/Viewport/Content/_MailListItem(Clone)/Btn_open", "wait 1", "show DialogRoot/_D_Top_Email(Clone)/MailTab3(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        var list = Shown(output, "_D_Email(Clone)");
        Assert.Contains("TextSysUnread: \"2\"", list);
        Assert.Contains("ButtonGetAllReward", list); // the system tab's claimable reward: Get All, not Read All
        Assert.DoesNotContain("ButtonReadAll", list);
        Assert.Contains("Text_title: \"Welcome\"", list);
        Assert.Contains("Text_title: \"Battle report\"", list.Substring(list.IndexOf("List_Normal")));
        Assert.Contains("这封邮件尚未领取奖励，不能删除", Shown(output, "Alert"));
        Assert.Contains("Text_name: \"Interstellar broadcast\"", Shown(output, "Prize"));
        Assert.Contains("Btn_get: \"已领取\"", Shown(output, "Prize"));
        var left = Shown(output, "List_System");
        Assert.DoesNotContain("Supply crate", left);
        Assert.Contains("Welcome", left);
        var report = Shown(output, "MailTab3(Clone)");
        Assert.Contains("Text_name: \"Commander\"", report);
        Assert.Contains("Text_name: \"Pirates\"", report);
    }

    // A chat line's head opens the player's info, whose mail button writes to the player: the cost is asked first; meaningless
    // (empty) text is refused with the game's alert, a message is sent and its cost paid.
    [Fact]
    public void MailIsWrittenToAPlayer()
    {
        const string Write = "DialogRoot/_D_Tips_SendMail(Clone)", Yes = "AlertRoot/AlertYesNoWithPrompt(Clone)/Main/Button/BtnYes";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, .. OpenChat,
            $"tap {Talk}/MainWorld/Viewport/Content/ListItemModelOther(Clone)/Img_Head", "wait 1",
            "tap DialogRoot/_D_CheckPlayerInfo(Clone)/GameObject/Layout/_btnSendMsg", "wait 1", $"show {Write}", $"tap {Write}/Button/Btn_send",
            "wait 1", "show AlertRoot", $"tap {Yes}", "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"type {Write}/InputField Good fight today!", $"tap {Write}/Button/Btn_send", "wait 1", $"tap {Yes}",
            "wait HintWithBg(Clone)", "show HintWithBg(Clone)", "show DialogRoot/_D_CheckPlayerInfo(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_receive: \"<Color=#ffffff>-</Color> Orion\"", output);
        Assert.Contains("本次发送需要消耗氪晶×2，确定发送么？", Shown(output, "AlertRoot"));
        Assert.Contains("请不要发送无意义的信息", Shown(output, "Alert"));
        Assert.Contains("HintWithBg(Clone): \"邮件已发送\"", output);
        Assert.Contains("__BtnRecharge: \"498\"", Shown(output, "_D_CheckPlayerInfo(Clone)"));
    }

    // The rank button shows the universe, galaxy and league lists and the player's own rank; an entry opens the player's info.
    [Fact]
    public void RankListsShowAndAnEntryOpensThePlayer()
    {
        const string Rank = "DialogRoot/_D_Rank(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Rank", "wait 3",
            $"show {Rank}", $"tap {Rank}/ScrollView_1/Viewport/Content/_UniverseRankListItem(Clone)/Busy", "wait 1",
            "show DialogRoot/_D_CheckPlayerInfo(Clone)/GameObject/Text", "quit"]);
        Assert.DoesNotContain("Exception", output);
        var rank = Shown(output, "_D_Rank(Clone)");
        Assert.Contains("Player: \"Orion\"", rank.Substring(rank.IndexOf("ScrollView_1"), rank.IndexOf("ScrollView_2") - rank.IndexOf("ScrollView_1")));
        Assert.Contains("Player: \"Vega\"", rank.Substring(rank.IndexOf("ScrollView_2")));
        Assert.Contains("Power: \"9,000\"", rank.Substring(rank.IndexOf("ScrollView_3")));
        Assert.Contains("Rank: \"3\"", rank.Substring(rank.IndexOf("Tab_01")));
        Assert.Contains("_txtName: \"Orion\"", output);
    }

    // A mail's attachment: claimable while it has a reward and is not taken; taken once isget is 1; none without a reward.
    [Theory]
    [InlineData("14001|2", 0, true, false)]
    [InlineData("14001|2", 1, false, true)]
    [InlineData("", 0, false, false)]
    public void MailAttachmentState(string reward, int isget, bool canGet, bool gotten)
    {
        var mail = new P_Mail { reward = reward, isget = isget };
        Assert.Equal(canGet, mail.CanGetPrize());
        Assert.Equal(gotten, mail.HasGottenPrize());
        Assert.Equal(reward != "", mail.HaveReward());
    }
}
