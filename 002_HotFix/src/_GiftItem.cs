/*
 * A list entry that shows one reward item from an "id|count" string, with its icon, quality
 * colour, count and name, and a tap on the icon opens an item tip.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _GiftItem : ListItem
{
	private Image _icon;
	private Image _iconQua;
	private Text _count;
	private Text _name;

	private Button _showTip;

	public override void OnCreate()
	{
		_icon = transform.Find<Image>("Icon/Image");
		_iconQua = transform.Find<Image>("Icon/ImageIcon");
		_count = transform.FindText("TextCount");
		_name = transform.FindText("TextName");
		_showTip = transform.Find<Button>("Icon");
	}

	public void Refresh(string items)
	{
		// For example, "1001|5" gives id 1001 and count 5. A string without "|" or with
		// non-numeric parts throws while parsing.
		int id = int.Parse(items.Split('|')[0]);
		int count = int.Parse(items.Split('|')[1]);
		ItemForShow itemFortShow = ItemForShow.Create(id, count, -1);
		_icon.sprite = itemFortShow.GetIcon();
		_iconQua.color = _ColorConfig.GetQuaColorHSV(itemFortShow.GetQua());
		_count.text = "x" + itemFortShow.GetCount().ToString();
		_name.text = itemFortShow.GetName();
		_name.color = _ColorConfig.GetQuaColor(itemFortShow.GetQua());
		// The handler captures this refresh's id and count, so the tip always shows the item
		// currently bound to the row.
		UguiExtension.SetListener(_showTip.onClick, () => 
			{
				DialogManager.Show<_D_ItemTip>().OnShow(id, count, transform.position, true);
			}
		);
	}
}
