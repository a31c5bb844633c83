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

    // The fleet frame (the fleet's chip button) shows the fleet's ships at their battle places and three chip slots; a free
    // slot lists the player's two chips (getShipTeamChipInfo), one shows its detail, and equip puts it on the fleet.
    [Fact]
    public void ChipGoesOnTheFleet()
    {
        const string Select = "DialogRoot/_D_SelectFleetChip(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Button_Root_Main/Button_Fleet", "wait 1", $"tap {Fleet}/ButtonFleetChip", "wait 1",
            "show DialogRoot/_D_FleetFrame(Clone)/Tab/Cards", "tap DialogRoot/_D_FleetFrame(Clone)/Tab/ChipInf/01/Free/Icon", "wait 1",
            $"tap {Select}/Bag/Scroll View/Viewport/Content/_SelectFleetChipItem(Clone)/ImageIcon", "wait 1", $"show {Select}",
            $"tap {Select}/Mid/Busy/ButtonEquip", "wait 1", $"show {Select}/Menu", "quit"]);
        int frame = output.IndexOf("Cards\n  01");
        Assert.True(frame > 0, output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextName: \"Lv.3 Frigate\"", output.Substring(frame));
        Assert.Contains("TextName: \"Lv.5 Cruiser\"", output.Substring(frame));
        var list = output.Substring(output.IndexOf("_D_SelectFleetChip(Clone)\n  Menu"));
        Assert.Equal(2, list.Split("_SelectFleetChipItem(Clone)").Length - 1);
        Assert.Contains("Text_name: \"Beta-Core +2\"", list);
        Assert.Contains("Cannon +100", list);
        Assert.Contains("TextChipName: \"Beta-Core +2\"", output.Substring(output.LastIndexOf("Menu\n  Image")));
    }

    // A chip can be graded up unless it is food for other chips (is_dog_food).
    [Fact]
    public void ChipGradeUp_OnlyForChipsThatAreNotFood()
    {
        var chips = new DataFleetChip();
        chips.Init(new Dictionary<int, cfg_team_chip>
            {
                [301] = new cfg_team_chip { id = 301, slot = 1, quality = 2, max_level = 15, name = "Alpha-Core", captain_group = "" },
                [401] = new cfg_team_chip { id = 401, slot = 1, quality = 1, max_level = 1, name = "Food", captain_group = "", is_dog_food = 1 },
            }, new List<cfg_team_chip_attribute>(), new Dictionary<int, cfg_team_chip_food>(), new List<cfg_team_chip_lv>(),
            new Dictionary<int, cfg_team_chip_material_cost>(), new Dictionary<int, cfg_team_chip_material_exchange>(), new Dictionary<int, cfg_team_chip_reform_cost>());
        Assert.True(chips.CheckGradeUp(301, 1));
        Assert.False(chips.CheckGradeUp(401, 1));
    }
}
