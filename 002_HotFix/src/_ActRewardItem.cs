using UnityEngine.UI;

/// <summary>
/// One reward icon of an activity's reward list; tapping it shows the item tip at the icon.
/// </summary>
public class _ActRewardItem : ListItem
{
	Image _icon;
	Image _iconQua;
	Text _textCount;
	Button _btn;
	P_Item3 _item;

	public override void OnCreate()
	{
		_icon = transform.Find<Image>("Icon");
		_iconQua = transform.Find<Image>("Img_qua");
		_textCount = transform.Find<Text>("TextCount");
		_btn = transform.Find<Button>("Icon");

		_btn.onClick.AddListener(() =>
		{
			DialogManager.Show<_D_ItemTip>().OnShow(_item.itemid, _item.count, _btn.transform.position);
		});
	}

	public void Refresh(P_Item3 item)
	{
		_item = item;
		_icon.sprite = Cfg.Item.GetItemIcon(item.itemid);
		_iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.itemid));
		_textCount.text = Lang.Get("x{0}", GLobal.NumFormat(item.count));
	}
}
