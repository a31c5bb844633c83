/*
 * Keeps one ship's battle state (hit points and maximum, shield, energy and its cap, the Ms
 * counter, active buffs) and pushes each change to the owner's ShipUI and to BattleEffectSystem or
 * EffectHelper visuals. The HP, shield, energy and Ms mutators add the value they are given and
 * then refresh the display, so callers pass values that already carry their sign. Buffs arrive
 * through OnBuff as int arrays: index 3 is the buff id, index 4 its value, and index 7 decides add
 * versus remove. OnBuff keeps the raw list, a per-merged-id sum and the buff ids counted under
 * each merged id. It calls AddBuff, UpdateBuff or RemoveBuff for the visuals and RefreshBuff last,
 * and the UI reads the sums through MergedBuffs.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleShipProperty : ShipUnitSlice
{
	public P_ShipFightingInfo Info { get; private set; }

	public int MaxHp { get; private set; }
	public int CurrentHp { get; private set; }

	public int EnergyCap { get; private set; }
	public int CurrentEnergy { get; private set; }

	public int CurrentMs { get; private set; }

	public int CurrentShield { get; private set; }

	/// <summary>
	/// Action arrays of the active buffs, stored by reference: an update writes the new value into
	/// index 4 of the stored array, and a later removal subtracts that stored value.
	/// </summary>
	private readonly List<int[]> _buffs = new List<int[]>();
	/// <summary>
	/// Sum of the index-4 values of all buffs under each merged id; this is what MergedBuffs
	/// exposes to the icons and the buff tip, and an entry is dropped once its last buff id is
	/// removed.
	/// </summary>
	private readonly DictionaryList<int, int> _mergedBuffs = new DictionaryList<int, int>(10);

	/// <summary>
	/// Buff ids currently counted under each merged id, used to tell when a merged entry has lost
	/// its last contributor.
	/// </summary>
	private readonly Dictionary<int, HashSet<int>> _mergedIdBuffIds = new Dictionary<int, HashSet<int>>(10);

	/// <summary>
	/// HP starts from hp_before, so a ship can enter battle below its maximum; EnergyCap starts
	/// from the base energy_need before any SkillAtkEnergy buff.
	/// </summary>
	public BattleShipProperty(ShipUnit owner, P_ShipFightingInfo info) : base(owner)
	{
		this.Info = info;
		MaxHp = info.hp_max;
		CurrentHp = Info.hp_before;
		EnergyCap = info.energy_need;
		CurrentEnergy = 0;
		CurrentMs = 0;
		CurrentShield = 0;
	}

	/// <summary>
	/// Changes only the maximum and leaves CurrentHp as it is. A non-negative change uses the
	/// format with an explicit plus and hint style 1; a negative one relies on the minus sign in
	/// the number and uses style 2, so -50 shows as -50.
	/// </summary>
	public void AddHpMax(int hpMaxDiff)
	{
		MaxHp += hpMaxDiff;
		owner.ShipUI.OnHpUpdated(CurrentHp, MaxHp, CurrentShield);

		Transform root = owner.ShipObject.transform;
		if (hpMaxDiff >= 0)
		{
			string hintStr = Lang.Get("上限 +{0}", hpMaxDiff);
			BattleEffectSystem.Instance.ShowString(root, hintStr, Info.ship_uuid, 1);
		}
		else
		{
			string hintStr = Lang.Get("上限 {0}", hpMaxDiff);
			BattleEffectSystem.Instance.ShowString(root, hintStr, Info.ship_uuid, 2);
		}
	}

	/// <summary>
	/// The value is added, not subtracted, so the caller supplies the sign, and the same value goes
	/// to the damage hint with its dmgType. CurrentHp is not clamped here; the bar clamps below
	/// zero only for display.
	/// </summary>
	public void ReduceHp(int dmg, int dmgType)
	{
		CurrentHp += dmg;
		owner.ShipUI.OnHpUpdated(CurrentHp, MaxHp, CurrentShield);
		Transform root = owner.ShipObject.transform;
		BattleEffectSystem.Instance.ShowDmgHint(dmg, dmgType,
			root.position, _Battle.Instance.camera, Info.ship_uuid);
	}

	/// <summary>
	/// Heal is added with no cap at MaxHp, and the same amount is shown through the heal hint.
	/// </summary>
	public void AddHp(int heal)
	{
		CurrentHp += heal;
		owner.ShipUI.OnHpUpdated(CurrentHp, MaxHp, CurrentShield);
		Transform root = owner.ShipObject.transform;
		BattleEffectSystem.Instance.ShowHealHint(heal,
			root.position, _Battle.Instance.camera, Info.ship_uuid);
	}

	/// <summary>
	/// A negative delta also shows a damage hint of type 3 with that value. After the change the
	/// shield visual is refreshed while any shield remains and removed at zero or below, e.g. a
	/// shield of 30 taking -30 is removed.
	/// </summary>
	public void OnShield(int deltaShield, int sourceShipId, int sourceCaptId)
	{
		CurrentShield += deltaShield;
		owner.ShipUI.OnHpUpdated(CurrentHp, MaxHp, CurrentShield);
		if (deltaShield < 0)
		{
			Transform root = owner.ShipObject.transform;
			BattleEffectSystem.Instance.ShowDmgHint(deltaShield, 3,
				root.position, _Battle.Instance.camera, Info.ship_uuid);
		}

		if (CurrentShield > 0)
		{
			owner.EffectHelper.ShowShield(deltaShield, Info.ship_id, sourceShipId, sourceCaptId, owner.ShipObject.transform);
		}
		else
		{
			owner.EffectHelper.RemoveShield();
		}
	}

	/// <summary>
	/// actionArr[4] is the amount and actionArr[6] picks the display: 2 goes through
	/// SetCurrentEnergy, the WithAnim path, and anything else sets the number directly.
	/// </summary>
	public void AddEnergy(int[] actionArr)
	{
		CurrentEnergy += actionArr[4];
		int type = actionArr[6];
		if (type == 2)
		{
			owner.ShipUI.SetCurrentEnergy(CurrentEnergy, EnergyCap);
		}
		else
		{
			owner.ShipUI.OnEnergyUpdated(CurrentEnergy, EnergyCap);
		}
	}

	/// <summary>
	/// Same pattern as AddEnergy, except that the displayed maximum is the fixed 5 rather than a
	/// stored cap.
	/// </summary>
	public void AddMs(int[] actionArr)
	{
		CurrentMs += actionArr[4];
		int type = actionArr[6];
		if (type == 2)
		{
			owner.ShipUI.SetCurrentMs(CurrentMs, 5);
		}
		else
		{
			owner.ShipUI.OnMsUpdated(CurrentMs, 5);
		}
	}

	/// <summary>
	/// HP of exactly zero already counts as dead.
	/// </summary>
	public bool IsDead()
	{
		return CurrentHp <= 0;
	}

	public DictionaryList<int, int> MergedBuffs {
		get { return _mergedBuffs; }
	}

	/// <summary>
	/// Linear search on index 3; the first match wins, whatever merged id it was stored under.
	/// </summary>
	private bool TryFindBuff(int buffID, out int[] buffArr)
	{
		for (int i = 0, imax = _buffs.Count; i < imax; i++)
		{
			if (_buffs[i][3] == buffID)
			{
				buffArr = _buffs[i];
				return true;
			}
		}
		buffArr = null;
		return false;
	}

	/// <summary>
	/// A positive actionArr[7] adds or updates the buff; zero or below removes it. Only the
	/// difference goes into the merged sum: buff 5 at 10 under merged id 31 makes the sum 10, an
	/// update of buff 5 to 15 adds 5 for 15, and buff 6 at 3 under the same id makes 18.
	/// </summary>
	public void OnBuff(int[] actionArr, int mergedBuffId)
	{
		int buffId = actionArr[3];
		if (actionArr[7] > 0)
		{
			int diff = 0;
			// An existing buff keeps its stored array with only index 4 overwritten, so UpdateBuff
			// runs for the visuals instead of AddBuff.
			if (TryFindBuff(buffId, out int[] preBuff))
			{
				diff = actionArr[4] - preBuff[4];
				preBuff[4] = actionArr[4];
				UpdateBuff(actionArr, mergedBuffId);
			}
			else
			{
				diff = actionArr[4];
				// The incoming array itself is stored, and its buff id is then registered under
				// the merged id.
				_buffs.Add(actionArr);
				AddBuff(actionArr, mergedBuffId);
				if (!_mergedIdBuffIds.TryGetValue(mergedBuffId, out var mergedBuffIds))
				{
					_mergedIdBuffIds[mergedBuffId] = new HashSet<int>();
				}
				_mergedIdBuffIds[mergedBuffId].Add(buffId);
			}
			// TryGetValue leaves mergedValue at 0 when the merged id is new, so the first buff
			// simply sets the sum.
			_mergedBuffs.TryGetValue(mergedBuffId, out int mergedValue);
			_mergedBuffs[mergedBuffId] = mergedValue + diff;
		}
		else
		{
			// Removing an unknown buff id changes no state, but RefreshBuff below still runs.
			if (TryFindBuff(buffId, out int[] buffArr))
			{
				this._buffs.Remove(buffArr);
				RemoveBuff(buffArr, mergedBuffId);
				if (_mergedIdBuffIds.TryGetValue(mergedBuffId, out var mergedBuffIds))
				{
					mergedBuffIds.Remove(buffId);
					// With the last contributor gone the merged entry is dropped rather than left
					// at zero. Otherwise the stored value, not the incoming one, is subtracted,
					// e.g. 18 minus buff 6's stored 3 gives 15. The emptied set stays in
					// _mergedIdBuffIds and is reused if the merged id returns.
					if (mergedBuffIds.Count == 0)
					{
						_mergedBuffs.Remove(mergedBuffId);
					}
					else
					{
						int value = buffArr[4];
						_mergedBuffs.TryGetValue(mergedBuffId, out int mergedValue);
						_mergedBuffs[mergedBuffId] = mergedValue - value;
					}
				}
			}
		}
		// Runs for adds, updates and removals alike, and reads the incoming value rather than the
		// stored one.
		RefreshBuff(actionArr, mergedBuffId);
	}

	/// <summary>
	/// Only SkillAtkEnergy reacts to a value change. The cap is recomputed from the base
	/// energy_need plus the new value rather than accumulated, so base 4 with value 2 gives 6 and
	/// an update to 3 gives 7.
	/// </summary>
	private void UpdateBuff(int[] actionArr, int mergedId)
	{
		if (mergedId == BuffID.SkillAtkEnergy)
		{
			EnergyCap = owner.ShipProperty.Info.energy_need + actionArr[4];
			owner.ShipUI.OnEnergyUpdated(CurrentEnergy, EnergyCap);
		}
	}

	/// <summary>
	/// For Attack, a positive incoming value plays effect 6 and zero or below plays effect 7, each
	/// with argument 1f; other merged ids show nothing here.
	/// </summary>
	private void RefreshBuff(int[] actionArr, int mergedId)
	{
		int diff = actionArr[4];
		switch (mergedId)
		{
			case BuffID.Attack:
			{
				if (diff > 0)
				{
					owner.EffectHelper.ShowEffectByEffId(6, 1f);
				}
				else
				{
					owner.EffectHelper.ShowEffectByEffId(7, 1f);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Shows the entry visuals for a newly added buff. actionArr[6] is read as the source ship
	/// uuid; zero leaves the source ship and captain ids at 0 with no lookup. The buff hint is
	/// shown for every added buff, even ids that fall to the default case, such as HitRate.
	/// </summary>
	private void AddBuff(int[] actionArr, int mergedId)
	{
		Transform root = owner.ShipObject.transform;
		int ship_id = owner.ShipProperty.Info.ship_id;
		int capt_id = owner.ShipProperty.Info.captain_id;
		int src_ship_uuid = actionArr[6];
		int src_ship_id = 0;
		int src_capt_id = 0;
		if (src_ship_uuid != 0)
		{
			P_ShipFightingInfo srcShipInfo = _Battle.Instance.GetShipInfoByUuid(src_ship_uuid);
			src_ship_id = srcShipInfo.ship_id;
			src_capt_id = srcShipInfo.captain_id;
		}

		BattleEffectSystem.Instance.ShowBuffHint(actionArr, root, Info.ship_uuid);

		switch (mergedId)
		{
			case BuffID.OnFire:
			{
				owner.EffectHelper.ShowEffect(mergedId, root, ship_id, src_ship_id, capt_id, src_capt_id);
				// Extra effect 23 is shown only for this one source ship id; RemoveBuff removes it
				// together with the OnFire effect.
				if (src_ship_id == 170300)
				{
					owner.EffectHelper.ShowEffectByEffId(23, -1f);
				}
				break;
			}
			case BuffID.Blind:
			{
				owner.EffectHelper.ShowEffectByEffId(7, 1f);
				break;
			}
			case BuffID.Stealth:
			{
				owner.EffectHelper.SetStealthy(root, ship_id);
				break;
			}
			case BuffID.StrikeBack:
			{
				// Reuses actionArr[6], the source ship uuid, as the ship to aim at.
				ShipUnit tgtShip = _Battle.Instance.GetShipByUuid(actionArr[6]);
				owner.EffectHelper.ShowAiming(tgtShip.ShipObject.transform);
				break;
			}
			case BuffID.SkillAtkEnergy:
			{
				// Same recomputation as UpdateBuff: base energy_need plus this buff's value.
				EnergyCap = owner.ShipProperty.Info.energy_need + actionArr[4];
				owner.ShipUI.OnEnergyUpdated(CurrentEnergy, EnergyCap);
				break;
			}
			case BuffID.Virus:
			{
				// The effects shown with -1f (14, 15 and 16 here, and 23 above) are the ones
				// RemoveBuff clears by effect id.
				owner.EffectHelper.ShowEffectByEffId(14, -1f);
				break;
			}
			case BuffID.DelayField:
			{
				owner.EffectHelper.ShowEffectByEffId(15, -1f);
				break;
			}
			case BuffID.ShieldField:
			{
				owner.EffectHelper.ShowEffectByEffId(16, -1f);
				break;
			}
			case BuffID.Frozen:
			{
				owner.EffectHelper.ShowFrozenEff(ship_id,24,root);
				break;
			}
			case BuffID.CopySelf:
			{
				owner.EffectHelper.SetCopySelf(root, ship_id);
				break;
			}
			// These cases also pass the ship object's gesture animation timestamp to ShowEffect.
			case BuffID.GravityField:
			{
				var ts = owner.ShipObject.GetGestureAnimTs();
				owner.EffectHelper.ShowEffect(mergedId,root,ship_id,src_ship_id,capt_id,src_capt_id,ts);
				break;
			}
			case BuffID.HighDField:
			{
				var ts = owner.ShipObject.GetGestureAnimTs();
				owner.EffectHelper.ShowEffect(mergedId,root,ship_id,src_ship_id,capt_id,src_capt_id,ts);
				break;
			}
			case BuffID.Fragile:
			{
				var ts = owner.ShipObject.GetGestureAnimTs();
				owner.EffectHelper.ShowEffect(mergedId,root,ship_id,src_ship_id,capt_id,src_capt_id,ts);
				break;
			}
			case BuffID.AvoidDmg:
			case BuffID.LaserDef:
			case BuffID.AntiAircraft:
			{
				var ts = owner.ShipObject.GetGestureAnimTs();
				owner.EffectHelper.ShowEffect(mergedId,root,ship_id,src_ship_id,capt_id,src_capt_id,ts);
				break;
			}
			case BuffID.Tank:
			case BuffID.Attack:
			case BuffID.Evade:
			case BuffID.NmVirus:
			case BuffID.Revenge:
			case BuffID.HealSelf:
			case BuffID.HealHuge:
			case BuffID.DmgDown:
			case BuffID.SlowHeal:
			case BuffID.RevengeMark:
			case BuffID.CrisisField:
			case BuffID.EvadeDown:
			case BuffID.ReflectShield:
			case BuffID.Expose:
			case BuffID.StoreEnergy:
			case BuffID.Delay:
			case BuffID.Confine:
			case BuffID.DelayField2:
			case BuffID.AttrTrans:
			case BuffID.MassEnergyMark:
			case BuffID.MassEnergyMirror:
			case BuffID.JustCause:
			case BuffID.AtkSpeedUp:
			{
				owner.EffectHelper.ShowEffect(mergedId, root, ship_id, src_ship_id, capt_id, src_capt_id);
				break;
			}

			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Undoes AddBuff's visuals for a removed buff. actionArr is the stored array here, so its
	/// index 4 holds the latest value.
	/// </summary>
	private void RemoveBuff(int[] actionArr, int mergedId)
	{
		switch (mergedId)
		{
			case BuffID.OnFire:
			{
				owner.EffectHelper.RemoveByBuffId(mergedId);
				owner.EffectHelper.RemoveByEffId(23);
				break;
			}
			case BuffID.Stealth:
			{
				Transform             root = owner.ShipObject.transform;
				P_ShipFightingInfo info = owner.ShipProperty.Info;
				owner.EffectHelper.SetUnStealthy(root, info);
				break;
			}
			case BuffID.StrikeBack:
			{
				owner.EffectHelper.RemoveAiming();
				break;
			}
			case BuffID.SkillAtkEnergy:
			{
				// Subtracts the stored value and clamps at 0, so a cap of 7 with a value of 3
				// returns to 4.
				EnergyCap = Mathf.Max(0, EnergyCap - actionArr[4]);
				owner.ShipUI.OnEnergyUpdated(CurrentEnergy, EnergyCap);
				break;
			}
			case BuffID.Virus:
			{
				owner.EffectHelper.RemoveByEffId(14);
				break;
			}
			case BuffID.DelayField:
			{
				owner.EffectHelper.RemoveByEffId(15);
				break;
			}
			case BuffID.ShieldField:
			{
				owner.EffectHelper.RemoveByEffId(16);
				break;
			}
			case BuffID.Frozen:
			{
				owner.EffectHelper.RemoveByEffId(24);
				break;
			}
			case BuffID.CopySelf:
			{
				owner.EffectHelper.DestroyCopy();
				break;
			}
			case BuffID.GravityField:
			{
				owner.EffectHelper.RemoveByBuffId(BuffID.GravityField);
				break;
			}
			case BuffID.HighDField:
			{
				owner.EffectHelper.RemoveByBuffId(BuffID.HighDField);
				break;
			}
			case BuffID.Fragile:
			{
				owner.EffectHelper.RemoveByBuffId(BuffID.Fragile);
				break;
			}
			case BuffID.AntiAircraft:
			{
				owner.EffectHelper.RemoveByBuffId(BuffID.AntiAircraft);
				break;
			}
			case BuffID.CrisisField:
			{
				owner.EffectHelper.RemoveByBuffId(BuffID.CrisisField);
				break;
			}
			case BuffID.AttrTrans:
			{
				owner.EffectHelper.RemoveByBuffId(BuffID.AttrTrans);
				break;
			}
			case BuffID.Tank:
			case BuffID.Attack:
			case BuffID.Evade:
			case BuffID.AvoidDmg:
			case BuffID.NmVirus:
			case BuffID.Revenge:
			case BuffID.HealSelf:
			case BuffID.HealHuge:
			case BuffID.LaserDef:
			case BuffID.DmgDown:
			case BuffID.SlowHeal:
			case BuffID.RevengeMark:
			case BuffID.EvadeDown:
			case BuffID.ReflectShield:
			case BuffID.Expose:
			case BuffID.StoreEnergy:
			case BuffID.Delay:
			case BuffID.Confine:
			case BuffID.DelayField2:
			case BuffID.MassEnergyMark:
			case BuffID.MassEnergyMirror:
			case BuffID.JustCause:
			case BuffID.AtkSpeedUp:
			{
				owner.EffectHelper.RemoveByBuffId(mergedId);
				break;
			}
			default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Resets energy, Ms and shield and clears the buff list and the sums; HP, MaxHp, EnergyCap and
	/// _mergedIdBuffIds keep their values.
	/// </summary>
	public override void InternalDestroy()
	{
		CurrentEnergy = 0;
		CurrentMs = 0;
		CurrentShield = 0;
		_buffs.Clear();
		_mergedBuffs.Clear();
	}
}

/// <summary>
/// Merged buff ids that OnBuff's mergedBuffId is matched against in AddBuff, RemoveBuff, UpdateBuff
/// and RefreshBuff. The same ids are the keys of MergedBuffs, which the UI looks up in
/// Cfg.BuffKeyword.
/// </summary>
public class BuffID
{
	public const int OnFire = 19; 				//点燃状态（持续伤害+缴械）
	public const int Tank = 23; 					//坦克模式
	public const int Attack = 31; 				//攻击模式
	public const int Evade = 35; 					//回避模式
	public const int Blind = 40; 					//盲射状态
	public const int StrikeBack = 41; 			//反击状态
	public const int SkillAtkEnergy = 51; 		//怒气增益
	public const int HitRate = 52; 				//命中增益
	public const int AvoidDmg = 53; 				//受伤减免
	public const int Virus = 60; 					//病毒
	public const int Frozen = 62; 				//冰冻
	public const int Stealth = 63; 				//隐身
	public const int DelayField = 65; 			//迟滞力场
	public const int ShieldField = 66; 			//防护力场
	public const int Fragile = 72; 				//易伤状态
	public const int GravityField = 79; 			//引力力场
	public const int HighDField = 80; 			//高密度力场
	public const int NmVirus = 86; 				//抗体病毒
	public const int Revenge = 87; 				//舰长技复仇
	public const int HealSelf = 92; 				//施加自身治疗状态
	public const int HealHuge = 93; 				//毛玉专属反弹治疗光环状态
	public const int LaserDef = 94; 				//激光护盾
	public const int AntiAircraft = 95; 			//伊布专属反击光环状态
	public const int DmgDown = 96; 				//伤害下降
	public const int CrisisField = 104; 			//潮涌力场
	public const int SlowHeal = 100; 			//治疗效果提升
	public const int RevengeMark = 102; 			//复仇标记
	public const int EvadeDown = 108; 			//回避下降
	public const int ReflectShield = 112; 		//反击护盾
	public const int Expose = 115; 				//暴露
	public const int StoreEnergy = 122; 			//储存怒气
	public const int Delay = 124; 				//延迟状态
	public const int Confine = 125; 				//定身状态
	public const int DelayField2 = 129; 			//迟滞状态v2
	public const int AtkSpeedUp = 10015; 		//增加攻速

	public const int CopySelf = 133; 			//复制
	public const int AttrTrans = 134; 			//龙师属性转换
	public const int MassEnergyMark = 137; 		//大众聚能标记
	public const int MassEnergyMirror = 138; 	//大众聚能光环
	public const int JustCause = 139; 	//正义的惩戒
}
