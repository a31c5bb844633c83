/*
 * Animates one projectile between two planets as a small state machine. SetStartAndEnd fetches
 * pooled fly and hit effects, computes scene points, travel time and heading, then starts the
 * flight, after which the owner calls Update every frame. The fly effect glides toward the target
 * at a fixed height. One FlyToHit frame swaps to the hit effect and fires OnDone, and the hit
 * effect then sinks for 3 s before Done is set, with each effect going back to the pool when its
 * phase ends.
 */
using System;
using UnityEngine;

public enum WorldBulletStep {
    None,
    Fly,
    FlyToHit,
    Hit
}

public class WorldBullet {
    /// <summary>
    /// Travel height of the fly effect and starting height of the sinking hit effect.
    /// </summary>
    public const float EffectYOffset = 2;

    // 接口参数，用来消息通知
    public Action<int, int> OnDone;

    /// <summary>
    /// These ids are handed back through OnDone and converted with PlanetId_to_WorldPos_V2 to get
    /// the scene points.
    /// </summary>
    private int startPos;
    private int endPos;

    public int BulletId { get; set; }
    public bool Done { get; set; }

    public GameObject gameObject { get; set; }

    public string FlyEffectName{ get; set; }
    public string HitEffectName { get; set; }

    private Transform transform;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private Vector3 _hitPos;
    private float _durTime;
    private float _startTime;
    
    private WorldEffect _flyEffect;
    private WorldEffect _hitEffect;


    private WorldBulletStep _step;

    public WorldBullet(Transform tsm) {
        transform = tsm;
    }

    /// <summary>
    /// Loads only when no effect is held and a name is set; the fly effect is released after each
    /// hit, so a relaunch loads a new one.
    /// </summary>
    void CheckLoadEffect() {
        if( _flyEffect == null && !String.IsNullOrEmpty( FlyEffectName)  ) {
             _flyEffect = WorldEffect.Get(FlyEffectName);
            _flyEffect.transform.SetParent(transform, false);
        }
        if (_hitEffect == null && !String.IsNullOrEmpty(HitEffectName)) {
            _hitEffect = WorldEffect.Get(HitEffectName);
            _hitEffect.transform.SetParent(transform, false);
        }
    }

    public void SetStartAndEnd(int startPos, int endPos) {
        this.startPos = startPos;
        this.endPos = endPos;
        
        CheckLoadEffect();
        // With no fly effect the bullet ends at once and OnDone is never called.
        if (_flyEffect == null) {
            Done = true;
            return;
        }
        _startPos = WorldPosition.WorldPosToScenePos(WorldPosition.PlanetId_to_WorldPos_V2(startPos));
        _endPos = WorldPosition.WorldPosToScenePos(WorldPosition.PlanetId_to_WorldPos_V2(endPos));
        
        var dis = Vector3.Distance(_startPos, _endPos);
        // Duration is distance / 600 clamped to 0.1–1 s: 300 units take 0.5 s, 30 units become 0.1
        // s, 1200 units become 1 s.
        float speed = 15 * 40;
        _durTime = Mathf.Max(0.1f, Mathf.Min(1, dis / speed));

        Vector3 eu = Vector3.zero;
        eu.y = CalEffectAngle(_startPos, _endPos);
        _flyEffect.transform.eulerAngles = eu;
        StartFly();
    }

    void StartFly() {
        _flyEffect.gameObject.SetActive(true);
        if ( _hitEffect != null ) {
            _hitEffect.gameObject.SetActive(false);
        }
        _startTime = Time.time;
        _step = WorldBulletStep.Fly;
        // Running Update now puts the effect at the start point (ratio 0) straight away.
        Update();
    }

    void StartHit() {
        _step = WorldBulletStep.Hit;
        if (_hitEffect != null) {
            _hitEffect.gameObject.SetActive(true);
            _hitPos = _flyEffect.transform.localPosition;
            _hitEffect.transform.localPosition = _hitPos;

            _startTime = Time.time;
            _durTime = 3;
        }
        else {
            _step = WorldBulletStep.None;
            Done = true;
        }
        _flyEffect.gameObject.SetActive(false);
        _flyEffect.StoreToPool();
        _flyEffect = null;
    }

    public void Update() {
        float t = Time.time - _startTime;
        float ratio = Mathf.Min(1.0f, t / _durTime);
        if (_step == WorldBulletStep.Fly) {
          
            Vector3 pos = new Vector3 {
                x = Mathf.Lerp(_startPos.x, _endPos.x, ratio),
                y = EffectYOffset,
                z = Mathf.Lerp(_startPos.z, _endPos.z, ratio)
            };

            _flyEffect.transform.localPosition = pos;
            // The next Update sees FlyToHit, runs StartHit and then calls OnDone.
            if( t > _durTime) {
                _step = WorldBulletStep.FlyToHit;
            }
        }
        else if( _step == WorldBulletStep.FlyToHit) {
            StartHit();
            // 触发完成回调
            if (OnDone != null) {
                OnDone(startPos, endPos);
            }
        }
        else if( _step == WorldBulletStep.Hit) {

            // Ratio runs over the 3 s set in StartHit, so at 1.5 s the hit effect is at height 1.
            _hitPos.y = Mathf.Lerp(EffectYOffset, 0.0f, ratio);
            _hitEffect.transform.localPosition = _hitPos; ;

            if (t > _durTime) {
                _hitEffect.StoreToPool();
                _hitEffect = null;
                _step = WorldBulletStep.None;
                Done = true;
            }
        }
    }
    
    private float CalEffectAngle(Vector3 startPos, Vector3 endPos) {
        return -WorldPosition.CalLineAngle_XZ(startPos, endPos) + 90;
    }

}
