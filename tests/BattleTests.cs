using System;
using Xunit;

// The battle: the main menu's stages button opens the stages (getUserRebelInfo, getUserRebelStarInfo, cfg_rebel_dungeon);
// the next stage's detail attacks (atkDungeon), whose report the battle scene plays: its ships enter, the next-round button
// resolves the round's shots and their damage, the result follows (_D_BattleContrast: prizes, the two sides compared), and
// escape leaves it back to the stages, where the won stage opens again with its sweep rewards (cfg_rebel_schedule) and cost.
public class BattleTests
{
    static void Has(string output, string text) => Assert.True(output.Contains(text), text + "\n---\n" + output);

    [Fact]
    public void StageBattlePlaysToItsResultAndBack()
    {
        const string detail = "DialogRoot/_D_StageDetail(Clone)/Monst_rebel", result = "DialogRoot/_D_BattleContrast(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Stages", "wait 2", "show DialogRoot/_D_Stages(Clone)/Scroll View",
            "tap DialogRoot/_D_Stages(Clone)/Title/Button_Components", "wait 1", $"show {detail}", $"tap {detail}/BottomButton/ButtonAttack", "wait 3",
            "show Battle/Background/BossRoot", "tap Battle/BattleUI/Root_Skip/Btns/Btn_nextRound", "wait 6",
            $"tap {result}/Main/Detail/Button/02", "wait 1", $"show {result}", "key escape", "wait 2", "show DialogRoot", "show AlertError(Clone)",
            "tap DialogRoot/_D_Stages(Clone)/Scroll View/Viewport/Content/_StageItem_Row(Clone)/StageItem(Clone)/Normal/Button", "wait 1", $"show {detail}", "quit"]);
        Assert.False(output.Contains("Exception"), output);
        Has(output, "Text: \"1-2\"");
        Has(output, "Text_Title: \"1-2 <Color=#FFCC00>(推荐战力:1200)</Color>\"");
        Has(output, "Text: \"氪晶\"\n              TextCount: \"x30\"");
        // the report's two ships stand in the battle scene
        Has(output, "PFB_ship_ship_1(Clone)");
        Has(output, "PFB_ship_ship_2(Clone)");
        // the result: a victory with the report's prizes (commander exp, 30 crystal) and, on its second tab, the two sides' hp left
        Has(output, "_D_BattleContrast(Clone)\n  Victory\n  TextExp: \"指挥官经验 +50\"");
        Has(output, "Main_0_3: \"x30\"");
        Has(output, "Text: \"进攻方 800/1000(80%)\"");
        Has(output, "Text: \"防守方 50/300(17%)\"");
        // after the result, escape returns to the stages
        var last = output.Substring(output.LastIndexOf("DialogRoot\n", StringComparison.Ordinal));
        Has(last, "_D_Stages(Clone)");
        Assert.DoesNotContain("_D_StageDetail", last);
        Has(output, "show failed: no active object AlertError(Clone)");
        // the won stage again: its title without the recommended power, its sweep rewards (counts in hundredths), the sweep's cost
        var won = output.Substring(output.LastIndexOf("\nMonst_rebel\n", StringComparison.Ordinal));
        Has(won, "Text_Title: \"1-2\"");
        Has(won, "Text: \"奖励\"");
        Has(won, "Text: \"合金\"\n              TextCount: \"x7\"");
        Has(won, "Text: \"氪晶\"\n              TextCount: \"x1\"");
        Has(won, "Text_Desc_Tili: \"消耗行动力：<Color=#FFCC00>80</Color>/10\"");
    }

    // A battle report in the mail (getMailDetail) shows both sides' losses and, round by round, each side's hp left; its
    // replay fetches the log (getBattleLog), plays it in the battle scene, and escape after the result returns to the mail.
    [Fact]
    public void MailReportShowsItsRoundsAndItsReplayPlaysBack()
    {
        const string report = "DialogRoot/_D_Top_Email(Clone)/MailTab3(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Mail", "wait 1",
            "tap DialogRoot/_D_Email(Clone)/List_Normal/Viewport/Content/_MailListItem(Clone)/Btn_open", "wait 1", $"show {report}/FightInf",
            $"tap {report}/FightInf/Btns/Btn_replay", "wait 3", "show Battle/Background/BossRoot",
            "tap Battle/BattleUI/Root_Skip/Btns/Btn_nextRound", "wait 6", "key escape", "wait 2", "show DialogRoot", "show AlertError(Clone)", "quit"]);
        Assert.False(output.Contains("Exception"), output);
        Has(output, "Text_soldier: \"损兵：200\"");
        Has(output, "AtkName: \"Commander\"\n              DefName: \"Pirates\"");
        Has(output, "TextContent: \"舰队-1\"\n                TextPercent: \"80%\"");
        Has(output, "TextPercent: \"17%\"");
        Has(output, "AtkBoss\n    PFB_ship_ship_1(Clone)");
        Has(output, "DefBoss\n    PFB_ship_ship_2(Clone)");
        var last = output.Substring(output.LastIndexOf("DialogRoot\n", StringComparison.Ordinal));
        Has(last, "_D_Top_Email(Clone)");
        Assert.DoesNotContain("_D_BattleContrast", last);
        Has(output, "show failed: no active object AlertError(Clone)");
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

    // The battle camera's reset turns it back to the default angle, a real rotation the camera can turn on from.
    [Fact]
    public void CameraResetRotateRestoresTheDefaultAngle()
    {
        var cam = new UnityEngine.GameObject("BattleCamera").transform;
        var move = new UnityEngine.GameObject("Battle").AddComponent<_CameraMove>();
        typeof(_CameraMove).GetField("_cameraTransform", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(move, cam);
        cam.rotation = UnityEngine.Quaternion.Euler(30, 45, 0);
        move.ResetRotate();
        UnityEngine.Object.DestroyImmediate(move.gameObject);
        UnityEngine.Object.DestroyImmediate(cam.gameObject);
        Assert.Equal(UnityEngine.Quaternion.identity, cam.rotation);
        Assert.Equal(new UnityEngine.Vector3(0, 50, -310), cam.position);
    }
}
