/*
 * A confirmation dialog whose message includes a live countdown. OnShow joins the info and time
 * description, and each Update re-formats it with the time left until endTs. Each button runs its
 * optional callback and then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_ConfirmTimeCount : Dialog
{
	private Button _btnConfirm;
	private Button _btnDeny;
	private Text _txtInfo;

	private Action _doConfirm;
	private Action _doDeny;

	private string _info;
	private long _endTs;

	protected override void InitRef()
	{
		_btnConfirm = cuh.Get<Button>("_btnConfirm");
		_btnDeny = cuh.Get<Button>("_btnDeny");
		_txtInfo = cuh.Get<Text>("_txtInfo");
	}

	public void OnShow(string info, string tsDesc, long endTs, Action doConfirm, Action doDeny = null)
	{
		_doConfirm = doConfirm;
		_doDeny = doDeny;
		_endTs = endTs;
		// The combined string is used as a format string in RefreshText, where {0} is replaced by
		// the remaining time.
		_info = info + "\n\n" + tsDesc;
		RefreshText();
	}

	private void RefreshText()
	{
		_txtInfo.text = string.Format(_info, WorldUtils.getLastTime_HMS(_endTs));
	}

	public override bool IsFullScreen() =>false;

	protected override void OnCreate()
	{
		_btnConfirm.GetComponentInChildren<Text>().text = Lang.Get("继续");

		_btnConfirm.onClick.AddListener(() =>
		{
			if (_doConfirm != null)
			{
				_doConfirm();
			}

			Close();
		});
		_btnDeny.onClick.AddListener(() =>
		{
			if (_doDeny != null)
			{
				_doDeny();
			}

			Close();
		});
	}

	public override void Update()
	{
		RefreshText();
	}
}
