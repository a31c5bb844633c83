/*
 * Shows the activity 2085 chip shop. The popup holds a list of gold-priced items from
 * Cfg.Activity2085, a line with the chips still obtainable from base battles today, and a button
 * that closes the popup and enters the world. OnShow fills the rows and then the chip line, while
 * a 2085 remind refreshes only the chip line. Each row's BuyRemainChip checks that the activity is
 * running, confirms or not by a stored prompt setting, checks currency and asks ActInfo_2085 to
 * buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Act2085GetChip: Dialog
{
    private readonly int _actId = 2085;
    private ListView _listView;
    private JDText _textBattleGetChpCount;
    private Button _btnGotoUniverse;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2085ChipListItem>(transform.Find("Main_01/Scroll View"));
        _textBattleGetChpCount = transform.Find<JDText>("Main_01/FreeIcon/Text");
        _btnGotoUniverse = transform.Find<Button>("Main_01/FreeIcon/ButtonUniverse");
    }

    protected override void OnCreate()
    {
        // Close runs before EnterWorld, so the popup is already closed when the world is entered.
        _btnGotoUniverse.onClick.AddListener(() =>
        {
            Close();
            WorldConfig.WorldController.EnterWorld();
        });
        // A 2085 remind updates only the chip count text; the shop rows are rebuilt only by
        // OnShow.
        EventCenter.Instance.RemindActivity.AddListener((actId, remind) =>
        {
            if (actId == _actId)
            {
                UpdateRemainChipCount();
            }
        });
    }

    public void OnShow()
    {
        _listView.Clear();
        var itemInfos = Cfg.Activity2085.GetShopItems();
        for (int i = 0; i < itemInfos.Count; i++)
        {
            _listView.AddItem<_Act2085ChipListItem>().Refresh(itemInfos[i]);
        }

        // Runs after the rows are filled, so one OnShow call refreshes both parts of the popup.
        UpdateRemainChipCount();
    }

    private void UpdateRemainChipCount()
    {
        // Outside the activity's duration the text keeps whatever it showed before.
        if (!Singleton<ActivityManager>.Instance.IsActDuration(_actId)) return;
        var info = Singleton<ActivityManager>.Instance.GetActivityInfo(_actId) as ActInfo_2085;
        // Shows DayChipGet against MaxDayChipGet from the activity's unique info, e.g. 3/10.
        _textBattleGetChpCount.text = Lang.Get("今日通过基地战还可以获取:{0}/{1}个", info.UniqueInfo.DayChipGet,
            info.UniqueInfo.MaxDayChipGet);
    }
}

class _Act2085ChipListItem: ListItem
{
    private readonly int _actId = 2085;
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
    private P_Item _itemInfo;
    /// <summary>
    /// Gold price taken from need_gold, used for the button label and the confirmation text.
    /// </summary>
    private int _costGold;
    private cfg_act_2085_shop _data;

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

        _btnBuyByGold.onClick.AddListener(BuyRemainChip);
    }

    public void Refresh(cfg_act_2085_shop data)
    {
        _data = data;
        _itemInfo = data.items.ParseItem()[0];
        _costGold = data.need_gold;
        int itemId = _itemInfo.id;
        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));
        _textName.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(itemId), _itemInfo.count);
        // Only the gold path is shown; the RMB button, limit button and limit corner are hidden on
        // every refresh.
        _btnBuyByGold.gameObject.SetActive(true);
        _textCostGold.text = GLobal.NumFormat(_costGold);
        _btnBuyByRMB.gameObject.SetActive(false);
        _btnBuyLimit.gameObject.SetActive(false);
        _objLimitCorner.SetActive(false);
    }

    private void BuyRemainChip()
    {
        // The purchase stops if there is no data yet, if the activity is not running, or if the
        // item count is zero or less.
        if (_data == null) return;
        if (!Singleton<ActivityManager>.Instance.IsActDuration(_actId)) return;
        if (_itemInfo.count <= 0) return;
        // opCode 77 keys the stored confirmation setting for this shop; a true value shows the
        // alert below first.
        int opCode = 77;
        bool changePromptSwitch = Uinfo.Instance.Prompt.GetValue(opCode);
        int price = _costGold;
        // When the setting is off, the purchase goes straight to the currency check and the buy
        // request.
        if (!changePromptSwitch)
        {
            if (ItemHelper.IsCountEnough(10, price))
            {
                var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_actId) as ActInfo_2085;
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
            // Yes closes the alert, stores its setPrompt choice for opCode 77, and only then
            // checks currency and sends the buy request.
            alert.SetYesCallbackWithPrompt(() =>
            {
                alert.Close();
                Uinfo.Instance.Prompt.SetPrompt(opCode, alert.setPrompt);
                if (ItemHelper.IsCountEnough(10, price))
                {
                    var actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_actId) as ActInfo_2085;
                    if (actInfo != null)
                    {
                        // On success the purchased item is shown as a reward, using the row's
                        // _itemInfo.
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
