/*
 * Drives a gift card where the player picks one of up to four captains before buying. Awake caches
 * the widgets and the selected and unselected sprites, then subscribes to the per-second timer and
 * the player-item event. OnShow clears any earlier choice and binds a P_Gift config. Each shown
 * slot maps its item id to a captain id. Tapping a slot opens that captain's card, while tapping
 * the slot's inner button stores the captain id and item count and re-highlights through ResetBtn.
 * The buy button sends the gift id with that choice to RequestBuy33 and refuses while no captain
 * is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 自选一人大礼包
/// </summary>
public class GiftType33 : JDBehaviour
{
    private Text nameText;
    private Text priceText;
    private Text freeText;
    private Text voucherText;
    private GameObject tipGo;
    private Transform tipText;
    private Text timeText;
    private GameObject[] _itemGoList;
    private Button buyBtn;
    private Text viplvText;
    private RectTransform _btnPanel;
    private Sprite _selectSpr;
    /// <summary>
    /// The selected and unselected sprites are loaded once in OnCreate and reused by every ResetBtn
    /// call.
    /// </summary>
    private Sprite _unselectSpr;

    private P_Gift _config;
    /// <summary>
    /// Captain chosen for purchase. A value of 0 means none: OnShow restores it and the buy handler
    /// rejects it.
    /// </summary>
    private int _cid;
    /// <summary>
    /// Item count of the chosen slot, sent along with the purchase.
    /// </summary>
    private int _count;

    public override void Awake()
    {
        OnCreate();
    }

    void OnCreate()
    {
        nameText = transform.Find<Text>("TextTittle", true);
        priceText = transform.Find<Text>("Button/BuyButton/PriceText", true);
        voucherText = transform.Find<Text>("Button/BuyButton/VoucherText", true);
        buyBtn = transform.Find<Button>("Button/BuyButton", true);
        tipGo = transform.Find<GameObject>("Tip", true);
        tipText = transform.Find("Tips_Desc/Text/Text");
        timeText = transform.Find<Text>("TextTime", true);
        viplvText = transform.Find<JDText>("VipLv/Text", true);
        freeText = transform.Find<Text>("Button/BuyButton/FreeText", true);
        _btnPanel = transform.Find<RectTransform>("Button", true);
        _itemGoList = new GameObject[] {
           transform.Find<GameObject>("01", true),
           transform.Find<GameObject>("02", true) ,
           transform.Find<GameObject>("03", true),
           transform.Find<GameObject>("04", true) ,
        };
        _selectSpr = JDResources.Load<Sprite>("Button/btn_307");
        _unselectSpr = JDResources.Load<Sprite>("Button/btn_306");

        InitListener();
    }

    void InitListener()
    {
        TimeManager.Instance.TimePassSecond += TimePass;
        EventCenter.Instance.UpdatePlayerItem.AddListener(SetItemList);

        buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.SysSound, 9);
            if (_config == null)
            {
                return;
            }
            // With no captain chosen, a message is shown and no request is sent.
            if (_cid == 0)
            {
                MessageManager.Show(Lang.Get("需要在4个舰长中选择一个进行购买"));
                return;
            }
            Singleton<GiftManager>.Instance.RequestBuy33(_config.gift_id, _cid, _count);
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
        // Cleared before binding so that a choice made on an earlier config does not carry over
        // into the new purchase.
        _cid = 0;
        _count = 0;
        _config = config;
        nameText.text = config.Name;
        SetDesc(tipText, config);
        if (config.limit_ts == 0)
        {
            // Fixed line for a gift with no time limit. SetTime leaves it unchanged.
            timeText.text = Lang.Get("可选一位舰长以实惠的价格解锁");
        }
        else
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(config.LeftTime));
        }
        SetTip();
        SetItemList();
        SetPrice();
        SetTime();
        // Runs after _cid is cleared, so every slot button shows the unselected sprite. The
        // panel's x is then reset to 0 and its y is kept.
        ResetBtn();
        _btnPanel.anchoredPosition = new Vector3(0, _btnPanel.anchoredPosition.y, 0);
    }

    void SetItemList()
    {
        for (int i = 0; i < _itemGoList.Length; ++i)
        {
            var itemTran = _itemGoList[i].transform;
            if (i < _config.ItemList.Count)
            {
                var qua = itemTran.Find<Image>("Qua", true);
                var icon = itemTran.Find<Image>("Icon", true);
                var nameText = itemTran.Find<Text>("Text", true);
                var nubText = itemTran.Find<Text>("NubText", true);
                var btn = itemTran.Find<Button>("Button", true);
                itemTran.gameObject.SetActive(true);

                var item = _config.ItemList[i];
                // The slot's item id is mapped to a captain id, which drives the photo, the card
                // dialog and the selection.
                var cid = Cfg.Captain.GetCaptainIdByPatch(item.id);
                icon.sprite = Cfg.Captain.GetCaptainPhoto(cid);
                nubText.text = "x" + item.count;
                nameText.text = Cfg.Item.GetItemName(item.id);
                qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));

                // Tapping the slot itself only opens the captain card and does not change the
                // selection.
                itemTran.GetComponent<Button>().onClick.SetListener(() =>
                {
                    AudioManager.Instace.PlaySound(AudioType.SysSound, 9);
                    DialogManager.Show<_D_CaptainCard>().OnShow(cid, false);
                });

                // The inner button records this slot's captain and count, then repaints every slot
                // so that only matching captains stay highlighted.
                btn.onClick.SetListener(() =>
                {
                    _cid = cid;
                    _count = item.count;
                    AudioManager.Instace.PlaySoundOfNormalBtn();
                    ResetBtn();
                });
            }
            else
            {
                itemTran.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Reads ItemList[i] only for the slots that have an item; the hidden slots are skipped.
    /// </summary>
    void ResetBtn()
    {
        // Both bounds apply. For example, with 3 items, only slots 01 to 03 are repainted, and
        // with 6 items, only the four slots are.
        for (int i = 0; i < _itemGoList.Length && i < _config.ItemList.Count; ++i)
        {
            var btn = _itemGoList[i].transform.Find<Button>("Button", true);
            var item = _config.ItemList[i];
            var cid = Cfg.Captain.GetCaptainIdByPatch(item.id);
            // Compares this slot's captain id with the stored choice. A _cid of 0 marks every slot
            // as unselected.
            if (_cid == cid)
            {
                btn.GetComponent<Image>().sprite = _selectSpr;
            }
            else
            {
                btn.GetComponent<Image>().sprite = _unselectSpr;
            }
        }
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
                // Same sizing as the description box: a preferredHeight of 50 yields a box height
                // of 103.
                float extraHeight = Mathf.Max(txt.preferredHeight - 27, 0);
                trans.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(690, 80 + extraHeight);
                txt.alignment = TextAnchor.UpperCenter;
            }
        }

        if (Uinfo.Instance.VipShop.GetShopInfo().shop_level >= Cfg.Gift.GetVipLevel(config.gift_id))
        {
            // buyBtn's parent is the Button panel, so the VIP gate hides or shows the whole panel
            // and not just the buy button.
            buyBtn.transform.parent.gameObject.SetActive(true);
            viplvText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            buyBtn.transform.parent.gameObject.SetActive(false);
            viplvText.transform.parent.gameObject.SetActive(true);
            viplvText.text = Lang.Get("VIP{0} 开启购买", Cfg.Gift.GetVipLevel(config.gift_id));
        }
    }

    void SetPrice()
    {
        // Count of item 16301 in the bag, compared below against the gift's ticket cost.
        var voucher = Uinfo.Instance.Bag.GetItemCount(16301);
        // A gold price of 0 or below shows the free label first. After that, enough vouchers show
        // the ticket cost, and failing that the gold price is shown.
        if (_config.PriceGold <= 0)
        {
            freeText.gameObject.SetActive(true);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            freeText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_332");
        }
        else if (voucher >= Cfg.Gift.GetTicket(_config.gift_id))
        {
            // For example, a ticket cost of 2 with 2 held reaches this branch and shows 2.
            freeText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            voucherText.gameObject.SetActive(true);
            voucherText.text = Cfg.Gift.GetTicket(_config.gift_id).ToString();
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
        else
        {
            freeText.gameObject.SetActive(false);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(true);
            priceText.text = _config.PriceGold.ToString();
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
    }

    void SetTip()
    {
        // An empty or null Tip hides the tip object entirely.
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
    /// Called every second by TimePass. The guards skip a card that has no config yet or no time
    /// text.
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
        // Only time-limited gifts are refreshed, so the fixed line set by OnShow stays in place
        // when limit_ts is 0.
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
}
