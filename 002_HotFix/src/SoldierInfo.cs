/*
 * Caches soldier data for every robot factory position and keeps it current. A full re-fetch runs
 * on factory activation and soldier changes, and a per-position re-fetch runs on push 2151 for the
 * bases named in it. After each update, per-base soldier totals are compared with the previous
 * data, and UpdateSoldierNum is broadcast when any base differs. Capacity checks combine the
 * cached counts with caps from BuffInfo. Production estimates combine config rates with speed
 * buffs.
 */
using System;
using UnityEngine;

[Serializable]
public class SoldierInfo : Singleton<SoldierInfo>
{
    /// <summary>
    /// Positions checked by AllFull, grouped per base as in the push handler: 21–23 on the main
    /// base, 1021, 2021 and 3021–3023.
    /// </summary>
    private int[] CapBuildingPos = new int[]
    {
            21,22,23,
            1021,
            2021,
            3021, 3022,3023
    };

    /// <summary>
    /// Null until the first Refresh response; GetInfo and RefreshByPos both dereference it, so a
    /// full refresh must finish first.
    /// </summary>
    P_AllSoldiers _info;

    public override void Begin()
    {
        // 造船厂建造状态改变
        EventCenter.Instance.OnBuildingActive.AddListener((int buildingPos) =>
        {
            // Only activation of a robot factory position triggers a full refresh.
            if (Cfg.Building.IsRobotFactory(buildingPos))
                Refresh(null);
        });

        EventCenter.Instance.AddPushListener(2151, (opcode, data) =>
        {
            // The push payload is the base type number as text; a non-numeric payload makes
            // int.Parse throw.
            BaseType baseT = (BaseType)int.Parse(data);
            switch (baseT)
            {
                // Minebase and Undefined have no factory positions to refresh.
                case BaseType.Minebase:
                case BaseType.Undefined:
                    break;
                case BaseType.MainBase:
                    RefreshByPos(21, null);
                    RefreshByPos(22, null);
                    RefreshByPos(23, null);
                    break;
                case BaseType.Moon1:
                    RefreshByPos(1021, null);
                    break;
                case BaseType.Moon2:
                    RefreshByPos(2021, null);
                    break;
                case BaseType.DeadStar:
                    RefreshByPos(3021, null);
                    RefreshByPos(3022, null);
                    RefreshByPos(3023, null);
                    break;
            }

        });

        EventCenter.Instance.SoldierChange.AddListener(()
            =>
        {
            Refresh(null);
        });
    }

    /// <summary>
    /// onFinish runs before CheckDataChange, so the caller sees the new _info before
    /// UpdateSoldierNum fires.
    /// </summary>
    public void Refresh(Action onFinish = null)
    {
        Rpc.Send<P_AllSoldiers>("getAllSoldiers", null, data =>
        {
            P_AllSoldiers oldInfo = _info;
            _info = data;
            onFinish?.Invoke();
            // On the first refresh oldInfo is null, which always counts as a change and
            // broadcasts.
            CheckDataChange(oldInfo, _info);
        });
    }

    public void RefreshByPos(int buildingPos, Action onFinish, Action onError = null)
    {
        // Works on a clone of the current data and swaps in only the entry whose building_pos
        // matches the response. The previous object is kept for the comparison.
        Rpc.Send<P_Soldier>("getSoldiers", Json.ToJsonString(buildingPos), data =>
        {
            P_AllSoldiers oldInfo = _info;
            _info = oldInfo.Clone();
            for (int i = 0; i < _info.all_soldiers.Count; i++)
            {
                if (_info.all_soldiers[i].building_pos == data.building_pos)
                {
                    _info.all_soldiers[i] = data;
                    // If no entry matches, nothing is replaced but _info still becomes the clone.
                    break;
                }
            }
            onFinish?.Invoke();
            CheckDataChange(oldInfo, _info);
        }, (str) =>
        {
            // On error only onError runs; _info is left untouched.
            onError?.Invoke();
        });
    }

    /// <summary>
    /// Linear search by position. A missing robot factory gets an empty record (soldier_count 0)
    /// appended to the cached list, and that record lasts until the next refresh replaces _info. A
    /// missing position that is not a robot factory throws.
    /// </summary>
    public P_Soldier GetInfo(int buildingPos)
    {
        P_Soldier temp = null;
        var tempList = _info.all_soldiers;
        for (int i = 0; i < tempList.Count; i++)
        {
            P_Soldier one = tempList[i];
            if (one.building_pos == buildingPos)
            {
                temp = one;
                break;
            }
        }

        // 兼容旧存档
        if (temp == null)
        {
            if (Cfg.Building.IsRobotFactory(buildingPos))
            {
                temp = new P_Soldier()
                {
                    building_pos = buildingPos
                };
                tempList.Add(temp);
                return temp;
            }
            else
            {
                throw new Exception(string.Format("building pos = {0} is not RobotFactory", buildingPos));
            }
        }

        return temp;
    }

