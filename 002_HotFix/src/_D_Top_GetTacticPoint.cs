/*
 * Shows one tactic-point production slot, of either the build type or the tech type, and lets the
 * player start, speed up or collect it. OnShow stores the type and the team id, and every later
 * lookup, event filter and config row depends on them; the type picks config row 1 for build and 2
 * for tech. RefreshStatus switches between two views. The idle view shows cost conditions and a
 * start button. The running view has a single multipurpose button that SetSpeedUpButton
 * configures. The _isFinish, _isFree and _isHelp flags set there decide what that button's click
 * does. Event listeners re-run the refresh while the dialog is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_GetTacticPoint : Dialog
{
	/// <summary>
	/// There are two fixed condition slots, and RefreshConditions fills as many as the config
	/// provides, up to two.
	/// </summary>
	private List<_TacticBuildCondition> _conditions;
	private JDText _textPrize;
	private JDText _textOriginTime;
	private JDText _textRealTime;
	private Button _btnStart;

	private ContinuousSlider _sliderLeftTime;
	private JDText _textLeftTime;
	private Button _btnSpeedUp;

	private Text _speedText;
	private Text _freeSpeedText;
	private Text _helpSpeedText;
	private Text _harvestText;
	private Image _btnbg;
	private Image _freeBtnBg;
	private Image _helpBtnBg;
	private Image _harvestBg;

	private GameObject _objNormalView;
	private GameObject _objConstructingView;
	
	/// <summary>
	/// OnShow sets this and _teamId, and every team lookup, config row choice and event type check
	/// reads them.
	/// </summary>
	private ProduceType _type;
	private int _teamId;
	/// <summary>
	/// SetSpeedUpButton computes these three flags on each running-state refresh. The speed-up
	/// click handler reads them in the order finish, free, help.
	/// </summary>
	private bool _isFree;
	private bool _isHelp;
	private bool _isFinish;

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void InitRef()
	{
		_conditions = new List<_TacticBuildCondition>
		{
			transform.Find("Main/Item/Item_01").gameObject.AddBehaviour<_TacticBuildCondition>(),
			transform.Find("Main/Item/Item_02").gameObject.AddBehaviour<_TacticBuildCondition>()
		};
		_textPrize = transform.Find<JDText>("Main/TextDesc/TextDesc");
		_textOriginTime = transform.Find<JDText>("Main/NormalView/TextOriginTime");
		_textRealTime = transform.Find<JDText>("Main/NormalView/TextRealTime");
		_btnStart = transform.Find<Button>("Main/NormalView/ButtonStart");
		
		_sliderLeftTime = transform.Find<ContinuousSlider>("Main/ConstructingView/Slider");
		_textLeftTime = transform.Find<JDText>("Main/ConstructingView/Slider/TextLeftTime");
		_btnSpeedUp = transform.Find<Button>("Main/ConstructingView/BtnSpeedup");
		
		_objNormalView = transform.Find("Main/NormalView").gameObject;
		_objConstructingView = transform.Find("Main/ConstructingView").gameObject;

		_speedText = transform.Find<JDText>("Main/ConstructingView/BtnSpeedup/Text");
		_freeSpeedText = transform.Find<Text>("Main/ConstructingView/BtnSpeedup/freeText");
		_helpSpeedText = transform.Find<Text>("Main/ConstructingView/BtnSpeedup/helpBtnText");
		_harvestText = transform.Find<Text>("Main/ConstructingView/BtnSpeedup/harvestText");
		_btnbg = transform.Find<Image>("Main/ConstructingView/BtnSpeedup/Bg");
		_freeBtnBg = transform.Find<Image>("Main/ConstructingView/BtnSpeedup/FreeBg");
		_helpBtnBg = transform.Find<Image>("Main/ConstructingView/BtnSpeedup/HelpBg");
		_harvestBg = transform.Find<Image>("Main/ConstructingView/BtnSpeedup/HarvestBg");
	}

	protected override void OnCreate()
	{
		InitEvents();
		InitButtons();
	}

	private void InitEvents()
	{
		// Resource changes can alter the have-versus-need counts, so only the condition slots are
		// redrawn, and only while this dialog is shown.
		EventCenter.Instance.UpdateResInfo.AddListener(() =>
		{
			if (!DialogManager.IsDialogShown<_D_Top_GetTacticPoint>()) return;

			RefreshConditions();
		});
		
		// Time ticks only redraw the status. Start and finish re-run OnShow, so the prize text and
		// conditions are redrawn as well.
		EventCenter.Instance.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
		EventCenter.Instance.ProduceFinish.AddListener(OnProduceStatusChange);
		EventCenter.Instance.ProduceStart.AddListener(OnProduceStatusChange);
	}

	private void InitButtons()
	{
		_btnSpeedUp.onClick.AddListener(() =>
		{
			// The team is looked up fresh on each click from the stored type and id rather than
			// cached.
			P_ProduceItem _team = null;
			if (_type == ProduceType.TacticByBuild)
			{
				_team = Singleton<StateTacticInfo>.Instance.GetProduceTeamByBuild(_teamId);
			}
			else
			{
				_team = Singleton<StateTacticInfo>.Instance.GetProduceTeamByTech(_teamId);
			}

			// A finished team is harvested before any other option is considered. After
			// harvesting, OnShow rebuilds the dialog with the same type and id.
			if (_isFinish)
			{
				Singleton<StateTacticInfo>.Instance.HarvestTacticValue(
					_team.id,
					() => { OnShow(_type, _teamId); }
				);
				return;
			}

			// 免费加速
			if (_isFree)
			{
				// An other_free count above zero takes precedence. Otherwise build teams use the
				// VIP free speed-up and tech teams use the talent free speed-up.
				if (_team.other_free > 0)
				{
					if (_type == ProduceType.TacticByBuild)
					{
						Singleton<StateTacticInfo>.Instance.ProductTacticOtherFreeAccByBuild(_team);
					}
					else
					{
						Singleton<StateTacticInfo>.Instance.ProductTacticOtherFreeAccByTech(_team);
					}
				}
				else
				{
					if (_type == ProduceType.TacticByBuild)
					{
						Singleton<StateTacticInfo>.Instance.ProductTacticVipFreeAccByBuild(_team);
					}
					else
					{
						Singleton<StateTacticInfo>.Instance.ProductTacticTalentFreeByTech(
							_team
						);
					}
				}

				return;
			}

			// Help requests send different keys per type: build sends team_id with 3, and tech
			// sends building_pos with 4. These are the same codes that SetSpeedUpButton passes to
			// CanGetStateHelp.
			if (_isHelp)
			{
				if (_type == ProduceType.TacticByBuild)
				{
					Singleton<StateHelpInfo>.Instance.NeedStateHelp(
						3,
						_team.team_id
					);
				}
				else
				{
					Singleton<StateHelpInfo>.Instance.NeedStateHelp(
						4,
						_team.building_pos
					);
				}

				return;
			}

			//消耗道具加速
			if (_type == ProduceType.TacticByBuild)
			{
				// When no harvest, free or help option applies, the item speed-up dialog opens for
				// this team.
				DialogManager.Show<_D_SelectSpeedUp>().OnShowTacticByBuilding(_team);
			}
			else
			{
				DialogManager.Show<_D_SelectSpeedUp>().OnShowTacticByTech(_team);
			}
		});
		
		_btnStart.onClick.AddListener(() =>
		{
			// Each required item is checked in turn, and the first item that fails the check
			// returns without starting production.
			P_Item[] needItems = GlobalUtils.ParseItem(Cfg.StateTactic.GetProduceData(_type == ProduceType.TacticByBuild ? 1 : 2).need_item);
			for(int i = 0; i < needItems.Length; i++)
			{
				//道具不足处理
				if(!ItemHelper.IsCountEnoughWithFalseHandle(needItems[i].id, needItems[i].count))
				{
					return;
				}
			}
			
			// The completion callbacks are empty, so this handler does not redraw the dialog
			// itself.
			if (_type == ProduceType.TacticByBuild)
			{
				Singleton<StateTacticInfo>.Instance.GainStateTacticByBuild(
					_GameSceneManager.Instance.GetCurrentBaseType(),
					_teamId,
					teamList => { }
				);
			}
			else
			{
				Singleton<StateTacticInfo>.Instance.GainStateTacticByTech(
					_GameSceneManager.Instance.GetCurrentBaseType(),
					teamList => { }
				);
			}
		});
	}

	
	public void OnShow(ProduceType type, int id)
	{
		_type = type;
		_teamId = id;
		// Only the first entry of the config's get_item list feeds the expected-prize text.
		P_Item gainTacticItem =
			GlobalUtils.ParseItem(Cfg.StateTactic.GetProduceData(_type == ProduceType.TacticByBuild ? 1 : 2).get_item)[0];
		_textPrize.text = Lang.Get("预计可获得{0}战术值", GLobal.NumFormat(gainTacticItem.count));

		RefreshConditions();
		RefreshStatus();
	}

	private void RefreshConditions()
	{
		P_Item[] conditions =
			Cfg.StateTactic.GetProduceConditions(_type == ProduceType.TacticByBuild ? 1 : 2);
		// Slots beyond the config's condition count are left untouched and keep whatever they last
		// showed.
		for (int i = 0; i < _conditions.Count; i++)
		{
			if (conditions.Length > i)
			{
				_conditions[i].Refresh(conditions[i]);
			}
		}
	}

	private void RefreshStatus()
	{
		P_ProduceItem _Team = null;
		if (_type == ProduceType.TacticByBuild)
		{
			_Team = Singleton<StateTacticInfo>.Instance.GetProduceTeamByBuild(_teamId);
		}
		else
		{
			_Team = Singleton<StateTacticInfo>.Instance.GetProduceTeamByTech(_teamId);
		}

		//开始构建
		if (_Team == null || (int)_Team.used == 0)
		{
			// A missing team or a used value of 0 counts as nothing running, so the idle view is
			// shown.
			_objConstructingView.SetActive(false);
			_objNormalView.SetActive(true);

			cfg_nation_tactical_product data =
				Cfg.StateTactic.GetProduceData(_type == ProduceType.TacticByBuild ? 1 : 2);

			// The real time is need_ts minus a reduction: the VIP free time for build, or the
			// TechRobot talent buff for tech. For example, need_ts 3600 with 600 off shows 3600 as
			// original and 3000 as real.
			if (_type == ProduceType.TacticByBuild)
			{
				long freeTime = Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime();
				long time = data.need_ts - freeTime;
				_textOriginTime.text = Lang.Get("原始升级时间: {0}", GLobal.TimeFormat(data.need_ts, true, true));
				_textRealTime.text = Lang.Get("实际升级时间: {0}", GLobal.TimeFormat(time, true, true));
			}
			else
			{
				int reduceTime = Singleton<TalentInfo>.Instance.GetTalentBuff(BuffBotType.TechRobot);
				int time = data.need_ts - reduceTime;
				_textOriginTime.text = Lang.Get("原始升级时间: {0}", GLobal.TimeFormat(data.need_ts, true, true));
				_textRealTime.text = Lang.Get("实际升级时间: {0}", GLobal.TimeFormat(time, true, true));
			}

			// The slider is reset to empty so it does not carry over progress from an earlier run.
			_sliderLeftTime.JumpToValue(0);
		}
		else
		{
			_objConstructingView.SetActive(true);
			_objNormalView.SetActive(false);
			// Remaining time is clamped to zero. The slider shows the elapsed fraction, so 300
			// left of a total_time of 1200 gives 1 - 0.25 = 0.75.
			int leftTime = _Team.GetCanFreeTalentSpeedUpLeftTime();
			if (leftTime < 0) leftTime = 0;
			_textLeftTime.text = GLobal.TimeFormat((long)leftTime, true, true);
			_sliderLeftTime.normalizedValue = 1.0f - (float)leftTime / _Team.total_time;

			SetSpeedUpButton(_Team);
		}
	}

	private void SetSpeedUpButton(P_ProduceItem teamInfo)
	{
		int leftTime = teamInfo.GetCanFreeTalentSpeedUpLeftTime();
		// With a left time of 1 to 4 the button is hidden, and at 0 or 5 and above it is shown and
		// reconfigured. While it is hidden, the three flags keep their previous values.
		if (leftTime > 0 && leftTime < 5)
		{
			_btnSpeedUp.gameObject.SetActive(false);
		}
		else
		{
			_btnSpeedUp.gameObject.SetActive(true);
			// Free applies when the remaining time has reached 0 or when other_free credits exist.
			_isFree = teamInfo.GetCanFreeTalentSpeedUpLeftTime() == 0 || teamInfo.other_free > 0;
			if (_type == ProduceType.TacticByBuild)
			{
				_isHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(teamInfo.place, 3,
					_teamId);
			}
			else
			{
				_isHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(teamInfo.place, 4, teamInfo.building_pos);
			}

			_isFinish = teamInfo.used == ProduceState.Finish;

			// The children mirror the click priority: harvest, then free, then help, then normal
			// speed-up. In each case exactly one text and one background are active.
			_freeSpeedText.gameObject.SetActive(_isFinish == false && _isFree);
			_speedText.gameObject.SetActive(_isFinish == false && _isFree == false && _isHelp == false);
			_helpSpeedText.gameObject.SetActive(_isFinish == false && _isFree == false && _isHelp);
			_btnbg.gameObject.SetActive(_isFinish == false && _isFree == false && _isHelp == false);
			_freeBtnBg.gameObject.SetActive(_isFinish == false && _isFree);
			_helpBtnBg.gameObject.SetActive(_isFinish == false && _isFree == false && _isHelp);
			
			_harvestBg.gameObject.SetActive(_isFinish);
			_harvestText.gameObject.SetActive(_isFinish);
		}
	}

	private void OnProduceTimeUpdate(ProduceType type, P_ProduceItem teamInfo)
	{
		// Events for the other production type are ignored, as are events arriving while the
		// dialog is hidden.
		if (!DialogManager.IsDialogShown<_D_Top_GetTacticPoint>() || type != this._type) return;
		
		RefreshStatus();
	}

	private void OnProduceStatusChange(ProduceType type, P_ProduceItem teamInfo)
	{
		if (!DialogManager.IsDialogShown<_D_Top_GetTacticPoint>() || type != this._type) return;
		
		OnShow(_type, _teamId);
	}

}

/// <summary>
/// One cost row shows an item's icon, name, required count and owned count, plus a shortcut button
/// when the player holds too few.
/// </summary>
public class _TacticBuildCondition : JDBehaviour
{
	private Image _icon;
	private JDText _textName;
	private JDText _textNeedCount;
	private JDText _textHaveCount;
	private Button _btnAdd;
	public P_Item NeedItem;

	public override void Awake()
	{
		_icon = transform.Find<Image>("Icon");
		_textName = transform.Find<JDText>("Text");
		_textNeedCount = transform.Find<JDText>("Text_Need");
		_textHaveCount = transform.Find<JDText>("Text_Have");
		_btnAdd = transform.Find<Button>("Button");
		
		_btnAdd.onClick.AddListener(() =>
		{
			// Item ids up to 3 open the speed-up dialog in resource mode with the required count.
			// Id 14017 opens a jump confirmation for ExpandModule, and any other id does nothing.
			if (NeedItem.id <= 3)
			{
				DialogManager.Show<_D_SelectSpeedUp>().OnShowResource(NeedItem.id, NeedItem.count);
			}
			else if (NeedItem.id == 14017)
			{
				DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.ExpandModule, NeedItem.count);
			}
		});
	}

	public void Refresh(P_Item item)
	{
		// NeedItem is stored so the add button acts on the latest item. An owned count below the
		// required count turns red and shows the add button; for example, need 500 and have 200
		// shows 200 in red.
		NeedItem = item;
		ItemForShow itemForShow = ItemForShow.Create(item.id, item.count);
		_icon.sprite = itemForShow.GetIcon();
		_textName.text = itemForShow.GetName();
		int needCount = itemForShow.GetCount();
		long haveCount = Singleton<BagInfo>.Instance.GetItemCount(item.id);
		_textNeedCount.text = GLobal.NumFormat(needCount);
		_textHaveCount.text = haveCount < needCount ? string.Format("<color=#ff3333>{0}</color>", GLobal.NumFormat(haveCount)) : GLobal.NumFormat(haveCount);
	
		_btnAdd.gameObject.SetActive(haveCount < needCount);
	}
}
