/*
 * Moves energy shots toward a target that is always followed, with a per-frame step that grows the
 * longer the shot has flown. When the attacker and the defender are the same Transform, Fire
 * creates no bullet and reports the hit straight away through OnHit. Otherwise UpdateBullet steers
 * and moves the bullet each frame. It returns true on the frame after WillHit was set, without
 * playing any sound.
 */
using System;
using UnityEngine;

/// <summary>
/// 能量炮特效
/// </summary>
public class EnergySystem : WeaponSystem
{
    /// <summary>
    /// Step length on the first frame of flight. It is added per frame and is not scaled by
    /// deltaTime.
    /// </summary>
    private const float EnergyInitSpeed = 0.5f;

    /// <summary>
    /// How much the per-frame step grows for each second of FlyTime.
    /// </summary>
    private const float EnergyAccSpeed = 0.8f;

    protected override WeaponEffectType EffectType
    {
        get { return WeaponEffectType.Energy; }
    }

    protected override bool UpdateBullet(FireInfo info)
    {
        if (info.WillHit)
        {
            return true;
        }

        Vector3 tagPos = info.IsFollowTarget ? info.FireTarget.position : info.OldFireTarget;
        Bullet bullet = info.Bullet;
        Transform bulletTrans = bullet.Transform;
        // 看向目标
        bulletTrans.LookAt(tagPos);
        // Step = 0.5 + FlyTime × 0.8. The first frame moves 0.5 units, and after one second of
        // flight each frame moves 1.3 units.
        Vector3 deltaDistance = Vector3.forward * (EnergyInitSpeed + bullet.FlyTime * EnergyAccSpeed);
        info.WillHit = WillHit(bullet.Transform.position, tagPos, ref deltaDistance);
        bulletTrans.Translate(deltaDistance);
        // FlyTime is advanced after the move, so the current frame's step uses the time flown
        // before this frame.
        bullet.FlyTime += Time.deltaTime;
        return false;
    }

    /// <summary>
    /// 能量炮
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="effectLevel"></param>
    /// <param name="onHit"></param>
    /// <param name="showHitEff"></param>
    public FireInfo Fire(Transform source, Transform target, int effectLevel, Action<FireInfo> onHit, bool showHitEff = true)
    {
        FireInfo info = CreateFireInfo(source, target, effectLevel, onHit, showHitEff);
        // Energy shots always track the target's live position, never OldFireTarget.
        info.IsFollowTarget = true;
        // 如果进攻方和防守方是同一方，直接构造成命中了，而不是创建子弹
        if (source == target)
        {
            // In this branch info.Bullet is left unset, and the hit is reported before Fire
            // returns.
            info.WillHit = true;
            OnHit(info);
        }
        else
        {
            info.Bullet = CreateBullet(info.Level);
            Vector3 sourcePos = source.position;
            Aim(info.Bullet, sourcePos, target.position);
            info.Bullet.Transform.LookAt(target);
        }
        return info;
    }

    private Bullet CreateBullet(int effectLevel)
    {
        Bullet bullet = new Bullet
        {
            Transform = CreateBulletEffect(effectLevel),
            FlyTime = 0f
        };
        return bullet;
    }
}
