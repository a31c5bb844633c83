/*
 * Drives a panel for picking and then decoding a female captain, with three portrait stands and a
 * detail area whose content depends on the `period` field of the shared `FemaleCaptainInfo`. In
 * period 2 the player scrolls through three candidates, by buttons or by dragging, and confirms
 * one with the decode button. In period 3 the choice is fixed and the panel draws rewards instead,
 * paid for with item 60002 or with `FemaleCaptainInfo.DrawCost`. `Awake` caches the UI and
 * subscribes to the per-second timer, and the owner then calls `OnShow`, which sets `_index` and
 * `_cid` and rebuilds every section. The shared fields `_index` and `_cid` decide which stand is
 * centred and which captain the bottom info, the buttons and the card dialog describe.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _FemaleCaptPickDecode : JDBehaviour
{
	/// <summary>
	/// Caches the spine stands loaded into the three portrait slots; `Close` must be called to
	/// unload them, because `OnDestroy` does not.
	/// </summary>
	private readonly CaptainSpineRes _captainRes = new CaptainSpineRes(CaptainSpineCacheType.RefCount);

	private Text _notice;

	private Canvas _bannerCanvas;

	/// <summary>
	/// Selected slot, always in the range 0 to 2; it indexes both the stands and the list of
	/// candidate ids.
	/// </summary>
	private int _index;

	private Canvas _heroCanvas;

	private List<Transform> _listCaptainStand;

	private List<CanvasGroup> _listCaptainAlphaGroup;

	/// <summary>
	/// Original local positions of Stand0, Stand1 and Stand2, captured once in `Awake`. Slot 0 is
	/// where the selected stand is always placed, at full scale.
	/// </summary>
	private readonly List<Vector3> _cardPos = new List<Vector3>(3);

	private const float TweenTime = 0.3f;

	private readonly Vector3 _sideScale = new Vector3(0.7f, 0.7f, 0.7f);

	private TouchDrag _dragPanel;

	private Button _left;

	private Button _right;

	private Canvas _infCanvas;

	private Text _time;

	private Text _name;

	private Text _shipType;

	private Image _shipTypeIcon;

	private Text _sectType;

	private Button _sectBtn;

	private Text _alert;

	private GameObject _heros;

	private Image[] _captHeads;

	private Text[] _captName;

	private Button _draw;

	private Button _decode;

	private Text _cost;

	private Image _costImg;

	private Text _decodeBtnTxt;

	private RectTransform _ticketRoot;

	private Text _nameText;

	private Image _iconNeed;

	private Text _haveNum;

	private long _endTs;

	/// <summary>
	/// Captain id currently described by the bottom info area and used by the draw, decode, sect
	/// and card actions.
	/// </summary>
	private int _cid;

	private const int FemaleQua = 3;

	/// <summary>
	/// Set true whenever a scroll happens between pointer down and pointer up, so a swipe does not
	/// also open the captain card.
	/// </summary>
	private bool _drag;

	public override void Awake()
	{
		base.Awake();
		_notice = transform.Find<Text>("Banner/Text_notice");
		_bannerCanvas = transform.Find<Canvas>("Banner");
		_listCaptainStand = new List<Transform> { transform.Find("Hero/Stand0"), transform.Find("Hero/Stand1"), transform.Find("Hero/Stand2") };
		_listCaptainAlphaGroup = new List<CanvasGroup>
		{
			transform.Find<CanvasGroup>("Hero/Stand0"),
			transform.Find<CanvasGroup>("Hero/Stand1"),
			transform.Find<CanvasGroup>("Hero/Stand2")
		};
		_heroCanvas = transform.Find<Canvas>("Hero");
		_heros = transform.Find("Inf/Bottom").gameObject;
		// Positions must be read before any tween moves the stands, otherwise the slot layout
		// would be captured from an animated state.
		_cardPos.Add(_listCaptainStand[0].transform.localPosition);
		_cardPos.Add(_listCaptainStand[1].transform.localPosition);
		_cardPos.Add(_listCaptainStand[2].transform.localPosition);
		GameObject scrollPanel = transform.Find("Hero/ScrollPanel").gameObject;
		_dragPanel = scrollPanel.AddComponent<TouchDrag>();
		_left = transform.Find<Button>("Banner/Btn_left");
		_right = transform.Find<Button>("Banner/Btn_right");
		_infCanvas = transform.Find<Canvas>("Inf");
		_time = transform.Find<Text>("Inf/Time/Text_time");
		_name = transform.Find<Text>("Inf/Text_captName");
		_shipType = transform.Find<Text>("Inf/Text_shipType");
		_shipTypeIcon = transform.Find<Image>("Inf/Img_shipType");
		_sectType = transform.Find<Text>("Inf/Btn_sectType/Text_sectType");
		_sectBtn = transform.Find<Button>("Inf/Btn_sectType");
		_alert = transform.Find<Text>("Inf/Text_alert");
		_decode = transform.Find<Button>("Btn_decode");
		_draw = transform.Find<Button>("Btn_draw");
		_cost = transform.Find<Text>("Btn_draw/Price/Text_costNum");
		_costImg = transform.Find<Image>("Btn_draw/Price/Img_icon");
		_decodeBtnTxt = transform.Find<Text>("Btn_draw/Price/Text_desc");
		_captHeads = new Image[3]
		{
			transform.Find<Image>("Inf/Bottom/Hero_01/Img"),
			transform.Find<Image>("Inf/Bottom/Hero_02/Img"),
			transform.Find<Image>("Inf/Bottom/Hero_03/Img")
		};
		_captName = new Text[3]
		{
			transform.Find<Text>("Inf/Bottom/Hero_01/Text"),
			transform.Find<Text>("Inf/Bottom/Hero_02/Text"),
			transform.Find<Text>("Inf/Bottom/Hero_03/Text")
		};
		_iconNeed = transform.Find<Image>("Inf/Ticket/Img/Img_icon");
		_nameText = transform.Find<Text>("Inf/Ticket/Text_name");
		_haveNum = transform.Find<Text>("Inf/Ticket/Text_num");
		_ticketRoot = transform.Find<RectTransform>("Inf/Ticket");
		InitListener();
	}

	private void InitListener()
	{
		// Updates the countdown every second. This is removed in `OnDestroy` so the timer does not
		// keep calling into a destroyed panel.
		TimeManager.Instance.TimePassSecond += RefreshTime;
		_draw.onClick.AddListener(delegate
		{
			// A held item 60002 is spent in preference to the currency: such draws use mode 1 and
			// currency draws use mode 2.
			if (Singleton<BagInfo>.Instance.GetItemCount(60002) > 0)
			{
				string ticketPrompt = Lang.Get("是否消耗解码券x1解码");
				Singleton<PromptInfo>.Instance.Notice(64, ticketPrompt, delegate
				{
					// Ownership is read before the draw request, so the reward dialog can tell
					// whether the captain was new before this draw.
					bool haveCapt = Singleton<CaptainInfo>.Instance.HaveCaptain(_cid);
					Singleton<FemaleCaptainInfo>.Instance.CaptainDraw(1, delegate(P_DecodeReward reward)
					{
						DialogManager.Show<_D_FemaleCaptReward>().OnShow(reward, _cid, haveCapt);
					});
				});
			}
			else
			{
				string costPrompt = Lang.Get("解码舰长需要{0}氪晶，是否继续", FemaleCaptainInfo.DrawCost);
				Singleton<PromptInfo>.Instance.Notice(52, costPrompt, FemaleCaptainInfo.DrawCost, delegate
				{
					bool haveCapt = Singleton<CaptainInfo>.Instance.HaveCaptain(_cid);
					Singleton<FemaleCaptainInfo>.Instance.CaptainDraw(2, delegate(P_DecodeReward reward)
					{
						DialogManager.Show<_D_FemaleCaptReward>().OnShow(reward, _cid, haveCapt);
					});
				});
			}
		});
		_sectBtn.onClick.AddListener(delegate
		{
			DataCaptSect.SectAndPage sectIdByCaptain = Cfg.CaptSect.GetSectIdByCaptain(_cid);
			if (sectIdByCaptain != null)
			{
				DialogManager.Show<_D_SectStrategy>().ShowType(sectIdByCaptain);
			}
		});
		_decode.onClick.AddListener(delegate
		{
			// The selection is only sent after the player confirms, and the dialog is closed
			// before the request is made.
			_AlertYesNo _ayn = Alert.YesNo(Lang.Get("解码过程一旦开启，将无法退回选择其他特征的女舰长AI进行解码，是否继续？"));
			_ayn.SetYesCallback(delegate
			{
				_ayn.Close();
				Singleton<FemaleCaptainInfo>.Instance.SelectDecodeObject(_cid);
			});
		});
		// Reuses an existing `EventTrigger` on the drag panel if there is one, so that pointer
		// entries are not split across two components.
		EventTrigger eventTrigger = _dragPanel.GetComponent<EventTrigger>();
		if (null == eventTrigger)
		{
			eventTrigger = _dragPanel.gameObject.AddComponent<EventTrigger>();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry
		{
			eventID = EventTriggerType.PointerDown
		};
		entry.callback.AddListener(delegate(BaseEventData data)
		{
			PanelDown((PointerEventData)data);
		});
		eventTrigger.triggers.Add(entry);
		entry = new EventTrigger.Entry
		{
			eventID = EventTriggerType.PointerUp
		};
		entry.callback.AddListener(delegate(BaseEventData data)
		{
			PanelUp((PointerEventData)data);
		});
		eventTrigger.triggers.Add(entry);
		_left.onClick.AddListener(LeftScroll);
		_right.onClick.AddListener(RightScroll);
		_dragPanel.callbackLeft += LeftScroll;
		_dragPanel.callbackRight += RightScroll;
	}

	/// <summary>
	/// A tap without any scroll in between opens the card for the current `_cid`; a swipe does not,
	/// because the scroll set `_drag`.
	/// </summary>
	private void PanelUp(PointerEventData eventData)
	{
		if (!_drag)
		{
			DialogManager.Show<_D_CaptainCard>().OnShow(_cid, showSpShip: false);
			Game.Instance.AudioManager.PlaySound(AudioType.context, 9, 1f, 0f);
		}
	}

	/// <summary>
	/// Resets the swipe flag at the start of each press, so only a scroll made during this press
	/// can suppress the tap.
	/// </summary>
	private void PanelDown(PointerEventData eventData)
	{
		_drag = false;
	}

	private void RightScroll()
	{
		// Scrolling is disabled in period 3 because the captain there is fixed.
		if (Singleton<FemaleCaptainInfo>.Instance.Info.period == 3)
		{
			return;
		}
		_drag = true;
		_index++;
		// Wraps around, so 2 goes back to 0.
		_index %= 3;
		SetViewAnim();
	}

	/// <summary>
	/// Tweens each stand to the slot derived from `_index`, scales the chosen one up and the others
	/// down over 0.3s, then updates `_cid` and the bottom info. For example, with `_index` 1, stand
	/// 0 goes to slot (3-1+0)%3=2, stand 1 goes to slot 0 and stand 2 goes to slot 1.
	/// </summary>
	private void SetViewAnim()
	{
		Game.Instance.AudioManager.PlaySound(AudioType.context, 157, 1f, 0f);
		for (int i = 0; i < _listCaptainStand.Count; i++)
		{
			_listCaptainStand[i].transform.DOLocalMove(_cardPos[(3 - _index + i) % 3], 0.3f).SetEase(Ease.Linear);
			if (i == _index)
			{
				DoMiddle(i);
			}
			else
			{
				DoSide(i);
			}
		}
		// Making it the last sibling draws the centred stand on top of the two side stands.
		_listCaptainStand[_index].transform.SetAsLastSibling();
		List<int> femaleListToChoose = Singleton<FemaleCaptainInfo>.Instance.GetFemaleListToChoose();
		// Assumes the candidate list holds at least three ids, in the same order as the stands.
		_cid = femaleListToChoose[_index];
		SetBottomView();
	}

	private void LeftScroll()
	{
		if (Singleton<FemaleCaptainInfo>.Instance.Info.period == 3)
		{
			return;
		}
		_drag = true;
		// Wraps 0 back to 2; the right-hand direction uses modulo instead.
		_index--;
		if (_index < 0)
		{
			_index = 2;
		}
		SetViewAnim();
	}

	/// <summary>
	/// Rebuilds the whole panel from `FemaleCaptainInfo.Info`. A non-refresh show resets the
	/// selection to slot 0, while a refresh keeps `_index`, so that in period 3 the chosen stand
	/// stays where it was. Any period other than 2 or 3 throws.
	/// </summary>
	public void OnShow(bool byRefresh)
	{
		if (!byRefresh)
		{
			_index = 0;
		}
		P_CaptainPeriod info = Singleton<FemaleCaptainInfo>.Instance.Info;
		_endTs = info.end_ts;
		if (info.period == 2)
		{
			List<int> femaleListToChoose = Singleton<FemaleCaptainInfo>.Instance.GetFemaleListToChoose();
			_cid = femaleListToChoose[_index];
			SetPortrait();
			SetPortraitPos();
			// In period 2 all three candidates stay visible; in period 3 only the slot at `_index`
			// remains visible.
			ShowSidePortrait();
		}
		else
		{
			if (info.period != 3)
			{
				throw new Exception("no such period =" + info.period);
			}
			_cid = Singleton<FemaleCaptainInfo>.Instance.GetChoosedFemaleCaptId();
			SetPortrait();
			SetPortraitPos();
			// On a refresh the side stands fade out over the tween time, as after confirming a
			// choice; on a first show they are hidden instantly.
			HideSidePortrait(byRefresh);
		}
		SetDecodeTicketNum();
		SetTopNotice();
		SetLeftRightBtn();
		SetBottomView();
		// Called directly so that the countdown is correct immediately, instead of waiting for the
		// next timer tick.
		RefreshTime(TimeManager.ServerTimestamp);
	}

	/// <summary>
	/// Shows the count of item 60002 only in period 3, where it can be spent on draws.
	/// </summary>
	public void SetDecodeTicketNum()
	{
		if (Singleton<FemaleCaptainInfo>.Instance.Info.period != 3)
		{
			_ticketRoot.gameObject.SetActive(value: false);
			return;
		}
		_nameText.text = Cfg.Item.GetItemName(60002);
		_ticketRoot.gameObject.SetActive(value: true);
		_iconNeed.sprite = Cfg.Item.GetItemIcon(60002);
		_haveNum.text = "x" + GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(60002));
	}

	private void HideSidePortrait(bool byRefresh)
	{
		for (int i = 0; i < _listCaptainStand.Count; i++)
		{
			if (byRefresh)
			{
				if (i == _index)
				{
					_listCaptainAlphaGroup[i].DOFade(1f, 0.3f).SetEase(Ease.Linear);
				}
				else
				{
					_listCaptainAlphaGroup[i].DOFade(0f, 0.3f).SetEase(Ease.Linear);
				}
			}
			else if (i == _index)
			{
				_listCaptainAlphaGroup[i].alpha = 1f;
			}
			else
			{
				_listCaptainAlphaGroup[i].alpha = 0f;
			}
		}
	}

	private void ShowSidePortrait()
	{
		for (int i = 0; i < _listCaptainStand.Count; i++)
		{
			_listCaptainAlphaGroup[i].alpha = 1f;
		}
	}

	/// <summary>
	/// Places the stands without animation, using the same slot formula and sibling order as
	/// `SetViewAnim`.
	/// </summary>
	private void SetPortraitPos()
	{
		for (int i = 0; i < _listCaptainStand.Count; i++)
		{
			_listCaptainStand[i].transform.localPosition = _cardPos[(3 - _index + i) % 3];
			if (i == _index)
			{
				SetMiddle(i);
			}
			else
			{
				SetSide(i);
			}
		}
		_listCaptainStand[_index].transform.SetAsLastSibling();
	}

	private void SetMiddle(int i)
	{
		_listCaptainStand[i].transform.localScale = Vector3.one;
	}

	private void SetSide(int i)
	{
		_listCaptainStand[i].transform.localScale = _sideScale;
	}

	private void DoMiddle(int i)
	{
		_listCaptainStand[i].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear);
	}

	private void DoSide(int i)
	{
		_listCaptainStand[i].transform.DOScale(_sideScale, 0.3f).SetEase(Ease.Linear);
	}

	/// <summary>
	/// Period 2 loads all three candidates and hides the "front" and "back" children of each stand.
	/// Otherwise only the slot at `_index` is loaded, with the chosen captain.
	/// </summary>
	private void SetPortrait()
	{
		if (Singleton<FemaleCaptainInfo>.Instance.Info.period == 2)
		{
			List<int> femaleListToChoose = Singleton<FemaleCaptainInfo>.Instance.GetFemaleListToChoose();
			for (int i = 0; i < _listCaptainStand.Count; i++)
			{
				GameObject stand = _captainRes.SetCaptainStand(femaleListToChoose[i], _listCaptainStand[i]);
				HideCircleEffect(stand);
			}
		}
		else
		{
			_captainRes.SetCaptainStand(_cid, _listCaptainStand[_index]);
		}
	}

	private void HideCircleEffect(GameObject stand)
	{
		Transform frontEffect = stand.transform.Find("front");
		Transform backEffect = stand.transform.Find("back");
		if (frontEffect != null)
		{
			frontEffect.gameObject.SetActive(value: false);
		}
		if (backEffect != null)
		{
			backEffect.gameObject.SetActive(value: false);
		}
	}

	private void SetLeftRightBtn()
	{
		P_CaptainPeriod info = Singleton<FemaleCaptainInfo>.Instance.Info;
		switch (info.period)
		{
		case 2:
			_left.gameObject.SetActive(value: true);
			_right.gameObject.SetActive(value: true);
			break;
		case 3:
			_left.gameObject.SetActive(value: false);
			_right.gameObject.SetActive(value: false);
			break;
		}
	}

	/// <summary>
	/// The remaining time is clamped at zero, so a past end time shows 0 rather than a negative
	/// value. For example, `_endTs` 1000 with `ts` 1090 gives 0.
	/// </summary>
	private void RefreshTime(long ts)
	{
		int time = (int)Mathf.Max(0f, _endTs - ts);
		_time.text = Lang.Get("能量消失倒计时 {0}", GLobal.TimeFormat(time, toDay: false));
	}

	private void SetTopNotice()
	{
		P_CaptainPeriod info = Singleton<FemaleCaptainInfo>.Instance.Info;
		if (info.period == 2)
		{
			_notice.text = Lang.Get("<Color=#00ccffff>[航行日志]</Color>-太空舱充能完成，系统初步探索到了其中三种智能AI，请指挥官选择一种智能AI进行解码。");
		}
		else if (info.period == 3)
		{
			int choosedFemaleCaptId = Singleton<FemaleCaptainInfo>.Instance.GetChoosedFemaleCaptId();
			string captainName = Cfg.Captain.GetCaptainName(choosedFemaleCaptId);
			if (!Singleton<CaptainInfo>.Instance.HaveCaptain(choosedFemaleCaptId))
			{
				// Uses quality 3 (`FemaleQua` holds the same value) for both the colour and the
				// quality name shown for a captain the player does not own.
				_notice.text = Lang.Get("<Color=#00ccffff>[航行日志]</Color>-解码过程有几率获得<Color={0}>{1}品质</Color>舰长{2}", _ColorConfig.GetQuaColorText(3), Constans.MatColorName[3], captainName);
			}
			else
			{
				_notice.text = Lang.Get("<Color=#00ccffff>[航行日志]</Color>-解码过程有几率获得{0}舰长勋章", captainName);
			}
		}
	}

	/// <summary>
	/// Fills the name, ship type and sect of `_cid`. An owned captain is shown in its own quality
	/// colour, and an unowned one in quality 3. Period 2 shows the alert and the decode button.
	/// Otherwise it shows the first three decode results and the draw button, priced in item 60002
	/// when one is held and in `DrawCost` when none is.
	/// </summary>
	public void SetBottomView()
	{
		if (Singleton<CaptainInfo>.Instance.HaveCaptain(_cid))
		{
			_name.text = Lang.Get("{0}[已获得]", Cfg.Captain.GetCaptainName(_cid));
			int captainQua = Singleton<CaptainInfo>.Instance.GetCaptainQua(_cid);
			_name.color = _ColorConfig.GetQuaColor(captainQua);
		}
		else
		{
			_name.text = Cfg.Captain.GetCaptainName(_cid);
			_name.color = _ColorConfig.GetQuaColor(3);
		}
		int captainShipType = Cfg.Captain.GetCaptainShipType(_cid);
		string shipTypeNameByType = Cfg.Ship.GetShipTypeNameByType(captainShipType);
		string sectNameByCid = Cfg.CaptSect.GetSectNameByCid(_cid);
		_shipTypeIcon.sprite = Cfg.Ship.GetShipTypeNewIcon(captainShipType);
		_shipType.text = shipTypeNameByType;
		_sectType.text = sectNameByCid;
		if (Singleton<FemaleCaptainInfo>.Instance.Info.period == 2)
		{
			_alert.gameObject.SetActive(value: true);
			_heros.SetActive(value: false);
			_decode.gameObject.SetActive(value: true);
			_draw.gameObject.SetActive(value: false);
			return;
		}
		_alert.gameObject.SetActive(value: false);
		_heros.SetActive(value: true);
		List<int> decodeCidList = Singleton<FemaleCaptainInfo>.Instance.GetDecodeCidList();
		// Throws when the server list has fewer ids than there are three head slots; extra ids are
		// ignored.
		if (decodeCidList.Count < _captHeads.Length)
		{
			throw new Exception("decode_captain_list num should >=" + _captHeads.Length);
		}
		for (int i = 0; i < _captHeads.Length; i++)
		{
			_captHeads[i].sprite = Cfg.Captain.GetCaptainPhoto(decodeCidList[i]);
		}
		for (int j = 0; j < _captName.Length; j++)
		{
			_captName[j].text = Cfg.Captain.GetCaptainName(decodeCidList[j]);
		}
		_decode.gameObject.SetActive(value: false);
		_draw.gameObject.SetActive(value: true);
		if (Singleton<BagInfo>.Instance.GetItemCount(60002) > 0)
		{
			_cost.gameObject.SetActive(value: false);
			_decodeBtnTxt.text = Lang.Get("解析券解码");
			_costImg.sprite = Cfg.Item.GetItemIcon2(60002);
		}
		else
		{
			_cost.gameObject.SetActive(value: true);
			_cost.text = FemaleCaptainInfo.DrawCost.ToString();
			_decodeBtnTxt.text = Lang.Get("解码");
			_costImg.sprite = Cfg.Item.GetItemIcon2(10);
		}
	}

	/// <summary>
	/// Only detaches the timer; spine resources are released separately through `Close`.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		TimeManager.Instance.TimePassSecond -= RefreshTime;
	}

	public void Close()
	{
		_captainRes.DoUnload();
	}

	/// <summary>
	/// The hero canvas sits 2 above the base order, and the banner and info canvases sit 4 above
	/// it, so the buttons and text stay above the portraits.
	/// </summary>
	public void OnChangeCanvasSortingOrder(int order)
	{
		_heroCanvas.sortingOrder = order + 2;
		_bannerCanvas.sortingOrder = order + 4;
		_infCanvas.sortingOrder = order + 4;
	}
}
