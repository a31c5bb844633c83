/*
 * A non-fullscreen dialog lists the activity 2115 gift packs, each with a purchase limit badge,
 * one buy button, and a nested list of its contents. OnShow builds rows from the activity's
 * gift_buy_detail as pairs of gift id and remaining count. It runs again on a remind event for
 * activity 2115 and on each gift purchase event. Each row decides from price_gold which button to
 * show, and uses pay_id to choose whether a click pays with gold or through payment.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class _D_Top_2115BuyGift : Dialog
{
    private ListView _listView;

    private Button _btnClose;
    private Button _btnClose2;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2115BuyGiftItem>(transform.Find("Main_01/Scroll View"));
        _btnClose = transform.Find<Button>("Main_01/CloseBtn");
        _btnClose2 = transform.Find<Button>("Bg_InterfaceMask");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnClose2.onClick.AddListener(Close);
        // This remind event carries an activity id, and only 2115 triggers a rebuild.
        EventCenter.Instance.RemindActivity.AddListener((aid, remind)=>
        {
            if(aid == 2115)
                OnShow();
        });
        EventCenter.Instance.Act2115BuyGift.AddListener(OnShow);
    }

    public void OnShow()
    {
        var actInfo = ActInfo_2115.Instance;
        if(actInfo == null || !actInfo.IsDuration())
            return;

        _listView.Clear();
        // Each P_Item holds a gift id in id and its remaining purchase count in count.
        var list = Cfg.Activity2115.GetGiftItems(actInfo.ActInfo.gift_buy_detail);
        for (int i = 0; i < list.Count; i++)
        {
            P_Item it = list[i];
            _listView.AddItem<_Act2115BuyGiftItem>().Refresh(it.id, it.count);
        }
    }
}

internal class _Act2115BuyGiftItem : ListItem
{
    private GameObject _objLimit;
    private JDText _textLimit;

    private Button _btnBuyWithGold;
    private Button _btnBuyWithRMB;
    private Button _btnLimit;

    private JDText _textBuyWithGold;
    private JDText _textBuyWithRMB;

    private ListView _listViewItem;

    /// <summary>
    /// Gift config for this row, read by the click handlers and RefreshBtns.
    /// </summary>
    private cfg_act_2115_gift _data;
    private int _leftCount;

    public override void OnCreate()
    {
        _objLimit = transform.Find("ObjLimitCorner").gameObject;
        _textLimit = _objLimit.transform.Find<JDText>("Text");

        _btnBuyWithGold = transform.Find<Button>("ButtonGold");
        _btnBuyWithRMB = transform.Find<Button>("ButtonRMB");
        _btnLimit = transform.Find<Button>("ButtonLimit");

        _textBuyWithGold = _btnBuyWithGold.transform.Find<JDText>("Text");
        _textBuyWithRMB = _btnBuyWithRMB.transform.Find<JDText>("Text");

        _listViewItem = ListView.Create<_Act2115GiftItem>(transform.Find("Scroll View"));

        _btnBuyWithGold.onClick.AddListener(() =>
        {
            // The remaining count is checked first, so a count of 0 or less blocks purchase
            // whatever the gift's limit.
            if(_leftCount <= 0)
            {
                MessageManager.Show(Lang.Get("限购次数已达上限"));
                return;
            }
            ActInfo_2115 actInfo = ActInfo_2115.Instance;
            // The gold path runs only for gifts with no payment id; otherwise the click does
            // nothing.
            if(actInfo != null && _data.pay_id == 0)
            {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("是否花费{0}氪晶购买礼包？", GLobal.NumFormat(_data.price_gold)));
                // On confirm the alert closes before the check. If the player holds fewer than
                // price_gold of item 10, nothing is sent and no message is shown.
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    if(ItemHelper.IsCountEnough(10, _data.price_gold))
                        actInfo.BuyGiftByGold(_data.id, null);
                });
            }
        });

        _btnBuyWithRMB.onClick.AddListener(() =>
        {
            if(_leftCount <= 0)
            {
                MessageManager.Show(Lang.Get("限购次数已达上限"));
                return;
            }
            ActInfo_2115 actInfo = ActInfo_2115.Instance;
            // Payment purchases need a positive pay_id and pass it along with the gift id.
            if(actInfo != null && _data.pay_id > 0)
            {
                actInfo.BuyGiftByRMB(_data.id, _data.pay_id, null);
            }
        });
    }

    public void Refresh(int giftId, int leftCount)
    {
        _data = Cfg.Activity2115.GetGiftData(giftId);
        _leftCount = leftCount;

        // A purchase_limit of 0 or less hides the badge; otherwise it shows remaining/limit, for
        // example 1 of 3 as "1/3".
        if(_data.purchase_limit > 0)
        {
            _objLimit.SetActive(true);
            _textLimit.text = Lang.Get("限购{0}/{1}次", GLobal.NumFormat(leftCount), GLobal.NumFormat(_data.purchase_limit));
        }
        else
        {
            _objLimit.SetActive(false);
            _textLimit.text = string.Empty;
        }

        RefreshBtns();

        // The nested contents list is rebuilt on each refresh from the gift's contents string.
        _listViewItem.Clear();
        var items = GlobalUtils.ParseItem(_data.contents).ToList();
        for (int i = 0; i < items.Count; i++)
        {
            P_Item it = items[i];
            _listViewItem.AddItem<_Act2115GiftItem>().Refresh(it.id, it.count);
        }
    }

    private void RefreshBtns()
    {
        // Exactly one button ends up active: the limit button when a limited gift has exactly 0
        // remaining, otherwise gold if price_gold is positive, otherwise the payment button.
        _btnLimit.gameObject.SetActive(_data.purchase_limit > 0 && _leftCount == 0);
        _btnBuyWithGold.gameObject.SetActive(!_btnLimit.gameObject.activeSelf && _data.price_gold > 0);
        // The button choice uses price_gold but the click uses pay_id. For example, price_gold 100
        // with pay_id 0 shows the gold button and leads to the confirm alert.
        _btnBuyWithRMB.gameObject.SetActive(!_btnLimit.gameObject.activeSelf && _data.price_gold <= 0);

        if(_btnBuyWithGold.gameObject.activeSelf)
        {
            _textBuyWithGold.text = Lang.Get("x{0}", _data.price_gold);
        }
        else if(_btnBuyWithRMB.gameObject.activeSelf)
        {
            var cfg = Cfg.Payment.GetData(_data.pay_id);
            // The price text comes from PayConfig, looked up by the payment config's id.
            _textBuyWithRMB.text = PayConfig.GetPrice(cfg.id);
        }
    }
}

internal class _Act2115GiftItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private JDText _textCount;
    private Button _btnItemDetail;

    private int _itemId;
    private int _count;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("img_icon");
        _iconQua = transform.Find<Image>("Img_qua");
        _textCount = transform.Find<JDText>("Text");
        // The detail button is the Button component on the icon object itself.
        _btnItemDetail = _icon.transform.GetComponent<Button>();

        _btnItemDetail.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(_itemId, _count, _btnItemDetail.transform.position);
        });
    }

    public void Refresh(int itemId, int count)
    {
        _itemId = itemId;
        _count = count;

        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));
        _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(count));
    }
}
