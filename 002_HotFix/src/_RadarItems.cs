/*
 * Drives the radar screen's grid, ship list and attribute widgets. _RadarAttrItem wraps one
 * attribute node and compares its stored lock and quality with new values to choose an unlock or
 * upgrade animation. These animations are DOTween tweens joined into a Sequence that the caller
 * supplies. _RadarItem shows one radar in a grid cell, redraws when EventCenter reports a read or
 * state change for its id, and on click writes that id into _D_Radar and asks it to redraw.
 * _RadarItem4 fills one row of four cells, and _RadarShipItem shows one ship and on click makes it
 * the selected ship. The current radar and ship selections are kept in _D_Radar.Instance and read
 * by these classes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// 雷达属性
/// </summary>
public class _RadarAttrItem: BindTransform
{
	private Image _icon;
	private Image _quaImg;
	private GameObject _freeBg;
	private GameObject _busyBg;
	private RectTransform _nameBg;
	private Text _name;
	private Image _mask;
	private bool _locked;
	private int _qua;
	private int _radius = 85;
	private GameObject _unlockEff;
	private ActInfo_2092 _actInfo;
    private int _attrId;
    /// <summary>
    /// Only when radarCustomization is true are the activity 2092 info and the unlock effect looked
    /// up, and the effect starts hidden; otherwise _unlockEff is left unassigned.
    /// </summary>
    public _RadarAttrItem(Transform trans, bool radarCustomization = false):base(trans)
	{
		_icon = trans.Find<Image>("Img_icon");
		_quaImg = trans.Find<Image>("Img_qua");
		_freeBg = trans.Find("Img_freeBg").gameObject;
		_busyBg = trans.Find("Img_busyBg").gameObject;
		_mask = trans.Find<Image>("Img_mask");
		_nameBg = trans.Find<RectTransform>("Text");
		_name = trans.Find<Text>("Text/Text_name");

		if (radarCustomization)
		{
			_actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(2092) as ActInfo_2092;
			_unlockEff = trans.Find("PFB_Attr_Eff").gameObject;
			_unlockEff.SetActive(false);
		}
	}

	/// <summary>
	/// 解锁或者强化中，更新维度状态体
	/// </summary>
	public int GetState(bool locked, int qua)
	{
		if (!locked && _locked)
			return 2;//解锁
		if (!locked && !_locked && qua == _qua + 1)
			return 3;//强化
		return 1;//无变化
	}

	/// <summary>
	/// state uses GetState's codes. Only 2 animates, fading the mask from white to transparent over
	/// one second and then hiding it; any other value snaps the mask to white and shows it only
	/// when locked.
	/// </summary>
	public void Refresh(bool locked, int attrId, int qua, int state = 0)
	{
		_attrId = attrId;
		_locked = locked;
		_qua = qua;
		if (state == 2)
		{
			_mask.DOColor(new Color(1, 1, 1, 0), 1f).OnComplete(() =>
			{
				_icon.color = Color.white;
				_name.color = _ColorConfig.GetQuaColor(qua);
				_mask.gameObject.SetActive(false);
			});
		}
		else
		{
			_mask.color = Color.white;
			_mask.gameObject.SetActive(locked);

		}
		var attr = Cfg.RadarAttribute.GetDataById(attrId);
		var name = Cfg.RadarAttribute.GetName(attrId);
		// Locked look: a grey icon, the free background, and the name at half alpha in its quality
		// color. The unlocked branch restores full color.
		if (locked)
		{
			_icon.color = new Color(0.6f, 0.6f, 0.6f, 1);
			_busyBg.SetActive(false);
			_freeBg.SetActive(true);
			var c = _ColorConfig.GetQuaColor(qua);
			_name.color = new Color(c.r, c.g, c.b, 0.5f);
		}
		else
		{
			_icon.color = Color.white;
			_busyBg.SetActive(true);
			_freeBg.SetActive(false);
			_name.color = _ColorConfig.GetQuaColor(qua);
		}

		var tips = Cfg.RadarAttribute.GetTips(attrId, qua);
        // The tooltip handler captures the attr and tips of this refresh, so it reflects the
        // latest attribute and quality.
        _icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(attr.name, qua, tips, _icon.transform.position);
        });
      	

		_quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
		_name.text = name;
		// The name plate's width follows the text: a preferred width of 80 gives a plate 100 wide,
		// and the height is kept.
		_nameBg.sizeDelta = new Vector2(_name.preferredWidth + 20, _nameBg.rect.height);
        _icon.sprite = Cfg.RadarAttribute.GetAttrIcon(attrId, qua);
	}

	/// <summary>
	/// 强化过程使用
	/// </summary>
	public void MaskWithAnim(Sequence sequence)
	{
		// Locked nodes already show the locked look, so only unlocked nodes animate.
		if (_locked)
			return;
		_mask.color = new Color(1,1,1, 0);
		_mask.gameObject.SetActive(true);
		// Fades the mask in over 0.8 s and then switches to the locked look. Joining the tween
		// lets every node's fade run in parallel inside the caller's one Sequence.
		Tween tween = _mask.DOColor(Color.white, 0.8f).OnComplete(() =>
		{
			_busyBg.SetActive(false);
			_freeBg.SetActive(true);
			var c = _ColorConfig.GetQuaColor(_qua);
			_name.color = new Color(c.r, c.g, c.b, 0.5f);
			_icon.color = new Color(0.6f, 0.6f, 0.6f, 1f);
		});
		sequence.Join(tween);
	}

	/// <summary>
	/// 拉伸增加维度
	/// </summary>
	public void OnDrawExtraAttr(bool locked, int attrId, int qua, Sequence sequence)
	{
		// Stores the new state without calling Refresh, so a later GetState compares against these
		// values.
		_locked = locked;
		_qua = qua;
        var attr = Cfg.RadarAttribute.GetDataById(attrId);
        var tips = Cfg.RadarAttribute.GetTips(attrId, qua);
        _icon.GetComponent<Button>().onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(attr.name, qua, tips, _icon.transform.position);
        });
		// A locked node keeps its mask; only unlocked nodes fade in and get the unlocked look.
		if (locked)
			return;

		
		Tween tween = _mask.DOColor(new Color(1, 1, 1,0), 1f).OnComplete(() =>
		{
			_icon.color = Color.white;
			_name.color = _ColorConfig.GetQuaColor(qua);
			_mask.gameObject.SetActive(false);
			_icon.sprite = Cfg.RadarAttribute.GetAttrIcon(attrId, qua);
			
			_quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
			_busyBg.SetActive(true);
			_freeBg.SetActive(false);
			// Turning the effect off and then on re-enables it, so it replays even if an earlier
			// unlock had left it active.
			_unlockEff.SetActive(false);
			_unlockEff.SetActive(true);
		});
		sequence.Join(tween);
	}

	public void HideEffs()
	{
		_unlockEff.SetActive(false);
	}
}

public class _RadarItem : JDBehaviour
{
	private Image _qua;
	private Image _icon;
	private Button _btnShowInfo;
	private GameObject _select;
	private GameObject _Lock;
	private GameObject _New;
	private Image _imgLock;
	private Text _radarLv;

	/// <summary>
	/// Null for an empty placeholder cell; both event handlers check it before reading the id.
	/// </summary>
	public P_RadarInfo _info;

	private Sprite _sptLock;
	private Sprite _sptUnLock;

	private Action<int> _onReadChange;
	private Action<int> _onStateChange;

	public override void Awake()
	{
		base.Awake();

		_icon = transform.Find<Image>("ImageIcon");
		_qua = transform.Find<Image>("ImageQua");
		_radarLv = transform.Find<Text>("Text");
		_imgLock = transform.Find<Image>("Lock/Image");

		_Lock = transform.Find("Lock").gameObject;
		_New = transform.Find("New").gameObject;

		_btnShowInfo = transform.Find<Button>("ImageIcon");
		_select = transform.Find("Select").gameObject;


		// Both lock sprites are loaded once per cell, and Refresh picks one by info.islock.
		_sptLock = JDResources.Load<Sprite>("Icon/icon_271");
		_sptUnLock = JDResources.Load<Sprite>("Icon/icon_272");


		// These listeners are removed when the item is destroyed and are guarded by the current
		// _info id.
		_onReadChange = id =>
		{
			if (_info != null && _info.id == id)
			{
				_New.SetActive(_info.is_new);
			}
		};
		EventCenter.Instance.RadarReadChange.AddListener(_onReadChange);


		_onStateChange = id =>
		{
			if (_info != null && _info.id == id)
			{
				Refresh(_info);
			}
		};
		EventCenter.Instance.RadarStateChange.AddListener(_onStateChange);


	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventCenter.Instance.RadarReadChange.RemoveListener(_onReadChange);
		EventCenter.Instance.RadarStateChange.RemoveListener(_onStateChange);
	}


	public void Refresh(P_RadarInfo info)
	{
		_info = info;

		var visible = info != null;

		_btnShowInfo.interactable = visible;
		_icon.gameObject.SetActive(visible);
		_qua.gameObject.SetActive(visible);
		_Lock.SetActive(visible);
		// _New is switched on along with the other parts here and then set from info.is_new below
		// when info exists.
		_New.SetActive(visible);

		// Null info gives an empty, non-clickable placeholder cell with no level text and no
		// selection mark.
		if (info == null)
		{
			_radarLv.text = string.Empty;
			_select.SetActive(false);

			return;

		}
		_New.SetActive(info.is_new);
		_qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(_info.radar_id));
		_icon.sprite = Cfg.Radar.GetIcon(info.radar_id);
		_imgLock.sprite = info.islock ? _sptLock : _sptUnLock;

		// A click makes this radar the current one in _D_Radar, then asks it to show the
		// comparison and refresh its radar info.
		_btnShowInfo.onClick.SetListener(() =>
		{
			Game.Instance.AudioManager.PlaySound(AudioType.Button_ui, 71);

			_D_Radar.Instance.MemberRadarId = info.id;
			_D_Radar.Instance.ShowContrastInfo();
			_D_Radar.Instance.RefreshRadarInfo();
		});

		// Upgrade level 0 shows no text; level 3 shows "+3".
		if (info.upgrade_lv == 0)
		{
			_radarLv.text = string.Empty;
		}
		else
		{
			_radarLv.text = "+" + info.upgrade_lv.ToString();
		}
		
		// The selection mark compares against _D_Radar's current id, so it only changes when the
		// cell is refreshed again.
		_select.SetActive(_info.id == _D_Radar.Instance.MemberRadarId);
	}

}

public class _RadarItem4 : ListItem
{

	/// <summary>
	/// Filled in OnCreate from the children ListItem0 to ListItem3.
	/// </summary>
	private _RadarItem[] _listItem = new _RadarItem[4];
	public override void OnCreate()
	{
		for (int j = 0; j < _listItem.Length; j++)
		{
			_listItem[j] = transform.Find("ListItem" + j).gameObject.AddBehaviour<_RadarItem>();
		}
	}

	public void Refresh(int rowIndex, List<P_RadarInfo> list)
	{
		// Row r shows list entries 4r to 4r+3. Indexes past the list but below 12 become empty
		// placeholder cells, and indexes from 12 on past the list are hidden. With 5 radars, row 1
		// shows entry 4 and then three empty cells, while row 3 hides all four cells.
		var offset = rowIndex * 4;
		for (int j = 0; j < 4; j++)
		{
			if (offset + j < list.Count)
			{
				_listItem[j].gameObject.SetActive(true);
				_listItem[j].Refresh(list[offset + j]);
			}
			else if (offset + j < 12)
			{
				_listItem[j].gameObject.SetActive(true);
				_listItem[j].Refresh(null);
			}
			else
			{
				_listItem[j].gameObject.SetActive(false);
			}
		}
	}
}

public class _RadarShipItem : ListItem
{
	private Image _shipIcon;	
	private Text _shipName;		
	private Text _shipLv;	
	private Image _imgShipType;
	private Button _select;
	public Image _imgTeamID;
	public Text _tetTeamID;
	private GameObject _imgSeclect;
	private GameObject _imgNormal;
	private Image _imgRadar;

	/// <summary>
	/// Set by Refresh; RefreshSize and the click handler read it, so Refresh has to run before
	/// either.
	/// </summary>
	private P_ShipInfo _shipInfo;

	public override void OnCreate()
	{
		_shipIcon = transform.Find<Image>("ImageShip");
		_shipName = transform.Find<Text>("TextName");
		_shipLv = transform.Find<Text>("TextLv");
		_imgShipType = transform.Find<Image>("ImageType");
		_select = transform.Find<Button>("");
		_imgTeamID = transform.Find<Image>("Image_01");
		_tetTeamID = transform.Find<JDText>("Image_01/Text");
		_imgRadar = transform.Find<Image>("ImageRadar");
		_imgSeclect = transform.Find("ImageSelect").gameObject;
		_imgNormal = transform.Find("ImageNormal").gameObject;

		InitButton();
	}

	public void Refresh(P_ShipInfo shipInfo)
	{
		_shipInfo = shipInfo;
		
		RefreshSize();

		var dShip = Cfg.Ship;

		_shipIcon.sprite = dShip.GetShipIcon(_shipInfo.ship_id);
		// Star level indexes Constans.ReformNum to give the suffix after the ship name, and the
		// quality color tag wraps the whole text.
		_shipName.text = string.Format(Lang.Get("<Color={0}>{1} {2}</Color>"), _ColorConfig.GetQuaColorText(_shipInfo.qua), dShip.GetShipName(_shipInfo.ship_id), Constans.ReformNum[_shipInfo.star_lv]);
		_shipLv.text = string.Format(Lang.Get("Lv.{0}"), _shipInfo.ship_lv);
		_imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);

		// Team id 0 hides the fleet badge; any other id shows it, colored by
		// GameRules.TeamIdToQua.
		if (shipInfo.team_id == 0)
		{
			_imgTeamID.gameObject.SetActive(false);
		}
		else
		{
			_imgTeamID.gameObject.SetActive(true);
			var step = GameRules.TeamIdToQua(shipInfo.team_id);
			_imgTeamID.color = _ColorConfig.GetQuaColorHSV(step);
			_tetTeamID.text = shipInfo.GetFixedFleetName();
		}

		// The radar marker appears only when the ship has a radar, and it is tinted by that
		// radar's quality.
		var shipRadar = Singleton<RadarInfo>.Instance.GetShipRadarInfo(shipInfo.ship_id);
		if (shipRadar == null)
		{
			_imgRadar.gameObject.SetActive(false);

		}
		else
		{
			_imgRadar.gameObject.SetActive(true);
			_imgRadar.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(shipRadar.radar_id));
		}
	}

	public void RefreshSize()
	{
		var isSelect = _shipInfo.ship_id == _D_Radar.Instance.MemberShipId;
		_imgSeclect.SetActive(isSelect);
		_imgNormal.SetActive(!isSelect);
		// The selected entry is at full scale and the others at 0.94, so the selection stands out.
		transform.localScale = isSelect ? Vector3.one : new Vector3(0.94f, 0.94f, 0.94f);
	}

	private void InitButton()
	{
		// Sets the ship in _D_Radar first, then redraws ship info, the dialog through
		// OnShow(false) and radar info, in that order.
		_select.onClick.AddListener(() => 
		{
			Game.Instance.AudioManager.PlaySound(AudioType.Button_ui, 84);

			_D_Radar.Instance.MemberShipId = _shipInfo.ship_id;
			_D_Radar.Instance.RefreshShipInfo();
			_D_Radar.Instance.OnShow(false);
			_D_Radar.Instance.RefreshRadarInfo();
		});
	}
}
