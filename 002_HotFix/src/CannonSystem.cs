/*
 * Drives cannon shells as bullets that fly toward their target. Fire builds the FireInfo and a
 * shell with a fixed speed, aims it, and shows the muzzle effect. UpdateBullet then moves the
 * shell a little each frame. A hit is detected on one frame and handled on the next, when the hit
 * sound plays and true is returned.
 */
using System;
using UnityEngine;

public class CannonSystem : WeaponSystem
{
    // 加农炮弹的速度
    private const float CannonBulletSpeed = 110f;

    protected override WeaponEffectType EffectType
    {
        get { return WeaponEffectType.Cannon; }
    }

    /// <summary>
    /// Returns false while the shell is still flying. On the frame after WillHit was set it plays
    /// the hit sound and returns true without moving the shell again.
    /// </summary>
    protected override bool UpdateBullet(FireInfo info)
    {
        if (info.WillHit)
        {
            AudioSource targetAudio = null;
            if (info.FireTarget)
            {
                targetAudio = info.FireTarget.GetComponent<AudioSource>();
            }
            _BattleEffectSystem.PlayHitSound(targetAudio);
            return true;
        }

        // A following shot chases the target's current position; otherwise the shell heads for the
        // fixed point stored in OldFireTarget.
        Vector3 tagPos = info.IsFollowTarget ? info.FireTarget.position : info.OldFireTarget;
        Bullet bullet = info.Bullet;
        Transform bulletTrans = bullet.Transform;
        // 看向目标
        bulletTrans.LookAt(tagPos);
        // Translate moves in local space by default, so after LookAt a forward step moves the
        // shell straight at tagPos.
        Vector3 deltaDistance = Vector3.forward * Time.deltaTime * bullet.InitSpeed;
        // WillHit gets the step by ref and may change it before the move is applied, so the
        // shell's last step uses whatever WillHit leaves there.
        info.WillHit = WillHit(bullet.Transform.position, tagPos, ref deltaDistance);
        bulletTrans.Translate(deltaDistance);
        return false;
    }

    public FireInfo Fire(Transform weapon, Transform fireTarget, int effectLevel, Action<FireInfo> onHit, bool isShowHitEffect = true)
    {
        FireInfo fireInfo = CreateFireInfo(weapon, fireTarget, effectLevel, onHit, isShowHitEffect);
        fireInfo.Bullet = CreateBullet(fireInfo.Level);

        // 播放开炮的特效，如果是子弹会看向目标（船舰看不了）
        Vector3 weaponPosition = fireInfo.Weapon.position;
        Vector3 targetPosition = fireTarget.position;
        // Aim and the LookAt on the next line both run before the first UpdateBullet call, so the
        // shell faces the target from its first frame.
        Aim(fireInfo.Bullet, weaponPosition, targetPosition);
        fireInfo.Bullet.Transform.LookAt(fireTarget);

        fireInfo.FireEffect = ShowFireEffect(weaponPosition, targetPosition, EffectType, effectLevel);
        return fireInfo;
    }

    private Bullet CreateBullet(int effectLevel)
    {
        Bullet bullet = new Bullet
        {
            Transform = CreateBulletEffect(effectLevel),
            InitSpeed = CannonBulletSpeed
        };
        return bullet;
    }
}
