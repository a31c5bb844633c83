/*
 * Mirrors the resource well's stored metal, crystal and energy, their capacities and the next
 * expansion tier in ResWellInfo. Begin registers listeners: push 2159 applies parsed items, while
 * a finished construction at building_pos 30 or a won battle whose mid equals Rebel5_6Id reloads
 * everything through Refresh. Two id schemes coexist: the int overloads and DoAddRes use item ids
 * 5 (metal), 6 (crystal) and 7 (energy), and the other overloads use ResType. ResWellInfo is null
 * until the first Refresh reply, and every reader dereferences it. Most changes broadcast
 * UpdateResInfo, which ResInfo's totals also depend on.
 */
using System;
using UnityEngine;
public class ResourceWellInfo : Singleton<ResourceWellInfo>
{
    public static readonly int Rebel5_6Id = 32;
    public P_ResWellInfo ResWellInfo { get; private set; } = null;
    public override void Begin()
    {
        base.Begin();
        InitEvent();
    }

    private void InitEvent()
    {
        EventCenter.Instance.AddPushListener(2159, AddResOnPush);

        EventCenter.Instance.ConstructingFinish.AddListener((team) =>
        {
            if (team.building_pos == 30)
            {
                Refresh(null);
            }
        });

        EventCenter.Instance.RebelBattleEnd.AddListener((battleLog) =>
        {
            if (battleLog.mid == Rebel5_6Id && battleLog.win > 0)
            {
                Refresh(() =>
                {
                    EventCenter.Instance.UpdateResInfo.Broadcast();
                });
            }
        });
    }

    private void AddResOnPush(int opcode, string items)
    {
        // Items with Id 70045 go to Uinfo as player items. All other items go through DoAddRes,
        // where ids outside 5 to 7 change nothing but still broadcast, so each item causes one
        // broadcast.
        var parseItems = GlobalUtils.ParseItem(items);
        for (int i = 0, max = parseItems.Length; i < max; i++)
        {
            var item = parseItems[i];
            if (item.Id == 70045)
            {
                Uinfo.Instance.AddItem(item.Id, item.Num, false);
                continue;
            }
            DoAddRes(item.Id, item.Num);
        }
    }

    /// <summary>
    /// 对应的英文隔离出来
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public string GetResName(int itemId)
    {
        // The names are fixed literals that do not go through Lang.Get; any id other than 5, 6 or
        // 7 throws.
        switch (itemId)
        {
            case 6:
                return "晶体";
            case 5:
                return "金属";
            case 7:
                return "能源";
            default:
                throw new Exception("item id can not match resource type: " + itemId);
        }
    }

    /// <summary>
    /// itemNum is a magnitude and increase chooses the direction. There is no clamp to zero or to
    /// capacity: crystal 100 with DoAddRes(6, 30, false) becomes 70.
    /// </summary>
    private void DoAddRes(int type, long itemNum, bool increase = true)
    {
        if(increase)
        {
            switch (type)
            {
                case 6:
                    ResWellInfo.num_crystal += itemNum;
                    break;
                case 5:
                    ResWellInfo.num_metal += itemNum;
                    break;
                case 7:
                    ResWellInfo.num_energy += itemNum;
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case 6:
                    ResWellInfo.num_crystal -= itemNum;
                    break;
                case 5:
                    ResWellInfo.num_metal -= itemNum;
                    break;
                case 7:
                    ResWellInfo.num_energy -= itemNum;
                    break;
            }
        }
        EventCenter.Instance.UpdateResInfo.Broadcast();
    }

    private void CheckFull()
    {
        
    }

    public void Refresh(Action callBack)
    {
        // Replaces the whole well state, including capacities and next_id, then broadcasts before
        // the optional callback runs.
        Rpc.SendWithTouchBlocking<P_ResWellInfo>("getResourceWellInfo", null, (data) =>
        {
            ResWellInfo = data;
            EventCenter.Instance.UpdateResInfo.Broadcast();
            callBack?.Invoke();
        });
    }

    public void AddRes(string strs, bool increase = true)
    {
        if (string.IsNullOrEmpty(strs))
        {
            return;
        }
        // Entries are "id|num" separated by commas: "5|100,7|20" adds 100 metal and 20 energy. A
        // malformed entry throws from Split indexing or Parse. Null or empty input does nothing.
        string[] list = strs.Split(',');
        for (int j = list.Length, i = 0; i < j; i++)
        {
            string[] cost = list[i].Split('|');
            int type = int.Parse(cost[0]);
            long num = long.Parse(cost[1]);

            DoAddRes(type, num, increase);
        }
    }

    public void AddRes(int itemId, long count)
    {
        if (itemId < 5 || itemId > 7)
        {
            return;
        }
        // The sign of count picks the direction: count -40 for id 6 becomes DoAddRes(6, 40,
        // false). A zero count subtracts 0 but still broadcasts.
        DoAddRes(itemId, Math.Abs(count), count > 0);
    }

