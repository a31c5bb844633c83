/*
 * Full-screen dialog that pages through free-recruit captains the player does not own yet and lets
 * the player recruit the one shown. OnShow builds _showCaptainId in ascending unlock-level order
 * and picks the starting captain; _index and _cid always point at the same entry and are moved
 * together by the arrow handlers and by the recruit callback. RefreshUi redraws the type, name,
 * description, formation, recruit state, portrait, skill icons and page dots from _cid. The skill
 * items are built once in InitRef; the entry animations start only in OnShow, and OnClose kills
 * the arrow tweens and clears skill selection.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_CaptainRecruit : Dialog
{
	/// <summary>
	/// Target local positions for the skill items in DoSkillItemsAnime: item j moves from the
	/// origin to entry j.
	/// </summary>
	private readonly Vector2[] _posFor2Skills = new Vector2[]
													{
														new Vector2(-300, 0),
														new Vector2(300, 0)
													};

	/// <summary>
	/// Ids of unowned free captains, sorted by unlock level; it shrinks as captains are recruited,
	/// and _cid is always _showCaptainId[_index].
	/// </summary>
	private readonly List<int> _showCaptainId = new List<int>();
	private Text _textCaptainType;
	private Image _iconCaptainType;

	private Image _leftArrow;
	private Image _rightArrow;
	private Button _btnLeftCaptain;
	private Button _btnRightCaptain;
	private List<_CaptSkillItem> _listCaptainSkills;

	private Text _textCaptainName;
	private Button _formationBtn;
	private Image _formationImg;
	private JDText _textFormation;
	private HorizontalLayoutGroup _sectLayout;
	/// <summary>
	/// Set in RefreshLockUi from _cid; it chooses the formation icon and whether the formation
	/// button can be clicked.
	/// </summary>
	private int _sectId;
	/// <summary>
	/// One page dot per slot; only the first _showCaptainId.Count of them are shown.
	/// </summary>
	private Image[] _listSelectPoint;
	private Text _textCaptainDesc;
	private Text _textRecruitCondition;
	private Button _btnRecruit;
	private Text _recruitText;
	/// <summary>
	/// Seconds for each skill item's fade-in and slide.
	/// </summary>
	private float _tweenTime = 0.4f;
	/// <summary>
	/// Seconds for each half of an arrow pulse, so one full cycle from 0.4 alpha to 1 and back
	/// lasts 4 seconds.
	/// </summary>
	private readonly int _arrowTweenTime = 2;
	private GameObject _objHeroRoot;
	private GameObject _objInfoRoot;
	private Canvas _canvasInfo;
	private Canvas _canvasHero;
	private _CaptainStand _captainStand;

	private int _cid;
	private int _index;

	/// <summary>
	/// Kept so StopArrowAnime can kill the looping pulses when the dialog closes.
	/// </summary>
	private Tween _tweenLeftArrow;
	private Tween _tweenRightArrow;

	protected override void InitRef()
	{
		_iconCaptainType = transform.Find<Image>("Hero/FrontPanel/RightInf/CaptainType/TypeIcon");
		_textCaptainType = transform.Find<JDText>("Hero/FrontPanel/RightInf/CaptainType/TypeName");

		_objHeroRoot = transform.Find("Hero").gameObject;
		_objInfoRoot = transform.Find("Inf").gameObject;

		_textCaptainName = transform.Find<Text>("Hero/FrontPanel/Lv_02/TextName");

		_textRecruitCondition = transform.Find<JDText>("Inf/IntroPanel/Condition");
		_textCaptainDesc = transform.Find<JDText>("Inf/IntroPanel/Desc");

		_btnRecruit = transform.Find<Button>("Inf/IntroPanel/BtnRecruit");
		_recruitText = transform.Find<Text>("Inf/IntroPanel/BtnRecruit/Text");

		// The two canvases are reordered in OnChangeCanvasSortingOrder so the hero panel and info
		// panel draw in a fixed order.
		_canvasInfo = _objInfoRoot.transform.GetComponent<Canvas>();
		_canvasHero = _objHeroRoot.transform.Find<Canvas>("FrontPanel");

		_captainStand = new _CaptainStand(transform.Find("Hero/ImageCommander"), this);

		var formationBtn = transform.Find<Button>("Hero/FrontPanel/Formation").gameObject;
		_formationBtn = formationBtn.GetComponent<Button>();
		_sectLayout = formationBtn.GetComponent<HorizontalLayoutGroup>();
		_textFormation = formationBtn.transform.Find<JDText>("Text");
		_formationImg = formationBtn.transform.Find<Image>("icon");

		//技能
		_listCaptainSkills = new List<_CaptSkillItem>();
		// One _CaptSkillItem is built for each child of Inf/Skill, so the number of skill slots
		// comes from the layout.
		Transform skillTargetTras = transform.Find("Inf/Skill");
		int jo = skillTargetTras.childCount;
		for (int io = 0; io < jo; io++)
		{
			// On a skill click: opens the tip dialog for (cid, sid), hands it an action that
			// clears every item's selection mark, then marks only the items whose skill id equals
			// sid.
			var item = new _CaptSkillItem(skillTargetTras.GetChild(io),
				(cid, sid) =>
				{
					DialogManager.Show<_D_Top_CaptainSkillTip>().Init(() =>
																		{
																			for (int k = 0; k < _listCaptainSkills.Count; k++)
																			{
																				_listCaptainSkills[k].SetSelected(0);
																			}
																		}).Show(cid, sid);

					for (int j = 0; j < _listCaptainSkills.Count; j++)
					{
						_listCaptainSkills[j].SetSelected(sid);
					}
				});

			_listCaptainSkills.Add(item);
		}

		_leftArrow = transform.Find<Image>("Hero/Image/Button_02");
		_rightArrow = transform.Find<Image>("Hero/Image/Button_01");
		_btnLeftCaptain = _leftArrow.GetComponent<Button>();
		_btnRightCaptain = _rightArrow.GetComponent<Button>();

		// GetComponentsInChildren skips inactive objects by default and includes an Image on
		// Hero/Point itself, so the dot array depends on the state of the layout at this point.
		_listSelectPoint = transform.Find("Hero/Point").GetComponentsInChildren<Image>();

		_captainStand = new _CaptainStand(transform.Find("Hero/ImageCommander"), this);
	}

	public override bool IsFullScreen()
	{
		return true;
	}

	protected override void OnCreate()
	{
		InitButtons();
		InitEvents();
	}

	private void InitEvents()
	{
	}

	private void InitButtons()
	{
		_btnRecruit.onClick.AddListener(()=>{
			// After a recruit succeeds, the captain leaves the list. With list [a,b,c] and _index
			// 2, recruiting c leaves [a,b] and the clamp moves _index to 1 (b); recruiting a at
			// index 0 keeps index 0, which is now b. The dialog closes when the list is empty.
			Singleton<CaptainInfo>.Instance.SummonCaptain(_cid, delegate{
				_showCaptainId.Remove(_cid);
				var count = _showCaptainId.Count;
				if (count == 0)
				{
					Close();
					return;
				}
				_index = Mathf.Clamp(_index, 0, count - 1);
				_cid = _showCaptainId[_index];
				RefreshUi();
			});
		});
		_formationBtn.onClick.AddListener(() =>
												{
													// Null when the captain has no formation; the click
													// then does nothing.
													var sectAndpage = Cfg.CaptSect.GetSectIdByCaptain(_cid);
													if (sectAndpage != null)
													{
														DialogManager.Show<_D_SectStrategy>().ShowType(sectAndpage);
													}
												});
		_btnLeftCaptain.onClick.AddListener(OnDragToLeft);
		_btnRightCaptain.onClick.AddListener(OnDragToRight);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	//显示界面
	public void OnShow(int captainId = 0)
	{
		// Maps each free captain id to its unlock level; RefreshLockUi reads the same map.
		var all = Cfg.Captain.GetFreeCaptainData();
		var keys = all.Keys.ToList();
		// Sorts ascending by unlock level: {7:20, 3:10} gives [3, 7].
		keys.Sort((l, r) => all[l] - all[r]);
		var ownedCaptains = Singleton<CaptainInfo>.Instance.CaptainDic;

		_showCaptainId.Clear();
		foreach (var t in keys)
		{
			// Captains the player already owns are skipped.
			if (!ownedCaptains.ContainsKey(t))
			{
				_showCaptainId.Add(t);
			}
		}

		// With nothing to recruit, the dialog alerts and closes before any UI refresh or
		// animation.
		if (_showCaptainId.Count <= 0)
		{
			Alert.Ok(Lang.Get("暂无可招募舰长"));
			Close();
			return;
		}

		_index = 0;
		_cid = _showCaptainId[0];

		// captainId defaults to 0; any id not in the list falls back to the first entry.
		if (_showCaptainId.Contains(captainId))
		{
			_index = _showCaptainId.IndexOf(captainId);
			_cid = captainId;
		}
		RefreshUi();
		// The animations start only here and not in RefreshUi, so paging does not replay them.
		DoSkillItemsAnime();
		DoArrowAnime();
	}

	public override void OnChangeCanvasSortingOrder(int zorder)
	{
		// The info canvas sits one step above the hero canvas.
		_canvasHero.sortingOrder = zorder + 3;
		_canvasInfo.sortingOrder = zorder + 4;
	}

	private void RefreshSelectPoint()
	{
		int newCount = _showCaptainId.Count;
		int count = _listSelectPoint.Length;
		for (var index = 0; index < count; index++)
		{
			Image image = _listSelectPoint[index];
			image.gameObject.SetActive(index < newCount);
			// The current page uses a different button sprite from the other dots.
			image.sprite = JDResources.Load<Sprite>("Button/"+(index == _index ? "btn_217" : "btn_216"));
		}
	}

	/// <summary>
	/// Redraws everything for _cid and clears skill selection, so a mark from the previous captain
	/// does not remain.
	/// </summary>
	public void RefreshUi()
	{
		RefreshLockUi(_cid);
		SetCaptainStand(_cid);
		RefreshSkills();
		RefreshSelectPoint();
		for (var j = 0; j < _listCaptainSkills.Count; j++)
		{
			_listCaptainSkills[j].SetSelected(0);
		}
	}

	//舰长立绘
	private void SetCaptainStand(int cid)
	{
		_captainStand.SetCaptainStand(cid);
	}

	//是否解锁
	private void RefreshLockUi(int cid)
	{
		var captainCfg = Cfg.Captain.GetCaptainData(cid);

		RefreshCaptainType();
		//舰长名
		_textCaptainName.text = captainCfg.name;
		_textCaptainDesc.text = Cfg.Captain.GetCaptainDesc(_cid);

		//阵法
		_sectId = Cfg.CaptSect.GetSectId(_cid);
		_textFormation.text = Cfg.CaptSect.GetSectNameByCid(_cid);
		// The label is widened to its preferred width plus 2, and the layout is then recalculated
		// so the icon and text group fits the new name.
		_textFormation.rectTransform.sizeDelta = new Vector2(_textFormation.preferredWidth + 2, _textFormation.rectTransform.sizeDelta.y);
		// The sect icon is shown and tinted only for a sect the config knows.
		if (Cfg.CaptSect.ContainSect(_sectId))
		{
			_formationImg.gameObject.SetActive(true);
			_formationImg.sprite = Cfg.CaptSect.GetSectSprite(_sectId);
			_formationImg.color = new Color(0.3529411764705882f, 0.8705882352941176f, 1, 1);
		}
		else
		{
			_formationImg.gameObject.SetActive(false);
		}
		_sectLayout.CalculateLayoutInputHorizontal();
		var openSectTypes = Cfg.CaptSect.GetOpenSectTypes();
		// The formation button works only when the unlock check with id 40 passes and this sect's
		// type is among the open ones.
		if (Cfg.IconOpen.IsUnlock(40) && openSectTypes.Contains(_sectId))
		{
			_formationBtn.interactable = true;
		}
		else
		{
			_formationBtn.interactable = false;
		}

		//解锁Or未解锁
		var unlockLv = Cfg.Captain.GetFreeCaptainData()[_cid];

		_textRecruitCondition.text = Lang.Get("指挥官 Lv.{0} 即可招募", unlockLv);

		// Recruit is enabled when the player's level is at least the unlock level; otherwise the
		// button is disabled and its label is drawn at half alpha.
		if (Singleton<PlayerInfo>.Instance.Info.ulevel >= unlockLv)
		{
			_btnRecruit.interactable = true;
			_recruitText.color = Color.white;
		}
		else
		{
			_btnRecruit.interactable = false;
			_recruitText.color = new Color(1, 1, 1, 0.5f);
		}
	}

	private void RefreshCaptainType()
	{
		// ship_type is used directly as an index into ShipTypeIcon.
		var type = Cfg.Captain.GetCaptainData(_cid).ship_type;
		_iconCaptainType.sprite = SpriteConfig.ShipTypeIcon[type];
		_textCaptainType.text = Lang.Get("{0}舰长", Cfg.Ship.GetShipTypeNameByType(type));
		_textCaptainType.rectTransform.sizeDelta =  new Vector2(_textCaptainType.preferredWidth, _textCaptainType.rectTransform.sizeDelta.y);
	}

	//刷新技能
	private void RefreshSkills()
	{
		// Slots beyond the number of normal skills get id 0, which hides them in
		// _CaptSkillItem.Refresh.
		var normalSklIds = Cfg.Captain.GetCaptainNormalSkill(_cid, 0).Keys.ToList();
		int count = _listCaptainSkills.Count;
		for (var index = 0; index < count; index++)
		{
			var skillItem = _listCaptainSkills[index];
			var sId = normalSklIds.Count > index ? normalSklIds[index] : 0;
			skillItem.Refresh(_cid, sId);
		}
	}

	private void DoSkillItemsAnime()
	{
		_CaptSkillItem item = _listCaptainSkills[_listCaptainSkills.Count - 1];
		var posArray = _posFor2Skills;
		var count = _listCaptainSkills.Count;
		for (var j = 0; j < count; j++)
		{
			_CaptSkillItem skillItem = _listCaptainSkills[j];
			// Earlier tweens are killed without completing, so each item starts again from the
			// origin at alpha 0 instead of stacking tweens.
			skillItem.transform.DOKill(false);
			skillItem.Group.DOKill(false);

			skillItem.transform.localPosition = Vector3.zero;
			skillItem.Group.alpha = 0;

			skillItem.Group.DOFade(1, _tweenTime);
			skillItem.transform.DOLocalMove(posArray[j], _tweenTime);
		}
	}

	private void DoArrowAnime()
	{
		_leftArrow.color = new Color(1, 1, 1, 0.4f);
		// The sequence fades to 1 and back to 0.4, and SetLoops(-1) repeats it until
		// StopArrowAnime kills it.
		_tweenLeftArrow = DOTween.Sequence().Append(_leftArrow.DOFade(1, _arrowTweenTime)).Append(_leftArrow.DOFade(0.4f, _arrowTweenTime));
		_tweenLeftArrow.SetLoops(-1);

		_rightArrow.color = new Color(1, 1, 1, 0.4f);
		_tweenRightArrow = DOTween.Sequence().Append(_rightArrow.DOFade(1, _arrowTweenTime)).Append(_rightArrow.DOFade(0.4f, _arrowTweenTime));
		_tweenRightArrow.SetLoops(-1);
	}

	private void StopArrowAnime()
	{
		// Kill(false) stops the tweens without jumping them to their end values.
		_tweenLeftArrow.Kill(false);
		_tweenRightArrow.Kill(false);

		_tweenLeftArrow = null;
		_tweenRightArrow = null;
	}

	private void OnDragToRight()
	{
		// Wraps around: with 3 captains, index 2 goes to 0.
		if (_index == _showCaptainId.Count - 1)
		{
			_index = 0;
		}
		else
		{
			_index++;
		}
		_cid = _showCaptainId[_index];
		RefreshUi();
	}

	private void OnDragToLeft()
	{
		// Wraps around: index 0 goes to the last captain.
		if (_index == 0)
		{
			_index = _showCaptainId.Count - 1;
		}
		else
		{
			_index--;
		}
		_cid = _showCaptainId[_index];
		RefreshUi();
	}

	private void CloseSkillTips()
	{
		int count = _listCaptainSkills.Count;
		for (var j = 0; j < count; j++)
		{
			_listCaptainSkills[j].SetSelected(0);
		}
	}

	protected override void OnClose()
	{
		// Arrow tweens are killed so they do not keep looping after the dialog closes.
		StopArrowAnime();
		CloseSkillTips();
	}

	public void ShowSkillTip(int cid, int skillId)
	{
	}
}

/// <summary>
/// One skill icon with three ways to fill it. OnClick passes (cid, skillId) when a captain id is
/// set; in boss mode _cid is 0 and it passes (skillId, _qua) through the same callback.
/// </summary>
public class _CaptSkillItem
{
	private readonly Image _imgSkill;
	private readonly Button _btnOnClick;
	private readonly GameObject _maxTag;
	public CanvasGroup Group;
	private readonly GameObject _objUnlockLvBack;
	private readonly GameObject _objSelectedTag;
	private readonly System.Action<int, int> _callback;

	private int _cid;
	private int _skillId;
	/// <summary>
	/// Quality chosen by the last refresh mode; OnClick passes it only in boss mode.
	/// </summary>
	private int _qua;
	public Transform transform;

	/// <summary>
	/// None when the slot is hidden; Preview when a preview mode filled it.
	/// </summary>
	public CaptainSkillStatus Status;

	public _CaptSkillItem(Transform trans, System.Action<int, int> callback)
	{
		transform = trans;
		_maxTag = transform.Find("TaskIcon/MaxTag").gameObject;
		_imgSkill = transform.Find<Image>("TaskIcon/Mask/Icon");

		Group = transform.GetComponent<CanvasGroup>();
		_btnOnClick = transform.GetComponent<Button>();
		_objUnlockLvBack = transform.Find("TaskIcon/Mask/Image").gameObject;
		_objSelectedTag = transform.Find("TaskIcon/Selected").gameObject;
		_btnOnClick.onClick.AddListener(OnClick);
		_callback = callback;
	}

	public void Refresh(int cid, int skillId)
	{
		_cid = cid;
		_skillId = skillId;

		// A skill id of 0 hides the item; because its _skillId is 0, a later SetSelected(0) marks
		// it, but the mark stays hidden.
		if (skillId == 0)
		{
			Status = CaptainSkillStatus.None;
			transform.gameObject.SetActive(false);
			return;
		}

		transform.gameObject.SetActive(true);
		var captainInfo = MainContext.GetModule<CaptainInfo>();
        var captCfg = Cfg.Captain;
		_imgSkill.sprite = captCfg.GetCaptainSkillSprite(skillId);

		// Only an unowned captain puts the item into preview with its max quality; for an owned
		// captain, Status, _qua and the tags keep their earlier values.
		if (!captainInfo.CaptainDic.ContainsKey(cid))
		{
			Status = CaptainSkillStatus.Preview;

			_qua = Cfg.Captain.GetCaptainQuaMax(_cid);
			_maxTag.SetActive(true);
			_objUnlockLvBack.SetActive(false);
		}
	}

	/// <summary>
	/// Same as Refresh, except preview is set whatever the ownership, and quality is the skill's
	/// own maximum for this captain.
	/// </summary>
	public void RefreshReview(int cid, int skillId)
	{
		_cid = cid;
		_skillId = skillId;

		if (skillId == 0)
		{
			Status = CaptainSkillStatus.None;
			transform.gameObject.SetActive(false);
			return;
		}

		transform.gameObject.SetActive(true);
		var captainInfo = MainContext.GetModule<CaptainInfo>();
		var captCfg = Cfg.Captain;
		_imgSkill.sprite = captCfg.GetCaptainSkillSprite(skillId);

		Status = CaptainSkillStatus.Preview;

		// Quality here comes per skill, while Refresh uses the captain's overall maximum.
		_qua = Cfg.Captain.GetSkillMaxQua(_cid, skillId);
		_maxTag.SetActive(true);
		_objUnlockLvBack.SetActive(false);
	}

	//review boss
	public void RefresBossMode(int skillId, int qua)
	{
		// Setting _cid to 0 is what makes OnClick take the boss branch.
		_cid = 0;
		_skillId = skillId;

		if (skillId == 0)
		{
			Status = CaptainSkillStatus.None;
			transform.gameObject.SetActive(false);
			return;
		}

		transform.gameObject.SetActive(true);
		var captainInfo = MainContext.GetModule<CaptainInfo>();
		var captCfg = Cfg.Captain;
		_imgSkill.sprite = captCfg.GetCaptainSkillSprite(skillId);

		Status = CaptainSkillStatus.Preview;
		_qua = qua;
		_maxTag.SetActive(true);
		_objUnlockLvBack.SetActive(false);
	}

	private void OnClick()
	{
		// For example, skill 12 of captain 5 calls back (5, 12); boss skill 12 at quality 3 calls
		// back (12, 3). Skill id 0 or no callback does nothing.
		if (_skillId!=0 && _cid != 0 && _callback != null)
		{
			_callback(_cid, _skillId);
		}
		else if ( _skillId!=0 && _cid == 0 && _callback != null)
		{
			_callback(_skillId, _qua);
		}
	}

	public void SetSelected(int selectSid)
	{
		// Passing 0 clears the mark on every item whose skill id is non-zero.
		_objSelectedTag.SetActive(selectSid == _skillId);
	}
}
