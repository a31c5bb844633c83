/*
 * Wraps one building's scene transform in a city view, handling its clicks and the particle
 * effects shown over it. The constructor hooks the click, and Start must run after Root is set: it
 * caches the upgrade anchors under Root and computes TipPos. Effect methods create their prefabs
 * on first use, then toggle and replay them, and the scheduler hides them after fixed delays. The
 * entity id becomes a building position through BuildingPos, and that position is the key for the
 * building manager, build-queue info and unlock checks.
 */
using System;
using UnityEngine;

public sealed class BuildingEntity
{
	public Transform transform { get; private set; }

	private readonly int _entityId;

	/// <summary>
	/// Ids strictly between 100 and 400 are divided by 100, so 250 gives 2. All others keep their
	/// last three digits, so 2050 gives 50 and 1040 gives 40.
	/// </summary>
	public int BuildingType
	{
		get
		{
			if (_entityId > 100 && _entityId < 400)
			{
				return _entityId / 100;
			}

			return _entityId % 1000;
		}
	}

	/// <summary>
	/// Ids below 1000 are used as they are. Larger ids get 1000 × (current base type − 1) added
	/// first, so id 40 on base type 2 tries 1040. That result is kept only if the building manager
	/// has a UI there. Because this can throw, every member that reads BuildingPos can throw too.
	/// </summary>
	public int BuildingPos
	{
		get
		{
			if (_entityId < 1000)
			{
				return _entityId;
			}
			else
			{
				//城市里的建筑
				var basePos = 1000 * ((int)(_GameSceneManager.Instance.GetCurrentBaseType()) - 1) + _entityId;
				if (_BuildingManager.Instance.FindBuildingUi(basePos) != null)
				{
					return basePos;
				}

				// This fallback tries the id plus 0, 1000 and 2000 in order and returns the first
				// position that has a UI.
				for (int i = 0; i < 3; ++i)
				{
					var pos = 1000 * i + _entityId;
					if (_BuildingManager.Instance.FindBuildingUi(pos) != null)
					{
						return pos;
					}
				}

				throw new Exception("can't find buildingPos from entity Id = " + _entityId);
			}
		}
	}

	public GameObject Root { get; set; }
	public Vector3 TipPos { get; set; }
	private EffectClickableBuilding _clickableEffect;
	private Transform _upgradeEffectRoot;
	private Transform _upgradeEffect;
	private Transform _upgradeEndEffect;

	private Transform _harvestEffect;

	private Transform _techEffect;
	private GameObject _freeEffect;

	/// <summary>
	/// Holds Time.time from the moment ShowUnderBuildEffect last started the construction effect.
	/// </summary>
	private float _tsEffect;

	/// <summary>
	/// Holds Time.time from the last ShowHarvestEffect. HideHarvestEffect's delayed check reads it,
	/// so only the newest show's timer takes effect.
	/// </summary>
	private float _tsEffect2;

	/// <summary>
	/// Lets Start set up anchors and TipPos only once, even when it is called repeatedly.
	/// </summary>
	private bool _hasStarted = false;
	
	public BuildingEntity(Transform transform, _ModelClickable co, int entityId)
	{
		_entityId = entityId;
		this.transform = transform;
		co.OnClick += OnMouseUpAsButton;
	}

	/// <summary>
	/// Needs Root to be assigned and this transform to have a grandparent, since both are read
	/// directly.
	/// </summary>
	public void Start()
	{
		if (_hasStarted)
		{
			return;
		}
		// Any children already under the anchor are destroyed from last to first, so the indexes
		// stay valid while removing. The anchor itself stays and becomes the parent for effects
		// created later.
		_upgradeEffectRoot = Root.transform.Find("PFB_City_upgrade");
		if (_upgradeEffectRoot != null && _upgradeEffectRoot.childCount > 0)
		{
			for (var i = _upgradeEffectRoot.childCount - 1; i >= 0; --i)
			{
				UnityEngine.Object.Destroy(_upgradeEffectRoot.GetChild(i).gameObject);
			}
		}
		// When this child exists, ShowTechEffect reuses it instead of loading a new instance.
		_techEffect = Root.transform.Find("PFB_City_upgrade2");
		var adaptPos = GetAdaptPos(_entityId);
		// For example, entity 1 places the tip at the grandparent's position plus (-0.3, 1.81, 0).
		var tipPos = transform.parent.parent.position + adaptPos;
		TipPos = tipPos;
		_hasStarted = true;
	}

