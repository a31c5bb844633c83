/*
 * A shop row of activity 2047. Refresh stores the good and shows it, and the buy button, set up
 * once in OnCreate, acts on whichever good was shown last. A click checks the purchase limit
 * first, then the points through CanBuy, and calls BuyItem only after both pass.
 */
using UnityEngine.UI;

/// <summary>
/// One good of 2047's shop: the item, its cost in points and how many are left to buy.
/// </summary>
public class _Act2047GoodsItem : ListItem
{
	Text _txtName;
	Text _txtCost;
	Text _txtLimit;
	Image _imgIcon;
	Button _btnBuy;

	Act2047BuyInfo _goods;

	public override void OnCreate()
	{
		_txtName = transform.Find<Text>("TextName");
		_txtCost = transform.Find<Text>("TextCost");
		_txtLimit = transform.Find<Text>("TextLimit");
		_imgIcon = transform.Find<Image>("Icon");
		_btnBuy = transform.Find<Button>("BtnBuy");

		_btnBuy.onClick.AddListener(() =>
		{
			var actInfo = (ActInfo_2047)Singleton<ActivityManager>.Instance.GetActivityInfo(2047);
			if (_goods.already_buy >= _goods.buy_count)
			{
				MessageManager.Show(Lang.Get("购买次数已达上限"));
				return;
			}
			if (!actInfo.CanBuy(_goods))
			{
				MessageManager.Show(Lang.Get("{0}数量不足{1}/{2}", Lang.Get("积分"), actInfo.State.point, _goods.cost));
				return;
			}
			actInfo.BuyItem(_goods);
		});
	}

	public void Refresh(Act2047BuyInfo goods)
	{
		_goods = goods;
		P_Item item = new P_Item(goods.item);
		_txtName.text = string.Format("{0}x{1}", Cfg.Item.GetItemName(item.id), item.count);
		_imgIcon.sprite = Cfg.Item.GetItemIcon(item.id);
		_txtCost.text = goods.cost.ToString();
		// Shows the number left over the total. Example: buy_count 5 with already_buy 2 gives
		// "3/5".
		_txtLimit.text = string.Format("{0}/{1}", goods.buy_count - goods.already_buy, goods.buy_count);
	}
}