    public long GetResNum(int itemId)
    {
        switch (itemId)
        {
            case 5:
                return ResWellInfo.num_metal;
            case 6:
                return ResWellInfo.num_crystal;
            case 7:
                return ResWellInfo.num_energy;
            default:
                throw new Exception("Undefiend ResType: " + itemId);
        }
    }

    /// <summary>
    /// Unlike the int overload, unknown types return 0 instead of throwing, which lets
    /// ResInfo.GetResNumWithWell call it for HeavyHydrogen.
    /// </summary>
    public long GetResNum(ResType type)
    {
        switch (type)
        {
            case ResType.Metal:
                return ResWellInfo.num_metal;
            case ResType.Crystal:
                return ResWellInfo.num_crystal;
            case ResType.Energy:
                return ResWellInfo.num_energy;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Both GetCapacity overloads throw for anything other than the three well resources.
    /// </summary>
    public long GetCapacity(int type)
    {
        switch (type)
        {
            case 6:
                return ResWellInfo.capacity_crystal;
            case 5:
                return ResWellInfo.capacity_metal;
            case 7:
                return ResWellInfo.capacity_energy;
            default:
                throw new Exception("Undefiend ResType: " + type);
        }
    }

    public long GetCapacity(ResType type)
    {
        switch (type)
        {
            case ResType.Crystal:
                return ResWellInfo.capacity_crystal;
            case ResType.Metal:
                return ResWellInfo.capacity_metal;
            case ResType.Energy:
                return ResWellInfo.capacity_energy;
            default:
                throw new Exception("Undefiend ResType: " + type);
        }
    }

    /// <summary>
    /// 资源枢纽扩容
    /// </summary>
    public void ExpandCapacity()
    {
        // The current next_id is sent. In the reply handler the gold cost is looked up before
        // next_id is overwritten, so it charges the tier that was just bought and not the next
        // one. The cost is removed from items as "10|cost".
        Rpc.SendWithTouchBlocking<P_ExpandInfo>("resourceWellExpansion", Json.ToJsonString(ResWellInfo.next_id), (data) =>
        {
            RefreshCapacity(data.capacity_crystal, data.capacity_metal, data.capacity_energy);
            int cost = Cfg.ResWell.GetGoldData(ResWellInfo.next_id).cost;
            string strGold = string.Format("10|{0}", cost);
            Uinfo.Instance.AddItem(strGold, false);
            ResWellInfo.next_id = data.next_id;
            MessageManager.Show(Lang.Get("扩容成功"));
        });
    }

    public void RefreshCapacity(long crystal_num, long metal_num, long energy_num)
    {
        ResWellInfo.capacity_crystal = crystal_num;
        ResWellInfo.capacity_metal = metal_num;
        ResWellInfo.capacity_energy = energy_num;
        EventCenter.Instance.UpdateResInfo.Broadcast();
    }

    /// <summary>
    /// 检测是否可以扩容
    /// </summary>
    /// <returns>返回扩容所需要的金币</returns>
    public cfg_rebel_pursuit_resource_gold CheckExpand()
    {
        // A next_id of zero or less means there is no further tier, and null is returned.
        if (ResWellInfo.next_id <= 0)
        {
            return null;
        }
        return Cfg.ResWell.GetGoldData(ResWellInfo.next_id);
    }

    /// <summary>
    /// 取走量枢纽中的资源
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="count"></param>
    /// <param name="callBack"></param>
    public void UseResInResWell(int itemId, long count, Action<int> callBack)
    {
        // The same "itemId|count" string is used as the request payload and afterwards passed to
        // Uinfo.AddItem. The reply's three amounts overwrite the local ones, its capacities are
        // ignored, and the callback always receives -1.
        string str = $"{itemId}|{count}";
        Rpc.SendWithTouchBlocking<P_ResWellInfo>("useEnergyResourceWell", Json.ToJsonString(str), (data)=>
        {
            ResWellInfo.num_crystal = data.num_crystal;
            ResWellInfo.num_metal = data.num_metal;
            ResWellInfo.num_energy = data.num_energy;
            Uinfo.Instance.AddItem(str);
            callBack?.Invoke(-1);
            EventCenter.Instance.UpdateResInfo.Broadcast();
        });
    }


}

public class P_ResWellInfo
{
    public long num_metal;
    public long num_crystal;
    public long num_energy;

    public long capacity_metal;
    public long capacity_crystal;
    public long capacity_energy;

    public int next_id; //扩容下一档ID
}

/// <summary>
/// A subset of P_ResWellInfo; ExpandCapacity copies its capacities and next_id into ResWellInfo.
/// </summary>
public class P_ExpandInfo
{
    public long capacity_metal;
    public long capacity_crystal;
    public long capacity_energy;

    public int next_id; //扩容下一档ID
}
