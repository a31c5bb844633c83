/*
 * Lets the player pick which base to move, main base or dead star, either to answer a summons
 * (OnShow, work type 0) or for a regular or stronghold move (OnShow2 and OnShowToStellar, work
 * type 1). Each base has a select and a quit button whose visibility is the selection state, and
 * the confirm handler reads that state back. Work type 0 allows both bases and sends the
 * acceptSummons request itself. Work type 1 allows one base at a time and hands a code to the
 * caller's callback. Planet views for both bases are fetched asynchronously and parented under the
 * two anchors.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_BaseTeleport : Dialog
{
	private _WorldUnit _planetObj1;
	private _WorldUnit _planetObj2;
	private Canvas _planetCanvas;
	private Transform _planetAnchor0;
	private Transform _planetAnchor1;

	private Button _btnSelectMainBase;
	private Button _btnSelectDeadStar;
	private Button _btnQuitMainBase;
	private Button _btnQuitDeadStar;
	private Button _btnConfirm;

	private Text _txtDesc2;
	private Text _txtTitle;

	private P_WorldUnitInfo _targetInfo;
	private Action<int> _callback;
	/// <summary>
	/// Computed only in OnShow2: true when a team at that base has a non-idle fleet.
	/// </summary>
	private bool _mainBaseFleetBusy = false;
	private bool _deadstarBaseFleetBusy = false;

	private int _planetId;
	private int workType;
	protected override void InitRef()
	{
		_btnSelectMainBase = transform.Find<Button>("Main/Main/01/_btnChose");
		_btnQuitMainBase = transform.Find<Button>("Main/Main/01/_btnQuit");
		_btnSelectDeadStar = transform.Find<Button>("Main/Main/02/_btnChose");
		_btnQuitDeadStar = transform.Find<Button>("Main/Main/02/_btnQuit");
		_btnConfirm = cuh.Get<Button>("_btnConfirm");
		_planetAnchor0 = cuh.Get<Transform>("_planetAnchor0");
		_planetAnchor1 = cuh.Get<Transform>("_planetAnchor1");
		_planetCanvas = cuh.Get<Canvas>("_planetCanvas");

		_txtDesc2 = cuh.Get<Text>("_txtDesc2");
		_txtTitle = cuh.Get<Text>("Text_Title");
	}

	protected override void OnCreate()
	{
		cuh.Get<Button>("CloseButton").onClick.AddListener(OnClose);
		_btnSelectMainBase.onClick.AddListener(() =>
		{
			// Any tunneling team whose position is the main base blocks the move before the fleet
			// check.
			var teamList = Singleton<TunnelInfo>.Instance.GetTunnelingTeams();
			for (int i = 0; i < teamList.Count; i++)
			{
				var teamId = teamList[i];
				if (Singleton<ShipYardInfo>.Instance.GetTeamInfoByTeamId(teamId).pos == GameRules.BaseTypeToBasePos(BaseType.MainBase))
				{
					Alert.Ok(Lang.Get("有战舰正在调度，无法迁移基地"));
					return;
				}
			}
			
			if (_mainBaseFleetBusy)
			{
				Alert.Ok(Lang.Get("有舰队正在出征或采集资源，无法迁移基地"));
				return;
			}
			
			Action callback = () =>
			{
				_btnSelectMainBase.gameObject.SetActive(false);
				_btnQuitMainBase.gameObject.SetActive(true);
				// In work type 1 picking one base deselects the other, keeping a single base
				// selected.
				if (workType == 1)
				{
					_btnSelectDeadStar.gameObject.SetActive(true);
					_btnQuitDeadStar.gameObject.SetActive(false);
				}
				CheckEnabeActive();
			};
			
			// The shield warning appears only with a positive protect timestamp, ActInfo_2087 in
			// its Playing step and the target planet in the focus area; without a Yes the
			// selection stays unchanged.
			if (Singleton<PlayerInfo>.Instance.Info.protect_ts > 0 
			    && ActInfo_2087.Instance != null 
			    && ActInfo_2087.Instance.Step == ActInfo_2087.ActiveProcess.Playing
			    && WorldUtils.CheckInFocusArea(_planetId) 
			    )
			{
				var alert = Alert.YesNo(Lang.Get("基地有护盾迁移提醒 黑洞争夺战期间内，若基地迁移进焦点区，受到黑洞磁场影响，免战护盾将失效。是否还要进行迁移？"));
				alert.SetYesCallback(() =>
				{
					alert.Close();
					callback();
				});
			}
			else
			{
				callback();
			}
		});
		_btnSelectDeadStar.onClick.AddListener(() =>
		{
			if (_deadstarBaseFleetBusy)
			{
				Alert.Ok(Lang.Get("舰队出征中，无法迁移基地"));
				return;
			}
			if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleNow())
			{
				// While a wormhole exists the dead star is selected only after Yes.
				var alert = Alert.YesNo(Lang.Get("虫洞存在时，死星迁移或被攻破将导致虫洞失效，是否继续迁移？"));
				alert.SetYesCallback(() =>
				{
					SelectTransferDeadStar();
					alert.Close();
				});
				return;
			}
			
			SelectTransferDeadStar();
		});
		_btnQuitMainBase.onClick.AddListener(() =>
		{
			_btnSelectMainBase.gameObject.SetActive(true);
			_btnQuitMainBase.gameObject.SetActive(false);
			CheckEnabeActive();
		});
		_btnQuitDeadStar.onClick.AddListener(() =>
		{
			_btnSelectDeadStar.gameObject.SetActive(true);
			_btnQuitDeadStar.gameObject.SetActive(false);
			CheckEnabeActive();
		});
		_btnConfirm.onClick.AddListener(() =>
		{
			switch (workType)
			{
				case 0:
					{
						int oriStatus = 0;
						// Selection code sent to the server: 2 when both bases are chosen, 1 for
						// the dead star only, 0 otherwise, which with the confirm button showing
						// means the main base only.
						if (_btnQuitMainBase.gameObject.activeSelf && _btnQuitDeadStar.gameObject.activeSelf)
						{
							oriStatus = 2;
						}
						else if (_btnQuitDeadStar.gameObject.activeSelf)
						{
							oriStatus = 1;
						}
						else
						{
							oriStatus = 0;
						}
						Rpc.Send<int>("acceptSummons", Json.ToJsonString(new object[]{
							_targetInfo.planet_id,       // 回应召唤的星球ID
							_targetInfo.land_type,     	 // 星球类型
							oriStatus
						}),
							 pid =>
							 {
								 MessageManager.Show(string.Format(Lang.Get("指挥官，基地已成功迁移")));
								 WorldConfig.WorldController.JumpTo(pid);
								 Close();
							 });
					}
					break;
				case 1:
					{
						int type = 0;
						// The caller gets 3 when the dead star is chosen and 0 for the main base.
						if (_btnQuitDeadStar.gameObject.activeSelf)
						{
							type = 3;
						}
						_callback(type);
						Close();
					}
					break;
			}
		});
	}

	private void CheckEnabeActive()
	{
		// Confirm shows once at least one select button is hidden, that is, once a base is chosen;
		// with none chosen the hint text shows instead.
		_btnConfirm.gameObject.SetActive(!_btnSelectDeadStar.gameObject.activeSelf || !_btnSelectMainBase.gameObject.activeSelf);
		_txtDesc2.gameObject.SetActive(!_btnConfirm.gameObject.activeSelf);
	}

	private void SelectTransferDeadStar()
	{
		_btnSelectDeadStar.gameObject.SetActive(false);
		_btnQuitDeadStar.gameObject.SetActive(true);
		if (workType == 1)
		{
			_btnSelectMainBase.gameObject.SetActive(true);
			_btnQuitMainBase.gameObject.SetActive(false);
		}
		CheckEnabeActive();
	}
	protected override void OnClose()
	{
		base.OnClose();
	}

	public override bool IsFullScreen()
	{
		return false;
	}
	public override bool NeedBlurBackground()
	{
		return false;
	}
	private void ResetUI()
	{
		// The planet canvas sorts two above the dialog's canvas so the planet models draw over it.
		_planetCanvas.sortingOrder = Canvas.sortingOrder + 2;
		_btnQuitMainBase.gameObject.SetActive(false);
		_btnQuitDeadStar.gameObject.SetActive(false);
		_btnSelectMainBase.gameObject.SetActive(true);
		_btnSelectDeadStar.gameObject.SetActive(true);
		CheckEnabeActive();
		// These act on planet views from an earlier show, before RefreshUI fetches new ones.
		if (_planetObj1 != null)
			_planetObj1.SetPlanetInUI_Store();
		if (_planetObj2 != null)
			_planetObj2.SetPlanetInUI_Store();
	}
	private void RefreshUI()
	{
		int planet = Singleton<PlayerInfo>.Instance.Info.castle_id;
		WorldNetwork.Inst.GetPlanetDetail(planet, (data) =>
		{
			_planetObj1 = _WorldUnit.Get(data);
			_planetObj1.transform.SetParent(_planetAnchor0, false);
			_planetObj1.SetPlanetInUI();
		});
		// The dead star view is requested only when MoonList holds a positive id for it.
		if (Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar] > 0)
		{
			WorldNetwork.Inst.GetPlanetDetail(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar], (data) =>
			{
				_planetObj2 = _WorldUnit.Get(data);
				_planetObj2.transform.SetParent(_planetAnchor1, false);
				_planetObj2.SetPlanetInUI();
			});
		}
	}
	public void OnShow2(int planetId, Action<int> callback)
	{
		_planetId = planetId;
		_mainBaseFleetBusy = false;
		_deadstarBaseFleetBusy = false;
		JDDebug.Dump(Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionS(), "_fleetActions");
		
		foreach (var info in Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(BaseType.MainBase)))
		{
			// A team counts as busy when its ships' status is anything but Idle; the loop stops at
			// the first busy team.
			var stateType = WorldUtils.GetFleetStatu(Singleton<ShipYardInfo>.Instance.GetShipsByTeam(info.team_id));
			if (stateType != (int) ShipAtkState.Idle)
			{
				_mainBaseFleetBusy = true;
				break;
			}
		}
		
		foreach (var info in Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(BaseType.DeadStar)))
		{
			var stateType = WorldUtils.GetFleetStatu(Singleton<ShipYardInfo>.Instance.GetShipsByTeam(info.team_id));
			if (stateType != (int)ShipAtkState.Idle)
			{
				_deadstarBaseFleetBusy = true;
				break;
			}
		}
		
		workType = 1;
		ResetUI();
		_callback = callback;
		RefreshUI();
		_txtTitle.text = Lang.Get("基地迁移");
		_txtDesc2.text = Lang.Get("每次只能迁移一个基地");
	}
	public void OnShow(P_WorldUnitInfo targetInfo)
	{
		workType = 0;
		ResetUI();
		_targetInfo = targetInfo;
		RefreshUI();
		_txtTitle.text = Lang.Get("回应召唤");
		_txtDesc2.text = Lang.Get("回应召唤会将基地迁移至该星区的随机位置，并消耗对应数量的召唤名额");
	}

	public void OnShowToStellar(int planetId,P_Item useItem, Action<int> callback)
	{
		// Reuses the regular move setup, then replaces the title and hint with the stronghold
		// texts, the hint naming the item and count consumed.
		OnShow2(planetId,callback);
		_txtTitle.text = Lang.Get("据点迁移");
		_txtDesc2.text = Lang.Get("可通过星际据点将基地迁移到焦点区域内，每次消耗{0}X{1}", Cfg.Item.GetItemName(useItem.id),useItem.count);
	}
}
