/*
 * Tracks troop counts per building and sums them per base type. Adding troops broadcasts a
 * soldier-count update and may start healing the fleets stationed at that base.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 所有基地的部队
/// </summary>
[Serializable]
public class P_Soldier {
    /// <summary>
    /// 建筑位置
    /// </summary>
    public int building_pos;
    /// <summary>
    /// 部队数量
    /// </summary>
    public int soldier_count;

    /// <summary>
    /// count is added as given, so a negative value lowers the total. When WorldFleetInfo reports
    /// automatic soldier use for this building's base, every team at that base's position is
    /// gathered in list order and passed to HealFleetOneByOne.
    /// </summary>
    public void AddSoldier(int count)
    {
        this.soldier_count += count;
        EventCenter.Instance.UpdateSoldierNum.Broadcast();

        BaseType type = GameRules.BuildingTypeToBaseType(this.building_pos);
        if (Singleton<WorldFleetInfo>.Instance.AutoShipSoldier(type))
        {
            int pos = GameRules.BaseTypeToBasePos(type);
            List<P_ShipTeamInfo> shipTeamInfos = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(pos);
            List<int> teams = new List<int>();
            for (int i = 0; i < shipTeamInfos.Count; i++)
            {
                teams.Add(shipTeamInfos[i].team_id);
            }
            WorldNetwork.Inst.HealFleetOneByOne(teams,null,null,false,false);
        }
        
    }
}



/// <summary>
/// 取得军队信息时用
/// </summary>
[Serializable]
public class P_AllSoldiers
{
    public List<P_Soldier> all_soldiers;
    public int GetAllSoldierNum()
    {
        int sum = 0;
        for (int i = 0; i < this.all_soldiers.Count; i ++)
        {
            sum += this.all_soldiers[i].soldier_count;
        }
        return sum;
    }

    public int GetBaseSoldierNum(BaseType type)
    {
        // A null list counts as zero here. Each entry's building position is mapped to a base
        // type, and only the matching entries are summed.
        if (null == this.all_soldiers)
        {
            return 0;
        }

        int sum = 0;
        for (int i = 0; i < this.all_soldiers.Count; i++)
        {
            P_Soldier solider = this.all_soldiers[i];
            BaseType bType = GameRules.BuildingTypeToBaseType(solider.building_pos);
            if (bType == type)
            {
                sum += solider.soldier_count;
            }
        }
        return sum;
    }

    public P_AllSoldiers Clone()
    {
        P_AllSoldiers ret = new P_AllSoldiers();
        ret.all_soldiers = new List<P_Soldier>();
        // The list is new, but its P_Soldier entries are the same objects, so AddSoldier on a
        // cloned entry also changes the original.
        for (int i = 0; i < all_soldiers.Count; ++i)
        {
            ret.all_soldiers.Add(this.all_soldiers[i]);
        }
        return ret;
    }
}
