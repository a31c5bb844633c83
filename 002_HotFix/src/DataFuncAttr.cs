/*
 * Names the keys of a function attribute config table and reads their string values, with typed
 * helpers for integers, comma-separated price tiers and parsed items. Every lookup goes through
 * GetAttrByName or GetIntAttrByName, which throw when a key is missing or an integer value does
 * not parse. Reform costs are chosen from enum values, and the two enums share the reform and
 * perpetuate keys. The repair yard helpers read through Cfg.FuncAttr rather than this instance's
 * table.
 */
using System;
using System.Collections.Generic;

public class DataFuncAttr
{
    public const string SameRemainPartAcc = "same_remain_type_mutiple";//同类零件产出率，每一件多少

    public const string RemainShopCost = "remain_shop_refresh_cost";//零件铺刷新消耗

    public const string remainShopExistTs = "remain_shop_exist_ts";//零件展柜持续时间，单位小时

    public const string remainExtractGold = "remain_extract_gold";// 单抽零件消耗

    public const string remainExtractGoldTen = "remain_extract_gold_ten";// 十连抽零件消耗

    public const string remainShopProcessLimit = "remain_shop_process_limit";// 零件铺进度上限

    public const string remainMatrixPlanUnlock = "matrix_plan_upgrade_price";//进度重置上限

    //舰长芯片要用
    //通识芯片产生反馈所需点券
    public const string femaleCaptainChargeGold = "female_captain_charge_gold";
    //解码所需点券
    public const string femaleCaptainDecodeGold = "female_captain_decode_gold";
    //通识芯片免费充能次数
    public const string femaleCaptainFreeChargeNum = "female_captain_free_charge_num";
    //舰长按钮状态，逻辑- ，增加舰长
    public const string femaleCaptBtnlv = "female_capt_btnlv";
    //聚变站数量限制
    public const string FissionStationLimit = "fission_device_install_limit";
    //时空聚合器强化、重构、补完
    public const string ParticlMUpgrade = "particle_m_upgrade";
    public const string particleMReform = "particle_m_reform";
    public const string particleMPerpetuate = "particle_m_perpetuate";

    /// <summary>
    /// 黑洞漫步脏东西
    /// </summary>
    //暗能量基础胜利消耗值
    public const string BlackHoleWinReward = "hdmb_win_reward";
    //暗能量基础消耗值
    public const string BlackHoleNormalReward = "hdmb_reward";

    /// <summary>
    /// 舰队维修船
    /// </summary>
    //修复屏障花费
    public const string RepairYardShieldCost = "gold_repair_yard_field";
    //免费修复屏障次数
    public const string FreeRepairYardCount = "free_repair_yard_field_count";
    //免费修复屏障量
    public const string FreeRecoverShieldPercent = "free_recover_yard_field";
    //点券修复屏障量
    public const string KrRecoverShieldPercent = "gold_recover_yard_field";


    /// <summary>
    /// 霸权/星际杯
    /// </summary>
    //捐献单次花费点券
    public const string StellarDonateCost = "2087_supremacy_add_solider_num";
    //捐献获取积分
    public const string StellarDonateGetScore = "2087_supremacy_add_solider_factor";

    public const string ShipTeam6UnlockPlayerLv = "ship_team_num_6_need_lv";//6船队对应的玩家等级

    //星海超频标签
    public const string StarSeaCollectionCost = "gold_buy_star_pick_particle";//星海超频减cd花费点券数量
    /// <summary>
    /// Attribute rows keyed by the names declared above; set by Init.
    /// </summary>
    private Dictionary<string, cfg_func_attr> _data;

    public void Init(Dictionary<string, cfg_func_attr> data)
    {
        _data = data;
    }

    public string GetAttrByName(string name)
    {
        _data.TryGetValue(name, out var data);
        if (data == null)
            throw new KeyNotFoundException("Can't find the cfg_func_attr data, name = " + name);
        return data.value;
    }

    public int GetIntAttrByName(string name)
    {
        _data.TryGetValue(name, out var data);
        if (data == null)
            throw new KeyNotFoundException("Can't find the cfg_func_attr data, name = " + name);
        // A value that is not a plain integer throws rather than returning a default.
        if (!int.TryParse(data.value, out var num))
            throw new Exception("can't parse " + data.value + "to int name=" + name);
        return num;
    }

    //要花费的点券数
    public int GetRemainShopCost(int refreshNum)
    {
        // The value is a comma list of prices per refresh, e.g. "10,20,50": refreshNum 1 gives 20,
        // and refreshNum 3 or more stays at the last price, 50.
        string[] strArray = GetAttrByName(RemainShopCost).Split(',');
        int result;
        if (refreshNum >= strArray.Length)
        {
            result = int.Parse(strArray[strArray.Length - 1]);
        }
        else
        {
            result = int.Parse(strArray[refreshNum]);
        }
        return result;
    }

    #region 聚变站矩阵改造
    /// <summary>
    /// Maps each reform state to its config key and returns the raw cost string; a state not listed
    /// in the switch throws.
    /// </summary>
    public string GetParticleMCost(PMReform state)
    {
        switch (state)
        {
            case PMReform.Upgrade:
                return GetAttrByName(ParticlMUpgrade);
            case PMReform.Reform:
                return GetAttrByName(particleMReform);
            case PMReform.Perpetuate:
                return GetAttrByName(particleMPerpetuate);
        }

        throw new Exception("find no state =" + state);
    }

    /// <summary>
    /// Reuses the same reform and perpetuate keys as GetParticleMCost; other states throw.
    /// </summary>
    public string GetStationMatrixCost(StationMatrixReformType state)
    {
        switch (state)
        {
            case StationMatrixReformType.Reform:
                return GetAttrByName(particleMReform);
            case StationMatrixReformType.Persist:
                return GetAttrByName(particleMPerpetuate);
        }

        throw new Exception("find no state =" + state);
    }

    public P_Item GetRepairYardShieldCost()
    {
        // Parses the configured item string and returns only its first item.
        return GlobalUtils.ParseItem(Cfg.FuncAttr.GetAttrByName(RepairYardShieldCost))[0];
    }

    public int FreeRepairYardShieldCount()
    {
        return Cfg.FuncAttr.GetIntAttrByName(FreeRepairYardCount);
    }

    public int GetFreeRecoverShieldPercent()
    {
        return Cfg.FuncAttr.GetIntAttrByName(FreeRecoverShieldPercent);
    }

    public int GetKrRecoverShieldPercent()
    {
        return Cfg.FuncAttr.GetIntAttrByName(KrRecoverShieldPercent);
    }
    #endregion
}
