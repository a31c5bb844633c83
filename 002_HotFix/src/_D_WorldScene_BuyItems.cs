/*
 * Shows a popup for refilling the player's energy stat toward a target, and lists ways to get
 * more. Each of the three OnShow_BuyLegendPirateEnergy overloads fills in the header (target name,
 * icon and cost). Each then calls SetHstore to draw the banner from player info and RefreshData to
 * ask the server for regeneration data. The server reply rebuilds a pool of ListItem rows cloned
 * from a hidden template. Row 0 is always the auto-refill countdown, which Update ticks every
 * frame. The rows after it are bag items, and their buttons call BuyItem with a DoItem mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class _D_WorldScene_BuyItems : Dialog
{
    private Text _txtTitle;
    private Text _txtName;
    private Text _txtCount;
    private Text _txtBanner;
    private Image _iconMain;

    private Transform _listRoot;
    /// <summary>
    /// Template row, kept hidden and cloned by AddListItem for every list row.
    /// </summary>
    private ObjectGroup _item0;


    protected override void InitRef()
    {
        _txtBanner = cuh.Get<Text>("_txtBanner");

        _txtTitle = cuh.Get<Text>("_txtTitle");
        _txtName = cuh.Get<Text>("_txtName");
        _txtCount = cuh.Get<Text>("_txtCount");
        _iconMain = cuh.Get<Image>("_iconMain");
        _listRoot = cuh.Get<Transform>("_listRoot");
        _item0 = cuh.Get<ObjectGroup>("_item0");
    }

    public override bool IsFullScreen() { return false; }
    public override bool NeedBlurBackground() { return true; }

    protected override void OnCreate()
    {
        // The lists are created here, before any show call or event, because ResetItemList,
        // RefreshData and Update all index them.
        _item0.gameObject.SetActive(false);
        _itemList = new List<ListItem>();
        _updateItem = new List<ListItem>();
        // When the energy event fires, the banner is redrawn and the list re-fetched, so row 0 can
        // switch between the countdown and the "full" message.
        AddEvent(EventCenter.Instance.SearchEnergy, (newEng) =>
        {
            _itemInfo.count = newEng;
            SetHstore();
            RefreshData();
        });
        cuh.Get<Button>("_btnBgClose").onClick.AddListener(Close);
    }

    /// <summary>
    /// Clones the template and parents it with worldPositionStays false, so it keeps its local
    /// layout inside _listRoot. It starts hidden until SetItem or SetCountTime turns it on.
    /// </summary>
    void AddListItem()
    {
        _newItem = new ListItem(Object.Instantiate(_item0), BuyItem);
        _newItem.transform.SetParent(_listRoot, false);
        _newItem.gameObject.SetActive(false);
        _itemList.Add(_newItem);
    }

    /// <summary>
    /// Pooled rows are hidden, not destroyed, so later refreshes reuse them. _updateItem is cleared
    /// so Update stops ticking a countdown that may no longer apply.
    /// </summary>
    void ResetItemList()
    {
        _updateItem.Clear();
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The count is re-read from player info every time, so the banner's stock line shows that
    /// value rather than any value set earlier. The banner's three lines are target name, cost
    /// (_extraInt), and current/max.
    /// </summary>
    void SetHstore()
    {
        _itemInfo.count = Uinfo.Instance.Player.Info.u_search_energy;
        _txtBanner.text = string.Format(Lang.Get("目标：{0}"), _targetName)
            + "\n" + string.Format(Lang.Get("消耗：{0}"), _extraInt)
            + "\n" + string.Format(Lang.Get("储量：{0}/{1}"), _itemInfo.count, Uinfo.Instance.Player.Info.max_u_search_energy);
    }

    /// <summary>
    /// The rebuild happens only inside the async reply. Until it arrives the rows stay as
    /// ResetItemList left them.
    /// </summary>
    void RefreshData()
    {
        Rpc.Send<P_getSEItem>("getSEItem", null, (_result) =>
        {
            ResetItemList();
            //continue setting player info
            Uinfo.Instance.Player.Info.max_u_search_energy = _result.max_count;
            SetHstore();

            // Row 0 is reserved for the timer, so at least one pooled row must exist before
            // indexing it.
            if (_itemList.Count == 0) AddListItem();
            // Passing "{0}" as the first format argument leaves a literal {0} in the finished
            // text, which ListItem.UpdateTime later fills with the remaining time. Only this
            // branch adds the row to _updateItem, so only a live countdown ticks.
            if (_result.next_ts > 0 && _itemInfo.count < Uinfo.Instance.Player.Info.max_u_search_energy)
            {
                _itemList[0].SetCountTime(_result.next_ts,
                                              Lang.Get("自动补充"),
                                              string.Format(Lang.Get("{0}后将会为指挥官恢复{1}单位的{2}"), "{0}", _result.recover, Cfg.Item.GetItemName(LegendPirateEnergyId)),
                                              Cfg.Item.GetItemIcon(LegendPirateEnergyId));
                _updateItem.Add(_itemList[0]);
            }
            else
            {
                // This branch runs when there is no next timestamp or energy is at max. The grey
                // rich-text message has no placeholder left after formatting, so UpdateTime's
                // extra argument is ignored and the text stays fixed.
                _itemList[0].SetCountTime(_result.next_ts, "<color=#cccccc>" + Lang.Get("自动补充") + "</color>",
                                              string.Format("<color=#cccccc>" + Lang.Get("{0}储量已满，暂停自动补充") + "</color>", Cfg.Item.GetItemName(LegendPirateEnergyId)),
                                              Cfg.Item.GetItemIcon(LegendPirateEnergyId));
            }

            // Bag rows start at index 1, after the timer row.
            var index_i = 1;
            var _userBag = Uinfo.Instance.Bag;
            // These ids are checked in this order, and each one gets a row only if the bag holds
            // at least one.
            var _items = new List<int> { 13019, 13020, 13021, 13022, 13023, 13024, 13025 };
            for (var j = 0; j < _items.Count; j++)
            {
                var _itemID = _items[j];
                if (_userBag.GetItemCount(_itemID) > 0)
                {
                    // index_i grows by one per added row, so it can only ever equal the pool size.
                    // One clone then covers the gap.
                    if (index_i == _itemList.Count) AddListItem();
                    _itemList[index_i].SetItem(new P_Good(_itemID, 100));
                    index_i++;
                }
            }

            // When item 13021 is not owned, the loop skipped it, so it gets an extra row priced
            // from the shop config. Because its bag count is 0, SetItem shows the buy-and-use
            // button. Example: owning only 13019 gives rows timer, 13019, 13021.
            if (_userBag.GetItemCount(13021) == 0)
            {
                if (index_i == _itemList.Count) AddListItem();
                _itemList[index_i].SetItem(new P_Good(13021, Cfg.ShopItem.GetItemGoldPrice(13021)));
                index_i++;
            }

        });
    }

    public void CheckLegendFuelOverload()
    {
    }

    /// <summary>
    /// 为传奇海盗补充燃料
    /// </summary>
    public void OnShow_BuyLegendPirateEnergy(P_WorldUnitInfo pirateInfo, int h_cost)
    {
        CheckLegendFuelOverload();
        // Old rows are hidden at once, so they don't show stale data while the request is pending.
        ResetItemList();

        _targetInfo = pirateInfo;
        _targetName = _targetInfo.GetPlanetLvName();
        _iconMain.sprite = WorldUtils.GetPlanetIcon(_targetInfo);
        _txtName.text = _targetInfo.GetPlanetLvName();

        // The cost is shown in _txtCount and again in the banner's cost line.
        _extraInt = h_cost;
        _itemInfo.id = LegendPirateEnergyId;

        _txtTitle.text = string.Format(Lang.Get("补充{0}"), Cfg.Item.GetItemName(LegendPirateEnergyId));
        _txtCount.text = string.Format(Lang.Get("需要 {0}"), _extraInt);
        SetHstore();
        // SetHstore runs now for an immediate banner and again in the RefreshData reply, after the
        // max is updated.
        RefreshData();
    }

    /// <summary>
    /// 为邮件中的传奇海盗补充燃料
    /// </summary>
    /// <param name="mailInfo"></param>
    /// <param name="h_cost"></param>
    public void OnShow_BuyLegendPirateEnergy(P_MailDetail mailInfo, int h_cost)
    {
        CheckLegendFuelOverload();
        ResetItemList();

        // The mail version takes the name and the photo from the mail details and leaves
        // _targetInfo as it was.
        _targetName = mailInfo.uname_def;
        _iconMain.sprite = WorldUtils.GetLegendIcon(mailInfo.def_photo);
        _txtName.text = _targetName;
        _extraInt = h_cost;
        _itemInfo.id = LegendPirateEnergyId;

        _txtTitle.text = string.Format(Lang.Get("补充{0}"), Cfg.Item.GetItemName(LegendPirateEnergyId));
        _txtCount.text = string.Format(Lang.Get("需要 {0}"), _extraInt);
        SetHstore();
        RefreshData();
    }

    /// <summary>
    /// 建设传奇海盗所需要的能量
    /// </summary>
    /// <param name="h_cost"></param>
    public void OnShow_BuyLegendPirateEnergy(int h_cost)
    {
        CheckLegendFuelOverload();
        ResetItemList();

        _targetName = Lang.Get("传奇海盗");
        // A fresh unit info with a fixed land type and level exists only so GetPlanetIcon can pick
        // an icon.
        _targetInfo = new P_WorldUnitInfo();
        _targetInfo.land_type = 210;
        _targetInfo.land_lv = 1;
        _iconMain.sprite = _iconMain.sprite = WorldUtils.GetPlanetIcon(_targetInfo);
        _txtName.text = _targetName;

        _extraInt = h_cost;
        _itemInfo.id = LegendPirateEnergyId;

        _txtTitle.text = string.Format(Lang.Get("补充{0}"), Cfg.Item.GetItemName(LegendPirateEnergyId));
        _txtCount.text = string.Format(Lang.Get("需要 {0}"), _extraInt);
        SetHstore();
        RefreshData();
    }

    void Start()
    {

    }

    /// <summary>
    /// Each countdown row re-formats its time text every frame. The list holds at most row 0.
    /// </summary>
    public override void Update()
    {
        if (_updateItem.Count > 0)
        {
            for (int i = 0; i < _updateItem.Count; i++)
            {
                _updateItem[i].UpdateTime();
            }
        }

    }


    #region 补充燃料和传奇储备
    /// <summary>
    /// 补充
    /// </summary>
    /// <param name="buyItem">购买的道具信息</param>
    /// <param name="_doType">是否为使用</param>
    void BuyItem(P_Good buyItem, DoItem _doType)
    {
        // This check runs before every mode, so nothing is bought or used once energy is at max.
        if (Uinfo.Instance.Player.Info.u_search_energy >= Uinfo.Instance.Player.Info.max_u_search_energy)
        {
            Alert.Ok(string.Format(Lang.Get("{0}已到达上限，无法继续补充"), Cfg.Item.GetItemName(LegendPirateEnergyId)), null);
            return;
        }

        switch (_doType)
        {
            case DoItem.BuyUse: //如果没有氪晶，显示购买并使用
                // The prompt's setPrompt value becomes _showAlert. Once it is false, later
                // buy-and-use clicks skip the confirmation and send the request directly.
                if (_showAlert)
                {
                    var _alert = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}吗？"), buyItem.price, Cfg.Item.GetItemName(buyItem.itemid)), buyItem.price);
                    _alert.SetYesCallbackWithPrompt(() =>
                    {
                        _showAlert = _alert.setPrompt;

                        _alert.Close();
                        // The request blocks touches until the reply arrives and passes the item
                        // id with a quantity of 1.
                        Rpc.SendWithTouchBlocking<P_UseItem>("buyResItemAndUse", Json.ToJsonString(buyItem.itemid, 1), Uinfo.Instance.Player.DoneBuyLegendPirateFuel);
                    });
                }
                else
                {
                    Rpc.SendWithTouchBlocking<P_UseItem>("buyResItemAndUse", Json.ToJsonString(buyItem.itemid, 1), Uinfo.Instance.Player.DoneBuyLegendPirateFuel);
                }
                break;
            case DoItem.UseOne: //如果有氪晶，显示使用
                ItemHelper.UseItem(buyItem.itemid, 1);
                break;
            case DoItem.UseMulti:
                // Items needed is room divided by use_num, rounded up, then capped by the bag
                // count. Example: max 100, current 70, use_num 20, bag 5 gives room 30, then
                // ceil(1.5) = 2, then min(5, 2) = 2.
                var _notAvailCount = Mathf.Max(0, Uinfo.Instance.Player.Info.max_u_search_energy - Uinfo.Instance.Player.Info.u_search_energy); //can use count
                var _consume = Cfg.Item.GetItemData(buyItem.itemid).use_num;
                var _userCount = (int)Mathf.Min(Uinfo.Instance.Bag.GetItemCount(buyItem.itemid), Mathf.CeilToInt((float)_notAvailCount / _consume));

                // Opens the bag-use dialog preset to the computed count.
                var _dialog = DialogManager.Show<_D_BagUseItem>();
                _dialog.Show(buyItem.itemid, _userCount);
                break;
        }
    }
    #endregion


    #region list item
    /// <summary>
    /// Wraps one cloned row. It has two display modes: SetCountTime shows a timer with no buttons
    /// or count, and SetItem shows a good with its action buttons.
    /// </summary>
    class ListItem
    {
        public Transform transform
        {
            get
            {
                if (UI == null) return null; return UI.transform;
            }
        }
        public GameObject gameObject
        {
            get
            {
                if (UI == null) return null;
                return UI.gameObject;
            }
        }

        private ObjectGroup UI;
        private Text _txtName, _txtDesc, _txtDescLong;
        private Image _iconItem;
        private Text _txtPrice;
        private Button _btnBuyUse, _btnUseOne, _btnUseMulti;

        private P_Good _itemInfo;

        private GameObject _count;
        private Text _txtCount;

        /// <summary>
        /// Every mode starts with all three buttons hidden and then turns on only the ones it
        /// needs.
        /// </summary>
        void Reset()
        {
            _btnBuyUse.gameObject.SetActive(false);
            _btnUseOne.gameObject.SetActive(false);
            _btnUseMulti.gameObject.SetActive(false);
        }

        private int _endTs;
        /// <summary>
        /// Keeps the format string, with its {0}, that UpdateTime fills on every tick.
        /// </summary>
        private string _timeDesc; //format时间的默认值{0}
        public void SetCountTime(int endTs, string title, string mainDesc, Sprite img)
        {
            Reset();
            _iconItem.sprite = img;
            _txtName.text = title;
            _txtDesc.text = "";
            _txtDescLong.text = mainDesc;

            _endTs = endTs;
            _timeDesc = mainDesc;

            gameObject.SetActive(true);
            // Timer rows hide the quantity box that SetItem shows.
            _count.gameObject.SetActive(false);

            UpdateTime();
        }

        public void UpdateTime()
        {
            // The remaining time derived from _endTs replaces {0} in the stored description.
            _txtDescLong.text = string.Format(_timeDesc, WorldUtils.getLastTime_HM_Desc(_endTs));
        }

        /// <summary>
        /// 传入道具信息，并且设置显示
        /// </summary>
        /// <param name="item"></param>
        public virtual void SetItem(P_Good item)
        {
            Reset();
            _itemInfo = item;
            _iconItem.sprite = Cfg.Item.GetItemIcon(_itemInfo.itemid);
            _txtName.text = Cfg.Item.GetItemName(_itemInfo.itemid);
            _txtDesc.text = Cfg.Item.GetItemDesc(_itemInfo.itemid);
            _txtDescLong.text = "";
            _txtPrice.text = _itemInfo.price.ToString();

            gameObject.SetActive(true);

            long _havingNum = 0;
            _havingNum = Uinfo.Instance.Bag.GetItemCount(item.itemid);
            // The buttons depend on bag count: none owned shows buy-and-use only, and any owned
            // shows use-one and use-multi.
            if (_havingNum == 0) _btnBuyUse.gameObject.SetActive(true);
            else
            {
                _btnUseMulti.gameObject.SetActive(true);
                _btnUseOne.gameObject.SetActive(true);
            }
            _count.gameObject.SetActive(true);
            _txtCount.text = string.Format(Lang.Get("数量:{0}"), _havingNum);
        }

        /// <summary>
        /// The click handlers read _itemInfo when clicked, not when created, so a reused row always
        /// passes the good set by its latest SetItem.
        /// </summary>
        public ListItem(ObjectGroup ui, System.Action<P_Good, DoItem> buyItem)
        {
            UI = ui;
            _txtName = UI.Get<Text>("_txtName");
            _txtDesc = UI.Get<Text>("_txtDesc");
            _txtDescLong = UI.Get<Text>("_txtDescLong");
            _txtPrice = UI.Get<Text>("_txtPrice");
            _txtCount = UI.Get<Text>("_txtCount");
            _iconItem = UI.Get<Image>("_iconItem");
            _btnBuyUse = UI.Get<Button>("_btnBuyUse");
            _btnUseOne = UI.Get<Button>("_btnUseOne");
            _btnUseMulti = UI.Get<Button>("_btnUseMulti");
            _count = UI.Get<GameObject>("_count");

            _btnBuyUse.onClick.AddListener((delegate
            {
                buyItem(_itemInfo, DoItem.BuyUse);
            }));
            _btnUseOne.onClick.AddListener((delegate
            {
                buyItem(_itemInfo, DoItem.UseOne);
            }));
            _btnUseMulti.onClick.AddListener((delegate
            {
                buyItem(_itemInfo, DoItem.UseMulti);
            }));
        }
    }
    #endregion

    /// <summary>
    /// Item id whose name and icon the dialog shows for the energy being refilled.
    /// </summary>
    private const int LegendPirateEnergyId = 40;
    /// <summary>
    /// This starts true for each dialog instance and is changed only by the confirmation prompt in
    /// BuyItem.
    /// </summary>
    private bool _showAlert = true;
    private List<ListItem> _itemList, _updateItem;
    private string _targetName;
    private ListItem _newItem;
    /// <summary>
    /// Holds the energy item id and its current count, and SetHstore overwrites the count.
    /// </summary>
    private P_Item _itemInfo = new P_Item();
    private P_WorldUnitInfo _targetInfo;
    private int _extraInt;
}

/// <summary>
/// Shape of the getSEItem reply that RefreshData reads.
/// </summary>
public class P_getSEItem
{
    public int recover; //每次增长的数量
    public int next_ts; //下次回复的时间
    public int max_count; //储量上限
}

/// <summary>
/// Pairs an item id with the price shown on its row and used in the buy confirmation.
/// </summary>
public class P_Good
{
    public int itemid;
    public int price; //氪晶

    public P_Good(int id, int priceGold)
    {
        itemid = id; price = priceGold;
    }
}
