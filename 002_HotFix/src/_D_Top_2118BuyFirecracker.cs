/*
 * Shows the activity 2118 gift shop as a popup list. OnShow clears the list and adds one row per
 * configured gift. Each row reads its remaining purchase count from ActInfo_2118 and picks which
 * buy button to show. A click buys through ActInfo_2118, either with gold after a yes/no
 * confirmation or with real money by pay id. Any 2118 remind or shop-info update event re-runs
 * OnShow, so rows are always rebuilt rather than patched.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2118BuyFirecracker: Dialog
{
    private ListView _listView;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2118BuyFirecrackerItem>(transform.Find("Main_01/Scroll View"));
        _btnClose = transform.Find<Button>("Bg_InterfaceMask");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        // Any remind for 2118 rebuilds the whole list, so the left-buy counts shown stay in step
        // with the server; both listeners are removed when the dialog is destroyed.
        AddEvent(EventCenter.Instance.RemindActivity, (aid, remind) =>
        {
            if (aid == 2118)
            {
                OnShow();
            }
        });
        AddEvent(EventCenter.Instance.Update2118ShopInfo, OnShow);
    }

    public void OnShow()
    {
        _listView.Clear();
        var itemInfos = Cfg.Activity2118.GetGiftList();
        for (int i = 0; i < itemInfos.Count; i++)
        {
            _listView.AddItem<_Act2118BuyFirecrackerItem>().Refresh(itemInfos[i]);
        }
    }
}


class _Act2118BuyFirecrackerItem : ListItem
{
    private ListView _listViewItem;
    private GameObject _objLimit;
    private JDText _textLimit;
    private Button _btnBuyWithGold;
    private Button _btnBuyWithRMB;
    private Button _btnLimit;
    private JDText _textBuyWithGold;
    private JDText _textBuyWithRMB;

    private cfg_act_2118_gift _data;
    /// <summary>
    /// Remaining purchases for this gift, set in Refresh; both buy handlers refuse when it is zero
    /// or below.
    /// </summary>
    private int _leftCount;

    public override void OnCreate()
    {
        _objLimit = transform.Find("ObjLimitCorner").gameObject;
        _textLimit = _objLimit.transform.Find<JDText>("Text");
        _listViewItem = ListView.Create<_ActRewardItem>(transform.Find("Scroll View"));

        _btnBuyWithGold = transform.Find<Button>("ButtonGold");
        _textBuyWithGold = _btnBuyWithGold.transform.Find<JDText>("Text");
        _btnBuyWithGold.onClick.AddListener(() =>
        {
            // Checked first, so a sold-out gift only shows the limit message and never opens the
            // confirmation.
            if (_leftCount <= 0)
            {
                MessageManager.Show(Lang.Get("限购次数已达上限"));
                return;
            }
            var actInfo = ActInfo_2118.Instance;
            if (actInfo == null) return;
            // The gold purchase only runs for gifts with pay_id 0. The currency check with
            // IsCountEnough(10, price_gold) happens only after Yes is pressed, and failing it
            // sends no request.
            if (_data.pay_id == 0)
            {
                var alert = Alert.YesNo(Lang.Get("是否花费{0}氪晶购买礼包？", GLobal.NumFormat(_data.price_gold)));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    if (ItemHelper.IsCountEnough(10, _data.price_gold))
                    {
                        actInfo.BuyGiftByGold(_data.id);
                    }
                });
            }
        });

        _btnBuyWithRMB = transform.Find<Button>("ButtonRMB");
        _textBuyWithRMB = _btnBuyWithRMB.transform.Find<JDText>("Text");
        _btnBuyWithRMB.onClick.AddListener(() =>
        {
            if (_leftCount <= 0)
            {
                MessageManager.Show(Lang.Get("限购次数已达上限"));
                return;
            }
            var actInfo = ActInfo_2118.Instance;
            if (actInfo == null) return;
            // A real-money purchase needs a positive pay_id; with pay_id 0 the click does nothing
            // after the limit check.
            if (_data.pay_id > 0)
            {
                actInfo.BuyGiftByRMB(_data.id, _data.pay_id);
            }
        });

        _btnLimit = transform.Find<Button>("ButtonLimit");
    }

    public void Refresh(cfg_act_2118_gift giftData)
    {
        var actInfo = ActInfo_2118.Instance;
        // Without activity info the row keeps its previous data, counts and texts.
        if (actInfo == null) return;
        _data = giftData;
        _leftCount = actInfo.GetGiftLeftBuyCount(giftData.id);
        // Example: purchase_limit 5 with 2 left shows the corner as 2/5; a limit of 0 hides the
        // corner and clears its text.
        if (_data.purchase_limit > 0)
        {
            _objLimit.SetActive(true);
            _textLimit.text = Lang.Get("限购{0}/{1}次", GLobal.NumFormat(_leftCount), GLobal.NumFormat(_data.purchase_limit));
        }
        else
        {
            _objLimit.SetActive(false);
            _textLimit.text = string.Empty;
        }

        // Must run after _leftCount is updated, because the button choice depends on it.
        RefreshBtns();

        // The contents string is parsed into reward entries, and the inner list is cleared first
        // so items from a previously shown gift do not remain.
        var itemInfos = _data.contents.ParseItem3().ToList();
        _listViewItem.Clear();
        for (int i = 0; i < itemInfos.Count; i++)
        {
            _listViewItem.AddItem<_ActRewardItem>().Refresh(itemInfos[i]);
        }
    }

    void RefreshBtns()
    {
        // Order matters: the gold and RMB buttons read the activeSelf just set on the limit
        // button. Example: limit 3 with 0 left shows only the limit button. With 1 left and
        // price_gold 50, only the gold button shows, labelled x50. With price_gold 0, only the RMB
        // button shows.
        _btnLimit.gameObject.SetActive(_data.purchase_limit > 0 && _leftCount == 0);
        _btnBuyWithGold.gameObject.SetActive(!_btnLimit.gameObject.activeSelf && _data.price_gold > 0);
        _btnBuyWithRMB.gameObject.SetActive(!_btnLimit.gameObject.activeSelf && _data.price_gold <= 0);
        if (_btnBuyWithGold.gameObject.activeSelf)
        {
            _textBuyWithGold.text = Lang.Get("x{0}", _data.price_gold);
        }
        else if (_btnBuyWithRMB.gameObject.activeSelf)
        {
            // The RMB label is the price PayConfig returns for the payment entry looked up by
            // pay_id.
            var payment = Cfg.Payment.GetData(_data.pay_id);
            _textBuyWithRMB.text = PayConfig.GetPrice(payment.id);
        }
    }
}
