/*
 * Drives the entrust shop tab, which lists sell items as WTShopItem rows, shows two voucher
 * balances and offers an exchange dialog for overflow items. Awake builds the list and subscribes
 * UpdateVoucher to UpdatePlayerItem; OnDestroy removes that subscription. Select fetches both item
 * lists from EntrustShopInfo and then calls Refresh, which reads those lists, so Select must run
 * before Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
/// <summary>
/// 委托商店
/// </summary>
public class _Mall_Entrust : TabViewBase2
{
    private Transform _listViewRoot;
    private ListView _listView;
    private Text _voucher1;
    private Text _voucher2;

    private List<P_EntrustItem> _entrustItemList;
    private List<P_Item> _itemList;

    private Button _exchangeBtn;
	
	public override void Awake()
	{
		base.Awake();
		
        _listViewRoot = transform.Find("Scroll View");
        _listView = ListView.Create<WTShopItem>(_listViewRoot);

        _voucher2 = transform.Find<Text>("Inf/Text_count2", true);
        _voucher1 = transform.Find<Text>("Inf/Text_count1", true);

        _exchangeBtn = transform.Find<Button>("BtnExchange", true);
		
        _entrustItemList = new List<P_EntrustItem>();
		EventCenter.Instance.UpdatePlayerItem.AddListener(UpdateVoucher);

        // The exchange dialog gets the overflow list from the last Select, plus a close callback
        // that checks the dialog is still shown before closing it.
        _exchangeBtn.onClick.SetListener (() => {
            AudioManager.Instace.PlaySoundOfNormalBtn();
            DialogManager.Show<_D_ItemOverflow>().OnShow(
                _itemList,
                Singleton<EntrustShopInfo>.Instance.GetGoalItem(),
                () => {
                    if (DialogManager.IsDialogShown<_D_ItemOverflow>()) {
                        DialogManager.GetInstanceOfDialog<_D_ItemOverflow>().Close();
                    }
                });
        });
    }
	
	public override void Select ()
	{
		base.Select ();

        _entrustItemList = Singleton<EntrustShopInfo>.Instance.GetSellItems ();
        _itemList = Singleton<EntrustShopInfo>.Instance.GetSellItemsOverflow();
        Refresh();
    }

    private void Refresh()
	{
        UpdateVoucher();

        int itemCount = _entrustItemList.Count;
        _listView.Clear ();
        for (int i = 0; i < itemCount; i++)
        {
            // Each row receives CallBuyItem, which opens the buy dialog with UpdateVoucher as its
            // callback, so the balances are redrawn afterwards.
            _listView.AddItem<WTShopItem>().Refresh(_entrustItemList[i], CallBuyItem);
        }

        // The exchange button is visible only when the overflow list has at least one entry.
        _exchangeBtn.gameObject.SetActive(_itemList.Count > 0);
    }
    
    public void CallBuyItem(P_EntrustItem buyItem)
    {
        DialogManager.Show<_D_BuyEntrustItem>().OnShow(buyItem, UpdateVoucher);
    }

    private void UpdateVoucher()
    {
        long voucher1Count = Singleton<BagInfo>.Instance.GetItemCount(ItemId.JuniorVoucher);
        long voucher2Count = Singleton<BagInfo>.Instance.GetItemCount(ItemId.SeniorVoucher);
        _voucher1.text = GLobal.NumFormat(voucher1Count);
        _voucher2.text = GLobal.NumFormat(voucher2Count);
    }

	public override void OnDestroy()
	{
		EventCenter.Instance.UpdatePlayerItem.RemoveListener(UpdateVoucher);
	}
}
