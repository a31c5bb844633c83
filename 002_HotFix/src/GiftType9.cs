/*
 * Shows a single captain gift. OnShow binds one P_Gift and redraws name, description, stand image,
 * tip, item slot, price and countdown. Awake looks up the child widgets by path and subscribes the
 * per-second tick, which keeps the countdown current until OnDestroy unsubscribes it and unloads
 * the stand resources. The buy and help buttons act on the gift OnShow bound last and ignore
 * clicks before the first OnShow.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftType9 : JDBehaviour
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
    /// Holds the stand image with reference counting. SetCaptainStand swaps it on each OnShow, and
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

    /// <summary>
    /// Gift bound by the last OnShow. It is null until then, and the buy and help handlers and
    /// SetTime check for that.
    /// </summary>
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
        photo = transform.Find<Transform>("Photo");
        helpBtn = transform.Find<Button>("HelpButton");
        viplvText = transform.Find<JDText>("VipLv/Text");
        _itemGoList = new GameObject[]
        {
            transform.Find<GameObject>("01"),
        };
        InitListener();
    }

    //设置监听事件
    private void InitListener()
    {
        // Subscribed here and removed only in OnDestroy, so ticks arrive even while the panel is
        // inactive.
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
    }

    //释放资源
    public override void OnDestroy()
    {
        _captainRes.DoUnload();
        TimeManager.Instance.TimePassSecond -= TimePass;
        base.OnDestroy();
    }

    //统一刷新入口
    public void OnShow(P_Gift config)
    {
        _config = config;
        nameText.text = config.Name;
        SetDesc(tipText, config);

        //时长
        if (config.limit_ts == 0)
        {
            timeText.text = Lang.Get("可获得下列所有道具");
        }
        else
        {
            timeText.text = string.Format(Lang.Get("倒计时 {0}"), GLobal.TimeFormat(config.LeftTime, true, true));
        }

        //刷新站绘
        _captainRes.SetCaptainStand(Cfg.Gift.GetCaptainId(config.gift_id), photo);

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
        // Only as many items as there are slots are shown, here one. Further items are reached
        // through the more button.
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
        // trans is the innermost text. Its grandparent is the whole description block and its
        // parent is the background that gets resized.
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
                // Extra height beyond 27 units is added to the base of 80. A preferredHeight of 60
                // gives 33 extra and a height of 113.
                float extraHeight = Mathf.Max(text.preferredHeight - 27, 0);
                trans.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(690, 80 + extraHeight);
                text.alignment = TextAnchor.MiddleCenter;
            }
        }

        // The buy button shows only at or above the gift's required shop level; otherwise the VIP
        // notice shows the required level.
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
            // Pay-type gifts reuse freeText to show the pay price.
            freeText.gameObject.SetActive(true);
            voucherText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            freeText.text = _config.Pay._price;
            priceText.transform.parent.GetComponent<Image>().sprite = JDResources.Load<Sprite>("Button/btn_331");
        }
        else
        {
            // A gold price of zero or less shows the localized free label. freeText and priceText
            // both sit under BuyButton, so either parent reaches the same button Image.
            if (_config.PriceGold <= 0)
            {
                freeText.gameObject.SetActive(true);
                voucherText.gameObject.SetActive(false);
                priceText.gameObject.SetActive(false);
                freeText.text = Lang.Get("免费");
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
    /// The argument is not used; the remaining time comes from _config.LeftTime.
    /// </summary>
    private void TimePass(long obj)
    {
        SetTime();
    }

    //显示更多
    private void SetMore()
    {
        // The more button shows only for gifts with more than one item. Its listener is reset on
        // each OnShow.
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