	public void Refresh()
	{
	}

	/// <summary>
	/// The item is looked up, the camera moves to the position, and sound 10 plays only when Game
	/// exists. The item's tip is then clicked, with item.OnClick(-1) passed as the callback.
	/// </summary>
	private void OnMouseUpAsButton()
	{
		var item = GetBuildingItem();
		_CityMoveHelper.Instance.MoveToTargetBuildingPos(BuildingPos);
		if (Game.Instance != null) Game.Instance.AudioManager.PlaySound(AudioType.SFX, 10);
		item.ClickTipIfExist(() =>
		{
			item.OnClick(-1);
		});
	}

	BuildingItem GetBuildingItem()
	{
		return _BuildingManager.Instance.FindBuildingItem(BuildingPos);
	}

	/// <summary>
	/// The callback runs 0.5 s after the unlock effect is spawned. A null callback schedules
	/// nothing.
	/// </summary>
	public void ShowUnlockEffect(Action callback)
	{
		Game.Instance.AudioManager.PlaySound(AudioType.SFX, 15);
		new EffectBuildingUnlock(transform);
		if (callback != null)
		{
			_Scheduler.Instance.PerformWithDelay(0.5f, () =>
			{
				callback();
			});
		}
	}

	/// <summary>
	/// The first call only constructs the effect on the transform. Later calls re-show that same
	/// instance.
	/// </summary>
	public void OnShowClickableEffect()
	{
		if (_clickableEffect != null)
		{
			_clickableEffect.ShowEffect();
		}
		else
		{
			_clickableEffect = new EffectClickableBuilding(transform);
		}
	}

	public void OnRemoveClickableEffect()
	{
		if (_clickableEffect != null)
		{
			_clickableEffect.HideEffect();
		}
	}

	/// <summary>
	/// Does nothing when Start found no upgrade anchor. The loop prefab is loaded once with an
	/// identity local transform, and every show restarts all its particle systems.
	/// </summary>
	public void ShowUnderBuildEffect()
	{
		if (_upgradeEffectRoot == null)
		{
			return;
		}
		
		_upgradeEffectRoot.gameObject.SetActive(true);
		if (_upgradeEffect == null)
		{
			var effect = JDResources.LoadInstance<GameObject>("PFB_City_upgrade");
			effect.transform.SetParent(_upgradeEffectRoot);
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
			effect.transform.localRotation = Quaternion.identity;
			_upgradeEffect = effect.transform;
		}
		else
		{
			_upgradeEffect.gameObject.SetActive(true);
		}

		foreach (var particleSystem in _upgradeEffect.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Play();
		}
		_tsEffect = Time.time;
	}

