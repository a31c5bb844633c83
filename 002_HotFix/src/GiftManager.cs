/*
 * Keeps the client's copy of the player's gift packages, sorts it into tabs, and sends the
 * purchase, payment and gift-point requests. Refresh fetches the package list and hands it to
 * InitData, which rebuilds every list from scratch; it then reloads the gift-point info, which the
 * point getters near the end need before they can work. Purchases go through a confirm alert, then
 * an Rpc call, then Refresh, which rebuilds the lists again. P_Gift and P_SpecialDailyGift must
 * run InitData before their config-backed properties can be read. Server pushes also trigger a
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class GiftManager : Singleton<GiftManager> {

    /// <summary>
    /// Login guide step that shows the gift dialog for one gift. The gift id arrives as the string
    /// argument and is parsed when the step is built, so a non-numeric string throws at
    /// construction.
    /// </summary>
    public class G_SpecialGift : GuideFlow {
        int _giftId;
        public G_SpecialGift(int mid, string str) : base(mid, str) {
            _giftId = int.Parse(str);
        }

        protected override void Start() {
            DialogManager.Show<_D_Gift>().OnShowById(_giftId);
        }

        /// <summary>
        /// The step ends only when the dialog is no longer shown, so it stays active for as long as
        /// the player keeps the dialog open.
        /// </summary>
        public override void Update() {
            if (!DialogManager.IsDialogShown<_D_Gift>()) {
                OnFinish();
            }
        }
    }

    /// <summary>
    /// Holds every gift from the last InitData except the extra code-1301 entries, which are kept
    /// only in the first such gift's subGiftList. It is sorted and is the source for the per-tab
    /// lists below.
    /// </summary>
    List<P_Gift> _giftList = new List<P_Gift>();
    /// <summary>
    /// Special daily gifts are kept apart from _giftList and are only shown through the Act tab
    /// list.
    /// </summary>
    List<P_SpecialDailyGift> _specialGiftList = new List<P_SpecialDailyGift>();
    List<P_Gift> _dailyGiftList = new List<P_Gift>();
    List<P_Gift> _actGiftList = new List<P_Gift>();
    List<P_Gift> _captainGiftList = new List<P_Gift>();
    List<P_Gift> _vipGiftList = new List<P_Gift>();
    /// <summary>
    /// Ids of VIP gifts already bought, parsed from the comma-separated vip_buy_gift string.
    /// </summary>
    List<int> _buyVipGiftList = new List<int>();

    public List<P_Gift> GiftList {
        get { return _giftList; }
    }

    public List<int> BuyVipGiftList {
        get { return _buyVipGiftList; }
    }

    private EventCenter _eventCenter;
    private P_RandomGiftReward _randomGiftReward;
    private P_GiftPointInfo _pointInfo;
    /// <summary>
    /// InitRef must run before InitListener, because the listeners are registered on the cached
    /// _eventCenter.
    /// </summary>
    public override void Begin() {
        InitRef();
        InitListener();
    }

    private void InitRef() {
        _eventCenter = EventCenter.Instance;
    }

    private void InitListener() {
        // Either push opcode causes a full refetch through Refresh, not a local patch.
        _eventCenter.AddPushListener(new int[] { 2079, 2078 }, (opcode, data) => { Refresh(); });
        _eventCenter.AddPushListener(2646, (opcode, data) => {
            // The push payload is the count of item 70072 to add, so it must parse as an integer.
            // The point info is then reloaded so that the claim state matches the new count.
            Singleton<BagInfo>.Instance.AddItem(70072, int.Parse(data), true);
            GetGIftPointInfo(null);
        });
    }

    /// <summary>
    /// Returns null when the current list has no Pay3 gift, so no login step is added; otherwise it
    /// wraps the first Pay3 gift in a G_SpecialGift.
    /// </summary>
    public BehaviorNode DoLoginFlowChain() {
        var special = GetSpecialGift();
        if (special == null) return null;
        return new G_SpecialGift(-1, special.gift_id.ToString());
    }

    /// <summary>
    /// Rebuilds all gift lists from one server package. The VIP-bought ids and the new-gift check
    /// come first, so HasNewGift still sees the previous _giftList before it is cleared.
    /// </summary>
    public void InitData(P_GiftPackage data) {
        _buyVipGiftList.Clear();
        if (!string.IsNullOrEmpty(data.vip_buy_gift)) {
            foreach (string str in data.vip_buy_gift.Split(',')) {
                _buyVipGiftList.Add(int.Parse(str));
            }
        }

        // 判断有没有新增礼包，并广播礼包改变事件
        if (HasNewGift(data.giftPackage_Info)) EventCenter.Instance.UpdateGiftEffect.Broadcast(true);

        _randomGiftReward = data.random_ship_part_gift;
        _giftList.Clear();
        _actGiftList.Clear();
        _dailyGiftList.Clear();
        _captainGiftList.Clear();
        _vipGiftList.Clear();
        _specialGiftList.Clear();
        // When both incoming lists are empty, every list is left empty but _randomGiftReward has
        // already been replaced.
        if (data.giftPackage_Info.Count <= 0 && data.daily_gift.Count <= 0) return;
        P_Gift tlgift = null;
        foreach (var gift in data.giftPackage_Info) {
            gift.InitData();
            // Code-1301 gifts are folded into one entry: the first one becomes the head, lists
            // itself as its own first sub-gift and is the only one added to _giftList. Later ones
            // are added only to the head's subGiftList, so three such gifts give one _giftList
            // entry with three sub-gifts.
            if (gift.Code == 1301) {
                if (tlgift == null) {
                    tlgift = gift;
                    tlgift.subGiftList = new List<P_Gift>();
                    tlgift.subGiftList.Add(gift);
                    _giftList.Add(gift);
                } else {
                    tlgift.subGiftList.Add(gift);
                }
            } else {
                _giftList.Add(gift);
            }
        }
        foreach (var dgift in data.daily_gift) {
            dgift.InitData();
            _specialGiftList.Add(dgift);
        }
        // Sort order: any Pay2 gift goes first. Gifts with Order 999 or less are then ranked by
        // is_top descending, then Order descending, then gift_id ascending. If either gift has
        // Order above 999, only Order is compared, descending. Two Pay2 gifts compare as equal, so
        // their relative order is not defined.
        _giftList.Sort((a, b) => {
            if (a.Type == GiftType.Pay2) return b.Type == GiftType.Pay2 ? 0 : -1;
            if (b.Type == GiftType.Pay2) return 1;
            if (a.Order <= 999 && b.Order <= 999) {
                if (a.is_top == b.is_top) {
                    if (a.Order == b.Order)
                        return a.gift_id == b.gift_id ? 0 : a.gift_id < b.gift_id ? -1 : 1;
                    return a.Order < b.Order ? 1 : -1;
                } else {
                    return a.is_top < b.is_top ? 1 : -1;
                }
            }
            return b.Order.CompareTo(a.Order);
        });
        // Special daily gifts are ordered by ascending gift_id only.
        _specialGiftList.Sort((a, b) => a.gift_id.CompareTo(b.gift_id));

        // Special gifts are added to the Act list first, so they always come before the Act-page
        // gifts from _giftList, which keep their sorted order.
        foreach (var sgift in _specialGiftList) {
            _actGiftList.Add(sgift);
        }

        // Gifts whose PageType matches none of the four tabs stay only in _giftList.
        foreach (var gift in _giftList) {
            if (gift.PageType == GiftTabType.Act) {
                _actGiftList.Add(gift);
            } else if (gift.PageType == GiftTabType.Captain) {
                _captainGiftList.Add(gift);
            } else if (gift.PageType == GiftTabType.Daily) {
                _dailyGiftList.Add(gift);
            } else if (gift.PageType == GiftTabType.Vip) {
                _vipGiftList.Add(gift);
            }
        }
    }

    /// <summary>
    /// Returns the live internal list, not a copy, so a caller that changes it changes the
    /// manager's state. Any other tab value gives null.
    /// </summary>
    public List<P_Gift> GetGiftListByTab (GiftTabType tab) {
        switch(tab) {
            case GiftTabType.Act:
            return _actGiftList;
            case GiftTabType.Captain:
            return _captainGiftList;
            case GiftTabType.Daily:
            return _dailyGiftList;
            case GiftTabType.Vip:
            return _vipGiftList;
        }
        return null;
    }

    /// <summary>
    /// Reports new gifts when the incoming list is longer than the current one, or when any
    /// incoming gift_id is missing from it. Removed gifts alone do not count. On the first load the
    /// current list is empty, so any non-empty input returns true.
    /// </summary>
    public bool HasNewGift (List<P_Gift> data) {
        if (_giftList.Count < data.Count) return true;
        foreach (var item in data) {
            bool isExist = false;
            foreach (var ownedGift in _giftList) {
                if (ownedGift.gift_id == item.gift_id) {
                    isExist = true;
                    break;
                }
            }
            if (!isExist) return true;
        }
        return false;
    }

    /// <summary>
    /// Gives the reward items only when gid is the random-reward gift and its contents are not
    /// empty; otherwise it returns an empty list. Each comma-separated entry is parsed by P_Item.
    /// </summary>
    public List<GiftItem> GetRandomGiftRewards (int gid) {
        List<GiftItem> rewards = new List<GiftItem>();
        if (_randomGiftReward.gift_id == gid && !string.IsNullOrEmpty(_randomGiftReward.contents)) {
            foreach (var str in _randomGiftReward.contents.Split(',')) {
                P_Item item = new P_Item(str);
                GiftItem gItem = new GiftItem(item.id, item.count, false);
                rewards.Add(gItem);
            }
        }
        return rewards;
    }

    /// <summary>
    /// A VIP gift the player already bought for this level's code is returned first. Otherwise the
    /// pick depends on the map step, using the configured entries for the code in list order.
    /// </summary>
    public int GetGiftByVipLevel (int lv) {
        int code = Cfg.Vip.GetVipCode(lv);
        for (int i = 0; i < _buyVipGiftList.Count; i++) {
            if (Cfg.Gift.GetGiftData(_buyVipGiftList[i]).code == code) return _buyVipGiftList[i];
        }

        int step = WorldUtils.Inst.GetMapStep();
        if (!Cfg.Gift.VipDict.ContainsKey(code)) return -1;
        var codeList = Cfg.Gift.VipDict[code];
        // Picks the entry whose step range holds the current step. With steps 0, 10, 20: step 15
        // gives the second entry, step 25 gives the last, and step -1 gives the first. The i + 1
        // read is only reached when i is not the last index, because the last index either
        // returned on the first check or on the second.
        for (int i = 0; i < codeList.Count; i++) {
            if (i == codeList.Count - 1 && step >= codeList[i].step) return codeList[i].id;
            if (step < codeList[i].step) return codeList[i].id;
            if (step >= codeList[i].step && step < codeList[i + 1].step) {
                return codeList[i].id;
            }
        }
        return -1;
    }

    /// <summary>
    /// True when any bought VIP gift has the same config code as this level.
    /// </summary>
    public bool HasVipGiftByLv (int lv) {
        int code = Cfg.Vip.GetVipCode(lv);
        for (int i = 0; i < _buyVipGiftList.Count; i++) {
            if (Cfg.Gift.GetGiftData(_buyVipGiftList[i]).code == code) return true;
        }
        return false;
    }

    public P_Gift GetGiftById(int gid) {
        for (int i = 0; i < _giftList.Count; i++) {
            if (_giftList[i].gift_id == gid) return _giftList[i];
        }
        return null;
    }

    public P_Gift GetGiftByType (GiftType type) {
        for (int i = 0; i < _giftList.Count; i++) {
            if (_giftList[i].Type == type) return _giftList[i];
        }
        return null;
    }

    public bool IsGiftTypeExist (GiftType type) {
        return GetGiftByType(type) != null;
    }

    /// <summary>
    /// Maps the gift id to its code, then to a VIP level, and asks whether a gift for that level
    /// was bought.
    /// </summary>
    public bool HasVipGiftById (int gid) {
        int code = Cfg.Gift.GetCode(gid);
        return HasVipGiftByLv(Cfg.Vip.GetLv(code));
    }

    public int GetVipGiftById (int gid) {
        int code = Cfg.Gift.GetCode(gid);
        return GetGiftByVipLevel(Cfg.Vip.GetLv(code));
    }

    /// <summary>
    /// The sort puts Pay2 gifts first, so when one exists this returns _giftList[0].
    /// </summary>
    public P_Gift GetRandomGift () {
        foreach (var item in _giftList) {
            if (item.Type == GiftType.Pay2) return item;
        }
        return null;
    }

    public P_Gift GetSpecialGift () {
        foreach (var item in _giftList) {
            if (item.Type == GiftType.Pay3) return item;
        }
        return null;
    }

    /// <summary>
    /// The callback runs only after both round trips finish, the package fetch and then the
    /// point-info fetch. UpdateAllGifts is broadcast between them, so listeners see the new gifts
    /// before the point data is updated.
    /// </summary>
    internal void Refresh(Action callback = null) {
        Rpc.SendWithTouchBlocking<P_GiftPackage>(
            "getGiftPackageInfo",
            Json.ToJsonString(new object[] { 0 }),
            (data) => {
                InitData(data);
                _eventCenter.UpdateAllGifts.Broadcast();
                GetGIftPointInfo(() => {
                    if (callback != null)
                        callback();
                });
            });
    }

    /// <summary>
    /// Chooses how to pay. Pay-type gifts that have pay data go to real-money payment after a
    /// confirm. Gifts with no gold price are bought at once as type 1, with no prompt. Otherwise
    /// enough item 16301 tickets means a ticket purchase (type 2). Without them, enough gold means
    /// a gold purchase (type 1), and too little gold opens the jump dialog with the missing price.
    /// </summary>
    public void RequestBuy (int gid, Action callback = null) {
        P_Pay pay = Cfg.Gift.GetPayData(gid);
        var gtype = Cfg.Gift.GetType(gid);
        if (pay != null && Singleton<GiftManager>.Instance.IsPayType(gtype)) {
            // 充值礼包
            var alert = Alert.YesNo(Lang.Get("是否前往充值{0}购买礼包{1}?", pay._price, Cfg.Gift.GetName(gid)));
            alert.SetYesCallback(() => {
                _RequestPay(gid, callback);
                alert.Close();
            });
        } else {
            long ticketCount = Uinfo.Instance.Bag.GetItemCount(16301);
            if (Cfg.Gift.GetGoldPrice(gid) <= 0) {
                _RequestBuy(gid, 1, callback);
                return;
            }
            // Tickets are checked before gold, so a player who has both is offered the ticket
            // purchase.
            if (ticketCount >= Cfg.Gift.GetTicket(gid)) {
            
                var alert = Alert.YesNo(Lang.Get("确定花费{0}张礼包券购买礼包{1}么?", Cfg.Gift.GetTicket(gid), Cfg.Gift.GetName(gid)));
                alert.SetYesCallback(() => {
                    _RequestBuy(gid, 2, callback);
                    alert.Close();
                });
            } else {
                int gold = Singleton<PlayerInfo>.Instance.Info.ugold;
                int priceGold = Cfg.Gift.GetGoldPrice(gid);
                if (priceGold <= gold) {
                    var alert = Alert.YesNo(Lang.Get("确定花费{0}氪晶购买礼包{1}么?", priceGold, Cfg.Gift.GetName(gid)));
                    alert.SetYesCallback(() => {
                        _RequestBuy(gid, 1, callback);
                        alert.Close();
                    });
                } else {
                    DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Kr, priceGold, null, BaseType.MainBase);
                }
            }
        }
    }

    private void _RequestBuy (int gid, int type, Action callback = null) {
        Rpc.SendWithTouchBlocking<P_GiftItem>(
            "buyGiftPackageByGold",
            Json.ToJsonString(new object[] { gid, type }),
            (data) => {
                // Each comma-separated entry in get_items contributes only the id before its first
                // '|'. That id is expanded through the gift config into items, and each item is
                // added locally and shown in its own reward popup.
                string[] itemstrs = data.get_items.Split(',');
                for (int i = 0; i < itemstrs.Length; i++) {
                    int itemPackageId = int.Parse(itemstrs[i].Split('|')[0]);
                    List<GiftItem> list = Cfg.Gift.BuyItemListById(itemPackageId);
                    List<P_Item> plist = new List<P_Item>();
                    foreach (var item in list) {
                        plist.Add(new P_Item(item.id, item.count));
                        Uinfo.Instance.AddItem(item.id, item.count);
                    }
                    MessageManager.ShowRewards(plist);
                }

                Uinfo.Instance.AddItem(data.cost_items);
                if (Cfg.Gift.GetType(gid) == GiftType.VipGift) {
                    Singleton<VipShopInfo>.Instance.Refresh();
                }
                //国外特殊处理
                if (PlatformWrap.IsOversea()) {
                    if (gid == 50100001)
                        PlatformSdk.GetInstance().AFLogEvent("af_buy_vip1", "");
                    else if (gid == 50200001)
                        PlatformSdk.GetInstance().AFLogEvent("af_buy_vip2", "");
                    else if (gid == 50300001)
                        PlatformSdk.GetInstance().AFLogEvent("af_buy_vip3", "");
                }
                // Refresh is started without the callback, so the callback runs before the
                // refreshed gift list arrives.
                Refresh();
                if (callback != null)
                    callback();
            });
    }

    /// <summary>
    /// Asks the server for an order id, then starts the platform payment with the configured price
    /// level. The callback runs right after DoPay returns; nothing here waits for a payment result.
    /// </summary>
    private void _RequestPay (int gid, Action callback = null) {
        var pay = Cfg.Gift.GetPayData(gid);
        IPlatform platform = PlatformSdk.GetInstance();
        int priceLevel = Cfg.Payment.GetPriceLevel(pay._id);
        Rpc.SendWithTouchBlocking<int>(
            "buyGiftPackageByRMB",
            Json.ToJsonString(new object[] {
                platform.getPlatformName(),
                0,
                User.BattleServer.index,
                12,
                gid
            }),
            (orderId) => {
                P_PaymentSendData sdata = SdkHelper.CreatePayData(orderId.ToString(), priceLevel.ToString(), pay.GetName(), 0, 1);
                platform.DoPay(sdata);
                if (callback != null)
                    callback();
            });
    }

    public void RequestDailyPay(P_SpecialDailyGift gift, Action callback = null) {
        var pay = Cfg.Payment.GetPayInfo(gift.pay_id);
        _RequestDailyPay(gift, callback);
    }

    /// <summary>
    /// The order request is sent only if the player confirms the price. The alert closes as soon as
    /// the request is sent, not when its reply comes back.
    /// </summary>
    private void _RequestDailyPay(P_SpecialDailyGift gift, Action callback = null) {
        var pay = Cfg.Payment.GetPayInfo(gift.pay_id);
        var alert = Alert.YesNo(Lang.Get("是否前往充值{0}购买礼包{1}?", pay._price, gift.Name));
        alert.SetYesCallback(() => {
            IPlatform platform = PlatformSdk.GetInstance();
            int priceLevel = Cfg.Payment.GetPriceLevel(pay._id);
            Rpc.SendWithTouchBlocking<int>(
            "buyGiftPackageDailyByRMB",
            Json.ToJsonString(new object[] { platform.getPlatformName(),
                0,
                User.BattleServer.index,
                15,
                gift.gift_id,
			gift.contents }),
            (orderId) => {
                P_PaymentSendData sdata = SdkHelper.CreatePayData(orderId.ToString(), priceLevel.ToString(), pay.GetName(), 0, 1);
                platform.DoPay(sdata);
                if (callback != null)
                    callback();
            });
            alert.Close();
        });
    }

    /// <summary>
    /// Captain gift purchase. The confirm text names the chosen captain, and the patch item and
    /// count are shown only if that captain is already owned. Tickets are tried before gold, as in
    /// RequestBuy, and the text is built the same way on both paths.
    /// </summary>
    public void RequestBuy33(int gid, int cid, int itemCount, Action callback = null) {
        long ticketCount = Uinfo.Instance.Bag.GetItemCount(16301);
        bool hasCaptain = Singleton<CaptainInfo>.Instance.HaveCaptain(cid);
        string msg = "";
        if (ticketCount >= Cfg.Gift.GetTicket(gid)) {
            if (hasCaptain) {
                int patchId = Cfg.Captain.GetCaptainPatchId(cid);
                msg = Lang.Get("请确定已选择的舰长是{0}，购买此礼包将获得{1}x{2}", Cfg.Captain.GetCaptainName(cid), Cfg.Item.GetItemName(patchId), itemCount);
            } else {
                msg = Lang.Get("请确定已选择的舰长是{0}，购买此礼包将能够解锁该舰长", Cfg.Captain.GetCaptainName(cid));
            }
            var alert = Alert.YesNo(msg);
            alert.SetYesCallback(() => {
                _RequestBuy33(gid, 2, cid, callback);
                alert.Close();
            });
        } else {
            int gold = Singleton<PlayerInfo>.Instance.Info.ugold;
            int priceGold = Cfg.Gift.GetGoldPrice(gid);
            if (hasCaptain) {
                int patchId = Cfg.Captain.GetCaptainPatchId(cid);
                msg = Lang.Get("请确定已选择的舰长是{0}，购买此礼包将获得{1}x{2}", Cfg.Captain.GetCaptainName(cid), Cfg.Item.GetItemName(patchId), itemCount);
            } else {
                msg = Lang.Get("请确定已选择的舰长是{0}，购买此礼包将能够解锁该舰长", Cfg.Captain.GetCaptainName(cid));
            }
            if (priceGold <= gold) {
                var alert = Alert.YesNo(msg);
                alert.SetYesCallback(() => {
                    _RequestBuy33(gid, 1, cid, callback);
                    alert.Close();
                });
            } else {
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Kr, priceGold, null, BaseType.MainBase);
            }
        }
    }

    /// <summary>
    /// Unlike _RequestBuy, the captain id is sent as a third argument. The callback is passed into
    /// Refresh, so it runs only after the gift list and point info have reloaded.
    /// </summary>
    private void _RequestBuy33(int gid, int type, int cid, Action callback = null) {
        Rpc.SendWithTouchBlocking<P_GiftItem>(
            "buyGiftPackageByGold",
            Json.ToJsonString(new object[] { gid, type, cid }),
            (data) => {
                Uinfo.Instance.AddItemAndShow(data.get_items);
                Uinfo.Instance.AddItem(data.cost_items);
                Singleton<CaptainInfo>.Instance.Refresh();
                Refresh(callback);
            });
    }

    /// <summary>
    /// Plain recharge. The pay entry's _id is sent both to get the order and as the price-level
    /// string for the payment data.
    /// </summary>
    public void RequestRecharge (P_Pay payInfo) {
        IPlatform platform = PlatformSdk.GetInstance();
        Rpc.SendWithTouchBlocking<int>(
            "getTradeCode",
            Json.ToJsonString(new object[] {
                platform.getPlatformName(),
                0,
                User.BattleServer.index,
                1,
                payInfo._id
            }),
            (orderId) => {
                P_PaymentSendData data = SdkHelper.CreatePayData(orderId.ToString(), payInfo._id.ToString(), payInfo.GetName(), 0, 1);
                platform.DoPay(data);
            });
    }

    public bool IsPayType(GiftType type) {
        return type == GiftType.Pay1 || type == GiftType.Pay2 || type == GiftType.Pay3 || type == GiftType.Pay4;
    }

    /// <summary>
    /// Returns 0 both for a gift at the first position and for a gift that is missing or on an
    /// unknown tab. In the Act tab, special gifts come first, so they shift the index.
    /// </summary>
    public int GetGiftIndexById(int gid) {
        P_Gift pgift = GetGiftById(gid);
        if (pgift == null) {
            return 0;
        }
        List<P_Gift> l = GetGiftListByTab(pgift.PageType);
        if (l == null) {
            return 0;
        }
        for (int i = 0; i < l.Count; i++) {
            if (l[i].gift_id == gid) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns -1 when nothing is found, unlike GetGiftIndexById, and the index is that of the
    /// first gift of this type in its tab.
    /// </summary>
    public int GetGiftIndexByType(GiftType type) {
        P_Gift pgift = GetGiftByType(type);
        if (pgift == null) {
            return -1;
        }
        List<P_Gift> l = GetGiftListByTab(pgift.PageType);
        if (l == null) {
            return -1;
        }
        for (int i = 0; i < l.Count; i++) {
            if (l[i].Type == type) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Among VipGift entries, returns targerId if it is present, otherwise the largest VipGift id,
    /// or -1 when there are none. With VipGift ids 3 and 7 and target 5, the result is 7.
    /// </summary>
    public int GetMaxGiftVipId(int targerId) {
        int gid = -1;
        for (int i = 0; i < _giftList.Count; i++) {
            if (_giftList[i].Type == GiftType.VipGift) {
                if (targerId == _giftList[i].gift_id) {
                    gid = targerId;
                    break;
                }
                if (gid < _giftList[i].gift_id) {
                    gid = _giftList[i].gift_id;
                }
            }
        }
        return gid;
    }

    /// <summary>
    /// Replaces _pointInfo and rebuilds its id dictionary before broadcasting. The point getters
    /// below need this to have finished at least once.
    /// </summary>
    public void GetGIftPointInfo(Action callback) {
        Rpc.SendWithTouchBlocking<P_GiftPointInfo>(
            "getGiftPointInfo",
            null,
            (data) => {
                _pointInfo = data;
                _pointInfo.UpdatePointDataDic();
                _eventCenter.UpdateGiftPoint.Broadcast();
                callback?.Invoke();
            });
    }

    public void GetGiftPointReward(int point, Action callback = null) {
        Rpc.SendWithTouchBlocking<P_GetGiftPointReward>(
            "getGiftPointReward",
            Json.ToJsonString(new object[] { point }),
            (data) => {
                Uinfo.Instance.AddItemAndShow(data.get_reward);
                // Clearing the cached record makes the next GetRewardRecordList parse the new
                // reward_record string.
                _pointInfo.ResetRewardRecordList(data.reward_record);
                _eventCenter.UpdateGiftPoint.Broadcast();
                callback?.Invoke();
            });
    }

    //获取当前点数
    public int GetGiftPoint() {
        return (int)Singleton<BagInfo>.Instance.GetItemCount(70072);
    }

    //获取活动结束时间
    public int GetGiftPointEndTs() {
        return _pointInfo.end_ts;
    }

    public Dictionary<int, cfg_gift_point> GetGiftPointList() {
        return _pointInfo.dicPointData;
    }

    //获取距离下一个领取点数所需的点数
    public int GetNextNeedGiftPoint() {
        // Returns the first configured threshold, in config order, that has not been claimed, or
        // -1 when all are claimed. For thresholds 100, 200, 300 with 100 claimed, the result is
        // 200.
        var giftPoints = Cfg.Gift.GetGiftPointList();
        var rewardRecordList = _pointInfo.GetRewardRecordList();
        for (int i = 0; i < giftPoints.Count; i++) {
            if(!rewardRecordList.Contains(giftPoints[i])) {
                return giftPoints[i];
            }
        }
        return -1;
    }

    public bool CheckPointRewardGot(int point) {
        return _pointInfo.GetRewardRecordList().Contains(point);
    }


    //获取距离下一个领取点数所占的当前进度百分比
    public int CheckGiftPointRewardProcess() {
        // Integer percentage of the current points against the next unclaimed threshold, with 0
        // when none is left. For 150 points and a next threshold of 200 the result is 75; it goes
        // above 100 once the points pass the threshold.
        var next = GetNextNeedGiftPoint();
        if (next <= 0) return 0;
        var cur = GetGiftPoint();
        return cur * 100 / next;
    }
}

/// <summary>
/// Server gift entry. Every config-backed property reads data, which is only set by InitData, so
/// those properties cannot be used before InitData runs.
/// </summary>
public class P_Gift {
    public int gift_id;
    public long limit_ts;
    public int is_top;
    public int point;
    public string contents;
    public float PriceGold {
        get {
            return data.price_gold;
        }
    }
    public int OriginalPrice {
        get {
            return data.original_price;
        }
    }
    public int Order {
        get {
            return data.order;
        }
    }
    public int Interface_type {
        get {
            return data.interface_type;
        }
    }
    public int Code {
        get {
            return data.code;
        }
    }
    public string Name {
        get {
            return data.name;
        }
    }
    public string Review_name {
        get {
            return data.review_name;
        }
    }
    public string Desc {
        get {
            return data.desc;
        }
    }
    public int Vip {
        get {
            return data.vip_level;
        }
    }
    public string Suit_type {
        get {
            return data.suit_type;
        }
    }
    public GiftType Type {
        get {
            return (GiftType)data.type;
        }
    }
    public GiftTabType PageType {
        get {
            return (GiftTabType)data.page_type;
        }
    }
    public string Tip {
        get {
            return data.buy_desc;
        }
    }
    /// <summary>
    /// Seconds left until limit_ts, clamped at 0 once the deadline has passed.
    /// </summary>
    public long LeftTime {
        get {
            return Math.Max(limit_ts - TimeManager.ServerTimestamp, 0);
        }
    }

    /// <summary>
    /// Looked up from config on every read, not cached.
    /// </summary>
    public P_Pay Pay {
        get {
            return Cfg.Gift.GetPayData(gift_id);
        }
    }
    protected cfg_gift_package data;
    private List<GiftItem> itemList;
    public List<GiftItem> ItemList {
        get { return itemList; }
        set { itemList = value; }
    }
    public List<P_Gift> subGiftList;

    /// <summary>
    /// Loads the config entry and its points. Item contents sent by the server, if present, take
    /// the place of the configured item list.
    /// </summary>
    public virtual void InitData() {
        data = Cfg.Gift.GetGiftData(gift_id);
        point = data.points;
        if (!string.IsNullOrEmpty(contents)) {
            ItemList = new List<GiftItem>();
            var strs = contents.Split(',');
            foreach (var str in strs) {
                P_Item item = new P_Item(str);
                GiftItem gItem = new GiftItem(item.id, item.count, false);
                ItemList.Add(gItem);
            }
        } else
            ItemList = Cfg.Gift.GetItemListById(gift_id);
    }
}

public class P_GiftItem {
    public string cost_items;
    public string get_items;
}

public class P_GiftPackage {
    public List<P_Gift> giftPackage_Info;
    public string vip_buy_gift;
    public int gift_gold;
    public int comulative_gold;
    public P_RandomGiftReward random_ship_part_gift;
    public List<P_SpecialDailyGift> daily_gift;
}

public class P_RandomGiftReward {
    public int gift_id;
    public string contents;
}

public class P_GidtRechargeData {
    public int id;
    public string reward;
}

/// <summary>
/// Daily gift built only from server fields. Its InitData makes a config entry in place of a
/// lookup.
/// </summary>
public class P_SpecialDailyGift : P_Gift {
    public string name;// 名称
    public int pay_id;
    public int stock_num;// 限购次数
    public int gift_point;

    public override void InitData() {
        point = gift_point;
        // Only interface_type, name and buy_desc are set, so Order, Type, PageType and the other
        // config-backed values keep their defaults. When contents is empty, ItemList is left as it
        // was.
        data = new cfg_gift_package() {
            interface_type = 0,
            name = name,
            buy_desc = Lang.Get("还可购买{0}次", stock_num)
        };
        if (!string.IsNullOrEmpty(contents)) {
            ItemList = new List<GiftItem>();
            var strs = contents.Split(',');
            foreach (var str in strs) {
                P_Item item = new P_Item(str);
                GiftItem gItem = new GiftItem(item.id, item.count, false);
                ItemList.Add(gItem);
            }
        }
    }
}

public class P_GiftPointInfo {
    public string reward_record;
    public int end_ts;

    private List<int> _gotRewardList;

    public List<cfg_gift_point> cfg_gift_point;
    public Dictionary<int, cfg_gift_point> dicPointData;

    /// <summary>
    /// Parses reward_record once and caches the result until ResetRewardRecordList clears it. An
    /// empty record gives an empty list, and a non-numeric entry throws during parsing.
    /// </summary>
    public List<int> GetRewardRecordList() {
        if (_gotRewardList != null) {
            return _gotRewardList;
        }
        if (string.IsNullOrEmpty(reward_record)) {
            _gotRewardList = new List<int>();
        } else {
            _gotRewardList = reward_record.Split(',').Select(int.Parse).ToList();
        }
        return _gotRewardList;
    }

    public void ResetRewardRecordList(string record) {
        reward_record = record;
        _gotRewardList = null;
    }

    /// <summary>
    /// Sorts the config entries by id, then indexes them by id. A duplicate id makes Dictionary.Add
    /// throw, so the ids must be unique.
    /// </summary>
    public void UpdatePointDataDic () {
        cfg_gift_point.Sort((a, b) => { return a.id.CompareTo(b.id); });
        dicPointData = new Dictionary<int, cfg_gift_point>();
        for (int i = 0; i < cfg_gift_point.Count; i++) {
            var pointData = cfg_gift_point[i];
            dicPointData.Add(pointData.id, pointData);
        }
    }
}

public class P_GetGiftPointReward {
    public string get_reward;
    public string reward_record;
}
