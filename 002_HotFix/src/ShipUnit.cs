/*
 * Gathers one battle ship's property, object, UI and effect parts and turns battle action messages
 * into calls on them. Each handler reads fixed positions of an int array, carried by an AttackInfo
 * or passed directly. It then either starts a weapon effect through the battle effect systems or
 * changes hit points through ShipProperty. Every handler that changes hit points ends in
 * CheckShipDie. That method starts the explosion coroutine once the ship is dead and no shots are
 * still aimed at it, and the coroutine clears IsDieing after the ship is hidden.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 战舰单元。 该类是一个外观，管理该战舰所有功能切面
/// </summary>
public class ShipUnit
{
    /// <summary>
    /// 属性切面，几乎包含了该战舰的所有信息
    /// </summary>
    public BattleShipProperty ShipProperty { get; private set; }

    /// <summary>
    /// 对象切面，与战舰实例一一对应的GameObject有关的信息，基本上只有渲染相关的信息
    /// </summary>
    public BattleShip ShipObject { get; private set; }

    /// <summary>
    /// 战舰UI切面，一切与战舰有关的UI信息
    /// </summary>
    public BattleShipUI ShipUI { get; private set; }

    /// <summary>
    /// 舰船特效切面
    /// </summary>
    public ShipEffectHelper EffectHelper { get; private set; }

    public ShipUnit(P_ShipFightingInfo fightInfo, Transform shipTrans, GameObject uiGo)
    {
        // Each part receives this unit, so every part can reach its owner and the other parts.
        ShipProperty = new BattleShipProperty(this, fightInfo);
        ShipObject = new BattleShip(this, shipTrans, fightInfo);
        ShipUI = new BattleShipUI(this, uiGo);
        EffectHelper = new ShipEffectHelper(this);
    }

    /// <summary>
    /// 战舰开火
    /// </summary>
    /// <param name="atkInfo"></param>
    public void DoAttack(AttackInfo atkInfo)
    {
        int[] actArr = atkInfo.FireInfo;
        // Index 4 holds the target ship's uuid, and the looked-up ship is used without a null
        // check.
        int destShipId = actArr[4];
        ShipUnit destShip = _Battle.Instance.GetShipByUuid(destShipId);
        ShipObject.Fire(destShip.ShipObject, atkInfo);
    }

    /// <summary>
    /// 被普通攻击打中
    /// </summary>
    public void OnHitByAttack(AttackInfo atkInfo)
    {
        int[] actArr = atkInfo.FireInfo;
        // Index 5 is the amount, passed negated, and index 6 is the second ReduceHp argument.
        // Scatter hits use indices 6 and 7, and satellite hits use 5 and 6.
        int removeNum = actArr[5];
        ShipProperty.ReduceHp(-removeNum, actArr[6]);
        CheckShipDie(this);
    }

    /// <summary>
    /// 被霰弹打中
    /// </summary>
    public void OnHittedByScatter(AttackInfo atkInfo)
    {
        int[] arr = atkInfo.FireInfo;
        ShipProperty.ReduceHp(-arr[6], arr[7]);
        CheckShipDie(this);
    }

    /// <summary>
    /// 被卫星炮打中
    /// </summary>
    /// <param name="atkInfo"></param>
    public void OnHittedBySatAttack(AttackInfo atkInfo)
    {
        int[] arr = atkInfo.FireInfo;
        ShipProperty.ReduceHp(-arr[5], arr[6]);
        CheckShipDie(this);
    }

    /// <summary>
    /// 一个舰船显示头像动画
    /// </summary>
    /// <param name="shipTrans"></param>
    /// <param name="cid"></param>
    /// <param name="uuid"></param>
    public void OnHeroHeadAppear(Transform shipTrans, int cid, int uuid)
    {
        BattleEffectSystem.Instance.ShowHeroHead(shipTrans, cid, uuid);
    }

    public void OnHeal(int heal)
    {
        ShipProperty.AddHp(heal);
        CheckShipDie(this);
    }

    /// <summary>
    /// 输入攻击信息，至少用到：被攻击方船只uuid，正在攻击方的船只id
    /// </summary>
    public void OnShield(int deltaShield, int sourceShipId, int sourceCaptId)
    {
        ShipProperty.OnShield(deltaShield, sourceShipId, sourceCaptId);
    }

    /// <summary>
    /// 检查船只是否死亡
    /// </summary>
    /// <param name="ship"></param>
    private void CheckShipDie(ShipUnit ship)
    {
        BattleShipProperty p = ship.ShipProperty;
        // Death is put off while any shot is still aimed at this ship, so a dead ship stays
        // visible until the last pending hit lands. A later call to CheckShipDie triggers the
        // death.
        if (p.IsDead() && _Battle.Instance.GetAimedCount(p.Info.ship_uuid) == 0)
        {
            BattleShip sh = ship.ShipObject;
            // 在死亡过程中不要重复调用
            if (sh.IsDieing)
                return;
            // The flag is cleared only at the end of DoShowShipDie.
            sh.IsDieing = true;

            ship.ShipUI.HideShipUI();
            ShowShipDie(sh, p.Info.ship_id);
        }
    }

    /// <summary>
    /// 舰船buff
    /// </summary>
    public void OnBuff(int[] actionArr)
    {
        int buffkeywordId = actionArr[3];
        cfg_buff_keyword cfg = Cfg.BuffKeyword.GetData(buffkeywordId);
        // A buff whose keyword id has no config entry is ignored entirely: no state change, no UI
        // refresh and no floating text.
        if (cfg != null)
        {
            // 拷贝一份，防止多人引用后面这货被修改
            int[] copiedArr = new int[actionArr.Length];
            actionArr.CopyTo(copiedArr, 0);

            // 先修改船只状态
            ShipProperty.OnBuff(copiedArr, cfg.merge_id);
            // 要求UI更新
            ShipUI.NeedUpdateUI = true;

            // 在飘字上显示信息
            BattleEffectSystem.Instance.BuffTipSupport.OnBuffUpdated(ShipProperty.Info.ship_uuid, ShipProperty.MergedBuffs);
        }
    }

    /// <summary>
    /// 射击速率增加
    /// </summary>
    public void OnAdvacnceAttack(int[] actArr)
    {
        // Any value of 0 or below, not just negative values, shows effect 5.
        if (actArr[3] > 0)
        {
            EffectHelper.ShowEffectByEffId(4);
        }
        else
        {
            EffectHelper.ShowEffectByEffId(5);
        }
    }

    /// <summary>
    /// 能量炮
    /// </summary>
    public void DoEnergy(AttackInfo atkInfo)
    {
        int[] fireInfo = atkInfo.FireInfo;
        // Type 1 fires a shot. Type 3 sends a shot from the target ship into the black hole and
        // reports the hit at once. Any other type only reports the hit.
        int type = fireInfo[6];
		// 典型攻击
        if (type == 1)
        {
            // 开始炮的攻击
            int sourceShipId = fireInfo[2];
            int targetShipId = fireInfo[3];
            // A positive value at index 4 selects effect level 0; zero or negative selects level
            // 1.
            int level = fireInfo[4] > 0 ? 0 : 1; // 0加强，1标准
            Transform source, target;
            // Passing the same Transform as both source and target makes EnergySystem.Fire report
            // the hit at once instead of creating a bullet.
            if (sourceShipId == targetShipId)
            {
                // 特判，炮本身
                target = _Battle.Instance.GetShipByUuid(targetShipId).ShipObject.transform;
                _BattleEffectSystem.Instance.EnergySystem.Fire(target, target, level, atkInfo.OnFireInfoHit);
            }
            else
            {
                source = _Battle.Instance.GetShipByUuid(sourceShipId).ShipObject.transform;
                target = _Battle.Instance.GetShipByUuid(targetShipId).ShipObject.transform;
                _BattleEffectSystem.Instance.EnergySystem.Fire(source, target, level, atkInfo.OnFireInfoHit);
            }

        }
        else if (type == 3)
        {
            int emptyShipId = 0;
            int targetShipId = fireInfo[3];
            Transform target = _Battle.Instance.GetShipByUuid(targetShipId).ShipObject.transform;
            Transform bh = _Battle.Instance.GetBlackHole();
            // Level 0 is used with no hit callback and the hit effect off. The hit is reported
            // separately, right away, without waiting for the shot.
            _BattleEffectSystem.Instance.EnergySystem.Fire(target, bh, emptyShipId, null, false);
            atkInfo.OnHit();
        }
        else
        {
            // Unknown types still report the hit, so the attack does not stay pending.
            atkInfo.OnHit();
        }
    }

    /// <summary>
    /// 机枪
    /// </summary>
    public void DoMs(AttackInfo atkInfo)
    {
        int[] fireInfo = atkInfo.FireInfo;
        int type = fireInfo[6];
		// 典型攻击
        if (type == 1)
        {
            // 开炮
            int sourceShipId = fireInfo[2];
            int targetShipId = fireInfo[3];
            // The machine-gun action also goes through EnergySystem, using effect levels 2 and 3
            // instead of 0 and 1. Otherwise the type handling matches DoEnergy.
            int level = fireInfo[4] > 0 ? 2 : 3; // 3大，2小
            Transform source, target;
            if (sourceShipId == targetShipId)
            {
                target = _Battle.Instance.GetShipByUuid(targetShipId).ShipObject.transform;
                _BattleEffectSystem.Instance.EnergySystem.Fire(target, target, level, atkInfo.OnFireInfoHit);
            }
            else
            {
                source = _Battle.Instance.GetShipByUuid(sourceShipId).ShipObject.transform;
                target = _Battle.Instance.GetShipByUuid(targetShipId).ShipObject.transform;
                _BattleEffectSystem.Instance.EnergySystem.Fire(source, target, level, atkInfo.OnFireInfoHit);
            }

        }
        else if (type == 3)
        {
            int emptyShipId = 0;
            int targetShipId = fireInfo[3];
            Transform target = _Battle.Instance.GetShipByUuid(targetShipId).ShipObject.transform;
            Transform bh = _Battle.Instance.GetBlackHole();
            _BattleEffectSystem.Instance.EnergySystem.Fire(target, bh, emptyShipId, null, false);
            atkInfo.OnHit();
        }
        else
        {
            atkInfo.OnHit();
        }
    }

    /// <summary>
    /// 碎盾充能炮
    /// </summary>
    /// <param name="atkInfo"></param>
    public void DoShieldBreaker(AttackInfo atkInfo)
    {
        int[] actionArr = atkInfo.FireInfo;
        int sourceId = actionArr[3];
        // This array stores the source at index 3 and the target at index 2, the reverse of the
        // energy and gun actions.
        int targetId = actionArr[2];
        int level = 4;
        Transform source, target;
        if (sourceId == targetId)
        {
            target = _Battle.Instance.GetShipByUuid(targetId).ShipObject.transform;
            // Level 4 is fixed for this skill.
            _BattleEffectSystem.Instance.TrailEffectSystem.Fire(target, target, level, atkInfo.OnFireInfoHit);
        }
        else
        {
            source = _Battle.Instance.GetShipByUuid(sourceId).ShipObject.transform;
            target = _Battle.Instance.GetShipByUuid(targetId).ShipObject.transform;
            // The ship read as the target is passed first and the source ship second.
            _BattleEffectSystem.Instance.TrailEffectSystem.Fire(target, source, level, atkInfo.OnFireInfoHit);
        }
    }

    /// <summary>
    /// 额外伤害特效
    /// </summary>
    public void OnExtraDmg(int[] arr)
    {
        // Index 6 selects the extra-damage effect. Index 4 is the damage, passed negated, and
        // index 5 is the second ReduceHp argument.
        int itemId = arr[6];
        EffectHelper.ShowExtraDmgEffect(itemId);
        int totalDmg = arr[4];
        int deltaDmg = arr[5];
        ShipProperty.ReduceHp(-totalDmg, deltaDmg);
        CheckShipDie(this);
    }

    #region 范围检测技能
    /// <summary>
    /// 一键毁灭
    /// </summary>
    public void OnExplode(int[] actionArr)
    {
        // 上特效
        EffectHelper.ShowEffectByEffId(11);
        int totalDmg = actionArr[3]; // 0合计伤害
        // Damage comes from index 3, and the second ReduceHp argument is the fixed value 4.
        ShipProperty.ReduceHp(-totalDmg, 4);

        CheckShipDie(this);
    }

    public void OnScatterExplode(int[] actionArr)
    {
        // 上特效
        EffectHelper.ShowEffectByEffId(13);
        int totalDmg = actionArr[6]; // 0合计伤害
        // Unlike OnExplode, damage comes from index 6, and the second ReduceHp argument is taken
        // from index 7.
        ShipProperty.ReduceHp(-totalDmg, actionArr[7]);

        CheckShipDie(this);
    }

    /// <summary>
    /// 满血指令
    /// </summary>
    public void OnHpMax(int[] actionArr)
    {
        int maxAdd = actionArr[4];
        ShipProperty.AddHpMax(maxAdd);
        // CheckShipDie also runs here, even though the maximum hit points only go up.
        CheckShipDie(this);
    }

    #endregion

    /// <summary>
    /// 承伤收束
    /// </summary>
    public void OnReduceHp(int[] actionArr)
    {
        int totalDmg = actionArr[3]; // 0承伤收集获得的伤害量
        // Damage comes from index 3, and the second ReduceHp argument is the fixed value 5.
        ShipProperty.ReduceHp(-totalDmg, 5);

        CheckShipDie(this);
    }

    /// <summary>
    /// 战场辅助——舰船运行相关操作
    /// </summary>
    /// <param name="actionArr"></param>
    public void DoSceneAction(int[] actionArr)
    {
        // Index 3 selects which scene action effect to show.
        EffectHelper.ShowSceneAction(actionArr[3]);
    }

    /// <summary>
    /// 每帧流逝的时间
    /// </summary>
    public void Update()
    {
        ShipUI.Update();
    }

    /// <summary>
    /// 舰船类型转爆炸类型
    /// </summary>
    /// <returns>The effect type.</returns>
    /// <param name="shipType">Ship type.</param>
    /// <param name="shipId">Ship id.</param>
    private ShipExpolsionEffectType ShipTypeToExplosionEffectType(int shipType, int shipId)
    {
        // 如果是BOSS船，使用大型爆炸特效
        if (Cfg.Rebel.IsBossShip(shipId))
        {
            return ShipExpolsionEffectType.Large;
        }
        // The boss check runs first, so a boss ship gets Large whatever its type. Otherwise type 1
        // gives Small, type 2 gives Middle, and any other type gives Large; for example, a
        // non-boss type 2 ship gets Middle.
        if (shipType == 1)
        {
            return ShipExpolsionEffectType.Small;

        }
        else if (shipType == 2)
        {
            return ShipExpolsionEffectType.Middle;
        }
        else
        {
            // 舰队
            return ShipExpolsionEffectType.Large;
        }
    }

    /// <summary>
    /// 播放舰船死亡特效并异步销毁资源
    /// </summary>
    /// <returns>The do show ship die.</returns>
    /// <param name="ship">Ship.</param>
    private IEnumerator DoShowShipDie(BattleShip ship, int shipId)
    {
        ShipExpolsionEffectType type = ShipTypeToExplosionEffectType(ship.ShipType, shipId);
        ParticleSystem pa = _BattleEffectSystem.Instance.ShowExplosionEffect(type, ship.transform.position);
        // Checks once per frame and hides the ship only after the explosion particles have stopped
        // playing.
        while (pa.isPlaying)
        {
            yield return null;
        }
        ship.HideShip();
        ship.IsDieing = false; // 死亡过程结束
    }

    public void ShowShipDie(BattleShip ship, int shipId)
    {
        // Passing null clears this ship's floating buff tips before the explosion starts.
        BattleEffectSystem.Instance.BuffTipSupport.OnBuffUpdated(ShipProperty.Info.ship_uuid, null);
        // The coroutine is started with the ship's own GameObject as its owner.
        JDCoroutine.Instance.StartCoroutine(ship.transform.gameObject, DoShowShipDie(ship, shipId));
    }

    // 销毁Unity实例时将其他对象内的引用释放，不影响垃圾回收
    public void InternalDestroy()
    {
        // Each part's references are released in the order the parts were built.
        ShipProperty.InternalDestroy();
        ShipObject.InternalDestroy();
        ShipUI.InternalDestroy();
        EffectHelper.InternalDestroy();
    }
}
