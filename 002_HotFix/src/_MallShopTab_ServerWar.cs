/*
 * Shows a shop tab whose prices are paid in the item with id 60001, whose name labels the balance.
 * OnShow displays the balance and lets MallUtils.InitStarShopSellInfo fill _sellItems. That call
 * then runs RefreshSells, which rebuilds the list and mirrors it into VipShopInfo's star shop
 * list. Purchases go through a dialog whose callback updates the balance and the local buy counts,
 * then rebuilds the list without refetching.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class _MallShopTab_ServerWar : TabViewBase
{
    private ListView _listView;
    private bool _showAlert = true;
    public static _MallShopTab_ServerWar Instance;
    private List<P_StopItem> _sellItems;
    private Text _textMoney;
    private Button _helpBtn;
    private Button _btnDesc;
    
    public override void OnCreate()
    {
        var scrollview = transform.Find<Transform>("Scroll View");
        _listView = ListView.Create<_ServerWarShopItem>(scrollview);
        _textMoney = transform.Find<Text>("Inf/Text_count");
        _helpBtn = transform.Find<Button>("Inf/Button");
        transform.Find<Text>("Inf/Text").text = Cfg.Item.GetItemName(60001);
        
        // The label also acts as a button, opening the same help tip as the help button, anchored
        // at the help button.
        _btnDesc = transform.Find<Button>("Inf/Text");
        _helpBtn.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sys, 9);
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.InterstellarDebris, _helpBtn.transform.position,
                Direction.RightDown, 328);
        });
        _btnDesc.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Sys, 9);
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.InterstellarDebris, _helpBtn.transform.position,
                Direction.RightDown, 328);
        });
        Instance = this;
        _sellItems = new List<P_StopItem>();
    }
    

    public override void OnShow()
    {
        _textMoney.text = Singleton<BagInfo>.Instance.GetItemCount(60001).ToString();
        _listView.Clear();
        MallUtils.InitStarShopSellInfo(_sellItems, RefreshSells);
    }

    private void RefreshSells()
    {
        _listView.Clear();
        // The shared star shop list is cleared before being refilled, so it matches the rows
        // shown.
        Singleton<VipShopInfo>.Instance.ClearStarShopSellList();
        var list = MallUtils.GetSellItemsInStarShop(_sellItems);
        Singleton<VipShopInfo>.Instance.RefreshStarShopSellList(list);
        var count = list.Count;

        for (int i = 0; i < count; i++)
        {
            _listView.AddItem<_ServerWarShopItem>().SetItem(list[i], CallBuyItem);
        }
    }

    public void CallBuyItem(P_StopItem buyItem)
    {
        DialogManager.Show<_D_BuyMallItem_Temp1>().OnShow(MallType.Item_SW, buyItem, (buyCount) =>
        {
            _textMoney.text = Singleton<BagInfo>.Instance.GetItemCount(60001).ToString();
            // Adding the bought amount to the cached entry keeps purchase counts current without a
            // new request.
            _sellItems.ForEach(sellItem =>
            {
                if (sellItem.id == buyItem.id)
                {
                    sellItem.buy_count += buyCount;
                }
            });
            RefreshSells();
        });
    }

    public void BuyItem(P_StopItem buyItem)
    {
        // Buys one unit straight over RPC, without the dialog. Gained items and costs go through
        // AddItem, the rewards are shown and the balance is redrawn.
        Rpc.Send<_result_buyItemByFragment>("buyItemByFragment", Json.ToJsonString(new object[] {buyItem.id, 1}),
            data =>
            {
                Uinfo.Instance.AddItem(data.get_items, true, false);
                Uinfo.Instance.AddItem(data.cost_items, false, false);
                MessageManager.ShowRewards(data.get_items);
                _textMoney.text = Singleton<BagInfo>.Instance.GetItemCount(60001).ToString();
            });
    }
}
