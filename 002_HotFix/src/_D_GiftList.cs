/*
 * Shows a popup listing the items in one gift, with a buy button. OnShow takes the item list from
 * random rewards for RandomItems gifts and from the gift otherwise, picks one of five price
 * displays, clones a row per item from a hidden template, and hides the button when the VIP shop
 * level is too low. A buy click routes to RequestBuy or RequestDailyPay by Interface_type, with
 * Close as the completion callback. Rows are created in OnShow and removed only in Close, so each
 * OnShow should follow a Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_GiftList : Dialog
{
    private Text _itemName;
    private Button _buyBtn;
    private Text _buyText;
    private Text _voucherText;
    private Text _freeText;
    private GameObject _itemPref;
    private Transform _gridTrans;

    /// <summary>
    /// Replaced on every OnShow; it starts as an empty list.
    /// </summary>
    private List<GiftItem> _itemList;
    private int _id;

    private Button _closeBtn;

    private P_Gift _giftInfo;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Delay; }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _itemName = transform.Find<Text>("Content/TittleText");
        _buyBtn = transform.Find<Button>("Content/Btn");
        _buyText = transform.Find<Text>("Content/Btn/Image/Text");
        _itemPref = transform.Find<GameObject>("Content/ListItemModel");
        _gridTrans = transform.Find("Content/Scroll View/Viewport/Content");
        _voucherText = transform.Find<JDText>("Content/Btn/Image/VoucherText");
        _closeBtn = transform.Find<Button>("CloseButton");
        _freeText = transform.Find<JDText>("Content/Btn/TextFree");
        _itemList = new List<GiftItem>();
    }

    protected override void OnCreate()
    {
        _buyBtn.onClick.SetListener(() =>
        {
            Game.Instance.AudioManager.PlaySoundOfNormalBtn();

            // Interface_type above 0 is a normal purchase. A type of 0 or less is cast to
            // P_SpecialDailyGift, the same split UpdateGiftDetail uses.
            if (_giftInfo.Interface_type > 0)
            {
                Singleton<GiftManager>.Instance.RequestBuy(_giftInfo.gift_id, Close);
            }
            else
            {
                Singleton<GiftManager>.Instance.RequestDailyPay((P_SpecialDailyGift) _giftInfo, Close);
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(P_Gift gift)
    {
        int id = gift.gift_id;
        _giftInfo = gift;
        // Resets the scroll content to its start before new rows are added.
        _gridTrans.localPosition = Vector3.zero;
        _itemName.text = Cfg.Gift.GetName(id);
        if (Cfg.Gift.GetGiftData(id).type == (int)GiftType.RandomItems)
        {
            _itemList = Singleton<GiftManager>.Instance.GetRandomGiftRewards(id);
        }
        else _itemList = gift.ItemList;
        _id = id;
        long count = Uinfo.Instance.Bag.GetItemCount(16301);

        // Branches are checked in order: a non-daily gift with Interface_type 0 shows its payment
        // price; a gold price of 0 or less shows the free label in green; a pay type shows its
        // price in the free label; enough vouchers shows the voucher cost; otherwise the gold
        // price is shown. For example, a voucher cost of 2 with 5 vouchers held takes the voucher
        // branch.
        if (gift.PageType != GiftTabType.Daily && gift.Interface_type == 0)
        {
            P_SpecialDailyGift specialGift = (P_SpecialDailyGift) gift;
            P_Pay payConfig = Cfg.Payment.GetPayInfo(specialGift.pay_id);

            _freeText.gameObject.SetActive(false);
            _buyText.transform.parent.gameObject.SetActive(true);
            _voucherText.transform.parent.gameObject.SetActive(false);

            _buyText.text = payConfig.GetPrice();
            _buyBtn.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
        }
        else if (Cfg.Gift.GetGoldPrice(id) <= 0)
        {
            _freeText.gameObject.SetActive(true);
            _voucherText.transform.parent.gameObject.SetActive(false);
            _buyText.transform.parent.gameObject.SetActive(false);
            _buyBtn.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
        }
        else if (Singleton<GiftManager>.Instance.IsPayType(gift.Type))
        {
            _freeText.gameObject.SetActive(true);
            _voucherText.transform.parent.gameObject.SetActive(false);
            _buyText.transform.parent.gameObject.SetActive(false);
             _buyBtn.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
             _freeText.text = gift.Pay._price;
        }
        else if (count >= Cfg.Gift.GetTicket(id))
        {
            _freeText.gameObject.SetActive(false);
            _buyText.transform.parent.gameObject.SetActive(false);
            _voucherText.transform.parent.gameObject.SetActive(true);
            _voucherText.text = Cfg.Gift.GetTicket(id).ToString();
            _buyBtn.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
        }
        else
        {
            _freeText.gameObject.SetActive(false);
            _voucherText.transform.parent.gameObject.SetActive(false);
            _buyText.transform.parent.gameObject.SetActive(true);
            _buyText.text = Cfg.Gift.GetGoldPrice(id).ToString();
            _buyBtn.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
        }

        // Rows are appended under the grid, which lies outside the template's parent. Earlier rows
        // disappear only when Close runs.
        for (int i = 0; i < _itemList.Count; i++)
        {
            GiftItem itemconfig = _itemList[i];
            GameObject item = Instantiate(_itemPref, _gridTrans);
            item.transform.localScale = Vector3.one;
            item.SetActive(true);

            Image itemIcon = item.transform.Find<Image>("Icon");
            Text itemName = item.transform.Find<Text>("NameText");
            Image quaIcon = item.transform.Find<Image>("Qua");
            Text text = item.transform.Find<Text>("NubText");

            var itemShow = ItemForShow.Create(itemconfig.id, itemconfig.count);
            itemShow.SetUI(itemIcon, text, quaIcon);
            var itemname = itemShow.GetName();
            itemName.text = itemname;

            // The Tip image marks items flagged as free.
            item.transform.Find<Image>("Tip").gameObject.SetActive(itemconfig.isFree);

            // The lambda captures the loop-local itemconfig and item, so each row's tip shows its
            // own item.
            item.GetComponent<Button>().onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySound(AudioType.SE, Se.PageTurn);
                ItemHelper.ShowTip(itemconfig.id, itemconfig.count, item.transform);
            });
        }

        // The buy button is hidden when the gift's VIP level is above the player's shop level.
        if (Cfg.Gift.GetVipLevel(id) > Uinfo.Instance.VipShop.GetShopInfo().shop_level)
        {
            _buyBtn.gameObject.SetActive(false);
        }
        else
        {
            _buyBtn.gameObject.SetActive(true);
        }
    }

    public override void Close()
    {
        base.Close();
        // Unity's Destroy takes effect at the end of the frame, so childCount stays stable while
        // this loop indexes the children.
        for (int i = 0; i < _gridTrans.childCount; i++)
        {
            Destroy(_gridTrans.GetChild(i).gameObject);
        }
    }
}
