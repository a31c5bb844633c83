/*
 * Persistent singleton that pools battle visual effects. Awake fills a table of weapon effect
 * configs, each a type, a level and prefab paths for the fire, bullet and hit stages. InitPool
 * then creates one ObjectPool per stage path under the key from GetIndex, sharing a pool when
 * several keys use the same path, and builds three ship-explosion pools. Prefabs load lazily when
 * a pool first creates an element. A scene-switch listener sets the layer that pooled objects are
 * moved to when taken.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class _BattlePreload : JDBehaviour
{
    public static _BattlePreload Instance { get; private set; }

    /// <summary>
    /// Plain resource paths set in Awake. They are not registered in the weapon pools.
    /// </summary>
    public static string Boss1MissileFireCharge { get; private set; }
    public static string Boss2LaserFireCharge { get; private set; }
    public static string Boss14LaserFireCharge { get; private set; }

    [SerializeField]
    [Tooltip("缓存池")]
    private Transform _poolRoot;

    [SerializeField]
    [Tooltip("战舰爆炸特效")]
    private Transform[] _shipExplosions;

    /// <summary>
    /// Replaced wholesale in Awake, so the initial capacity has no effect on the final list.
    /// </summary>
    List<WeaponEffectConfig> _weaponEffectConfigs = new List<WeaponEffectConfig>(21);

    /// <summary>
    /// Maps each registered asset path to its prefab. The value stays null until the first element
    /// for that path is created.
    /// </summary>
    private readonly Dictionary<string, Transform> _weaponPfbsDic = new Dictionary<string, Transform>();
    /// <summary>
    /// Keyed by GetIndex. Several keys can point to the same pool object when their paths match.
    /// </summary>
    private readonly Dictionary<int, ObjectPool<Transform>> _weaponPools = new Dictionary<int, ObjectPool<Transform>>();

    private Dictionary<ShipExpolsionEffectType, ObjectPool<Transform>> _shipExplosionEffectPool;
    /// <summary>
    /// Stays 0 until the first switch to "City" (15) or "Battle" (0). Switching to any other scene
    /// leaves it unchanged.
    /// </summary>
    private int _preferredLayer;
    private class WeaponEffectConfig
    {
        public WeaponEffectType Type;

        public string Fire;
        public string Bullet;
        public string Hit;
        /// <summary>
        /// RegisterEffect always sets Level explicitly. Level 1 also serves as the fallback in
        /// GetWeaponPool.
        /// </summary>
        public int Level = 1;
    }

    public override void Awake()
    {
        // This listener is never removed. The object persists across scenes, so it keeps firing
        // for every switch.
        EventCenter.Instance.SceneSwitch.AddListener((fm, to) =>
        {
            if (to == "City")
            {
                _preferredLayer = 15;
            }
            else if (to == "Battle")
            {
                _preferredLayer = 0;
            }
            else
            {
                return;
            }
        });

        Instance = this;
        Object.DontDestroyOnLoad(gameObject);
        _poolRoot = transform.Find<Transform>("PoolRoot", true);
        // The explosion pools index this array by (int)type, so its order must line up with the
        // values of Small, Middle and Large.
        _shipExplosions = new[] {
            JDResources.Load<Transform>("Battle/battle_explosion_cover_low"),
            JDResources.Load<Transform>("Battle/battle_explosion_cover_medium"),
            JDResources.Load<Transform>("Battle/battle_explosion_cover_high")
        };

        Boss1MissileFireCharge = "Battle/pfb_boss005_skill01";
        Boss2LaserFireCharge = "Battle/pfb_boss001_skill01";
        Boss14LaserFireCharge = "Battle/pfb_boss014_skill01";

        // Levels need not be contiguous. Cannon has no level 2, so a lookup for it falls back to
        // the Cannon level 1 entry. Repeated paths share a pool: the three cannon entries share
        // one fire pool, and Laser levels 2 and 6 share one bullet pool.
        _weaponEffectConfigs = new List<WeaponEffectConfig>()
        {
                //战舰加农炮---------------------------------------------------------------------------------------------------------
                RegisterEffect(type:WeaponEffectType.Cannon,level:0,fire:"Battle/weapon_cannon_fire",bullet:"Battle/weapon_cannon_lv6_bullet",hit:"Battle/weapon_cannon_lv6_hit"),
                RegisterEffect(type:WeaponEffectType.Cannon,level:1,fire:"Battle/weapon_cannon_fire",bullet:"Battle/weapon_cannon_lv5_bullet",hit:"Battle/weapon_cannon_lv5_hit"),
                RegisterEffect(type:WeaponEffectType.Cannon,level:3,fire:"Battle/weapon_cannon_fire",bullet:"Battle/weapon_cannon_lv4_bullet",hit:"Battle/weapon_cannon_lv4_hit"),

                //战舰激光-----------------------------------------------------------------------------------------------------------
                RegisterEffect(type:WeaponEffectType.Laser, level:0, fire:null, bullet:"Battle/weapon_lase1_linerenderer", hit:"Battle/weapon_laser_linerenderer_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:1, fire:null, bullet:"Battle/weapon_laser_lv2_fire", hit:"Battle/weapon_laser_lv2_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:2, fire:null, bullet:"Battle/weapon_laser_green_fire", hit:"Battle/weapon_laser_green_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:6, fire:null, bullet: "Battle/weapon_laser_green_fire", hit:"Battle/pfb_boss008_skill01"),
                RegisterEffect(type:WeaponEffectType.Laser, level:7, fire:null, bullet: "Battle/weapon_laser_lv6_fire", hit:"Battle/weapon_laser_lv6_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:8, fire:null, bullet: "Battle/weapon_laser_lv7_fire", hit:"Battle/weapon_laser_lv7_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:9, fire:null, bullet: "Battle/weapon_laser_lv8_fire", hit:"Battle/weapon_laser_lv8_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:10, fire:null, bullet: "Battle/weapon_laser_lv9_fire", hit:"Battle/weapon_laser_lv9_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:11, fire:null, bullet: "Battle/weapon_laser_lv10_fire", hit:"Battle/weapon_laser_lv10_hit"),
                RegisterEffect(type:WeaponEffectType.Laser, level:12, fire:null, bullet: "Battle/PFB_Captain_Skill_Line2", hit:null),

                //战舰子弹-----------------------------------------------------------------------------------------------------------
                RegisterEffect(type:WeaponEffectType.Plane,level:0,fire:null,bullet:"Ships/PFB_ship_hangmu_sub",hit:null),
                RegisterEffect(type:WeaponEffectType.Plane,level:1,fire:null,bullet:"Ships/PFB_ship_hangmu_sublv2",hit:null),

                //机枪----------------------------------------------------------------------------------------------------
                RegisterEffect(type:WeaponEffectType.Gun,level:0,fire:null,bullet:"Battle/weapon_gun_bullet",hit:"Battle/weapon_gun_hit"),
                RegisterEffect(type:WeaponEffectType.Gun,level:1,fire:null,bullet:"Battle/weapon_gun_lv2_bullet",hit:"Battle/weapon_gun_lv2_hit"),

                //战舰导弹-----------------------------------------------------------------------------------------------------------
                RegisterEffect(type:WeaponEffectType.Missile,level:0,fire:null,bullet:"Battle/weapon_missile_lv2_bullet_battle",hit:"Battle/weapon_missile_lv2_hit"),
                RegisterEffect(type:WeaponEffectType.Missile,level:1,fire:null,bullet:"Battle/weapon_missile_lv5_bullet_battle",hit:"Battle/weapon_missile_lv5_hit"),
                RegisterEffect(type:WeaponEffectType.Missile,level:2,fire:null,bullet:"Battle/weapon_missile_lv7_bullet_battle",hit:"Battle/weapon_missile_lv7_hit"),

                //赛伦技能---------------------------------------------------------------------------------------------------------
                RegisterEffect(type:WeaponEffectType.Energy,level:0,fire:null,bullet:"Battle/PFB_Captain_Skill_Energy_Increase",hit: "Battle/PFB_Captain_Skill_Energy_Increase_Hit"),
                RegisterEffect(type:WeaponEffectType.Energy,level:1,fire:null,bullet:"Battle/PFB_Captain_Skill_Lower_Energy",hit: "Battle/PFB_Captain_Skill_Lower_Energy_Hit"),
                RegisterEffect(type:WeaponEffectType.Energy,level:2,fire:null,bullet:"Battle/PFB_Captain_Skill_Energy_Increase02",hit: "Battle/PFB_Captain_Skill_Energy_Increase_Hit02"),
                RegisterEffect(type:WeaponEffectType.Energy,level:3,fire:null,bullet:"Battle/PFB_Captain_Skill_Lower_Energy02",hit: "Battle/PFB_Captain_Skill_Lower_Energy_Hit02"),
                
                
                //撞击引燃箭矢
                RegisterEffect(type:WeaponEffectType.Scatter,level:0,fire:null,bullet:"BattlePfb/PFB_battle_scatter",hit:null),
                //撞击引燃箭矢的敌人发出的箭矢
                RegisterEffect(type:WeaponEffectType.Scatter,level:1,fire:null,bullet:"BattlePfb/PFB_battle_scatter_red",hit:null),
                
                //撞击通用的尾迹
                RegisterEffect(WeaponEffectType.TrailEffect,4,null,"Battle/PFB_buff_ship_hudunliu_blue_Particle",null),
        };



        InitPool();
    }

    WeaponEffectConfig RegisterEffect(WeaponEffectType type, int level, string fire, string bullet, string hit)
    {
        return new WeaponEffectConfig
        {
            Type = type,
            Fire = fire,
            Bullet = bullet,
            Hit = hit,
            Level = level,
        };
    }

    /// <summary>
    /// Serves both as the pool's return action and as setup for freshly instantiated elements. It
    /// leaves each element inactive under the pool root with an identity local transform. Passing
    /// false to SetParent discards the old world placement.
    /// </summary>
    void ResetPoolElement(Transform t)
    {
        if (t == null )
        {
            throw new System.Exception("null weaponEffect tranform");
        }

        t.gameObject.SetActive(false);
        t.SetParent(GetPoolRoot(), false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    Transform GetPoolRoot()
    {
        return _poolRoot;
    }

    /// <summary>
    /// Only paths registered by CreatePool are accepted; any other path throws. The first call for
    /// a path loads and caches the prefab, and later calls reuse it.
    /// </summary>
    Transform CreatePoolElement(string assetPath)
    {
        if (_weaponPfbsDic.ContainsKey(assetPath))
        {
            var prefab = _weaponPfbsDic[assetPath];
            if (prefab == null)
            {
                prefab = JDResources.Load<Transform>(assetPath);
                _weaponPfbsDic[assetPath] = prefab;
            }
            var tranform = Object.Instantiate(prefab);
            ResetPoolElement(tranform);
            return tranform;
        }
        throw new Exception(string.Format("Undefined Weapong Effect, path={0}", assetPath));
    }

    /// <summary>
    /// poolDic exists only during InitPool and maps asset path to pool, so two configs with the
    /// same path receive the same pool under different keys.
    /// </summary>
    void CreatePool(string assetPath, int index, Dictionary<string, ObjectPool<Transform>> poolDic)
    {
        if (poolDic.ContainsKey(assetPath))
        {
            _weaponPools[index] = poolDic[assetPath];
            return;
        }
        
        // Registers the path with a null prefab. This lets CreatePoolElement accept it while
        // deferring the load until the first element is needed.
        _weaponPfbsDic[assetPath] = null;
        Func<Transform> createOperation = () =>
        {
            return CreatePoolElement(assetPath);
        };
        // The get action only fixes the layer, recursively and only when the root's layer differs.
        // It does not activate the object.
        Action<Transform> getOperation = (tr) =>
        {
            if (tr.gameObject.layer != _preferredLayer)
            {
                tr.gameObject.SetLayerToChildren(_preferredLayer);
            }
        };
        Action<Transform> pushOperation = ResetPoolElement;
        var pool = new ObjectPool<Transform>(createOperation,getOperation,pushOperation);
        _weaponPools[index] = pool;
        poolDic[assetPath] = pool;
    }

    void InitPool()
    {
        Dictionary<string, ObjectPool<Transform>> poolDic = new Dictionary<string, ObjectPool<Transform>>();
        // A null or empty stage path creates no pool for that stage. Looking up that stage later
        // throws, unless the level-1 fallback exists.
        for (int i = 0; i < _weaponEffectConfigs.Count; i++)
        {
            var config = _weaponEffectConfigs[i];

            if (!string.IsNullOrEmpty(config.Fire))
            {
                // When two configs produce the same key, the later assignment in CreatePool
                // replaces the earlier pool for that key.
                int _index = GetIndex(config.Type, WeaponEffectStage.Fire, config.Level);
                CreatePool(config.Fire, _index, poolDic);
            }
            if (!string.IsNullOrEmpty(config.Bullet))
            {
                int index = GetIndex(config.Type, WeaponEffectStage.Bullet, config.Level);
                CreatePool(config.Bullet, index, poolDic);
            }
            if (!string.IsNullOrEmpty(config.Hit))
            {
                int index = GetIndex(config.Type, WeaponEffectStage.Hit, config.Level);
                CreatePool(config.Hit, index, poolDic);
            }

        }

        // Only the temporary path map is cleared. The pools themselves stay referenced from
        // _weaponPools.
        poolDic.Clear();

        CreateShipExplosionEffectPool();
    }

    void CreateShipExplosionEffectPool()
    {
        _shipExplosionEffectPool = new Dictionary<ShipExpolsionEffectType, ObjectPool<Transform>>(3);
        // A taken explosion is activated, given a non-autoplaying AudioSource if it has none, and
        // moved to the current preferred layer.
        Action<Transform> getAction = tr=>
        {
            tr.gameObject.SetActive(true);
            if (tr.GetComponent<AudioSource>() == null)
                tr.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            if (_preferredLayer != tr.gameObject.layer)
            {
                tr.gameObject.SetLayerToChildren(_preferredLayer);
            }
        };
        // Unlike ResetPoolElement, this keeps the world position during reparenting and does not
        // reset rotation.
        Action<Transform> pushAction = tr =>
        {
            tr.gameObject.SetActive(false);
            tr.SetParent(_poolRoot);
            tr.localPosition = Vector3.zero;
            tr.localScale = Vector3.one;
        };
        ShipExpolsionEffectType[] expolsionTypes = { ShipExpolsionEffectType.Small, ShipExpolsionEffectType.Middle, ShipExpolsionEffectType.Large};
        for (var i = 0; i < expolsionTypes.Length; i++)
        {
            var type = expolsionTypes[i];
           // type is declared inside the loop body, so each lambda captures its own value and each
           // pool instantiates its own prefab.
           ObjectPool<Transform> pool = new ObjectPool<Transform>(()=>Instantiate(_shipExplosions[(int)type]),getAction,pushAction);
            _shipExplosionEffectPool.Add(type,pool);
        }
    }

    public Transform GetEffect(WeaponEffectType type,WeaponEffectStage etype, int effectLevel)
    {
      return  GetWeaponPool(type,etype,effectLevel).Get();
    }

    public Transform GetShipExplosionEffect(ShipExpolsionEffectType type)
    {
        // Only Small, Middle and Large have pools. Any other value makes the dictionary indexer
        // throw.
        return _shipExplosionEffectPool[type].Get();
    }

    public void DestroyShipExplosionEffect(Transform t,ShipExpolsionEffectType type)
    {
        _shipExplosionEffectPool[type].Push(t);
    }

    /// <summary>
    /// Tries the exact key first, then the same type and stage at level 1, and throws when neither
    /// exists.
    /// </summary>
    ObjectPool<Transform> GetWeaponPool(WeaponEffectType effectType, WeaponEffectStage effectStage, int effectLevel)
    {
        int poolIndex = GetIndex(effectType,effectStage,effectLevel);
        if (_weaponPools.ContainsKey(poolIndex))
        {
            return _weaponPools[poolIndex];
        }

        //Try defalt type
        poolIndex = GetIndex(effectType,effectStage,1);
        if (_weaponPools.ContainsKey(poolIndex))
        {
            return _weaponPools[poolIndex];
        }
        throw new Exception(string.Format("Undefined weapon pool, {0} - {1} - {2}", effectType, effectStage, effectLevel));
    }

    public void DestroyEffect(ParticleEffect effect)
    {
        // Uses the type, stage and level stored on the effect, so the lookup reaches the same pool
        // the effect was taken from, fallback included.
        DestroyEffect(effect.Transform, effect.EffectType, effect.EffectStage, effect.Level);
    }

    public void DestroyEffect(Transform t, WeaponEffectType type, WeaponEffectStage stage, int level)
    {
        GetWeaponPool(type,stage,level).Push(t);
    }

    /// <summary>
    /// Builds the key as type × 1000 + stage × 100 + level; for example, type 2, stage 1 and level
    /// 7 give 2107. Keys stay distinct only while levels are below 100 and stages below 10.
    /// </summary>
    public static int GetIndex(WeaponEffectType effectType, WeaponEffectStage effectStage, int effectLevel)
    {
        return (int)effectType * 1000 + (int)effectStage * 100 + effectLevel;
    }
}
