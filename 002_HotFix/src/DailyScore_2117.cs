/*
 * A non-fullscreen dialog shows the activity 2117 score shop for the activity's current step, with
 * the player's holdings of item 72012 in the header. OnShow rebuilds one row per config entry, and
 * each row draws the first reward and first cost item of its entry. Clicking a row's buy button
 * asks the activity to buy one unit of that entry.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2117Shop : Dialog
{
    private JDText _textItemHave;
    private ListView _listView;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textItemHave = transform.Find<JDText>("Main/Bg/Image/_itemName");
        _btnClose = transform.Find<Button>("CloseButton");
        _listView = ListView.Create<_Act2117ScoreShopItem>(transform.Find("Main/Scroll View"));
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(() => { Close(); });

        // The list is rebuilt on item changes only while the activity calendar dialog is shown,
        // not based on whether this dialog is visible; AddBufferedEvent drops it at OnDestroy.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () =>
        {
            if (DialogManager.IsDialogShown<_D_ActCalendar>() && ActInfo_2117.Instance != null)
            {
                OnShow();
            }
        });
    }

    public void OnShow()
    {
        ActInfo_2117 actInfo = ActInfo_2117.Instance;
        if(actInfo == null)
            return;

        // The header shows the name and bag count of item 72012.
        _textItemHave.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(72012), GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(72012)));

        // Which entries are offered depends on the activity's current step.
        var shopList = Cfg.Activity2117.GetShopData(actInfo.ActInfo.step);
        // Cleared first so that repeated refreshes on item updates do not duplicate rows.
        _listView.Clear();
        foreach(var shopItem in shopList)
        {
            _listView.AddItem<_Act2117ScoreShopItem>().Refresh(shopItem);
        }
    }
}

internal class _Act2117ScoreShopItem : ListItem
{
    private Image _iconItem;
    private JDText _textName;
    private JDText _textDesc;
    private Button _btnBuy;

    private Image _iconCost;
    private JDText _textCostCount;

    /// <summary>
    /// The config entry for this row, kept so the buy click knows which id to send.
    /// </summary>
    private cfg_act_2117_shop _data;

    public override void OnCreate()
    {
        _iconItem = transform.Find<Image>("_icon");
        _textName = transform.Find<JDText>("_name");
        _textDesc = transform.Find<JDText>("_desc");
        _btnBuy = transform.Find<Button>("_btnBuy");

        _iconCost = transform.Find<Image>("_btnBuy/Image");
        _textCostCount = transform.Find<JDText>("_btnBuy/_costToken");

        _btnBuy.onClick.AddListener(OnClickBuy);
    }

    public void Refresh(cfg_act_2117_shop data)
    {
        _data = data;

        // Only the first parsed reward and the first cost item are displayed.
        var items = GlobalUtils.ParseItem(data.items);
        var costItems = GlobalUtils.ParseItem(data.need_items);

        P_Item showItem = items[0];
        P_Item costItem = costItems[0];

        _iconItem.sprite = Cfg.Item.GetItemIcon(showItem.id);
        _textName.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(showItem.id), GLobal.NumFormat(showItem.count));
        _textName.color = _ColorConfig.GetQuaColor(Cfg.Item.GetItemQua(showItem.id));
        _textDesc.text = Cfg.Item.GetItemDesc(showItem.id);

        // The cost uses GetItemIcon2, while the reward uses GetItemIcon.
        _iconCost.sprite = Cfg.Item.GetItemIcon2(costItem.id);
        _textCostCount.text = GLobal.NumFormat(costItem.count);
    }

    private void OnClickBuy()
    {
        ActInfo_2117 actInfo = ActInfo_2117.Instance;
        if(actInfo == null)
            return;

        // Buys a quantity of 1 and does not check the player's item counts first, unlike the 2115
        // and 2114 shop rows.
        actInfo.BuyShopItem(_data.id, 1);
    }
}
