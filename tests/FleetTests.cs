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
}
