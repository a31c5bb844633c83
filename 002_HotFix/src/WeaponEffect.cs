/*
 * Holds the shared data types for weapon effects and WeaponController, which schedules repeated
 * fire from one weapon. FireInfo follows one shot from creation to hit, and Bullet subclasses
 * carry the motion state that each weapon system casts back to. WeaponController.Update must be
 * called for each frame. It alternates between picking the next delay and waiting for it on a
 * JDTimer, then plays a fire sound and fires through the matching system of
 * _BattleEffectSystem.Instance. It stops for good once GetNextFireDelay returns -1.
 */
using System;
using UnityEngine;

[Serializable]
public class Weapon {
  public Transform Transform;
  public WeaponEffectType Type;
  public WeaponDirection Direction;
}

public class FireInfo {
  public Transform Weapon;
  public Transform FireTarget;
  public Action<FireInfo> OnHit;
  public FireInfo StdFire; //潘多拉标准开火

  public int Level;
  /// <summary>
  /// The position aimed at when IsFollowTarget is false.
  /// </summary>
  public Vector3 OldFireTarget;

  public ParticleEffect FireEffect;
  public ParticleEffect HitEffect;

  public Bullet Bullet;

  public bool WillHit;
  public bool IsShowHitEffect = true;
  public bool IsFollowTarget = true;
  public bool IsHitEffectFollowTarget = true;
}

public class Bullet {
  public Transform Transform;
  public Vector3 StartPos;
  public float InitSpeed;
  public WeaponDirection Dir;
  public float FlyTime;
}

public class SplineBullet : Bullet {
  public Vector3 ControlPos;
}

public class LaserBullet : Bullet {
  public GameObject StartEffect;
  public GameObject LineEffect;
  public LaserState State;
  public float StateTime;
}

public class LaserBullet1 : Bullet {
  public GameObject LineEffect;
  public LineRenderer[] LineRenderers;
  public GameObject StartEffect;
  public LaserState State;
  public float StateTime;
}

public class LaserBullet2 : Bullet {
  public LineRenderer LineRenderers;
  public ParticleSystem Particle;
  public LaserState State;
  public float StateTime;
}

public class PlaneBullet : SplineBullet {
  public FireInfo Gun { get; set; }
  public Vector3 Acc;
  public Vector3 Velocity;
  public PlaneState State;

  public Transform FlyTarget;
  /// <summary>
  /// An offset in the target's local space, stored at twice the value passed to PlaneSystem.Fire.
  /// </summary>
  public Vector3 FlyVector;

  /// <summary>
  /// Seconds of firing left. It is counted down in PlaneSystem.UpdateFire and reset by GoOnFire.
  /// </summary>
  public float FireTime;

  public float FlyAwayTime;

  /// <summary>
  /// Counted in Update calls, not seconds.
  /// </summary>
  public int HoverFrame;

  public bool Attack;
}

public class MissileBullet : SplineBullet {
  public TrailRenderer Trail;
  public Vector3 Vspeed;
  /// <summary>
  /// Seconds during which Vspeed is added to each step, before the trail turns on.
  /// </summary>
  public float Vtime;
}

public class FireEffectLevel {
  public const int Normal = 0;
  public const int Advance = 1;
  public const int Lv2Atk = 2;
  public const int Lv3Atk = 3;
  public const int ShieldBreaker = 4;
  public const int RepairParticle = 5;
  public const int VirusAtk = 6;
  public const int HellAtk = 7;
  public const int VirusAtk2 = 8;
  public const int Lv6Atk = 9;
  public const int Lv7Atk = 10;
  public const int Lv8Atk = 11;
  public const int Lv9Atk = 12;
}

public class WeaponController {
  [SerializeField]
  WeaponEffectType _weaponType;
  [SerializeField, Tooltip("开火目标")]
  Transform _fireTarget;
  [SerializeField, Tooltip("首次开火间隔：秒")]
  float _firstFireDelay;
  [SerializeField, Tooltip("首次开火之后的间隔：秒")]
  float[] _fireIntelvals;
  [Tooltip("是否循环开火")]
  bool _loop = true;
  [Tooltip("是否需要显示命中效果")]
  bool _showHit = true;

  [Tooltip("方向：0-左，1-右")]
  WeaponDirection _direction;

  JDTimer _timer;
  Weapon _weapon;

  bool _isFirstFire;
  int _fireIndex;
  bool _isFiring;
  float _currentFireDelay;
  int _effectLevel;
  AudioSource _audioSource0;
  AudioSource _audioSource1;

  Transform transform;
  GameObject gameObject { get { return transform.gameObject; } }

  /// <summary>
  /// Init runs first, then the state is reset so the first Update picks _firstFireDelay.
  /// </summary>
  public WeaponController(Transform tr, WeaponEffectType weaponType, Transform fireTarget, float firstFireDelay, float[] fireIntelvals) {
    transform = tr;
    _weaponType = weaponType;
    _fireTarget = fireTarget;
    _firstFireDelay = firstFireDelay;
    _fireIntelvals = fireIntelvals;
    Init();

    _timer.Clear();
    _isFirstFire = true;
    _fireIndex = 0;
    _isFiring = false;
    _currentFireDelay = 0;
  }

