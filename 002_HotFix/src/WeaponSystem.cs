/*
 * Tracks every shot a weapon type fires, each as a pooled FireInfo with up to three live effect
 * stages: muzzle fire, bullet and hit. Subclasses register a shot with CreateFireInfo and attach
 * effects through ShowFireEffect, CreateBulletEffect with Aim, and ShowHitEffect. Update must run
 * each frame: it advances the stages in order, releases finished effects to the preload, and drops
 * a shot from FireList once no stage is left. When UpdateBullet reports arrival, OnHit spawns the
 * hit effect and invokes the shot's callback. DestroyFire and Clear tear shots down and put them
 * back into the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class WeaponSystem {
    /// <summary>
    /// Reuses FireInfo objects; the reset action clears every reference and restores the three
    /// display flags to true.
    /// </summary>
    private Pool<FireInfo> _fireInfoPool;
    /// <summary>
    /// Holds the shots in flight; Update and Clear walk it backwards so removing the current entry
    /// skips nothing.
    /// </summary>
    protected List<FireInfo> FireList = new List<FireInfo>(128);

    /// <summary>
    /// Picks the preloaded effect set used for bullet and hit effects; ShowFireEffect instead takes
    /// its type as a parameter.
    /// </summary>
    protected abstract WeaponEffectType EffectType { get; }

    protected WeaponSystem() {
        Func<FireInfo> createAction = () => {
            return new FireInfo();
        };
        // Level is not reset here, but CreateFireInfo always overwrites it.
        Action<FireInfo> resetAction = (FireInfo fireInfo) => {
            fireInfo.Weapon = null;
            fireInfo.FireTarget = null;
            fireInfo.OldFireTarget = Vector3.zero;
            fireInfo.StdFire = null;
            fireInfo.FireEffect = null;
            fireInfo.Bullet = null;
            fireInfo.HitEffect = null;
            fireInfo.OnHit = null;
            fireInfo.WillHit = false;
            fireInfo.IsShowHitEffect = true;
            fireInfo.IsFollowTarget = true;
            fireInfo.IsHitEffectFollowTarget = true;
        };
        _fireInfoPool = PoolFactory.Create<FireInfo>(createAction, null, resetAction, 4);
    }

    protected FireInfo CreateFireInfo(Transform parent, Transform fireTarget, int effectLevel, Action<FireInfo> onHit, bool isShowHitEffect = true) {
        Debug.Assert(parent);
        Debug.Assert(fireTarget);//暂时设计为运动开火
        // A recycled instance: each field set below replaces leftovers, while IsFollowTarget and
        // IsHitEffectFollowTarget keep whatever the reset action gave them.
        FireInfo fireInfo = _fireInfoPool.Get();
        fireInfo.Weapon = parent;
        fireInfo.OnHit = onHit;
        fireInfo.FireTarget = fireTarget;
        // Snapshot of the target position, which OnHit falls back to if the target has been
        // destroyed by then.
        fireInfo.OldFireTarget = fireTarget.position;
        fireInfo.IsShowHitEffect = isShowHitEffect;
        fireInfo.WillHit = false;
        fireInfo.Level = effectLevel;
        FireList.Add(fireInfo);
        return fireInfo;
    }

    /// <summary>
    /// Places and shows the bullet but does not orient it; parenting with worldPositionStays false,
    /// then setting the world position, puts it exactly at startPos.
    /// </summary>
    protected void Aim(Bullet bullet, Vector3 startPos, Vector3 fireTarget) {
        bullet.StartPos = startPos;
        Transform bulletTrans = bullet.Transform;
        bulletTrans.SetParent(_BattleEffectSystem.Instance.BulletLayer, false);
        bulletTrans.position = startPos;
        bulletTrans.gameObject.SetActive(true);
    }

    //bullet: src, target: dest, moveVector: move direction
    //return: 
    //    true: bullet hit target, 
    //    false: have not hit
    //original moveVector direction not change, but it`s len may change
    protected virtual bool WillHit(Vector3 bullet, Vector3 target, ref Vector3 moveVector) {
        // Squared lengths are compared to avoid a square root. Example: bullet (0,0,0), target
        // (3,4,0) gives 25; a move of (10,0,0) has 100, so it hits and shrinks to (5,0,0); a move
        // of (2,0,0) has 4 and stays unchanged. Equal lengths do not count as a hit.
        float dist = (bullet - target).sqrMagnitude;
        bool willHit = false;
        if (dist < moveVector.sqrMagnitude) {
            willHit = true;
            moveVector = moveVector.normalized * Mathf.Sqrt(dist);
        }
        return willHit;
    }

    protected Transform CreateBulletEffect(int effectLevel) {
        return _BattlePreload.Instance.GetEffect(EffectType, WeaponEffectStage.Bullet, effectLevel);
    }
    protected ParticleEffect CreateHitEffect(int effectLevel) {
        ParticleEffect effect = new ParticleEffect {
            Transform = _BattlePreload.Instance.GetEffect(EffectType, WeaponEffectStage.Hit, effectLevel),
            EffectStage = WeaponEffectStage.Hit,
            EffectType = EffectType,
            Level = effectLevel,
        };
        effect.ParticleSystem = effect.Transform.GetComponentInChildren<ParticleSystem>();
        return effect;
    }

    /// <summary>
    /// Stages run fire, then bullet, then hit, so a hit effect created by OnHit in the bullet step
    /// is already updated in step 3 of the same frame. destroyFire stays true only when all three
    /// stages are null.
    /// </summary>
    public virtual void Update() {
        for (int i = FireList.Count - 1; i >= 0; --i) {
            FireInfo info = FireList[i];
            bool destroyFire = true;
            //1 fire
            if (info.FireEffect != null) {
                destroyFire = false;
                if (UpdateFire(info)) {
                    DestroyWeaponEffect(info, WeaponEffectStage.Fire);
                    info.FireEffect = null;
                }
            }
            //2 bullet
            if (info.Bullet != null) {
                destroyFire = false;
                // If the target was destroyed, the bullet is dropped without OnHit, so there is no
                // hit effect and no callback.
                if (!info.FireTarget) {
                    DestroyWeaponEffect(info, WeaponEffectStage.Bullet);
                    info.Bullet = null;
                } else if (UpdateBullet(info)) {
                    DestroyWeaponEffect(info, WeaponEffectStage.Bullet);
                    info.Bullet = null;
                    // Bullet is cleared before OnHit; a hit effect set there keeps the shot in the
                    // list.
                    OnHit(info);
                }

            }
            //3 hit effect
            if (info.HitEffect != null) {
                destroyFire = false;
                if (UpdateHit(info)) {
                    DestroyWeaponEffect(info, WeaponEffectStage.Hit);
                    info.HitEffect = null;
                }
            }

            // Only removes the entry from FireList.
            if (destroyFire) {
                FireList.RemoveAt(i);
            }
        }
    }

    protected virtual bool UpdateFire(FireInfo info) {
        return UpdateParticleEffect(info.Weapon, info.FireEffect, true);
    }

    //WeaponSystem不直接处理onhit, 
    //第一是要考虑fireInfo的缓存池简化处理，
    //第二是OnHit中会调用Destroy，而destroy和update的list访问冲突
    protected virtual void OnHit(FireInfo info) {
        if (info.IsShowHitEffect) {
            // Prefers the live target position and uses the snapshot taken at creation if the
            // target is gone.
            Vector3 pos = info.OldFireTarget;
            if (info.FireTarget) {
                pos = info.FireTarget.position;
            }
            info.HitEffect = ShowHitEffect(pos, info.Level);
        }

        if (info.OnHit != null) {
            info.OnHit(info);
        }
    }
    /// <summary>
    /// The base never reports arrival, so a bullet lives until its target disappears or the shot is
    /// destroyed; subclasses override this to move the bullet.
    /// </summary>
    protected virtual bool UpdateBullet(FireInfo info) {
        return false;
    }

    /// <summary>
    /// True while any shot is still in FireList.
    /// </summary>
    public bool IsPlaying() {
        return FireList.Count > 0;
    }
    public virtual void Clear() {
        // DestroyFire removes the entry from FireList, so iteration runs from the end.
        for (int i = FireList.Count - 1; i >= 0; --i) {
            DestroyFire(FireList[i]);
        }
    }

    protected void DestroyWeaponEffect(FireInfo info, WeaponEffectStage stage) {
        switch (stage) {
            case WeaponEffectStage.Fire:
                // Effects whose object is already inactive are not handed back again.
                if (info.FireEffect != null && info.FireEffect.Transform.gameObject.activeSelf) {
                    _BattlePreload.Instance.DestroyEffect(info.FireEffect);
                }
                break;
            case WeaponEffectStage.Bullet:
                if (info.Bullet != null) {
                    _BattlePreload.Instance.DestroyEffect(info.Bullet.Transform, EffectType, stage, info.Level);
                }
                break;
            case WeaponEffectStage.Hit:
                if (info.HitEffect != null && info.HitEffect.Transform.gameObject.activeSelf) {
                    _BattlePreload.Instance.DestroyEffect(info.HitEffect);
                }
                break;
            default:
                // Any stage other than the three known ones is rejected.
                throw new Exception("undefined weaponEffectStage: " + stage);
        }
    }

    /// <summary>
    /// Removes the shot from the list and releases all three effects before the object goes back to
    /// the pool.
    /// </summary>
    public virtual void DestroyFire(FireInfo info) {
        FireList.Remove(info);
        DestroyWeaponEffect(info, WeaponEffectStage.Fire);
        DestroyWeaponEffect(info, WeaponEffectStage.Bullet);
        DestroyWeaponEffect(info, WeaponEffectStage.Hit);
        _fireInfoPool.Put(info);
    }

    protected ParticleEffect ShowHitEffect(Vector3 target, int effectLevel) {
        Transform hitTrans = _BattlePreload.Instance.GetEffect(EffectType, WeaponEffectStage.Hit, effectLevel);
        // As in Aim, parenting before positioning keeps the effect at the given world point.
        hitTrans.SetParent(_BattleEffectSystem.Instance.BulletLayer, false);
        hitTrans.position = target;
        hitTrans.gameObject.SetActive(true);
        return new ParticleEffect {
            Transform = hitTrans,
            EffectType = EffectType,
            EffectStage = WeaponEffectStage.Hit,
            Level = effectLevel,
            ParticleSystem = hitTrans.GetComponentInChildren<ParticleSystem>()
        };
    }

    protected ParticleEffect ShowFireEffect(Vector3 fireStartPos, Vector3 target, WeaponEffectType effectType, int effectLevel) {
        // Uses the caller's effectType, not this system's EffectType.
        Transform weaponTrans = _BattlePreload.Instance.GetEffect(effectType, WeaponEffectStage.Fire, effectLevel);
        // The effect is turned to the target once it stands at the muzzle, as Fire does with the
        // bullet after Aim.
        weaponTrans.SetParent(_BattleEffectSystem.Instance.BulletLayer, false);
        weaponTrans.transform.position = fireStartPos;
        weaponTrans.transform.LookAt(target);
        weaponTrans.gameObject.SetActive(true);

        return new ParticleEffect {
            ParticleSystem = weaponTrans.GetComponentInChildren<ParticleSystem>(),
            EffectType = effectType, 
            EffectStage = WeaponEffectStage.Fire,
            Level = effectLevel,
            Transform = weaponTrans,
        };
    }

    //fireInfo.IsHitEffectFollowTarget 
    protected virtual bool UpdateHit(FireInfo info) {
        return UpdateParticleEffect(info.FireTarget, info.HitEffect, info.IsHitEffectFollowTarget);
    }

    /// <summary>
    /// Returns true once the particles have stopped, which callers take as the effect being
    /// finished. The effect follows the target only when the flag is set and the target still
    /// exists; UpdateFire passes the weapon so the muzzle effect tracks it.
    /// </summary>
    protected bool UpdateParticleEffect(Transform target, ParticleEffect effect, bool isFollowTarget = true) {
        if (isFollowTarget && target) {
            effect.Transform.position = target.position;
        }
        return effect.ParticleSystem.isStopped;
    }
}
