/*
 * Drives one pooled world-map unit, built from a frame prefab with a planet model parented under
 * it. SetInfo turns server info into a planet type, a scene position, attached effects and UI.
 * Update expires timed effects and ticks the registered IUpdate items. OnGetFromPool and
 * OnStoreToPool switch the unit between use and the pool. Effects are tracked in one cache so that
 * cleanup can return them all to their pool. ShowDialog opens the dialog that matches the planet
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using msg.proto.SmallStarActivity;

public class _WorldUnit
{
	private const long CompleteEffectTimeout = 3L;

	private const float GridHighLightEffectTime = 3f;

	/// <summary>
	/// Pooled pirate units are parked at this position in OnStoreToPool.
	/// </summary>
	private static readonly Vector3 defaultPiratePos = new Vector3(-1000f, 1000f, 0f);

	/// <summary>
	/// Every effect made through AddEffect is kept here, so RemoveEffect and CleanEffect can return
	/// it to the WorldEffect pool.
	/// </summary>
	private readonly List<WorldEffect> _effectCache = new List<WorldEffect>();

	private ObjectGroup Obj;

	private GameObject _root;

	private GameObject _myUI;

	private GameObject _myPlanet;

	private Transform _effectRoot;

	private Transform _exUIRoot;

	private WorldEffect _effectShield;

	private WorldEffect _selectedEffect;

	private WorldEffect _gridHighLightEffect;

	private StarDestroyer _starDestroyer;

	/// <summary>
	/// Time.time value after which Update removes the grid highlight effect.
	/// </summary>
	private float GridHighLight_EndTime;

	public _PlanetEffect _effetManager;

	private Main_PP my_pp;

	private _PirateAnimDelay _pirateAnim;

	private TrailRenderer[] _trails;

	private PlanetType _planetType;

	private PlanetType _planetType_npcDetail;

	/// <summary>
	/// Star gate animation state, -1 until SetStarGateEffect first runs. After that it is 0 while
	/// protected, 1 when neither protected nor translating, and 2 while translating. A stored 0
	/// makes the next call set NeedTransition.
	/// </summary>
	private int _status = -1;

	private readonly List<IUpdate> _updateList = new List<IUpdate>();

	/// <summary>
	/// When set, Update adds the completion effect once server time passes _completeTs, but only if
	/// at most 3 timestamp units late.
	/// </summary>
	private bool _showComplete;
	private long _completeTs;

	private bool _inFocus;

	private P_WorldUnitInfo _planetInfo;

	private Vector2 _worldPos;

	private readonly bool _isPirate;

	private Animator _effectAnimator;

	private Animator _aniStarGate;

	private static readonly List<Vector3> _effectSize = new List<Vector3>
	{
		new Vector3(1f, 1f, 1f),
		new Vector3(1.1f, 1.1f, 1.1f)
	};

	public GameObject gameObject
	{
		get;
		private set;
	}

	public Transform transform
	{
		get;
		private set;
	}

	public string name
	{
		get
		{
			return this.gameObject.name;
		}
	}

	/// <summary>
	/// Created on first access. FireStarDestroyer, RemoveStarDestroyer and CloseStarDestroyer read
	/// the field directly, so they do nothing until this getter has run.
	/// </summary>
	public StarDestroyer StarDestroyer
	{
		get
		{
			if (this._starDestroyer == null)
			{
				this._starDestroyer = new StarDestroyer
				{
					Unit = this
				};
			}
			return this._starDestroyer;
		}
	}

	public static _WorldUnit Get(P_WorldUnitInfo info)
	{
		return WorldObjPool.Inst.Get_PlanetObj(info);
	}

	/// <summary>
	/// InitObj must run before ActiveEffectManager, because it sets _myPlanet, which that method
	/// searches. The pirate animator is set up before the model is activated.
	/// </summary>
	public _WorldUnit(GameObject framePrefab, GameObject objPrefab, string pfbName, bool isPirateType)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(framePrefab);
		GameObject modelObject = UnityEngine.Object.Instantiate<GameObject>(objPrefab);
		this.gameObject = gameObject;
		this.transform = gameObject.transform;
		this.InitObj(gameObject.GetComponent<ObjectGroup>(), modelObject);
		this._isPirate = isPirateType;
		if (this._isPirate)
		{
			this.InitPirateAnim(modelObject.transform);
		}
		this.ActiveEffectManager();
		modelObject.SetActive(true);
		gameObject.name = pfbName;
	}

	/// <summary>
	/// Looks up the named children of the frame's ObjectGroup and parents the model under
	/// PlanetAnchor at the origin. It puts the model on layer 22, which SetPlanetInUI_Store also
	/// restores.
	/// </summary>
	private void InitObj(ObjectGroup a, GameObject planetObj)
	{
		this.Obj = a;
		this._root = this.Obj.Get<Transform>("Root").gameObject;
		this.my_pp = new Main_PP();
		this.my_pp.InitUI(this.Obj.Get<ObjectGroup>("UIroot"), this);
		this._myUI = this.Obj.Get<Transform>("Canvas").gameObject;
		Transform transform = this.Obj.Get<Transform>("PlanetAnchor");
		this._myPlanet = transform.gameObject;
		this._effectRoot = this.Obj.Get<Transform>("EffectAnchor");
		this._exUIRoot = this.Obj.Get<Transform>("ExUIAnchor");
		this._trails = planetObj.GetComponentsInChildren<TrailRenderer>();
		planetObj.transform.SetParent(transform);
		planetObj.transform.localPosition = Vector3.zero;
		planetObj.SetLayerToChildren(22);
	}

	private void InitPirateAnim(Transform mesh)
	{
		if (this._pirateAnim == null)
		{
			this._pirateAnim = new _PirateAnimDelay();
		}
		this._pirateAnim.Init(mesh);
	}

	private void PlayPirateAnim()
	{
		if (this._pirateAnim != null)
		{
			this._pirateAnim.PlayAnimator();
		}
	}

	private void PausePirateAnim()
	{
		if (this._pirateAnim != null)
		{
			this._pirateAnim.StopAnimator();
		}
	}

	/// <summary>
	/// Clears the trail history, so a unit that has been moved or reused does not draw a streak
	/// from its old position.
	/// </summary>
	private void ClearTrails()
	{
		if (this._trails.Length > 0)
		{
			for (int i = 0; i < this._trails.Length; i++)
			{
				this._trails[i].Clear();
			}
		}
	}

	public GameObject GetPlanetObj()
	{
		return this._myPlanet;
	}

	public Main_PP GetUI()
	{
		return this.my_pp;
	}

	public void HideAll()
	{
		this.HideUI();
		this.HidePlanet();
	}

	public void ShowAll()
	{
		this.ShowUI();
		this.ShowPlanet();
	}

	public void HideUI()
	{
		this._myUI.SetActive(false);
	}

	public void ShowUI()
	{
		this._myUI.SetActive(true);
	}

	public void HidePlanet()
	{
		this._root.SetActive(false);
	}

	public void ShowPlanet()
	{
		this._root.SetActive(true);
	}

	/// <summary>
	/// A selection effect is added only on the change from unfocused to focused, so repeated true
	/// calls do not stack effects. A false call always removes it.
	/// </summary>
	public void SetFocus(bool x)
	{
		if (!x)
		{
			this._inFocus = false;
			this.ClearEffectRef(ref this._selectedEffect);
		}
		else if (!this._inFocus)
		{
			this._inFocus = true;
			// Large units (GetPositionCount above 1, for example 4) get the large ring;
			// single-cell units get the mini ring.
			string effectName = (!this.IsLargeUnit()) ? "world_selected_mini" : "world_selected_large";
			this._selectedEffect = this.AddEffect(effectName);
			this._selectedEffect.transform.localPosition = new Vector3(0f, -2f, 0f);
		}
	}

	public void ActiveEffectManager()
	{
		this._effetManager = this._myPlanet.GetComponentInChildren<_PlanetEffect>();
	}

	public void RefreshUIinfo()
	{
		this.my_pp.SetPlanetInfo(this._planetInfo, this._planetType, this._planetType_npcDetail);
	}

	public void SetDefaultInfo(P_WorldUnitInfo info)
	{
		this._planetInfo = info;
	}

	/// <summary>
	/// The planet type and NPC detail must be set before RefreshMod and RefreshUIinfo, which both
	/// read them. The position is applied after that, and trails are cleared last so the jump is
	/// not drawn.
	/// </summary>
	public void SetInfo(P_WorldUnitInfo _info)
	{
		this.ShowAll();
		this._planetType = PlanetTypeID.GetPlanetType(_info.land_type);
		if (this._planetType == PlanetType.NPC)
		{
			// The detail type is only resolved for NPC planets. For all other types it is reset to
			// Undefined, so a stale value from earlier pooled use cannot affect the shield checks.
			this._planetType_npcDetail = PlanetTypeID.GetNpcPlanetType_Detail(_info.land_type, _info.land_lv);
		}
		else
		{
			this._planetType_npcDetail = PlanetType.Undefined;
		}
		this._planetInfo = _info;
		this._worldPos = WorldPosition.PlanetId_to_WorldPos_V2(this._planetInfo.planet_id);
		this.RefreshMod();
		this.RefreshUIinfo();
		this.SetScenePos(WorldPosition.WorldPosToScenePos(this._worldPos));
		this.ClearTrails();
	}

	public void RefreshUI()
	{
		this.my_pp.SetPlanetInfo(this._planetInfo);
	}

	public void FireStarDestroyer()
	{
		if (this._starDestroyer != null)
		{
			this._starDestroyer.Fire();
		}
	}

	public void RemoveStarDestroyer()
	{
		if (this._starDestroyer != null)
		{
			this._starDestroyer.RemoveEffect();
		}
	}

	public void CloseStarDestroyer()
	{
		if (this._starDestroyer != null)
		{
			this._starDestroyer.Close();
		}
	}

	public void SetStarDestroyer(int startPos, int endPos)
	{
		this.StarDestroyer.SetStarDestroyer(startPos, endPos);
	}

	/// <summary>
	/// Only stores the info and positions the unit. No type, effects or UI are set.
	/// </summary>
	public void SetEmptyInfo(P_WorldUnitInfo info)
	{
		this._planetInfo = info;
		this._worldPos = WorldPosition.PlanetId_to_WorldPos_V2(this._planetInfo.planet_id);
		this.SetScenePos(WorldPosition.WorldPosToScenePos(this._worldPos));
	}

	public P_WorldUnitInfo GetPlanetInfo()
	{
		return this._planetInfo;
	}

	/// <summary>
	/// The references are nulled before the cached effects are pooled, so Update and SetFocus
	/// cannot later act on effects already returned to the pool.
	/// </summary>
	private void CleanEffect()
	{
		this.RemoveStarDestroyer();
		this._effectShield = null;
		this._selectedEffect = null;
		this._gridHighLightEffect = null;
		this._effectCache.ForEach(delegate(WorldEffect effect)
		{
			effect.StoreToPool();
		});
		this._effectCache.Clear();
		this._exUIRoot.DestroyChildren();
		this.DestroyAnimator();
	}

	/// <summary>
	/// At most one added Animator exists at a time; any earlier one is destroyed first.
	/// </summary>
	public Animator AddAnimator()
	{
		this.DestroyAnimator();
		this._effectAnimator = this._myPlanet.AddComponent<Animator>();
		return this._effectAnimator;
	}

	public void DestroyAnimator()
	{
		if (this._effectAnimator != null)
		{
			UnityEngine.Object.Destroy(this._effectAnimator);
			this._effectAnimator = null;
		}
	}

	/// <summary>
	/// Act2108ModulePack and any type not listed get no shield or damage effect.
	/// </summary>
	private void CheckSetEffect()
	{
		switch (this._planetType)
		{
		case PlanetType.Player:
		case PlanetType.Res:
		case PlanetType.NPC:
		case PlanetType.Asteroid:
		case PlanetType.DeadStar:
		case PlanetType.Moon:
		case PlanetType.CircularRuins:
		case PlanetType.Act2108CopyBase:
			this.SetEffect();
			break;
		case PlanetType.Act2108StarGate:
			this.SetEffect();
			this.SetStarGateEffect();
			break;
		case PlanetType.Act2108ModulePack:
			break;
		}
	}

	private void SetEffect()
	{
		this.SetShieldEffect();
		this.SetDamageEffect();
	}

	/// <summary>
	/// A longProtectTime of zero or less means no shield. Otherwise Update removes the shield once
	/// server time passes longProtectTime.
	/// </summary>
	private void SetShieldEffect()
	{
		if (this._planetInfo.longProtectTime <= 0L)
		{
			return;
		}
		if (this.IsLargeUnit())
		{
			this._effectShield = this.AddEffect("world_shield_high");
			// A land level ending in 9, for example 19 or 29, gets the 1.3 scale before the
			// NPC_Ming and NPC_Du check is made.
			if (this._planetInfo.land_lv % 10 == 9)
			{
				this._effectShield.transform.localScale = Vector3.one * 1.3f;
			}
			else if (this._planetType_npcDetail == PlanetType.NPC_Ming || this._planetType_npcDetail == PlanetType.NPC_Du)
			{
				this._effectShield.transform.localScale = Vector3.one * 1.2f;
			}
			else
			{
				this._effectShield.transform.localScale = Vector3.one;
			}
			if (this._planetType == PlanetType.CircularRuins)
			{
				this._effectShield.transform.localPosition = new Vector3(-1f, 0f, 0f);
			}
			else
			{
				this._effectShield.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			// Player, NPC_Guard and resource units use the offset variant at the default scale and
			// skip the scaling below.
			if (this._planetType == PlanetType.Player || this._planetType_npcDetail == PlanetType.NPC_Guard || this._planetType == PlanetType.Res)
			{
				this._effectShield = this.AddEffect("world_shield_low_2");
				this._effectShield.transform.localPosition = new Vector3(0f, -2f, 0f);
				return;
			}
			this._effectShield = this.AddEffect("world_shield_low");
			float shieldScale = 1f;
			if (PlanetTypeID.IsSubBase(this._planetType))
			{
				shieldScale = 1.1f;
			}
			else if (this._planetType == PlanetType.Act2108StarGate)
			{
				shieldScale = 2f;
			}
			this._effectShield.transform.localScale = Vector3.one * shieldScale;
		}
	}

	/// <summary>
	/// Does nothing unless the 2108 activity exists and IsDuration is true. The animator is looked
	/// up lazily on the model.
	/// </summary>
	private void SetStarGateEffect()
	{
		if (ActInfo_2108.Instance == null)
		{
			return;
		}
		if (!ActInfo_2108.Instance.IsDuration())
		{
			return;
		}
		if (this._aniStarGate == null)
		{
			this._aniStarGate = this._myPlanet.GetComponentInChildren<Animator>();
		}
		// Example: the previous call saw protection (status 0), and now protect_ts is 0 and the
		// gate is not translating. NeedTransition is then true, InProtect is false, and status
		// becomes 1.
		bool needTransition = this._status == 0;
		bool inProtect = this._planetInfo.protect_ts > 0;
		bool inTranslate = ActInfo_2108.Instance.StarGateInTranslate.Contains(this._planetInfo.planet_id);
		this._aniStarGate.SetBool("NeedTransition", needTransition);
		this._aniStarGate.SetBool("InProtect", inProtect);
		this._aniStarGate.SetBool("InTranslate", inTranslate);
		if (inTranslate)
		{
			this._status = 2;
		}
		else if (!inProtect)
		{
			this._status = 1;
		}
		else
		{
			this._status = 0;
		}
	}

	private void SetDamageEffect()
	{
		// The damage effect needs both is_def and is_defeat to be positive.
		if (this._planetInfo.is_def > 0 && this._planetInfo.is_defeat > 0)
		{
			if (this.IsLargeUnit())
			{
				this.AddEffect("world_damage_high");
			}
			else
			{
				this.AddEffect("world_damage_low");
			}
		}
	}

	private void SetFlareEffect()
	{
		if (this._planetType == PlanetType.DeadStar)
		{
			if (this._planetInfo.binary_status == 0)
			{
				this.AddEffect("pfb_moon_battle");
			}
		}
	}

	public void AddEventComplete()
	{
		this.AddEffect("PFB_Event_Complete");
	}

	/// <summary>
	/// Only one highlight is active at a time. Calls made while one is active do not extend its
	/// 3-second end time.
	/// </summary>
	public void AddGridHighLight_5x5()
	{
		if (this._gridHighLightEffect == null)
		{
			this.GridHighLight_EndTime = Time.time + 3f;
			this._gridHighLightEffect = this.AddEffect("pfb_grid_dotted_line");
			this._gridHighLightEffect.transform.localPosition = new Vector3(0f, -2f, 0f);
		}
	}

	/// <summary>
	/// A negative land_type hides the model and returns before any effects or extra UI are added.
	/// </summary>
	private void RefreshMod()
	{
		if (this._planetInfo.land_type < 0)
		{
			this._myPlanet.SetActive(false);
			return;
		}
		this._myPlanet.SetActive(true);
		// The scale is reset to one first, because a pooled unit may have been a land type 201
		// shrunk to 0.7 before.
		this._myPlanet.transform.localScale = Vector3.one;
		this.CheckSetEffect();
		if (this._planetInfo.land_type == 201)
		{
			this._myPlanet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}
		this.CheckExUI();
	}

	public Vector2 GetWorldPos()
	{
		return this._worldPos;
	}

	/// <summary>
	/// The scale is reset first, so the shrink applied to land type 13 does not carry over to later
	/// uses.
	/// </summary>
	private void SetScenePos(Vector3 newScePos)
	{
		this.transform.localScale = Vector3.one;
		// Land type 13 gets random jitter of up to 0.3 on x and z. Below level 100 it gets a
		// random height from -40 to 120. Otherwise it drops by 0 to 50 and shrinks: a drop of 30
		// gives scale 1 - 30/75 = 0.6, and the smallest is about 0.33.
		if (this._planetInfo.land_type == 13)
		{
			newScePos.x += UnityEngine.Random.Range(-0.3f, 0.3f);
			newScePos.z += UnityEngine.Random.Range(-0.3f, 0.3f);
			if (this._planetInfo.land_lv < 100)
			{
				newScePos.y = UnityEngine.Random.Range(-40f, 120f);
			}
			else
			{
				float drop = UnityEngine.Random.Range(0f, 50f);
				newScePos.y = -drop;
				this.transform.localScale = Vector3.one * (1f - drop / 75f);
			}
		}
		this.transform.localPosition = newScePos;
	}

	/// <summary>
	/// The unit goes back into the pool keyed by its current planet info.
	/// </summary>
	private void StoreToPool()
	{
		WorldObjPool.Inst.Store_PlanetObj(this._planetInfo, this);
	}

	public void RemoveFromAnchor()
	{
		this.StoreToPool();
	}

	public void SetObjAnchor(Transform ach)
	{
		this.transform.SetParent(ach);
	}

	public void CheckExUI()
	{
		// The pirate model UI is exposed only for the pirate whose planet id matches the compass's
		// last searched pirate position.
		if (this._planetInfo != null && this._planetType == PlanetType.Pirate && this._planetInfo.planet_id == Singleton<WorldCompassInfo>.Instance.LastSearchPiratePos)
		{
			ExposedUI.Expose<S_PirateModel>(new S_PirateModel(this._exUIRoot, this._planetInfo.land_lv));
		}
	}

	/// <summary>
	/// The completion and shield checks use server time, while the grid highlight uses local
	/// Time.time.
	/// </summary>
	public void Update()
	{
		long serverTimestamp = TimeManager.ServerTimestamp;
		if (this._showComplete && serverTimestamp > this._completeTs)
		{
			this._showComplete = false;
			if (serverTimestamp - this._completeTs <= 3L)
			{
				this.AddEventComplete();
			}
		}
		if (this._effectShield != null && serverTimestamp > this._planetInfo.longProtectTime)
		{
			this.ClearEffectRef(ref this._effectShield);
		}
		if (this._gridHighLightEffect != null && Time.time > this.GridHighLight_EndTime)
		{
			this.GridHighLight_EndTime = 0f;
			this.ClearEffectRef(ref this._gridHighLightEffect);
		}
		this.UpdateItems();
	}

	/// <summary>
	/// After the chosen dialog opens, effect sound 71 plays. The Act2110Boss case returns before
	/// the sound when ActInfo_2110.Instance is null.
	/// </summary>
	public void ShowDialog()
	{
		PlanetType planetType = this._planetType;
		JDDebug.Dump(this._planetInfo, "----_planetInfo----");
		switch (planetType)
		{
		case PlanetType.ThroneGuard:
			DialogManager.Show<_D_FleetAction_base>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.Res:
			if (PlanetTypeID.GetResPlanetType_Detail(this.GetPlanetInfo().land_type) == PlanetType.Res_Soldier)
			{
				DialogManager.Show<_D_Top_AtkMine2>().OnShow(this.GetPlanetInfo());
			}
			else
			{
				DialogManager.Show<_D_Top_AtkMine>().OnShow(this.GetPlanetInfo());
			}
			break;
		case PlanetType.NPC:
			this.ShowNPCDialog();
			break;
		case PlanetType.StellarPoint:
			DialogManager.Show<_D_StellarPanel>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.FocusPlanet:
			DialogManager.Show<_D_StellarStarPanel>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.StellarBuilding:
			DialogManager.Show<_D_StellarBPanel>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.KrShip:
			DialogManager.Show<_D_KrShipPanel>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.RebelMetal:
		case PlanetType.RebelCrystal:
		case PlanetType.RebelEnergy:
		case PlanetType.RebelTrainShip:
		case PlanetType.RebelElite:
		{
			P_WorldUnitInfo rebelInfo = this.GetPlanetInfo();
			// The rebel info is fetched through a callback. The attack dialog opens only if the
			// rebel's uid is the current user's; otherwise an alert naming the planet is shown.
			Singleton<WorldRebelInfo>.Instance.GetWorldRebelInfo(rebelInfo.planet_id, delegate(P_RebelInfo data)
			{
				if (data.uid != User.Uid)
				{
					Alert.Ok(Lang.Get("此{0}由其他玩家激活，不可攻击", new object[]
					{
						rebelInfo.planet_name
					}), null);
				}
				else
				{
					DialogManager.Show<_D_AtkWorldRebel>().OnShow(this.GetPlanetInfo(), data);
				}
			});
			break;
		}
		case PlanetType.GeneralM:
		case PlanetType.TNM:
		case PlanetType.SNM:
		case PlanetType.GNM:
			DialogManager.Show<_D_MStationPanel>().OnShow(this.GetPlanetInfo(), null);
			break;
		case PlanetType.GeneralFission:
		case PlanetType.TNFission:
		case PlanetType.SNFission:
		case PlanetType.GNFission:
		case PlanetType.GeneralRemnant:
		case PlanetType.TNRemnant:
		case PlanetType.SNRemnant:
		case PlanetType.GNRemnant:
			DialogManager.Show<_D_MStationWild>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.UrgentTaskMonster:
			DialogManager.Show<_D_Top_Star>().OnShow(this.GetPlanetInfo(), false);
			break;
		case PlanetType.GeminiBoss:
		{
			P_WorldUnitInfo planetInfo = this.GetPlanetInfo();
			// The boss data arrives through a callback, and the dialog opens only then.
			ActInfo_2081.Instance.GetWildBossInfo(planetInfo.planet_id, delegate(P_2081BossInfo data)
			{
				DialogManager.Show<_D_Top_2081GeminiBoss>().OnShow(planetInfo, data);
			});
			break;
		}
		case PlanetType.Act2108CopyBase:
			// The captor (cqr_uid equal to User.Uid) gets the outpost dialog; everyone else gets
			// the generic star dialog.
			if (this._planetInfo.cqr_uid == User.Uid)
			{
				DialogManager.Show<_D_Outpost>().OnShow(this._planetInfo, 0);
			}
			else
			{
				DialogManager.Show<_D_Top_Star>().OnShow(this.GetPlanetInfo(), false);
			}
			break;
		case PlanetType.Act2108Boss:
			DialogManager.Show<_D_Top_2108Boss>().OnShow(this.GetPlanetInfo());
			break;
		case PlanetType.Act2110Boss:
		{
			P_WorldUnitInfo bossInfo = this.GetPlanetInfo();
			ActInfo_2110 instance = ActInfo_2110.Instance;
			if (instance == null)
			{
				return;
			}
			DialogManager.Show<_D_Top_2110Boss>().OnShow(bossInfo, instance.FindRoomInfoByPos(bossInfo.planet_id));
			break;
		}
		default:
			DialogManager.Show<_D_Top_Star>().OnShow(this.GetPlanetInfo(), false);
			break;
		}
		Game.Instance.AudioManager.PlaySound(AudioType.Effect, 71, 1f, 0f, 0f, 1f, true);
	}

	/// <summary>
	/// NPC_Huang opens the black hole dialog only when ENABLE_BLACKHOLE is set. NPC_Guard opens the
	/// level-25 dialog. Every other case falls back to the generic star dialog.
	/// </summary>
	private void ShowNPCDialog()
	{
		PlanetType planet_npcDetail = this._planetType_npcDetail;
		if (planet_npcDetail != PlanetType.NPC_Huang)
		{
			if (planet_npcDetail != PlanetType.NPC_Guard)
			{
				DialogManager.Show<_D_Top_Star>().OnShow(this.GetPlanetInfo(), false);
			}
			else
			{
				DialogManager.Show<_D_Lv25NpcPlanet>().OnShow(this.GetPlanetInfo());
			}
		}
		else if (GameSceneWorld.ENABLE_BLACKHOLE)
		{
			DialogManager.Show<_D_BlackHole_Planet>().OnShow(this.GetPlanetInfo());
		}
		else
		{
			DialogManager.Show<_D_Top_Star>().OnShow(this.GetPlanetInfo(), false);
		}
	}

	public void OnWorldPirateAttackLevelTrigger()
	{
		// Only units of land type 201 refresh their UI on this trigger.
		if (this._planetInfo != null && this._planetInfo.land_type == 201)
		{
			this.RefreshUIinfo();
		}
	}

	public void OnGetFromPool()
	{
		if (this._isPirate)
		{
			this.PlayPirateAnim();
		}
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// SetFocus(false) runs first and removes the selection effect from the cache. CleanEffect then
	/// pools the remaining effects. Pirates pause their animation and are parked off to the side.
	/// </summary>
	public void OnStoreToPool()
	{
		this.SetFocus(false);
		this.CleanEffect();
		if (this._effetManager != null)
		{
			this._effetManager.ClearEffects();
		}
		this.ClearTrails();
		if (this._isPirate)
		{
			this.PausePirateAnim();
			this.transform.localPosition = _WorldUnit.defaultPiratePos;
		}
		this.my_pp.Store();
	}

	public bool IsLargeUnit()
	{
		return this._planetInfo.GetPositionCount() > 1;
	}

	/// <summary>
	/// The effect is parented without keeping its world position and placed at the anchor origin.
	/// Callers set any offset after this returns.
	/// </summary>
	public WorldEffect AddEffect(string effectName)
	{
		WorldEffect worldEffect = WorldEffect.Get(effectName);
		worldEffect.transform.SetParent(this._effectRoot, false);
		worldEffect.transform.localPosition = Vector3.zero;
		this._effectCache.Add(worldEffect);
		return worldEffect;
	}

	/// <summary>
	/// Searches from the end and removes only the first match. An effect not in the cache is left
	/// alone and is not pooled.
	/// </summary>
	public void RemoveEffect(WorldEffect effect)
	{
		for (int i = this._effectCache.Count - 1; i >= 0; i--)
		{
			if (this._effectCache[i] == effect)
			{
				this._effectCache[i].StoreToPool();
				this._effectCache.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Takes the field by reference, so the caller's field is nulled as well as the effect being
	/// pooled.
	/// </summary>
	private void ClearEffectRef(ref WorldEffect effect)
	{
		if (effect != null)
		{
			this.RemoveEffect(effect);
		}
		effect = null;
	}

	public void AddUpdateItem(IUpdate item)
	{
		this._updateList.Add(item);
	}

	public void RemoveUpdateItem(IUpdate item)
	{
		this._updateList.Remove(item);
	}

	private void UpdateItems()
	{
		// The count is read once, so items added during this loop are first updated on the next
		// call.
		int count = this._updateList.Count;
		for (int i = 0; i < count; i++)
		{
			this._updateList[i].Update();
		}
	}

	/// <summary>
	/// Moves the planet onto layer 12 at the local origin and hides the canvas. SetPlanetInUI_Store
	/// undoes this and returns the unit to the pool.
	/// </summary>
	public void SetPlanetInUI()
	{
		this.transform.localPosition = Vector3.zero;
		this.gameObject.AddComponent<EffectOrderUtil>();
		this._myPlanet.SetLayerToChildren(12);
		this.HideUI();
	}

	public void SetPlanetInUI_Store()
	{
		UnityEngine.Object.Destroy(this.gameObject.GetComponent<EffectOrderUtil>());
		this._myPlanet.SetLayerToChildren(22);
		this.ShowUI();
		this.RemoveFromAnchor();
	}
}
