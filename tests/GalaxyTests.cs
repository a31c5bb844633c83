using Xunit;

// The galaxy scene and the other scenes reached from the world map.
public class GalaxyTests
{
    const string Galaxy = "Galaxy/Star_map", Menu = "World/WorldWithoutCamera/pfb_WorldMainMenu";

    // The world's minimap opens the galaxy scene on the player's area: its name and its NPC forts (getAreaMap, named by the
    // cfg_npc_castle_name rows); the universe stays locked at map step 0 with the game's tip; the focus button goes back to
    // the world at the focused place (the player's planet), and the base button to the city.
    [Fact]
    public void MiniMapOpensTheGalaxyWithItsFortsAndTheFocusReturnsToTheWorld()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Menu}/MiniMap/BG", "wait 4", $"show {Galaxy}",
            $"tap {Galaxy}/_btn_UniverseUnlock", "wait 1", "show Alert", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            $"tap {Galaxy}/Focus", "wait 4", $"show {Menu}/_txtPosition", "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonBase", "wait 5",
            "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User/TextName", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text_Galaxy: \"Area 6\"", output);
        Assert.Contains("name: \"Vega Fort\"", output);
        Assert.Contains("name: \"Lyra Gate\"", output);
        Assert.Contains("Text: \"攻占Area 6后开启宇宙!\"", output);
        Assert.Contains("_txtPosition: \"坐标 [120,130]\"", output);
        Assert.Contains("TextName: \"Commander\"", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }
}