  /// <summary>
  /// Leaves the object with at least two AudioSources, reusing the first two that exist. Both are
  /// set to not play on awake and not loop.
  /// </summary>
  public void Init() {
    _weapon = new Weapon {
      Direction = _direction,
      Transform = transform,
      Type = _weaponType,
    };

    _timer = new JDTimer(1);

    _audioSource0 = gameObject.GetComponent<AudioSource>();
    if (_audioSource0 == null) { _audioSource0 = gameObject.AddComponent<AudioSource>(); }
    _audioSource0.playOnAwake = false;
    _audioSource0.loop = false;

    var audioSources = gameObject.GetComponents<AudioSource>();
    if (audioSources == null) {
      _audioSource0 = gameObject.AddComponent<AudioSource>();
      _audioSource1 = gameObject.AddComponent<AudioSource>();
    }
    else if (audioSources.Length == 1) {
      _audioSource0 = audioSources[0];
      _audioSource1 = gameObject.AddComponent<AudioSource>();
    }
    else {
      _audioSource0 = audioSources[0];
      _audioSource1 = audioSources[1];
    }

    _audioSource0.playOnAwake = false;
    _audioSource0.loop = false;

    _audioSource1.playOnAwake = false;
    _audioSource1.loop = false;
  }

  private void PlayFireSound() {
    // Sounds play only in battle. Weapon types without a case here fire silently.
    if (Game.Instance == null || Game.Instance.CurrentGameState != GameState.InBattle) return;

    var audioManager = AudioManager.Instace;
    switch (_weaponType) {
      case WeaponEffectType.Missile:
        audioManager.PlaySound(_audioSource0, 38, 0.5f, 0f);
        break;
      case WeaponEffectType.Laser:
        audioManager.PlaySound(_audioSource0, 32, 0.5f, 0f);
        break;
      case WeaponEffectType.Cannon:
        audioManager.PlaySound(_audioSource0, 33, 0.5f, 0f);
        break;
      case WeaponEffectType.Plane:
        audioManager.PlaySound(_audioSource0, 105, 0.5f, 0f);
        break;
    }
  }

  public void Fire() {
    var weapon = _weapon;
    _BattleEffectSystem battleSys = _BattleEffectSystem.Instance;
    if (battleSys == null) return;

    PlayFireSound();

    switch (weapon.Type) {
      case WeaponEffectType.Cannon:
        var cannonFireInfo = battleSys.CannonSystem.Fire(weapon.Transform, _fireTarget, _effectLevel, null);
        // Cannon shots from here aim at the target's position at fire time, and their hit effect
        // does not follow the target.
        cannonFireInfo.IsFollowTarget = false;
        cannonFireInfo.IsShowHitEffect = _showHit;
        cannonFireInfo.IsHitEffectFollowTarget = false;
        break;
      case WeaponEffectType.Laser:
        battleSys.LaserSystem.Fire(weapon.Transform, _fireTarget, _effectLevel, null);
        break;
      case WeaponEffectType.Plane:
        Vector3 vec = _BattleEffectSystem.Instance.GetRandomControlPos(transform, weapon.Direction);
        // _showHit is passed as the attack flag. With it false, the plane flies past without
        // firing.
        battleSys.PlaneSystem.Fire(null, weapon.Direction, weapon.Transform, vec, _fireTarget, _effectLevel, null, _showHit);
        break;
      case WeaponEffectType.Gun:
        battleSys.GunSystem.Fire(weapon.Transform, _fireTarget, _effectLevel, null);
        break;
      default:
        // Any other weapon type throws.
        throw new Exception("Undefiend weaponEffectType: " + weapon.Type);
    }
  }

  public void Update() {
    // A negative delay means the schedule is finished, so this weapon never fires again.
    if (_currentFireDelay < 0) return;
    if (_isFiring) {
      // The shot fires when _timer.AnyTime returns true for the current delay. The next Update
      // then picks a new delay.
      if (_timer.AnyTime(_currentFireDelay)) {
        Fire();
        _isFiring = false;
      }
    }
    else {
      _currentFireDelay = GetNextFireDelay();
      _isFiring = true;
    }
  }

  /// <summary>
  /// With intervals [1, 2] the delays are first, 1, 2, 1, 2, and so on. With _loop off they are
  /// first, 1, 2, then -1.
  /// </summary>
  private float GetNextFireDelay() {
    if (_isFirstFire) {
      _isFirstFire = false;
      return _firstFireDelay;
    }
    // With no intervals, only the first shot fires.
    if (_fireIntelvals == null || _fireIntelvals.Length == 0) return -1;

    if (_fireIndex == _fireIntelvals.Length) {
      if (!_loop) return -1;
      _fireIndex = 0;
    }
    return _fireIntelvals[_fireIndex++];
  }
}
