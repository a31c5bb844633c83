
/*
 * One reward icon with a quality colour and a count. Clicking the icon opens an item tip for the
 * item last passed to Refresh.
 */
using UnityEngine.UI;
using UnityEngine;

public class _Act2089MissionRewardItem : ListItem
{
	Image _icon;
	Image _iconQua;
	Text _textCount;
	Button _btn;
	P_Item _item;

	public override void OnCreate()
	{
		_icon = transform.Find<Image>("Icon");
		_iconQua = transform.Find<Image>("Img_qua");
		_textCount = transform.Find<Text>("TextCount");
		// The button sits on the same "Icon" object as the image, so the icon itself is what the
		// player taps.
		_btn = transform.Find<Button>("Icon");

		_btn.onClick.AddListener(() =>
		{
			// The tip is placed at the button's world position.
			DialogManager.Show<_D_ItemTip>().OnShow(_item.id, _item.count, _btn.transform.position);
		});
	}

	public void Refresh(P_Item item)
	{
		_item = item;
		_icon.sprite = Cfg.Item.GetItemIcon(item.id);
		_iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));
		_textCount.text = Lang.Get("x{0}", GLobal.NumFormat(item.count));
	}
}
