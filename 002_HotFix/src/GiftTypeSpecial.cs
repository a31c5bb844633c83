/*
 * Fills a special daily gift card from a P_SpecialDailyGift and keeps its countdown up to date. It
 * follows the same flow as the normal card: Awake caches widgets, OnShow fills them, and a
 * per-second tick refreshes the timer. Unlike the normal card, the price always comes from the
 * payment entry behind pay_id, there is no VIP gate or review name, and buying hands the whole
 * config to GiftManager.RequestDailyPay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftTypeSpecial : JDBehaviour
{
    Text nameText;//名称
    Text priceText;//价格
    Text voucherText;
    Image _iconGold;
    Transform moreTran;
    GameObject tipGo;
    Text timeText;
    GameObject[] _itemGoList;
    Button buyBtn;
    UnityEngine.RectTransform _btnPanel;

    /// <summary>
    /// Set only by OnShow. The buy click and SetTime return early while it is null; the other
    /// helpers are only reached after it is set.
    /// </summary>
    P_SpecialDailyGift _config;

    public override void Awake()
    {
        OnCreate();
    }

    void OnCreate()
    {
        nameText = transform.Find<Text>("TextTittle");
        priceText = transform.Find<Text>("Button/BuyButton/PriceText");
        voucherText = transform.Find<Text>("Button/BuyButton/VoucherText");
        _iconGold = transform.Find<Image>("Button/BuyButton/PriceText/Image");
        moreTran = transform.Find("MoreButton");
        buyBtn = transform.Find<Button>("Button/BuyButton");
        tipGo = transform.Find<GameObject>("Tip");
        timeText = transform.Find<Text>("TextTime");
         // Container of the buy button; OnShow moves it back to x = 0 each time.
         _btnPanel = transform.Find<UnityEngine.RectTransform>("Button");
         
        _itemGoList = new GameObject[]
        {
            transform.Find<GameObject>("01"),
            transform.Find<GameObject>("02"),
            transform.Find<GameObject>("03"),
            transform.Find<GameObject>("04")
        };

        InitListener();
    }

    void InitListener()
    {
        // Removed again in OnDestroy, so the manager stops calling TimePass after the card is
        // destroyed.
        TimeManager.Instance.TimePassSecond += TimePass;

        buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound();
            if (_config == null)
            {
                return;
            }

            // The whole config is passed here, not just its id.
            GiftManager.Instance.RequestDailyPay(_config);
        });
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        TimeManager.Instance.TimePassSecond -= TimePass;
    }

    public void OnShow(P_SpecialDailyGift config)
    {
        _config = config;
        nameText.text = config.Name;

        // A limit_ts of zero shows the static line, which SetTime never overwrites; any other
        // value starts with the formatted LeftTime.
        if (config.limit_ts == 0)
        {
            timeText.text = Lang.Get("可获得下列所有道具");
        }
        else
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(config.LeftTime));
        }

        SetTip();
        SetItemList();
        SetPrice();
        SetTime();
        // Resets the button panel to horizontal position 0 on every show while keeping its current
        // y. The z of the Vector3 is dropped when it converts to the two-dimensional
        // anchoredPosition.
        _btnPanel.anchoredPosition = new UnityEngine.Vector3(0, _btnPanel.anchoredPosition.y, 0);
    }

    void SetItemList()
    {
        List<GiftItem> itemList;
        //实际展示的道具(如果是概率道具包)
        if (_config.Type == GiftType.Pay2)
        {
            itemList = GiftManager.Instance.GetRandomGiftRewards(_config.gift_id);
        }
        else
        {
            itemList = _config.ItemList;
        }
        
        for (int i = 0; i < _itemGoList.Length; i++)
        {
            Transform itemTran = _itemGoList[i].transform;
            if (i < itemList.Count)
            {
                GiftItem item = itemList[i];
                ItemForShow itemforshow = ItemForShow.Create(item.id, item.count);
                itemTran.gameObject.SetActive(true);
                Image qua = itemTran.Find<Image>("Qua");
                Image icon = itemTran.Find<Image>("Icon");
                Text text = itemTran.Find<Text>("Text");
                Text num = itemTran.Find<Text>("NubText");
                itemforshow.SetUI(icon, num, qua, false);
                string valueName = itemforshow.GetName();
                text.text = valueName;
                // Captures the loop-local item and itemTran, so each slot opens the tip for its
                // own item.
                itemTran.GetComponent<Button>().onClick.SetListener(() =>
                {
                    AudioManager.Instace.PlaySound();
                    ItemHelper.ShowTip(item.id, item.count, itemTran);
                });
            }
            else
            {
                itemTran.gameObject.SetActive(false);
            }
        }

        // More items than the four slots can hold turns on the MoreButton, which opens the full
        // list for this config.
        if (itemList.Count > 4)
        {
            moreTran.gameObject.SetActive(true);

            moreTran.GetComponent<Button>().onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySound();
                DialogManager.Show<_D_GiftList>().OnShow(_config);
            });
        }
        else
        {
            moreTran.gameObject.SetActive(false);
        }
    }

    void SetPrice()
    {
        // The shown price is the string from the payment entry for pay_id. There is no free, gold
        // or voucher branch, so the gold icon and voucher label are always hidden and the price
        // label always shown.
        string rmb = Cfg.Payment.GetPayInfo(_config.pay_id).GetPrice();
        _iconGold.gameObject.SetActive(false);
        voucherText.gameObject.SetActive(false);
        priceText.gameObject.SetActive(true);
        priceText.text = rmb;
        priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
    }

    void SetTip()
    {
        if (string.IsNullOrEmpty(_config.Tip))
        {
            tipGo.SetActive(false);
        }
        else
        {
            tipGo.SetActive(true);
            tipGo.transform.Find<Text>("Text").text = _config.Tip;
        }
    }

    void SetTime()
    {
        if (timeText == null)
        {
            return;
        }

        if (_config == null)
        {
            return;
        }

        // Packs with a limit_ts of zero keep the static text set in OnShow; the others recompute
        // LeftTime on each tick.
        if (_config.limit_ts != 0)
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(_config.LeftTime));
        }
    }

    void TimePass(long obj)
    {
        SetTime();
    }
}
