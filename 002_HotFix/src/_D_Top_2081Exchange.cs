/*
 * A small dialog listing activity 2081's exchange entries together with the player's owned count
 * of one bag item. The list is rebuilt on OnShow and again whenever the exchange-list update event
 * fires while the dialog is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_2081Exchange : Dialog
{
	Text _textDissipatedEnergy;
	Button _btnClose;
	ListView _listView;

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void InitRef()
	{
		_textDissipatedEnergy = transform.Find<Text>("Main/Icon/TextCount");
		_btnClose = transform.Find<Button>("Main/CloseBtn");
		_listView = ListView.Create<_Act2081ExchangeItem>(transform.Find("Main/Scroll View"));
	}
	protected override void OnCreate()
	{
		// The event may fire while the dialog is hidden; RefreshExchangeList returns early in that
		// case.
		AddEvent(EventCenter.Instance.Act2081ExchangeListUpdate, RefreshExchangeList);
		_btnClose.onClick.AddListener(Close);
	}

	public void OnShow()
	{
		RefreshExchangeList();
	}

	void RefreshDispatedEnergy()
	{
		_textDissipatedEnergy.text = Lang.Get("拥有数量：{0}", Singleton<BagInfo>.Instance.GetItemCount(70039));
	}

	void RefreshExchangeList()
	{
		if (!IsShowing)
		{
			return;
		}

		RefreshDispatedEnergy();
		_listView.Clear();

		// The activity's own exchange list is sorted in place by ascending exchange_id. That same
		// list object stays sorted for any other reader.
		List<P_2081ExchangeInfo> exchangeInfos = ((ActInfo_2081)Singleton<ActivityManager>.Instance.GetActivityInfo(Cfg.Activity2081.ACT_2081)).Info.exchange_info;
		exchangeInfos.Sort((info1, info2) =>
		{
			return info1.exchange_id.CompareTo(info2.exchange_id);
		});
		for (int i = 0; i < exchangeInfos.Count; i++)
		{
			_Act2081ExchangeItem item = _listView.AddItem<_Act2081ExchangeItem>();
			item.Refresh(exchangeInfos[i]);
		}
	}
}
