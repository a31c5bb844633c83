/*
 * Pages through a list of captain gifts, one gift at a time. OnShow stores the list, and
 * Refresh(index) clamps the index, binds that gift and redraws name, description, stand image,
 * tip, item slot, price and countdown. The left and right buttons move the index by one and are
 * disabled at the ends. A per-second tick subscribed in Awake keeps rewriting the countdown until
 * OnDestroy unsubscribes it and unloads the stand resources. The buy, help and more buttons act on
 * the currently bound _config.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftType34 : JDBehaviour
{
    /// <summary>
    /// 名字
    /// </summary>
    private Text nameText;

    /// <summary>
    /// 金钻价格
    /// </summary>
    private Text priceText;

    /// <summary>
    /// 优惠券价格
    /// </summary>
    private Text voucherText;

    /// <summary>
    /// 免费价格
    /// </summary>
    private Text freeText;

    //免费文本的原始内容
    private string _freeLabel;

    //更多
    private Transform moreTran;

    /// <summary>
    /// Tip badge, hidden whenever the bound gift has no Tip text.
    /// </summary>
    private GameObject tipGo;

    //右上提示文本
    private Transform tipText;

    //时间文本
    private Text timeText;

    //道具图标
    private GameObject[] _itemGoList;

    //购买按钮
    private Button buyBtn;

    /// <summary>
    /// Holds the stand image with reference counting. SetCaptainStand swaps it on each Refresh, and
    /// DoUnload in OnDestroy releases it.
    /// </summary>
    private readonly CaptainSpineRes _captainRes = new CaptainSpineRes(CaptainSpineCacheType.RefCount);
    private Transform photo;

    //帮助按钮
    private Button helpBtn;

    /// <summary>
    /// Vip级别
    /// </summary>
    private Text viplvText;

    private Button btnLeft;
    private Button btnRight;
    /// <summary>
    /// Gifts paged by the arrow buttons. OnShow sets the list, and it must be non-null before any
    /// Refresh or arrow click.
    /// </summary>
    private List<P_Gift> _captainGiftList;
    /// <summary>
    /// Current page. It persists across OnShow calls, so a new list opens at the previous index,
    /// clamped to the new range.
    /// </summary>
    private int _index;
    private P_Gift _config;

    /// <summary>
    /// Runs the child lookups and the listener setup once for this object.
    /// </summary>
    public override void Awake()
    {
        OnCreate();
    }

    //找到各个玩法的引用
    private void OnCreate()
    {
        nameText = transform.Find<Text>("TextTittle");
        priceText = transform.Find<Text>("BuyButton/PriceText");
        voucherText = transform.Find<Text>("BuyButton/VoucherText");
        moreTran = transform.Find("MoreButton");
        buyBtn = transform.Find<Button>("BuyButton");
        tipGo = transform.Find<GameObject>("Tip");
        tipText = transform.Find("Tips_Desc/Text/Text");
        timeText = transform.Find<Text>("TextTime");
        freeText = transform.Find<Text>("BuyButton/FreeText");
        _freeLabel = freeText.text;
        photo = transform.Find<Transform>("Photo");
        helpBtn = transform.Find<Button>("HelpButton");
        viplvText = transform.Find<JDText>("VipLv/Text");
        btnLeft = transform.FindButton("BtnLeft");
        btnRight = transform.FindButton("BtnRight");
        _itemGoList = new GameObject[]
        {
            transform.Find<GameObject>("01"),
        };
        InitListener();
    }

    //设置监听事件
    private void InitListener()
    {
        // Subscribed here and removed only in OnDestroy, so ticks reach this panel for its whole
        // lifetime, even while it is inactive.
        TimeManager.Instance.TimePassSecond += TimePass;
        buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, (int) UIAudio.UiButtonConfirm);
            if (_config == null)
            {
                return;
            }

            Singleton<GiftManager>.Instance.RequestBuy(_config.gift_id);
        });

        helpBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, (int) UIAudio.UiButtonConfirm);
            if (_config == null)
            {
                return;
            }

            DialogManager.Show<_D_CaptainCard>().OnShow(Cfg.Gift.GetCaptainId(_config.gift_id),false);
        });
        
        btnLeft.onClick.SetListener(SwitchToLeft);
        btnRight.onClick.SetListener(SwitchToRight);
    }

    //释放资源
    public override void OnDestroy()
    {
        _captainRes.DoUnload();
        TimeManager.Instance.TimePassSecond -= TimePass;
        base.OnDestroy();
    }

    /// <summary>
    /// Clicks on the first page are ignored; Refresh also disables this button there.
    /// </summary>
    private void SwitchToLeft()
    {
        if (_index <= 0)
        {
            return;
        }
        
        Refresh(_index - 1);
    }

    private void SwitchToRight()
    {
        // With 3 gifts, Count - 1 is 2, so clicks at index 2 do nothing.
        if (_index >= _captainGiftList.Count - 1)
        {
            return;
        }
        
        Refresh(_index + 1);
    }

    //统一刷新入口
    public void OnShow(List<P_Gift> giftList)
    {
        _captainGiftList = giftList;
        Refresh(_index);
    }

    private void Refresh(int index)
    {
        // Clamp keeps the index within 0 to Count - 1, e.g. index 5 with 3 gifts becomes 2.
        _index = Mathf.Clamp(index, 0, _captainGiftList.Count - 1);
        _config = _captainGiftList[_index];
        nameText.text = _config.Name;
        SetDesc(tipText, _config);

        //时长
        if (_config.limit_ts == 0)
        {
            timeText.text = Lang.Get("可获得下列所有道具");
        }
        else
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(_config.LeftTime, true, true));
        }

        //刷新站绘
        _captainRes.SetCaptainStand(Cfg.Gift.GetCaptainId(_config.gift_id), photo);
        // The arrow states mirror the bounds checks in SwitchToLeft and SwitchToRight.
        btnLeft.interactable = _index > 0;
        btnRight.interactable = _index < _captainGiftList.Count - 1;

        // SetTip, SetItemList, SetPrice and SetTime all read the _config field, so it must be
        // assigned above before these calls.
        SetTip();

        //更多
        SetItemList();

        //价格
        SetPrice();

        //时间
        SetTime();
    }

    //物品逻辑
    private void SetItemList()
    {
        // Only as many items as _itemGoList has slots are shown, here one. Further items are
        // reached through the more button.
        for (int i = 0; i < _itemGoList.Length; i++)
        {
            var itemTran = _itemGoList[i].transform;
            if (i < _config.ItemList.Count)
            {
                GiftItem item = _config.ItemList[i];
                ItemForShow itemCfg = ItemForShow.Create(item.id, item.count);
                itemTran.gameObject.SetActive(true);
                Image qua = itemTran.Find<Image>("Qua");
                Image icon = itemTran.Find<Image>("Icon");
                Text text = itemTran.Find<Text>("Text");
                Text nubText = itemTran.Find<Text>("NubText");
                itemCfg.SetUI(icon, nubText, qua);
                string itemName = itemCfg.GetName();
                text.text = itemName;

                // The lambda captures this iteration's item and itemTran, so each slot opens the
                // tip for its own item.
                itemTran.GetComponent<Button>().onClick.SetListener(() =>
                {
                    AudioManager.Instace.PlaySound(AudioType.UI, (int) UIAudio.UiButtonConfirm);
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

    //设置描述文本
    private void SetDesc(Transform trans, P_Gift config)
    {
        // trans is the innermost text. Its grandparent is the whole description block, which is
        // hidden when Desc is empty, and its parent is the background that gets resized.
        if (trans != null)
        {
            if (string.IsNullOrEmpty(config.Desc))
            {
                trans.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                trans.parent.parent.gameObject.SetActive(true);
                var text = trans.GetComponentInChildren<Text>();
                text.text = config.Desc;
                // The block grows with text beyond 27 units. A preferredHeight of 81 gives 54
                // extra and a height of 134; a preferredHeight of 20 gives 0 extra and the base
                // height of 80.
                float extraHeight = Mathf.Max(text.preferredHeight - 27, 0);
                trans.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(690, 80 + extraHeight);
                text.alignment = TextAnchor.MiddleCenter;
            }
        }

        // The buy button and the VIP notice are shown one at a time. At or above the gift's
        // required shop level the button shows; below it the notice shows the required level.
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

    //设置价格
    private void SetPrice()
    {
        // Bag count of item 16301, compared with the gift's ticket cost below.
        long ticketCount = Uinfo.Instance.Bag.GetItemCount(16301);
        //设置显示
        if (Singleton<GiftManager>.Instance.IsPayType(_config.Type))
        {
            freeText.gameObject.SetActive(true);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            freeText.text = _config.Pay._price;
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
        else
        {
            // A gold price of zero or less shows the free text and a different button sprite, and
            // the text is set back to its original label.
            if (_config.PriceGold <= 0)
            {
                freeText.gameObject.SetActive(true);
                voucherText.gameObject.SetActive(false);
                priceText.gameObject.SetActive(false);
                freeText.text = _freeLabel;
                freeText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_332");
            }
            else if (ticketCount >= Cfg.Gift.GetTicket(_config.gift_id))
            {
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
    }

    //设置右上提示文本
    private void SetTip()
    {
        // A null or empty Tip hides the badge and skips the text lookup.
        if (string.IsNullOrEmpty(_config.Tip))
        {
            tipGo.SetActive(false);
            return;
        }

        tipGo.SetActive(true);
        tipGo.transform.Find<Text>("Text").text = _config.Tip;
    }

    //显示时间
    private void SetTime()
    {
        //可能界面已经释放了
        if (timeText == null) return;
        // Only gifts with a limit_ts update here. The early returns cover ticks that arrive when
        // the text or the gift is missing.
        if (_config == null) return;

        //时长
        if (_config.limit_ts != 0)
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(_config.LeftTime, true, true));
        }
    }

    /// <summary>
    /// The nowTs argument is not used; the remaining time comes from _config.LeftTime.
    /// </summary>
    private void TimePass(long nowTs)
    {
        SetTime();
    }

    //显示更多
    private void SetMore()
    {
        // The more button appears only when there are more items than the single slot. It opens
        // the full list for the gift bound at click time.
        if (_config.ItemList.Count > 1)
        {
            moreTran.gameObject.SetActive(true);
            moreTran.GetComponent<Button>().onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySound(AudioType.UI, (int) UIAudio.UiButtonConfirm);
                DialogManager.Show<_D_GiftList>().OnShow(_config);
            });
        }
        else
        {
            moreTran.gameObject.SetActive(false);
        }
    }
}
