/*
 * A dialog that lists activity 2114's shop entries and the owned balance of item 72002. OnShow
 * redraws the balance and rebuilds the list from the shop purchase detail. It returns without
 * changes when the activity is missing or outside its duration.
 */
using UnityEngine.UI;

public class _D_Top_2114Shop : Dialog 
{
    public override bool IsFullScreen()
	{
		return false;
	}
    
    private ListView _listView;
    private Image _iconCost;
    private JDText _textCost;
    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2114ShopItem>(transform.Find("Main/Scroll View"));
        _iconCost = transform.Find<Image>("Main/Cost/Icon");
        _textCost = transform.Find<JDText>("Main/Cost/Text");

    }

    protected override void OnCreate()
    {
        // Rebuilds on shop or gift purchase events, since both can change balances and counts;
        // both are released at destroy.
        AddEvent(EventCenter.Instance.Act2114BuyShop, OnShow);
        AddEvent(EventCenter.Instance.Act2114BuyGift, OnShow);

    }

    public void OnShow()
    {
        var actInfo = ActInfo_2114.Instance;
        if (actInfo == null || !actInfo.IsDuration())
            return;
        // The balance is redrawn on every OnShow, so each purchase event updates it along with the
        // rows.
        _textCost.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(72002));
        _listView.Clear();
        var shopList = Cfg.Activity2114.GetShopItems(actInfo.ActInfo.shop_buy_detail);
        foreach (var info in shopList)
        {
            var item = _listView.AddItem<_Act2114ShopItem>();
            item.Refresh(info.id, info.count);
        }
        
    }
}