	/// <summary>
	/// Particles always stop first. With hideImmediately, the anchor, loop and end effect are
	/// deactivated at once. Otherwise the end prefab shows, hides after 1.2 s, and the anchor and
	/// loop hide after 4 s.
	/// </summary>
	public void HideUnderBuildEffect(bool hideImmediately = false, bool waitConstructEnd = false)
	{
		if (_upgradeEffectRoot == null)
		{
			return;
		}
		if (_upgradeEffect == null)
		{
			return;
		}
		
		// The anchor is reactivated so the end effect can still play if the anchor had been
		// hidden.
		_upgradeEffectRoot.gameObject.SetActive(true);
		foreach (var particleSystem in _upgradeEffect.GetComponentsInChildren<ParticleSystem>())
		{
			var main = particleSystem.main;
			particleSystem.Stop();
		}

		if (hideImmediately)
		{
			if (_upgradeEffectRoot != null)
			{
				_upgradeEffectRoot.gameObject.SetActive(false);
			}
			if (_upgradeEffect != null)
			{
				_upgradeEffect.gameObject.SetActive(false);
			}
			if (_upgradeEndEffect != null)
			{
				_upgradeEndEffect.gameObject.SetActive(false);
			}
		}
		else
		{
			if (_upgradeEndEffect == null)
			{
				var effect = JDResources.LoadInstance<GameObject>("PFB_City_upgrade3");
				effect.transform.SetParent(_upgradeEffectRoot);
				effect.transform.localPosition = Vector3.zero;
				effect.transform.localScale = Vector3.one;
				effect.transform.localRotation = Quaternion.identity;
				_upgradeEndEffect = effect.transform;
			}
			else
			{
				_upgradeEndEffect.gameObject.SetActive(true);
			}

			// Set during construction-finish handling, this also hides the speed-up button on the
			// building's progress bar.
			if (waitConstructEnd)
			{
				var ui = _BuildingManager.Instance.FindBuildingUi(BuildingPos);
				ui.progressBar.HideConstructSpeedUpBtn(true);
			}

			_Scheduler.Instance.PerformWithDelay(1.2f, () =>
			{
				// These checks also catch objects destroyed during the delay, because Unity's ==
				// treats destroyed objects as null.
				if (_upgradeEndEffect != null)
				{
					_upgradeEndEffect.gameObject.SetActive(false);
				}
			});
			_Scheduler.Instance.PerformWithDelay(4f, () =>
			{
				if (_upgradeEffectRoot != null)
				{
					_upgradeEffectRoot.gameObject.SetActive(false);
				}
				if (_upgradeEffect != null)
				{
					_upgradeEffect.gameObject.SetActive(false);
				}
			});
		}
	}
	/// <summary>
	/// The flag on teamInfo lets this run once per build record. A null or already-flagged record
	/// returns without calling the callback. Otherwise it closes dialogs, plays the end effect and
	/// calls back after 0.5 s.
	/// </summary>
	public void DoAfterHideUnderBuildEffect(P_BuildingTeamInfo teamInfo, Action callback)
	{
		if (teamInfo == null || teamInfo.__isEndEffectPlayed__)
		{
			return;
		}
		teamInfo.__isEndEffectPlayed__ = true;
		DialogManager.CloseAllDialog();
		HideUnderBuildEffect(false, true);
		_Scheduler.Instance.PerformWithDelay(0.5f, () =>
		{
			if (callback != null) callback();
		});
	}

