/*
 * Plays laser shots as timed state machines instead of flying bullets. Fire picks one of three
 * effect builds by level: 0 is a laser with several LineRenderers, 12 is a single line with a
 * particle stream, and any other level is a ray made of start and line objects. Update pins each
 * effect to its weapon, turns it toward the target, and advances its state. Each build steps
 * through Charging, Emission, Hit and Over; it calls OnHit on entering Hit and DestroyFire on
 * reaching Over, where UpdateBullet returns true. During Emission the two line builds grow their
 * line from weapon to target with an exponential ease.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class LaserSystem : WeaponSystem
{
    // 激光的几个状态的持续时间
    // 蓄力
    private const float ChargineTime = 0.6f;

    // 射击
    private const float EmissionTime = 0.12f;

    //击中目标
    private const float HitTime = 3f;

    //加农射线的击中时间
    private const float LineLaserHitTime = 0.26f;

    /// <summary>
    /// The level 12 line eases over this duration. Its Emission timer is set from LineLaserHitTime,
    /// which has the same 0.26-second value.
    /// </summary>
    private const float LineLaserHitTime2 = 0.26f;

    protected override WeaponEffectType EffectType
    {
        get { return WeaponEffectType.Laser; }
    }

    /// <summary>
    /// Time a ray laser spends in Hit before Over, taken from HitTime (3 seconds).
    /// </summary>
    protected float GetFireTime()
    {
        return HitTime;
    }

    public FireInfo Fire(Transform weapon, Transform fireTarget, int effectLevel, Action<FireInfo> onHit)
    {
        // Passing IsShowHitEffect means level 12 shots build their FireInfo without the hit
        // effect, while every other level keeps it.
        FireInfo fireInfo = CreateFireInfo(weapon, fireTarget, effectLevel, onHit, IsShowHitEffect(effectLevel));
        // The weapon Transform is passed so the line builds can collapse their points at the
        // weapon before the shot starts.
        fireInfo.Bullet = CreateBullet(fireInfo.Level, weapon, fireTarget);

        Vector3 weaponPosition = fireInfo.Weapon.position;
        Vector3 targetPosition = fireTarget.position;
        Aim(fireInfo.Bullet, weaponPosition, targetPosition);

        return fireInfo;
    }

    // 是否为加农炮型激光炮
    private bool IsShowHitEffect(int effectLevel)
    {
        // Level 12 is the only level that turns the hit effect off; all other levels, including 0,
        // return true.
        if (effectLevel == 12)//加农射线
        {
            return false;
        }

        return true;
    }

    public void ClearTrailRender(Transform lineEffect)
    {
        // Includes TrailRenderers on nested children, and Clear erases each trail's accumulated
        // points.
        TrailRenderer[] tr = lineEffect.GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer render in tr)
        {
            render.Clear();
        }
    }

    private Bullet CreateBullet(int effectLevel, Transform source, Transform target)
    {
        Transform weaponEffect = CreateBulletEffect(effectLevel);

        Bullet bullet;
        // The level chosen here must match the dispatch in UpdateBullet, which casts info.Bullet
        // to LaserBullet1 for level 0, LaserBullet2 for level 12, and LaserBullet otherwise.
        if (effectLevel == 0)
        {
            bullet = InitLineLaser(weaponEffect, source, target);
        }
        else if (effectLevel == 12)
        {
            bullet = InitLineLaser2(weaponEffect, source, target);
        }
        else
        {
            bullet = InitRayLaser(weaponEffect);
        }
        return bullet;
    }

    /// <summary>
    /// 使用线特效的激光
    /// </summary>
    public LaserBullet1 InitLineLaser(Transform t, Transform source, Transform target)
    {
        var lineRenderers = t.GetComponentsInChildren<LineRenderer>();
        // The effect must hold its line object as child 0 and its start object as child 1. Both
        // start hidden and are shown only when the state machine reaches Emission.
        GameObject startEffect = t.GetChild(1).gameObject;
        startEffect.SetActive(false);
        GameObject lineEffect = t.GetChild(0).gameObject;
        lineEffect.SetActive(false);
        // StateTime -1 makes the first UpdateLineLaser call see a negative timer, so it moves from
        // None into Charging on that frame.
        var laser = new LaserBullet1
        {
            Transform = t,
            StartEffect = startEffect,
            LineEffect = lineEffect,
            FlyTime = 0f,
            LineRenderers = lineRenderers,
            State = LaserState.None,
            StateTime = -1,
        };
        // 初始化特效
        Vector3 tPosition = source.position;
        for (int i = 0; i < laser.LineRenderers.Length; i++)
        {
            // Every point of every renderer is placed on the weapon, so the line has zero length
            // until SetLinePos stretches it toward the target.
            laser.LineRenderers[i].SetPositions(new[] { tPosition, tPosition, tPosition, tPosition });
        }
        return laser;
    }

    public LaserBullet2 InitLineLaser2(Transform t, Transform source, Transform target)
    {
        // The level 12 effect carries its LineRenderer on the root object and its ParticleSystem
        // on child 0.
        var lineRenderer = t.GetComponent<LineRenderer>();
        var particle = t.GetChild(0).GetComponent<ParticleSystem>();
        var laser = new LaserBullet2
        {
            Transform = t,
            FlyTime = 0f,
            LineRenderers = lineRenderer,
            Particle = particle,
            State = LaserState.None,
            StateTime = -1,
        };
        // 初始化特效
        Vector3 tPosition = source.position;
        // As with level 0, the line starts collapsed on the weapon position.
        laser.LineRenderers.SetPositions(new[] { tPosition, tPosition, tPosition, tPosition });
        return laser;
    }

    public LaserBullet InitRayLaser(Transform t)
    {
        // Uses the same child layout as the level 0 build: line object at child 0, start object at
        // child 1, both hidden until their states turn them on.
        GameObject startEffect = t.GetChild(1).gameObject;
        startEffect.SetActive(false);
        GameObject lineEffect = t.GetChild(0).gameObject;
        lineEffect.SetActive(false);
        var laser = new LaserBullet
        {
            Transform = t,
            StartEffect = startEffect,
            LineEffect = lineEffect,
            State = LaserState.None,
            StateTime = -1,
        };
        return laser;
    }

    /// <summary>
    /// Each frame every shot's effect is moved to its weapon and turned toward its target, with
    /// each step skipped if that object no longer exists. The state machine then advances.
    /// </summary>
    public override void Update()
    {
        // 遍历火力信息列表
        for (int i = 0; i < FireList.Count; i++)
        {
            FireInfo fi = FireList[i];
            if (fi.Weapon)
            {
                fi.Bullet.Transform.position = fi.Weapon.position;
            }
            if (fi.FireTarget)
            {
                // 走
                fi.Bullet.Transform.LookAt(fi.FireTarget);
            }
            // Shots without a bullet are not advanced here.
            if (fi.Bullet != null)
            {
                UpdateBullet(fi);
            }
        }
    }

    protected override bool UpdateBullet(FireInfo info)
    {
        // Level 0 and level 12 have their own line state machines; every other level uses the ray
        // state machine.
        if (info.Level == 0)
        {
            return UpdateLineLaser(info);
        }
        else if (info.Level == 12)
        {
            return UpdateLineLaser2(info);
        }

        return UpdateRayLaser(info);
    }

    private bool UpdateRayLaser(FireInfo info)
    {
        var laser = (LaserBullet)info.Bullet; ;
        // 按照状态计算时间
        laser.StateTime -= Time.deltaTime;
        if (laser.StateTime < 0)
        {
            // Each time the timer runs out, State moves to the next LaserState value, and the
            // switch below sets up the state just entered.
            laser.State++;
            switch (laser.State)
            {
                case LaserState.Charging:
                    {
                        laser.Transform.LookAt(info.FireTarget);
                        laser.StartEffect.SetActive(true);
                        laser.StateTime = ChargineTime;
                        break;
                    }
                case LaserState.Emission:
                    {
                        laser.StartEffect.SetActive(false);
                        laser.LineEffect.SetActive(true);
                        laser.StateTime = EmissionTime;
                        break;
                    }
                case LaserState.Hit:
                    {
                        // OnHit runs first, when Hit is entered, so damage is reported before the
                        // sound and the 3-second hold.
                        OnHit(info);
                        AudioSource targetAudio = null;
                        if (info.FireTarget)
                        {
                            targetAudio = info.FireTarget.GetComponent<AudioSource>();
                        }
                        _BattleEffectSystem.PlayHitSound(targetAudio);
                        laser.StateTime = GetFireTime();
                        break;
                    }
                case LaserState.Over:
                    {
                        // Returns true only here, after DestroyFire, so callers see completion
                        // exactly once per shot.
                        DestroyFire(info);
                        return true;
                    }

            }
        }
        return false;
    }

    private bool UpdateLineLaser(FireInfo info)
    {
        var laser1 = (LaserBullet1)info.Bullet;
        laser1.StateTime -= Time.deltaTime;
        // elapsed = 0.26 − StateTime. Halfway through Emission (elapsed 0.13), DOTween's InExpo
        // gives 2^(10 × (0.5 − 1)) ≈ 0.03, so the line stays short at first and then shoots to the
        // target near the end.
        if (laser1.State == LaserState.Emission)
        {
            // 参数依次表示：缓动类型，自定义缓动，当前时间，持续时间，振幅，周期
            float percent = DG.Tweening.Core.Easing.EaseManager.Evaluate(Ease.InExpo, null
                , LineLaserHitTime - laser1.StateTime, LineLaserHitTime, 0f, 0f);
            // On the frame the timer goes negative, elapsed exceeds 0.26 and the ease can return
            // more than 1. Clamping stops the line from overshooting the target.
            percent = Math.Min(1f, percent);
            SetLinePos(info, percent);
        }
        else if (laser1.State == LaserState.Hit)
        {
            // During Hit the line is held at full length each frame so it follows the moving
            // ships.
            SetLinePos(info, 1f);
        }
        // 按照状态计算时间
        if (laser1.StateTime < 0)
        {
            laser1.State++;
            switch (laser1.State)
            {
                case LaserState.Charging:
                    {
                        laser1.StartEffect.SetActive(false);
                        laser1.LineEffect.SetActive(false);
                        // A zero timer ends Charging on the next frame, so the level 0 laser
                        // charges for one frame only and then starts emitting.
                        laser1.StateTime = 0f;
                        break;
                    }
                case LaserState.Emission:
                    {
                        laser1.StartEffect.SetActive(true);
                        laser1.LineEffect.SetActive(true);
                        // Emission lasts as long as the ease duration, so the line reaches the
                        // target as the timer expires.
                        laser1.StateTime = LineLaserHitTime;
                        break;
                    }
                case LaserState.Hit:
                    {
                        OnHit(info);
                        AudioSource targetAudio = null;
                        if (info.FireTarget)
                        {
                            targetAudio = info.FireTarget.GetComponent<AudioSource>();
                        }
                        _BattleEffectSystem.PlayHitSound(targetAudio);
                        // Level 0 holds the finished line on the target for 2.5 seconds before
                        // Over.
                        laser1.StateTime = 2.5f;
                        break;
                    }
                case LaserState.Over:
                    {
                        DestroyFire(info);
                        return true;
                    }

            }
        }
        return false;
    }

    private bool UpdateLineLaser2(FireInfo info)
    {
        var laser1 = (LaserBullet2)info.Bullet;
        laser1.StateTime -= Time.deltaTime;
        if (laser1.State == LaserState.Emission)
        {
            // 参数依次表示：缓动类型，自定义缓动，当前时间，持续时间，振幅，周期
            float percent = DG.Tweening.Core.Easing.EaseManager.Evaluate(Ease.InExpo, null
                , LineLaserHitTime2 - laser1.StateTime, LineLaserHitTime2, 0f, 0f);
            percent = Math.Min(1f, percent);
            SetLine2Pos(info, percent);
        }
        else if (laser1.State == LaserState.Hit)
        {
            SetLine2Pos(info, 1f);
        }
        // 按照状态计算时间
        if (laser1.StateTime < 0)
        {
            laser1.State++;
            switch (laser1.State)
            {
                case LaserState.Charging:
                    {
                        // A -1 timer makes Charging last one frame. The particle stream is hidden
                        // until Hit turns it on.
                        laser1.StateTime = -1;
                        laser1.Particle.gameObject.SetActive(false);
                        break;
                    }
                case LaserState.Emission:
                    {
                        laser1.StateTime = LineLaserHitTime;
                        break;
                    }
                case LaserState.Hit:
                    {
                        OnHit(info);
                        AudioSource targetAudio = null;
                        if (info.FireTarget)
                        {
                            targetAudio = info.FireTarget.GetComponent<AudioSource>();
                        }
                        _BattleEffectSystem.PlayHitSound(targetAudio);
                        laser1.StateTime = 2.5f;

                        // The particle stream is only shown and sized when both the weapon and the
                        // target still exist.
                        if (info.FireTarget && info.Weapon)
                        {
                            Vector3 fireWeaponPos = info.Weapon.position;
                            Vector3 tagPos = info.FireTarget.position;
                            float tickness = Vector3.Distance(fireWeaponPos, tagPos);

                            laser1.Particle.gameObject.SetActive(true);

                            ParticleSystem.MainModule pMainModle = laser1.Particle.main;
                            // The lifetime is set so that particles live just long enough to cover
                            // the weapon-to-target distance. For example, a distance of 50 with a
                            // start speed of 25 gives a 2-second lifetime.
                            pMainModle.startLifetimeMultiplier = tickness / pMainModle.startSpeedMultiplier;
                        }

                        break;
                    }
                case LaserState.Over:
                    {
                        DestroyFire(info);
                        return true;
                    }

            }
        }
        return false;
    }

    // percent表示线的增长百分比，激光后端的速度比前端慢一点
    private void SetLinePos(FireInfo info, float percent)
    {
        // The four points sit at 0, 10%, 90% and 100% of percent × (target − weapon). With percent
        // 0.5 and a distance of 100 they sit at 0, 5, 45 and 50, so the rear point lags the tip.
        LineRenderer[] lineRenderers = ((LaserBullet1)info.Bullet).LineRenderers;
        // 如果目标和武器还在
        if (info.FireTarget && info.Weapon)
        {
            Vector3 weaponPos = info.Weapon.position;
            Vector3 tagPos = info.FireTarget.position;
            for (int i = 0; i < lineRenderers.Length; i++)
            {
                lineRenderers[i].SetPosition(0, weaponPos);
                lineRenderers[i].SetPosition(1, weaponPos + (tagPos - weaponPos) * (percent * 0.1f));
                lineRenderers[i].SetPosition(2, weaponPos + (tagPos - weaponPos) * (percent * 0.9f));
                lineRenderers[i].SetPosition(3, weaponPos + (tagPos - weaponPos) * percent);
            }
        }
    }
    /// <summary>
    /// The level 12 line has two points, from the weapon to percent of the way to the target, and
    /// is left unchanged if either object is gone.
    /// </summary>
    private void SetLine2Pos(FireInfo info, float percent)
    {
        LineRenderer lineRenderer = ((LaserBullet2)info.Bullet).LineRenderers;
        // 如果目标和武器还在
        if (info.FireTarget && info.Weapon)
        {
            Vector3 weaponPos = info.Weapon.position;
            Vector3 tagPos = info.FireTarget.position;

            lineRenderer.SetPosition(0, weaponPos);
            lineRenderer.SetPosition(1, weaponPos + (tagPos - weaponPos) * (percent));
        }
    }
}
