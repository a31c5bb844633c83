/*
 * Shows one captain in a list. OnCreate caches the child widgets, routes button clicks to the
 * stored callback, and subscribes to three captain events through _eventRemover. OnDestroy removes
 * those subscriptions. While the captain home dialog is shown, each event re-runs Refresh for this
 * captain with the stored callback. Owned-captain details come from CaptainInfo's dictionary,
 * while the lock tag and capture status come from the record passed to Refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal class _CommanderItem : ListItem
{
	private Image _imgHead;
	private Image _iconQua;
	private Button _btnOnClick;
	private GameObject _lockTag;
	private GameObject _redPoint;
	private GameObject _teamIdIcon;
	private Text _teamIdName;
	private GameObject _IconMask;

	/// <summary>
	/// Id, record and callback are stored so that the event handlers can repeat the last Refresh.
	/// </summary>
	private int _cid;
	private P_Captain _captainInfo;
	private Action<_CommanderItem> _callback;
	private Image _statusBg;
	private Text _statusText;
	private Text _textName;
	private Text _textLv;
	private readonly JDEventRemover _eventRemover = new JDEventRemover();

	public int Cid
	{
		get
		{
			return this._cid;
		}
	}

	public override void OnCreate()
	{
		_lockTag = transform.Find("Image_Lock").gameObject;
		_imgHead = transform.Find<Image>("Image", true);
		_iconQua = transform.Find<Image>("Qua", true);
		_redPoint = transform.Find("Img_redmind").gameObject;
		_teamIdIcon = transform.Find("Image_Tip").gameObject;
		_teamIdName = transform.FindText("Image_Tip/Text", true);
		_IconMask = transform.Find("ImageMask").gameObject;

		_btnOnClick = transform.GetComponent<Button>();
		_btnOnClick.onClick.AddListener(OnClick);
		_statusBg = transform.Find<Image>("arrested", true);
		_statusText = transform.Find<Text>("arrested/Text", true);
		_textName = transform.FindText("Text_name", true);
		_textLv = transform.FindText("Text_lv", true);

		_eventRemover.AddEvent<int>(EventCenter.Instance.UnlockCaptain, (cid) =>
		{
			// Only the captain whose id was unlocked refreshes, and only while the home dialog is
			// open.
			if (DialogManager.IsDialogShown<_D_CaptainHome>() && _cid == cid)
			{
				var dic = MainContext.GetModule<CaptainInfo>().CaptainDic;
				if (dic.ContainsKey(_cid))
				{
					Refresh(_cid, dic[_cid], _callback);
				}
				
			}
		});

		_eventRemover.AddEvent(EventCenter.Instance.CaptatinMatchChange, () =>
		{
			var dic = MainContext.GetModule<CaptainInfo>().CaptainDic;
			if (DialogManager.IsDialogShown<_D_CaptainHome>() && dic.ContainsKey(_cid))
			{
				Refresh(_cid, dic[_cid], _callback);
			}
		});

		_eventRemover.AddEvent(EventCenter.Instance.CaptCatchedStatusChange, () =>
		{
			var dic = MainContext.GetModule<CaptainInfo>().CaptainDic;
			if (DialogManager.IsDialogShown<_D_CaptainHome>() && dic.ContainsKey(_cid))
			{
				Refresh(_cid, dic[_cid], _callback);
			}
		});
	}

	public override void OnDestroy()
	{
		_eventRemover.RemoveAllEvents();
		base.OnDestroy();
	}

	/// <summary>
	/// Order matters: the status block runs last and hides the level text for a captured or
	/// executed captain, even after the owned branch showed it.
	/// </summary>
	public void Refresh(int cid, P_Captain captain, Action<_CommanderItem> callback = null)
	{
		_cid = cid;
		_callback = callback;
		_captainInfo = captain;

		_imgHead.sprite = Cfg.Captain.GetCaptainPhoto(cid, 0);
		// Reset on every call, then shown only if the captain's ship is found in the shipyard.
		_IconMask.SetActive(false);
		_textName.text = Cfg.Captain.GetCaptainName(cid);

		if (Singleton<CaptainInfo>.Instance.CaptainDic.ContainsKey(cid))
		{
			_iconQua.gameObject.SetActive(true);
			var capInfo = Singleton<CaptainInfo>.Instance.CaptainDic[cid];

			_iconQua.color = _ColorConfig.GetQuaColorHSV(capInfo.qua);
			var shipId = capInfo.ship_id;
			if (Uinfo.Instance.ShipYard.FindShip(shipId) != null)//判断是否上阵
			{
				_IconMask.SetActive(true);
			}
			_textName.color = _ColorConfig.GetQuaColor(capInfo.qua);
			_textLv.gameObject.SetActive(true);
			_textLv.text = Lang.Get("Lv.{0}", capInfo.captain_lv);

			var shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(shipId);
			if (shipInfo != null)//判断是否有编队
			{
				var teamId = shipInfo.team_id;
				// A team id of 0 means the ship is in no fleet, so the fleet tag is hidden.
				if (teamId == 0)
				{
					_teamIdIcon.SetActive(false);
				}
				else
				{
					_teamIdIcon.SetActive(true);
					_teamIdName.text = shipInfo.GetFixedFleetName();
					var qua = GameRules.TeamIdToQua(teamId);
					_teamIdIcon.GetComponent<Image>().color = _ColorConfig.GetQuaColorHSV(qua);
				}
			}
			else
			{
				_teamIdIcon.SetActive(false);
			}

		}
		else
		{
			_teamIdIcon.SetActive(false);
			_iconQua.gameObject.SetActive(false);
			// A captain not in the dictionary is named in the colour of its maximum quality, with
			// no quality icon or level.
			_textName.color = _ColorConfig.GetQuaColor(Cfg.Captain.GetCaptainQuaMax(cid));
			_textLv.gameObject.SetActive(false);
		}

		{
			// Based on the passed record, so a null captain shows the lock tag.
			bool lockTag = captain == null;
			_lockTag.SetActive(lockTag);
            
            //解锁或者可升级
            bool redPoint = Singleton<CaptainInfo>.Instance.CanCaptainRankUpOrUnlock(cid);
            //可以分配魂石
            bool redPointShard = !redPoint && Singleton<CaptainInfo>.Instance.CheckCaptainFreeTrain(cid);
			// The free-train check counts only when no rank-up or unlock red point applies; either
			// one lights the dot.
			_redPoint.SetActive(redPoint || redPointShard);
        }

		if (_captainInfo == null)
		{
			_statusBg.gameObject.SetActive(false);
		}
		else
		{
			var capInfo = _captainInfo.capture_info;
			// Status 1 shows a blue "captured" tag and status 2 a red "executed" tag; any other
			// value hides the tag.
			if (capInfo.status == 1)
			{
				_statusBg.gameObject.SetActive(true);
				_statusBg.color = new Color(0f, 0.1882353f, 1f, 1f);
				_statusText.text = Lang.Get("被俘");
				_textLv.gameObject.SetActive(false);
			}
			else if (capInfo.status == 2)
			{
				_statusBg.gameObject.SetActive(true);
				_statusBg.color = Color.red;
				_statusText.text = Lang.Get("被处决");
				_textLv.gameObject.SetActive(false);
			}
			else
			{
				_statusBg.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Does nothing when Refresh was given no callback.
	/// </summary>
	private void OnClick()
	{
		if (_callback != null)
		{
			_callback(this);
		}
	}
}
