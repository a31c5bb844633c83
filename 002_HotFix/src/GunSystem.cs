/*
 * Shows machine-gun fire as effects held between the weapon and the target, not as bullets that
 * fly. Fire creates a bullet effect at the weapon, faces it toward the target, and always creates
 * a hit effect at the target position. Update then keeps both effects attached to the moving ships
 * each frame.
 */
using System;
using UnityEngine;

public class GunSystem : WeaponSystem
{
    protected override WeaponEffectType EffectType
    {
        get { return WeaponEffectType.Gun; }
    }

    /// <summary>
    /// Runs only the repositioning below and never calls UpdateBullet. Each entry's bullet is
    /// snapped to the weapon, and its hit effect is snapped to the target and aimed at it while
    /// both objects exist.
    /// </summary>
    public override void Update()
    {
        // 遍历火力信息列表
        for (int i = FireList.Count - 1; i >= 0; i--)
        {
            FireInfo fi = FireList[i];
            // Unity's bool conversion of a Transform is false once the object has been destroyed.
            // An entry whose weapon is gone keeps its effects wherever they were last placed.
            if (fi.Weapon)
            {
                fi.Bullet.Transform.position = fi.Weapon.position;
                if (fi.FireTarget)
                {
                    fi.HitEffect.Transform.position = fi.FireTarget.position;
                    fi.Bullet.Transform.LookAt(fi.FireTarget);
                }
            }
            // else 武器不存在了，不管了
        }
    }

    public FireInfo Fire(Transform weapon, Transform fireTarget, int effectLevel, Action<FireInfo> onHit)
    {
        // The hit effect flag is always true for guns, and ShowHitEffect is called unconditionally
        // below.
        FireInfo fireInfo = CreateFireInfo(weapon, fireTarget, effectLevel, onHit, true);

        fireInfo.Bullet = CreateBullet(fireInfo.Level);

        // 播放开炮的特效，如果是子弹会看向目标（船舰看不了）
        Vector3 weaponPosition = weapon.position;
        Vector3 targetPosition = fireTarget.position;
        Aim(fireInfo.Bullet, weaponPosition, targetPosition);
        fireInfo.Bullet.Transform.LookAt(targetPosition);

        fireInfo.HitEffect = ShowHitEffect(targetPosition, effectLevel);

        return fireInfo;
    }

    private Bullet CreateBullet(int effectLevel)
    {
        Bullet bullet = new Bullet
        {
            Transform = CreateBulletEffect(effectLevel),
        };
        return bullet;
    }
}
