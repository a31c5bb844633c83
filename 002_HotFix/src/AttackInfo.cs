/*
 * Tracks one attack record drawn from a static recycle stack. CreateAttackInfo reuses or builds an
 * instance, and a shoot delay counts down to ReadyForShooting. Start and hit listeners each run at
 * most once, and the hit fires when every entry in FireGroup has reported back. PushAttackInfo
 * wipes state and listeners before returning the record for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackInfo
{
    static readonly Stack<AttackInfo> _atkInfosPool = new Stack<AttackInfo>();
    
    public int[] FireInfo { get; private set; }

    public bool ReadyForShooting { get; set; }

    public bool IsHit { get; set; }

    public bool IsStart { get; private set; }

    public WeaponEffectType WeaponType = WeaponEffectType.Undefined;

    public int RelateEffectLevel;

    public float DelayTime { get; private set; }

    System.Action onHit;

    System.Action onStart;

	public List<FireInfo> FireGroup = new List<FireInfo>(6);

	/// <summary>
	/// Counts OnFireInfoHit calls since the last PushAttackInfo, and is compared against
	/// FireGroup.Count to decide the overall hit.
	/// </summary>
	int _hittedCount;

    AttackInfo(int[] fireInfo)
    {
        FireInfo = fireInfo;
        IsHit = false;
        IsStart = false;
    }

    public void SetShootDelay(float delayTime)
    {
        DelayTime = delayTime;
    }

    /// <summary>
    /// Subtracts elapsed time. For example, a 0.5 delay with 0.2 steps goes 0.3, 0.1, -0.1, so the
    /// third call sets ReadyForShooting.
    /// </summary>
    public void UpdateTime(float delayTime)
    {
        DelayTime -= delayTime;
        if (DelayTime <= 0)
            SetReadyForShooting();
    }

    public void SetReadyForShooting()
    {
        ReadyForShooting = true;
    }

    public void OnHit()
    {
        if(IsHit == false)
        {
            IsHit = true;
            if(onHit != null)
                onHit();
        }
    }

    public void OnStart()
    {
        if(IsStart == false)
        {
            IsStart = true;
            if(onStart != null)
                onStart();
        }
    }

    public void WaitForHit(System.Action listener)
    {
        onHit += listener;
    }

    public void WaitForStart(System.Action listener)
    {
        onStart += listener;
    }

    public void AddFireInfo(FireInfo info)
    {
        FireGroup.Add(info);
    }

    /// <summary>
    /// With three entries in FireGroup, the third call reaches 3 &gt;= 3 and triggers OnHit; later
    /// calls still count, but the IsHit guard ignores them.
    /// </summary>
    public void OnFireInfoHit(FireInfo info)
    {
        _hittedCount++;
        if(_hittedCount >= FireGroup.Count)
        {
            OnHit();
        }
    }

    public void DoSatAttackFire(List<FireInfo> lastFireGroup)
    {
        for (int i = 0; i < lastFireGroup.Count; i++)
        {
            AddFireInfo(lastFireGroup[i]);
        }

        // FireInfo[3] is looked up as a ship uuid. When that ship's ShipType is not 5, every entry
        // counts as hit at once, so OnHit fires within this call unless FireGroup is empty.
        if(_Battle.Instance.GetShipByUuid(FireInfo[3]).ShipObject.ShipType != 5){

            for (int i = 0; i < FireGroup.Count; i++)
            {
                OnFireInfoHit(FireGroup[i]);
            }
            return;
        }else{

            // Otherwise FireInfo[4] names the target ship, and each entry goes to the plane system
            // with OnFireInfoHit as its callback.
            Transform satraget =  _Battle.Instance.GetShipByUuid(FireInfo[4]).ShipObject.transform;
            for (int i = 0; i < FireGroup.Count; i++)
            {
                _BattleEffectSystem.Instance.PlaneSystem.GoOnFire(FireGroup[i],satraget, OnFireInfoHit);
            }
        }
    }

    public static AttackInfo CreateAttackInfo(int[] fireInfo)
    {
        if(_atkInfosPool.Count > 0)
        {
            var info = _atkInfosPool.Pop();
            info.FireInfo = fireInfo;
            info.ReadyForShooting = false;
            info.IsHit = false;
            info.IsStart = false;
            info.WeaponType = WeaponEffectType.Undefined;
            return info;
        }
        return new AttackInfo(fireInfo);
    }

    public static void PushAttackInfo(AttackInfo atkInfo)
    {
        atkInfo.FireInfo = null;
        atkInfo.ReadyForShooting = false;
        atkInfo.IsHit = false;
        atkInfo.IsStart = false;
        atkInfo.onHit = null;
        atkInfo.onStart = null;
        atkInfo.FireGroup.Clear();
        atkInfo._hittedCount = 0;
        atkInfo.WeaponType = WeaponEffectType.Undefined;
        _atkInfosPool.Push(atkInfo);
    }
}
