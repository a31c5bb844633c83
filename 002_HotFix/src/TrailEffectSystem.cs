/*
 * Moves an energy bullet straight at its live target. Its speed per call is 0.6 plus 1.2 for each
 * second of FlyTime. A hit is reported one call after the step that reaches the target. Firing at
 * the source itself hits at once, with no bullet.
 */
using System;
using UnityEngine;

public class TrailEffectSystem : WeaponSystem {
  const float EnergyInitSpeed = 0.6f;
  const float EnergyAccSpeed = 1.2f;

  protected override WeaponEffectType EffectType { get { return WeaponEffectType.TrailEffect; } }

  protected override bool UpdateBullet(FireInfo info) {
    if (info.WillHit) {
      return true;
    }
    var hitPos = info.IsFollowTarget ? info.FireTarget.position : info.OldFireTarget;
    var trailBullet = info.Bullet;
    var trans = trailBullet.Transform;
    trans.LookAt(hitPos);
    // At FlyTime 0.5 the step is 0.6 + 0.6 = 1.2 units per call, not scaled by deltaTime.
    var delta = Vector3.forward * (EnergyInitSpeed + trailBullet.FlyTime * EnergyAccSpeed);
    info.WillHit = WillHit(trailBullet.Transform.position, hitPos, ref delta);
    trans.Translate(delta);
    trailBullet.FlyTime += Time.deltaTime;
    return false;
  }

  public FireInfo Fire(Transform source, Transform target, int effectLevel, Action<FireInfo> onHit) {
    var fireInfo = CreateFireInfo(source, target, effectLevel, onHit, false);
    fireInfo.IsFollowTarget = true;

    // In this case OnHit runs inside Fire and Bullet stays null.
    if (source == target) {
      fireInfo.WillHit = true;
      OnHit(fireInfo);
    }
    else {
      fireInfo.Bullet = CreateBullet(fireInfo.Level);
      Aim(fireInfo.Bullet, source.position, target.position);

      fireInfo.Bullet.Transform.LookAt(target);
    }

    return fireInfo;
  }

  private Bullet CreateBullet(int effectLevel) {
    return new Bullet {
      Transform = CreateBulletEffect(effectLevel),
      FlyTime = 0f,
    };
  }
}
