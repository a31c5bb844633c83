using System.Collections.Generic;
using Xunit;

// League and country, from the city's main menu.
public class LeagueTests
{
    // Out of a league, the state button opens the join list with the stand-in's two leagues (their level, commander, members
    // of the level's population, language); creating one with a name that is not three letters shows the game's alert, and
    // joining one sends the join, whose reply without the league's detail leaves the application waiting for approval.
    [Fact]
    public void StateButtonListsTheLeaguesToJoinAndCreateChecksTheName()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_State", "wait 1", "show DialogRoot/_D_JoinLeagueList(Clone)",
            "tap DialogRoot/_D_JoinLeagueList(Clone)/Button/BtnCreate", "wait 1",
            "type DialogRoot/_D_Top_CreateLeague(Clone)/content/Input/InputField abcd", "tap DialogRoot/_D_Top_CreateLeague(Clone)/content/BtnCreate",
            "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button", "key escape", "wait 1",
            "tap DialogRoot/_D_JoinLeagueList(Clone)/Tab/List/Viewport/Content/_JoinLeagueItem(Clone)/BtnJoinIn", "wait 1",
            "show DialogRoot/_D_JoinLeagueList(Clone)/Tab", "quit"]);
        Assert.Contains("TextName: \"Lv.3 Orion\"", output);
        Assert.Matches("TextCount: \"12/40\"\\s+TextLang: \"English\"\\s+BtnJoinIn", output);
        Assert.Contains("TextName: \"Lv.2 Lyra\"", output);
        Assert.Matches("TextCount: \"8/30\"\\s+TextLang: \"English\"\\s+BtnApplication", output);
        Assert.Contains("Text: \"请输入3个英文字符组成联盟名称\"", output);
        // joined without the league's detail in the reply: the application waits for approval
        Assert.Matches("TextName: \"Lv.3 Orion\"(\\s+\\w+: \"[^\"]*\")+\\s+BtnUnderApproval", output.Substring(output.IndexOf("请输入3个英文字符组成联盟名称")));
        Assert.DoesNotContain("Exception", output);
    }

    // A member's rights by rank: the chief_rights row 8 gives each rank (job1 commander ... job0 member) its approval right;
    // a rank that the row does not hold throws.
    [Fact]
    public void ApprovalRightFollowsTheRank()
    {
        var rights = new DataChiefRights();
        rights.Init(new Dictionary<int, cfg_chief_rights> { [8] = new cfg_chief_rights { id = 8, job0 = 0, job1 = 1, job2 = 1, job3 = 0, job5 = 0 } });
        Assert.True(rights.HaveApprovalAuthority(1));
        Assert.True(rights.HaveApprovalAuthority(2));
        Assert.False(rights.HaveApprovalAuthority(3));
        Assert.False(rights.HaveApprovalAuthority(0));
        Assert.Throws<KeyNotFoundException>(() => rights.HaveApprovalAuthority(4));
    }
}
