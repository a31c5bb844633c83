/*
 * A lazily created singleton that pools planet units and effects, with one stack per prefab name.
 * Init must run before planet gets or stores, because they use the pool roots and the world. Each
 * planet unit handed out joins the world's update list, and storing it removes it again. Effects
 * are pooled without update registration. On logout, both pool maps are emptied, and later
 * requests rebuild pools and reload their prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldObjPool : HelperBase
{
    /// <summary>
    /// Created with new on first access. Init still has to be called on it separately.
    /// </summary>
    public static WorldObjPool Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new WorldObjPool();
            }

            return _inst;
        }
    }

    /// <summary>
    /// Prefab cache for the planet UI pieces. Logout cleanup does not touch it.
    /// </summary>
    private readonly Dictionary<string, GameObject> _planetUIpreobjs = new Dictionary<string, GameObject>();

    private static WorldObjPool _inst;
    private Transform _poolRoot;
    private Transform _poolRoot_active;


    private readonly Dictionary<string, WorldUnitPool> _planetPoolMap = new Dictionary<string, WorldUnitPool>();
    private readonly Dictionary<string, EffectPool> _effectPoolMap = new Dictionary<string, EffectPool>();

    private _World _world;

    /// <summary>
    /// Loads each prefab once per name, then instantiates a fresh copy on every call without
    /// pooling. SetParent with false keeps the prefab's local transform under root.
    /// </summary>
    public GameObject GetPlanetUIObj(string name, Transform root)
    {
        if (!_planetUIpreobjs.TryGetValue(name, out var pf))
        {
            pf = JDResources.Load<GameObject>($"PlanetBasic/{name}");
            _planetUIpreobjs.Add(name, pf);
        }

        var obj = Object.Instantiate(pf);
        obj.transform.SetParent(root, false);
        return obj;
    }


    private void CleanPlanetPool()
    {
        foreach (var pool in _planetPoolMap.Values)
        {
            pool.Clear();
        }

        _planetPoolMap.Clear();
    }


    private void CleanEffectPool()
    {
        foreach (var pool in _effectPoolMap.Values)
        {
            pool.Clear();
        }

        _effectPoolMap.Clear();
    }

    private void CleanAllObj()
    {
        CleanPlanetPool();
        CleanEffectPool();
    }

    public void Init(Transform tsm, Transform tsm2, _World world)
    {
        _poolRoot = tsm;
        _poolRoot_active = tsm2;
        _world = world;
        // Each Init call adds one more logout listener.
        EventCenter.Instance.Logout.AddListener(CleanAllObj);
    }

    public string GetPlanetType_name(P_WorldUnitInfo info)
    {
        return WorldResourceNameHelper.GetPlanetTypeName(info);
    }

    private WorldUnitPool GetPlanetPoolByName(string objName)
    {
        if (!_planetPoolMap.TryGetValue(objName, out var pool))
        {
            // A pool is created on the first request for its name, and its constructor loads the
            // prefab.
            pool = new WorldUnitPool(objName, _poolRoot, _poolRoot_active);
            _planetPoolMap.Add(objName, pool);
        }

        return pool;
    }

    /// <summary>
    /// 取得星球Obj
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public _WorldUnit Get_PlanetObj(P_WorldUnitInfo info)
    {
        _WorldUnit tsm = Get_PlanetObj(WorldResourceNameHelper.GetPlanetTypeName(info));
        tsm?.SetDefaultInfo(info);
        return tsm;
    }

    public _WorldUnit Get_PlanetObj(string planetPfb)
    {
        WorldUnitPool pool = GetPlanetPoolByName(planetPfb);
        if (pool != null)
        {
            _WorldUnit t = pool.Get();
            // Every unit handed out is added to world updates, so each Get should be paired with a
            // Store.
            _world.AddToUpdate(t);
            return t;
        }

        return null;
    }

    /// <summary>
    /// 存储星球Obj
    /// </summary>
    public void Store_PlanetObj(P_WorldUnitInfo info, _WorldUnit t)
    {
        // The pool is chosen by the unit's object name, so that name must match the prefab name it
        // was fetched under. A different name creates a separate pool.
        WorldUnitPool pool = GetPlanetPoolByName(t.name);
        pool?.Store(t);
        _world.RemoveFromUpdate(t);
    }

    //----------------------------------------以上为星球对象池-----------------------------------------------
    //----------------------------------------以下为特效对象池-----------------------------------------------

    private EffectPool GetEffectPoolByName(string effectName)
    {
        if (!_effectPoolMap.TryGetValue(effectName, out var pool))
        {
            pool = new EffectPool(effectName, _poolRoot);
            _effectPoolMap.Add(effectName, pool);
        }

        return pool;
    }

    /// <summary>
    /// 取得星球特效
    /// </summary>
    /// <param name="effectName"></param>
    /// <returns></returns>
    public WorldEffect Get_PlanetEffect(string effectName)
    {
        EffectPool pool = GetEffectPoolByName(effectName);
        if (pool != null)
        {
            return pool.Get();
        }

        throw new System.ArgumentException("无法取到EffectPool", "effectName");
    }

    /// <summary>
    /// 存储星球特效
    /// </summary>
    private void Store_EffectObj(string effectName, WorldEffect t)
    {
        EffectPool pool = GetEffectPoolByName(effectName);
        pool?.Store(t);
    }

    public void Store_EffectObj(WorldEffect effect)
    {
        // The effect goes back to the pool keyed by its own Name.
        var fName = effect.Name;
        Store_EffectObj(fName, effect);
    }
}

/// <summary>
/// A stack of reusable effects for one resource path. The constructor loads the prefab and
/// pre-creates one instance.
/// </summary>
internal class EffectPool
{
    private Transform _poolRoot;
    private string effectName;
    private GameObject effectObj0;

    private Stack<WorldEffect> objStack = new Stack<WorldEffect>();

    public EffectPool(string name, Transform poolRoot)
    {
        _poolRoot = poolRoot;
        effectName = name;

        effectObj0 = JDResources.Load<GameObject>(name);
        SupMore(1);
    }

    public void Clear()
    {
        // Drops the stack's references without destroying the scene objects here.
        objStack.Clear();
    }

    public WorldEffect Get()
    {
        // Pops a stored effect or creates a new one, and calls OnGetFromPool on every handout.
        WorldEffect worldEffect = objStack.Count > 0 ? objStack.Pop() : Create();
        worldEffect.OnGetFromPool();
        return worldEffect;
    }

    private WorldEffect Create()
    {
        var obj = new WorldEffect(effectObj0, effectName);
        obj.transform.SetParent(_poolRoot, false);
        return obj;
    }

    public void Store(WorldEffect t)
    {
        // Reparents under the pool root before OnStoreToPool and the push.
        t.transform.SetParent(_poolRoot, false);
        t.OnStoreToPool();
        objStack.Push(t);
    }

    private void SupMore(int num)
    {
        for (var i = 0; i < num; i++)
        {
            Store(Create());
        }
    }
}

/// <summary>
/// A stack of reusable planet units for one prefab name. Each unit is built from a shared frame
/// prefab plus the named planet prefab.
/// </summary>
internal class WorldUnitPool
{
    private const int supCount = 1;
    private GameObject frame0;
    private GameObject unitObj0;
    private Stack<_WorldUnit> m_objStack = new Stack<_WorldUnit>();
    private Transform _poolRoot;

    public WorldUnitPool(string name, Transform poolRoot, Transform poolRootActive)
    {
        _poolRoot = poolRoot;
        // These five pirate prefabs mark the pool as pirate, and their units are parented under
        // the active root instead of the normal one.
        if (name == "PFB_world_pirates_01" || name == "PFB_world_pirates_02" || name == "PFB_world_pirates_03" ||
            name == "PFB_world_pirates_04" || name == "PFB_world_pirates_05")
        {
            type = PlanetType.Pirate;
            _poolRoot = poolRootActive;
        }
        else
        {
            type = PlanetType.Undefined;
        }

        pfbName = name;
        unitObj0 = JDResources.Load<GameObject>("Planets/" + name);

        frame0 = JDResources.Load<GameObject>("PlanetBasic/PlanetFrame");

        SupMore(1);
    }

    private PlanetType type; //未定，正常星球，海盗，虚拟根基星球


    private string pfbName;

    public void Clear()
    {
        m_objStack.Clear();
    }

    public _WorldUnit Get()
    {
        _WorldUnit t = m_objStack.Count > 0 ? m_objStack.Pop() : Create();
        t.OnGetFromPool();
        return t;
    }

    private _WorldUnit Create()
    {
        // The pirate flag from the constructor is passed into every unit.
        var obj = new _WorldUnit(frame0, unitObj0,pfbName, type == PlanetType.Pirate);
        obj.transform.SetParent(_poolRoot, false);
        return obj;
    }

    public void Store(_WorldUnit t)
    {
        t.transform.SetParent(_poolRoot, false);
        t.OnStoreToPool();
        m_objStack.Push(t);
    }

    private void SupMore(int num)
    {
        for (var i = 0; i < num; i++)
        {
            Store(Create());
        }
    }
}
