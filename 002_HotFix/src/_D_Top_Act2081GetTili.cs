/*
 * Shows the activity 2081 gold shop as a popup list, one row per shop item from Cfg.Activity2081.
 * Each row displays the first item of its items string with icon, quality color and count, and
 * offers only the gold button. Clicking it runs BuyActAF, which checks that the activity is
 * running. It then asks for confirmation or not according to a stored prompt setting, checks
 * currency, and asks ActInfo_2081 to buy, showing the item as a reward on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Act2081GetTili: Dialog
{
    private ListView _listView;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2081TiliListItem>(transform.Find("Main_01/Scroll View"));
    }

    protected override void OnCreate()
    {
    }

    public void OnShow()
    {
        // The list is cleared first, so calling OnShow again does not add duplicate rows.
        _listView.Clear();
        var itemInfos = Cfg.Activity2081.GetShopItems();
        for (int i = 0; i < itemInfos.Count; i++)
        {
            _listView.AddItem<_Act2081TiliListItem>().Refresh(itemInfos[i]);
        }
    }
}

class _Act2081TiliListItem: ListItem
{
    private readonly int _actId = 2081;
    private Text _limitNum;
    private GameObject _objLimitCorner;
    private Image _icon;
    private Image _qua;
    private JDText _textName;
    private Button _btnBuyByGold;
    private Button _btnBuyByRMB;
    private Button _btnBuyLimit;
    private JDText _textCostGold;
    private JDText _textCostRMB;
    /// <summary>
    /// First item parsed from the shop entry; its id drives the icon, quality and name, and it is
    /// shown as the reward after buying.
    /// </summary>
    private P_Item _itemInfo;
    private int _costGold;
    private cfg_act_2081_shop _data;

    public override void OnCreate()
    {
        _objLimitCorner = transform.Find("ObjLimitCorner").gameObject;
        _icon = transform.Find<Image>("Icon/img_icon");
        _qua = transform.Find<Image>("Icon/Img_qua");
        _limitNum = transform.Find<Text>("ObjLimitCorner/Text");
        _textName = transform.Find<JDText>("TextName");
        _btnBuyByGold = transform.Find<Button>("ButtonGold");
        _btnBuyByRMB = transform.Find<Button>("ButtonRMB");
        _btnBuyLimit = transform.Find<Button>("ButtonLimit");
        _textCostGold = transform.Find<JDText>("ButtonGold/Text");
        _textCostRMB = transform.Find<JDText>("ButtonRMB/Text");

        _btnBuyByGold.onClick.AddListener(BuyActAF);
    }

    public void Refresh(cfg_act_2081_shop data)
    {
        _data = data;
        _itemInfo = data.items.ParseItem()[0];
        _costGold = data.need_gold;
        int itemId = _itemInfo.id;
        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));
        _textName.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(itemId), _itemInfo.count);
        // Only the gold button is shown; the RMB button, limit button and limit corner are hidden
        // on every refresh.
        _btnBuyByGold.gameObject.SetActive(true);
        _textCostGold.text = GLobal.NumFormat(_costGold);
        _btnBuyByRMB.gameObject.SetActive(false);
        _btnBuyLimit.gameObject.SetActive(false);
        _objLimitCorner.SetActive(false);
    }

    private void BuyActAF()
    {
        // Returns if Refresh has not run yet, if the activity is outside its duration, or if the
        // item count is zero or less.
        if (_data == null) return;
        if (!Singleton<ActivityManager>.Instance.IsActDuration(_actId)) return;
        if (_itemInfo.count <= 0) return;
        int opCode = 57;
        // The stored prompt value for opCode 57 decides the flow: false buys straight away, true
        // shows a confirmation first.
        bool changePromptSwitch = Uinfo.Instance.Prompt.GetValue(opCode);
        int price = _costGold;
        if (!changePromptSwitch)
        {
            // IsCountEnough(10, price) must pass before the buy request is sent; if it fails,
            // nothing is sent.
            if (ItemHelper.IsCountEnough(10, price))
            {
                var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_actId) as ActInfo_2081;
                if (actInfo != null)
                {
                    actInfo.BuyShopItem(_data.id, () =>
                    {
                        MessageManager.ShowRewards(_itemInfo);
                    });
                }
            }
        }
        else
        {
            _AlertYesNoWithPrompt alert = _AlertWithPrompt.YesNo(
                string.Format(Lang.Get("确定花费{0}氪晶购买{1}×{2}吗？"),
                    price, Cfg.Item.GetItemName(_itemInfo.id), _itemInfo.count),
                price, changePromptSwitch);
            // On Yes, the alert's setPrompt choice is saved under the same opCode, so it decides
            // whether the next purchase asks again. The currency check runs only after that.
            alert.SetYesCallbackWithPrompt(() =>
            {
                alert.Close();
                Uinfo.Instance.Prompt.SetPrompt(opCode, alert.setPrompt);
                if (ItemHelper.IsCountEnough(10, price))
                {
                    var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_actId) as ActInfo_2081;
                    if (actInfo != null)
                    {
                        // The success callback shows the row's _itemInfo as the gained reward.
                        actInfo.BuyShopItem(_data.id, () =>
                        {
                            MessageManager.ShowRewards(_itemInfo);
                        });
                    }
                }
            });
        }
    }
}
