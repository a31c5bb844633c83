/*
 * Moves attack planes through a state machine that Update advances once per frame. Fly takes the
 * plane to a point offset from the target. Fire starts a gun burst, Firing drifts the plane while
 * FireTime counts down, Hover waits a few frames, and Over flies the plane away before its fire is
 * destroyed. A plane made with attack false goes from Fly straight to Over. The gun fire comes
 * from the shared GunSystem and is stopped on hit, on DestroyFire and on Clear. GoOnFire resets an
 * existing plane's FireInfo to Fly against a new target.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PlaneSystem : WeaponSystem {
  const float PlaneFireTime = 0.7f;
  const float FlyAwayTime = 2.5f;

  const float MaxSpeed = 50f;
  const float PlaneAccSpeed = 17f;
  const int ExtraHoverFrame = 4;

  protected override WeaponEffectType EffectType { get { return WeaponEffectType.Plane; } }

  /// <summary>
  /// When stdFire is given, this plane's firing phase ends when the stdFire plane's FireTime runs
  /// out, not its own (see UpdateFire).
  /// </summary>
  public FireInfo Fire(FireInfo stdFire, WeaponDirection dir, Transform weapon, Vector3 flyVector, Transform fireTarget, int effectLevel, Action<FireInfo> onHit, bool attack = true) {
    var fireInfo = CreateFireInfo(weapon, fireTarget, effectLevel, onHit, true);
    fireInfo.StdFire = stdFire;

    var startPos = weapon.position;
    fireInfo.Bullet = CreateBullet(flyVector, attack, fireInfo.Level);

    Aim(fireInfo.Bullet, startPos, fireTarget.position);
    // plane face to fireTarget
    fireInfo.Bullet.Transform.LookAt(fireInfo.FireTarget);

    return fireInfo;
  }

  public override void Update() {
    // Iterates from the end, which keeps the loop valid if an entry is removed during it.
    for (int i = FireList.Count - 1; i >= 0; i--) {
      var fireInfo = FireList[i];
      var bullet = (PlaneBullet)fireInfo.Bullet;
      switch (bullet.State) {
        case PlaneState.None:
          continue;
        case PlaneState.Fly:
          // UpdateFly returns true within squared distance 5 (about 2.24 units) of the fly point.
          if (UpdateFly(fireInfo, false)) {
            bullet.State = bullet.Attack ? PlaneState.Fire : PlaneState.Over;
          }
          continue;
        case PlaneState.Fire:
          PlaneFire(fireInfo);
          bullet.State = PlaneState.Firing;
          continue;
        case PlaneState.Firing:
          // With hover set, UpdateFly only checks the target and advances FlyTime. The plane's
          // movement in this state comes from UpdateFire.
          var hover = UpdateFly(fireInfo, true);
          var hitted = UpdateFire(fireInfo);
          if (hitted) {
            StopGunFire(bullet);
            bullet.State = PlaneState.Hover;
            // The forward acceleration set here drives UpdateFlyAway once Hover ends.
            bullet.Acc = bullet.Transform.forward * 30f;
            if (fireInfo.OnHit != null)
              fireInfo.OnHit(fireInfo);
          }
          continue;
        case PlaneState.Hover:
          if (UpdateHover(fireInfo)) {
            bullet.State = PlaneState.Over;
          }
          continue;
        case PlaneState.Over:
          if (UpdateFlyAway(bullet)) {
            bullet.State = PlaneState.None;
            DestroyFire(fireInfo);
          }
          break;
      }
    }
  }

  public override void DestroyFire(FireInfo info) {
    var plane = (PlaneBullet)info.Bullet;
    StopGunFire(plane);
    base.DestroyFire(info);
  }

  void StopGunFire(PlaneBullet plane) {
    if (plane != null && plane.Gun != null) {
      _BattleEffectSystem.Instance.GunSystem.DestroyFire(plane.Gun);
      plane.Gun = null;
    }
  }

  /// <summary>
  /// This reuses the same FireInfo and bullet, and resets timing and Fly state for the next target.
  /// The existing gun fire is not touched here.
  /// </summary>
  public void GoOnFire(FireInfo lastFireInfo, Transform nextTarget, Action<FireInfo> onHit) {
    lastFireInfo.OnHit = onHit;
    lastFireInfo.FireTarget = nextTarget;
    lastFireInfo.OldFireTarget = nextTarget.position;
    lastFireInfo.WillHit = false;
    lastFireInfo.Bullet.Transform.LookAt(lastFireInfo.FireTarget);
    var bullet = (PlaneBullet)lastFireInfo.Bullet;
    bullet.State = PlaneState.Fly;
    bullet.FlyTime = 0f;
    bullet.InitSpeed = 15f;
    bullet.Acc = Vector3.zero;
    bullet.FireTime = PlaneFireTime;
    bullet.HoverFrame = ExtraHoverFrame;
  }

  private Bullet CreateBullet(Vector3 flyVector, bool attack, int effectLevel) {
    return new PlaneBullet {
      Attack = attack,
      Transform = CreateBulletEffect(effectLevel),
      State = PlaneState.Fly,
      FlyAwayTime = 0f,
      FireTime = PlaneFireTime,
      FlyVector = flyVector * 2,
      FlyTime = 0f,
      InitSpeed = 15f,
      HoverFrame = ExtraHoverFrame
    };
  }

  public override void Clear() {
    for (int i = FireList.Count - 1; i >= 0; i--) {
      var plane = (PlaneBullet)FireList[i].Bullet;
      StopGunFire(plane);
    }
    base.Clear();
  }

  bool UpdateHover(FireInfo info) {
    var bullet = (PlaneBullet)info.Bullet;
    bullet.HoverFrame--;
    return bullet.HoverFrame <= 0;
  }

  /// <summary>
  /// Speed is 15 + 0.7*FlyTime²*17, capped at 50. At 1 s it is 26.9, and the cap is reached near
  /// 1.72 s. Unlike the missile, the movement is scaled by deltaTime.
  /// </summary>
  bool UpdateFly(FireInfo info, bool hover) {
    var bullet = (PlaneBullet)info.Bullet;
    var trans = bullet.Transform;
    Vector3 delta = Vector3.zero;

    delta.z = bullet.InitSpeed + PlaneFireTime * bullet.FlyTime * bullet.FlyTime * PlaneAccSpeed;
    delta.z = Mathf.Min(delta.z, MaxSpeed);

    // A lost target destroys the fire and returns false, so Update makes no state change for it.
    if (!info.FireTarget) {
      DestroyFire(info);
      return false;
    }

    // FlyVector is an offset in the target's local space, so the fly point moves and turns with
    // the target.
    var flayTarget = info.FireTarget.TransformPoint(bullet.FlyVector);

    if (!hover) {
      trans.LookAt(flayTarget);
      // Uses deltaTime, as FlyTime does.
      trans.Translate(delta * Time.deltaTime);
    }
    bullet.FlyTime += Time.deltaTime;
    return (trans.position - flayTarget).sqrMagnitude < 5;
  }

  /// <summary>
  /// A plane with StdFire neither moves nor counts down here. Otherwise it drifts right at 0.3 and
  /// back at 0.15 per second, keeps facing the target, and ends after 0.7 s.
  /// </summary>
  protected override bool UpdateFire(FireInfo info) {
    if (info.StdFire != null) {
      return ((PlaneBullet)info.StdFire.Bullet).FireTime <= 0;
    }
    var planeBullet = (PlaneBullet)info.Bullet;
    Vector3 pos = planeBullet.Transform.localPosition;
    int xDir = 1;
    Vector3 xFixVect = planeBullet.Transform.right * xDir * Time.deltaTime * 0.3f;
    Vector3 zFixVect = -planeBullet.Transform.forward * Time.deltaTime * 0.15f;
    pos = pos + xFixVect + zFixVect;
    planeBullet.Transform.localPosition = pos;
    planeBullet.Transform.LookAt(info.FireTarget);
    planeBullet.FireTime -= Time.deltaTime;
    return planeBullet.FireTime <= 0;
  }

  /// <summary>
  /// Integrates velocity from Acc each frame. It ends once FlyAwayTime passes 2.5 s.
  /// </summary>
  private bool UpdateFlyAway(PlaneBullet plane) {
    var pos = plane.Transform.position;
    plane.Velocity += plane.Acc * Time.deltaTime;
    plane.FlyAwayTime += Time.deltaTime;
    pos += plane.Velocity * Time.deltaTime;
    plane.Transform.position = pos;

    if (plane.FlyAwayTime > FlyAwayTime) return true;
    return false;
  }

  void PlaneFire(FireInfo info) {
    if (!info.FireTarget) return;
    var plane = (PlaneBullet)info.Bullet;
    var trans = plane.Transform;
    // The gun muzzle must be the first child of the plane's first child. The gun fire and the
    // sound are attached there.
    var weapon = trans.GetChild(0).GetChild(0);

    if (AudioManager.Instace != null) {
      AudioSource audioSource = weapon.GetComponent<AudioSource>();
      // An AudioSource is added to the muzzle the first time it is needed, then reused.
      if (audioSource == null) {
        audioSource = weapon.gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
      }

      AudioManager.Instace.PlaySound(audioSource, 35, 0.5f, 0f, 0f, 1f, true);
    }

    if (weapon == null) {
      throw new Exception("plane must have the Weapon node!");
    }
    plane.Gun = _BattleEffectSystem.Instance.GunSystem.Fire(weapon, info.FireTarget, info.Level, null);

    var particle = plane.Gun.Bullet.Transform.GetComponentInChildren<ParticleSystem>();
    var gunColl = particle.collision;
    gunColl.enabled = false; // 关闭碰撞, 否则, 子弹会详细碰撞计算, 导致边缘子弹穿过单位(单位尺寸太小);
    var gunMain = particle.main;
    gunMain.startLifetime = 0.2f; // 子弹生命期偏短 : 单位尺寸太小, 应该略微调整.
  }
}
