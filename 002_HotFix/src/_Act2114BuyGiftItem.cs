/*
 * Shows one purchasable gift: a limit corner, a nested list of the gift's contents, and one of
 * three buttons (limit reached, pay with gold, or pay with money). Refresh loads the gift config
 * by id and stores the remaining count, which both buy handlers check to refuse purchases once it
 * reaches zero. The gold handler asks for confirmation and checks the balance before calling the
 * activity. The money handler passes the payment id to the activity directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

class _Act2114BuyGiftItem : ListItem
{
    private GameObject _objLimit;
    private JDText _textLimit;
    private Button _btnBuyWithGold;
    private Button _btnBuyWithRMB;

    private Button _btnLimit;
    private JDText _textBuyWithGold;
    private JDText _textBuyWithRMB;

    private ListView _listViewItem;
    public override void OnCreate()
    {
        _objLimit = transform.Find("ObjLimitCorner").gameObject;
        _textLimit = _objLimit.transform.Find<JDText>("Text");
        _btnBuyWithGold = transform.Find<Button>("ButtonGold");
        _btnBuyWithRMB = transform.Find<Button>("ButtonRMB");
        _btnLimit = transform.Find<Button>("ButtonLimit");
        _textBuyWithGold = _btnBuyWithGold.transform.Find<JDText>("Text");
        _textBuyWithRMB = _btnBuyWithRMB.transform.Find<JDText>("Text");

        _listViewItem = ListView.Create<_Act2114GiftItem>(transform.Find("Scroll View"));
        _btnBuyWithGold.onClick.AddListener(() =>
        {
            // This check applies to every gift, including gifts with no purchase limit, so those
            // gifts still need a positive count passed to Refresh.
            if (_leftCount <= 0)
            {
                MessageManager.Show(Lang.Get("限购次数已达上限"));
                return;
            }
            var actInfo = ActInfo_2114.Instance;
            // A gold purchase proceeds only for gifts whose pay_id is 0.
            if (actInfo != null && _data.pay_id == 0)
            {
                var alert = Alert.YesNo (Lang.Get("是否花费{0}氪晶购买礼包？", GLobal.NumFormat(_data.price_gold)));
                alert.SetYesCallback (() =>
                {
                    alert.Close();
                    // The balance is checked inside the confirm callback against item id 10 and
                    // the gold price, after the alert has closed.
                    if(ItemHelper.IsCountEnough(10, _data.price_gold))
                    {
                        actInfo.BuyGiftByGold(_data.id);
                    }
                });
            }
        });
        _btnBuyWithRMB.onClick.AddListener(() =>
        {
            if (_leftCount <= 0)
            {
                MessageManager.Show(Lang.Get("限购次数已达上限"));
                return;
            }
            var actInfo = ActInfo_2114.Instance;
            if (actInfo != null && _data.pay_id > 0)
            {
                actInfo.BuyGiftByRMB(_data.id, _data.pay_id);
            }
        });
    }

    private cfg_act_2114_gift _data;
    private int _leftCount;
    public void Refresh(int giftId, int leftCount)
    {
        _data = Cfg.Activity2114.GetGiftData(giftId);
        _leftCount = leftCount;
        // With a limit of 5 and 2 left, the corner reads 2/5. Gifts with no limit hide the corner
        // and clear its text.
        if (_data.purchase_limit > 0)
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
        // The contents list is cleared and rebuilt on each refresh, with one cell per parsed item.
        _listViewItem.Clear();
        var itemList = GlobalUtils.ParseItem(_data.contents).ToList();
        for (int i = 0; i < itemList.Count; i++)
            _listViewItem.AddItem<_Act2114GiftItem>().Refresh(itemList[i].id, itemList[i].count);
    }

    private void RefreshBtns()
    {
        // The limit button appears only for capped gifts with nothing left. Otherwise price_gold
        // decides: above 0 shows the gold button, and 0 or less shows the money button.
        _btnLimit.gameObject.SetActive(_data.purchase_limit > 0 && _leftCount == 0);
        _btnBuyWithGold.gameObject.SetActive(!_btnLimit.gameObject.activeSelf && _data.price_gold > 0);
        _btnBuyWithRMB.gameObject.SetActive(!_btnLimit.gameObject.activeSelf && _data.price_gold <= 0);
        if (_btnBuyWithGold.gameObject.activeSelf)
        {
            _textBuyWithGold.text = Lang.Get("x{0}", _data.price_gold);
        }
        else if (_btnBuyWithRMB.gameObject.activeSelf)
        {
            // The price text comes from the payment config entry for the gift's pay_id.
            var payConfig = Cfg.Payment.GetData(_data.pay_id);
            _textBuyWithRMB.text = PayConfig.GetPrice(payConfig.id);
        }

    }
}
