/*
 * A selectable icon cell in a league icon picker. Refresh stores the icon id as Index along with
 * the selection callback, a click passes Index back through that callback, and CheckSelect swaps
 * the background sprite to mark whether this cell is the selected one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _LeagueIconItem : ListItem
{
	private Button _btnSelect;
	private _StateFlag _icon;
	private Image _back;

	private System.Action<int> _btnCallback;

	public int Index { get; private set; }  

	public override void OnCreate()
	{
		_icon = new _StateFlag(transform);
		_back = transform.GetComponent<Image>();
		_btnSelect = transform.GetComponent<Button>();

		_btnSelect.onClick.AddListener(() => 
			{
				if(_btnCallback != null)
				{
					// This reports the id stored by the last Refresh, so a cell that is reused by
					// the list reports its current icon.
					_btnCallback(Index);
				}
			});
	}

	public void Refresh(int iconId, int selectIconId, System.Action<int> callback)
	{
		Index = iconId;
		_btnCallback = callback;

		_icon.SetIcon(iconId);
		_icon.SetFlag(-1);    

        CheckSelect(selectIconId);
	}

	/// <summary>
	/// This can be called on its own, without a full Refresh, to update the highlight when the
	/// selection changes; it compares the selected id against the icon id.
	/// </summary>
	public void CheckSelect(int selectIndex)
	{
		if(Index == selectIndex)
		{
			_back.sprite = JDResources.Load<Sprite>("Button/btn_354");
		}
		else
		{
			_back.sprite = JDResources.Load<Sprite>("Button/btn_353");
		}
	}

}
