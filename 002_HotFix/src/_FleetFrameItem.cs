/*
 * Displays one fleet-frame slot (P_FleetFrameSlot) in one of three views (ship, captain or radar),
 * chosen by _mianSelectType, and lets the slot be dragged. Awake caches the child objects and
 * wires every button to one of the three Select handlers. Refresh stores the slot and team and
 * redraws the current view. A Select handler either switches this item to another view or opens a
 * selection dialog whose callback refreshes the parent _D_FleetFrame. Dragging expects
 * SetStartPos, then SetDrag per move, then SetTouchEnd, and _isInDrag blocks the Select handlers
 * until one frame after the drag ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// componentID: FF_ListFrameItem
/// 角色
/// </summary>
public class _FleetFrameItem : JDBehaviour
{
	#region Field	
	private GameObject _objShip;
	private Image _imageShipIcon;
	private Image _imageShipQua;
	private Image _imgShipType;
	private Button _btnSelectShip;
	private Button _btnAddShip;
	private JDText _textShipName;
	private Button _btnSubCaptain1;
	private Button _btnSubRadar1;


	private GameObject _objCaptain;
	private Image _imageCaptainIcon;
	private Image _imageCaptainQua;
	private Button _btnSelectCaptain;
	private Button _btnAddCaptain;
	private GameObject _objCaptainDontHave;
	private JDText _textCaptainName;
	private Button _btnSubShip1;
	private Button _btnSubRadar2;

	private GameObject _objRadar;
	private Image _imageRadarIcon;
	private Image _imageRadarQua;
	private Button _btnSelectRadar;
	private Button _btnAddRadar;
	private GameObject _objDOntHave;
	private JDText _textRadarName;
	private Button _btnSubShip2;
	private Button _btnSubCaptain2;


	private GameObject _objEmpty;


	public P_FleetFrameSlot SlotInfo { get; private set; }

	public int SlotIndex { get; private set; }

	private RectTransform _rectTouchArea;

	private Vector2 _dragStartPos;
	private Vector3 _defaultPos;
	private Vector3 _dragPos = Vector3.zero;
	/// <summary>
	/// Scale applied while the item is being dragged; SetTouchEnd puts it back to Vector3.one.
	/// </summary>
	private readonly Vector3 _selectedScale = new Vector3(1.1f, 1.1f, 1.1f);
	/// <summary>
	/// Converts a screen-pixel mouse delta into local-position units; SetDrag recomputes it on
	/// every call, so screen size changes are picked up.
	/// </summary>
	private float _screenValue;
	/// <summary>
	/// Set by SetStartPos and cleared one frame after SetTouchEnd. While it is true, all three
	/// Select handlers return at once, so releasing a drag does not also open a dialog.
	/// </summary>
	private bool _isInDrag;

	private int _teamId;

	/// <summary>
	/// True after Hide and false after Refresh; CheckTouchSlot never reports a locked slot as
	/// occupied.
	/// </summary>
	private bool _isLock;

	/// <summary>
	/// Which of the three views Refresh draws; starts on the ship view.
	/// </summary>
	private ChipConfigMainType _mianSelectType = ChipConfigMainType.Ship;
	private int _matchIndex;
	private Dictionary<int, int> _matchDic;
	private readonly Color _colorNormal = Color.white;
	/// <summary>
	/// Quarter-alpha white, used to dim an icon that is shown but not equipped.
	/// </summary>
	private readonly Color _colorUnWear = new Color(1f, 1f, 1f, 0.25f);

	private System.Text.StringBuilder _sbRecommendTips = new System.Text.StringBuilder();
	#endregion

	#region UI

	/// <summary>
	/// Fallback sprites for the small sub-buttons when the slot has no ship, captain or radar in
	/// that position.
	/// </summary>
	Sprite _spriteDefaultSubShip;
	Sprite _spriteDefaultSubCaptain;
	Sprite _spriteDefaultSubRadar;
	public override void Awake()
	{
		//船舰
		_objShip = transform.Find<GameObject>("Ship", true);
		_imageShipIcon = transform.Find<Image>("Ship/Icon/Img_icon", true);
		_imageShipQua = transform.Find<Image>("Ship/Icon/Img_bg", true);
		_btnSelectShip = transform.Find<Button>("Ship/Icon", true);
		_btnAddShip = transform.Find<Button>("Ship/Free", true);
		_textShipName = transform.Find<JDText>("Ship/TextName", true);
		_btnSubCaptain1 = transform.Find<Button>("Ship/ImageCaptain", true);
		_btnSubRadar1 = transform.Find<Button>("Ship/ImageRadar", true);
		_imgShipType = transform.Find<Image>("Ship/Icon/ImageType", true);


		//舰长
		_objCaptain = transform.Find<GameObject>("Captain", true);
		_imageCaptainIcon = transform.Find<Image>("Captain/Icon/ImageHead", true);
		_imageCaptainQua = transform.Find<Image>("Captain/Icon/ImageQua", true);
		_btnSelectCaptain = transform.Find<Button>("Captain/Icon", true);
		_btnAddCaptain = transform.Find<Button>("Captain/Free", true);
		_objCaptainDontHave = transform.Find<GameObject>("Captain/Icon/ImageHave", true);
		_textCaptainName = transform.Find<JDText>("Captain/Icon/TextName", true);
		_btnSubShip1 = transform.Find<Button>("Captain/ImageShipType", true);
		_btnSubRadar2 = transform.Find<Button>("Captain/ImageRadar", true);


		//雷达
		_objRadar = transform.Find<GameObject>("Radar", true);
		_imageRadarIcon = transform.Find<Image>("Radar/Icon/Img_icon", true);
		_imageRadarQua = transform.Find<Image>("Radar/Icon/Img_qua", true);
		_btnSelectRadar = transform.Find<Button>("Radar/Icon", true);
		_btnAddRadar = transform.Find<Button>("Radar/Free", true);
		_objDOntHave = transform.Find<GameObject>("Radar/Icon/ImageHave", true);
		_textRadarName = transform.Find<JDText>("Radar/TextName", true);
		_btnSubShip2 = transform.Find<Button>("Radar/ImageShipType", true);
		_btnSubCaptain2 = transform.Find<Button>("Radar/ImageCaptain", true);

		//不可用区域
		_objEmpty = transform.Find<GameObject>("Empty", true);

		_spriteDefaultSubShip = JDResources.Load<Sprite>("Icon/icon_364");
		_spriteDefaultSubCaptain = JDResources.Load<Sprite>("Icon/icon_364");
		_spriteDefaultSubRadar = JDResources.Load<Sprite>("Icon/icon_364");

		//响应区域
		_rectTouchArea = GetComponent<RectTransform>();
		// Home position: Refresh and SetTouchEnd snap back to it, and SetDrag offsets the item
		// from it.
		_defaultPos = transform.localPosition;
		InitButton();
	}


	/// <summary>
	/// Each view has a Free (add) button, an Icon (select) button and two sub-buttons that stand
	/// for the other two views, and all of them route to the three Select handlers.
	/// </summary>
	private void InitButton()
	{
		_btnAddShip.onClick.AddListener(SelectShip);
		_btnSelectShip.onClick.AddListener(SelectShip);

		_btnAddCaptain.onClick.AddListener(SelectCaptain);
		_btnSelectCaptain.onClick.AddListener(SelectCaptain);

		_btnAddRadar.onClick.AddListener(SelectRadar);
		_btnSelectRadar.onClick.AddListener(SelectRadar);

		_btnSubCaptain1.onClick.AddListener(SelectCaptain);
		_btnSubCaptain2.onClick.AddListener(SelectCaptain);

		_btnSubShip1.onClick.AddListener(SelectShip);
		_btnSubShip2.onClick.AddListener(SelectShip);

		_btnSubRadar1.onClick.AddListener(SelectRadar);
		_btnSubRadar2.onClick.AddListener(SelectRadar);
	}

	/// <summary>
	/// On the first tap from another view, ChangeCardMainType switches this item to the ship view.
	/// If a ship is already equipped it stops there; if the slot is empty it goes on to the picker.
	/// A tap while already on the ship view always opens the picker.
	/// </summary>
	private void SelectShip()
	{
		if (_isInDrag)
		{
			return;
		}

		if (ChangeCardMainType(ChipConfigMainType.Ship))
		{
			if (SlotInfo.ship_id > 0)
			{
				return;
			}
		}

		var teamInfo = Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(_teamId);
		int pos = 0;
		if (teamInfo != null)
		{
			pos = teamInfo.pos;
		}


		// The picker returns the chosen shipId, and the slot's current ship_id is passed along as
		// the one being replaced. The parent frame is refreshed and the picker closed only inside
		// PutOnShipOnFrame's callback.
		DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShowInFrame(SlotInfo.ship_id, _teamId, (shipId) =>
		{
			Singleton<FleetFrameInfo>.Instance.PutOnShipOnFrame(SlotInfo, _teamId, shipId, SlotInfo.ship_id, (list) =>
			{
				DialogManager.GetInstanceOfDialog<_D_FleetFrame>().Refresh();
				DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
			});
		});
	}


	private void SelectCaptain()
	{
		if (_isInDrag)
		{
			return;
		}

		if (ChangeCardMainType(ChipConfigMainType.Captain))
		{
			if (SlotInfo.captain_id > 0)
			{
				return;
			}
		}

		// A captain can only be placed once the slot has a ship; a ship_id of 0 means the slot has
		// none.
		if (SlotInfo.ship_id == 0)
		{
			MessageManager.Show(Lang.Get("请先配置战舰"));
			return;
		}

		DialogManager.Show<_D_Top_SelectCaptain>().OnShow(SlotInfo.captain_id, SlotInfo.ship_id, 0, cidPut =>
		{
			DialogManager.GetInstanceOfDialog<_D_FleetFrame>().Refresh();
		});
	}

	private void SelectRadar()
	{
		if (_isInDrag)
		{
			return;
		}

		// Radar selection is gated on building 11 being active. The same check hides the radar
		// sub-buttons in the captain and ship views.
		if (!Uinfo.Instance.Building.IsBuildingActive(11))
		{
			Alert.Ok(Lang.Get("雷达功能未解锁"));
			return;
		}

		if (ChangeCardMainType(ChipConfigMainType.Radar))
		{
			if (SlotInfo.radar_uid > 0)
			{
				return;
			}
		}

		DialogManager.Show<_D_Radar>().OnShow(SlotInfo.ship_id);
	}

	/// <summary>
	/// Returns true only when the view actually changed, after redrawing it from the current
	/// SlotInfo and _teamId. Refresh must therefore have run at least once before any Select
	/// handler.
	/// </summary>
	private bool ChangeCardMainType(ChipConfigMainType mainType)
	{
		if (_mianSelectType == mainType)
		{
			return false;
		}

		_mianSelectType = mainType;
		Refresh(SlotInfo, _teamId);
		return true;
	}

	#endregion

	#region Function	

	/// <summary>
	/// Re-shows the item, moves it back home and unlocks it before storing the new slot. SlotIndex
	/// is copied from the slot, so later config lookups use the slot's own index.
	/// </summary>
	public void Refresh(P_FleetFrameSlot slot, int teamId)
	{
		gameObject.SetActive(true);
		transform.localPosition = _defaultPos;
		_isLock = false;
		SlotInfo = slot;
		_teamId = teamId;
		SlotIndex = SlotInfo.slot;


		switch (_mianSelectType)
		{
			case ChipConfigMainType.Captain:
				RefreshCaptain();
				break;
			case ChipConfigMainType.Ship:
				RefreshShip();
				break;
			case ChipConfigMainType.Radar:
				RefreshRadar();
				break;
		}
	}

	void RefreshCaptain()
	{
		_objCaptain.SetActive(true);
		_objShip.SetActive(false);
		_objRadar.SetActive(false);
		_objEmpty.SetActive(false);

		int captainId = 0;

		if (SlotInfo.captain_id > 0)
		{
			_btnAddCaptain.gameObject.SetActive(false);
			_btnSelectCaptain.gameObject.SetActive(true);

			_imageCaptainIcon.sprite = Cfg.Captain.GetCaptainPhoto(SlotInfo.captain_id, 0);
			_imageCaptainIcon.color = _colorNormal;

			_imageCaptainQua.color = _ColorConfig.GetQuaColorHSV(Singleton<CaptainInfo>.Instance.GetCaptainQua(SlotInfo.captain_id));
			var lv = Singleton<CaptainInfo>.Instance.GetCaptainLv(SlotInfo.captain_id);
			var name = Cfg.Captain.GetCaptainName(SlotInfo.captain_id);
			_textCaptainName.text = Lang.Get("Lv.{0} {1}", lv, name);
			_objCaptainDontHave.SetActive(false);
		}
		else if (captainId > 0)
		{
			_btnAddCaptain.gameObject.SetActive(false);
			_btnSelectCaptain.gameObject.SetActive(true);

			_imageCaptainIcon.sprite = Cfg.Captain.GetCaptainPhoto(captainId, 0);
			_imageCaptainIcon.color = _colorUnWear;

			_imageCaptainQua.gameObject.SetActive(false);
			var name = Cfg.Captain.GetCaptainName(captainId);
			_textCaptainName.text = name;
			_objCaptainDontHave.SetActive(!Singleton<CaptainInfo>.Instance.HaveCaptain(captainId));
		}
		else
		{
			_btnAddCaptain.gameObject.SetActive(true);
			_btnSelectCaptain.gameObject.SetActive(false);
			_textCaptainName.text = string.Empty;
		}

		// Sub-buttons show the slot's other two pieces, or the fallback sprite when an id is 0.
		// The radar icon goes through RadarInfo to turn the radar_uid into a config radar_id.
		_btnSubShip1.image.sprite = SlotInfo.ship_id > 0 ? Cfg.Ship.GetShipIcon(SlotInfo.ship_id) : _spriteDefaultSubShip;
		_btnSubRadar2.image.sprite = SlotInfo.radar_uid > 0 ? Cfg.Radar.GetIcon2(Singleton<RadarInfo>.Instance.GetRadarInfoById(SlotInfo.radar_uid).radar_id) : _spriteDefaultSubRadar;

		var isOpenRadar = Uinfo.Instance.Building.IsBuildingActive(11);
		_btnSubRadar2.gameObject.SetActive(isOpenRadar);
	}

	void RefreshShip()
	{
		_objCaptain.SetActive(false);
		_objShip.SetActive(true);
		_objRadar.SetActive(false);
		_objEmpty.SetActive(false);
		//已装备
		if (SlotInfo.ship_id > 0)
		{
			_btnAddShip.gameObject.SetActive(false);
			_btnSelectShip.gameObject.SetActive(true);

			_imageShipIcon.sprite = Cfg.Ship.GetShipIcon(SlotInfo.ship_id);
			_imageShipQua.color = _ColorConfig.GetQuaColorHSV(Singleton<ShipYardInfo>.Instance.GetShipQua(SlotInfo.ship_id));

			_imgShipType.sprite = Cfg.Ship.GetShipTypeIcon(Cfg.Ship.GetShipType(SlotInfo.ship_id), true);
			var lv = Singleton<ShipYardInfo>.Instance.GetShipLv(SlotInfo.ship_id);
			var name = Cfg.Ship.GetShipName(SlotInfo.ship_id);
			_textShipName.text = Lang.Get("Lv.{0} {1}", lv, name);
		}
		else
		{
			_btnAddShip.gameObject.SetActive(true);
			_btnSelectShip.gameObject.SetActive(false);


			int type = 0;
			// For an empty slot that belongs to a sect, the sect config entry for this page and
			// slot gives a captain. That captain's ship type is shown as a hint name; if no entry
			// is found, type stays 0 and the name is cleared.
			if (SlotInfo.sect > 0)
			{
				var cidRid = Cfg.CaptSect.GetSectDataById(SlotInfo.sect, false).GetSectDataBySlot(SlotInfo.page, SlotIndex);
				if (cidRid != null)
				{
					type = Cfg.Captain.GetCaptainShipType(cidRid.Cid);
				}
			}

			_textShipName.text = type > 0 ? Cfg.Ship.GetShipTypeNameByType(type) : string.Empty;
		}

		// Captain sub-button uses photo variant 1, while the captain view's main icon uses variant
		// 0.
		_btnSubCaptain1.image.sprite = SlotInfo.captain_id > 0 ? Cfg.Captain.GetCaptainPhoto(SlotInfo.captain_id, 1) : _spriteDefaultSubCaptain;
		_btnSubRadar1.image.sprite = SlotInfo.radar_uid > 0 ? Cfg.Radar.GetIcon2(Singleton<RadarInfo>.Instance.GetRadarInfoById(SlotInfo.radar_uid).radar_id) : _spriteDefaultSubRadar;

		var isOpenRadar = Uinfo.Instance.Building.IsBuildingActive(11);
		_btnSubRadar1.gameObject.SetActive(isOpenRadar);
	}

	void RefreshRadar()
	{
		_objCaptain.SetActive(false);
		_objShip.SetActive(false);
		_objRadar.SetActive(true);
		_objEmpty.SetActive(false);

		int radarId = 0;

		if (SlotInfo.radar_uid > 0)
		{
			_btnAddRadar.gameObject.SetActive(false);
			_btnSelectRadar.gameObject.SetActive(true);

			// radar_uid identifies one owned radar, and RadarInfo maps it to the config radar_id
			// used for icon, quality and name.
			radarId = Singleton<RadarInfo>.Instance.GetRadarInfoById(SlotInfo.radar_uid).radar_id;

			_imageRadarIcon.sprite = Cfg.Radar.GetIcon(radarId);
			_imageRadarIcon.color = _colorNormal;

			var quanilty = Cfg.Radar.GetQuailty(radarId);
			_imageRadarQua.color = _ColorConfig.GetQuaColorHSV(quanilty);
			_objCaptainDontHave.SetActive(false);

			// Master and secondary skill names each go on their own line only when they are
			// non-empty. For example, name "A", master "B" and no secondary skill give
			// "<Color=c>A</Color>\nB" with no trailing blank line.
			string masterName = "";
			Cfg.Radar.GetGotMasterSkill(SlotInfo.radar_uid, ref masterName);
			if (!string.IsNullOrEmpty(masterName))
			{
				masterName = "\n" + masterName;
			}

			string masterSec = "";
			Cfg.Radar.GetGotSecSkill(SlotInfo.radar_uid, ref masterSec);
			if (!string.IsNullOrEmpty(masterSec))
			{
				masterSec = "\n" + masterSec;
			}

			// Placeholder 3 is the quality colour text, so only the radar name is coloured, not
			// the skill lines.
			_textRadarName.text = string.Format("<Color={3}>{0}</Color>{1}{2}", Cfg.Radar.GetName(radarId), masterName, masterSec, _ColorConfig.GetQuaColorText(quanilty));
		}
		else if (radarId > 0)
		{
			_btnAddRadar.gameObject.SetActive(false);
			_btnSelectRadar.gameObject.SetActive(true);

			_imageRadarIcon.sprite = Cfg.Radar.GetIcon(radarId);
			_imageRadarIcon.color = _colorUnWear;

			_imageRadarQua.gameObject.SetActive(false);
			_objCaptainDontHave.SetActive(Singleton<RadarInfo>.Instance.GetRadarInfoByRadarId(radarId) == null);

			string masterName = "";
			Cfg.Radar.GetMasterSkill(radarId, ref masterName);
			string masterSec = "";
			Cfg.Radar.GetSecSkills(radarId, ref masterSec);

			var quanilty = Cfg.Radar.GetQuailty(radarId);
			_textRadarName.text = string.Format("<Color={3}>{0}</Color>\n{1}\n{2}", Cfg.Radar.GetName(radarId), masterName, masterSec, _ColorConfig.GetQuaColorText(quanilty));
		}
		else
		{
			_btnAddRadar.gameObject.SetActive(true);
			_btnSelectRadar.gameObject.SetActive(false);
			_textRadarName.text = string.Empty;
		}

		_btnSubCaptain2.image.sprite = SlotInfo.captain_id > 0 ? Cfg.Captain.GetCaptainPhoto(SlotInfo.captain_id, 1) : _spriteDefaultSubCaptain;
		_btnSubShip2.image.sprite = SlotInfo.ship_id > 0 ? Cfg.Ship.GetShipIcon(SlotInfo.ship_id) : _spriteDefaultSubShip;
	}

	/// <summary>
	/// 隐藏空的舰位
	/// </summary>
	public void Hide()
	{
		// Locking makes CheckTouchSlot answer 0 rather than a ship id for this slot. SlotInfo must
		// already be set, because SlotIndex is read from it.
		_isLock = true;
		SlotIndex = SlotInfo.slot;
		_objCaptain.SetActive(false);
		_objShip.SetActive(false);
		_objRadar.SetActive(false);
		_objEmpty.SetActive(true);

	}

	/// <summary>
	/// 检查是否选中槽位并且该槽位不为空
	/// </summary>
	/// <returns>小于0:没选中，等于0选中且为空，大于0选中且该槽位装备了</returns>
	public int CheckTouchSlot()
	{
		// Hit-tests the current mouse position against this item's rect through the dialog camera.
		// For example, an unlocked slot holding ship 5 returns 5 when touched; the same slot
		// locked returns 0; any miss returns -1.
		var result = RectTransformUtility.RectangleContainsScreenPoint(_rectTouchArea, Input.mousePosition, DialogManager.GetDialogCamera());
		if (result && !_isLock && SlotInfo.ship_id > 0)
		{
			return SlotInfo.ship_id;
		}

		if (result)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// 设置鼠标开始拖拽的初始坐标
	/// </summary>
	/// <param name="pos">初始坐标</param>
	public void SetStartPos(Vector2 pos)
	{
		// Keeps the first start position for the whole drag. Because SetTouchEnd zeroes
		// _dragStartPos, a new start is accepted right after release, even while _isInDrag is
		// still true for that frame.
		if (_isInDrag && _dragStartPos != Vector2.zero)
		{
			return;
		}
		_isInDrag = true;
		_dragStartPos = pos;
	}

	/// <summary>
	/// 拖拽中
	/// </summary>
	public void SetDrag()
	{
		// Against a 750x1334 reference layout, the larger ratio is taken. For example, on a
		// 1080x1920 screen max(0.694, 0.695) gives about 0.695, so a 100-pixel mouse move shifts
		// the item about 69.5 local units.
		_screenValue = Mathf.Max(750.0f / (Screen.width), 1334.0f / (Screen.height));
		_dragPos.x = (Input.mousePosition.x - _dragStartPos.x) * _screenValue;
		_dragPos.y = (Input.mousePosition.y - _dragStartPos.y) * _screenValue;
		transform.localPosition = _dragPos + _defaultPos;
		transform.localScale = _selectedScale;
		// Moving to the last sibling draws the dragged item above its siblings.
		transform.SetAsLastSibling();
	}

	/// <summary>
	/// 拖拽结束
	/// </summary>
	public void SetTouchEnd()
	{
		_dragStartPos = Vector2.zero;
		transform.localScale = Vector3.one;
		transform.localPosition = _defaultPos;
		// _isInDrag is cleared a frame later, so a button click raised by this same release is
		// still ignored by the Select handlers.
		StartCoroutine(DelayFinishDrag());
	}

	IEnumerator DelayFinishDrag()
	{
		yield return null;
		_isInDrag = false;
	}
	#endregion

}
