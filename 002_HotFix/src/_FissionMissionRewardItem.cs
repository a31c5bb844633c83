/*
 * Wraps one reward icon slot of a mission row. `Refresh` parses an "id|count" entry into the icon,
 * quality colour and count, and the icon button opens the item tip for that id and count. Item 810
 * is handled differently in both places: its count is hidden, and a click shows a station card
 * built from the stored count instead of the tip.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class _FissionMissionRewardItem
{
	private UnityEngine.Transform _trans;

	private Image _imgIcon;

	private Image _imgQua;

	private Text _txtCount;

	private Button _btnTip;

	private int _id;

	private int _count;

	public _FissionMissionRewardItem(UnityEngine.Transform transform)
	{
		_trans = transform;
		_imgIcon = _trans.Find<Image>("Icon");
		_imgQua = _trans.Find<Image>("Qua");
		_txtCount = _trans.Find<JDText>("TextCount");
		_btnTip = _trans.Find<Button>("Icon");
		// The handler reads `_id` and `_count` when clicked, so it always reflects the last
		// `Refresh`.
		_btnTip.onClick.SetListener(delegate
		{
			if (_id != 810)
			{
				DialogManager.Show<_D_ItemTip>().OnShow(_id, _count, _btnTip.transform.position, beneath: true);
			}
			else
			{
				_D_FissionStation.Instance.Tab2.Panel.ShowCard(Singleton<FissionSpaceStationInfo>.Instance.HandleShopItem(_count), true);
			}
		});
	}

	public void Refresh(string reward)
	{
		// The entry must contain an integer before and after a '|'. If the '|' is missing,
		// indexing `parts[1]` throws, and non-numeric text makes `int.Parse` throw.
		string[] parts = reward.Split('|');
		_id = int.Parse(parts[0]);
		_count = int.Parse(parts[1]);
		ItemForShow itemForShow = ItemForShow.Create(_id, _count, -1);
		_imgIcon.sprite = itemForShow.GetIcon();
		_imgQua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
		if (_id != 810)
		{
			_txtCount.gameObject.SetActive(value: true);
			_txtCount.text = "x" + GLobal.NumFormat(itemForShow.GetCount());
		}
		else
		{
			_txtCount.gameObject.SetActive(value: false);
		}
		// Re-shows the slot, since `Hide` may have deactivated it for a shorter reward list on an
		// earlier mission.
		_trans.gameObject.SetActive(value: true);
	}

	public void Hide()
	{
		_trans.gameObject.SetActive(value: false);
	}
}
