/*
 * Shows a purchase dialog for one entrust-shop item, where the player picks a quantity and buys
 * it. InitRef binds the UI elements by hierarchy path, and OnCreate attaches the button handlers.
 * OnShow loads the item and its cost, resets the quantity to 1 and sets the upper limit from the
 * bag. The step buttons keep _buyCount within 1 to _maxBuyCount and call RefreshInfo to redraw the
 * total amount and price. The buy button sends the order to EntrustShopInfo; its completion
 * callback runs the caller's callback and closes the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class _D_BuyEntrustItem : Dialog {
	private Text _txtTitle;

	private Text _txtCount;

	private Text _txtPrice;

	private Text _txtDesc;

	private Image _imgIcon;

	private Image _imgQua;

	private Button _btnReduce;

	private Button _btnAdd;

	private Button _btnReduce10;

	private Button _btnAdd10;

	private Text _txtBuyCount;

	private Button _btnBuy;

	private GameObject typeIcon1;

	private GameObject typeIcon2;

	/// <summary>
	/// Upper bound for _buyCount, set in OnShow from the bag and never below 1.
	/// </summary>
	private int _maxBuyCount;

	/// <summary>
	/// Number of lots chosen; each lot gives _info.count items and costs _itemcost.count of the
	/// cost item.
	/// </summary>
	private int _buyCount;

	private P_EntrustItem _info;

	private P_Item _itemcost;

	private Action _buyItem;

	protected override void InitRef()
	{
		_txtTitle = transform.Find<UnityEngine.UI.JDText>("Main/Text_Title", true);
		_txtCount = transform.Find<UnityEngine.UI.JDText>("Main/IconInf/Text_Count", true);
		_txtPrice = transform.Find<UnityEngine.UI.JDText>("Main/Button_02/TextPriceWithDis", true);
		_txtDesc = transform.Find<UnityEngine.UI.JDText>("Main/IconInf/TextDesc", true);
		_imgIcon = transform.Find<UnityEngine.UI.Image>("Main/IconInf/Image/Image", true);
		_imgQua = transform.Find<UnityEngine.UI.Image>("Main/IconInf/Image/Icon", true);
		_btnReduce = transform.Find<UnityEngine.UI.Button>("Main/ButtonNub/ButtonR1", true);
		_btnAdd = transform.Find<UnityEngine.UI.Button>("Main/ButtonNub/ButtonA1", true);
		_btnReduce10 = transform.Find<UnityEngine.UI.Button>("Main/ButtonNub/ButtonR10", true);
		_btnAdd10 = transform.Find<UnityEngine.UI.Button>("Main/ButtonNub/ButtonA10", true);
		_txtBuyCount = transform.Find<UnityEngine.UI.JDText>("Main/ButtonNub/TextUseCount", true);
		_btnBuy = transform.Find<UnityEngine.UI.Button>("Main/Button_02", true);
		typeIcon1 = transform.Find<UnityEngine.GameObject>("Main/Button_02/Image1", true);
		typeIcon2 = transform.Find<UnityEngine.GameObject>("Main/Button_02/Image2", true);
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	public void OnShow(P_EntrustItem info, Action callback)
	{
		_info = info;
		_buyCount = 1;
		_buyItem = callback;
		_itemcost = new P_Item(info.cost);
		// Integer division of held cost items by cost per lot, so holding 25 at a cost of 10 gives
		// 2.
		_maxBuyCount = (int)Singleton<BagInfo>.Instance.GetItemCount(_itemcost.id) / _itemcost.count;
		// When even one lot is unaffordable (holding 5 at cost 10 gives 0), the cap becomes 1 so
		// the quantity can still be 1.
		if (_maxBuyCount <= 0)
		{
			_maxBuyCount = 1;
		}
		DataItem item = Cfg.Item;
		_txtTitle.text = item.GetItemName(_info.item_id);
		_txtDesc.text = item.GetItemDesc(_info.item_id);
		_imgIcon.sprite = item.GetItemIcon(_info.item_id);
		// RefreshInfo overwrites this at the end of OnShow.
		_txtCount.text = _info.item_id.ToString();
		_imgQua.color = _ColorConfig.GetQuaColorHSV(item.GetItemQua(_info.item_id));
		_txtBuyCount.text = "1";
		if (info.ship_id != 0 && info.item_id == 70032)
		{
			_txtTitle.text = Lang.Get("{0}{1}", Cfg.Ship.GetShipName(info.ship_id), Cfg.Item.GetItemName(info.item_id));
		}
		// Exactly one of the two currency icons on the buy button is shown, depending on whether
		// the cost item is JuniorVoucher.
		if (_itemcost.id == ItemId.JuniorVoucher)
		{
			typeIcon1.SetActive(value: true);
			typeIcon2.SetActive(value: false);
		}
		else
		{
			typeIcon2.SetActive(value: true);
			typeIcon1.SetActive(value: false);
		}
		RefreshInfo();
	}

	protected override void OnCreate()
	{
		// These handlers read _info, _itemcost and _maxBuyCount, so OnShow must run before any
		// click.
		_btnBuy.onClick.AddListener(delegate
		{
			Singleton<EntrustShopInfo>.Instance.BuyItem(_info.id, _info.item_id, _info.count, _buyCount, _info.cost, delegate
			{
				_buyItem();
				Close();
			});
		});
		_btnReduce.onClick.AddListener(delegate
		{
			_buyCount--;
			if (_buyCount <= 0)
			{
				_buyCount = 1;
			}
			_txtBuyCount.text = _buyCount.ToString();
			RefreshInfo();
		});
		_btnAdd.onClick.AddListener(delegate
		{
			_buyCount++;
			if (_buyCount > _maxBuyCount)
			{
				_buyCount = _maxBuyCount;
			}
			_txtBuyCount.text = _buyCount.ToString();
			RefreshInfo();
		});
		_btnReduce10.onClick.AddListener(delegate
		{
			// Clamped to 1 rather than kept at the old value, so 3 minus 10 gives -7 and then 1.
			_buyCount -= 10;
			if (_buyCount <= 0)
			{
				_buyCount = 1;
			}
			_txtBuyCount.text = _buyCount.ToString();
			RefreshInfo();
		});
		_btnAdd10.onClick.AddListener(delegate
		{
			// From 3 with a cap of 7, the sum 13 is clamped to 7.
			_buyCount += 10;
			if (_buyCount > _maxBuyCount)
			{
				_buyCount = _maxBuyCount;
			}
			_txtBuyCount.text = _buyCount.ToString();
			RefreshInfo();
		});
	}

	private void RefreshInfo()
	{
		// Total items are per-lot count times lots, so 5 per lot and 3 lots shows x15, and the
		// price is 3 × 10 = 30 at a cost of 10.
		_txtCount.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(_info.item_id), _info.count * _buyCount);
		_txtPrice.text = (_buyCount * _itemcost.count).ToString();
	}
}
