/*
 * Fills one gift-pack card from a P_Gift config and keeps it up to date. Awake caches the child
 * widgets by path, wires the buy button, and hooks a per-second timer. OnShow then stores the
 * config and runs SetDesc, SetTip, SetItemList, SetPrice and SetTime in turn, each reading the
 * stored config. The timer hook only refreshes the countdown and does nothing until OnShow has
 * supplied a config, so an unshown card is left alone. Buying sends the gift id to GiftManager.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GiftTypeNormal : JDBehaviour
{
    Text nameText;//名称
    Text priceText;//价格
    Text freeText;
    Text voucherText;
    Transform moreTran;
    GameObject tipGo;
    Transform tipText;
    Text timeText;
    GameObject[] _itemGoList;
    Button buyBtn;
    Text viplvText;

    /// <summary>
    /// Set only by OnShow. SetTime and the buy click check it for null; the other Set* helpers use
    /// it directly and are only called from OnShow after it is set.
    /// </summary>
    P_Gift _config;

    public override void Awake()
    {
        OnCreate();
    }

    void OnCreate()
    {
        nameText = transform.Find<Text>("TextTittle");
        priceText = transform.Find<Text>("BuyButton/PriceText");
        voucherText = transform.Find<Text>("BuyButton/VoucherText");
        moreTran = transform.Find("MoreButton");
        buyBtn = transform.Find<Button>("BuyButton");
        tipGo = transform.Find<GameObject>("Tip");
        tipText = transform.Find("Tips_Desc/Text/Text");
        timeText = transform.Find<Text>("TextTime");
        viplvText = transform.Find<JDText>("VipLv/Text");
        freeText = transform.Find<Text>("BuyButton/FreeText");
        
        // Four fixed item slots in display order. SetItemList fills slot i from item i and hides
        // the rest, so this length is the visible limit that the later check against 4 must match.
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
        // Subscribed once per instance here and removed again in OnDestroy, so the manager stops
        // calling TimePass after the card is destroyed.
        TimeManager.Instance.TimePassSecond += TimePass;
        buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound();
            // A click before OnShow has no gift to buy, so it only plays the sound.
            if (_config == null)
            {
                return;
            }

            GiftManager.Instance.RequestBuy(_config.gift_id);
        });
    }

    public override void OnDestroy()    
    {        
        base.OnDestroy();

        TimeManager.Instance.TimePassSecond -= TimePass;
    }

    public void OnShow(P_Gift config)
    {
        _config = config;
        // The review name is used only when the server reports review_server above zero and the
        // platform reports ios; every other combination shows the normal Name.
        nameText.text =
            Singleton<ServerInfoOpen>.Instance.Info.review_server > 0 &&
            PlatformSdk.GetInstance().GetPlatformOSType() == "ios"
                ? config.Review_name
                : config.Name;

        SetDesc(tipText, config);

        // A limit_ts of zero means the pack has no countdown, so the static line is shown and
        // SetTime later leaves it untouched; any other value shows the formatted LeftTime.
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
            // Each slot must have children named Qua, Icon, Text and NubText and a Button on the
            // slot itself, because these lookups depend on those names.
            Transform itemTran = _itemGoList[i].transform;
            if (i < itemList.Count)
            {
                GiftItem item = itemList[i];
                ItemForShow itemforshow = ItemForShow.Create(item.id, item.count);
                itemTran.gameObject.SetActive(true);
                Image qua = itemTran.Find<Image>("Qua");
                Image icon = itemTran.Find<Image>("Icon");
                Text text = itemTran.Find<Text>("Text");
                Text nubText = itemTran.Find<Text>("NubText");
                itemforshow.SetUI(icon, nubText, qua, false);
                string valueName = itemforshow.GetName();
                text.text = valueName;
                // item and itemTran are declared inside the loop, so each slot's click captures
                // its own item rather than the last one iterated.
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

        // Example: with six items, slots 01 to 04 show the first four, and the other two can only
        // be reached through the MoreButton, which opens the full list dialog for the same config.
        // With four or fewer items the button is hidden.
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

    private void SetDesc(Transform trans, P_Gift config)
    {
        if (trans != null)
        {
            if (string.IsNullOrEmpty(config.Desc))
            {
                // trans is the inner Tips_Desc/Text/Text node, so parent.parent is the whole
                // Tips_Desc block, hidden when there is no description.
                trans.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                trans.parent.parent.gameObject.SetActive(true);

                var text = trans.GetComponentInChildren<Text>();
                text.text = config.Desc;

                // The box keeps a width of 690 and grows by however much the text's preferred
                // height exceeds 27. A preferred height of 60 gives 80 + 33 = 113, while anything
                // up to 27 keeps the base height of 80.
                float extraHeight = Mathf.Max(text.preferredHeight - 27, 0);
                trans.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(690, 80 + extraHeight);
                text.alignment = TextAnchor.MiddleCenter;
            }
        }

        //当VIP等级达到时，开放购买按钮
        if (Uinfo.Instance.VipShop.GetShopInfo().shop_level >= Cfg.Gift.GetVipLevel(config.gift_id))
        {
            // This VIP check sits outside the null check on trans, so it runs on every OnShow
            // whether or not a description node exists. Buy availability is decided here, not in
            // SetPrice.
            buyBtn.gameObject.SetActive(true);
            viplvText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Below the required level the buy button is hidden and the VIP label's parent is
            // shown instead, with the required level filled into the text.
            buyBtn.gameObject.SetActive(false);
            viplvText.transform.parent.gameObject.SetActive(true);
            viplvText.text = Lang.Get("VIP{0} 开启购买", Cfg.Gift.GetVipLevel(config.gift_id));
        }
    }

    void SetPrice()
    {
        // Count of item 16301 in the bag, compared below with the gift's ticket cost from
        // Cfg.Gift.
        long ticketCount = Uinfo.Instance.Bag.GetItemCount(16301);

        //支付方式为平台支付
        if (Singleton<GiftManager>.Instance.IsPayType(_config.Type))
        {
            // The branches are checked in order, so a platform-paid type shows its pay price even
            // when PriceGold or the ticket count would also match. Each branch leaves exactly one
            // of the three labels active.
            freeText.gameObject.SetActive(true);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            // The free label is reused here to show the platform price string from Pay.
            freeText.text = _config.Pay._price;
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
        else if (_config.PriceGold <= 0) //道具类型
        {
            freeText.gameObject.SetActive(true);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            // A zero or negative gold price shows the free label and switches to a different
            // button sprite.
            freeText.text = Lang.Get("免费");
            freeText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_332");
        }
        else if (ticketCount >= Cfg.Gift.GetTicket(_config.gift_id)) //当购物券足够的时候显示购物券价格
        {
            // Example: with a ticket cost of 5 and 7 in the bag, this branch shows 5. With only 3
            // in the bag, the final branch shows PriceGold instead.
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
        // TimePass calls this every second from the moment Awake subscribes, so both guards cover
        // ticks that arrive before OnShow or without a time label.
        if (timeText == null)
        {
            return;
        }

        if (_config == null)
        {
            return;
        }

        // Only packs with a countdown are refreshed; LeftTime is read again on each tick, so the
        // shown value follows it.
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
