/*
 * Looks up robot upgrade rows by level with a linear scan of the list from Init. For a level with
 * no row, GetData returns a new row with total_ts 300 instead of null, while GetNextLvData returns
 * null. The cost, item, ulv and tip getters all read the row for lv + 1.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 机器人升级
/// </summary>
public class DataRobotUpgrade
{
    private List<cfg_lv_barr_upgrade> _data;

    public void Init(List<cfg_lv_barr_upgrade> data)
    {
        _data = data;
    }

    /// <summary>
    /// 机器人升级到lv 级
    /// </summary>
    public cfg_lv_barr_upgrade GetData(int lv)
    {
        cfg_lv_barr_upgrade data = new cfg_lv_barr_upgrade();

        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].lv == lv)
            {
                data = _data[i];
                break;
            }
        }

        if (data.lv == 0)
        {
            data.total_ts = 300;
            return data;
        }

        return data;
    }

    public cfg_lv_barr_upgrade GetNextLvData(int lv)
    {
        cfg_lv_barr_upgrade data = null;
        var nextLv = lv + 1;
        for (int i = 0; i < _data.Count; i++)
        {
            if (_data[i].lv == nextLv)
            {
                data = _data[i];
                break;
            }
        }

        return data;
    }

    public int GetMaxProduceTime(int lv)
    {
        if (this.GetData(lv) == null) {
            return 300;
        }
        return this.GetData(lv).total_ts;
    }

    public int GetUpgradeCost(int lv)
    {
        // need_item has the form "item|count", with field 0 the item id and field 1 the amount, so
        // "5|20" gives a cost of 20. A value without a '|' throws.
        return int.Parse(this.GetData(lv + 1).need_item.Split('|')[1]);
    }

    // 品质提升消耗的道具ID
    public int GetUpgradeCostItem(int lv)
    {
        return int.Parse(this.GetData(lv + 1).need_item.Split('|')[0]);
    }

    public int GetUpgradeUlv(int lv)
    {
        return this.GetData(lv + 1).ulv;
    }

    public int GetTipLv(int lv)
    {
        return this.GetData(lv + 1).tip_ulv;
    }
}
