/*
 * Owns the weapon systems and the list of live ship explosion effects, and exposes itself through
 * a static Instance. Each Update first returns to _BattlePreload every explosion whose particle
 * systems have all stopped, then ticks each weapon system. Clear removes every explosion, clears
 * every weapon system and stops coroutines. IsPlaying reports whether any explosion or weapon
 * system is still active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class _BattleEffectSystem : JDBehaviour,IUpdate
{
    [SerializeField]
    public Transform BulletLayer;
    /// <summary>
    /// Explosions still showing. Each is handed back to _BattlePreload with its effect type when it
    /// ends.
    /// </summary>
    private List<ExplosionEffect> _explosionEffects;
    /// <summary>
    /// Holds the same objects as the weapon properties. Clear and IsPlaying go through this list,
    /// while Update calls each property directly.
    /// </summary>
    private readonly List<WeaponSystem> _weaponSystems = new List<WeaponSystem>(32);

    public static _BattleEffectSystem Instance
    {
        get;
        private set;
    }

    public CannonSystem CannonSystem
    {
        get;
        private set;
    }

    public MissileSystem MissileSystem
    {
        get;
        private set;
    }

    public LaserSystem LaserSystem
    {
        get;
        private set;
    }

    public PlaneSystem PlaneSystem
    {
        get;
        private set;
    }

    public GunSystem GunSystem 
    {
        get;
        private set;
    }

    public EnergySystem EnergySystem
    {
        get;
        private set;
    }

    public ScatterSystem ScatterSystem
    {
        get;
        private set;
    }

    public TrailEffectSystem TrailEffectSystem
    {
        get;
        private set;
    }

    public new GameObject gameObject
    {
        get
        {
            return base.gameObject;
        }
        set
        {
            base.gameObject = value;
        }
    }
    
    /// <summary>
    /// Sets Instance and looks up BulletLayer under this transform, replacing any value assigned
    /// beforehand.
    /// </summary>
    public override void Awake()
    {
        Instance = this;
        BulletLayer = transform.Find<Transform>("BulletLayer", true);
        _explosionEffects = new List<ExplosionEffect>(32);
        //初始化武器系统
        InitWeaponSystems();
    }

    private void InitWeaponSystems()
    {
        CannonSystem = new CannonSystem();
        _weaponSystems.Add(CannonSystem);
        MissileSystem = new MissileSystem();
        _weaponSystems.Add(MissileSystem);
        LaserSystem = new LaserSystem();
        _weaponSystems.Add(LaserSystem);
        PlaneSystem = new PlaneSystem();
        _weaponSystems.Add(PlaneSystem);
        GunSystem = new GunSystem();
        _weaponSystems.Add(GunSystem);
        EnergySystem = new EnergySystem();
        _weaponSystems.Add(EnergySystem);
        ScatterSystem = new ScatterSystem();
        _weaponSystems.Add(ScatterSystem);
        TrailEffectSystem = new TrailEffectSystem();
        _weaponSystems.Add(TrailEffectSystem);
    }

    public static void SetInstance(_BattleEffectSystem instance)
    {
        Instance = instance;
    }

    #region UpdateFunc
    
    /// <summary>
    /// Iterates backwards so RemoveAt does not skip the next entry. An effect with no particle
    /// systems counts as finished on its first check.
    /// </summary>
    public void Update()
    {
        for (int i = _explosionEffects.Count - 1; i >= 0; i--)
        {
            var be = _explosionEffects[i];
            var count = be.ParticleSystems.Length;
            bool isExpFinish = true;
            for (int j = 0; j < count; j++)
            {
                if (be.ParticleSystems[j].isPlaying)
                {
                    isExpFinish = false;
                    break;
                }
            }
            if (isExpFinish)
            {
                ClearShipEffectAt(i);
            }
        }

        // The tick order here differs from the list order: PlaneSystem runs before LaserSystem.
        CannonSystem.Update();
        MissileSystem.Update();
        PlaneSystem.Update();
        LaserSystem.Update();
        GunSystem.Update();
        EnergySystem.Update();
        ScatterSystem.Update();
        TrailEffectSystem.Update();
    }
    
    private void ClearShipEffectAt(int index)
    {
        var be = _explosionEffects[index];
        _BattlePreload.Instance.DestroyShipExplosionEffect(be.Transform, be.EffectType);
        _explosionEffects.RemoveAt(index);
    }
    #endregion UpdateFunc

    public void Clear()
    {
        for (int i = _explosionEffects.Count - 1; i >= 0; i--)
        {
            ClearShipEffectAt(i);
        }
        
        for (int i = 0; i < _weaponSystems.Count; i++)
        {
            _weaponSystems[i].Clear();
        }
        StopAllCoroutines();
    }

    public void Add(ExplosionEffect be)
    {
        _explosionEffects.Add(be);
    }

    /// <summary>
    /// Any live explosion returns true at once. Otherwise, the loop stops at the first weapon
    /// system that reports playing.
    /// </summary>
    public bool IsPlaying()
    {
        bool isPlayIng = false;
        if (_explosionEffects.Count > 0)
        {
            return true;
        }
        for (int i = 0; i < _weaponSystems.Count; i++)
        {
            isPlayIng = _weaponSystems[i].IsPlaying();
            if (isPlayIng)
            {
                break;
            }
        }
        return isPlayIng;
    }

    /// <summary>
    /// Takes a pooled effect from _BattlePreload, places it under BulletLayer at the given world
    /// position, and registers it for cleanup. The effect needs at least one ParticleSystem in its
    /// hierarchy, because the first one is returned.
    /// </summary>
    public ParticleSystem ShowExplosionEffect(ShipExpolsionEffectType etype, Vector3 position)
    {
        var trans = _BattlePreload.Instance.GetShipExplosionEffect(etype);
        trans.SetParent(BulletLayer);
        trans.position = position;
        trans.gameObject.SetActive(true);
        var seExp = new ExplosionEffect()
        {
            Transform = trans,
            ParticleSystems = trans.GetComponentsInChildren<ParticleSystem>(),
            EffectType = etype,
        };
        AudioManager.Instace.PlaySound(trans.GetComponent<AudioSource>(),
            6, 0.5f, 0, 0, 1, true);/*ShowExplosionSFXId*/
        Add(seExp);
        
        return seExp.ParticleSystems[0];
    }

    /// <summary>
    /// Picks a point in the parent's local space with y 0, z from 0 to 3, and x of size 1 to 4,
    /// negative for AtkToDef and positive otherwise, then converts it to world space. For example,
    /// values 0.5 and 0.5 give a local point of -2.5, 0, 1.5 for AtkToDef.
    /// </summary>
    public Vector3 GetRandomControlPos(Transform parent, WeaponDirection direction)
    {
        int dir = direction == WeaponDirection.AtkToDef ? -1 : 1;
        Vector3 v = Vector3.zero;
        v.x = (UnityEngine.Random.value * 3 + 1) * dir;
        v.z = UnityEngine.Random.value * 3;
        v = parent.TransformPoint(v);
        return v;
    }

    /// <summary>
    /// Plays only while the game is in the Battle state, and does nothing for a null source.
    /// </summary>
    public static void PlayHitSound(AudioSource au)
    {
        if (__Game__.Instance == null ||
            __Game__.Instance.CurrentGameState != GameState.Battle)
            return;
        if (au != null)
        {
            AudioManager.Instace.PlaySound(au, GetRandomHitSound(), 0.5f, 0, 0, 1, true);/*HitSFXId*/
        }
    }

    /// <summary>
    /// The integer Range excludes its upper bound, so the cases 0, 1 and 2 cover every result and
    /// the default branch is not reached.
    /// </summary>
    public static int GetRandomHitSound()
    {
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                return 40;
            case 1:
                return 41;
            case 2:
                return 42;
            default:
                return 42;
        }
    }
}
