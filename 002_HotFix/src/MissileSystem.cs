/*
 * Moves homing missiles. Fire builds a MissileBullet with a random sideways or upward kick, aims
 * it and sets its first rotation. UpdateBullet is then called for each frame and steps the missile
 * by GetMoveVector until the step reaches the hit point. Each step pushes forward in the missile's
 * local space and turns the missile toward the target. The turn is weak at first and full after
 * 2.5 s of flight.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MissileSystem : WeaponSystem {
  const float JumpTime = 0.3f;
  const float MaxRotationTime = 2.5f;

  const float MissileInitSpeed = 8f;
  const float MissileAccSpeed = 24f;

  protected override WeaponEffectType EffectType { get { return WeaponEffectType.Missile; } }

  /// <summary>
  /// A hit is reported one call late. The step that reaches hitPos only sets WillHit, and the next
  /// call plays the hit sound and returns true.
  /// </summary>
  protected override bool UpdateBullet(FireInfo info) {
    if (info.WillHit) {
      AudioSource audioSource = null;
      if (info.FireTarget) audioSource = info.FireTarget.GetComponent<AudioSource>();
      _BattleEffectSystem.PlayHitSound(audioSource);
      return true;
    }

    var hitPos = info.IsFollowTarget ? info.FireTarget.position : info.OldFireTarget;
    var delta = GetMoveVector(info);
    var missileBullet = (MissileBullet)info.Bullet;
    if (WillHit(missileBullet.Transform.position, hitPos, ref delta)) {
      info.WillHit = true;
    }
    // Translate works in the missile's local space, so delta.z is along its facing.
    missileBullet.Transform.Translate(delta);
    missileBullet.FlyTime += Time.deltaTime;

    return false;
  }

  private static Vector3 GetMoveVector(FireInfo info) {
    var currBullet = (MissileBullet)info.Bullet;
    var trans = currBullet.Transform;
    Vector3 delta = Vector3.zero;

    // Forward speed grows with the square of FlyTime. At FlyTime 0.5 it is 8 + 0.7*0.25*24 = 12.2,
    // which gives about 0.41 units per call after the /30. The step is per call, not scaled by
    // deltaTime.
    delta.z = MissileInitSpeed + 0.7f * currBullet.FlyTime * currBullet.FlyTime * MissileAccSpeed;

    if (currBullet.FlyTime < currBullet.Vtime) delta += currBullet.Vspeed;
    else {
      currBullet.Trail.enabled = true;
      delta.z += 4f; // 加速
    }

    var targetRotation = Quaternion.LookRotation(info.FireTarget.position - trans.position);
    // The Slerp weight is FlyTime²/6.25: 0.16 at 1 s and 1 (snap to target) from 2.5 s on.
    var alpha = currBullet.FlyTime * currBullet.FlyTime / (MaxRotationTime * MaxRotationTime);
    trans.rotation = Quaternion.Slerp(trans.rotation, targetRotation, alpha);
    return delta / 30; // 和原来的相比，scale - 0.33
  }


  public FireInfo Fire(WeaponDirection dir, Transform weapon, Transform fireTarget, int effectLevel, Action<FireInfo> onHit) {
    var fireInfo = CreateFireInfo(weapon, fireTarget, effectLevel, onHit, true);

    var startPos = weapon.position;
    var bullet = (MissileBullet)CreateBullet(dir, effectLevel);
    fireInfo.Bullet = bullet;
    Aim(bullet, startPos, fireTarget.position);

    if (dir == WeaponDirection.Forward) {
      bullet.Transform.rotation = weapon.rotation;
    }
    else {
      var targetRotation = Quaternion.LookRotation(fireTarget.position - weapon.position);
      bullet.Transform.rotation = Quaternion.Slerp(weapon.rotation, targetRotation, 0.5f);
    }

    bullet.Trail.enabled = false;

    return fireInfo;
  }

  /// <summary>
  /// Vtime falls between 0.3 and 0.6 s. The integer Range gives a kick of 3, 4 or 5, which goes
  /// left, right or up by direction.
  /// </summary>
  private Bullet CreateBullet(WeaponDirection dir, int effectLevel) {
    var bullet = new MissileBullet {
      Transform = CreateBulletEffect(effectLevel),
      Dir = dir,
      Vspeed = Vector3.zero,
      Vtime = JumpTime + UnityEngine.Random.Range(0f, JumpTime),
    };

    var randomVal = UnityEngine.Random.Range(3, 6);
    if (dir == WeaponDirection.Left) {
      bullet.Vspeed.x = -randomVal;
    }
    else if (dir == WeaponDirection.Right) {
      bullet.Vspeed.x = randomVal;
    }
    else if (dir == WeaponDirection.Forward) {
      bullet.Vspeed.y = randomVal;
    }

    // hide at the beginning
    bullet.Trail = bullet.Transform.GetComponentInChildren<TrailRenderer>();
    bullet.Trail.Clear();

    return bullet;
  }
}
