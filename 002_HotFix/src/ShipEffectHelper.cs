/*
 * Per-ship battle visuals attached through ShipUnitSlice. Effects taken from BattleEffectSystem
 * are kept in showingEff by effect id and handed back through RemoveEffect. Prefab instances
 * loaded by path are kept in showingBuff by buff id and destroyed on removal. Requests for an id
 * already held are ignored, except shields, which are removed and replaced. The stealth effect,
 * the ship copy and the attack-prepare effect each sit in their own property. Timed removals run
 * through JDCoroutine.Delay on the parent's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipEffectHelper : ShipUnitSlice
{
	public ShipEffectHelper(ShipUnit shipUnit) : base(shipUnit) { }

	private readonly Dictionary<int, GameObject> showingBuff = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> showingEff = new Dictionary<int, GameObject>();

	/// <summary>
	/// Loaded once on first use and shared by all helpers; only element 0 is applied.
	/// </summary>
	private static Material[] _stealthMatArr;
	public static Material[] StealthMatArr
	{
		get
		{
			if (_stealthMatArr == null)
			{
				_stealthMatArr = new Material[]{ 
					JDResources.Load<Material>("Battle_radar/mat_stealth")
				};
			}
			return _stealthMatArr;
		}
	}

	/// <summary>
	/// Original shared materials, saved by renderer position and restored in the same order, so the
	/// restore needs the same renderer list as the swap.
	/// </summary>
	public Material[] normalMats;


	private void SetNormalStealthy(MeshRenderer[] meshs)
	{
		for (int i = 0; i < meshs.Length; i++)
		{
			if (normalMats == null)
			{
				// Sized from the first call's mesh count; later calls reuse the same array.
				normalMats = new Material[meshs.Length];
			} 
			normalMats[i] = meshs[i].sharedMaterial;
			meshs[i].sharedMaterial = StealthMatArr[0];
		}
	}

	private void SetNormalUnStealthy(MeshRenderer[] meshs)
	{
		// Nothing saved yet means no swap happened, so there is nothing to restore.
		if (normalMats == null)
		{
			return;
		}
		for (int i = 0; i < meshs.Length; i++)
		{ 
			meshs[i].sharedMaterial = normalMats[i]; 
		}
	}

	public GameObject stealthyEffect { get; private set; }

	public void SetStealthy(Transform tr, int shipId)
	{
		// Only ship 170300 gets effect 1; every other id, 300151 included since it keeps 0, takes
		// the material swap on child 2.
		int effId = 0;
		if (shipId == 300151)
		{
			effId = 0;
		}

		if (shipId == 170300)
		{
			effId = 1;
		}

		if (effId != 0)
		{
			// The effect object is fetched once and reused across stealth calls; child 2 is hidden
			// while it shows.
			if (stealthyEffect == null)
			{
				stealthyEffect = BattleEffectSystem.Instance.GetEffect(effId);
			}

			stealthyEffect.SetActive(true);
			stealthyEffect.transform.SetParent(tr, false);

			var child = tr.GetChild(2);
			if (child != null)
			{
				child.gameObject.SetActive(false);
			}
		}
		else
		{ 
			SetNormalStealthy(tr.GetChild(2).GetComponentsInChildren<MeshRenderer>());
		}
	}

	public void SetUnStealthy(Transform tr, P_ShipFightingInfo shipInfo)
	{
		// Mirrors SetStealthy: ship 170300 destroys its effect and shows child 2 again; other
		// ships get their saved materials back.
		if (shipInfo.ship_id == 170300)
		{
			if (stealthyEffect != null)
			{
				GameObject.Destroy(stealthyEffect);
				stealthyEffect = null;
			}
			var child = tr.GetChild(2);
			if (child != null)
			{
				child.gameObject.SetActive(true);
			}
		}
		else
		{
			SetNormalUnStealthy(tr.GetChild(2).GetComponentsInChildren<MeshRenderer>());
		}
	}


	private static Material[] _copySelfMat;
	public static Material[] CopySelfMat
	{
		get
		{
			if (_copySelfMat == null)
			{
				_copySelfMat = new Material[]{ 
					JDResources.Load<Material>("Battle/mat_Captain_Skill_projection")
				};
			}
			return _copySelfMat;
		}
	}
	public GameObject copyShip {get; private set; }
	public void SetCopySelf(Transform shipTrans, int shipId)
	{ 
		if (copyShip == null)
		{
			// Cloned once as a child of the ship, so it moves with the ship, and later calls only
			// re-place and re-skin it.
			copyShip = GameObject.Instantiate<GameObject>(shipTrans.gameObject, shipTrans);
		}
		copyShip.transform.localPosition = new Vector3(0, -1, 0);

		var tr = copyShip.transform;
		// Only the clone's child 2 is re-skinned; a clone with fewer than three children keeps its
		// materials.
		if (tr.childCount < 3)
		{
			return;
		}
		Transform chile = tr.GetChild(2);
		if (chile == null)
		{
			return;
		}
		var meshs = chile.GetComponentsInChildren<MeshRenderer>();
		if (meshs == null)
		{
			return;
		}
		for (int i = 0; i < meshs.Length; i++)
		{
			meshs[i].sharedMaterial = CopySelfMat[0];
		}
	}

	public void DestroyCopy()
	{ 
		// copyShip is not reset here; Unity reports a destroyed object as null, which lets
		// SetCopySelf build a new clone afterwards.
		GameObject.Destroy(copyShip);
	}

	/// <summary>
	/// Effect id of the shield on show, 0 when none; a lower id never replaces a higher one, so 36
	/// outranks 2.
	/// </summary>
	private int _shieldId;
	public void ShowShield(int value, int shipId, int sourceShipId, int sourceCaptId, Transform parent)
	{
		int effId = GetShieldEffId(value, sourceShipId, sourceCaptId);

		// Equal ids pass, so repeating a shield request swaps in a fresh effect object.
		if (effId < _shieldId)
		{
			return;
		}
		RemoveShield();

		GameObject go = BattleEffectSystem.Instance.GetEffect(effId);
		showingEff[effId] = go;
		go.SetActive(true);
		_shieldId = effId; 
		// Scale and position are set before SetParent with worldPositionStays false, so they are
		// kept as local values under parent.
		if (shipId == 300391)
		{
			go.transform.localScale = new Vector3(3,3,3);
			go.transform.localPosition = new Vector3(-1, 3.5f, 0);
		}
		else
		{
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
		}
		go.transform.SetParent(parent, false);
	}


	private int GetShieldEffId(int value, int sourceShipId, int sourceCaptId)
	{
		var t = Cfg.Captain.GetUniqueDataByCaptainId(sourceCaptId);
		// Effect 36 needs a positive value, captain 26 as source, and that captain's config naming
		// sourceShipId as its ship; anything else gets effect 2.
		if (value > 0 && sourceCaptId == 26 && t != null && t.ship_id == sourceShipId)
		{
			return 36;
		}

		return 2;
	}

	/// <summary>
	/// Clears both shield ids, whichever is showing, then resets _shieldId so any shield can show
	/// next.
	/// </summary>
	public void RemoveShield()
	{
		if (showingEff.ContainsKey(36))
		{
			BattleEffectSystem.Instance.RemoveEffect(36, showingEff[36]);
			showingEff.Remove(36);
		}

		if (showingEff.ContainsKey(2))
		{
			BattleEffectSystem.Instance.RemoveEffect(2, showingEff[2]);
			showingEff.Remove(2);
		}
		_shieldId = 0;
	}

	public void ShowFrozenEff(int shipId, int effId, Transform parent)
	{
		// Only ship 170000 shows this effect, and only once per effect id.
		if (shipId != 170000)
		{
			return;
		}
		if (showingEff.ContainsKey(effId) == true)
		{
			return;
		}
		GameObject go = BattleEffectSystem.Instance.GetEffect(effId);
		showingEff[effId] = go;
		go.transform.SetParent(parent, false);
		go.SetActive(true);
		go.transform.localPosition = new Vector3(0, -0.1f, 0);
		go.transform.localEulerAngles = new Vector3(0, -24, 0);
	}

	public void RemoveByEffId(int effId)
	{
		if (showingEff.ContainsKey(effId) == true)
		{
			BattleEffectSystem.Instance.RemoveEffect(effId, showingEff[effId]);
			showingEff.Remove(effId);
		}
	}

	public void ShowOnSummon(Transform parent, int srcShipId, int newShipId)
	{
		// Source ships 170150, 170550, 170600 and 170850 map to effects 26 to 29; all others get
		// 25.
		int effId = GetSummonIdByShipId(srcShipId);
		// When this effect already shows, no second copy and no second removal timer start.
		if (showingEff.ContainsKey(effId) == true)
		{
			return;
		}
		GameObject go = BattleEffectSystem.Instance.GetEffect(effId); 
		showingEff[effId] = go; 
		go.transform.SetParent(parent, false);
		go.SetActive(true);

		if (newShipId == 170851)
		{
			go.transform.localScale = new Vector3(3, 3, 3);
		}
		else
		{
			go.transform.localScale = new Vector3(1, 1, 1);
		}
		// After Delay(2) the effect is removed by id; if the entry is already gone by then, the
		// removal does nothing.
		JDCoroutine.Instance.StartCoroutine(parent.gameObject, JDCoroutine.Delay(2, delegate
		 {
			 RemoveByEffId(effId);
		 }));
	}

	private int GetSummonIdByShipId(int srcShipId)
	{
		switch (srcShipId)
		{
			case 170150:
				return 26;
			case 170550:
				return 27;
			case 170600:
				return 28;
			case 170850:
				return 29;
			default:
				return 25;
		}
	}



	public void ShowAiming(Transform target)
	{
		// _target is this ship; the target parameter is the point aimed at.
		BattleShip _target = owner.ShipObject;
		int effId = 3;
		if (showingEff.ContainsKey(effId) == false)
		{
			GameObject go = BattleEffectSystem.Instance.GetEffect(effId);
			showingEff[effId] = go;
			go.transform.SetParent(_target.transform, false);
			go.SetActive(true);
		}

		// Runs on every call, so repeated calls keep the line from the weapon node to the target
		// current while the effect stays.
		showingEff[effId].GetComponentInChildren<LineRenderer>().SetPositions(new Vector3[] { _target.GetWeaponNode().position, target.position });
	}

	public void RemoveAiming()
	{
		int effId = 3;
		RemoveByEffId(effId);
	}

	public void ShowEffectByEffId(int effId, float effectTime = -1)
	{ 
		// While IsAccToNextRound is true, timed effects are skipped; untimed ones (effectTime not
		// above 0) still show.
		if (_Battle.Instance.IsAccToNextRound () && effectTime > 0)
		{
			return;
		}
		// An effect already showing keeps its old timer; no new removal is scheduled.
		if (showingEff.ContainsKey(effId) == true)
		{
			return;
		}

		GameObject go = BattleEffectSystem.Instance.GetEffect(effId);
		showingEff[effId] = go;

		Transform parent = owner.ShipObject.transform;
		go.transform.SetParent(parent, false);
		go.SetActive(true);

		int shipId = owner.ShipProperty.Info.ship_id;

        // Boss ships get effects 4 to 7 at triple scale; other effects keep their own scale.
        if (Cfg.Rebel.IsBossShip(shipId) || Cfg.WorldMonst.IsBoss(shipId))
        {
			if (effId == 4 || 
				effId == 5 || 
				effId == 6 || 
				effId == 7)
			{ 
				go.transform.localScale = new Vector3(3, 3, 3);
			}
		}

		if (effectTime > 0)
		{
			RemoveByEffId(parent, effId, effectTime);
		}
	}

	public void RemoveByEffId(Transform parent, int effId, float effectTime)
	{
		// Schedules the id-based removal, which does nothing if the effect was removed earlier.
		JDCoroutine.Instance.StartCoroutine(parent.gameObject, JDCoroutine.Delay(effectTime, delegate
		{
			RemoveByEffId(effId);
		}));
	}

	public void ShowExtraDmgEffect(int effectLv)
	{
		const float TIME = 1f;
		if (effectLv == 1)
		{
			ShowEffectByEffId(12, TIME);
		}
		else
		{
			int effId = 12;
			ShowEffectByEffId(effId, TIME);
		}
	}

	public void ShowEffect(int buffId, Transform parent, int selfShipId, int srcShipId, int cid, int srcCid, float ts = -1)
	{
		// Duplicate buff ids are ignored. The path is looked up by ship ids first, then by captain
		// ids; with no path, nothing is shown.
		if (showingBuff.ContainsKey(buffId) == false)
		{
			string path = GetBuffEffectPath(buffId, selfShipId, srcShipId);
			if (string.IsNullOrEmpty(path) == true)
			{
				path = GetBuffEffectPathByCid(buffId, cid, srcCid);
			}
			if (string.IsNullOrEmpty(path) == true)
			{
				return;
			}
			showingBuff[buffId] = JDResources.LoadInstance<GameObject>(path); 
			showingBuff[buffId].transform.SetParent(parent, false);
			// Both helpers read the instance back from showingBuff, so the entry must be stored
			// first.
			SetAnimTs(buffId, selfShipId, ts);
			SetLocalPos(buffId, selfShipId);
		}
	}

	public void RemoveByBuffId(int buffId)
	{
		if (showingBuff.ContainsKey(buffId) == true)
		{
			GameObject.Destroy(showingBuff[buffId]);
			showingBuff.Remove(buffId);
		}
	}

	private void SetLocalPos(int buffId, int selfShipId)
	{
		// Per-ship tweaks for a few buff ids; unlisted pairs keep the prefab's transform. Buff 86
		// resets scale to one for any other ship.
		switch (buffId)
		{
			case 79:
				if (selfShipId == 170350)
				{ 
					showingBuff[buffId].transform.localPosition = new Vector3(0, -4, 0);
				}
				break;
			case 19:
				if (Cfg.Rebel.IsBossShip(selfShipId) || Cfg.WorldMonst.IsBoss(selfShipId))
				{ 
					showingBuff[buffId].transform.localScale = new Vector3(2, 2, 2);
				}
				break;
			case 86:
				if (selfShipId == 170700)
				{ 
					showingBuff[buffId].transform.localScale = new Vector3(2, 2, 2);
				}
				else
				{
					showingBuff[buffId].transform.localScale = Vector3.one;
				}
				break;
			case 53:
				if (selfShipId == 170350)
				{ 
					showingBuff[buffId].transform.localPosition = new Vector3(0, 0.16f, 0);
				}
				break;
			case 72:
			case 23:
			case 87:
				switch (selfShipId)
				{
					case 170350:
						showingBuff[buffId].transform.localPosition = new Vector3(0, 0.16f, 0);
						break;
					case 170450:
						showingBuff[buffId].transform.localPosition = new Vector3(0.2f, 2.5f, 2.6f);
						showingBuff[buffId].transform.localEulerAngles = new Vector3(0, 53.8f, 0);
						break;
					case 170451:
						showingBuff[buffId].transform.localPosition = new Vector3(-4.9f, 2.5f, 1);
						showingBuff[buffId].transform.localEulerAngles = new Vector3(0, -73, 0);
						break;
				}
				break;
		}
	}
	private void SetAnimTs(int buffId, int selfShipId, float ts)
	{
		// A negative ts leaves the animation as it starts; otherwise the listed buff and ship
		// pairs jump to normalized time ts on layer 0.
		if (ts < 0)
		{
			return;
		}
		Animator animator = showingBuff[buffId].GetComponentInChildren<Animator>();
		if (animator == null)
		{
			return;
		}
		switch (buffId)
		{
			case 79:
				if (selfShipId == 170100)
				{
					animator.Play("ani_boss_002", 0, ts);
				}
				break;
			case 72:
				if (selfShipId == 170350)
				{
					animator.Play("ani_boss_007", 0, ts);
				}
				break;
			case 53:
				if (selfShipId == 170350)
				{
					animator.Play("ani_boss_007", 0, ts);
				}
				break;
			case 94:
			case 95:
				if (selfShipId == 300391)
				{
					animator.Play("new_boss_016", 0, ts);
				}
				break;
			case 80:
				if (selfShipId == 170150)
				{
					animator.Play("ani_boss_004", 0, ts);
				}
				break;
		}
	}

	private string GetBuffEffectPathByCid(int buffId, int cid, int srcCid)
	{
		// Only buffs 31, 96, 53 and 108 have captain-based paths, chosen by srcCid; anything else
		// returns empty.
		switch (buffId)
		{
			case 31:
			case 96:
				switch (srcCid)
				{
					case 43:
						return "Battle/PFB_buff_ship_05";
					case 52:
						return "Battle/PFB_buff_ship_06";
					case 23:
						return "Battle/PFB_buff_ship_07";
					case 73:
						return "Battle/PFB_buff_ship_08";
				}
				break;
			case 53:
				switch (srcCid)
				{
					case 84:
						return "Battle/PFB_buff_ship_10";
					case 31:
						return "Battle/PFB_buff_ship_11";
				}
				break;
			case 108:
				switch (srcCid)
				{
					case 84:
						return "Battle/PFB_buff_ship_09";
				}
				break;
		}
		return string.Empty;
	}

	private string GetBuffEffectPath(int buffId, int selfShipId, int srcShipId)
	{
		// Buffs 19 and 86 always yield a path, with ship-specific overrides checked first; 102,
		// 112 and the later cases each map straight to one path; other ids need a matching ship,
		// else empty.
		switch (buffId)
		{
			case 19:
				if (selfShipId == 170550)
				{
					return "Battle/pfb_boss009_buff02";
				}
				else if (srcShipId == 300151)
				{
					return "Battle/pfb_boss003_skill02";
				} 
				return "Battle/PFB_Captain_Skill_ship_damaged";

			case 79:
				if (selfShipId == 170100)
				{
					return "Battle/pfb_boss002_buff01";
				}
				else if (selfShipId == 170350)
				{
					return "Battle/pfb_boss007_skill1";
				}
				break;
			case 72:
				switch (selfShipId)
				{
					case 170350:
						return "Battle/pfb_boss007_buff02";
					case 170300:
						return "Battle/pfb_boss010_buff02";
					case 170450:
					case 170451:
						return "Battle/pfb_boss_006_buff02";
				}
				break;
			case 53:
				switch (selfShipId)
				{
					case 170350:
						return "Battle/pfb_boss007_buff01";
					case 170550:
						return "Battle/pfb_boss009_buff01";
				}
				break;
			case 86:
				if (selfShipId == 170700)
				{
					return "Battle/pfb_boss013_buff01";
				} 
				return "Battle/pfb_boss008_buff01";
			case 92:
				if (selfShipId == 300291)
				{
					return "Battle/pfb_boss008_buff02";
				}
				break;
			case 23:
				if (selfShipId == 170450 || selfShipId == 170451)
				{
					return "Battle/pfb_boss_006_buff01";
				}
				break;
			case 87:
				if (selfShipId == 170450 || selfShipId == 170451)
				{
					return "Battle/pfb_boss_006_buff03";
				}
				break;
			case 104:
				if (selfShipId == 170700)
				{
					return "Battle/pfb_boss013_buff02";
				}
				break;
			case 94:
			case 95:
				if (selfShipId == 300391)
				{
					return "Battle/pfb_boss016_buff01";
				}
				break;
			case 100:
				if (selfShipId == 170750)
				{
					return "Battle/pfb_boss014_buff01";
				}
				break;
			case 93:
				if (selfShipId == 170750)
				{
					return "Battle/pfb_boss014_buff02";
				}
				break;
			case 10015:
				if (selfShipId == 170750)
				{
					return "Battle/pfb_boss014_buff03";
				}
				break;
			case 80:
				if (selfShipId == 170150)
				{
					return "Battle/pfb_boss004_buff01";
				}
				break;
			case 102:
				return "Battle/pfb_boss018_buff01";
			case 112:
				return "Battle/PFB_battle_reflection_shield";
			case 115:
				return "Battle/PFB_battle_exposed";
			case 124:// 延迟模块
				return "Battle/PFB_Captain_Skill_DelayModule";
			case 125://延时机体压缩
				return "Battle/PFB_Captain_Skill_Compression";
			case 122://延时球状闪光
				return "Battle/PFB_Captain_Skill_BallLight";
			case 129:
				return "Battle/PFB_Captain_Skill_ForceField";
			case 134:// 护盾体
				return "Battle/PFB_Captain_Skill_Halo";
			case 137:// 攻击蓄力
				return "Battle/pfb_Captain_Skill_MassEnergy_001";
			case 138:// 射击蓄力
				return "Battle/pfb_Captain_Skill_MassEnergy_002";
		}
		return string.Empty;
	}

	private GameObject prepareEffect { get; set; }

	public void ShowAtkPrepare(int shipId, Transform parent, string path, float ts = 0)
	{
		// Only one prepare effect exists at a time; while it does, further calls are ignored, and
		// Delay(2) removes it.
		if (prepareEffect == null)
		{
			prepareEffect = JDResources.LoadInstance<GameObject>(path);
			prepareEffect.SetActive(true);
			prepareEffect.transform.SetParent(parent, false);

			if (shipId == 170750)
			{
				var anima = prepareEffect.GetComponentInChildren<Animator>();
				if (anima != null)
				{
					anima.Play("ani_boss_014", 0, ts);
				}
			}
			JDCoroutine.Instance.StartCoroutine(parent.gameObject, JDCoroutine.Delay(2, delegate
			 {
				 RemoveAtkPrepare();
			 }));
		}
	}

	public void RemoveAtkPrepare()
	{ 
		if (prepareEffect != null)
		{
			GameObject.Destroy(prepareEffect);
			prepareEffect = null;
		}
	}

    public void ShowSceneAction(int sceneID)
    {
        // Scenes 1 and 2 show effect 21 or 22 with effectTime 5 and play sound 153. The sound
        // plays even when IsAccToNextRound skips the effect, and other ids do nothing.
        if (sceneID == 1)
        {
			ShowEffectByEffId(21, 5);
			owner.ShipObject.PlayActionSound(153, 1.0f);
		}
		else if (sceneID == 2)
        {
			ShowEffectByEffId(22, 5);
			owner.ShipObject.PlayActionSound(153, 1.0f);
		}
	}

    public override void InternalDestroy()
	{
		// Only references are dropped; shown objects are neither removed nor destroyed here, and
		// pending delayed removals then find nothing to remove.
		normalMats = null;
		stealthyEffect = null;
		prepareEffect = null; 

		showingBuff.Clear();
		showingEff.Clear();
	}
}
