using System;
using Xunit;

// The battle: the main menu's stages button opens the stages (getUserRebelInfo, getUserRebelStarInfo, cfg_rebel_dungeon);
// the next stage's detail attacks (atkDungeon), whose report the battle scene plays: its ships enter, the next-round button
// resolves the round's shots and their damage, the result follows, and escape leaves it back to the stages.
public class BattleTests
{
    static void Has(string output, string text) => Assert.True(output.Contains(text), text + "\n---\n" + output);

    [Fact]
    public void StageBattlePlaysToItsResultAndBack()
    {
        const string detail = "DialogRoot/_D_StageDetail(Clone)/Monst_rebel";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Stages", "wait 2", "show DialogRoot/_D_Stages(Clone)/Scroll View",
            "tap DialogRoot/_D_Stages(Clone)/Title/Button_Components", "wait 1", $"show {detail}", $"tap {detail}/BottomButton/ButtonAttack", "wait 3",
            "show Battle/Background/BossRoot", "tap Battle/BattleUI/Root_Skip/Btns/Btn_nextRound", "wait 6", "key escape", "wait 2", "show DialogRoot", "quit"]);
        Assert.False(output.Contains("Exception"), output);
        Has(output, "Text: \"1-2\"");
        Has(output, "Text_Title: \"1-2 <Color=#FFCC00>(推荐战力:1200)</Color>\"");
        Has(output, "Text: \"氪晶\"\n              TextCount: \"x30\"");
        // the report's two ships stand in the battle scene
        Has(output, "PFB_ship_ship_1(Clone)");
        Has(output, "PFB_ship_ship_2(Clone)");
        // after the result, escape returns to the stages
        var last = output.Substring(output.LastIndexOf("DialogRoot\n", StringComparison.Ordinal));
        Has(last, "_D_Stages(Clone)");
        Assert.DoesNotContain("_D_StageDetail", last);
    }

    // The report the battle plays: a ship's side is its uuid's ten-thousands (1 attacks, 2 defends), a normal shot
    // [0, id, wait, from, to, damage, ...] names its target and damage, and a round's winner is its group_win.
    [Fact]
    public void ReportNamesSidesShotsAndWinner()
    {
        var reply = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "replies", "atkDungeon.json"));
        var result = LitJson.JsonMapper.ToObject<P_AtkDungeonResult>(LitJson.JsonMapper.ToObject(reply)[1].ToJson());
        var report = result.battle_report;
        Assert.Equal(1, report.GetShipByUuid(10001).Side);
        Assert.Equal(2, report.GetShipByUuid(20001).Side);
        var round = report.group_round_infos[0];
        Assert.Equal(1, round.group_win);
        var shot = round.round_detail[1].fire[0];
        var target = report.GetShipByUuid(shot[4]);
        Assert.Equal(2, target.Side);
        Assert.Equal(target.hp_before - shot[5], target.hp);
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => report.GetShipByUuid(3));
    }
}
