/*
 * Drives one gift-pack card. Awake looks up the child widgets by path, then subscribes to the
 * per-second timer and the player-item event. OnShow binds a P_Gift config into the name,
 * description, tip, up to four item slots, price and countdown. Every later refresh reads the
 * config that OnShow stores, and both button handlers return early while it is null. The buy
 * button sends the gift id to GiftManager. The equipment button passes two unlock checks and then
 * opens the equipment factory dialog at the gift's suit.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GiftType10 : JDBehaviour
{
    private Text nameText;
    private Text priceText;
    private Text voucherText;
    private Text freeText;
    private Transform moreTran;
    private GameObject tipGo;
    private Transform tipText;
    private Text timeText;
    /// <summary>
    /// The four fixed slots named 01 to 04. SetItemList fills them in order, and SetMore handles
    /// any items past the fourth.
    /// </summary>
    private GameObject[] _itemGoList;
    private Button buyBtn;
    private Button eqBtn;
    private Text viplvText;

    /// <summary>
    /// Set only by OnShow and null until then; the button handlers and SetTime check for that
    /// before use.
    /// </summary>
    private P_Gift _config;

    public override void Awake()
    {
        OnCreate();
    }

    void OnCreate()
    {
        nameText = transform.Find<Text>("TextTittle", true);
        priceText = transform.Find<Text>("BuyButton/PriceText", true);
        voucherText = transform.Find<Text>("BuyButton/VoucherText", true);
        moreTran = transform.Find("MoreButton");
        buyBtn = transform.Find<Button>("BuyButton", true);
        tipGo = transform.Find<GameObject>("Tip", true);
        // Found with plain Find, so this can be null. SetDesc checks for null and walks two
        // parents up to show or hide the whole description block.
        tipText = transform.Find("Tips_Desc/Text/Text");
        timeText = transform.Find<Text>("TextTime", true);
        eqBtn = transform.Find<Button>("EquButton", true);
        viplvText = transform.Find<JDText>("VipLv/Text", true);
        freeText = transform.Find<Text>("BuyButton/FreeText", true);

        _itemGoList = new GameObject[] {
           transform.Find<GameObject>("01", true),
           transform.Find<GameObject>("02", true) ,
           transform.Find<GameObject>("03", true),
           transform.Find<GameObject>("04", true) ,
        };

        InitListener();
    }

    void InitListener()
    {
        TimeManager.Instance.TimePassSecond += TimePass;
        // This listener is removed in OnDestroy, like TimePassSecond above.
        EventCenter.Instance.UpdatePlayerItem.AddListener(SetItemList);

        // The click sound plays before the null check, so a click without a config still sounds
        // but sends no request.
        buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SysSound, 9);
            if (_config == null)
            {
                return;
            }
            Singleton<GiftManager>.Instance.RequestBuy(_config.gift_id);
        });
        eqBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SysSound, 9);
            if (_config == null)
            {
                return;
            }
            if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(13))
            {
                Alert.Ok(Lang.Get("军备实验室建筑暂未解锁"));
                return;
            }
            // OnShow hides this button when Suit_type is null or empty, so a click here comes with
            // a non-empty value to parse.
            var suit = int.Parse(_config.Suit_type);
            if (!Singleton<CaptEquipInfo>.Instance.IsSuitTypeUnlock(suit))
            {
                Alert.Ok(Lang.Get("军备实验室暂未解锁该套装"));
                return;
            }
            DialogManager.Show<_D_CaptEquipFactory>().JumpToType(suit);
        });
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= TimePass;
        EventCenter.Instance.UpdatePlayerItem.RemoveListener(SetItemList);
    }

    public void OnShow(P_Gift config)
    {
        _config = config;
        // The review name is used only when the server is flagged for review (review_server above
        // 0) and the platform reports "ios". Every other case shows Name.
        nameText.text = Singleton<ServerInfoOpen>.Instance.Info.review_server > 0 && PlatformSdk.GetInstance().GetPlatformOSType() == "ios" ? config.Review_name : config.Name;
        SetDesc(tipText, config);
        // A limit_ts of 0 means no time limit, so a fixed line is shown and SetTime never
        // overwrites it. Otherwise the remaining time is formatted now and refreshed each second
        // through TimePass.
        if (config.limit_ts == 0)
        {
            timeText.text = Lang.Get("可获得下列所有道具");
        }
        else
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(config.LeftTime));
        }

        if (string.IsNullOrEmpty(config.Suit_type))
        {
            eqBtn.gameObject.SetActive(false);
        }
        else
        {
            eqBtn.gameObject.SetActive(true);
        }

        // SetItemList ends by calling SetMore. SetTime writes the same countdown text as the
        // branch above whenever limit_ts is non-zero.
        SetTip();
        SetItemList();
        SetPrice();
        SetTime();
    }

    /// <summary>
    /// Also runs on UpdatePlayerItem, so the slots are rebuilt from _config whenever the player's
    /// items change. Slot i shows ItemList[i] only while i is below the item count. For example,
    /// with 2 items, slots 01 and 02 are shown and 03 and 04 are hidden.
    /// </summary>
    void SetItemList()
    {
        for (int i = 0; i < _itemGoList.Length; ++i)
        {
            var itemGo = _itemGoList[i];
            var itemTran = itemGo.transform;
            if (i < _config.ItemList.Count)
            {
                var item = _config.ItemList[i];
                var showItem = ItemForShow.Create(item.id, item.count);
                itemTran.gameObject.SetActive(true);
                var qua = itemTran.Find<Image>("Qua", true);
                var icon = itemTran.Find<Image>("Icon", true);
                var nameText = itemTran.Find<Text>("Text", true);
                var countText = itemTran.Find<Text>("NubText", true);

                showItem.SetUI(icon, countText, qua, false);
                var name = showItem.GetName();
                nameText.text = name;

                // item and itemTran are declared inside the loop body, so each lambda captures its
                // own slot's values and opens the tip for that item.
                itemTran.GetComponent<Button>().onClick.SetListener(() =>
                {
                    AudioManager.Instace.PlaySound(AudioType.SysSound, 9);
                    ItemHelper.ShowTip(item.id, item.count, itemTran);
                });
            }
            else
            {
                itemTran.gameObject.SetActive(false);
            }

        }
        SetMore();
    }

    void SetDesc(Transform trans, P_Gift config)
    {
        if (trans != null)
        {
            if (string.IsNullOrEmpty(config.Desc))
            {
                trans.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                trans.parent.parent.gameObject.SetActive(true);
                var txt = trans.GetComponentInChildren<Text>();
                txt.text = config.Desc;
                // The box grows by the text height beyond 27. For example, a preferredHeight of 60
                // gives an extra 33 and a box height of 113, while a height of 20 or less keeps
                // the box at 80.
                float extraHeight = Mathf.Max(txt.preferredHeight - 27, 0);
                trans.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(690, 80 + extraHeight);
                txt.alignment = TextAnchor.UpperCenter;
            }
        }

        // A shop level at or above the gift's VIP level shows the buy button. Below that level,
        // the button is hidden and the label names the required level; for example, shop level 3
        // against level 5 shows 5.
        if (Uinfo.Instance.VipShop.GetShopInfo().shop_level >= Cfg.Gift.GetVipLevel(config.gift_id))
        {
            buyBtn.gameObject.SetActive(true);
            viplvText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            buyBtn.gameObject.SetActive(false);
            viplvText.transform.parent.gameObject.SetActive(true);
            viplvText.text = Lang.Get("VIP{0} 开启购买", Cfg.Gift.GetVipLevel(config.gift_id));
        }
    }

    void SetPrice()
    {
        // Count of item 16301 in the bag, compared below against the gift's ticket cost.
        var voucher = Uinfo.Instance.Bag.GetItemCount(16301);
        // The checks run in priority order: a gold price of 0 or below shows the free label
        // whatever vouchers are held, and only then are vouchers compared.
        if (_config.PriceGold <= 0)
        {
            freeText.gameObject.SetActive(true);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            // freeText's parent is BuyButton, so this swaps the button background. The other
            // branches do the same through priceText's parent.
            freeText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_332");
        }
        else if (voucher >= Cfg.Gift.GetTicket(_config.gift_id))
        {
            // Reached when the gift costs gold and the bag holds at least the ticket cost. For
            // example, PriceGold 300, a ticket cost of 1 and 2 held shows 1 instead of 300.
            freeText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            voucherText.gameObject.SetActive(true);
            voucherText.text = Cfg.Gift.GetTicket(_config.gift_id).ToString();
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
        else
        {
            // Too few vouchers, so the gold price is shown.
            freeText.gameObject.SetActive(false);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(true);
            priceText.text = _config.PriceGold.ToString();
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
    }

    void SetTip()
    {
        // An empty or null Tip hides the whole tip object instead of leaving a blank one.
        if (string.IsNullOrEmpty(_config.Tip))
        {
            tipGo.SetActive(false);
            return;
        }
        tipGo.SetActive(true);
        var text = tipGo.transform.Find<Text>("Text", true);
        text.text = _config.Tip;
    }

    /// <summary>
    /// Called every second by TimePass. Both guards let it run before OnShow and on a card without
    /// a text field.
    /// </summary>
    void SetTime()
    {
        if (timeText == null)
        {
            return;
        }
        if (this._config == null)
        {
            return;
        }
        if (this._config.limit_ts != 0)
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(this._config.LeftTime));
        }
    }

    /// <summary>
    /// The tick value is ignored; the countdown is recomputed from LeftTime each time.
    /// </summary>
    void TimePass(long obj)
    {
        SetTime();
    }

    void SetMore()
    {
        // More than the four slots can hold, so the More button opens the full list. For example,
        // with 6 items, slots 01 to 04 are shown and items 5 and 6 are reached only through the
        // dialog.
        if (_config.ItemList.Count > 4)
        {
            moreTran.gameObject.SetActive(true);
            moreTran.GetComponent<Button>().onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySound(AudioType.SysSound, 9);
                DialogManager.Show<_D_GiftList>().OnShow(_config);
            });
        }
        else
        {
            moreTran.gameObject.SetActive(false);
        }
    }
}
