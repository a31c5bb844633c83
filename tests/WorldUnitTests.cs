using UnityEngine;
using Xunit;

// The world map's units that open a shop, an activity's dialog, the ruins' or the stellar selector when tapped.
public class WorldUnitTests
{
    const string Units = "World/WorldWithoutCamera/UnitAnchor", Harvest = "DialogRoot/_D_Top_Planet_Harvest(Clone)/Main",
        Shop = Harvest + "/Inf_02/Scroll View/Viewport/Content";

    // The castle the player holds (Vega Fort) opens its harvest panel from its button on the map; the second tab is the castle's
    // shop: its goods (cfg_castle_output's gain_shop_reward at the castle's place and level) priced in contribution coins, of which
    // the bag holds 500; a good asks first, then the exchange (exchangeGainShopReward) takes the coins and shows the reward.
    [Fact]
    public void CastleShopExchangesContributionForItsGoods()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. CityTests.SignIn, "wait 10",
            "tap Loading/pfb_MainMenuBottom/CanvasHigher/ButtonWorld", "wait 6", $"tap {Units}/PFB_world_npc_YING01/UIroot/Button_NpcHarvest0(Clone)", "wait 2",
            $"tap {Harvest}/TabBtn2", "wait 1", $"show {Shop}", $"tap {Shop}/ItemList/ListItemModel(Clone)/Content", "wait 1", "show Alert",
            "tap Alert/AlertYesNo(Clone)/Main/Button/BtnYes", "wait 2", $"show {Shop}/TitleCurrent", "show MessageRoot", "show AlertError(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextContribution: \"500\"", output);
        Assert.Contains("Text_Title: \"合金箱\"\n        Price\n          TextKr\n            Text: \"100\"", output);
        Assert.Contains("Text_Title: \"蓝图\"\n        Price\n          TextKr\n            Text: \"200\"", output);
        Assert.Contains("Text: \"是否消耗100贡献币购买合金箱?\"", output);
        Assert.Contains("TitleCurrent\n  TextContribution: \"400\"", output);
        Assert.Contains("HintReward2(Clone)", output);
        Assert.Contains("show failed: no active object AlertError(Clone)", output);
    }
}
