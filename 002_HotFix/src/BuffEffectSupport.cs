/*
 * Resolves buff and skill effect ids to prefab paths and hands out instances. Ids listed for
 * pooling come from a BuffEffectPool and go back into it, while other ids are loaded fresh and
 * destroyed on removal. EffectId holds the id constants, and BuffEffectPool keeps one object pool
 * per registered id, parking returned objects hidden under a shared layer. Callers must pass
 * RemoveEffect the same id they used with GetEffect.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffEffectSupport
{
    private BuffEffectPool _effPool;

    /// <summary>
    /// Filled once by ConfigEffectPath. Every id passed to GetEffect needs an entry here, or the
    /// indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, string> _effectPath = new Dictionary<int, string>(40);

    /// <summary>
    /// Ids whose instances are recycled; each needs a path in _effectPath when the constructor
    /// registers its pool.
    /// </summary>
    private HashSet<int> _effIdNeedPool = new HashSet<int>();

    public BuffEffectSupport(Transform poolLayer)
    {
        // The path table must be filled before the loop below, which looks up a path for each
        // pooled id.
        ConfigEffectPath();
        ConfigEffectPool();
        _effPool = new BuffEffectPool(poolLayer);
        foreach (var effSetId in _effIdNeedPool)
        {
            _effPool.SetEffectPool(effSetId, _effectPath[effSetId]);
        }
    }

    /// <summary>
    /// A pooled id gets its instance from the pool; any other id loads a new instance on each call,
    /// which the caller holds until RemoveEffect.
    /// </summary>
    public GameObject GetEffect(int effectId)
    {
        if (_effIdNeedPool.Contains(effectId))
        {
            return _effPool.GetEffect(effectId);
        }
        else
        {
            return JDResources.LoadInstance<GameObject>(_effectPath[effectId]);
        }
    }

    /// <summary>
    /// Routing follows the same pooled set: a pooled id's object returns to its pool, and any other
    /// object is destroyed. Passing a non-pooled id for a pooled object destroys it, while the
    /// reverse throws from the pool lookup.
    /// </summary>
    public void RemoveEffect(int effectId, GameObject go)
    {
        if (_effIdNeedPool.Contains(effectId))
        {
            _effPool.PushEffect(effectId, go);
        }
        else
        {
            GameObject.Destroy(go);
        }
    }

    /// <summary>
    /// Only pooled instances are destroyed; instances loaded for non-pooled ids are left with their
    /// holders.
    /// </summary>
    public void Clear()
    {
        _effPool.Clear();
    }

    private void ConfigEffectPool()
    {
        _effIdNeedPool.Add(EffectId.Shield);
        _effIdNeedPool.Add(EffectId.Aiming);
    }

    private void ConfigEffectPath()
    {
        // Set overwrites, so a repeated id keeps its last path. Distinct ids may share a path, as
        // ShieldBlasting and RmvDebuff do.
        Set(EffectId.Boss5Stealthy, "Battle/pfb_boss003_buff01");
        Set(EffectId.Boss6Stealthy, "Battle/pfb_boss010_buff01");
        Set(EffectId.Shield, "BattlePfb/PFB_battle_radar_ship_shield");
        Set(EffectId.EnergyShield, "Battle/PFB_Captain_Skill_EnergyStorageShield");
        Set(EffectId.ShieldBlasting, "Battle/PFB_Captain_Skill_ShieldBlasting");
        Set(EffectId.Aiming, "Battle_radar/Line_Renderer_infrared");
        Set(EffectId.SpeedUp, "Battle_radar/PFB_battle_speed_rising");
        Set(EffectId.SpeedOff, "Battle_radar/PFB_battle_speed_falling");
        Set(EffectId.AtkUp, "Battle_radar/PFB_battle_atk_rising");
        Set(EffectId.AtkOff, "Battle_radar/PFB_battle_atk_falling");
        Set(EffectId.HitRateUp, "Battle_radar/PFB_Sight_rising");
        Set(EffectId.HitRateOff, "Battle_radar/PFB_Sight_falling");
        Set(EffectId.Exchange, "Battle/weapon_Portal_lv1");
        Set(EffectId.SkillExplode, "Battle/PFB_Captain_Skill_Special_Blast");
        Set(EffectId.ExtraDmg1, "Battle/PFB_Captain_Skill_VirusTriggered");
        Set(EffectId.ScatterExplode, "Battle/weapon_radioaction_hit");
        Set(EffectId.SkillVirus, "Battle/PFB_Captain_Skill_Paralysis");
        Set(EffectId.SkillDelayShield, "Battle/PFB_battle_shield");
        Set(EffectId.SkillShieldField, "Battle/PFB_battle_interference");
        Set(EffectId.SkillOnFire, "Battle/PFB_Captain_Skill_ship_damaged");
        Set(EffectId.SkillOnFire2, "Battle/pfb_boss003_skill02");
        Set(EffectId.Gravity, "Battle/pfb_boss002_buff01");
        Set(EffectId.HighD, "Battle/pfb_boss004_buff01");
        Set(EffectId.AuroraLaunch, "Battle/PFB_Auroral_launch");
        Set(EffectId.AuroraLaunch2, "Battle/PFB_Auroral_launch2");
        Set(EffectId.lockingEff, "Battle/pfb_boss010_skill1");
        Set(EffectId.Frozen, "Battle/pfb_boss005_buff01");
        Set(EffectId.summon1, "Battle/pfb_boss002_skill01");
        Set(EffectId.summon2, "Battle/pfb_boss004_skill01");
        Set(EffectId.summon3, "Battle/pfb_boss009_skill01");
        Set(EffectId.summon4, "Battle/pfb_boss015_skill01");
        Set(EffectId.summon5, "Battle/pfb_boss018_skill01");
        Set(EffectId.Shake, "Battle/PFB_Captain_Skill_ShockWave");
        Set(EffectId.ElectroShield, "Battle/PFB_Captain_Skill_ElectrostaticForceField");
        Set(EffectId.Bless, "Battle/PFB_buff_star_blessing");
        Set(EffectId.UseMSDef, "Battle/PFB_Captain_Skill_MassEnergyShield");
        Set(EffectId.MsSheild, "Battle/PFB_Captain_Skill_MassLinkShield");
        Set(EffectId.MsSheildLine, "Battle/PFB_Captain_Skill_MassLink");
        Set(EffectId.RecoverHp, "Battle/PFB_Captain_Skill_YolandaReply");
        Set(EffectId.RmvDebuff, "Battle/PFB_Captain_Skill_ShieldBlasting");
        Set(EffectId.BlackHole, "Battle/PFB_Captain_Skill_BlackHoles");//黑洞
        Set(EffectId.YellowLight, "Battle/PFB_Captain_Skill_Chain1");//螺旋
        Set(EffectId.PurpleHex, "Battle/PFB_Captain_Skill_CloseConnection1");//紫色六面体
        Set(EffectId.SupportTips, "Battle/PFB_Agenda_Buff_Effect");

    }

    private void Set(int id, string path)
    {
        _effectPath[id] = path;
    }
}

/// <summary>
/// Ids 0 through 39 run without gaps, and a separate block starts at 300. They serve as keys of
/// BuffEffectSupport's path table.
/// </summary>
public class EffectId
{
    public const int Boss5Stealthy = 0;
    public const int Boss6Stealthy = 1;
    public const int Shield = 2;
    public const int Aiming = 3;
    public const int SpeedUp = 4;
    public const int SpeedOff = 5;
    public const int AtkUp = 6;
    public const int AtkOff = 7;
    public const int HitRateUp = 8;
    public const int HitRateOff = 9;
    public const int Exchange = 10;
    public const int SkillExplode = 11;
    public const int ExtraDmg1 = 12;
    public const int ScatterExplode = 13;
    public const int SkillVirus = 14;
    public const int SkillDelayShield = 15;
    public const int SkillShieldField = 16;
    public const int SkillOnFire = 17;
    public const int SkillOnFire2 = 18;
    public const int Gravity = 19;
    public const int HighD = 20;
    public const int AuroraLaunch = 21;
    public const int AuroraLaunch2 = 22;
    public const int lockingEff = 23;
    public const int Frozen = 24;
    public const int summon1 = 25;
    public const int summon2 = 26;
    public const int summon3 = 27;
    public const int summon4 = 28;
    public const int summon5 = 29;
    public const int Shake = 30;
    public const int ElectroShield = 31;
    public const int Bless = 32;
    public const int UseMSDef = 33;
    public const int MsSheild = 34;
    public const int MsSheildLine = 35;
    public const int EnergyShield = 36;
    public const int ShieldBlasting = 37;
    public const int RecoverHp = 38;
    public const int RmvDebuff = 39;
    public const int BlackHole = 300;
    public const int YellowLight = 301;
    public const int PurpleHex = 302;
    public const int SupportTips = 303;


}




/// <summary>
/// Holds one ObjectPool per effect id, each created by SetEffectPool and all parking under
/// _poolLayer.
/// </summary>
public class BuffEffectPool
{
    private Dictionary<int, ObjectPool<GameObject>> _effectPool = new Dictionary<int, ObjectPool<GameObject>>();

    private Transform _poolLayer;

    public BuffEffectPool(Transform poolLayer)
    {
        _poolLayer = poolLayer;
    }

    /// <summary>
    /// Throws instead of creating a pool, because a pool needs a path that only SetEffectPool
    /// supplies.
    /// </summary>
    public GameObject GetEffect(int effectId)
    {
        if (!_effectPool.ContainsKey(effectId))
        {
            throw new System.Exception("should SetEffectPool first");
        }
        return _effectPool[effectId].Get();
    }

    /// <summary>
    /// An id with no registered pool throws KeyNotFoundException from the indexer.
    /// </summary>
    public void PushEffect(int effectId, GameObject go)
    {
        _effectPool[effectId].Push(go);
    }

    public void SetEffectPool(int effectId, string path)
    {
        // A second registration for the same id is ignored, so the first path stays in effect.
        if (_effectPool.ContainsKey(effectId))
        {
            return;
        }

        // The first callback loads a new instance from path, and the second resets its local scale
        // to one. The third re-parents it under the pool layer without keeping world position and
        // hides it.
        _effectPool[effectId] = new ObjectPool<GameObject>(
            ()=> { return JDResources.LoadInstance<GameObject>(path); },
            go => { go.transform.localScale = Vector3.one; },
            go => { go.transform.SetParent(_poolLayer, false); go.SetActive(false); }
        );
    }

    public void Clear()
    {
        foreach (var pool in _effectPool.Values)
        {
            // The count is captured first so the loop draws out exactly the objects pooled at the
            // start; the pools stay registered and usable afterward.
            int count = pool.count;
            for (int i = 0; i < count; i++)
            {
                UnityEngine.Object.Destroy(pool.Get());
            }
        }
    }
}
