/*
 * Drives a non-fullscreen dialog for upgrading the building at one position. Each OnShow stores
 * the position, level and constructing flag, then UpdateUI redraws the panel. The redraw covers
 * the name and level texts, the view that fits the current state, the resource condition list, the
 * buttons and the panel height. Listeners added once in OnCreate keep these fields in sync with
 * construction start, time ticks and finish, speed-up techs, item, resource and team changes. Each
 * listener does nothing while the dialog is not shown. The buttons start construction, finish it
 * at once when the buffed time fits the VIP free time, speed it up, or move the camera to an unmet
 * prerequisite building.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Building : Dialog
{
	[Tooltip("建筑名")]
	private JDText _textBuildingName;

	private JDText _textBuildingName2;

	[Tooltip("建筑处于建造状态时的界面")]
	private GameObject _constructingView;

	[Tooltip("建筑处于非建造状态时的界面")]
	private GameObject _normalView;

	[Tooltip("建筑处于不满足建筑条件时的界面")]
	private GameObject _toBuildingView;

	[Tooltip("建筑处于非建造状态时,建筑队列忙碌状态的界面")]
	private GameObject _buildingTeamBusyView;

	[Tooltip("建筑处于等级限制状态时的提示文本")]
	private JDText _textLimitLvTip;

	[Tooltip("建筑升级所需时间")]
	private Text _construtingTime;

	[Tooltip("加成后建筑升级所需时间")]
	private Text _construtingActualTime;

	[Tooltip("建筑升级按钮")]
	private Button _btnLvUp;

	[Tooltip("建筑立即升级按钮")]
	private Button _btnOneClickLvUp;

	[Tooltip("建筑升级剩余时间")]
	private Text _construtingLeftTime;

	[Tooltip("建筑升级剩余时间进度条")]
	private Slider _constructingBar;

	[Tooltip("加速建造按钮")]
	private Button _btnSpeedUp;

	private Text _speedText;

	private Text _freeSpeedText;

	private Text _helpSpeedText;

	private GameObject _canUpLevel;

	[Tooltip("升级条件列表")]
	private ListView _listViewCondition;

	private Image _btnbg;

	private Image _freeBtnBg;

	private Image _helpBtnBg;

	private Image _iconBuilding;

	private RectTransform _mainBg;

	private RectTransform _conditionBg;

	protected int _buildingType;

	protected int _buildingPos;

	protected int _place;

	/// <summary>
	/// Total time of the running construction, taken from the team info in UpdateState. It is the
	/// denominator of the progress bar value.
	/// </summary>
	private int _constructingNeedTime = 0;

	private GameObject _gameObject;

	private int _buildingLv;

	private bool _isFree;

	private bool _isHelp;

	/// <summary>
	/// Latch that keeps the speed-up button hidden once the remaining time falls under _limitTime.
	/// It is cleared when the time rises back or construction finishes.
	/// </summary>
	private bool _closeSpeedUp;

	/// <summary>
	/// Remaining-time threshold, in the units GetLeftTime returns. Below it the speed-up button is
	/// not offered.
	/// </summary>
	private const int _limitTime = 5;

	private int _leftTime = 0;

	private Button _closeBtn;

	private JDText _textCurLv;

	private JDText _textNextLv;

	private _buildingLvUpFunc _lvUpFunc;

	private _buildingLvUpTip _tip;

	private Button _btnShowTip;

	private Button _btnToBuilding;

	private JDText _textToBuildingTip;

	private Image _iconToBuilding;

	private _buildingTeamTipItem _freeTeamItem;

	private _buildingTeamTipItem _busyTeamItem;

	/// <summary>
	/// Local position of the free team item as laid out in the prefab. RefreshBuildingTeamInfo
	/// restores it after it has been centred.
	/// </summary>
	private Vector3 _freeTeamItemLastLocation;

	/// <summary>
	/// Prerequisite building found unmet by UpdateState. The jump button's handler reads it.
	/// </summary>
	private int _toBuildingPos;

	/// <summary>
	/// Panel height base values. RefreshLayout adds per-row heights to these.
	/// </summary>
	private const int _normalBgDefaultHeight = 784;

	private const int _techMainBgDefaultHeight = 996;

	private const int _conditionBgDefaultHeight = 60;

	private const int _normalFuncItemHeight = 52;

	private const int _conditionItemHeight = 68;

	private bool _beginSpeedup;

	private float _startSpeedValue;

	public bool _isConstructing { get; private set; }

	public int BuildingPos
	{
		get { return _buildingPos; }
	}

	/// <summary>
	/// Every lookup path must match the prefab hierarchy. A renamed node leaves the field null and
	/// breaks the methods that use it.
	/// </summary>
	protected override void InitRef()
	{
		_textBuildingName = transform.Find<JDText>("Main/MainBg/Text_Title");
		_textBuildingName2 = transform.Find<JDText>("Main/CanUpLevel/Func/Title/TextTitle");
		_constructingView = transform.Find("Main/CanUpLevel/ConstructingView").gameObject;
		_normalView = transform.Find("Main/CanUpLevel/NormalView").gameObject;
		_toBuildingView = transform.Find("Main/CanUpLevel/ToBuildingView").gameObject;
		_textLimitLvTip = transform.Find<JDText>("Main/CanUpLevel/LimitLvTip");
		_construtingTime = transform.Find<Text>("Main/CanUpLevel/NormalView/TextNeedTime");
		_construtingActualTime = transform.Find<Text>("Main/CanUpLevel/NormalView/TextActualTime");
		_btnLvUp = transform.Find<Button>("Main/CanUpLevel/NormalView/BtnLvUp");
		_btnOneClickLvUp = transform.Find<Button>("Main/CanUpLevel/NormalView/BtnOneClickLvUp");
		_construtingLeftTime = transform.Find<Text>("Main/CanUpLevel/ConstructingView/TextLeftTime");
		_constructingBar = transform.Find<Slider>("Main/CanUpLevel/ConstructingView/Slider");
		_btnSpeedUp = transform.Find<Button>("Main/CanUpLevel/ConstructingView/BtnSpeedup");
		_speedText = transform.Find<Text>("Main/CanUpLevel/ConstructingView/BtnSpeedup/Text");
		_freeSpeedText = transform.Find<Text>("Main/CanUpLevel/ConstructingView/BtnSpeedup/freeText");
		_helpSpeedText = transform.Find<Text>("Main/CanUpLevel/ConstructingView/BtnSpeedup/helpBtnText");
		_canUpLevel = transform.Find("Main/CanUpLevel").gameObject;
		_btnbg = transform.Find<Image>("Main/CanUpLevel/ConstructingView/BtnSpeedup/Bg");
		_freeBtnBg = transform.Find<Image>("Main/CanUpLevel/ConstructingView/BtnSpeedup/FreeBg");
		_helpBtnBg = transform.Find<Image>("Main/CanUpLevel/ConstructingView/BtnSpeedup/HelpBg");
		_listViewCondition = ListView.Create<_buildingTabConditionItem>(transform.Find("Main/CanUpLevel/Condition/Scroll View"));

		_closeBtn = transform.Find<Button>("CloseButton");
		_textCurLv = transform.Find<JDText>("Main/CanUpLevel/Func/Title/CurLv");
		_textNextLv = transform.Find<JDText>("Main/CanUpLevel/Func/Title/NextLv");
		_btnShowTip = transform.Find<Button>("Main/BuildingInfo/BtnShowTip");
		_lvUpFunc = transform.Find("Main/CanUpLevel/Func").gameObject.AddBehaviour<_buildingLvUpFunc>();
		_tip = transform.Find("BuildTips").gameObject.AddBehaviour<_buildingLvUpTip>();

		_btnToBuilding = transform.Find<Button>("Main/CanUpLevel/ToBuildingView/Button");
		_textToBuildingTip = transform.Find<JDText>("Main/CanUpLevel/ToBuildingView/LimitLvTip");
		_iconToBuilding = transform.Find<Image>("Main/CanUpLevel/ToBuildingView/Image");

		_iconBuilding = transform.Find<Image>("Main/BuildingInfo/icon/Bg");

		_mainBg = transform.Find<RectTransform>("Main");
		_conditionBg = transform.Find<RectTransform>("Main/CanUpLevel/Condition/Bg");

		_buildingTeamBusyView = transform.Find("Main/CanUpLevel/new").gameObject;
		_freeTeamItem = (_buildingTeamBusyView.transform.Find("01").gameObject).AddBehaviour<_buildingTeamTipItem>();
		_busyTeamItem = (_buildingTeamBusyView.transform.Find("02").gameObject).AddBehaviour<_buildingTeamTipItem>();
		// Captured before anything moves the item, so it holds the prefab position.
		_freeTeamItemLastLocation = _freeTeamItem.transform.localPosition;
	}

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void OnCreate()
	{
		_gameObject = gameObject;
		InitButtons();

		InitEvents();
	}

	/// <summary>
	/// Reads the stored level and constructing state for the position and passes them to the full
	/// overload.
	/// </summary>
	public void OnShow(int buildingPos)
	{
		_buildingPos = buildingPos;
		int lv = Uinfo.Instance.Building.GetBuildingLv(buildingPos);
		var isConstructing = Uinfo.Instance.BuildingTeam.IsConstructing(buildingPos);
		OnShow(buildingPos, lv, isConstructing);
	}

	public void OnShow(int buildingPos, int lv, bool isConstructing)
	{
		// A locked or unknown building shows an alert and leaves the previous state untouched.
		if (buildingPos <= 0 || lv <= 0)
		{
			Alert.Ok(Lang.Get("该建筑尚未解锁，不能升级"));
			return;
		}

		_buildingLv = lv;
		_buildingPos = buildingPos;
		_isConstructing = isConstructing;
		_buildingType = Cfg.Building.GetBuildingTypeByPos(buildingPos);
		_place = Cfg.Building.GetBuildingPlaceByPos(_buildingPos);
		// Hides a tip left open for the previously shown building.
		_tip.Hide();
		UpdateUI();
	}

	protected override void OnClose()
	{
		CloseBuildingIcons();
	}

	void CloseBuildingIcons()
	{
		_freeTeamItem.gameObject.SetActive(false);
		_busyTeamItem.gameObject.SetActive(false);
	}

	void InitEvents()
	{
		// Fires for every building, so the position and visibility checks below filter it down to
		// the one this dialog shows.
		EventCenter.Instance.ConstructingStart.AddListener((data) =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_Building>())
				return;
			if (data.building_pos != _buildingPos)
			{
				return;
			}

			if (!_gameObject.activeSelf) return;
			//建造开始
			_buildingLv = data.building_level - 1;
			_isConstructing = true;
			// The latch is set before UpdateUI so that SetButton inside it already hides the
			// speed-up button for a nearly finished build.
			_closeSpeedUp = data.GetLeftTime() < _limitTime;
			UpdateUI();

			_leftTime = data.GetLeftTime();
			// A new build starts from an empty bar, jumped to 0 rather than animated.
			_constructingBar.GetComponent<ContinuousSlider>().JumpToValue(0);
		});

		//剩余时间更新
		EventCenter.Instance.ConstructingTimeUpdate.AddListener((data) =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_Building>())
				return;
			if (data.building_pos == _buildingPos)
			{
				// Progress is 1 − left/total. For example, 150 left of 600 gives 0.75.
				if (!_beginSpeedup)
				{
					_leftTime = data.GetLeftTime();
					_construtingLeftTime.text = GLobal.TimeFormat(_leftTime);
					_startSpeedValue = 1 - (float) _leftTime / _constructingNeedTime;
					_constructingBar.normalizedValue = _startSpeedValue;
					_beginSpeedup = false;
				}

				// Hides the speed-up button once when the remaining time drops below the limit,
				// then latches. A later value at or above the limit releases the latch.
				if (_leftTime < _limitTime && !_closeSpeedUp)
				{
					_btnSpeedUp.gameObject.SetActive(false);
					_closeSpeedUp = true;
				}
				else if (_leftTime >= _limitTime)
				{
					_closeSpeedUp = false;
				}

				OnEventConstructingTimeUpdate(data);
			}
		});

		//建造完成
		EventCenter.Instance.ConstructingFinish.AddListener(OnConstructingFinish);

		//解锁科技 刷新建造时间
		EventCenter.Instance.Harvest.AddListener((type, data) =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_Building>())
				return;
			// Only a harvested tech of the construction-speedup type changes the times shown, so
			// other harvests are ignored.
			if (type == ProduceType.Tech)
			{
				if (Cfg.Tech.GetTechType(data.pid) == TechType.ConstructingSpeedup)
				{
					SetButton();
				}
			}
		});

		EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_Building>())
				return;
			UpdateLvUpInfo();
		});

		//指挥中心的上限发变化，要刷新界面
		EventCenter.Instance.MainBuildingLimitUpdate.AddListener(() =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_Building>())
				return;
			// Only the main building's panel depends on the command-centre limit.
			if (_buildingType == (int) BuildingType.Main)
			{
				UpdateState(_buildingLv, _isConstructing);
				UpdateLvUpInfo();
				RefreshLayout();
			}
		});

		EventCenter.Instance.UpdateResInfo.AddListener(UpdateLvUpInfo);

		EventCenter.Instance.BuildingTeamUpdate.AddListener(() =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_Building>())
				return;
			UpdateState(_buildingLv, _isConstructing);
		});
	}

	void OnEventConstructingTimeUpdate(P_BuildingTeamInfo info)
	{
		SetButton();
	}

	void InitButtons()
	{
		_btnLvUp.onClick.AddListener(() =>
		{
			// Checks the condition list built by the last RefreshUpgradeCondition, so the result
			// matches what the player sees.
			if (!CheckLvUpConditions()) return;
			if (!Uinfo.Instance.BuildingTeam.IsBaseConstructTeamFree()) //判断是否有空闲建筑队列
			{
				// Reports the queued build with the smallest remaining time, shown as its level−1
				// → level.
				var info = GetBuildPos();
				Alert.Ok(Lang.Get("建筑队列繁忙，请先完成 {0}Lv{1}→{2}建造",
					Cfg.Building.GetBuildingName(info.building_pos),
					info.building_level - 1, info.building_level));
				return;
			}

			Uinfo.Instance.BuildingTeam.StartConstructing(_buildingPos, (data) =>
			{
				var info = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
				_isFree = info.GetCanFreeVipSpeedUpLeftTime() == 0;
				_isHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(_buildingPos, (int) StateHelpType.BUILD, 0);

				Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 90);

				// _buildingLv + 2 is the level after the next. The dialog closes when there is no
				// such level, when it has no prerequisites, or when any prerequisite is still
				// short. Otherwise it stays open to show the running build.
				var config = Cfg.Building.GetData(_buildingPos, _buildingLv + 2);
				if (config == null)
				{
					Close();
					return;
				}
				var str = config.need_building_limit;
				if (string.IsNullOrEmpty(str))
				{
					Close();
					return;
				}

				var items = GlobalUtils.ParseItem(str);
				for (int i = 0, count = items.Length; i < count; i++)
				{
					var buildingPos = items[i].id;
					var lv = items[i].count;
					var inBuildLv = Singleton<BuildingInfo>.Instance.GetBuildingPosCurrentLv(buildingPos);

					if (inBuildLv < lv)
					{
						Close();
						return;
					}
				}
			});
		});

		//一键升级
		_btnOneClickLvUp.onClick.AddListener(() =>
		{
			if (!CheckLvUpConditions()) return;

			var config = Cfg.Building.GetData(_buildingPos, _buildingLv + 1);
			// Buffed time is need_time / (1 + bonus). For example, 3600 with a 0.5 bonus gives
			// 2400. The build finishes at once only if that fits within the VIP free time;
			// otherwise the click does nothing.
			var constructTime = config.need_time / (1 + Singleton<BuffInfo>.Instance.GetBaseBuilingTime(_GameSceneManager.Instance.GetCurrentBaseType())); //构造效率加成的时间才是升级所需要的时间
			var vipFreeTime = (int) (Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime());
			if (constructTime <= vipFreeTime)
			{
				Singleton<BuildingTeamInfo>.Instance.FinishConstruct(_buildingPos);
			}
		});

		_btnSpeedUp.onClick.AddListener(OnClickSpeedUp);
		_closeBtn.onClick.AddListener(Close);
		_btnShowTip.onClick.AddListener(() =>
		{
			_tip.Show(_buildingPos, _buildingLv);
		});
		//跳转到目标建筑
		_btnToBuilding.onClick.AddListener(() =>
		{
			// The dialog closes before the camera moves in every branch, including the alert
			// branch.
			Close();
			// An active building gets the camera move plus its entry opened with the level-up
			// effect. A building that is only unlocked gets just the camera move. Anything else
			// gets an alert.
			if (Singleton<BuildingInfo>.Instance.IsBuildingActive(_toBuildingPos))
			{
				//跳转到目标建筑身上
				_CityMoveHelper.Instance.MoveToTargetBuildingPos(_toBuildingPos,
					() =>
					{
						_BuildingManager.Instance.FindBuildingUi(_toBuildingPos).ShowBuildingEntry();
						_BuildingManager.Instance.BuildingEntry.AddLvUpEffect();
					});
			}
			else if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(_toBuildingPos))
			{
				_CityMoveHelper.Instance.MoveToTargetBuildingPos(_toBuildingPos);
			}
			else
			{
				Alert.Ok(Lang.Get("暂未解锁目标建筑"));
			}
		});
	}

	void UpdateUI()
	{
		RefreshBuildingName();
		RefreshBuildingDesc(_buildingLv);
		UpdateState(_buildingLv, _isConstructing);
		UpdateLvUpInfo();
		SetButton();
		RefreshLayout();
	}

	/// <summary>
	/// Example: a non-tech building with 2 function rows and 3 active conditions gives 784 + 2·52 +
	/// 3·68 = 1092 for the main panel and 60 + 3·68 = 264 for the condition background.
	/// </summary>
	void RefreshLayout()
	{
		int height;

		if (_buildingType == (int) BuildingType.Building_Tech)
		{
			height = _techMainBgDefaultHeight;
		}
		else
		{
			height = _normalBgDefaultHeight + _lvUpFunc.NormalFuncItemCount * _normalFuncItemHeight;
		}

		//条件item个数
		var items = _listViewCondition.ScrollRect.content;
		var count = 0;
		// Only active children are counted, so inactive items in the content add no height.
		for (int i = 0; i < items.childCount; i++)
		{
			var item = items.GetChild(i).gameObject;
			if (item.activeSelf)
				count++;
		}

		height += count * _conditionItemHeight;
		var height2 = _conditionBgDefaultHeight + count * _conditionItemHeight;

		_mainBg.sizeDelta = new Vector2(_mainBg.sizeDelta.x, height);
		_conditionBg.sizeDelta = new Vector2(_conditionBg.sizeDelta.x, height2);
	}

	private void RefreshBuildingName()
	{
		_textBuildingName.text = string.Format(Lang.Get("Lv.{0} {1}"), 
            Singleton<BuildingInfo>.Instance.GetBuildingLv(_buildingPos), 
            Cfg.Building.GetBuildingName(_buildingPos));

		_textBuildingName2.text = Cfg.Building.GetBuildingName(_buildingPos);
	}

	/// <summary>
	/// Precondition: a config exists for the next level. UpdateLvUpInfo only calls this below the
	/// maximum level. Rows are added in order: player level for the main building, then each
	/// resource with a nonzero cost.
	/// </summary>
	void RefreshUpgradeCondition()
	{
		_listViewCondition.Clear();
		//指挥中心建造需求
		var config = Cfg.Building.GetData(_buildingPos, _buildingLv + 1);
		if (_buildingType == (int) BuildingType.Main)
		{
			var playerLvLimit = Singleton<BuildingInfo>.Instance.GetCommanderCenterPlayerLvLimit(_buildingPos);
			if (playerLvLimit > 0)
				_listViewCondition.AddItem<_buildingTabConditionItem>().InitPlayerLv(_buildingPos, playerLvLimit);
		}

		//消耗的资源
		var crystal = config.need_crystal;
		var metal = config.need_metal;
		var energy = config.need_energy;

		if (crystal > 0)
			_listViewCondition.AddItem<_buildingTabConditionItem>().InitRes((int) ResType.Crystal, crystal);

		if (metal > 0)
			_listViewCondition.AddItem<_buildingTabConditionItem>().InitRes((int) ResType.Metal, metal);

		if (energy > 0)
			_listViewCondition.AddItem<_buildingTabConditionItem>().InitRes((int) ResType.Energy, energy);

		var gold = config.need_golditem;
		if (gold > 0)
			_listViewCondition.AddItem<_buildingTabConditionItem>().InitRes(14017, gold);
	}

	/// <summary>
	/// At the maximum level the next-level text is "--" instead of a number.
	/// </summary>
	public void RefreshBuildingDesc(int lv)
	{
		_iconBuilding.sprite = Cfg.Building.GetClearBgBuildingIcon(_buildingType);
		var maxLv = Cfg.Building.GetMaxBuildingLv(_buildingType, _place);
		_textCurLv.text = Lang.Get("Lv.{0}", lv);
		if (_buildingLv >= maxLv)
			_textNextLv.text = "--";
		else
			_textNextLv.text = Lang.Get("Lv.{0}", lv + 1);

		_lvUpFunc.OnShow(_buildingPos, lv);
	}

	/// <summary>
	/// At the maximum level the whole upgrade block is hidden and the condition list is left as it
	/// was. Otherwise the list is rebuilt for the next level.
	/// </summary>
	void UpdateLvUpInfo()
	{
		var maxLv = Cfg.Building.GetMaxBuildingLv(_buildingType, _place);
		if (_buildingLv >= maxLv)
		{
			_canUpLevel.gameObject.SetActive(false);
			return;
		}
		else
			_canUpLevel.gameObject.SetActive(true);

		RefreshUpgradeCondition();
	}

	/// <summary>
	/// Exactly one state view is left visible, checked in this order: constructing, mission level
	/// lock, main-building chapter lock, orbit map-step lock, unmet prerequisite, and finally the
	/// normal or busy-team view. With no config for the next level, the views are left unchanged.
	/// </summary>
	void UpdateState(int buildingLv, bool isConstructing)
	{
		//当建筑没有达到最高等级时
		var config = Cfg.Building.GetData(_buildingPos, buildingLv + 1);
		if (config == null)
		{
			return;
		}

		_constructingNeedTime = 0;
		if (isConstructing)
		{
			//建造状态
			var info = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
			_constructingNeedTime = info.total_time;
			_constructingView.SetActive(true);
			_normalView.SetActive(false);
			_toBuildingView.SetActive(false);
			_textLimitLvTip.gameObject.SetActive(false);
			_buildingTeamBusyView.SetActive(false);
			var leftTime = Uinfo.Instance.BuildingTeam.GetConstructingLeftTime(_buildingPos);
			_construtingLeftTime.text = GLobal.TimeFormat(leftTime);
			// Same progress formula as the time-update listener, so reopening mid-build shows the
			// correct fill.
			_startSpeedValue = 1 - (float) leftTime / _constructingNeedTime;
			_constructingBar.normalizedValue = _startSpeedValue;
			return;
		}

		_constructingView.SetActive(false);
		var lvMission = Singleton<BuildingInfo>.Instance.GetBuildingLvLimitMission(_buildingPos);
		var limit = Cfg.Building.GetData(_buildingPos, _buildingLv + 1).need_building_limit;
		if (lvMission > 0) //等级锁
		{
			_normalView.SetActive(false);
			_buildingTeamBusyView.SetActive(false);
			_toBuildingView.SetActive(false);

			_textLimitLvTip.gameObject.SetActive(true);
			// BuildingLimitLv is read one index past the mission's index. A mission at index 2
			// therefore shows BuildingLimitLv[3] as the new cap.
			int index = Cfg.Building.BuildingLimitMissionId.IndexOf(lvMission);
			int maxLv = Cfg.Building.BuildingLimitLv[index + 1];
			_textLimitLvTip.text = Lang.Get("完成任务 {0} 后\n开放指挥中心等级上限至{1}级", Cfg.Mission.GetName(lvMission), maxLv);
			return;
		}
		else if (_buildingType == (int) BuildingType.Main)
		{
			// A negative mission value for the main building leads to the chapter-6 tip while that
			// chapter is unfinished.
			if (lvMission < 0 && !Singleton<MissionInfo>.Instance.IsChapterFinish(6))
			{
				_normalView.SetActive(false);
				_toBuildingView.SetActive(false);
				_buildingTeamBusyView.SetActive(false);
				_textLimitLvTip.gameObject.SetActive(true);
				_textLimitLvTip.text = Lang.Get("主线基地第6章节完成后建筑等级可提升至50级");
				return;
			}
		}
		else if (_buildingType == (int) BuildingType.Building_Orbit &&
		         _buildingLv >= 2 && WorldUtils.Inst.GetMapStep() < 90)
		{
			_normalView.SetActive(false);
			_buildingTeamBusyView.SetActive(false);
			_toBuildingView.SetActive(false);
			_textLimitLvTip.gameObject.SetActive(true);
			_textLimitLvTip.text = Lang.Get("进入中心宇宙后建筑可提升至8级");
			return;
		}

		if (!string.IsNullOrEmpty(limit))
		{
			var items = GlobalUtils.ParseItem(limit);
			// Stops at the first prerequisite below its required level and remembers it for the
			// jump button.
			for (int i = 0, count = items.Length; i < count; i++)
			{
				var buildingPos = items[i].id;
				var lv = items[i].count;
				var inBuildLv = Singleton<BuildingInfo>.Instance.GetBuildingPosCurrentLv(buildingPos);

				if (inBuildLv < lv)
				{
					_normalView.SetActive(false);
					_buildingTeamBusyView.SetActive(false);
					_toBuildingView.SetActive(true);
					_textLimitLvTip.gameObject.SetActive(false);
					_toBuildingPos = buildingPos;
					_textToBuildingTip.text = Lang.Get("{0}等级未达到Lv.{1}", Cfg.Building.GetBuildingName(_toBuildingPos), lv);
					_iconToBuilding.sprite = Cfg.Building.GetClearBgBuildingIcon(Cfg.Building.GetBuildingTypeByPos(_toBuildingPos));
					return;
				}
			}
		}
		// The normal view shows if the building can be upgraded in one click or a base team is
		// free. Otherwise the busy-team view replaces it.
		var canoneLvUp = _BuildingManager.Instance.CanBuildingOneClickLvUp(_buildingPos) ||
		                 Uinfo.Instance.BuildingTeam.IsBaseConstructTeamFree();
		_buildingTeamBusyView.SetActive(!canoneLvUp);
		_normalView.SetActive(canoneLvUp);
		RefreshBuildingTeamInfo();

		_toBuildingView.SetActive(false);
		_textLimitLvTip.gameObject.SetActive(false);
		var constructTime =
			config.need_time / (1 + MainContext.GetModule<BuffInfo>().GetBaseBuilingTime(_GameSceneManager.Instance.GetCurrentBaseType())); //构造效率加成的时间才是升级所需要的时间
		_construtingTime.text = Lang.Get("原始升级时间: {0}", GLobal.TimeFormat(config.need_time));
		_construtingActualTime.text = Lang.Get("实际升级时间: {0}", GLobal.TimeFormat(constructTime));

	}

	/// <summary>
	/// The team items only show when the busy view is needed and this building is not already in
	/// the team list. Entries with the Protected team id fill the busy item; all others fill the
	/// free item. A later entry of the same kind overwrites an earlier one.
	/// </summary>
	void RefreshBuildingTeamInfo()
	{
		_freeTeamItem.gameObject.SetActive(false);
		_busyTeamItem.gameObject.SetActive(false);
		
		if (_BuildingManager.Instance.CanBuildingOneClickLvUp(_buildingPos) ||
		    Uinfo.Instance.BuildingTeam.IsBaseConstructTeamFree())
		{
			return;
		}
		var infos = Singleton<BuildingTeamInfo>.Instance.CurrentBaseInfos;
		foreach (var baseTeam in infos)
		{
			if (baseTeam.building_pos == BuildingPos)
			{
				return;
			}
		}
		for (int i = 0; i < infos.Count; i++)
		{
			var info = infos[i];
			if (info.team_id == (int) TeamType.Protected)
			{
				_busyTeamItem.gameObject.SetActive(true);
				_busyTeamItem.Refresh(info.team_id);
			}
			else
			{
				_freeTeamItem.gameObject.SetActive(true);
				_freeTeamItem.Refresh(info.team_id);
			}
		}
		// In the main base with a second team unlocked, the free item keeps its prefab position.
		// If that team is not enabled, the busy item shows it as Free. Otherwise the free item is
		// centred at x = 0.
		if (_GameSceneManager.Instance.GetCurrentBaseType() == BaseType.Main && Singleton<BuildingTeamInfo>.Instance.HasSecondTeamUnlock())
		{
			_freeTeamItem.transform.localPosition = _freeTeamItemLastLocation;
			if (!Singleton<BuildingTeamInfo>.Instance.IsSecondTeamEnable())
			{
				_busyTeamItem.gameObject.SetActive(true);
				_busyTeamItem.Refresh((int) TeamType.Free);
			}
		}
		else
		{
			_freeTeamItem.transform.localPosition = new Vector3(0, _freeTeamItem.transform.localPosition.y, _freeTeamItem.transform.localPosition.z);
		}
	}

	/// <summary>
	/// The stored level changes only for this building's finish. UpdateUI still runs for any
	/// finish, because another build ending frees a team. The closing rule matches the start
	/// callback but uses _buildingLv + 1, now the new current level + 1.
	/// </summary>
	virtual protected void OnConstructingFinish(P_BuildingTeamInfo data)
	{
		if (!DialogManager.IsDialogShown<_D_Top_Building>())
			return;
		if (data.building_pos == _buildingPos)
		{
			//最新等级
			_buildingLv = data.building_level;
			_isConstructing = false;
			_closeSpeedUp = false;
			_beginSpeedup = false;
		}
		UpdateUI();
		var config = Cfg.Building.GetData(_buildingPos, _buildingLv + 1);
		if (config == null)
		{
			Close();
			return;
		}
		var str = config.need_building_limit;
		if (string.IsNullOrEmpty(str))
		{
			Close();
			return;
		}

		var items = GlobalUtils.ParseItem(str);
		for (int i = 0, count = items.Length; i < count; i++)
		{
			var buildingPos = items[i].id;
			var lv = items[i].count;
			var inBuildLv = Singleton<BuildingInfo>.Instance.GetBuildingPosCurrentLv(buildingPos);

			if (inBuildLv < lv)
			{
				Close();
				return;
			}
		}
	}

	/// <summary>
	/// A building absent from the team list, or a team info for another position, gets the upgrade
	/// or one-click button. The building under construction gets the speed-up button.
	/// </summary>
	void SetButton()
	{
		var buildBuilding = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
		if (buildBuilding == null) //如果当前建筑不在建造列表里
		{
			//是否可以一键升级
			var canOneClickLvUp = _BuildingManager.Instance.CanBuildingOneClickLvUp(_buildingPos);
			_btnLvUp.gameObject.SetActive(!canOneClickLvUp);
			_btnOneClickLvUp.gameObject.SetActive(canOneClickLvUp);
			ExposedUI.Expose(new S_BuildingUpgradeButton(_btnLvUp, _buildingPos,
				_buildingLv)); //主要引导-建筑升级:M_BuildingUpgrade; 解锁条件2:S_BuildingUpgradeButton; 提示1:D_BuildingTeam; 
			_btnSpeedUp.gameObject.SetActive(false);
			return;
		}

		if (buildBuilding.building_pos != _buildingPos)
		{
			//是否可以一键升级
			var canOneClickLvUp = _BuildingManager.Instance.CanBuildingOneClickLvUp(_buildingPos);
			_btnLvUp.gameObject.SetActive(!canOneClickLvUp);
			_btnOneClickLvUp.gameObject.SetActive(canOneClickLvUp);
			ExposedUI.Expose(new S_BuildingUpgradeButton(_btnLvUp, _buildingPos, _buildingLv));
			_btnSpeedUp.gameObject.SetActive(false);
		}
		else
		{
			_btnLvUp.gameObject.SetActive(false);
			_btnOneClickLvUp.gameObject.SetActive(false);
			_btnSpeedUp.gameObject.SetActive(true);
			// The latch or a remaining time under the limit hides the speed-up button and skips
			// its free, help or paid styling.
			if (_closeSpeedUp || buildBuilding.GetLeftTime() < _limitTime)
			{
				_btnSpeedUp.gameObject.SetActive(false);
				return;
			}

			ExposedUI.Expose(new S_BuildingSpeedUpButton(_btnSpeedUp, _buildingPos)); //主要引导-建造队列-加速
			// Priority is free, then alliance help, then paid. Exactly one text and one background
			// match the chosen mode.
			_isFree = buildBuilding.GetCanFreeVipSpeedUpLeftTime() == 0;
			_isHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(buildBuilding.building_pos, (int) StateHelpType.BUILD, 0);
			_freeSpeedText.gameObject.SetActive(_isFree);
			_speedText.gameObject.SetActive(!_isFree && !_isHelp);
			_helpSpeedText.gameObject.SetActive(!_isFree && _isHelp);
			_btnbg.gameObject.SetActive(!_isFree && !_isHelp);
			_freeBtnBg.gameObject.SetActive(_isFree);
			_helpBtnBg.gameObject.SetActive(!_isFree && _isHelp);
			SetFreeEffect();
		}
	}

	/// <summary>
	/// Reuses the effect already under the free background when one is found, and creates it only
	/// once. It is hidden when the speed-up is not free.
	/// </summary>
	void SetFreeEffect()
	{
		if (_closeSpeedUp)
			return;
		var effect = EffectManager.FindEffect<RectBarBtnEffect>(_freeBtnBg.transform, 1015);

		if (_isFree)
		{
			if (effect != null)
				effect.ShowEffect();
			else
				new RectBarBtnEffect(_freeBtnBg.transform, 12, 1015);
		}
		else if (effect != null)
			effect.HideEffect();
	}

	/// <summary>
	/// Same priority as SetButton: free request, then alliance help request, then the paid speed-up
	/// selection dialog.
	/// </summary>
	void OnClickSpeedUp()
	{
		if (_isFree)
			RequestFreeSpeedUp(StartSpeedUpEfeect);
		else if (_isHelp)
		{
			var btinfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
			//向联盟发起加速帮助
			Singleton<StateHelpInfo>.Instance.NeedStateHelp((int)StateHelpType.BUILD, btinfo.team_id);
		}
		else
			DialogManager.Show<_D_SelectSpeedUp>().OnShowBuilding(_buildingPos, StartSpeedUpEfeect);
	}

	/// <summary>
	/// Re-reads the team info so a stale _isFree flag does not send a free request once the free
	/// window has passed. The end-of-build effect plays before the request. The response refreshes
	/// team data, broadcasts the free-state change and redraws the buttons.
	/// </summary>
	void RequestFreeSpeedUp(Action<int> callback)
	{
		var btinfo = Uinfo.Instance.BuildingTeam.GetInfo(_buildingPos);
		if (btinfo == null)
			return;
		if (btinfo.GetCanFreeVipSpeedUpLeftTime() == 0)
		{
			_BuildingManager.Instance.DoAfterBuildEndEffect(btinfo, () =>
			{
				Uinfo.Instance.Building.BuildSpeedUpVipFree(btinfo, (data) =>
				{
					var freeTime = (int) Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime();
					if (callback != null) callback(freeTime);
					Uinfo.Instance.BuildingTeam.OnRefresh(data);
					EventCenter.Instance.ChangeFreeState.Broadcast(btinfo);
					//刷新按钮文本
					SetButton();
					Game.Instance.AudioManager.PlaySound(AudioType.SoundEffect, 29);
				});
			});
		}
	}

	void StartSpeedUpEfeect(int speedUpTime)
	{
		SetButton();
	}

	/// <summary>
	/// Returns the team entry with the smallest left_time, keeping the first on ties. Returns null
	/// when a base team is free.
	/// </summary>
	P_BuildingTeamInfo GetBuildPos()
	{
		P_BuildingTeamInfo info = null;
		List<P_BuildingTeamInfo> infos = Uinfo.Instance.BuildingTeam.CurrentBaseInfos;
		if (!Uinfo.Instance.BuildingTeam.IsBaseConstructTeamFree())
		{
			int t = infos[0].left_time;
			info = infos[0];
			foreach (var buildInfo in infos)
			{
				if (buildInfo.left_time < t)
				{
					info = buildInfo;
					t = buildInfo.left_time;
				}
			}
		}

		return info;
	}

	/// <summary>
	/// Stops at the first unmet row. Resources with id ≤ 3 open the resource jump dialog; other
	/// resource ids open the expand-module jump. Each unmet row returns false.
	/// </summary>
	private bool CheckLvUpConditions()
	{
		for (int i = 0, len = _listViewCondition._listItems.Count; i < len; i++)
		{
			var item = (_buildingTabConditionItem) _listViewCondition._listItems[i];

			if (item.IsEnough == false)
			{
				if (item.CondType == BuildingCondType.None)
				{
					MessageManager.Show(Lang.Get("升级条件不满足"));
				}
				else if (item.CondType == BuildingCondType.Res)
				{
					if (item.ResId <= 3)
					{
						DialogManager.Show<_D_JumpConfirm>().DoRes((ResType) item.ResId, item.NeedResCount);
					}
					else
					{
						DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.ExpandModule, item.NeedResCount, null,
							BaseType.MainBase);
					}
				}
				else if (item.CondType == BuildingCondType.Player)
				{
					MessageManager.Show(Lang.Get("指挥官等级不足"));
				}

				return false;
			}
		}

		return true;
	}
}
