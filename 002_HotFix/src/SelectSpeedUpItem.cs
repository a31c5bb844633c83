/*
 * Drives one row in a speed-up selection list. Each row is set up in one of three modes: direct
 * completion, gift shortcut, or a concrete item. It then shows a name, description, icon, owned
 * count and either use or buy buttons. An Init method stores the production context and item id in
 * fields, then RefreshItemUi recounts the bag, runs SetItemBtn to work out the price and picks the
 * visible buttons. The handlers wired in OnCreate read those same fields at click time, either
 * opening the complex speed-up dialog or calling OnClickSpeedUpButton, which branches on the
 * produce type to use, pay for or buy items. OnCreate must run before any Init or Refresh call,
 * since those write straight into the cached UI references.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectSpeedUpItem : ListItem
{
    /// <summary>
    /// Selects the branch taken by both button handlers and by OnClickSpeedUpButton; each Init
    /// method sets it.
    /// </summary>
    public ProduceType Type { get; private set; }

    private Text _nameText, _descText;
    private JDText _textCount;
    private GameObject _countPanel;
    private Image _icon;
    private GameObject _btnUseItemGroup, _btnGiftGroup;
    private Button _btnUseItem, _btnUseMore, _btnUseGold, _btnGoGift;
    private JDText _textBtnGold, _textBuyPrice;
    private Image _iconBuyBtn;
    /// <summary>
    /// _costNum is how many units the action needs: 1 for plain items, or the needed amount for
    /// module, armour and core rows. _ownedNum is the bag count, or for ids up to 3 the rounded
    /// resource total set in SetItemBtn. _price is the figure SetItemBtn writes into the price
    /// text.
    /// </summary>
    private int _itemId, _price, _costNum, _ownedNum;
    /// <summary>
    /// A value of -1 means no fixed price, which lets SetItemBtn fall back to the shop gold price
    /// when the item is for sale. A non-negative value is used as is when no earlier pricing rule
    /// applies.
    /// </summary>
    private int _defaultPrice;
    /// <summary>
    /// Recorded by Init and RefreshCompeleteItemUi as the remaining production time.
    /// </summary>
    private int _leftTime;
    /// <summary>
    /// Set only by InitItem, InitMachineArmour, InitExpandModule and InitEnergyCore. It feeds the
    /// count label for ids 14017, 34 and 50011 and the resource dialog opened by the use-more
    /// button.
    /// </summary>
    private long _resNeedCount;
    private int _buildingPos;
    private P_ProduceItem _pItem;
    private ProduceTeamInfo _ptInfo;
    private P_VipShopInfo _vipShopInfo;
    private P_ShipInfo _shipInfo;
    /// <summary>
    /// Decides what SetItemBtn does. Item computes a price and shows the use/buy group, and Gift
    /// swaps to the gift group. Compelete matches no case, so both groups and the price text stay
    /// as they were.
    /// </summary>
    private SpeedUpItemMode _itemMode;
    private P_BuildingTeamInfo _buildingTeamInfo;
    /// <summary>
    /// Receives an int whose meaning depends on the path. It can be the time value from a building
    /// speed-up reply, the use base number for resource bags, a count or resource total for other
    /// items, or the bought quantity for purchases.
    /// </summary>
    private Action<int> _callback;

    /// <summary>
    /// Name colors by mode: normal for item rows, free for the gift row and complete for the
    /// direct-completion row.
    /// </summary>
    private static Color _normalColor = new Color(1, 0.8f, 0);
    private static Color _freeColor = new Color(0, 1.0f, 0);
    private static Color _completeColor = new Color(0.8f, 0.2f, 1f);

    /// <summary>
    /// Caches every child reference by path and wires the four buttons once. The handlers read
    /// fields when clicked, so they act on whatever the latest Init or Refresh call stored.
    /// </summary>
    public override void OnCreate()
    {
        _nameText = transform.FindText("NameText");
        _descText = transform.FindText("DescText");
        _textCount = transform.Find<JDText>("Icon/Text/Text");
        _countPanel = transform.Find<Image>("Icon/Text").gameObject;
        _icon = transform.Find<Image>("Icon/Image");
        _btnUseItemGroup = transform.Find("BtnItem").gameObject;
        _btnGiftGroup = transform.Find("BtnGift").gameObject;
        _btnUseItem = transform.Find<Button>("BtnItem/UseBtns/BtnUseItem");
        _btnUseMore = transform.Find<Button>("BtnItem/UseBtns/BtnUseMore");
        _btnUseGold = transform.Find<Button>("BtnItem/BtnUseBuy");
        _textBtnGold = transform.Find<JDText>("BtnItem/BtnUseBuy/Text");
        _textBuyPrice = transform.Find<JDText>("BtnItem/BtnUseBuy/Nub/PriceText");
        _iconBuyBtn = transform.Find<Image>("BtnItem/BtnUseBuy/Nub/Image");

        _btnGoGift = transform.FindButton("BtnGift/BtnGo");

        _btnUseItem.onClick.AddListener(() =>
        {
            // Timed production types hand off to the complex speed-up dialog with the stored
            // produce item, team info and position instead of using the item here; the return only
            // leaves the lambda.
            if (Type == ProduceType.Building || Type == ProduceType.Soldier || Type == ProduceType.Tech ||
                Type == ProduceType.CaptEquip || Type == ProduceType.TacticByBuild ||
                Type == ProduceType.TacticByTech || Type == ProduceType.TacticStudy)
            {
                DialogManager.Show<_D_Top_SpeedUpComplex>()
                    .OnShow(Type, _pItem, _ptInfo, _buildingPos, _itemId, null);
                return;
            }
            else if (Type == ProduceType.ShipReform)
            {
                // Reads _shipInfo.ship_id, so this path relies on the first Init overload having
                // been given a ship info.
                DialogManager.Show<_D_Top_SpeedUpComplex>().OnShowShipReformSpeedUpItem(Type, _shipInfo.ship_id, _itemId);
            }
            else
            {
                // Remaining types, such as Item and the module, armour and core purchases, act
                // directly.
                OnClickSpeedUpButton();
            }
        });
        // The buy button skips the dialogs above and goes straight to the use or purchase logic.
        _btnUseGold.onClick.AddListener(OnClickSpeedUpButton);
        _btnUseMore.onClick.AddListener(() =>
        {
            // Item rows open the resource variant with _resNeedCount; every other type opens the
            // general dialog with the stored context.
            if (Type != ProduceType.Item)
                DialogManager.Show<_D_Top_SpeedUpComplex>()
                    .OnShow(Type, _pItem, _ptInfo, _buildingPos, _itemId, null);
            else
                DialogManager.Show<_D_Top_SpeedUpComplex>()
                    .OnShowResource(Type, _buildingPos, _itemId, _resNeedCount, null);
        });
        _btnGoGift.onClick.AddListener(() =>
        {
            // Opens the gift dialog on its VIP tab when that tab has at least one gift; an empty
            // list falls back to the dialog's default view.
            var giftList = Singleton<GiftManager>.Instance.GetGiftListByTab(GiftTabType.Vip);
            if (giftList.Count > 0)
                DialogManager.Show<_D_Gift>().OnShowTab(GiftTabType.Vip, null);
            else
                DialogManager.Show<_D_Gift>().OnShow(null);
        });
    }

    /// <summary>
    /// Sets up the direct-completion row with item id 0 and Compelete mode, so SetItemBtn never
    /// touches its buttons or price. The count panel is hidden, and RefreshCompeleteItemUi later
    /// decides whether the row is shown at all.
    /// </summary>
    public virtual void InitCompleteItem(ProduceType produceType, int buildingPos, Action<int> callback = null)
    {
        _itemId = 0;
        _itemMode = SpeedUpItemMode.Compelete;
        Type = produceType;
        _buildingPos = buildingPos;
        _callback = callback;
        _nameText.text = Lang.Get("直接完成");
        _nameText.color = _completeColor;
        _descText.text = Lang.Get("花费氪晶直接完成");
        _icon.sprite = _D_SelectSpeedUp._instance.FindSprite("GoldIcon");
        _countPanel.SetActive(false);
    }

    public void InitGiftItem(ProduceType type, Action<int> callback = null)
    {
        Type = type;
        // Position is not a parameter here, so the lookup uses whatever _buildingPos an earlier
        // Init left, which is 0 on a new row.
        _buildingTeamInfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
        _itemMode = SpeedUpItemMode.Gift;
        _callback = callback;
        _nameText.text = Lang.Get("获取加速道具");
        _nameText.color = _freeColor;
        _icon.sprite = JDResources.Load<Sprite>("Item/20377");
        _descText.text = Lang.Get("购买礼包可获得大量加速道具");
        _countPanel.SetActive(false);
        // In Gift mode this only swaps the button groups; no price is computed.
        SetItemBtn();
    }

    /// <summary>
    /// Overload for one unit with no fixed price (-1) and the item's own description. It is the
    /// only place _shipInfo is assigned, so other Init calls keep the previous ship info.
    /// </summary>
    public virtual void Init(ProduceType type, P_ProduceItem info, ProduceTeamInfo teamInfo, int buildingPos, int id,
        Action<int> callback = null, P_ShipInfo shipInfo = null)
    {
        _shipInfo = shipInfo;
        Init(type, info, teamInfo, buildingPos, id, 1, -1, null, callback);
    }

    /// <summary>
    /// Stores the whole context first, because SetItemBtn and RefreshItemUi, called at the end,
    /// read these fields. The bag count is narrowed to int.
    /// </summary>
    public virtual void Init(ProduceType type, P_ProduceItem info, ProduceTeamInfo teamInfo,
        int buildingPos, int id, int count, int price, string desc, Action<int> callback = null)
    {
        Type = type;
        _pItem = info;
        _ptInfo = teamInfo;
        _buildingPos = buildingPos;
        // Looked up for every type; the result may be null, and later code checks for that before
        // use.
        _buildingTeamInfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
        _itemId = id;
        _itemMode = SpeedUpItemMode.Item;
        _costNum = count;
        _ownedNum = (int) Uinfo.Instance.Bag.GetItemCount(_itemId);
        _defaultPrice = price;
        _callback = callback;

        _nameText.text = Cfg.Item.GetItemName(id);
        _nameText.color = _normalColor;

        // Time-based types record the remaining time. A free speed-up window is used when it is
        // reported as non-negative, and the production's own left time otherwise. With neither a
        // produce item nor a building team, _leftTime keeps its earlier value.
        if (type != ProduceType.ExpandModule && type != ProduceType.Item && type != ProduceType.MachineArmour)
        {
            if (_pItem != null)
            {
                _leftTime = _pItem.GetCanFreeTalentSpeedUpLeftTime();
                if (_leftTime < 0)
                    _leftTime = _pItem.left_time;
            }
            else
            {
                if (_buildingTeamInfo != null)
                {
                    _leftTime = _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime();
                    if (_leftTime < 0)
                        _leftTime = _buildingTeamInfo.GetLeftTime();
                }
            }
        }

        // A given desc wins, and resource-like types use the plain item description. Timed types
        // fill the use text's placeholder with the item's base time, formatted and wrapped in
        // green.
        if (desc != null)
        {
            _descText.text = desc;
        }
        else if (type == ProduceType.Item || type == ProduceType.ExpandModule || type == ProduceType.EnergyCore ||
                 type == ProduceType.MachineArmour)
        {
            _descText.text = Cfg.Item.GetItemDesc(id);
        }
        else
        {
            _descText.text = string.Format(Cfg.Item.GetItemUseDesc(id),
                string.Format("<Color=#00ff00>{0}</Color>",
                    GlobalUtils.UseTimeFormat(Cfg.Item.GetItemUseBaseNum(id))));
        }

        _icon.sprite = Cfg.Item.GetItemIcon(id);
        // Runs after every field is set. It recounts the bag, runs SetItemBtn for the price and
        // chooses the buttons.
        RefreshItemUi(id);
    }

    /// <summary>
    /// Resource item row: keeps the needed amount for the use-more dialog and delegates with count
    /// 1 and no fixed price.
    /// </summary>
    public virtual void InitItem(int buildingPos, int id, long needCount, Action<int> callback = null)
    {
        _resNeedCount = needCount;
        Init(ProduceType.Item, null, null, buildingPos, id, 1, -1, null, callback);
    }

    /// <summary>
    /// Uses item 34 with needCount as both cost and default price. Unless an earlier rule in
    /// SetItemBtn matches, the shown price equals needCount.
    /// </summary>
    public void InitMachineArmour(int buildingPos, int needCount, Action<int> callback = null)
    {
        _resNeedCount = needCount;
        Init(ProduceType.MachineArmour, null, null, buildingPos,
            34, needCount, needCount, null, callback);
    }

    /// <summary>
    /// Item 14017 gets the same setup, with needCount as both cost and fixed price.
    /// </summary>
    public void InitExpandModule(int buildingPos, int needCount, Action<int> callback = null)
    {
        int itemId = 14017;
        _resNeedCount = needCount;
        Init(ProduceType.ExpandModule, null, null, buildingPos, itemId, needCount, needCount, null, callback);
    }

    /// <summary>
    /// Passes price -1 for item 50011. SetItemBtn's own rule for that id multiplies the shop gold
    /// price by needCount whatever is owned; for example, 4 needed at 25 each shows 100.
    /// </summary>
    public void InitEnergyCore(int buildingPos, int needCount, Action<int> callback = null)
    {
        _resNeedCount = needCount;
        Init(ProduceType.EnergyCore, null, null, buildingPos, 50011, needCount, -1, null, callback);
    }

    /// <summary>
    /// Sets only type, mode, id and texts. _costNum, _defaultPrice, _buildingPos and the context
    /// fields keep earlier values, and a new row's int fields start at 0. SetItemBtn runs here with
    /// the old _ownedNum, then again inside RefreshItemUi after the recount.
    /// </summary>
    public void InitUseTiliItem(int itemId, Action<int> callback = null)
    {
        Type = ProduceType.Item;
        _itemMode = SpeedUpItemMode.Item;
        _itemId = itemId;
        _callback = callback;
        _nameText.text = Cfg.Item.GetItemName(_itemId);
        _nameText.color = _normalColor;
        _descText.text = Cfg.Item.GetItemDesc(_itemId);
        _icon.sprite = Cfg.Item.GetItemIcon(_itemId);
        SetItemBtn();
        RefreshItemUi(_itemId);
    }

    /// <summary>
    /// In Item mode, picks _price by the first matching rule in a fixed order and writes it into
    /// the price text, which GetPrice parses back. The order matters because ids such as 50011
    /// would otherwise reach the generic shop rule.
    /// </summary>
    private void SetItemBtn()
    {
        switch (_itemMode)
        {
            case SpeedUpItemMode.Item:
                _btnUseItemGroup.SetActive(true);
                _btnGiftGroup.SetActive(false);
                if (_itemId == 12004)
                {
                    _price = 0;
                }
                else if (_itemId == 10021 || _itemId == 10022 || _itemId == 10023)
                {
                    //广告看视频免费
                    _price = 0;
                }
                else if (_itemId <= 3)
                {
                    // Ids at or below 3 are priced from VIP shop sell info. _vipShopInfo and its
                    // config are dereferenced directly, so such ids need a sell entry. _ownedNum
                    // is replaced by the rounded resource total so the description can show it.
                    _vipShopInfo = Uinfo.Instance.VipShop.GetSellInfo(_itemId, 3);
                    _ownedNum = Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(_itemId)));
                    var cfg = Cfg.VipShop.GetData(_vipShopInfo.id);
                    switch (_itemId)
                    {
                        case 1:
                            _descText.text = Lang.Get("总计获得{0}金属", _ownedNum);
                            break;
                        case 2:
                            _descText.text = Lang.Get("总计获得{0}晶体", _ownedNum);
                            break;
                        case 3:
                            _descText.text = Lang.Get("总计获得{0}能源", _ownedNum);
                            break;
                    }

                    // While a reduced-price purchase is enabled, the row shows the reduced gold
                    // price and how many such purchases remain: max_buy minus reduce_buy, for
                    // example 5 - 2 = 3. Otherwise it shows max_gold.
                    if (_vipShopInfo.enable_reduce == 1)
                    {
                        _descText.text += "\n" +
                                          Lang.Get("<Color=#00ff00ff>还可{0}氪晶购买{1}次</Color>",
                                              cfg.reduce_buy_gold, _vipShopInfo.max_buy - _vipShopInfo.reduce_buy);
                        _price = cfg.reduce_buy_gold;
                    }
                    else
                    {
                        _price = cfg.max_gold;
                    }
                }
                else if (Cfg.Item.ScoreForgeSpeedUpItemList.Contains(_itemId)
                         && Singleton<BagInfo>.Instance.GetItemCount(_itemId) == 0)
                {
                    // Score-forge items with none in the bag are priced in points from the state
                    // helper instead of gold.
                    _price = Singleton<StateHelpStopInfo>.Instance.GetItemStateScorePrice(_itemId);
                }
                else if (_itemId == 50011)
                {
                    // Scales with _costNum without subtracting what is already owned.
                    _price = Cfg.ShopItem.GetItemGoldPrice(_itemId) * _costNum;
                }
                else if (_defaultPrice < 0 && Cfg.ShopItem.CheckIsForSale(_itemId))
                {
                    // With no fixed price and the item for sale, only the shortfall is charged.
                    // With cost 5, 2 owned and unit price 10, the price is 10 * 3 = 30; with 7
                    // owned it is Max(0, -2) = 0.
                    _price = Cfg.ShopItem.GetItemGoldPrice(_itemId) * Mathf.Max(0, _costNum - _ownedNum);
                }
                else
                {
                    // Anything else shows the given default, which is -1 when no fixed price was
                    // passed and the item isn't for sale.
                    _price = _defaultPrice;
                }
                _textBuyPrice.text = _price.ToString();
                break;

            case SpeedUpItemMode.Gift:
                _btnUseItemGroup.SetActive(false);
                _btnGiftGroup.SetActive(true);
                break;
        }
    }

    public int GetPrice()
    {
        // Parses the price text rather than returning _price. It only works after SetItemBtn has
        // written a number there in Item mode; int.Parse throws on text that isn't an integer.
        return int.Parse(_textBuyPrice.text);
    }

    /// <summary>
    /// Rebinds the completion row to current production state, taking the first produce item from
    /// the team info. It hides the row and returns false when the produce item or the building team
    /// reports a free window of exactly 0; otherwise it shows the row and returns true.
    /// </summary>
    public bool RefreshCompeleteItemUi(ProduceTeamInfo teamInfo, P_BuildingTeamInfo btInfo, int leftTime)
    {
        _ptInfo = teamInfo;
        _pItem = teamInfo != null ? teamInfo.GetFirstTeamInfo() : null;
        _buildingTeamInfo = btInfo;
        _leftTime = leftTime;
        if (_pItem != null && _pItem.GetCanFreeTalentSpeedUpLeftTime() == 0)
        {
            gameObject.SetActive(false);
            return false;
        }

        if (_buildingTeamInfo != null && _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime() == 0)
        {
            gameObject.SetActive(false);
            return false;
        }

        gameObject.SetActive(true);
        SetItemBtn();
        return true;
    }

    /// <summary>
    /// Swaps in new building team info and reruns SetItemBtn; the item id and counts stay as Init
    /// set them.
    /// </summary>
    public void RefreshFreeItemUi(P_BuildingTeamInfo btinfo)
    {
        _buildingTeamInfo = btinfo;
        SetItemBtn();
    }

    /// <summary>
    /// Same as the overload above, for a produce item.
    /// </summary>
    public void RefreshFreeItemUi(P_ProduceItem pItem)
    {
        _pItem = pItem;
        SetItemBtn();
    }

    /// <summary>
    /// Recounts the bag and reruns SetItemBtn before choosing a layout. Ids 1 to 3 and the purchase
    /// ids 14017, 34 and 50011 show the buy button and hide both use buttons. Any other id shows
    /// the use buttons when enough is owned and the buy-and-use button otherwise.
    /// </summary>
    public void RefreshItemUi(int id)
    {
        _ownedNum = (int) Uinfo.Instance.Bag.GetItemCount(_itemId);
        SetItemBtn();
        if (_itemId == 3 || _itemId == 1 || _itemId == 2) //特殊处理发电站 金,氪,能量 
        {
            _countPanel.SetActive(true);
            _btnUseGold.gameObject.SetActive(true);
            _textBtnGold.text = Lang.Get("购买");

            _btnUseItem.gameObject.SetActive(false);
            _btnUseMore.gameObject.SetActive(false);

            // The label shows the current resource total, formatted by GLobal.NumFormat, instead
            // of a bag count.
            _textCount.text = Lang.Get("数量: {0}",
                GLobal.NumFormat(Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(_itemId)))));
        }
        else if (_itemId == 14017)
        {
            _countPanel.SetActive(true);
            _btnUseGold.gameObject.SetActive(true);
            _textBtnGold.text = Lang.Get("购买");
            _iconBuyBtn.sprite = JDResources.Load<Sprite>("Icon/icon_149"); //氪晶

            _btnUseItem.gameObject.SetActive(false);
            _btnUseMore.gameObject.SetActive(false);

            // For these purchase ids the label shows the needed amount, not what is owned.
            _textCount.text = Lang.Get("数量: {0}", _resNeedCount);
        }
        else if (_itemId == 34)
        {
            _countPanel.SetActive(true);
            _btnUseGold.gameObject.SetActive(true);
            _textBtnGold.text = Lang.Get("购买");
            _iconBuyBtn.sprite = JDResources.Load<Sprite>("Icon/icon_149"); //氪晶

            _btnUseItem.gameObject.SetActive(false);
            _btnUseMore.gameObject.SetActive(false);

            _textCount.text = Lang.Get("数量: {0}", _resNeedCount);
        }
        else if (_itemId == 50011)
        {
            _countPanel.SetActive(true);
            _btnUseGold.gameObject.SetActive(true);
            _textBtnGold.text = Lang.Get("购买");
            _iconBuyBtn.sprite = JDResources.Load<Sprite>("Icon/icon_149"); //氪晶

            _btnUseItem.gameObject.SetActive(false);
            _btnUseMore.gameObject.SetActive(false);

            _textCount.text = Lang.Get("数量: {0}", _resNeedCount);
        }
        else if (_ownedNum >= _costNum) //道具
        {
            _countPanel.SetActive(true);
            _btnUseGold.gameObject.SetActive(false);
            _btnUseItem.gameObject.SetActive(true);
            // Use-more appears only on Item rows holding more than one; owning exactly 1 shows
            // just the single-use button.
            if (Type == ProduceType.Item)
                _btnUseMore.gameObject.SetActive(_ownedNum > 1);
            else
                _btnUseMore.gameObject.SetActive(false);
            _textCount.text = Lang.Get("数量: {0}", _ownedNum);
        }
        else //加速道具不足
        {
            // When the bag falls short, the count panel is hidden and the buy-and-use button
            // shown. Its currency icon follows the same score-forge list check that SetItemBtn
            // used for the price.
            _countPanel.SetActive(false);
            _btnUseItem.gameObject.SetActive(false);
            _btnUseMore.gameObject.SetActive(false);
            _btnUseGold.gameObject.SetActive(true);
            _textBtnGold.text = Lang.Get("购买并使用");
            if (Cfg.Item.ScoreForgeSpeedUpItemList.Contains(_itemId))
            {
                _iconBuyBtn.sprite = JDResources.Load<Sprite>("Icon/icon_344"); //团结勋章积分
            }
            else
            {
                _iconBuyBtn.sprite = JDResources.Load<Sprite>("Icon/icon_149"); //氪晶
            }
        }
    }

    /// <summary>
    /// True when the bag holds at least the needed count, using values from the last Init or
    /// RefreshItemUi. With _costNum still 0, this is true for any count.
    /// </summary>
    public bool HasSpeedUpItem()
    {
        return _ownedNum >= _costNum;
    }

    /// <summary>
    /// Handles a direct use or purchase. count is the bag quantity at click time and price is read
    /// back from the price text. speedUpTime is the item's configured value passed to the speed-up
    /// calls, while the overflow checks below use the separate use base number.
    /// </summary>
    private void OnClickSpeedUpButton()
    {
        Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 9);

        var count = Uinfo.Instance.Bag.GetItemCount(_itemId);
        var price = GetPrice();
        var speedUpTime = Cfg.Item.GetItemValue(_itemId);
        switch (Type)
        {
            case ProduceType.Building:
            {
                // With the item in the bag it is consumed; with none, the cost is paid through the
                // currency path below.
                if (count > 0)
                {
                    const int itemHour = 1;

                    var free = true;
                    var leftTiem = 0;
                    // The remaining time is the free VIP window when that is non-negative, else
                    // the building's left time. With no building team it stays 0 and free stays
                    // true.
                    if (_buildingTeamInfo != null)
                    {
                        leftTiem = _buildingTeamInfo.GetCanFreeVipSpeedUpLeftTime();
                        if (leftTiem < 0)
                        {
                            free = false;
                            leftTiem = _buildingTeamInfo.GetLeftTime();
                        }
                    }

                    var useTime = Cfg.Item.GetItemUseBaseNum(_itemId);
                    // Allows up to one hour of waste. With 1800 s left, a 3600 s item passes (3600
                    // <= 5400), while a 28800 s item goes to the confirmation, which reports 28800
                    // - 1800 = 27000 s of overflow.
                    if (useTime <= leftTiem + itemHour * 60 * 60) //还能用
                    {
                        // Plays the build-end effect first when the item covers the whole
                        // remaining time, then sends the speed-up; _callback gets the time value
                        // from the reply.
                        DelayWhenSpeedUpComplete(useTime, _buildingTeamInfo, () =>
                        {
                            Uinfo.Instance.BuildingTeam.SpeedUpByProp(_buildingPos, _itemId, count > 0,
                                speedUpTime, time =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    if (_callback != null) _callback(time);
                                });
                        });
                    }
                    else //溢出了  需求确认
                    {
                        var desc = free
                            ? Lang.Get("免费加速剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}")
                            : Lang.Get("剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}");
                        var d = Alert.YesNo(string.Format(desc,
                            string.Format("<Color=#00ff00>{0}</Color>", GLobal.TimeFormat(leftTiem, true, true)),
                            string.Format("<Color=#00ff00>{0}</Color>", GlobalUtils.UseTimeFormat(useTime)),
                            string.Format("<Color=#ff0000>{0}</Color>",
                                GLobal.TimeFormat(useTime - leftTiem, true, true))));
                        // The same request runs only after the player confirms, and the alert is
                        // closed before it is sent.
                        d.SetYesCallback(() =>
                        {
                            d.Close();
                            DelayWhenSpeedUpComplete(useTime, _buildingTeamInfo, () =>
                            {
                                Uinfo.Instance.BuildingTeam.SpeedUpByProp(_buildingPos, _itemId, count > 0, speedUpTime,
                                    time =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                        if (_callback != null) _callback(time);
                                    });
                            });
                        });
                    }
                }
                else
                {
                    // Prompt flag 6 decides whether a confirmation comes before the check with id
                    // 10. With the flag off, the check runs at once and CloseSpeedUpDialog is
                    // handed to it.
                    if (!Uinfo.Instance.Prompt.GetValue(6))
                    {
                        //不弹窗
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog)) //扣钻石
                            DelayWhenSpeedUpComplete(speedUpTime, _buildingTeamInfo, () =>
                            {
                                Uinfo.Instance.BuildingTeam.SpeedUpByProp(_buildingPos, _itemId, count > 0, speedUpTime,
                                    time =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                        if (_callback != null) _callback(time);
                                    });
                            });
                    }
                    else
                    {
                        //弹窗
                        const int opcode = 6;
                        var isTip = Uinfo.Instance.Prompt.GetValue(opcode);
                        var d = _AlertWithPrompt.YesNo(Lang.Get("确定花费{0}氪晶进行{1}吗？", price,
                                Cfg.Item.GetItemName(_itemId)), price,
                            isTip, 0);
                        d.SetYesCallbackWithPrompt(() =>
                        {
                            // The dialog's prompt choice is saved back to flag 6 before closing,
                            // so it governs the next purchase.
                            Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                            d.Close();
                            if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog)) //扣钻石
                                DelayWhenSpeedUpComplete(speedUpTime, _buildingTeamInfo, () =>
                                {
                                    Uinfo.Instance.BuildingTeam.SpeedUpByProp(_buildingPos, _itemId, count > 0,
                                        speedUpTime, time =>
                                        {
                                            Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                            if (_callback != null) _callback(time);
                                        });
                                });
                        });
                    }
                }

                break;
            }

            // Soldier, tech and equipment production use the same one-hour overflow check against
            // the produce item. They send through _ptInfo.SpeedUpByProp, and their replies only
            // play a sound without calling _callback.
            case ProduceType.Soldier: //战斗模块
            case ProduceType.Tech:
            case ProduceType.CaptEquip:
            {
                if (count > 0)
                {
                    const int itemHour = 1;

                    var free = true;
                    var leftTiem = 0;
                    // A null produce item leaves the remaining time at 0, so any item whose base
                    // time exceeds one hour goes to the confirmation.
                    if (_pItem != null)
                    {
                        leftTiem = _pItem.GetCanFreeTalentSpeedUpLeftTime();
                        if (leftTiem < 0)
                        {
                            free = false;
                            leftTiem = _pItem.left_time;
                        }
                    }

                    var useTime = Cfg.Item.GetItemUseBaseNum(_itemId);
                    if (useTime <= leftTiem + itemHour * 60 * 60) //还能用
                    {
                        // Needs _ptInfo from Init or RefreshCompeleteItemUi, since it is called
                        // without a null check.
                        _ptInfo.SpeedUpByProp(_pItem, _itemId, count > 0, speedUpTime,
                            time =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                            });
                    }
                    else //溢出了  需求确认
                    {
                        var desc = free
                            ? Lang.Get("免费加速剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}")
                            : Lang.Get("剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}");
                        var d = Alert.YesNo(string.Format(desc,
                            string.Format("<Color=#00ff00>{0}</Color>", GLobal.TimeFormat(leftTiem, true, true)),
                            string.Format("<Color=#00ff00>{0}</Color>", GlobalUtils.UseTimeFormat(useTime)),
                            string.Format("<Color=#ff0000>{0}</Color>",
                                GLobal.TimeFormat(useTime - leftTiem, true, true))));
                        d.SetYesCallback(() =>
                        {
                            d.Close();
                            _ptInfo.SpeedUpByProp(_pItem, _itemId, count > 0, speedUpTime,
                                time =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                });
                        });
                    }
                }
                else
                {
                    // Score-forge items are checked against the bag count of item 42 under prompt
                    // flag 35. They use _price from SetItemBtn and pass false where other paths
                    // pass count > 0.
                    if (Cfg.Item.ScoreForgeSpeedUpItemList.Contains(_itemId)) //消耗团结积分
                    {
                        const int opcode = 35;
                        price = _price;
                        if (!Uinfo.Instance.Prompt.GetValue(opcode))
                        {
                            // Without the prompt, a shortfall does nothing; the confirmed path
                            // shows an alert instead.
                            if (Singleton<BagInfo>.Instance.GetItemCount(42) >= price) //扣团结积分
                                _ptInfo.SpeedUpByProp(_pItem, _itemId, false, speedUpTime,
                                    time =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    });
                        }
                        else
                        {
                            var isTip = Uinfo.Instance.Prompt.GetValue(opcode);
                            var d = _AlertWithPrompt.YesNo(Lang.Get("确定花费{0}团结积分进行{1}吗？", price,
                                    Cfg.Item.GetItemName(_itemId)), price,
                                isTip, 0);
                            d.SetYesCallbackWithPrompt(() =>
                            {
                                Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                                d.Close();
                                if (Singleton<BagInfo>.Instance.GetItemCount(42) >= price) //扣团结积分 
                                    _ptInfo.SpeedUpByProp(_pItem, _itemId, false, speedUpTime,
                                        time =>
                                        {
                                            Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                        });
                                else
                                    Alert.Ok(Lang.Get("团结积分不足"));
                            });
                        }
                    }
                    else
                    {
                        // Other items go through the check with id 10 under prompt flag 6, using
                        // IsCountEnough with no close handler.
                        const int opcode = 6;
                        if (!Uinfo.Instance.Prompt.GetValue(opcode))
                        {
                            //不弹窗
                            if (ItemHelper.IsCountEnough(10, price)) //扣钻石
                                _ptInfo.SpeedUpByProp(_pItem, _itemId, count > 0, speedUpTime,
                                    time =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    });
                        }
                        else
                        {
                            //弹窗
                            var isTip = Uinfo.Instance.Prompt.GetValue(opcode);
                            var d = _AlertWithPrompt.YesNo(Lang.Get("确定花费{0}氪晶进行{1}吗？", price,
                                    Cfg.Item.GetItemName(_itemId)), price,
                                isTip, 0);
                            d.SetYesCallbackWithPrompt(() =>
                            {
                                Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                                d.Close();
                                if (ItemHelper.IsCountEnough(10, price)) //扣钻石
                                    _ptInfo.SpeedUpByProp(_pItem, _itemId, count > 0, speedUpTime,
                                        time =>
                                        {
                                            Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                        });
                            });
                        }
                    }
                }

                break;
            }

            case ProduceType.Item:
            {
                // Resource bag items are used one at a time and report their use base number to
                // _callback.
                if (Cfg.Item.MetalBagList.Contains(_itemId) || Cfg.Item.CrystalBagList.Contains(_itemId) ||
                    Cfg.Item.EnergyBagList.Contains(_itemId))
                {
                    ItemHelper.UseItem(_itemId, 1, itemStr =>
                    {
                        if (_callback != null)
                            _callback(Cfg.Item.GetItemUseBaseNum(_itemId));
                    });
                }
                else if (_itemId <= 3) //发电站的资源道具  购买
                {
                    // Ids up to 3 open the mall purchase dialog with their VIP shop info instead
                    // of using anything.
                    var vipShopInfo = Uinfo.Instance.VipShop.GetSellInfo(_itemId, 3);
                    DialogManager.Show<_D_BuyMallItem>().OnShow(vipShopInfo);
                }
                else if (Cfg.Item.SpecialItemList[ItemType.GoldBag].Contains(_itemId))
                {
                    // Gold bags report count, the bag quantity read before use.
                    ItemHelper.UseItem(_itemId, 1, str =>
                    {
                        if (_callback != null)
                            _callback((int) count);
                    });
                }
                else
                {
                    // Other items replace count with the resource total for the item's resource
                    // type, read before use, and _callback receives that total.
                    count = Mathf.RoundToInt(DataItem.GetResTotal(DataItem.GetResType(_itemId)));
                    ItemHelper.UseItem(_itemId, 1, str =>
                    {
                        if (_callback != null)
                            _callback((int) count);
                    });
                }

                break;
            }

            // Module, armour and core rows buy exactly _costNum units through PlayerInfo.BuyItem
            // after the check with id 10, each under its own prompt flag (33, 34, 37). They then
            // show a purchase message and pass the bought count to _callback.
            case ProduceType.ExpandModule:
            {
                count = _costNum;
                const int opcode = 33;
                if (!Uinfo.Instance.Prompt.GetValue(opcode))
                {
                    //不弹窗
                    if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog))
                    {
                        Singleton<PlayerInfo>.Instance.BuyItem(14017, (int) count,
                            () =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                MessageManager.Show(
                                    Lang.Get("购买  {0}x{1}成功", Cfg.Item.GetItemName(14017),
                                        count));
                                if (_callback != null)
                                    _callback((int) count);
                            });
                    }
                }
                else
                {
                    // Here the confirmation is built with its tip flag fixed to true rather than
                    // the stored prompt value.
                    var d = _AlertWithPrompt.YesNo(
                        Lang.Get("确定花费{0}氪晶进行{1}吗？", price,
                            Cfg.Item.GetItemName(14017)), price, true, 0);
                    d.SetYesCallbackWithPrompt(() =>
                    {
                        Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                        d.Close();
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog))
                        {
                            Singleton<PlayerInfo>.Instance.BuyItem(14017, (int) count,
                                () =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    MessageManager.Show(
                                        Lang.Get("购买  {0}x{1}成功", Cfg.Item.GetItemName(14017),
                                            count));
                                    if (_callback != null)
                                        _callback((int) count);
                                });
                        }
                    });
                }

                break;
            }

            case ProduceType.MachineArmour:
            {
                count = _costNum;
                const int opcode = 34;
                if (!Uinfo.Instance.Prompt.GetValue(opcode))
                {
                    //不弹窗
                    if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog))
                    {
                        // Same purchase flow for item 34, under flag 34.
                        Singleton<PlayerInfo>.Instance.BuyItem(34, (int) count,
                            () =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                MessageManager.Show(
                                    Lang.Get("购买  {0}x{1}成功", Cfg.Item.GetItemName(34),
                                        count));
                                if (_callback != null)
                                    _callback((int) count);
                            });
                    }
                }
                else
                {
                    var d = _AlertWithPrompt.YesNo(
                        Lang.Get("确定花费{0}氪晶进行{1}吗？", price,
                            Cfg.Item.GetItemName(34)), price, true, 0);
                    d.SetYesCallbackWithPrompt(() =>
                    {
                        Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                        d.Close();
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog))
                        {
                            Singleton<PlayerInfo>.Instance.BuyItem(34, (int) count,
                                () =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    MessageManager.Show(
                                        Lang.Get("购买  {0}x{1}成功", Cfg.Item.GetItemName(34),
                                            count));
                                    if (_callback != null)
                                        _callback((int) count);
                                });
                        }
                    });
                }

                break;
            }
            
            case ProduceType.EnergyCore:
            {
                count = _costNum;
                const int opcode = 37;
                if (!Uinfo.Instance.Prompt.GetValue(opcode))
                {
                    //不弹窗
                    if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog))
                    {
                        // Same purchase flow for item 50011, under flag 37.
                        Singleton<PlayerInfo>.Instance.BuyItem(50011, (int) count,
                            () =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                MessageManager.Show(
                                    Lang.Get("购买  {0}x{1}成功", Cfg.Item.GetItemName(50011),
                                        count));
                                if (_callback != null)
                                    _callback((int) count);
                            });
                    }
                }
                else
                {
                    var d = _AlertWithPrompt.YesNo(
                        Lang.Get("确定花费{0}氪晶进行{1}吗？", price,
                            Cfg.Item.GetItemName(50011)), price, true, 0);
                    d.SetYesCallbackWithPrompt(() =>
                    {
                        Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                        d.Close();
                        if (ItemHelper.IsCountEnoughWithFalseHandle(10, price, CloseSpeedUpDialog))
                        {
                            Singleton<PlayerInfo>.Instance.BuyItem(50011, (int) count,
                                () =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    MessageManager.Show(
                                        Lang.Get("购买  {0}x{1}成功", Cfg.Item.GetItemName(50011),
                                            count));
                                    if (_callback != null)
                                        _callback((int) count);
                                });
                        }
                    });
                }

                break;
            }
            
            // Tactic types use the same overflow check but request one unit through
            // StateTacticInfo.SpeedUpTactic. They use Item mode when the item is owned, and KrItem
            // mode when paid through the check with id 10 under flag 6.
            case ProduceType.TacticByBuild:
            case ProduceType.TacticByTech:
            case ProduceType.TacticStudy:
            {
                if (count > 0)
                {
                    const int itemHour = 1;

                    var free = true;
                    var leftTiem = 0;
                    if (_pItem != null)
                    {
                        leftTiem = _pItem.GetCanFreeTalentSpeedUpLeftTime();
                        if (leftTiem < 0)
                        {
                            free = false;
                            leftTiem = _pItem.left_time;
                        }
                    }

                    var useTime = Cfg.Item.GetItemUseBaseNum(_itemId);
                    if (useTime <= leftTiem + itemHour * 60 * 60) //还能用
                    {
                        Singleton<StateTacticInfo>.Instance.SpeedUpTactic(SpeedUpItemMode.Item, _pItem, _itemId,
                            1, () =>
                            {
                                Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                            });
                    }
                    else //溢出了  需求确认
                    {
                        var desc = free
                            ? Lang.Get("免费加速剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}")
                            : Lang.Get("剩余时间: {0}\n当前道具加速时间: {1}\n使用后会溢出时间: {2}");
                        var d = Alert.YesNo(string.Format(desc,
                            string.Format("<Color=#00ff00>{0}</Color>", GLobal.TimeFormat(leftTiem, true, true)),
                            string.Format("<Color=#00ff00>{0}</Color>", GlobalUtils.UseTimeFormat(useTime)),
                            string.Format("<Color=#ff0000>{0}</Color>",
                                GLobal.TimeFormat(useTime - leftTiem, true, true))));
                        d.SetYesCallback(() =>
                        {
                            d.Close();
                            Singleton<StateTacticInfo>.Instance.SpeedUpTactic(SpeedUpItemMode.Item, _pItem, _itemId,
                                1, () =>
                                {
                                    Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                });
                        });
                    }
                }
                else
                {
                    const int opcode = 6;
                    if (!Uinfo.Instance.Prompt.GetValue(opcode))
                    {
                            //不弹窗
                            if (ItemHelper.IsCountEnough(10, price)) //扣钻石
                                Singleton<StateTacticInfo>.Instance.SpeedUpTactic(SpeedUpItemMode.KrItem, _pItem,
                                    _itemId,
                                    1, () =>
                                    {
                                        Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                    });
                        }
                        else
                        {
                            //弹窗
                            var isTip = Uinfo.Instance.Prompt.GetValue(opcode);
                            var d = _AlertWithPrompt.YesNo(Lang.Get("确定花费{0}氪晶进行{1}吗？", price,
                                    Cfg.Item.GetItemName(_itemId)), price,
                                isTip, 0);
                            d.SetYesCallbackWithPrompt(() =>
                            {
                                Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                                d.Close();
                                if (ItemHelper.IsCountEnough(10, price)) //扣钻石
                                    Singleton<StateTacticInfo>.Instance.SpeedUpTactic(SpeedUpItemMode.KrItem, _pItem,
                                        _itemId,
                                        1, () =>
                                        {
                                            Game.Instance.AudioManager.PlaySound(AudioType.UiSoundEffect, 74);
                                        });
                            });
                        }
                    
                }

                break;
            }

        }
    }

    /// <summary>
    /// Handed to the currency checks as their handler; closes the whole selection dialog.
    /// </summary>
    private void CloseSpeedUpDialog()
    {
        DialogManager.CloseDialog<_D_SelectSpeedUp>();
    }

    /// <summary>
    /// 如果添加时间后能使建筑升级完成，则播放完成动画
    /// </summary>
    /// <param name="speedUpTime">加速道具的时间</param>
    private void DelayWhenSpeedUpComplete(int speedUpTime, P_BuildingTeamInfo btinfo, Action callback)
    {
        // When the added time covers the building's remaining time, the callback runs through the
        // building manager's end-of-build effect. Otherwise, or with no building team, it runs at
        // once. For example, 3600 s against 3000 s left takes the effect path, while 1800 s calls
        // back directly.
        if (btinfo != null && speedUpTime >= btinfo.GetLeftTime())
        {
            _BuildingManager.Instance.DoAfterBuildEndEffect(btinfo, callback);
        }
        else
        {
            if (callback != null)
                callback();
        }
    }
}
