/*
 * Draws instant scatter shots as line renderers that grow from the source toward where the target
 * stood at fire time. Level 0 shots use several four-point lines, and other levels use one
 * two-point line at double width. Update grows the lines with an OutCubic ease over the first 0.2
 * s. It calls OnHit once when that time is up and destroys the fire once FlyTime passes 0.7 s.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ScatterSystem : WeaponSystem {
  const float ScatterHitTime = 0.2f;
  const float ScatterDestroyTime = 0.7f;

  protected override WeaponEffectType EffectType { get { return WeaponEffectType.Scatter; } }

  public FireInfo Fire(Transform source, Transform target, int effectLevel, Action<FireInfo> onHit) {
    var fireInfo = CreateFireInfo(source, target, effectLevel, onHit, false);
    fireInfo.Bullet = CreateBullet(source, target, fireInfo.Level);
    Aim(fireInfo.Bullet, source.position, target.position);

    return fireInfo;
  }

  private Bullet CreateBullet(Transform source, Transform target, int effectLevel) {
    Transform tr = CreateBulletEffect(effectLevel);
    var srcPos = source.position;
    Bullet bullet;

    if (effectLevel == 0) {
      var lineRenders = tr.GetComponentsInChildren<LineRenderer>();
      var scatterBullet1 = new ScatterBullet1 {
        Transform = tr,
        FlyTime = 0f,
        DstPos = target.position,
        LineRenderers = lineRenders
      };
      for (int i = 0; i < lineRenders.Length; i++) {
        // Every point starts at the source, so the lines show nothing until UpdateBullet stretches
        // them.
        lineRenders[i].SetPositions(new[] { srcPos, srcPos, srcPos, srcPos });
      }
      bullet = scatterBullet1;
    }
    else {
      var scatterBullet2 = new ScatterBullet2 {
        Transform = tr,
        FlyTime = 0f,
        DstPos = target.position,
        LineRenderer = tr.GetComponentInChildren<LineRenderer>()
      };
      scatterBullet2.LineRenderer.widthMultiplier = 2f;
      scatterBullet2.LineRenderer.SetPositions(new[] { srcPos, srcPos });
      bullet = scatterBullet2;
    }

    return bullet;
  }

  public override void Update() {
    for (int i = FireList.Count - 1; i >= 0; i--) {
      var fireInfo = FireList[i];
      if (UpdateBullet(fireInfo)) {
        fireInfo.OnHit(fireInfo);
      }
      else if (fireInfo.Bullet.FlyTime > ScatterDestroyTime) {
        DestroyFire(fireInfo);
      }
    }
  }

  protected override bool UpdateBullet(FireInfo info) {
    var bullet = info.Bullet;
    bullet.FlyTime += Time.deltaTime;

    // After the hit, false is returned, so Update skips OnHit and falls through to the destroy
    // check while FlyTime keeps growing.
    if (info.WillHit) return false;
    if (bullet.FlyTime < ScatterHitTime) {
      // OutCubic over 0.2 s: halfway, at 0.1 s, alpha is 1 - 0.5³ = 0.875, so most of the growth
      // happens early.
      float alpha = DG.Tweening.Core.Easing.EaseManager.Evaluate(Ease.OutCubic, null, bullet.FlyTime, ScatterHitTime, 0, 0);
      alpha = System.Math.Min(alpha, 1);
      if (info.Level == 0) {
        var scatterBullet = (ScatterBullet1)bullet;
        var lineRenders = scatterBullet.LineRenderers;

        for (int i = 0; i < lineRenders.Length; i++) {
          lineRenders[i].SetPosition(0, scatterBullet.StartPos);
          // The inner points sit at 10% and 90% of the current length, and the end point is at
          // 100%.
          lineRenders[i].SetPosition(1, scatterBullet.StartPos + (scatterBullet.DstPos - scatterBullet.StartPos) * (alpha * 0.1f));
          lineRenders[i].SetPosition(2, scatterBullet.StartPos + (scatterBullet.DstPos - scatterBullet.StartPos) * (alpha * 0.9f));
          lineRenders[i].SetPosition(3, scatterBullet.StartPos + (scatterBullet.DstPos - scatterBullet.StartPos) * (alpha * 1f));
        }
      }
      else {
        var scatterBullet = (ScatterBullet2)bullet;
        scatterBullet.LineRenderer.SetPosition(1, scatterBullet.StartPos + (scatterBullet.DstPos - scatterBullet.StartPos) * (alpha));
      }
      return false;
    }
    info.WillHit = true;
    return true;
  }
}

public class ScatterBullet1 : Bullet {
  public LineRenderer[] LineRenderers;
  /// <summary>
  /// DstPos is a snapshot of the target position at fire time, so the line does not follow a moving
  /// target.
  /// </summary>
  public Vector3 DstPos;
}

public class ScatterBullet2 : Bullet {
  public LineRenderer LineRenderer;
  public Vector3 DstPos;
}
