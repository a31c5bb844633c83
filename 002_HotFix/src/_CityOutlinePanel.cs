/*
 * Drives the main-city outline panel. Awake finds each sub-item and the base-switch widgets under
 * "Main". OnCreate must run after Awake: it initialises each sub-item, wires button clicks and
 * event-center listeners, then sets Inited. Refresh updates every sub-item and the base buttons,
 * which end by recomputing the per-base red points. OpenOutline and HideOutline slide "Main"
 * between two x positions with a DOTween tween, and _openState makes repeated calls no-ops. A
 * guide highlight on the fourth base button is added by AddEffectToSwitchDeadStarBtn and removed
 * when that button is clicked.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 主城大纲
/// </summary>
public class _CityOutlinePanel : JDBehaviour
{
	/// <summary>
	/// Scene names by base id 0..3. A click on base button i passes _strBaseNames[i] to
	/// SwitchScene, so this order must match the button lists.
	/// </summary>
	private readonly string[] _strBaseNames = new string[]
	{
		"City", "Asteroid", "Moon", "DeadStar"
	};
	/// <summary>
	/// Index 0 colours an unlocked base that is not current; index 1 (yellow) marks the current
	/// base.
	/// </summary>
	private readonly Color[] _baseTextColor = new Color[]
	{
			Color.white,
			new Color(1.000f, 1.000f, 0.300f)
	};

	/// <summary>
	/// Local x of _main when fully open and when hidden. _moveTime is the duration of a
	/// full-distance slide; partial slides scale it down.
	/// </summary>
	private readonly int _openPosX = -75;
	private readonly int _hidePosX = -720;
	private readonly float _moveTime = 0.3f;
	/// <summary>
	/// Starts as open, so the first OpenOutline call only plays its sound and returns.
	/// </summary>
	private int _openState = 1; //1:area01(open), 0:area00(hide)

	/// <summary>
	/// Kept so a running slide can be killed before the opposite slide starts.
	/// </summary>
	private Tween _tweenOpenClose;

	private OutlineConstructItem _normalBuildingTeam;

	public OutlineConstructItem NormalBuildingTeam
	{
		get => _normalBuildingTeam;
		private set => _normalBuildingTeam = value;
	}

	private OutlineConstructItem _businessBuildingTeam;

	public OutlineConstructItem BusinessBuildingTeam
	{
		get => _businessBuildingTeam;
		private set => _businessBuildingTeam = value;
	}

	private OutlineTaxRobotItem _taxRobot;

	public OutlineTaxRobotItem TaxRobot
	{
		get => _taxRobot;
		private set => _taxRobot = value;
	}

	private OutlineTechRobotItem _techRobot;

	public OutlineTechRobotItem TechRobot
	{
		get => _techRobot;
		private set => _techRobot = value;
	}

	private OutlineTechItem _techTeam;

	public OutlineTechItem TechTeam
	{
		get => _techTeam;
		private set => _techTeam = value;
	}

	private OutlineSoldierItem _soldierTeam1;

	public OutlineSoldierItem SoldierTeam1
	{
		get => _soldierTeam1;
		private set => _soldierTeam1 = value;
	}

	private OutlineSoldierItem _soldierTeam2;

	public OutlineSoldierItem SoldierTeam2
	{
		get => _soldierTeam2;
		private set => _soldierTeam2 = value;
	}

	private OutlineSoldierItem _soldierTeam3;

	public OutlineSoldierItem SoldierTeam3
	{
		get => _soldierTeam3;
		private set => _soldierTeam3 = value;
	}

	private OutlineWorkShopItem _matProduce;

	public OutlineWorkShopItem MatProduce
	{
		get => _matProduce;
		private set => _matProduce = value;
	}

	private OutlineShipYardItem _shipyardMonst;

	public OutlineShipYardItem ShipyardMonst
	{
		get => _shipyardMonst;
		private set => _shipyardMonst = value;
	}

	private OutlineAutoBuildItem _autoBuildingTeam;

	public OutlineAutoBuildItem AutoBuildingTeam
	{
		get => _autoBuildingTeam;
		private set => _autoBuildingTeam = value;
	}

	/// <summary>
	/// All five lists are indexed by base id 0..3 in the same order, and RefreshSwitchBaseButton
	/// and RefreshBaseBtnRedPoint rely on that.
	/// </summary>
	private List<Button> _btnBaseSwitch, _btnLockBaseSwitch;
	private List<Image> _imgBaseSwitch;
	private List<Text> _textBaseSwitch;
	private List<GameObject> _objBaseSwitchRedPoint;

	private Transform _main;

	private Button _btnClose;

	/// <summary>
	/// Set in Awake; if several panels awake, the last one wins.
	/// </summary>
	private static _CityOutlinePanel _instance;

	public static _CityOutlinePanel Instance { get { return _instance; } private set { _instance = value; } }

	/// <summary>
	/// Lets RemoveEffectFromSwitchDeadStarBtn skip the effect lookup unless a highlight was added.
	/// </summary>
	private bool _isShowingGuideEff = false; //标记当前是否已经给死星按钮添加了引导特效
	private Button _switchDeadStarBtn; //死星按钮

	private bool _inited;

	public bool Inited { get => _inited; private set => _inited = value; }

	public override void Awake()
	{
		Instance = this;

		#region normalBuild

		// Each sub-item is built from a fixed child path and cast back to its concrete type. Its
		// data setup waits until OnCreate.
		NormalBuildingTeam = (OutlineConstructItem)new OutlineConstructItem()
			.Init(transform.Find("Main/BuildingPart/Layout/A"));
		BusinessBuildingTeam = (OutlineConstructItem)new OutlineConstructItem()
			.Init(transform.Find("Main/BuildingPart/Layout/B"));
		AutoBuildingTeam = (OutlineAutoBuildItem)new OutlineAutoBuildItem()
			.Init(transform.Find("Main/BuildingPart/Layout/C"));
		TaxRobot = (OutlineTaxRobotItem)new OutlineTaxRobotItem()
			.Init(transform.Find("Main/BuildingPart/Layout/D"));

		#endregion

		TechTeam = (OutlineTechItem)new OutlineTechItem()
			.Init(transform.Find("Main/TechPart/Layout/A"));

		TechRobot = (OutlineTechRobotItem)new OutlineTechRobotItem()
			.Init(transform.Find("Main/TechPart/Layout/B"));

		SoldierTeam1 = (OutlineSoldierItem)new OutlineSoldierItem()
			.Init(transform.Find("Main/ProducePart/Layout/A"));

		SoldierTeam2 = (OutlineSoldierItem)new OutlineSoldierItem()
			.Init(transform.Find("Main/ProducePart/Layout/B"));
		SoldierTeam3 = (OutlineSoldierItem)new OutlineSoldierItem()
			.Init(transform.Find("Main/ProducePart/Layout/C"));
		MatProduce = (OutlineWorkShopItem)new OutlineWorkShopItem()
			.Init(transform.Find("Main/ProducePart/Layout/D"));

		ShipyardMonst = (OutlineShipYardItem)new OutlineShipYardItem()
			.Init(transform.Find("Main/ShpYardPart/Layout/A"));

		//switch base
		_btnBaseSwitch = new List<Button>()
		{
			transform.Find<Button>("Main/BaseBtn/Layout/Button_01", true),
			transform.Find<Button>("Main/BaseBtn/Layout/Button_04", true),
			transform.Find<Button>("Main/BaseBtn/Layout/Button_03", true),
			transform.Find<Button>("Main/BaseBtn/Layout/Button_02", true),
		};

		//死星切换按钮
		_switchDeadStarBtn = _btnBaseSwitch[3];

		// Locked twins of the switch buttons. Both lists follow base-id order rather than
		// child-name order, so base 3 is Button_02. For each base, RefreshSwitchBaseButton shows
		// at most one of the pair.
		_btnLockBaseSwitch = new List<Button>()
		{
			transform.Find<Button>("Main/BaseBtn/Layout/Button_01_01", true),
			transform.Find<Button>("Main/BaseBtn/Layout/Button_04_01", true),
			transform.Find<Button>("Main/BaseBtn/Layout/Button_03_01", true),
			transform.Find<Button>("Main/BaseBtn/Layout/Button_02_01", true),
		};

		// Image, label and red-point object are taken from the switch button with the same index,
		// so the lists stay aligned.
		_imgBaseSwitch = new List<Image>()
		{
			_btnBaseSwitch[0].GetComponent<Image>(),
			_btnBaseSwitch[1].GetComponent<Image>(),
			_btnBaseSwitch[2].GetComponent<Image>(),
			_btnBaseSwitch[3].GetComponent<Image>(),
		};
		_textBaseSwitch = new List<Text>()
		{
			_btnBaseSwitch[0].transform.Find<Text>("Text", true),
			_btnBaseSwitch[1].transform.Find<Text>("Text", true),
			_btnBaseSwitch[2].transform.Find<Text>("Text", true),
			_btnBaseSwitch[3].transform.Find<Text>("Text", true),
		};
		_objBaseSwitchRedPoint = new List<GameObject>()
		{
			_btnBaseSwitch[0].transform.Find("corner").gameObject,
			_btnBaseSwitch[1].transform.Find("corner").gameObject,
			_btnBaseSwitch[2].transform.Find("corner").gameObject,
			_btnBaseSwitch[3].transform.Find("corner").gameObject,
		};

		// _main is the sliding root that the open and hide tweens move and toggle.
		_main = transform.Find("Main");
		_btnClose = transform.FindButton("Main/Button", true);
	}

	public void OnCreate()
	{
		// The index argument picks which building team the item shows (0 or 1 here, 1..3 for the
		// soldier teams below).
		NormalBuildingTeam.InitBuildingTeam(0);
		BusinessBuildingTeam.InitBuildingTeam(1);
		TaxRobot.InitTaxRobot();
		TechTeam.InitTechTeam();
		TechRobot.InitTechRobot();

		SoldierTeam1.InitSoldierTeam(1);
		SoldierTeam2.InitSoldierTeam(2);
		SoldierTeam3.InitSoldierTeam(3);
		MatProduce.InitMatTeam();
		ShipyardMonst.InitShipYardMonst();
		AutoBuildingTeam.InitAutoBuild();
		
		for (int baseId = 0, len = _btnBaseSwitch.Count; baseId < len; baseId++)
		{
			// A for loop shares one variable across iterations. Without this copy, every listener
			// would see the final value 4 and index past the arrays.
			var tmp = baseId;
			_btnBaseSwitch[baseId].onClick.AddListener(() =>
			{
				//用户点击切换据点时移除蒙版效果
				if (tmp == 3)
				{
					RemoveEffectFromSwitchDeadStarBtn();
				}
				// The scene switch happens first, so RefreshSwitchBaseButton reads the new current
				// base when it recolours the buttons.
				_GameSceneManager.Instance.SwitchScene(_strBaseNames[tmp]);
				RefreshSwitchBaseButton();
			});
		}

		for (int baseId = 0, len = _btnLockBaseSwitch.Count; baseId < len; baseId++)
		{
			var tmp = baseId;
			_btnLockBaseSwitch[baseId].onClick.AddListener(() =>
			{
				// Clicking a locked base only explains how to unlock it, using that base's name.
				MessageManager.Show(Lang.Get("本分页可跳转至{0}，请先收集战舰残骸并改造成{0}",
					GameText.GetBaseName(tmp)));
			});
		}

		// Wreckage changes can reform or reveal a base, so the buttons are rebuilt, not just the
		// red points.
		EventCenter.Instance.UpdateWreckage.AddListener(RefreshSwitchBaseButton);
		RefreshSwitchBaseButton();

		// Construction, production and speed-up events only change red points, so these listeners
		// skip the sub-item refresh.
		EventCenter.Instance.ConstructingStart.AddListener(teamInfo => RefreshBaseBtnRedPoint());
		EventCenter.Instance.ConstructingFinish.AddListener(teamInfo => RefreshBaseBtnRedPoint());

		EventCenter.Instance.ProduceStart.AddListener((type, pItem) => RefreshBaseBtnRedPoint());
		EventCenter.Instance.ProduceFinish.AddListener((type, pItem) => RefreshBaseBtnRedPoint());
		EventCenter.Instance.ProduceDisappear.AddListener((type, pItem) => RefreshBaseBtnRedPoint());

		EventCenter.Instance.ProduceFreeSpeedUp.AddListener(time => RefreshBaseBtnRedPoint());
		EventCenter.Instance.BuildOtherSpeedUp.AddListener(time => RefreshBaseBtnRedPoint());
		EventCenter.Instance.BuildVipSpeedUp.AddListener(time => RefreshBaseBtnRedPoint());

		EventCenter.Instance.BuildingTeamUpdate.AddListener(RefreshBaseBtnRedPoint);

		// Any scene switch runs the full Refresh, including the base buttons.
		EventCenter.Instance.SceneSwitch.AddListener((oldScene, nesScene) => Refresh());

		_btnClose.onClick.AddListener(() =>
		{
			HideOutline(false);
		});
		// Set last, so Inited is true only once every listener is attached.
		Inited = true;
	}

	public void Refresh()
	{
		NormalBuildingTeam.Update();
		BusinessBuildingTeam.Update();
		TaxRobot.Update();
		TechTeam.Update();
		TechRobot.Update();

		SoldierTeam1.Update();
		SoldierTeam2.Update();
		SoldierTeam3.Update();
		MatProduce.Update();

		// The shipyard item is refreshed through UpdateShipShield rather than Update.
		ShipyardMonst.UpdateShipShield();
		AutoBuildingTeam.Update();
		RefreshSwitchBaseButton();
	}

	/// <summary>
	/// Base 0 is always unlocked; other bases need IsReformed. A locked base still shows its locked
	/// button if IsVisible is true, and otherwise both buttons are hidden. For example, base 2
	/// visible but not reformed shows only Button_03_01.
	/// </summary>
	private void RefreshSwitchBaseButton()
	{
		// The base-type enum is cast to int and compared with list indices, so its values must
		// equal base ids.
		var currentBase = (int)_GameSceneManager.Instance.GetCurrentBaseType();
		for (int baseId = 0, len = _btnBaseSwitch.Count; baseId < len; baseId++)
		{
			bool isUnlock = true;
			if (baseId > 0)
			{
				isUnlock = Singleton<WreckageInfo>.Instance.IsReformed(baseId);
			}
			if (isUnlock)
			{
				if (baseId == currentBase)
				{
					_imgBaseSwitch[baseId].sprite = _CityOutline._spriteBaseBtn[baseId];
					_textBaseSwitch[baseId].color = _baseTextColor[1];
				}
				else
				{
					_imgBaseSwitch[baseId].sprite = _CityOutline._spriteFreeBaseBtn[baseId];
					_textBaseSwitch[baseId].color = _baseTextColor[0];
				}
				_btnBaseSwitch[baseId].gameObject.SetActive(true);
				_btnLockBaseSwitch[baseId].gameObject.SetActive(false);
			}
			else if (Singleton<WreckageInfo>.Instance.IsVisible(baseId))
			{
				_btnBaseSwitch[baseId].gameObject.SetActive(false);
				_btnLockBaseSwitch[baseId].gameObject.SetActive(true);
			}
			else
			{
				_btnBaseSwitch[baseId].gameObject.SetActive(false);
				_btnLockBaseSwitch[baseId].gameObject.SetActive(false);
			}
		}

		RefreshBaseBtnRedPoint();
	}

	/// <summary>
	/// Builds one flag per base (four, all false), marks a base once any building team or tech team
	/// there has something to act on, then mirrors the flags onto the corner objects.
	/// </summary>
	private void RefreshBaseBtnRedPoint()
	{
		var isHave = ListPool<bool>.Get();
		isHave.Add(false);
		isHave.Add(false);
		isHave.Add(false);
		isHave.Add(false);

		var list = Singleton<BuildingTeamInfo>.Instance.Infos;
		for (int index = 0, len = list.Count; index < len; index++)
		{
			var item = list[index];
			// Team ids are grouped per hundred by base; for example, team 203 maps to base 2.
			var baseId = item.team_id / 100;
			if (isHave[baseId])
				continue;
			// && binds tighter than ||. A team qualifies if it is idle with an upgradable
			// building, its free VIP speed-up time is 0, or other_free is positive.
			if (item.used == 0 && _BuildingManager.Instance.HaveBuildingCanLvUp(baseId)
				|| item.GetCanFreeVipSpeedUpLeftTime() == 0
				|| item.other_free > 0)
			{
				isHave[baseId] = true;
			}
		}

		//科技建筑
		var tech = Singleton<ProduceManager>.Instance.TechList;
		// The tech list position doubles as the base id, and bases already flagged or not yet
		// reformed are skipped.
		for (int index = 0, len = tech.Count; index < len; index++)
		{
			var item = tech[index];
			if (isHave[index])
				continue;
			//屏蔽 没改造好的星球
			if (index > 0 && !Singleton<WreckageInfo>.Instance.IsReformed(index))
				continue;
			var teamInfo = item.GetFirstTeamInfo();
			// Tech position key for this base; for example, base 2 gives 6 + 2000 = 2006.
			var pos = 6 + index * 1000;
			// Flags the base if there is no tech team or it is idle while unlockable techs exist,
			// or if the team's free talent speed-up time is 0 or other_free exceeds 60.
			if ((teamInfo == null || teamInfo.used == 0) && Singleton<TechInfo>.Instance.GetUnlockTechByPos(pos).Count > 0
				|| (teamInfo != null && (teamInfo.GetCanFreeTalentSpeedUpLeftTime() == 0 || teamInfo.other_free > 60)))
			{
				isHave[index] = true;
			}
		}



		for (int index = 0, len = isHave.Count; index < len; index++)
		{
			_objBaseSwitchRedPoint[index].SetActive(isHave[index]);
		}

		// Returns the list to the pool; it must not be used after this call.
		ListPool<bool>.Release(isHave);
	}

	#region 显示/隐藏建造大纲

	public void OpenOutline()
	{
		// The sound plays even when the panel is already open.
		Game.Instance.AudioManager.PlaySound(AudioType.FX, 85);
		if (_openState == 1)
		{
			return;
		}
		_openState = 1;
		// Clears any building highlighted as the current outline target before the panel covers
		// the view.
		if (_CityOutline.CurrentTargetBuilding != 0)
		{
			_BuildingManager.Instance.RemoveClickableEffect(_CityOutline.CurrentTargetBuilding);
			_CityOutline.CurrentTargetBuilding = 0;
		}
		// Killing without completing skips the hide tween's OnComplete, so it cannot deactivate
		// _main after this reopen.
		if (_tweenOpenClose != null && _tweenOpenClose.IsPlaying())
		{
			_tweenOpenClose.Kill();
		}
		// Reactivates _main, which a finished hide left inactive, before sliding it back.
		_main.gameObject.SetActive(true);
		// Duration scales with remaining distance. From x = -397.5: (-75 + 397.5) / 645 × 0.3 =
		// 0.15 s.
		var time = (_openPosX - _main.localPosition.x) / (_openPosX - _hidePosX) * _moveTime;
		_tweenOpenClose = _main.DOLocalMoveX(_openPosX, time);
		Refresh();
	}

	public void HideOutline(bool immediately = false)
	{
		Game.Instance.AudioManager.PlaySound(AudioType.FX, 86);
		if (_openState == 0)
		{
			return;
		}
		_openState = 0;
		if (_tweenOpenClose != null && _tweenOpenClose.IsPlaying())
		{
			_tweenOpenClose.Kill();
		}
		// From fully open (-75): (-75 + 720) / 645 × 0.3 = 0.3 s. immediately gives a zero-length
		// tween.
		var time = immediately ? 0 : ((_main.localPosition.x - _hidePosX) / (_openPosX - _hidePosX) * _moveTime);
		// _main is deactivated only when the slide finishes.
		_tweenOpenClose = _main.DOLocalMoveX(_hidePosX, time).OnComplete(() =>
		{
			_main.gameObject.SetActive(false);
		});
	}



	/// <summary>
	/// 显示蒙版（用于引导）
	/// </summary>
	public void AddEffectToSwitchDeadStarBtn(int type)
	{
		// Only guide type 6 highlights the fourth base button; other types are ignored.
		if (type != 6)
		{
			return;
		}

		// Reuses an existing effect on the button if one is found; otherwise a new one is created.
		var effectMenuUIClickable = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_switchDeadStarBtn.transform);
		if (effectMenuUIClickable != null)
		{
			effectMenuUIClickable.ShowEffect();
		}
		else
		{
			new EffectMenuUIClickable(_switchDeadStarBtn.transform, 45);
		}
		_isShowingGuideEff = true;
	}

	/// <summary>
	/// 移除蒙版
	/// </summary>
	private void RemoveEffectFromSwitchDeadStarBtn()
	{
		if (!_isShowingGuideEff)
		{
			return;
		}
		var effectMenuUIClickable = EffectManager.FindEffectByTransform<EffectMenuUIClickable>(_switchDeadStarBtn.transform);
		if (effectMenuUIClickable != null)
		{
			effectMenuUIClickable.HideEffect();
			// The flag is cleared only when an effect was found to hide.
			_isShowingGuideEff = false;
		}
	}
	#endregion
}
