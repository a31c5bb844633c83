using Xunit;

// Base facilities, each from its building's entry menu.
public class BaseTests
{
    static string[] Enter(int pos) => [$"tap City/Scene/MainBuildings/Building_{pos:D3}/Building_{pos:D3}_0/Building_{pos:D3}_0_0",
        "tap CityUIRoot(Clone)/CityBuildingUI/BuildingEntryRoot/_BuildingEntry(Clone)/Main/Content/Main_02/BtnEnter", "wait 1"];

    // The warehouse: each resource against its capacity (cfg_lv_store's 100K, +5% for the one attack getBeAttackedTimes
    // counts); escape leaves it.
    [Fact]
    public void WarehouseShowsItsCapacity()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(30),
            "show DialogRoot", "key escape", "wait 1",
            "show DialogRoot", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("__TextLvTitle: \"Lv.1 仓库\"", output);
        Assert.Contains("resNum: \"<Color=#00ff00>5000</Color>/<Color=#00ff00>105K</Color>\"", output);
        Assert.DoesNotContain("_D_Warehouse", output.Substring(output.LastIndexOf("DialogRoot")));
    }

    // The warning tower: the incoming attack (getWarningTowerInfo, its end still ahead) opens its fleets
    // (getWarningTowerDetail); the history tab lists the ended ones, newest first, with their outcome.
    [Fact]
    public void WarningTowerShowsIncomingAndPastAttacks()
    {
        const string tower = "DialogRoot/_D_WarningTower(Clone)";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", .. Enter(16),
            $"tap {tower}/Tab_01/ScrollView_Main/Viewport/Content/_TowerEmenyInfoItem(Clone)/Info", "wait 1", $"show {tower}/Tab_01",
            $"tap {tower}/Btn_Tap/Btn_Tab2", "wait 1", $"show {tower}/Tab_02", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("Text: \"当基地受到攻击时，警戒塔会给予警示\"", output);
        Assert.Contains("TextName: \"海盗舰队\"\n                  TextPower: \"5,000\"", output);
        Assert.Contains("Text: \"当前记录能保留3天内的20条最新信息\"", output);
        var history = output.Substring(output.IndexOf("Tab_02"));
        Assert.True(history.IndexOf("星际海盗") < history.IndexOf("叛军舰队"), history);
        Assert.Contains("TextTime: \"我方战败\"", history);
    }
}
