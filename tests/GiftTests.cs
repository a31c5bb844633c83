using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

// Gifts, recharge and VIP: the recharge tiers and VIP perks, the gift packs, paying through the local platform (which never pays).
public class GiftTests
{
    const string Pay = "CityUIRoot(Clone)/pfb_CityMainMenu(Clone)/Top/Money", Recharge = "DialogRoot/_D_Recharge(Clone)",
        GiftButton = "Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/GiftButton",
        Daily = "DialogRoot/_D_Gift(Clone)/GiftDaily/Scroll View/Viewport/Content/DailyGiftItem(Clone)", Yes = "Alert/AlertYesNo(Clone)/Main/Button/BtnYes";

    // The gift button lists the stand-in's packs with their prices; a pack's contents show; buying the gold pack asks, sends
    // buyGiftPackageByGold and its price leaves the player's gold (500 - 100); the gift points open the limited-time recharge with
    // its thresholds. The VIP team button shows the server's VIP text.
    [Fact]
    public void Gifts_ListsThePacksAndBuysOneWithGold()
    {
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8", $"tap {GiftButton}", "wait 1",
            "show DialogRoot/_D_Gift(Clone)/GiftDaily", $"tap {Daily}/Rewards", "wait 1", "show DialogRoot/_D_GiftList(Clone)",
            "tap DialogRoot/_D_GiftList(Clone)/CloseButton", $"tap {Daily}/BuyButton", "wait 1", "show Alert", $"tap {Yes}", "wait 1",
            "tap DialogRoot/_D_Gift(Clone)/ButtonPointReward", "wait 1", "show DialogRoot/_D_Top_LimitTimeRecharge(Clone)", "key escape", "wait 1",
            "key escape", "wait 1", $"show {Pay}", "tap Loading/pfb_MainMenuBottom/MoreButton/Image/Button_Root_2nd/Button_Vipteam", "wait 1",
            "show DialogRoot/_D_VipTeam(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextTittle: \"资源礼包\"", output);
        Assert.Contains("TextPay: \"￥30\"", output); // the paid pack
        Assert.Contains("NameText: \"合金箱\"", output);
        Assert.Contains("确定花费100氪晶购买礼包资源礼包么?", output);
        Assert.Contains("TextGold: \"400\"", output);
        Assert.Contains("TextPro: \"<Color=#00ff00>150</Color>/100\"", output); // the limited-time recharge's points (getGiftPointInfo)
        Assert.Matches("TextCountDown: \"重置倒计时 [67]天", output);
        Assert.Contains("Text: \"VIP专属服务：V1及以上的指挥官可联系专属客服\"", output); // the VIP team button's dialog
    }

    // Money goes through IPlatform.DoPay to the local platform, which asks and never pays: confirming does nothing, cancelling
    // reports the cancelled payment; no gold and no VIP experience are credited. A recharge tier and a paid gift pack (the only
    // pack in this run's reply) both take that way; the VIP tab shows the level's perks.
    [Fact]
    public void Recharge_ShowsTheTiersAndMoneyStaysUnpaid()
    {
        var replies = Directory.CreateTempSubdirectory("replies").FullName;
        foreach (var f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "replies"))) File.Copy(f, Path.Combine(replies, Path.GetFileName(f)));
        File.WriteAllText(Path.Combine(replies, "getGiftPackageInfo.json"),
            "[1,{\"giftPackage_Info\":[{\"gift_id\":1002}],\"vip_buy_gift\":\"\",\"random_ship_part_gift\":{\"contents\":\"\"},\"daily_gift\":[]}]");
        int port = StartTests.FreePort();
        new Thread(() => GameServer.Main(new[] { port.ToString(), replies })) { IsBackground = true }.Start();
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8", $"tap {Pay}/ButtonPay", "wait 1", $"show {Recharge}",
            $"tap {Recharge}/Tab_1/Scroll View/Viewport/Content/PayItem(Clone)/ButtonBuy", "wait 1", "show AlertSelect(Clone)",
            "tap AlertSelect(Clone)/Btn_Cancel", "wait 1", $"tap {Recharge}/Btn_Tab2", "wait 1", $"show {Recharge}", "key escape", "wait 1",
            $"tap {GiftButton}", "wait 1", $"tap {Daily}/BuyButton", "wait 1", "show Alert", $"tap {Yes}", "wait 1",
            "tap AlertSelect(Clone)/Btn_Ok", "wait 1", "key escape", "wait 1", $"show {Pay}", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("TextName: \"60氪晶\"", output);
        Assert.Contains("TextPrice: \"￥648\"", output);
        Assert.Contains("Text: \"Purchase?\"", output);
        Assert.Contains("pay: User Cancel Ali Pay", output);
        Assert.Contains("TextPrivilege: \"建造时间减少1分钟\"", output); // VIP1's perks
        Assert.Contains("TextProgress: \"150/500\"", output);
        Assert.Contains("是否前往充值￥30购买礼包氪晶礼包?", output);
        Assert.Contains("TextGold: \"500\"\n  ButtonPay\n    _txtVipLevel: \"1\"", output);
    }

    // The odyssey plan's first-charge button shows the first charge (activity 2001 of the stand-in's list): its three rewards and
    // its countdown; not yet paid, it offers the recharge (no claim), which opens the recharge's tiers.
    [Fact]
    public void FirstCharge_ShowsItsRewardsAndLeadsToTheRecharge()
    {
        const string first = "DialogRoot/_D_FirstChargeUI(Clone)/Main";
        var output = StartTests.Run(StartTests.ServerPort, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/BtnFolder/List_01/BtnList/OdysseyButton", "wait 1",
            "tap DialogRoot/_D_Odyssey(Clone)/Main/Banner/ButtonFirstCharge", "wait 1", $"show {first}", $"tap {first}/Btn_Recharge", "wait 1",
            $"show {Recharge}/Tab_1", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("01\n      Text_Name: \"氪晶\"\n      Text_Count: \"x100\"", output);
        Assert.Contains("03\n      Text_Name: \"资源宝箱\"\n      Text_Count: \"x1\"", output);
        Assert.Matches("TextTime: \"活动倒计时 6天22小时[0-9]+分[0-9]+秒\"\n  Btn_Recharge\n", output);
        Assert.DoesNotContain("Btn_Get", output);
        Assert.Contains("TextPrice: \"￥648\"", output);
    }

    // VIP points that a reward brings (item 14, here a milepost's) make the game ask for the VIP shop again (getVipShopInfo); a
    // level above the one held before (the stand-in's reply from its second time on) shows _D_VipLevelUp with both levels.
    [Fact]
    public void VipPointsFromARewardRaiseTheLevelAndItsDialogShows()
    {
        int port = StartTests.ServerWith("getMilestoneReward.json", "10|100", "14|100",
            ("getVipShopInfo.2.json", "\"shop_level\":1,\"shop_exp\":150", "\"shop_level\":2,\"shop_exp\":250"));
        var output = StartTests.Run(port, [.. StartTests.SignIn, "wait 8",
            "tap Loading/pfb_MainMenuBottom/Canvas/Menu/Bars/TaskBar/Root/Mask/Main/Image/Head/Btn_OpenMissionDia", "wait 1",
            "tap DialogRoot/_D_Mission(Clone)/Btn_Tap/Btn_Tab4", "wait 2", "tap DialogRoot/_D_Mission(Clone)/Main/Milepost/Inf/Button", "wait 2",
            "show DialogRoot/_D_VipLevelUp(Clone)", "quit"]);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("VipFrom: \"VIP1\"\n    VipTo: \"VIP2\"", output);
    }

    // A store price falls back to the region's when the store sent no product list; a pack with no pay_id is paid with gold,
    // its coupon price a fifth of its gold price; the VIP level is the first whose experience is above the player's.
    [Fact]
    public void PricesAndVipLevels()
    {
        Cfg.Payment.Init(new Dictionary<int, cfg_payment> { [20092] = new cfg_payment { id = 20092, price_cn = "30", price_us = "4.99", id_price_level = 20092 } });
        Assert.Equal("￥30", PayConfig.GetPrice(20092));
        Cfg.Gift.Init(new Dictionary<int, cfg_gift_package> { [1001] = new cfg_gift_package { id = 1001, price_gold = 100, type = 1 },
            [1002] = new cfg_gift_package { id = 1002, type = 11, pay_id = 20092 } });
        Assert.Null(Cfg.Gift.GetPayData(1001));
        Assert.Equal(20, Cfg.Gift.GetTicket(1001));
        Assert.Equal("￥30", Cfg.Gift.GetPayData(1002)._price);
        Assert.True(Singleton<GiftManager>.Instance.IsPayType(Cfg.Gift.GetType(1002)));
        Cfg.Vip.Init(new List<cfg_lv_shop> { new cfg_lv_shop { lv = 0, exp = 0, desc = "" }, new cfg_lv_shop { lv = 1, exp = 100, desc = "" }, new cfg_lv_shop { lv = 2, exp = 500, desc = "" } });
        Assert.Equal(2, Cfg.Vip.GetNextLv(150));
        Assert.Equal(-1, Cfg.Vip.GetNextLv(500));
        Assert.Equal(2, Cfg.Vip.MaxVip());
    }
}
