using UnityEngine;
using Xunit;

// The world map: entering it from the city, the coordinate search, and the planet id rules they rest on.
public class WorldTests
{
    const string Menu = "World/WorldWithoutCamera/pfb_WorldMainMenu", Search = "DialogRoot/_D_CoordSearch(Clone)";

    // The world button opens the map on the player's planet (getPlayerInfo's castle_id 1120130) with getLocalMapByPos's
    // units around it; the search jumps to a typed coordinate; a coordinate past the map's edge is clamped to 500, which lies
    // in another area and is refused at map step 0; the base button returns to the city.
    [Fact]
    public void WorldOpensOnThePlayersPlanetSearchesAndReturnsToTheCity()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"show {Menu}/_txtPosition", "show World/WorldWithoutCamera/UnitAnchor",
            $"tap {Menu}/_btnJump", "wait 1", $"type {Search}/_inputX 140", $"type {Search}/_inputY 150", "wait 1", $"tap {Search}/_btnJump", "wait 3",
            $"show {Menu}/_txtPosition", $"tap {Menu}/_btnJump", "wait 1", $"type {Search}/_inputX 999", "wait 1", $"tap {Search}/_btnJump", "wait 1",
            "show Alert", $"show {Menu}/_txtPosition", "tap Alert/AlertOK(Clone)/Main/Button/Button",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonBase", "wait 5", "show CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/User",
            "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("_txtPosition: \"坐标 [120,130]\"", output);
        Assert.Contains("UserName_Default: \"1.[海盗]Commander\"", output);
        Assert.Contains("UserName_Default: \"3.[海盗]Neighbour\"", output);
        Assert.Contains("UserName_Default: \"1.海盗\"", output);
        var moved = output.IndexOf("_txtPosition: \"坐标 [140,150]\"");
        Assert.True(moved > 0, output);
        var refused = output.IndexOf("Text: \"现阶段无法观察到其他星区\"");
        Assert.True(refused > moved, output);
        Assert.Contains("_txtPosition: \"坐标 [140,150]\"", output.Substring(refused)); // the map stayed
        Assert.Contains("User\n  TextName: \"Commander\"", output.Substring(refused));
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }

    // A planet id is 1000000 + x*1000 + y: both directions agree, the area is the 100x100 block (row from x), and a
    // position outside 1..500 is out of range, one the world clamps to the edge.
    [Fact]
    public void PlanetIdToCoordinatesAndBack()
    {
        Assert.Equal(1120130, WorldPositionCul.XY_to_CastleId(120, 130));
        Assert.Equal(1120130, new Vector2(120, 130).ToPlanetID());
        Assert.Equal(new Vector2(120, 130), WorldPosition.PlanetId_to_WorldPos_V2(1120130));
        Assert.Equal(new Vector2(500, 1), WorldPositionCul.PlanetId_to_WorldPosV2(1500001));
        Assert.Equal("[12,345]", 1012345.PlanetId_to_WorldPos_String());
        Assert.Equal(6, WorldPositionCul.GetAreaIndex(1120130));
        Assert.Equal(24, WorldPositionCul.GetAreaIndex(500f, 500f));
        Assert.False(WorldPosition.CheckPositionOutRange(new Vector2(1, 500)));
        Assert.True(WorldPosition.CheckPositionOutRange(new Vector2(0, 250)));
        Assert.True(WorldPosition.CheckPositionOutRange(new Vector2(250, 501)));
        WorldPosition.Inst.SetPosition(999f, 0f);
        Assert.Equal("[500,001]", WorldPosition.Inst.ShowPositionFormat());
    }
}
