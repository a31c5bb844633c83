/*
 * Builds a battle ship's combat view from its transform hierarchy and turns attack requests into
 * shots fired through the battle effect systems. Initialize reads the weapon mounts, hit points
 * and audio sources, then builds one Weapon per mount and a fire mode from the ship type and ship
 * id; SetupWeapon relies on the mounts already being read. Fire fills in the weapon type, plays
 * sound and any charge effect, then hands off to one of three firing patterns. Each pattern
 * refills the shared _atkWeapons list through GetAtkWeapons before DoFire indexes it. _baseIndex
 * shifts the starting mount between volleys for some ships.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleShip:ShipUnitSlice
{
	//攻击方式
	private FireMode _shipFireMode;
	/// <summary>
	/// Children of the "Hit" node in hierarchy order; attacking missile and plane ships aim at
	/// these.
	/// </summary>
	public Transform[] HitPosition{ private set; get; }
	public int ShipType{ private set; get; }
	private Transform[] _weaponNodes;
	private Transform _beacon;
	/// <summary>
	/// Keys come from _BattlePreload.GetIndex(type, stage, level) and values are charge effect
	/// names; InitFireMode fills it for ship ids 170000, 170050 and 170750, and PlayAtkAnim reads
	/// it.
	/// </summary>
	public Dictionary<int, string> _effectConfig=new Dictionary<int, string>(1);
	
	private Weapon[] _weapons;
	/// <summary>
	/// Rebuilt by GetAtkWeapons on every volley; the weaponIndex passed to DoFire indexes this
	/// list, not _weapons.
	/// </summary>
	private List<Weapon> _atkWeapons;
	private AudioSource _audioSource;
	private AudioSource _audioSource2;
	/// <summary>
	/// Offset added to each volley's weapon index, with wrap-around. With 3 mounts, one shot per
	/// volley and ChangeWeaponNode set, successive volleys fire from mounts 0, 1, 2, 0.
	/// </summary>
	private int _baseIndex;
	public bool IsDieing{ get; set; }
	public BattleShip(ShipUnit owner, Transform t,P_ShipFightingInfo info):base(owner)
	{
		// transform is assigned before Initialize because every init step reads it.
		this.transform = t;
		this.Initialize(info);
	}
	
	public void Initialize(P_ShipFightingInfo info)
	{
		IsDieing = false;
		ShipType = info.type;
		InitWeaponNodes();
		InitHitNodes();
		InitAudioSource();
		SetupWeapon(info);
		InitFireMode(info);
	}
	private void InitHitNodes()
	{
		Transform hitNode;
		
		// The ObjectGroup lookup comes first, with a fallback to a direct child named "Hit"; if
		// neither finds one, reading childCount throws.
		var objectGroup = transform.GetComponent<ObjectGroup>();
		if (objectGroup != null)
		{
			hitNode = objectGroup.Get<Transform>("Hit");
		}
		else
		{
			hitNode = transform.Find("Hit");
		}
		
		var count = hitNode.childCount;
		HitPosition = new Transform[count];
		for(var i = 0; i < count; ++i)
		{
			HitPosition[i] = hitNode.GetChild(i);
			var soundPos = HitPosition[i].GetComponent<AudioSource>();
			if (soundPos == null)
			{
				soundPos = HitPosition[i].gameObject.AddComponent<AudioSource>();
			}
			// The hit-point sources are created or reused here, but none of them plays
			// automatically.
			soundPos.playOnAwake = false;
		}
	}
	
	private void InitWeaponNodes()
	{
		_beacon = transform.Find("Beacon");
		Transform weaponNode;
		
		var objectGroup = transform.GetComponent<ObjectGroup>();
		if (objectGroup!=null)
		{
			weaponNode = objectGroup.Get<Transform>("Weapon");
		}
		else
		{
			weaponNode = transform.Find("Weapon");
		}
		
		// Each direct child of the weapon node is one mount; its position in the hierarchy fixes
		// its weapon index and its alternating direction in SetupWeapon.
		var count = weaponNode.childCount;
		_weaponNodes = new Transform[count];
		for(var i = 0; i < count; ++i)
		{
			Transform node = weaponNode.GetChild(i);
			_weaponNodes[i] = node;
		}
	}
	
	public Transform GetWeaponNode()
	{
		// Throws when the ship has no mounts.
		return _weaponNodes[0];
	}
	
	private void InitAudioSource()
	{
		var go = transform.gameObject;
		
		var sources = go.GetComponents<AudioSource>();
		
		// Adds sources until at least two exist; the first plays fire sounds and the second plays
		// PlayActionSound. Any extra sources are left alone.
		while (sources == null || sources.Length < 2)
		{
			go.AddComponent<AudioSource>();
			sources = go.GetComponents<AudioSource>();
		}
		_audioSource = sources[0];
		_audioSource2 = sources[1];
		
		_audioSource.playOnAwake = false;
		_audioSource2.playOnAwake = false;
	}
	
	private void InitFireMode(P_ShipFightingInfo info)
	{
		_shipFireMode = new FireMode();
		// Ships that are not given their own BulletNum below share this one static instance.
		_shipFireMode.bulletNum = DefaultBulletNum;
		
		switch (ShipType)
		{
			case (int)BattleShipType.Cannon:
			case (int)BattleShipType.LaserGun:
			case (int)BattleShipType.LargeLaser:
				_shipFireMode.Type = FireModeType.AllInOne;
				break;
			
			case (int)BattleShipType.Missile:
				_shipFireMode.Type = FireModeType.OneByOne;
				// Missiles leave 0.08 s apart; FireOneByOne multiplies this by the shot number.
				_shipFireMode.FireInterval = 0.08f;
				break;
			
			case (int)BattleShipType.PlaneSquadron:
				_shipFireMode.Type = FireModeType.TwoByTwo;
				_shipFireMode.FireInterval = 0.08f;
				break;
			default:
				// An unsupported ship type makes Initialize fail here, after the weapons are
				// already built.
				throw new Exception("Undefined shipFireMode, shipType = " + ShipType.ToString());
		}
		//巡洋舰
		if(info.ship_id == 170000)
		{
			// One missile per volley; together with ChangeWeaponNode below, this ship cycles
			// through its launchers one per attack.
			var wenpon = new BulletNum();
			wenpon.Missile = 1;
			_shipFireMode.bulletNum = wenpon;
			// PlayAtkAnim shows this charge effect only when the attack's type and level map to
			// the same index, here missile fire at level 1.
			var index = _BattlePreload.GetIndex(WeaponEffectType.Missile, WeaponEffectStage.Fire, 1);
			_effectConfig[index] = _BattlePreload.Boss1MissileFireCharge;
		}
        //炮尊_次世代高灵能项目
        if (info.ship_id == 170050)
        {
            var index = _BattlePreload.GetIndex(WeaponEffectType.Laser, WeaponEffectStage.Fire, 2);
            _effectConfig[index] = _BattlePreload.Boss2LaserFireCharge;
        }
        
        if (info.ship_id == 170750)
        {
	        var index = _BattlePreload.GetIndex(WeaponEffectType.Laser, WeaponEffectStage.Fire, 7);
	        _effectConfig[index] = _BattlePreload.Boss14LaserFireCharge;
        }
		
		// For these ids Fire increments _baseIndex after each volley.
		if (info.ship_id == 170000 || info.ship_id == 170050 || info.ship_id == 170150 || info.ship_id == 170550 || info.ship_id == 170851)
		{
			_shipFireMode.ChangeWeaponNode = true;
		}
	}
	
	public Transform transform{ get; set; }
	
	private WeaponEffectType GetShipWeaponType()
	{
		// Unknown ship types stay Undefined.
		var result = WeaponEffectType.Undefined;
		switch (ShipType)
		{
			case (int)BattleShipType.Cannon:
				result = WeaponEffectType.Cannon;
				break;
			
			case (int)BattleShipType.Missile:
				result = WeaponEffectType.Missile;
				break;
			
			case (int)BattleShipType.LaserGun:
			case (int)BattleShipType.LargeLaser:
				result = WeaponEffectType.Laser;
				break;
			
			case (int)BattleShipType.PlaneSquadron:
				result = WeaponEffectType.Plane;
				break;
		}
		return result;
	}
	
	private void SetupWeapon(P_ShipFightingInfo info)
	{
		WeaponEffectType type = GetShipWeaponType();
		_weapons = new Weapon[_weaponNodes.Length];
		_atkWeapons = new List<Weapon>(_weaponNodes.Length);
		for (var i = 0; i < _weaponNodes.Length; i++)
		{
			// Even indices get enum value 0 and odd indices value 1, so mounts alternate direction
			// unless overridden below.
			var wp = new Weapon
			{
				Direction = (WeaponDirection)(i % 2),
				Transform = _weaponNodes[i],
				Type = type
			};
			
			if (info.ship_id == 170000)//巡洋舰
			{
				wp.Direction = WeaponDirection.Forward;
				if (_beacon != null)
				{
					// Points the mount from its own position toward the beacon.
					_weaponNodes[i].rotation = Quaternion.LookRotation(_beacon.position - _weaponNodes[i].position);
				}
			}
			
			if (info.ship_id == 170550 || info.ship_id == 170600 || info.ship_id == 300391 || info.ship_id == 170850 || info.ship_id == 170851)
			{
				wp.Direction = WeaponDirection.Forward; //宇宙碎片
				if (_beacon != null)
				{
					// Points the mount away from the beacon, the reverse of the case above.
					_weaponNodes[i].rotation = Quaternion.LookRotation(_weaponNodes[i].position -_beacon.position);
				}
			}
		
			// A mixed loadout: mount 0 is laser, mounts 1 and 2 are cannon, and the rest are
			// plane; GetAtkWeapons later filters mounts by the attack's type.
			if (info.ship_id == 170050)//炮尊_次世代高灵能项目
			{
				if (i == 0)
				{
					wp.Type = WeaponEffectType.Laser;
				}
				else if (i == 1 || i == 2)
				{
					wp.Type = WeaponEffectType.Cannon;
				}
				else
				{
					wp.Type = WeaponEffectType.Plane;
				}
			}
				
			if (info.ship_id == 170851)
			{
				if (i == 0)
				{
					wp.Type = WeaponEffectType.Laser;
				}
			}
			_weapons[i] = wp;
		}
	}
	
	/// <summary>
	/// Must run after GetAtkWeapons in the same volley. The subsystem is chosen by
	/// atkInfo.WeaponType, not by weapon.Type. Every result is recorded in atkInfo, and stdFire
	/// reaches only the plane system.
	/// </summary>
	private FireInfo DoFire(int weaponIndex, BattleShip defShip, int effectLevel, AttackInfo atkInfo, FireInfo stdFire = null)
	{
		var weapon = _atkWeapons[weaponIndex];
		Transform target = GetWeaponFireTarget(weaponIndex, defShip);
		
		var effectSystem = _BattleEffectSystem.Instance;
		FireInfo result;
		switch (atkInfo.WeaponType)
		{
			case WeaponEffectType.Cannon:
				result = effectSystem.CannonSystem.Fire(weapon.Transform, target,
				                                        effectLevel, atkInfo.OnFireInfoHit);
				break;
			
			case WeaponEffectType.Missile:
				result = effectSystem.MissileSystem.Fire(weapon.Direction,weapon.Transform, target,
				                                         effectLevel, atkInfo.OnFireInfoHit);
				break;
			
			case WeaponEffectType.Laser:
				result = effectSystem.LaserSystem.Fire(weapon.Transform, target,
				                                       effectLevel, atkInfo.OnFireInfoHit);
				break;
			
			case WeaponEffectType.Plane:
				var flyVector = GetPlaneFlyVector(weapon.Direction, weaponIndex);
				result = effectSystem.PlaneSystem.Fire(stdFire,weapon.Direction ,weapon.Transform, flyVector, target,
				                                       effectLevel, atkInfo.OnFireInfoHit);
				break;
			
			default:
				throw new Exception("Undefined WeaponEffectType of battleShip fire: " + atkInfo.WeaponType.ToString());
		}
		atkInfo.AddFireInfo(result);
		return result;
	}
	
	/// <summary>
	/// Three offsets, each shared by a pair of plane mounts (indices 2k and 2k+1), so at most six
	/// plane mounts are supported.
	/// </summary>
	static readonly Vector3[] _offset = new[]
	{ new Vector3(-1.72f, 0f, 0.92f), 
		new Vector3(-1.56f, 0f, -0.39f),
		new Vector3(-1.08f, 0f, -1.54f), 
	};
	
	private Vector3 GetPlaneFlyVector(WeaponDirection weaponDirection, int weaponIndex)
	{
		// Example: weaponIndex 6 gives 7 > 6 and throws.
		if (weaponIndex + 1 > _offset.Length * 2)
		{
			throw new Exception("Undefined planeWeapon flyTarget offset, weaponIndex = " + weaponIndex.ToString());
		}
		// Example: index 3 with a non-Forward direction uses _offset[1] = (-1.56, 0, -0.39), which
		// gives x = -1.56 and z = 0.39; Forward flips x to 1.56.
		int directionSign = weaponDirection==WeaponDirection.Forward? -1: 1;
		var flyVector = Vector3.zero;
		var off = _offset[weaponIndex / 2];
		flyVector.x += directionSign * off.x;
		flyVector.z -= off.z;
		return flyVector;
	}

    public void HideShip()
    {
        // transform is null after InternalDestroy, so hiding and showing do nothing then.
        if (transform == null)
        {
            return;
        }
        transform.gameObject.SetActive(false);
    }
	
	public void ShowShip()
	{
		if (transform == null)
		{
			return;
		}
		transform.gameObject.SetActive(true);
	}

	public float GetGestureAnimTs()
	{
		// Returns the normalized time of layer 0 on the first Animator found in the children, or
		// -1 when there is none.
		var animator = transform.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		}
		return -1;
	}
	
	private Transform GetWeaponFireTarget(int weaponIndex, BattleShip defShip)
	{
		// Missile and plane ships hit the defender's hit point weaponIndex % 6; other ships target
		// the defender's root. The choice follows the attacker's ship type, not
		// atkInfo.WeaponType.
		var index = weaponIndex % 6;
		var target = defShip.transform;
		var weaponType = GetShipWeaponType();
		if (weaponType == WeaponEffectType.Plane ||weaponType == WeaponEffectType.Missile)
		{
			target = defShip.HitPosition[index];
		}
		return target;
	}

	private static BulletNum DefaultBulletNum = new BulletNum();

	private void PlayFireSound()
	{
		// Silent when no Game instance exists; the clip and volume depend on ship type, and
		// unknown types play nothing.
		if (Game.Instance == null)
		{
			return;
		}

        switch (ShipType)
        {
            case (int)BattleShipType.Cannon:
                Game.Instance.AudioManager.PlaySound(_audioSource, (int)GameAudioType.fire_paodan1, 0.3f);
                break;
            case (int)BattleShipType.LaserGun:
                Game.Instance.AudioManager.PlaySound(_audioSource, (int)GameAudioType.fire_jiguang1, 1f);
                break;
            case (int)BattleShipType.LargeLaser:
                Game.Instance.AudioManager.PlaySound(_audioSource, (int)GameAudioType.fire_jiguang2, 1f);
                break;
            case (int)BattleShipType.Missile:
                Game.Instance.AudioManager.PlaySound(_audioSource, (int)GameAudioType.fire_daodan, 0.9f);
                break;
            case (int)BattleShipType.PlaneSquadron:
                Game.Instance.AudioManager.PlaySound(_audioSource, (int)GameAudioType.fire_zhanji, 1f);
                break;
        }
	}
	
	public void Fire(BattleShip defShip,AttackInfo atkInfo)
	{
		// Element 7 of FireInfo is used as the effect level for every shot and for the charge
		// effect.
		var lv = atkInfo.FireInfo[7];
		// The weapon type is filled in before the sound and animation so that DoFire's switch
		// always has a type to match.
		if (atkInfo.WeaponType == WeaponEffectType.Undefined)
		{
			atkInfo.WeaponType = GetShipWeaponType();
		}
		PlayFireSound();
		PlayAtkAnim(atkInfo, lv);
		switch (_shipFireMode.Type)
		{
			case FireModeType.OneByOne:
				FireOneByOne(_shipFireMode.FireInterval, defShip, lv, atkInfo);
				break;
			
			case FireModeType.TwoByTwo:
				FireTwoByTwo(defShip, lv, atkInfo);
				break;
			
			case FireModeType.AllInOne:
				FireAllInOne(defShip, lv, atkInfo);
				break;
			
			default:
				throw new Exception("undefined ShipFireMode: " + _shipFireMode.Type.ToString());
		}	
		if (_shipFireMode.ChangeWeaponNode)
		{
			_baseIndex++;
		}
	}

	private void PlayAtkAnim(AttackInfo atkInfo,int effectLv)
	{
		// The id comes from the owner's properties, not from the info passed to Initialize.
		var shipId=owner.ShipProperty.Info.ship_id;
		if (shipId== 170000)
		{
		     var param= atkInfo.FireInfo;
		     var weaponType=atkInfo.WeaponType;
		     var stage=WeaponEffectStage.Fire;
		     var effectLev=effectLv;
		     // Ship 170000 shows its charge only when FireInfo has more than 9 entries and element
		     // 9 equals its mount count.
		     if (param.Length > 9 && param[9] == _weaponNodes.Length)
		     {
			     var effectIndex = _BattlePreload.GetIndex(weaponType, stage, effectLev);
				 if (_effectConfig.ContainsKey(effectIndex))
				 {
					 owner.EffectHelper.ShowAtkPrepare(shipId, transform, _effectConfig[effectIndex], 0);
				 }
		     }
		}

        if(shipId == 170050)//炮尊_次世代高灵能项目
        {
            var param = atkInfo.FireInfo;
            var weaponType = atkInfo.WeaponType;
            var stage = WeaponEffectStage.Fire;
            var effectLev = effectLv;
            
            var effectIndex = _BattlePreload.GetIndex(weaponType, stage, effectLev);
            if (_effectConfig.ContainsKey(effectIndex))
            {
                owner.EffectHelper.ShowAtkPrepare(shipId, transform, _effectConfig[effectIndex], 0);
            }
        }
        
        
        if(shipId == 170750)
        {
	        var param = atkInfo.FireInfo;
	        var weaponType = atkInfo.WeaponType;
	        var stage = WeaponEffectStage.Fire;
	        var effectLev = effectLv;
            
	        var effectIndex = _BattlePreload.GetIndex(weaponType, stage, effectLev);
	        // Ship 170750 passes the current gesture animation time so the effect starts from that
	        // point.
	        var time = GetGestureAnimTs();
	        if (_effectConfig.ContainsKey(effectIndex))
	        {
		        owner.EffectHelper.ShowAtkPrepare(shipId, transform, _effectConfig[effectIndex],time);
	        }
        }
	}
	
	private void FireAllInOne(BattleShip defShip, int effectLevel, AttackInfo atkInfo)
	{
		var atkWeapons = GetAtkWeapons(atkInfo.WeaponType);
		
		var bulletNum = GetAtkBulletNum(atkInfo.WeaponType);
		
		// Fires min(matching mounts, bulletNum) shots at once. Example: 4 matching mounts, 1
		// bullet and _baseIndex 5 fire one shot from mount 1.
		for (int i = 0, count = Math.Min(atkWeapons.Count, bulletNum); i < count; i++)
		{
			
			var weaponIndex = (i + _baseIndex) % atkWeapons.Count;
			if (i == atkWeapons.Count - 1)
			{
				DoFire(weaponIndex, defShip, effectLevel, atkInfo);
			}
			else
			{
				DoFire(weaponIndex, defShip, effectLevel, atkInfo);
			}
		}
	}
	
	private void FireTwoByTwo(BattleShip defShip, int effectLevel, AttackInfo atkInfo)
	{
		var atkWeapons = GetAtkWeapons(atkInfo.WeaponType);
		var bulletNum = GetAtkBulletNum(atkInfo.WeaponType);
		var max = Math.Min(atkWeapons.Count, bulletNum);
		FireInfo first = null;
		for (int i = 0; i < max; i++)
		{
			var weaponIndex = (i + _baseIndex) % atkWeapons.Count;
			if (i == 0)
			{
				// The first shot's FireInfo is passed as stdFire to each later shot in the volley.
				first = DoFire(weaponIndex, defShip, effectLevel, atkInfo);
			}
			else
			{
				DoFire(weaponIndex, defShip, effectLevel, atkInfo, first);
			}
		}
	}
	
	private void FireOneByOne(float fireInterval, BattleShip defShip, int effectLevel, AttackInfo atkInfo)
	{
		var atkWeapons = GetAtkWeapons(atkInfo.WeaponType);
		
		var bulletNum = GetAtkBulletNum(atkInfo.WeaponType);
		// The shot count is capped by the total mount count, while the index wraps over the
		// matching mounts.
		var max = Math.Min(_weapons.Length, bulletNum);
		for (int i = 0; i < max; i++)
		{
			var weaponIndex = (i + _baseIndex) % atkWeapons.Count;
			if (i == 0)
			{
				DoFire(weaponIndex, defShip, effectLevel, atkInfo);
			}
			else
			{
				// Shot i is delayed by i * fireInterval on a coroutine tied to this ship's object.
				// With 4 missiles at 0.08 s, shots leave at 0, 0.08, 0.16 and 0.24 s.
				JDCoroutine.Instance.StartCoroutine(transform.gameObject,
				                                    JDCoroutine.Delay(i * fireInterval, ()=>{
				                                                      				// Checked when the delay ends: a shot is skipped if
				                                                      				// the battle is moving to the next round or
				                                                      				// atkInfo's weapon type has been reset to Undefined.
				                                                      				if (!_Battle.Instance.IsAccToNextRound() && atkInfo.WeaponType != WeaponEffectType.Undefined)
				                                    {
				                                        DoFire(weaponIndex, defShip, effectLevel, atkInfo);
				                                    }}
				                                    ));
			}
		}
	}
	
	public void PlayActionSound(int soundId, float volume = 1.0f){
		// Plays nothing when no second source exists.
		if(_audioSource2 != null){
			Game.Instance.AudioManager.PlaySound(_audioSource2, soundId, volume);
		}
	}

    private List<Weapon> GetAtkWeapons(WeaponEffectType weaponType)
	{
		// Clearing this shared list replaces the previous volley's selection.
		_atkWeapons.Clear();
		for (var i = 0; i < _weapons.Length; ++i)
		{
			if (_weapons[i].Type == weaponType)
			{
				_atkWeapons.Add(_weapons[i]);
			}
		}
		// If no mount matches the type, every mount is used, so the list is non-empty whenever the
		// ship has mounts.
		if (_atkWeapons.Count == 0)
		{
			_atkWeapons.AddRange(_weapons);
		}
		return _atkWeapons;
	}

	private int GetAtkBulletNum(WeaponEffectType weaponType)
	{
		// Types without a matching branch fire one shot.
		var bulletNum = 1;
		if (weaponType == WeaponEffectType.Cannon)
		{
			bulletNum = _shipFireMode.bulletNum.CannonNum;
		}
		if (weaponType == WeaponEffectType.Laser)
		{
			bulletNum = _shipFireMode.bulletNum.LaserNum;
		}
		if (weaponType == WeaponEffectType.Missile)
		{
			bulletNum = _shipFireMode.bulletNum.Missile;
		}
		if (weaponType == WeaponEffectType.Plane)
		{
			bulletNum = _shipFireMode.bulletNum.Plane;
		}
		return bulletNum;
	}

	#region 武器安放弹药点、攻击方式补充

    public class FireMode
    {
        public FireModeType Type;
        public float FireInterval;
        public BulletNum bulletNum;
        public bool ChangeWeaponNode;
    }

    public enum FireModeType
    {
        OneByOne,
        TwoByTwo,
        AllInOne
    }

    public class BulletNum
    {
        public int CannonNum = 1;
        public int LaserNum = 1;
        public int Missile = 4;
        public int Plane = 4;
    }
    #endregion
	
	/// <summary>
	/// Destroys the ship object and nulls transform, which turns HideShip and ShowShip into no-ops.
	/// </summary>
	public override void InternalDestroy()
	{
		JDBehaviour.Destroy(transform.gameObject);
		transform = null;
	}
}
