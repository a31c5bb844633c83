/*
 * Fills one reward cell in a list. Refresh stores the item, then draws its icon, quality color and
 * formatted count. Clicking the cell's button shows an item tip for the stored id and count.
 * OnCreate must run first, because it looks up the child widgets that Refresh writes to.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 剿灭boss积分宝箱发奖rewardItem
/// </summary>
class _Act2108BossRewardItem : ListItem
{
	private JDText _textCount;
	private Image _icon;
	private Image _iconQua;
	private GameObject _objAlwaysGet;
	private Button _btn;
	private P_Item2 _item;

	public override void OnCreate()
	{
		_textCount = transform.Find<JDText>("Text_count");
		_icon = transform.Find<Image>("Img_icon");
		_btn = transform.GetComponent<Button>();
		_iconQua = transform.Find<Image>("Img_qua");
		_objAlwaysGet = transform.Find<GameObject>("Tag");
		_btn.onClick.AddListener(()=>
		{
			ItemHelper.ShowTip(_item.id, _item.count, transform);
		});
	}

	public void Refresh(P_Item2 item)
	{
		_item = item;
		var itemForShow = ItemForShow.Create(_item.id, _item.count); 
		_icon.sprite = itemForShow.GetIcon();
		_iconQua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
		_textCount.text = "x" + GLobal.NumFormat(itemForShow.GetCount());

		// The Tag object is visible only when the item's rate is 10000 or more.
		_objAlwaysGet.SetActive(item.rate >= 10000);
		transform.GetComponent<Button>().onClick.SetListener
		(()=>
		{
			ItemHelper.ShowTip(_item.id, _item.count, transform);
		});
	}
}
