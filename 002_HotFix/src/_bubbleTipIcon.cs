/*
 * Controls a clickable bubble icon that floats above one city building and appears when that
 * building has something to act on. The constructor wires the button to close the building entry
 * and run the click handler for the building's type. InitTipListeners then subscribes, by building
 * type, to game events whose handlers re-run a Check method that calls Show or Hide. _isActive
 * records whether the bubble is wanted, apart from temporary hiding, so Hide(true), CanResume and
 * Resume can hide it and later restore it. For production buildings, CheckProduceTip caches the
 * finished item in _produceItemInfo, which the click handler harvests and CheckMissionGuideEffect
 * reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class _bubbleTipIcon
{
	private Image _image;
	private Button _btn;
	private Action _callback;
	/// <summary>
	/// Whether the bubble is wanted visible. It stays true across Hide(true), so CanResume and
	/// Resume can bring the bubble back after a temporary hide.
	/// </summary>
	private bool _isActive;
	private readonly BuildingItem _buildingItem;
	/// <summary>
	/// Finished production entry found by CheckProduceTip. The factory click path reads its pid and
	/// id, CheckMissionGuideEffect exposes it, and it is cleared after a harvest completes.
	/// </summary>
	private P_ProduceItem _produceItemInfo;
	/// <summary>
	/// Captain id from the last CheckCaptainRemind; zero means neither a rank-up or unlock nor a
	/// free training was found.
	/// </summary>
	private int _targetId;
	/// <summary>
	/// Makes the main-base coating check run only on the first switch into the City scene.
	/// </summary>
	private bool _loadingFinished;

	public Transform transform { get; private set; }
	public GameObject gameObject { get; private set; }

	/// <summary>
	/// Maps a building type to the sprite path SetIcon loads. The Officer + 1000 key is an
	/// alternate Officer icon, chosen by CheckCaptainRemind when the reminder is not a rank-up. A
	/// type missing from the table keeps whatever sprite the image already has.
	/// </summary>
	private static readonly Dictionary<int, string> TypeIconTable = new Dictionary<int, string>()
	{
		{(int) BuildingType.ShipFactory, "Icon/icon_171"},
		{(int) BuildingType.SiliconFactory, "Button/btn_240"},
		{(int) BuildingType.MetalFactory, "Button/btn_236"},
		{(int) BuildingType.RobotAlloy, "Button/btn_237"},
		{(int) BuildingType.RobotCrystal, "Button/btn_237"},
		{(int) BuildingType.RobotPolymer, "Button/btn_237"},
		{(int) BuildingType.Shipyard, "Button/btn_254"},
		{(int) BuildingType.StarTravelCenter, "Button/btn_328"},
		{(int) BuildingType.BuffFactory, "Button/btn_351"},
		{(int) BuildingType.RadarShop, "Button/btn_385"},
		{(int) BuildingType.Dock, "Button/btn_387"},
		{(int) BuildingType.Shop, "Button/btn_426"},
		{(int) BuildingType.Officer, "Button/btn_429"},
		{(int) BuildingType.Officer + 1000, "Button/btn_444"},
		{(int) BuildingType.StarMeet, "Button/btn_465"},
		{(int) BuildingType.Remains, "Button/btn_478"},
		{(int) BuildingType.CaptPrison, "Button/btn_464_01"}
	};

	/// <summary>
	/// Expects a child named Image that carries a Button. The bubble starts hidden until a Check
	/// method calls Show.
	/// </summary>
	public _bubbleTipIcon(Transform trans, BuildingItem item)
	{
		_buildingItem = item;
		transform = trans;
		gameObject = trans.gameObject;
		_image = trans.FindImage("Image");
		_btn = _image.transform.GetComponent<Button>();
		_btn.onClick.AddListener(() =>
		{
			// The building entry menu is closed before the type-specific click action runs.
			_BuildingManager.Instance.BuildingEntry.Close();
			OnClickTip();
		});

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Places the bubble at the given world point, then adds a fixed offset chosen by the
	/// building's slot. MAIN gets no offset, and unlisted slots are raised by one unit on Y.
	/// Example: a Radar at (10,0,5) ends at (10.8,3,5).
	/// </summary>
	public void SetPosition(Vector3 pos)
	{
		// Assigning the position before adding the offset means repeated calls do not pile up
		// offsets.
		transform.position = pos;
		switch (_buildingItem.BuildingPos)
		{
			case (int) BuildingPos.LASER_B1: //光炮
			case (int) BuildingPos.LASER_M1:
			case (int) BuildingPos.LASER_T1:
				transform.position += new Vector3(1.7f, 4.69f, -4.38f);
				break;
			case (int) BuildingPos.Radar: //雷达
				transform.position += new Vector3(0.8f, 3f, 0f);
				break;
			case (int) BuildingPos.DefFac_B1: //生产建筑
			case (int) BuildingPos.DefFac_M1:
			case (int) BuildingPos.DefFac_T1:
			{
				transform.position += new Vector3(1f, 25.22f, -0.33f);
				break;
			}
			case (int) BuildingPos.CENTER_PROCESS: //铁矿总加工
			{
				transform.position += new Vector3(0f, 2.3f, 0f);
				break;
			}
			case (int) BuildingPos.IORECOVERY_B1: //铁矿
			case (int) BuildingPos.IORECOVERY_M1:
			case (int) BuildingPos.IORECOVERY_T1:
				transform.position += new Vector3(0.24f, 3.46f, -0.2f);
				break;
			case (int) BuildingPos.CENTER_STORAGE:
				transform.position += new Vector3(0f, 6.3f, 0f);
				break;
			case (int) BuildingPos.SPACE_STORAGE_B1:
			case (int) BuildingPos.SPACE_STORAGE_M1:
			case (int) BuildingPos.SPACE_STORAGE_T1:
				transform.position += new Vector3(0f, 11f, 0f);
				break;
			case (int) BuildingPos.SUPPLY_BASE: //前线补给基地
				transform.position += new Vector3(0.22f, 3f, -2.16f);
				break;
			case (int) BuildingPos.MAIN_INSTITUTE_1:
			case (int) BuildingPos.MAIN_INSTITUTE_2:
			case (int) BuildingPos.MAIN_INSTITUTE_3:
				transform.position += new Vector3(0f, 1f, 1f);
				break;
			case (int) BuildingPos.LAB_BASE_POLY_1: //研究所
			case (int) BuildingPos.LAB_BASE_POLY_2:
			case (int) BuildingPos.LAB_BASE_POLY_3:
			case (int) BuildingPos.LAB_MAIN_1:
				transform.position += new Vector3(0.2f, 3.8f, 1.5f);
				break;
			case (int) BuildingPos.LAB_MAIN_2:
				transform.position += new Vector3(0f, 6.5f, 2f);
				break;
			case (int) BuildingPos.LAB_MAIN_3:
				transform.position += new Vector3(0f, 25f, 1f);
				break;
			case (int) BuildingPos.LAB_TB:
				transform.position += new Vector3(0f, 2f, 1f);
				break;
			case (int) BuildingPos.BASE_RADAR: //基地雷达
				transform.position += new Vector3(-4f, 2.36f, -31f);
				break;
			case (int) BuildingPos.LAB_DOCK:
				transform.position += new Vector3(-0.25f, 12.5f, 0f);
				break;
			case (int) BuildingPos.MAIN: //主基地
				break;
			default:
				transform.position += new Vector3(0f, 1f, 0f);
				break;
		}
	}

	public void SetCallback(Action callback)
	{
		_callback = callback;
	}

	public void SetIcon(int buildingType)
	{
		if (TypeIconTable.TryGetValue(buildingType, out var icon))
		{
			_image.sprite = JDResources.Load<Sprite>(icon);
		}
	}

	/// <summary>
	/// Sets the wanted flag and resets the icon to the type's default sprite. The object becomes
	/// visible only if the building UI allows it at that moment; otherwise CanResume reports true
	/// and Resume can show it later.
	/// </summary>
	public void Show()
	{
		_isActive = true;
		SetIcon(_buildingItem.BuildingType);
		transform.gameObject.SetActive(_isActive && _buildingItem.BuildingUi.CanShow);
		// Passing null clears any earlier one-shot callback, and the harvest bubble is re-exposed
		// when a finished item is cached.
		CheckMissionGuideEffect(null);
	}

	/// <summary>
	/// Returns early when the bubble is already inactive, leaving _isActive unchanged. With
	/// stillAlive true the wanted flag is kept for a later Resume.
	/// </summary>
	public void Hide(bool stillAlive = false)
	{
		if (!gameObject.activeSelf) return;
		_isActive = stillAlive;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// True for a bubble hidden with Hide(true), or for one that Show left hidden because the
	/// building UI disallowed it.
	/// </summary>
	public bool CanResume()
	{
		return !gameObject.activeSelf && _isActive;
	}

	public void Resume()
	{
		if (_isActive)
			transform.gameObject.SetActive(true);
	}

	/// <summary>
	/// Subscribes the right Check method to the events for this building's type, and most cases
	/// also run the check at once so the bubble matches the current state. Types without a case are
	/// hidden. Each call adds another set of listeners.
	/// </summary>
	public void InitTipListeners()
	{
		switch (_buildingItem.BuildingType)
		{
			case (int)BuildingType.MainBase:
				// Waits for a scene switch whose target is City, then sets _loadingFinished so
				// later switches back to City are ignored.
				EventCenter.Instance.SceneSwitch.AddListener((scene1, scene2) =>
				{
					if (!_loadingFinished && scene2 == "City")
					{
						CheckCoatingTip();
						_loadingFinished = true;
					}
				});
				break;
			case (int) BuildingType.BuffFactory:
				CheckProduceTip();
				// Only CaptEquip production events concern the buff factory.
				EventCenter.Instance.ProduceFinish.AddListener((type, item) =>
				{
					if (type == ProduceType.CaptEquip)
					{
						CheckProduceTip();
					} 
				});
				EventCenter.Instance.Harvest.AddListener((type, item) =>
				{
					if (type == ProduceType.CaptEquip)
					{
						CheckProduceTip();
					}
				});
				break;
			
			case (int) BuildingType.ShipFactory:
				EventCenter.Instance.ShipShopUpdate.AddListener(CheckShipFactoryTip);
				EventCenter.Instance.ShipSpecialUpdate.AddListener(CheckShipFactoryTip);
				EventCenter.Instance.ShipSpecialOneUpdate.AddListener(CheckShipFactoryTip);
				EventCenter.Instance.MissionRefresh.AddListener((list)=>{CheckShipFactoryTip();});	
				EventCenter.Instance.PlayerLvUp.AddListener(CheckShipFactoryTip);
				EventCenter.Instance.DrawShipRedPointChg.AddListener(CheckShipFactoryTip);
				CheckShipFactoryTip();
				// Rechecks only when the activated building is this icon's own slot.
				EventCenter.Instance.OnBuildingActive.AddListener((int buildingPos) =>
				{
					// The value passed in is compared against this icon's position.
					if(buildingPos == _buildingItem.BuildingPos)
						CheckShipFactoryTip();
				});
				break;
			case (int) BuildingType.RadarShop:
				// Rechecked every second through TimeManager. At load, the check instead compares
				// against the last read timestamp.
				TimeManager.Instance.TimePassSecond += (ts) => { CheckRadarShopTip(); };
				CheckRadarShopTipOnLoad();
				break;
			case (int) BuildingType.Dock:
				CheckDockTip();
				EventCenter.Instance.ShipTrainChanged.AddListener(CheckDockTip);
				EventCenter.Instance.AddPushListener(2104, (op, data) => { CheckDockTip(); });
				EventCenter.Instance.ConstructingFinish.AddListener((buildingInfo) =>
				{
					if (buildingInfo.building_type == (int) BuildingType.Dock)
						CheckDockTip();
				});
				EventCenter.Instance.RefreshDockReformRewardTip.AddListener(CheckDockTip);
				EventCenter.Instance.AddNewShip.AddListener((id) => {CheckDockTip();});
				EventCenter.Instance.ShipCollectAddPoint.AddListener((id,item) => {CheckDockTip();});
				break;
			
			case (int) BuildingType.SiliconFactory:
			case (int) BuildingType.RobotAlloy:
			case (int) BuildingType.RobotCrystal:
			case (int) BuildingType.RobotPolymer:
				EventCenter.Instance.ProduceFinish.AddListener((type, item) =>
				{
					// Compares by enum order, so any ProduceType whose value is at most
					// PolymerRobot triggers the check.
					if (type <= ProduceType.PolymerRobot)
					{
						CheckProduceTip();
					}
				});
				EventCenter.Instance.Harvest.AddListener((type, item) =>
				{
					if (type <= ProduceType.PolymerRobot)
					{
						CheckProduceTip();
					}
				});
				CheckProduceTip();
				break;
			case (int) BuildingType.MetalFactory:
				EventCenter.Instance.ProduceFinish.AddListener((type, item) =>
				{
					if (type <= ProduceType.PolymerRobot)
					{
						CheckProduceTip();
					}
				});
				EventCenter.Instance.Harvest.AddListener((type, item) =>
				{
					if (type <= ProduceType.PolymerRobot)
					{
						CheckProduceTip();
					}
				});
				CheckProduceTip();
				// Also registers this button with ExposedUI as the tech-robot hire entry.
				ExposedUI.Expose(new S_HireRobotEntry(_btn, BuffBotType.TechRobot));
				break;

			case (int) BuildingType.Shop:
				CheckShopDailyReward();
				EventCenter.Instance.UpdateDailyRewardInfo.AddListener(CheckShopDailyReward);
				EventCenter.Instance.RemainActKr.AddListener(CheckShopDailyReward);
				EventCenter.Instance.BuyShopItem.AddListener(CheckShopDailyReward);
				EventCenter.Instance.UpdateVipShop.AddListener(CheckShopDailyReward);
				break;
			case (int) BuildingType.Officer:
				CheckCaptainRemind();
				EventCenter.Instance.OnBuildingActive.AddListener((pos)=> { CheckCaptainRemind(); });
				EventCenter.Instance.UpdatePlayerItem.AddListener(CheckCaptainRemind);
				EventCenter.Instance.UnlockCaptain.AddListener((cid)=> { CheckCaptainRemind(); });
				EventCenter.Instance.CaptainTrainCountRefresh.AddListener(CheckCaptainRemind);
				EventCenter.Instance.CaptatinMatchChange.AddListener(CheckCaptainRemind);
				EventCenter.Instance.CaptainTrain.AddListener(CheckCaptainRemind);
				EventCenter.Instance.CaptCatchedStatusChange.AddListener(CheckCaptainRemind);
				EventCenter.Instance.FemaleCaptUpdate.AddListener(CheckCaptainRemind);
				break;
			case (int) BuildingType.StarMeet:
				CheckStarMeetingRemind();
				EventCenter.Instance.SdShipChange.AddListener(CheckStarMeetingRemind);
				EventCenter.Instance.MineShipRefresh.AddListener(data=>{ CheckStarMeetingRemind();});
				EventCenter.Instance.PlayerLvUp.AddListener(() =>
				{
					int playerLevel = Singleton<PlayerInfo>.Instance.Info.ulevel;
					if (playerLevel == 81
					    || playerLevel == 84)
					{
						CheckStarMeetingRemind();
					}
				});
				break;						
			case (int) BuildingType.Remains:
				// Only the Remains building in slot 3051 gets a reminder. Other Remains slots get
				// no listener and stay hidden from construction.
				if (_buildingItem.BuildingPos == 3051)
				{
					CheckRemainsRemind();
					EventCenter.Instance.RemainsShopChange.AddListener(CheckRemainsRemind);
				}
				break;
			case (int)BuildingType.CaptPrison:
				CheckPrisonRemind();
				EventCenter.Instance.CaptPrisonStatusChange.AddListener(CheckPrisonRemind);
				break;
			case (int) BuildingType.StarTravelCenter:
				CheckStrategicArmRed();
				EventCenter.Instance.StarTravelUpdate.AddListener(CheckStrategicArmRed);
				EventCenter.Instance.StarTravelMoveToNext.AddListener(CheckStrategicArmRed);
				EventCenter.Instance.UpdateResInfo.AddListener(CheckStrategicArmRed);
				break;
			default:
				Hide();
				break;
		}
	}

	/// <summary>
	/// Hidden unless the building is active and the required mission is finished. Then it is shown
	/// when the ship shop has a red point or a special ship is available; for a Red base type, the
	/// lucky draw reminder also counts.
	/// </summary>
	private void CheckShipFactoryTip()
	{
		var pos = _buildingItem.BuildingPos;
		if (!Uinfo.Instance.Building.IsBuildingActive(pos))
		{
			Hide();
			return;
		}

		if (!Singleton<MissionInfo>.Instance.IsMissionFinished(828))
		{
			Hide();
			return;
		}

		var shop = Uinfo.Instance.ShipShop;
		var special = Uinfo.Instance.SpecialShip;
		if (Cfg.Building.GetBaseTypeByPos(pos) == BaseType.Red)
		{
			if (shop.HaveRedPoint(pos) || special.IsAvailable(pos) || Singleton<LuckDrawInfo>.Instance.IsRemind)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}
		else
		{
			if (shop.HaveRedPoint(pos) || special.IsAvailable(pos))
			{
				Show();
			}
			else
			{
				Hide();
			}
		}
	}

	private void CheckShipShipyardTip()
	{
		var pos = _buildingItem.BuildingPos;

		if (!Uinfo.Instance.Building.IsBuildingActive(pos))
		{
			Hide();
			return;
		}

		if ( !Singleton<ShipYardShieldInfo>.Instance.IsYardShieldOpen(pos) )
		{
			Hide();
			return;
		}

		if ( !Singleton<ShipYardShieldInfo>.Instance.CanFreeRepair(pos) )
		{
			Hide();
			return;
		}
		
		Show();
	}

	/// <summary>
	/// Shows when the dock has a free room or collect points can be claimed. Capacity is the
	/// configured room count for the level plus the expansion level. Example: with 4 rooms and
	/// expansion 1, the bubble shows while fewer than 5 ships are docked.
	/// </summary>
	private void CheckDockTip()
	{
		var pos = _buildingItem.BuildingPos;
		if (!Uinfo.Instance.Building.IsBuildingActive(pos))
		{
			Hide();
			return;
		}

		int dockLv = Uinfo.Instance.Building.GetBuildingLv(pos);
		// Integer division passes the slot's thousands part, e.g. slot 2051 gives 2.
		int dockRoomMax = Cfg.ShipDock.GetRoomCount(dockLv, pos / 1000);
		int expandLv = Singleton<ShipDockInfo>.Instance.GetExpansionLv(pos);

		if (Singleton<ShipDockInfo>.Instance.GetDockShipInfos(pos).Count < dockRoomMax + expandLv)
		{
			Show();
			return;
		}
		var aviable = Singleton<ShipYardInfo>.Instance.CheckCollectPointToGet();
		if(aviable)
		{
			Show();
			return;
		}

		Hide();

		// After Hide, _isActive is still true only when the bubble was already hidden, because
		// Hide returns early then. In that case, or when there is no ship list, the reward scan is
		// skipped.
		if(_isActive || Singleton<ShipYardInfo>.Instance.AllShips==null)
			return;
		for(int i=0;i<Singleton<ShipYardInfo>.Instance.AllShips.Count;i++)
		{
			string reward = Cfg.Ship.GetPlayerShipData(Singleton<ShipYardInfo>.Instance.AllShips[i].ship_id).full_level_reward;
			// A ship qualifies when star upgrades are disabled, its full-level reward is not yet
			// taken, and its config lists a reward.
			if (Singleton<ShipYardInfo>.Instance.AllShips[i].disable_update_star == 1 && Singleton<ShipYardInfo>.Instance.AllShips[i].get_full_lv ==0
											   &&!string.IsNullOrEmpty(reward))
			{
				Show();
				return;
			}
		}						
	}

	/// <summary>
	/// Hides while the radar shop dialog is open, and shows once the refresh time has reached
	/// server time. While a refresh is still pending it changes nothing, so the load-time state
	/// persists.
	/// </summary>
	private void CheckRadarShopTip()
	{
		var pos = _buildingItem.BuildingPos;
		if (!Uinfo.Instance.Building.IsBuildingActive(pos))
		{
			Hide();
			return;
		}

		if (DialogManager.IsDialogShown<_D_RadarShop>())
		{
			Hide();
			return;
		}

		if (Singleton<RadarShopInfo>.Instance.GetRefreshTime() - TimeManager.ServerTimestamp <= 0)
		{
			Show();
		}
	}

	/// <summary>
	/// Shows when the shop refreshed after the timestamp last stored in PlayerPrefs under the user
	/// id. A missing key reads as 0, so any refresh timestamp above 0 shows the bubble.
	/// </summary>
	private void CheckRadarShopTipOnLoad()
	{
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive((int)BuildingPos.RadarShop))
		{
			Hide();
			return;
		}

		int lastSec = PlayerPrefs.GetInt(User.Uid + "radarShopReadTs");
		var radarInfo = Singleton<RadarShopInfo>.Instance.GetVRadarShop();
		int curSec = radarInfo.last_refresh_ts;

		if (lastSec < curSec)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// Caches the first finished team for this slot. _isActive is set before Show or Hide, so an
	/// unwanted bubble cannot be resumed even when Hide returns early.
	/// </summary>
	private void CheckProduceTip()
	{
		var pos = _buildingItem.BuildingPos;
		if (!Uinfo.Instance.Building.IsBuildingActive(pos))
		{
			_isActive = false;
			Hide();
			return;
		}

		_produceItemInfo = Uinfo.Instance.Produce.GetProduceTeam(pos).GetFinishedTeam();
		if (_produceItemInfo != null)
		{
			_isActive = true;
			Show();
		}
		else
		{
			_isActive = false;
			Hide();
		}
	}

	/// <summary>
	/// Acts only for the main base slot. It prompts for the coating feature while the PlayerPrefs
	/// guide flag is 0, the feature is unlocked and no coating is owned, and it moves the camera to
	/// the base when it shows.
	/// </summary>
	private void CheckCoatingTip()
	{
		var pos = _buildingItem.BuildingPos;
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(pos) || pos != (int) BuildingPos.MAIN)
		{
			Hide();
			return;
		}

		bool hasCoating = Singleton<CoatingInfo>.Instance.HasCoating();
		bool openCoating = Singleton<CoatingInfo>.Instance.FuncUnlock();
		if (PlayerPrefs.GetInt(User.Uid + "coatingGuide", 0) == 0 && openCoating && !hasCoating)
		{
			_CityMoveHelper.Instance.MoveToTargetBuildingPos(pos);
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void CheckWreckageReady()
	{
		var pos = _buildingItem.BuildingPos;
		if (!Uinfo.Instance.Building.IsBuildingActive(pos))
		{
			Hide();
			return;
		}

		int curArea = WorldPosition.Inst.GetPlayerAreaLevel() + 1;
		if (Singleton<WreckageInfo>.Instance.IsEnough(curArea))
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// Shown when any of the three shop sources has something pending. The two helper checks return
	/// false while the shop building is inactive.
	/// </summary>
	private void CheckShopDailyReward()
	{
		if (DailyRewardRedPoint() || ReimainActKrRedPoint() || Singleton<VipShopInfo>.Instance.HasFreeItem())
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private bool DailyRewardRedPoint()
	{
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive((int)BuildingPos.Shop))
			return false;
		return Singleton<DailyRewardInfo>.Instance.IsAvaliable();
	}

	private bool ReimainActKrRedPoint()
	{
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive((int)BuildingPos.Shop)) 
			return false;
		return Singleton<RemainActKrInfo>.Instance.IsRedPoint();
	}

	private void CheckCaptainRemind()
	{
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive((int) BuildingPos.Officer))
		{
			Hide();
			return;
		}

		bool isRankUp = true;
		// Rank-up or unlock takes priority, and free training is checked only when no captain
		// qualifies. isRankUp records which check matched so the right icon is picked.
		_targetId = Singleton<CaptainInfo>.Instance.CanCaptainRankUpOrUnlock();
		if (_targetId == 0)
		{
			_targetId = Singleton<CaptainInfo>.Instance.CheckCaptainFreeTrain();
			isRankUp = false;
		}

		if (_targetId != 0)
		{
			Show();
			// SetIcon runs after Show because Show resets the icon to the type default. The 1000
			// offset selects the alternate Officer entry; for example, a free-training captain
			// loads the Officer + 1000 sprite.
			SetIcon(_buildingItem.BuildingType + (isRankUp ? 0 : 1000));
		}
		else if (Singleton<FemaleCaptainInfo>.Instance.CanFreeCharge())
		{
			Show();
			SetIcon(_buildingItem.BuildingType + 1000);
		}
		else
		{
			Hide();
		}
	}

	private void CheckRemainsRemind()
	{
		if (Singleton<BuildingInfo>.Instance.IsBuildingActive(3051))
		{ 
			if (Singleton<RemainShopInfo>.Instance.RedPoint())
			{
				Show();
				return;
			}
		}
		Hide();
	}

	/// <summary>
	/// While the building's progress bar is visible, the bubble is hidden but kept wanted so it can
	/// resume. Otherwise it shows if the building is active and holds a captive at this slot.
	/// </summary>
	private void CheckPrisonRemind()
	{
		int pos = _buildingItem.BuildingPos;
		var ui = _BuildingManager.Instance.FindBuildingUi(pos);
		if (ui.progressBar.transform.gameObject.activeSelf)
		{
			Hide(true);
		}
		else if (Singleton<BuildingInfo>.Instance.IsBuildingActive(_buildingItem.BuildingPos) &&
		         Singleton<CaptPrisonInfo>.Instance.HasPrisonCaptByPos(_buildingItem.BuildingPos))
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void CheckStarMeetingRemind()
	{
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(26))
		{
			Hide();
			return;
		}
		
		StarMeetingInfo starMeeting = Singleton<StarMeetingInfo>.Instance;
		if (Singleton<ExploreShipsInfo>.Instance.HasFreeMinePos() || starMeeting.HasFreeSdPos())
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void CheckStrategicArmRed()
	{
		if (!Singleton<BuildingInfo>.Instance.IsBuildingActive((int) BuildingPos.StarTravelCenter))
		{
			Hide();
			return;
		}

		bool canUpgrade = Singleton<StarTravelInfo>.Instance.IsAvailable() || Singleton<StrategicArmInfo>.Instance.IsCanUpgradeLv();
		if (canUpgrade)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public bool IsTipShow()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Performs the building's action: most types open their dialog, while production types harvest
	/// directly. The optional callback is invoked only by the factory harvest path, after the
	/// harvest completes.
	/// </summary>
	public void OnClickTip(Action callback = null)
	{
		var type = _buildingItem.BuildingType;
		var pos = _buildingItem.BuildingPos;

		switch (_buildingItem.BuildingType)
		{
			case (int) BuildingType.MainBase:
				DialogManager.Show<_D_BaseCoating>().OnShow();
				Hide();
				break;
			case (int) BuildingType.ShipFactory:
				DialogManager.Show<_D_ShipFactory>().OnShow(pos);
				break;
			case (int) BuildingType.Shipyard: //造船厂
				DialogManager.Show<_D_Shipyard>().OnShow(pos);
				break;
			case (int) BuildingType.StarTravelCenter: //战略装置
				DialogManager.Show<_D_StrategicArm>().OnShow();
				AudioManager.Instace.PlaySound(AudioType.Clip, 135, 1f);
				break;
			case (int) BuildingType.BuffFactory: //增益工厂
				var produceInfo = Uinfo.Instance.Produce.GetProduceTeam(pos);
				// For this type, the bubble is shown only when CheckProduceTip found a finished
				// team.
				var pid = produceInfo.GetFinishedTeam().pid;
				produceInfo.Harvest(pid, pos);
				AudioManager.Instace.PlaySound(AudioType.Clip, 135, 1f);
				break;
			case (int) BuildingType.RadarShop: //电磁炮
				DialogManager.Show<_D_RadarShop>().OnShow();
				break;
			case (int) BuildingType.Dock: //造船厂
				// page stays -1 unless all rooms are full, in which case the dialog opens on page
				// 1. This uses the same capacity formula as CheckDockTip.
				int page = -1;
				int dockLv = Uinfo.Instance.Building.GetBuildingLv(pos);
				int dockRoomMax = Cfg.ShipDock.GetRoomCount(dockLv, pos / 1000);
				int expandLv = Singleton<ShipDockInfo>.Instance.GetExpansionLv(pos);
				if (Singleton<ShipDockInfo>.Instance.GetDockShipInfos(pos).Count >= dockRoomMax + expandLv)
				{
					page = 1;
				}

				DialogManager.Show<_D_Dock>().OnShow(pos, page);
				break;

			case (int) BuildingType.MetalFactory:
			case (int) BuildingType.SiliconFactory:
			case (int) BuildingType.RobotAlloy: //铁锭工厂
			case (int) BuildingType.RobotCrystal: //铁锭工厂
			case (int) BuildingType.RobotPolymer: //铁锭工厂
				ProduceTeamInfo produceInfo2 = Uinfo.Instance.Produce.GetProduceTeam(pos);
				// pid and id are copied before the harvest because the completion callback clears
				// _produceItemInfo, and the tech tip still needs pid2.
				int pid2 = _produceItemInfo.pid;
				int id2 = _produceItemInfo.id;
				// Robot factories and the silicon factory harvest with id 0; other factories pass
				// the finished item's id.
				if (Cfg.Building.IsRobotFactory(pos) || pos == (int)BuildingPos.SILICON_FACTORY)
				{
					id2 = 0;
				}

				produceInfo2.Harvest(id2, pos, items =>
				{
					switch (type)
					{
						case (int) BuildingType.MetalFactory:
							// The camera moves to the last active building returned for the tech,
							// and then every listed position plays the tech effect. With no active
							// building, only the tip is shown.
							List<int> techPosList = Cfg.Tech.GetBuildingPos(pid2);
							int showPos = GetBuildingForShowTech(techPosList);
							if (showPos > 0)
							{
								_CityMoveHelper.Instance.MoveToTargetBuildingPos(showPos, () =>
								{
									techPosList.ForEach(techPos =>
									{
										_BuildingManager.Instance.FindBuildingUi(techPos).Entity.ShowTechEffect();
									});
									MessageManager.ShowTechTip(pid2);
								});
							}
							else
							{
								MessageManager.ShowTechTip(pid2);
							}

							Game.Instance.AudioManager.PlaySound(AudioType.Clip, 25, 1f);
							break;
						case (int) BuildingType.RobotAlloy:
						case (int) BuildingType.RobotCrystal:
						case (int) BuildingType.RobotPolymer:
							Game.Instance.AudioManager.PlaySound(AudioType.Clip, 25,
								1f);
							PlaySoldierAnim();
							break;
						case (int) BuildingType.SiliconFactory:
							produceInfo2.Refresh();
							break;
					}

					AudioManager.Instace.PlaySound(AudioType.Clip, 135, 1f);
					// Clearing the cache lets CheckProduceTip find the next finished team. The
					// one-shot _callback stored by CheckMissionGuideEffect runs once and is then
					// cleared.
					_produceItemInfo = null;
					CheckProduceTip();
					callback?.Invoke();
					if (_callback != null)
					{
						_callback();
						_callback = null;
					}
				});

				break;

			case (int) BuildingType.Shop: // 星海食堂
				// Opens the mall on the tab of the first pending source, in the same order
				// CheckShopDailyReward tests them, and falls back to the daily reward tab.
				if (DailyRewardRedPoint())
				{
					DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_DailyReward);
				}
				else if (ReimainActKrRedPoint())
				{
					DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_ActKr);
				}
				else if (Singleton<VipShopInfo>.Instance.HasFreeItem())
				{
					DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop);
				}
				else
				{
					DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_DailyReward);
				}

				break;
			case (int) BuildingType.Officer: // 军官仓库
				DialogManager.Show<_D_CaptainHome>().OnShow();
				break;
			case (int)BuildingType.StarMeet:  // 星际会所
				DialogManager.Show<_D_StarMeeting>().OnShow();
				break;
			case (int)BuildingType.Remains:
				DialogManager.Show<_D_StarSeaWonders>().OnShow(pos);
				break;
			case (int)BuildingType.CaptPrison:  // 囚犯监狱
				DialogManager.Show<_D_CaptPrison>().OnShow(pos);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Returns the last position in the list that is positive and active, or 0 if none is. Example:
	/// [0, 12, 15] with both 12 and 15 active gives 15.
	/// </summary>
	private int GetBuildingForShowTech(List<int> posList)
	{
		int buildingPos = 0;
		posList.ForEach(pos =>
		{
			if (pos > 0 && Singleton<BuildingInfo>.Instance.IsBuildingActive(pos))
			{
				buildingPos = pos;
			}
		});
		return buildingPos;
	}

	/// <summary>
	/// Animates the soldier sprite from this bubble's screen point, taken with the city UI camera,
	/// to the menu's soldier image. It is skipped when the current scene has no UI camera.
	/// </summary>
	private void PlaySoldierAnim()
	{
		var cityMenu = _CityMenu.Instance;
		Sprite image = cityMenu._soldierImg.sprite;
		Camera menuCamera = GameSceneLoading.Instance._menuCamera;
		Camera cityCamera = _GameSceneManager.Instance.CurrentScene.UICamera;
		if (cityCamera != null)
		{
			Vector3 screenPosCity = cityCamera.WorldToScreenPoint(transform.position);
			Vector3 screenPosMenu =
				menuCamera.WorldToScreenPoint(cityMenu._soldierImg.transform.position);

			MessageManager.DoAnimInBatches2(image, screenPosCity, screenPosMenu, new Vector3(58, 58), 3);
		}
	}

	/// <summary>
	/// Hide(true) keeps the wanted flag, so a later SetCanShow(true) restores the bubble through
	/// Resume.
	/// </summary>
	public void SetCanShow(bool canShow)
	{
		if (canShow)
		{
			Resume();
		}
		else
		{
			Hide(true);
		}
	}

	/// <summary>
	/// Acts only when a finished item is cached: it exposes the harvest bubble for guide lookup and
	/// stores the callback that the factory harvest path runs once.
	/// </summary>
	public void CheckMissionGuideEffect(Action callback)
	{
		if (_produceItemInfo != null)
		{
			ExposedUI.Expose(new S_HarvestBubble(_btn, _produceItemInfo));
			SetCallback(callback);
		}
	}
}
