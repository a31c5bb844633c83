/*
 * Builds the full-screen commander dialog. The left side shows the player's portrait, UID, name,
 * league, level and exp bar, and battle power. The right side holds up to four equipment-loadout
 * tabs, each listing one loadout's slots. InitRef caches nodes and sprites; OnCreate fills the
 * UID, subscribes to EventCenter and button events; OnShow refreshes data, rebuilds the tabs and
 * plays the slide-in. Two StyleEquips panels share the loadout area: the busy one is on screen,
 * and the free one is filled with the new loadout and slid in on a tab change, after which the two
 * swap roles. Tab buttons and slot items read their sprites and colors back from this dialog, so
 * InitRef must have run before they are built.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_Commander: Dialog
{
	#region AutoCreated

	/// <summary>
	/// Plain portrait image. It is disabled when the player's photo id is a captain body icon, and
	/// _captainStand draws the figure instead.
	/// </summary>
	private Image _imgCommanderHead = null;

	#endregion

	/// <summary>
	/// Portrait X positions for SetViewPos: the portrait starts at _middlePosX and slides to
	/// _leftPosX, while the loadout root starts off-screen at _hideX and slides to _showPos.
	/// </summary>
	private readonly int _leftPosX = -140;

	private readonly int _middlePosX = 0;
	private readonly int _hideX = 600;
	private readonly int _showPos = 183;

	/// <summary>
	/// Name colors for empty slots in StyleEquipItem: index 0 when an equippable item exists, index
	/// 1 otherwise.
	/// </summary>
	public readonly Color[] EquipNameColor =
	{
		new Color(0f, 0.8f, 1f), new Color(0.3f, 0.4f, 0.57f),
	};

	private Transform _styleRoot;
	/// <summary>
	/// _styleBusy is the panel currently on screen. _styleFree waits off-screen for the next
	/// switch, and the two references are swapped when each slide ends.
	/// </summary>
	private StyleEquips _styleBusy;
	private StyleEquips _styleFree;

	/// <summary>
	/// Slide tween of the latest tab switch. SwitchStyleBtnItem.CanBeSelect refuses clicks while it
	/// plays, so no new switch starts before the panels have swapped.
	/// </summary>
	public Tween MoveTween;

	// 槽位为空时的按钮图标
	public Sprite[] SpriteBlankWearBtn;

	// 未解锁的槽位Icon
	public Sprite[] SpriteNoneWearIcon;

	public override bool IsFullScreen()
	{
		return true;
	}

	private TabBtnHelper _tabBtns;

	/// <summary>
	/// One connector background per possible tab count; RefreshStyleButtons shows only the one at
	/// index count-1.
	/// </summary>
	private Image[] _btnsConnectBg;

	public Sprite[] BtnBgSprite; //0:解锁状态 1:未被选择的，已解锁状态 2:未解锁的状态

	/// <summary>
	/// Number sprites for selected and unselected tabs, indexed by the 0-based loadout index.
	/// </summary>
	public Sprite[] BtnSelectNum;
	public Sprite[] BtnUnselectNum;

	private _CaptainStand _captainStand;
	private Canvas _canvasCaptainFront;
	private Text _textUid;
	private Text _textLeagueName;
	private Text _textName;
	private Text _textBattlePoint;
	private Text _textLv;
	private Slider _sliderExp;
	private Text _textExp;

	private Button _btnOutline;
	private Button _btnModifyName;
	private Button _btnAssign;

	/// <summary>
	/// Tab X positions keyed by tab count, with rows for 2, 3 and 4 tabs. One tab has no row and is
	/// hidden instead.
	/// </summary>
	private readonly List<int[]> _btnPos = new List<int[]>()
	{
		new[] { -122, +122 },
		new[] { -204, 0, +204 },
		new[] { -246, -82, +82, +246 },
	};

	// 横移X
	private readonly int _leftPos = -272;

	/// <summary>
	/// Off-screen X values used during a switch. Moving to a higher tab brings the new panel in
	/// from _rightPos and pushes the old one to _leftPos; moving lower mirrors this.
	/// </summary>
	private readonly int _rightPos = 272;

	/// <summary>
	/// Set when an item with IsShipAttr is put on or taken off. CheckEquipChange then refreshes
	/// ShipYardInfo once, on the next dialog show or on close, rather than on every change.
	/// </summary>
	private bool _shipAttrEquipChange;
	/// <summary>
	/// Total number of loadouts, unlocked or not.
	/// </summary>
	private const int StyleNum = 4;

	/// <summary>
	/// Target X for the incoming loadout panel.
	/// </summary>
	private int _middlePos;

	#region SYS

	protected override void InitRef()
	{
		this._imgCommanderHead = UguiExtension.Find<Image>(transform, "Main/Head");
		_styleRoot = transform.Find("Main/Front/Item");
		var equipRoot = transform.Find("Main/Front/Item/Equip");
		// Content1 starts as the visible panel and Content2 as the spare.
		_styleBusy = new StyleEquips(equipRoot.Find("Content1"));
		// 用于切换的预备第2套装
		_styleFree = new StyleEquips(equipRoot.Find("Content2"));

		// Indexed by the slot index in StyleEquipItem.Refresh.
		SpriteBlankWearBtn = new[]
		{
			cuh.Sprite("SpriteBlankWearBtn1"), cuh.Sprite("SpriteBlankWearBtn2"),
			cuh.Sprite("SpriteBlankWearBtn3"), cuh.Sprite("SpriteBlankWearBtn4"),
			cuh.Sprite("SpriteBlankWearBtn5"), cuh.Sprite("SpriteBlankWearBtn6"),
		};
		SpriteNoneWearIcon = new[]
		{
			cuh.Sprite("SpriteLockWearIcon1"), cuh.Sprite("SpriteLockWearIcon2"),
			cuh.Sprite("SpriteLockWearIcon3"), cuh.Sprite("SpriteLockWearIcon4"),
			cuh.Sprite("SpriteLockWearIcon5"), cuh.Sprite("SpriteLockWearIcon6"),
		};

		// 设置切换按钮们
		RectTransform btnsContent = UguiExtension.Find<RectTransform>(transform, "Main/Front/Btns");
		_tabBtns = new TabBtnHelper(btnsContent, btnsContent.transform.Find("Btn_style").gameObject);

		_btnsConnectBg = new[]
		{
			UguiExtension.Find<Image>(transform, "Main/Front/Btns/Img_0"),
			UguiExtension.Find<Image>(transform, "Main/Front/Btns/Img_1"),
			UguiExtension.Find<Image>(transform, "Main/Front/Btns/Img_2"),
			UguiExtension.Find<Image>(transform, "Main/Front/Btns/Img_3"),
		};

		// Order must match SwitchStyleBtnItem.Create: 0 selected, 1 unselected unlocked, 2 locked.
		BtnBgSprite = new[]
		{
			cuh.Sprite("SpriteFocusWearStyleBtn"), cuh.Sprite("SpriteUnFocusWearStyleBtn"),
			cuh.Sprite("SpriteLockWearStyleBtn"),
		};

		BtnSelectNum = new[]
		{
			cuh.Sprite("FocusNum1"), cuh.Sprite("FocusNum2"), cuh.Sprite("FocusNum3"),
			cuh.Sprite("FocusNum4"),
		};
		BtnUnselectNum = new[]
		{
			cuh.Sprite("NormalNum1"), cuh.Sprite("NormalNum2"), cuh.Sprite("NormalNum3"),
			cuh.Sprite("NormalNum4"),
		};

		_textUid = UguiExtension.Find<JDText>(transform, "Inf/TextUid");
		_textName = UguiExtension.Find<JDText>(transform, "Inf/TextName");
		_textLeagueName = UguiExtension.Find<JDText>(transform, "Inf/TextLeagueName");
		_textBattlePoint = UguiExtension.Find<JDText>(transform, "Inf/BattlePoint");
		_textLv = UguiExtension.Find<JDText>(transform, "Inf/EXP/TextLv");
		_sliderExp = UguiExtension.Find<Slider>(transform, "Inf/EXP/Slider");
		_textExp = UguiExtension.Find<JDText>(transform, "Inf/EXP/Slider/TextExp");

		_btnOutline = UguiExtension.Find<Button>(transform, "Button/BtnOutline");
		_btnAssign = UguiExtension.Find<Button>(transform, "Button/BtnAssign");
		_btnModifyName = UguiExtension.Find<Button>(transform, "Button/Btn_changeName");

		_canvasCaptainFront = UguiExtension.Find<Canvas>(transform, "Main/Front");
		_captainStand = new _CaptainStand(transform.Find("Main/Head"), this);
	}

	public override void OnChangeCanvasSortingOrder(int zorder)
	{
		// Keeps the front canvas four orders above the dialog's own order whenever the dialog is
		// re-sorted.
		_canvasCaptainFront.sortingOrder = zorder + 4;
	}

	/// <summary>
	/// Fields that change only through events are filled here once listeners are wired. Per-show
	/// data is refreshed in OnShow.
	/// </summary>
	protected override void OnCreate()
	{
		this._textUid.text = $"UID {User.Uid}";
		RefreshName();
		RefreshPhoto();
		RefreshBattlePoint();
		InitEvents();
		InitButtons();
		this.helpType = HelpType.Commander;
	}

	private void InitButtons()
	{
		this._btnModifyName.onClick.AddListener(() => { DialogManager.Show<_D_Top_ModifyPlayerInfo>().OnShow(); });

		this._btnOutline.onClick.AddListener(() => { DialogManager.Show<_D_Top_MarkUpOutline>().OnShow(); });

		this._btnAssign.onClick.AddListener(() => { DialogManager.Show<_D_Top_ChangePlayerHead>().OnShow(); });

		// Tab changes arrive as (old id, new id). An old id of -1 means no tab was selected
		// before.
		_tabBtns.OnTabSwitch += OnSwitchStyle;
	}

	private void InitEvents()
	{
		EventCenter.Instance.UpdatePlayerPhoto.AddListener(RefreshPhoto);
		EventCenter.Instance.UpdatePlayerName.AddListener(RefreshName);
		// The exp in the event is ignored; level and exp are reread from the player info.
		EventCenter.Instance.UpdatePlayerExp.AddListener((int exp) => { RefreshLvAndExp(); });
		EventCenter.Instance.UpdatePlayerPower.AddListener(RefreshBattlePoint);
		EventCenter.Instance.CaptEquipChange.AddListener(OnChangeEquip);
		// When any dialog is shown while this one is still shown, a pending ship-yard refresh is
		// flushed.
		EventCenter.Instance.DialogShow.AddListener((Dialog dialog) =>
		{
			if (!DialogManager.IsDialogShown<_D_Commander>())
			{
				return;
			}

			CheckEquipChange();
		});
		// Red points are updated only while the dialog is showing.
		EventCenter.Instance.CaptEquipRefresh.AddListener(() =>
		{
			if (IsShowing)
			{
				CheckStyleSuitRedPoint();
			}
		});
	}

	/// <summary>
	/// Every tab is cast to SwitchStyleBtnItem, the only type RefreshStyleButtons adds.
	/// </summary>
	private void CheckStyleSuitRedPoint()
	{
		var tab = _tabBtns.GetTabList();
		for (int i = 0, count = tab.Count; i < count; i++)
		{
			((SwitchStyleBtnItem)tab[i]).RefreshRedPoint();
		}
	}

	private void CheckEquipChange()
	{
		// The flag is cleared before the refresh, so one batch of equipment changes causes a
		// single ShipYardInfo refresh.
		if (_shipAttrEquipChange)
		{
			_shipAttrEquipChange = false;
			Singleton<ShipYardInfo>.Instance.Refresh(null);
		}
	}

	protected override void OnClose()
	{
		// Clears the remembered tab, then flushes any pending ship-yard refresh before the dialog
		// goes away.
		_tabBtns.ClearCurrentSpId();
		CheckEquipChange();
	}

	/// <summary>
	/// styleId picks the tab to select once the tabs are rebuilt; the default 0 is the first
	/// loadout.
	/// </summary>
	public void OnShow(int styleId = 0)
	{
		RefreshLeagueName();
		RefreshLvAndExp();
		RefreshStyleButtons(styleId);
		SetViewPos();
		// 同步切换主机动态编辑的图标，朝向
		RefreshPhoto();
	}

	/// <summary>
	/// Puts the portrait at the centre and the loadout root off-screen, then animates unless no
	/// loadout is unlocked.
	/// </summary>
	private void SetViewPos()
	{
		_imgCommanderHead.transform.localPosition = new Vector3(_middlePosX, -12f, 0);
		_styleRoot.transform.localPosition = new Vector3(_hideX, 5, 0);

		if (Singleton<PlayerInfo>.Instance.UnlockSuitNum() <= 0)
		{
			return;
		}

		// The portrait slides left over 0.5s and the loadout root slides in from 0.3s. Tab i
		// scales up from (i+1)*0.2s, so three tabs pop in at 0.2, 0.4 and 0.6s.
		Sequence seq = DOTween.Sequence();
		seq.Append(_imgCommanderHead.transform.DOLocalMoveX(_leftPosX, 0.5f));
		seq.Insert(0.3f, _styleRoot.transform.DOLocalMoveX(_showPos, 0.5f));

		// 表现切换按钮的依次出现
		var tab = _tabBtns.GetTabList();
		for (int i = 0; i < tab.Count; i++)
		{
			// Zero scale first so each tab stays invisible until its inserted tween starts.
			tab[i].transform.localScale = Vector3.zero;
			seq.Insert((i + 1) * 0.2f, tab[i].transform.DOScale(Vector3.one, 0.4f));
		}
	}

	// 刷新：主角头像
	private void RefreshPhoto()
	{
		// A captain body icon id is converted to a captain id and drawn by _captainStand with the
		// plain image disabled. Any other id is drawn into the image.
		int uphoto = Uinfo.Instance.Player.Info.uphoto;
		if (Cfg.Role.IsCaptainBodyIcon(uphoto))
		{
			_imgCommanderHead.enabled = false;

			int captainId = Cfg.Role.GetCaptainIdFromBodyIconId(uphoto);
			_captainStand.SetCaptainStand(captainId, null);
		}
		else
		{
			_imgCommanderHead.enabled = true;
			Cfg.Role.SetBodyIcon(uphoto, _imgCommanderHead);
		}
	}

	private void RefreshLeagueName()
	{
		// League id 1 shows an empty name; any other id is looked up in ServerLeagueList.
		if (Singleton<PlayerInfo>.Instance.Info.league_id != 1)
		{
			_textLeagueName.text = Singleton<ServerLeagueList>.Instance.GetLeagueName(Singleton<PlayerInfo>.Instance.Info.league_id);
		}
		else
		{
			_textLeagueName.text = "";
		}
	}

	private void RefreshName()
	{
        this._textName.text = Uinfo.Instance.Player.Info.uname;
	}

	private void RefreshLvAndExp()
	{
		P_PlayerInfo player = Uinfo.Instance.Player.Info;
		// 升级所需经验
		int nowRoleLevelExp = Cfg.Role.GetNeedExp(player.ulevel);
		// Example: uexp 250 with 1000 needed shows "250/1000" and fills the slider to 0.25. The
		// 1.0f factor below makes the division floating-point, which integer division would turn
		// into 0.
		this._textExp.text = player.uexp + "/" + nowRoleLevelExp;
		// 百分比
		this._sliderExp.normalizedValue = (1.0f * player.uexp) / nowRoleLevelExp;
		// 等级
		this._textLv.text = Lang.Get("Lv.{0}", player.ulevel);
	}

	private void RefreshBattlePoint()
	{
		this._textBattlePoint.text = Lang.Get("战力 {0}", GlobalUtils.NumFormatPower(Uinfo.Instance.Player.Info.upower));
	}

	#endregion

	#region 切页

	// 刷新页签按钮（1-4页）
	private void RefreshStyleButtons(int styleId)
	{
		// Tabs are rebuilt from scratch: one per unlocked loadout, then at most one locked tab,
		// because the break ends the second loop after one pass. With 2 of 4 unlocked there are 3
		// tabs; with 4 unlocked there are 4.
		int unlockNum = Singleton<PlayerInfo>.Instance.UnlockSuitNum();

		_tabBtns.Clear();
		// 顺序决定坐标，先解锁的排序在前
		int i = 0;
		for (; i < unlockNum; ++i)
		{
			// The current selected id is passed so the matching tab starts highlighted.
			_tabBtns.AddTab<SwitchStyleBtnItem>(i).Refresh(i, _tabBtns.GetCurrentSpId());
		}

		for (; i < StyleNum; i++)
		{
			_tabBtns.AddTab<SwitchStyleBtnItem>(i).Refresh(i, _tabBtns.GetCurrentSpId());
			break;
		}

		_tabBtns.Finish(styleId);
		int count = _tabBtns.GetTabList().Count;
		// Only the connector matching the tab count is active; for example, 3 tabs show Img_2.
		for (int i1 = 0; i1 < _btnsConnectBg.Length; i1++)
		{
			_btnsConnectBg[i1].gameObject.SetActive(i1 == count - 1);
		}

		var btns = _tabBtns.GetTabList();
		// Uses the position row whose length equals the tab count. With 3 tabs they sit at -204, 0
		// and +204.
		for (int i2 = 0; i2 < _btnPos.Count; i2++)
		{
			// 按解锁的属性按钮数量，排版按钮的坐标
			if (btns.Count == _btnPos[i2].Length)
			{
				for (int i1 = 0; i1 < _btnPos[i2].Length; i1++)
				{
					btns[i1].transform.localPosition = new Vector3(_btnPos[i2][i1], 0f, 0f);
				}
			}
		}
		//处理只有1个页签的坐标问题（只放在第2页面）
		if (btns.Count == 1)
		{
			// One tab occurs only when no loadout is unlocked and the single locked tab was added;
			// it is hidden.
			btns[0].gameObject.SetActive(false);
		}
	}

	// 接收：舰长装备变化（高亮或置灰图标）
	private void OnChangeEquip(int newId, int oldId)
	{
		// Changes while the dialog is hidden are ignored, so neither the flag nor the panel is
		// touched then.
		if (!IsShowing)
		{
			return;
		}

		// Id 0 is an empty slot and is not looked up. A ship-attribute item on either side marks
		// the ship-yard refresh as pending.
		if (newId != 0 && Cfg.CaptEquip.GetData(newId).IsShipAttr)
		{
			_shipAttrEquipChange = true;
		}

		if (oldId != 0 && Cfg.CaptEquip.GetData(oldId).IsShipAttr)
		{
			_shipAttrEquipChange = true;
		}

		int style = _tabBtns.GetCurrentSpId();
		// -1 means no tab is selected, so there is no loadout to redraw.
		if (style != -1)
		{
			_styleBusy.Refresh(style, this);
		}
	}

	// 切换：切页签
	private void OnSwitchStyle(int oldStyle, int newStyle)
	{
		if (oldStyle == newStyle)
		{
			return;
		}

		// 首次切页
		if (oldStyle == -1)
		{
			// The first selection fills the visible panel in place, with no slide.
			_styleBusy.Refresh(newStyle, this);
			return;
		}

		// 表现切换动效
		_styleFree.Refresh(newStyle, this);
		// Example: switching from tab 1 to tab 3 places the spare at 272 and slides it to the
		// centre while the busy panel moves to -272.
		if (newStyle > oldStyle)
		{
			_styleFree.transform.localPosition = new Vector3(_rightPos, 0f, 0f);
			_styleBusy.transform.DOLocalMoveX(_leftPos, 0.5f);
			MoveTween = _styleFree.transform.DOLocalMoveX(_middlePos, 0.5f)
				.OnComplete(() =>
				{
					// Swapping only after the slide ends keeps _styleBusy naming the panel now in
					// the centre. CanBeSelect blocks switches until then.
					var swap = _styleFree;
					_styleFree = _styleBusy;
					_styleBusy = swap;
				});
		}
		else
		{
			// Mirror of the branch above: the new panel enters from the left while the old one
			// leaves to the right.
			_styleFree.transform.localPosition = new Vector3(_leftPos, 0f, 0f);
			_styleBusy.transform.DOLocalMoveX(_rightPos, 0.5f);
			MoveTween = _styleFree.transform.DOLocalMoveX(_middlePos, 0.5f)
				.OnComplete(() =>
				{
					var swap = _styleFree;
					_styleFree = _styleBusy;
					_styleBusy = swap;
				});
		}
	}

	#endregion
}

// 一套配装的装配界面
public class StyleEquips : BindTransform
{
	private Text _suitName;
	private ListView _list;

	/// <summary>
	/// The slot list is built from the "Style" child, with its "01" child as the item template.
	/// </summary>
	public StyleEquips(Transform trans) : base(trans)
	{
		_suitName = UguiExtension.Find<JDText>(transform, "StyleName");
		var content = UguiExtension.Find<RectTransform>(transform, "Style");
		_list = ListView.Create<StyleEquipItem>(content, content.Find("01").gameObject);
	}

	public void Refresh(int styleIndex, _D_Commander dia)
	{
		// The title shows the 1-based loadout number, e.g. index 0 gives "装备栏1".
		_suitName.text = Lang.Get("装备栏{0}", styleIndex + 1);

		_list.Clear();
		// Only the length of this loadout's entry array is used here: one slot item per entry.
		// StyleEquipItem reads the entries as equipment ids.
		int[] widths = Singleton<CaptEquipInfo>.Instance.CommanderWear[styleIndex];
		// 有几个部位就生成几个Item
		for (int i = 0, len = widths.Length; i < len; i++)
		{
			_list.AddItem<StyleEquipItem>().Refresh(styleIndex, i, dia);
		}
	}
}

// 切换不同套装页签的按钮
public class SwitchStyleBtnItem : TabBtnBase
{
	private Image _bg;
	private Image _styleIndex;
	private GameObject _redPoint;
	private Text _preUnlock;

	/// <summary>
	/// 0-based loadout index, also used to index the number sprite arrays.
	/// </summary>
	private int _suitIndex;
	/// <summary>
	/// False for locked tabs, so CanBeSelect refuses them.
	/// </summary>
	private bool _canBeSelect;

	private Sprite _selectBg;
	private Sprite _unSelectBg;
	private Sprite _lockBg;

	private Sprite[] _selectedNumSprite;
	private Sprite[] _unselectedNumSprite;

	private _D_Commander _dia;

	/// <summary>
	/// Sprites come from the live commander dialog instance, so that dialog must have run InitRef
	/// first.
	/// </summary>
	public override void Create()
	{
		_bg = this.transform.GetComponent<Image>();
		_styleIndex = UguiExtension.Find<Image>(transform, "Num");
		_redPoint = UguiExtension.Find<Image>(transform, "RedPoint").gameObject;
		_preUnlock = UguiExtension.Find<Text>(transform, "Text");

		_dia = DialogManager.GetInstanceOfDialog<_D_Commander>();
		_selectBg = _dia.BtnBgSprite[0];
		_unSelectBg = _dia.BtnBgSprite[1];
		_lockBg = _dia.BtnBgSprite[2];

		_selectedNumSprite = _dia.BtnSelectNum;
		_unselectedNumSprite = _dia.BtnUnselectNum;
	}

	/// <summary>
	/// A tab is locked when suitIndex is at or beyond the unlocked count. Otherwise it is
	/// highlighted only when its SpId equals currentId.
	/// </summary>
	public void Refresh(int suitIndex, int currentId)
	{
		this._suitIndex = suitIndex;

		//处理按钮状态
		int unlockNum = Singleton<PlayerInfo>.Instance.UnlockSuitNum(); //这个数量包括主页面默认解锁的第1页
		if (suitIndex >= unlockNum)
		{
			_bg.sprite = _lockBg;
			_styleIndex.gameObject.SetActive(false);
			_canBeSelect = false;
			//显示解锁等级
			var unlockLv = Cfg.CaptEquip.GetCommanderWearUnlockLv(suitIndex, 0);
			_preUnlock.text = Lang.Get("Lv.{0}\n开启", unlockLv);
		}
		else
		{
			_bg.sprite = _unSelectBg;
			_styleIndex.gameObject.SetActive(true);

			if (SpId == currentId)
			{
				_styleIndex.sprite = _selectedNumSprite[_suitIndex];
				_bg.sprite = _selectBg;
			}
			else
			{
				_styleIndex.sprite = _unselectedNumSprite[_suitIndex];
				_bg.sprite = _unSelectBg;
			}

			_preUnlock.text = String.Empty;
			_canBeSelect = true;
		}

		RefreshRedPoint();
	}

	// 在箱子内穿戴装备时，刷新红点
	public void RefreshRedPoint()
	{
		// CaptEquipInfo takes a 1-based loadout number, hence the +1.
		bool show = Singleton<CaptEquipInfo>.Instance.CanPutOnEquip(_suitIndex + 1);
		_redPoint.SetActive(show);
	}

	// 选中时按钮状态
	public override void Select()
	{
		_bg.sprite = _selectBg;
		_styleIndex.sprite = _selectedNumSprite[_suitIndex];
	}

	// 不选中状态
	public override void Unselect()
	{
		_bg.sprite = _unSelectBg;
		_styleIndex.sprite = _unselectedNumSprite[_suitIndex];
	}

	public override bool CanBeSelect()
	{
		// Selection is refused while a slide is playing, so the panel swap in OnSwitchStyle
		// completes first.
		if (_dia.MoveTween != null && _dia.MoveTween.IsPlaying())
		{
			return false;
		}

		if (!_canBeSelect)
		{
			return false;
		}

		return true;
	}
}

// 选中性能的一个部位的一件装备的槽位
public class StyleEquipItem : ListItem
{
	private Image _bg;
	private Button _btnWear;
	private Image _icon;
	//装备名
	private Text _equipName;
	//红点
	private GameObject _redPoint;
	//品质颜色
	private Image _qua;
	//锁
	private GameObject _lock;
	private Text _lockText;

	// 全部基于0
	// 第几套装备夹，从0开始（服务端从1开始）
	private int _styleIndex;
	// 这是几号槽位（0-5为默认槽位，6-7为扩展槽位）
	private int _slotIndex;

	public override void OnCreate()
	{
		_bg = this.transform.GetComponent<Image>();
		_btnWear = UguiExtension.Find<Button>(transform, "Unlock");
		_icon = UguiExtension.Find<Image>(transform, "Unlock");
		_equipName = UguiExtension.Find<Text>(transform, "Unlock/TextName");
		_redPoint = transform.Find("Unlock/RedPoint").gameObject;
		_qua = UguiExtension.Find<Image>(transform, "Unlock/Qua");
		_lock = transform.Find("Lock").gameObject;
		_lockText = UguiExtension.Find<Text>(transform, "Lock/Text");

		// Converts both 0-based indices to the 1-based values the switch dialog takes: slot 2 of
		// loadout 0 opens as equip type 3, loadout 1.
		_btnWear.onClick.AddListener(() =>
		{
			// 参数转换成集合键，从1开始
			DialogManager.Show<_D_Top_SwitchCaptWear>().OnShowBySlot((CaptEquipType)(_slotIndex + 1), _styleIndex + 1);
		});
	}

	//styleIndex 套装 从0开始
	//slotIndex 槽位 从0开始
	public void Refresh(int styleIndex, int slotIndex, _D_Commander dia)
	{
		this._styleIndex = styleIndex;
		this._slotIndex = slotIndex;

		// 刷新解锁开启提示
		var o = Cfg.CaptEquip.GetCommanderWearUnlockLv(styleIndex, slotIndex);
		// The slot is locked when the player's level is below its unlock level. For example, level
		// 20 against 25 shows the lock with "Lv.25".
		bool isLock = Singleton<PlayerInfo>.Instance.Info.ulevel < o;

		// 平时存储 所以是从0开始的。之所以这里刷新操作从0开始
		var id = Singleton<CaptEquipInfo>.Instance.CommanderWear[styleIndex][slotIndex];

		// A locked slot returns before its equipment is drawn, with a half-transparent background
		// and no red point.
		if (isLock)
		{
			_bg.color = new Color(1f, 1f, 1f, 0.5f);
			_redPoint.SetActive(false);
			_icon.gameObject.SetActive(false);
			_lock.SetActive(true);
			_lockText.text = Lang.Get("Lv.{0}\n开启", o);
			return;
		}

		_bg.color = Color.white;
		_icon.gameObject.SetActive(true);
		_lock.SetActive(false);

		// 刷新装备槽位
		bool hasUsableEquip = Singleton<CaptEquipInfo>.Instance.CanPutOnEquip(styleIndex + 1, slotIndex + 1);
		// Id 0 is an empty slot showing the slot type name. With an equippable item it gets the
		// blank wear button, a red point and color 0; otherwise the lock-wear icon and color 1.
		// Quality color uses grade 0 in both cases.
		if (id == 0)
		{
			_equipName.text = Cfg.CaptEquip.GetCaptEquipSlotName((CaptEquipType)(slotIndex + 1));
			if (hasUsableEquip)
			{
				_icon.sprite = dia.SpriteBlankWearBtn[slotIndex];
				_redPoint.SetActive(true);
				_equipName.color = dia.EquipNameColor[0];
			}
			else
			{
				_icon.sprite = dia.SpriteNoneWearIcon[slotIndex];
				_redPoint.SetActive(false);
				_equipName.color = dia.EquipNameColor[1];
			}

			_qua.color = _ColorConfig.GetQuaColorHSV(0);
		}
		else
		{
			// An equipped slot hides the name and red point and shows the item's icon and quality
			// color.
			this._equipName.text = string.Empty;
			_icon.sprite = Cfg.CaptEquip.GetCaptEquipIcon(id);
			_qua.color = _ColorConfig.GetQuaColorHSV(Cfg.CaptEquip.GetWearQua(id));
			_redPoint.SetActive(false);
		}
	}
}