	/// <summary>
	/// Without a cached child, the effect is loaded under Root at scale 0.278. Each call plays it
	/// for 1.2 s, then hides it.
	/// </summary>
	public void ShowTechEffect()
	{
		if (_techEffect == null)
		{
			_techEffect = JDResources.LoadInstance<Transform>("PFB_City_upgrade2");
			_techEffect.SetParent(Root.transform);
			_techEffect.localPosition = Vector3.zero;
			_techEffect.localRotation = Quaternion.identity;
			_techEffect.localScale = new Vector3(0.278f, 0.278f, 0.278f);
		}
		_techEffect.gameObject.SetActive(true);
		foreach (var particleSystem in _techEffect.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Play();
		}
		_Scheduler.Instance.PerformWithDelay(1.2f, () =>
		{
			_techEffect.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// The offset comes from _entityId, normalized like BuildingType only for ids 101–399, so 250
	/// uses case 2 while 1040 matches its own case (3.64). Unlisted ids get a zero offset.
	/// </summary>
	Vector3 GetAdaptPos(int entityId)
	{
		var offset = 0f;
		var offsetZ = 0f;
		var offsetX = 0f;
		var instanceId = _entityId;
		if (instanceId > 100 && instanceId < 400)
		{
			instanceId /= 100;
		}
		
		switch (instanceId)
		{
			case 1:
				offset = 1.81f;
				offsetX = -0.3f;
				break;
			case 2: //基地指挥中心
				offset = 1.72f;
				break;
			case 3: //矿厂
				offset = 1.74f;
				break;
			case 6: //战机工厂
				offset = 3.7f;
				break;
			case 1040: 
				offset = 3.64f;
				break;
			case 7: //搬运工厂
				offset = 2.3f;
				break;
			case 1050: //兵方舟
			case 2050: //兵方舟
				offset = 13; 
				break;
			case 3050: //方舟升级
				offset = 13; 
				break;
			case 9:
				offset = 7f;
				offsetX = -1f;
				break;
			case 10:
				offset = 9.23f;
				break; 
			case 1010:
				offset = 9.23f;
				break; 
			case 11: //金矿
				offset = 1.6f;
				break;
			case 12: //仓库
				offset = 3.57f;
				break;
			case 13://医院
				offset = 3.7f;
				break;
			case 16:
				offset = 7f;
				break; 
			case 17:
				offset = 5;
				break;
			case 20: //王城
				offset = 0;
				break;
			case 21: //战机研究所
			case 22: //芯片实验室
			case 23: //物资补给站
				offset = 3;
				break;
			case 26: //情报站
				offset = 6.68f;
				break;
			case 28: //通讯站
				offset = 3.68f;
				break;
			case 30: //情报建筑区宿舍楼
				offset = 2.39f;
				break;
			case 40: //终端室
				offset = 3.7f;
				break;
			case 45: //飞车竞技场
				offset = 13.44f;
				break;
			case 1006: //人员工厂
				offset = 3.7f;
				break;
			case 1007: //装备保险柜
				offset = 3f;
				break;
			case 1008: //装备研究所
				offset = 3.84f;
				break;
			case 1017: //军校
				offset = 4.98f;
				break;
			case 1020: //公会大厅
				offset = 0;
				break;
			case 1021: //军事基地
				offset = 3f;
				break;
		}
		return new Vector3(offsetX, offset, offsetZ);
	}

	/// <summary>
	/// 切换基地时根据建筑所在位置调整建筑状态
	/// </summary>
	public void OnSwitchBase()
	{
		// Each effect branch runs only when the anchor's state differs from the building's build
		// state. Comparing the anchor with false uses Unity's bool conversion, which is false for
		// missing or destroyed objects.
		Root.SetActive(Singleton<BuildingInfo>.Instance.IsBuildingUnlock(BuildingPos));
		var teamInfo = Singleton<BuildingTeamInfo>.Instance.GetInfo(BuildingPos);
		if (teamInfo != null && teamInfo.left_time > 0)
		{
			if (_upgradeEffectRoot == false || _upgradeEffectRoot.gameObject.activeSelf == false)
			{
				ShowUnderBuildEffect();
			}
		}
		else
		{
			if (_upgradeEffectRoot != false && _upgradeEffectRoot.gameObject.activeSelf != false)
			{
				HideUnderBuildEffect(true);
			}
		}
		// While the construction anchor is active, the harvest effect is hidden at once. This
		// creates the harvest effect if it does not exist yet.
		if (_upgradeEffectRoot != false && _upgradeEffectRoot.gameObject.activeSelf != false)
		{
			HideHarvestEffect(true);
		}

		CheckGuideEff();
	}
	/// <summary>
	/// Acts only while a move-to-building guide mark exists. It highlights this building when the
	/// mark matches its position and removes the highlight otherwise.
	/// </summary>
	void CheckGuideEff()
	{
		var mark = SingletonMark.TryGetMark<M_MoveToBuilding>();
		if (mark != null)
		{
			if (mark.CheckItem(BuildingPos))
			{
				OnShowClickableEffect();
			}
			else
			{
				OnRemoveClickableEffect();
			}
		}
	}

	/// <summary>
	/// Lights are indexed 0–3 in the order Blue, Green, Red, Gold, matching effectColor.
	/// </summary>
	private GameObject[] _intelligenceShipLights;
	private Animation[] _intelligenceShipLightsAnimations;
	public void ChangeIntelligenceShipLight()
	{
		if (_intelligenceShipLights == null)
		{
			_intelligenceShipLights = new GameObject[]
			{
				Root.transform.Find("pfb_IntelligenceHolographicBlue").gameObject,
				Root.transform.Find("pfb_IntelligenceHolographicGreen").gameObject,
				Root.transform.Find("pfb_IntelligenceHolographicRed").gameObject,
				Root.transform.Find("pfb_IntelligenceHolographicGold").gameObject,
			};
		}
		if (_intelligenceShipLightsAnimations == null)
		{
			_intelligenceShipLightsAnimations = new Animation[4];
			for (var i = 0; i < _intelligenceShipLights.Length; ++i)
			{
				_intelligenceShipLightsAnimations[i] = _intelligenceShipLights[i].transform.GetComponent<Animation>();
			}
		}
		var latestTask = Singleton<BaseIntelligenceShipInfo>.Instance.GetLatestTaskType();
		int taskType = 0;
		if (latestTask != null)
		{
			taskType = Cfg.EmergencyTask.GetEmergencyInfoByEid(latestTask.eid).type;
		}
		// Task types map as 1 → 1, 2 or 4 → 2, 3 or 5 → 3, and anything else → 0. For example,
		// type 4 selects index 2, the Red light.
		int effectColor = -1; //0:无状态 1:自己方有任务 2:攻击对方有任务 3:防守
		switch (taskType)
		{
			case 1:
				effectColor = 1;
				break;
			case 2:
			case 4:
				effectColor = 2;
				break;
			case 3:
			case 5:
				effectColor = 3;
				break;
			default:
				effectColor = 0;
				break;
		}

		foreach (var t in _intelligenceShipLights)
		{
			t.gameObject.SetActive(false);
		}

		_intelligenceShipLights[effectColor].gameObject.SetActive(true);
		// All animation speeds reset to 1. If the latest task is unread, only the shown light's
		// animations run at 10.
		foreach (var aniArray in _intelligenceShipLightsAnimations)
		{
			foreach (AnimationState ani in aniArray)
			{
				ani.speed = 1;
			}
		}
		if (latestTask != null && latestTask.is_read == 0)
		{
			foreach (AnimationState ani in _intelligenceShipLightsAnimations[effectColor])
			{
				ani.speed = 10; 
			}
		}
	}

	/// <summary>
	/// Instantiates the prefab under the transform at half scale on first use. It is returned
	/// deactivated, so callers activate it themselves.
	/// </summary>
	GameObject GetHarvestEffect()
	{
		if (_harvestEffect == null)
		{
			var go = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("PFB_equipment_charge"), transform);
			_harvestEffect = go.transform;
			_harvestEffect.localPosition = Vector3.zero;
			_harvestEffect.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		foreach (var particleSystem in _harvestEffect.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Play();
		}

		_harvestEffect.gameObject.SetActive(false);
		return _harvestEffect.gameObject;
	}

	public void ShowHarvestEffect()
	{
		var go = GetHarvestEffect();
		go.SetActive(true);
		foreach (var particleSystem in go.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Play();
		}
		_tsEffect2 = Time.time;
		// The harvest effect hides itself 3 s after each show.
		_Scheduler.Instance.PerformWithDelay(3, () =>
		{
			HideHarvestEffect(false);
		});
	}

	public void HideHarvestEffect(bool hideImmediately = false)
	{
		var go = GetHarvestEffect();
		foreach (var particleSystem in go.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Stop();
		}
		if (hideImmediately)
		{
			go.SetActive(false);
		}
		else
		{
			// After another 3 s, the construction anchor is hidden only if no newer harvest show
			// happened and the building is not constructing.
			_Scheduler.Instance.PerformWithDelay(3, () =>
			{
				if (Time.time >= _tsEffect2 + 3 && !Uinfo.Instance.BuildingTeam.IsConstructing(BuildingPos) && _upgradeEffectRoot != null)
				{
					_upgradeEffectRoot.gameObject.SetActive(false);
				}
			});
		}
	}

	/// <summary>
	/// Created once under the transform, 2 units up at half scale, with world rotation reset to
	/// identity.
	/// </summary>
	public void ShowFreeEffect()
	{
		if (_freeEffect == null)
		{
			_freeEffect = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("pfb_city_free"), transform, false);
			_freeEffect.transform.localPosition = Vector3.up * 2;
			_freeEffect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			_freeEffect.transform.rotation = Quaternion.Euler(0, 0, 0);
		}
		_freeEffect.SetActive(true);
	}

	public void HideFreeEffect()
	{
		if (_freeEffect != null)
		{
			_freeEffect.SetActive(false);
		}
	}
}