    /// <summary>
    /// Compares totals per base type from GameRules.AllBaseType and stops at the first difference.
    /// Moves within one base that keep its total equal do not broadcast.
    /// </summary>
    private void CheckDataChange(P_AllSoldiers oldInfo, P_AllSoldiers newInfo)
    {
        bool isNoChange = true;
        if (oldInfo == null || newInfo == null)
        {
            isNoChange = false;
        }
        else
        {
            for (int i = 0; i < GameRules.AllBaseType.Count; i++)
            {
                BaseType one = GameRules.AllBaseType[i];
                if (oldInfo.GetBaseSoldierNum(one) != newInfo.GetBaseSoldierNum(one))
                {
                    isNoChange = false;
                    break;
                }
            }
        }
        if (!isNoChange)
        {
            EventCenter.Instance.UpdateSoldierNum.Broadcast();
        }
    }

    public int GetAllSoldierNum()
    {
        return _info.GetAllSoldierNum();
    }

    /// <summary>
    /// True only if every listed position is at or over its cap; GetInfo throws for any listed
    /// position that is not a robot factory.
    /// </summary>
    public bool AllFull()
    {
        for (int i = 0; i < CapBuildingPos.Length; i++)
        {
            var pos = CapBuildingPos[i];
            if (!IsCapFull(pos))
                return false;
        }
        return true;
    }

    public bool IsCapFull(int buildingPos)
    {

        var cur = GetInfo(buildingPos).soldier_count;
        var cap = Singleton<BuffInfo>.Instance.GetRealRobotCap(buildingPos);
        // Equal to the cap already counts as full.
        return cur >= cap;
    }

    /// <summary>
    /// 是否能雇佣士兵
    /// </summary>
    public bool CanEmploySoilder(int buildingPos)
    {
        int count = GetInfo(buildingPos).soldier_count;
        // The cap here is looked up by the production team of the position, not by the position as
        // in IsCapFull.
        int cap = Singleton<BuffInfo>.Instance.GetRealRobotCap(Singleton<ProduceManager>.Instance.GetProduceTeam(buildingPos));
        //人数为n小于等于当前容量为n+1
        if (count > cap)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 基地1小时造兵数量
    /// </summary>
    /// <returns></returns>
    public long Get1hourCount()
    {
        // Takes the highest level among main base positions 21, 22 and 23, staying 0 if none is
        // above 0.
        int buildingLevel = 0;
        BuildingInfo info = Singleton<BuildingInfo>.Instance;
        buildingLevel = info.GetBuildingLv(21) > buildingLevel ? info.GetBuildingLv(21) : buildingLevel;
        buildingLevel = info.GetBuildingLv(22) > buildingLevel ? info.GetBuildingLv(22) : buildingLevel;
        buildingLevel = info.GetBuildingLv(23) > buildingLevel ? info.GetBuildingLv(23) : buildingLevel;

        // The config row is read with position 21 whichever of the three has the highest level.
        var basicSpeed = Cfg.RobotFactory.GetData(buildingLevel, 21).barr_speed;
        var speedBuff = Singleton<BuffInfo>.Instance.GetSoldierProduceSpeedBuff(BaseType.MainBase);
        // Example: barr_speed 2.5 and buff 1.2 give 2.5 * 1.2 * 60 = 180, rounded up to a whole
        // number.
        return Mathf.CeilToInt(basicSpeed * speedBuff * 60);
    }

    /// <summary>
    /// 返回造完一队伤兵消耗的能量
    /// </summary>
    public float GetSingTeamEnergyCost(int buildingPos)
    {
        // The production level always comes from Soldier1, whatever buildingPos is given.
        var produceLevel = Singleton<ProduceManager>.Instance.Soldier1.barr_time_lv;
        var produceTime = Cfg.RobotFactoryUpgrade.GetMaxProduceTime(produceLevel) / 60; // min

        int buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        BaseType baseType = GameRules.BuildingTypeToBaseType(buildingPos);

        var maxCount = Cfg.RobotFactory.GetData(buildingLv, buildingPos);
        var energyCost = Cfg.Soldier.GetErengyCost(baseType);
        float speedBuff = Singleton<BuffInfo>.Instance.GetSoldierProduceSpeedBuff(baseType);

        // Example: barr_speed 3 and buff 1.5 give 4.5, rounded up to 5 per step. With energy cost
        // 2 and a produce time of 30, the result is 2 * 5 * 30 = 300.
        var produceCount = Mathf.CeilToInt(maxCount.barr_speed * speedBuff);
        return energyCost * produceCount * produceTime;
    }
}
