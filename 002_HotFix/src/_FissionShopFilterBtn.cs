/*
 * Forms one button of a single-select filter group coordinated through the shared
 * `FissionStationFilterBtnUpdate` event. Each button broadcasts its device type on press, or -1
 * when it is already selected. Every button listens to that event and redraws itself as selected
 * only when the broadcast value matches its own `_deviceType`, which is set by `Init`.
 */
using UnityEngine;
using UnityEngine.UI;

public class _FissionShopFilterBtn : JDBehaviour
{
	private Button _btn;

	private Image _imgSelect;

	private Image _imgUnSelect;

	private Text _textBtnName;

	private int _deviceType;

	private bool _selected;

	/// <summary>
	/// Last value broadcast to the group. It stays 0 until the first broadcast, so a button
	/// initialised with type 0 looks selected if `Refresh` runs before any broadcast.
	/// </summary>
	private int _curSelect;

	public override void Awake()
	{
		_btn = GetComponent<Button>();
		_imgSelect = transform.Find<Image>("ImageSelect");
		_imgUnSelect = transform.Find<Image>("ImageUnSelect");
		_textBtnName = transform.Find<Text>("Text");
		_btn.onClick.AddListener(OnPress);
		EventCenter.Instance.FissionStationFilterBtnUpdate.AddListener(OnFilterBtnUpdate);
	}

	private void OnFilterBtnUpdate(int select)
	{
		_curSelect = select;
		Refresh();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Removes the listener so the shared event does not call back into a destroyed button.
		EventCenter.Instance.FissionStationFilterBtnUpdate.RemoveListener(OnFilterBtnUpdate);
	}

	public void Init(int deviceType)
	{
		_deviceType = deviceType;
	}

	public void Refresh()
	{
		if (_curSelect == _deviceType)
		{
			_selected = true;
			_btn.image.sprite = _imgSelect.sprite;
			_textBtnName.color = Color.white;
		}
		else
		{
			_selected = false;
			_btn.image.sprite = _imgUnSelect.sprite;
			_textBtnName.color = new Color(0.6f, 0.85f, 1f);
		}
	}

	private void OnPress()
	{
		if (_selected)
		{
			// Pressing the selected button broadcasts -1. That matches no button unless one was
			// given type -1 in `Init`, so the whole group appears unselected.
			EventCenter.Instance.FissionStationFilterBtnUpdate.Broadcast(-1);
		}
		else
		{
			EventCenter.Instance.FissionStationFilterBtnUpdate.Broadcast(_deviceType);
		}
	}
}
