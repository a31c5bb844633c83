/*
 * Keeps the player's strategic weapon list and stage from the server, re-fetched on push 2211,
 * with the list sorted by id. Level and star upgrades send the weapon type, patch the cached entry
 * of the same type, and pass that cached entry to the callback, so infoData must be loaded before
 * either is called. The per-entry properties and IsCanUpgradeLv use config and held items to
 * decide whether an upgrade is possible.
 */
using System;
using System.Collections.Generic;


public class P_StrategicInfo
{
    public int stage;
    public List<P_StrategicItemInfo> strategy_weapon_list;
}

public class P_StrategicItemInfo
{
    public int star,level,progress;
    public int id, type;
    public string item;

    // 是否可以升星  计算 当前等级满级且当前是最高等级且玩家持有的能源萃取物足够升星
    public bool CanUpgradeStar
    {
        get
        {
            // Requires a star below the type's max star, the level already at the max level for
            // the current star, and enough material for the next star.
            if (star >= Cfg.StrategyWeapon.FindTypeMaxStar(type)) return false;
            if (level < Cfg.StrategyWeapon.FindTypeMaxLv(type, star)) return false;
            return IsEnough;
        }
    }

    // 是否升星材料满足
    public bool IsEnough
    {
        get
        {
            if (star >= Cfg.StrategyWeapon.FindTypeMaxStar(type)) return false;
            // Materials for the next star are keyed by star + 1; at max star the check returns
            // false before this lookup.
            var needItem = Cfg.StrategyWeapon.GetNeedItem(type, star + 1);
            return Singleton<BagInfo>.Instance.GetItemCount(needItem.id) >= needItem.count;
        }
    }

    /// <summary>
    /// 当前等级可增加的作战经验
    /// </summary>
    /// <returns></returns>
    public int AddExp
    {
        get { return Cfg.StrategyWeapon.GetStrategyWeaponLvData(type, level).add_exp; }
    }
}

/// <summary>
/// 战略武器等级信息
/// </summary>
public class StrategicArmInfo : Singleton<StrategicArmInfo>
{
    public List<P_StrategicItemInfo> infoData { get; private set; }

    public int stage { get; private set; }

    public override void Begin()
    {
        EventCenter.Instance.AddPushListener(2211, (a,b)=> { GetStrategicWeaponInfo(null); });
    }

    public void GetStrategicWeaponInfo(Action ac)
    {
        Rpc.SendWithTouchBlocking<P_StrategicInfo>("getStrategicWeaponInfo", null, res=> {
            stage = res.stage;
            infoData = res.strategy_weapon_list;
            // Sorts ascending by id.
            infoData.Sort((a,b)=> { return a.id - b.id; });
            EventCenter.Instance.RefreshAllStrategyArm.Broadcast();
            if (ac != null) ac();
        });
    }
    /// <summary>
    /// 升级等级
    /// </summary>
    /// <param name="type"></param>
    public void UpgradeStrategicWeaponLv(int type, Action<P_StrategicItemInfo> ac)
    {
        Rpc.SendWithTouchBlocking<P_StrategicItemInfo>("upgradeStrategicWeaponLv", Json.ToJsonString(type), res=> {

            // The reply's item string is applied to the bag locally.
            Uinfo.Instance.AddItem(res.item, false, false);
            UpLevel_UpdateInfoData(res);
            P_StrategicItemInfo newInfo = infoData.Find(a => { return a.type == res.type; });
            if (ac != null) ac(newInfo);
        });
    }

    /// <summary>
    /// 升级星数
    /// </summary>
    /// <param name="type"></param>
    public void UpgradeStrategicWeaponStar(int type, int star, Action<P_StrategicItemInfo> ac)
    {
        Rpc.SendWithTouchBlocking<P_StrategicItemInfo>("upgradeStrategicWeaponStar", Json.ToJsonString(type), res => {
            //消耗道具
            var needItem = Cfg.StrategyWeapon.GetNeedItem(type, star);
            Uinfo.Instance.AddItem(needItem.id, -needItem.count, false);
            UpStar_UpdateInfoData(res);
            P_StrategicItemInfo newInfo = infoData.Find(a => { return a.type == res.type; });
            if (ac != null) ac(newInfo);
        });
    }

    /// <summary>
    /// 升级等级时刷新数据
    /// </summary>
    /// <param name="data"></param>
    void UpLevel_UpdateInfoData(P_StrategicItemInfo data)
    {
        // Copies fields into the existing object found by type, so references held elsewhere see
        // the new values. If no entry matches, nothing changes and the upgrade callback receives
        // null.
        P_StrategicItemInfo info = infoData.Find(a => { return a.type == data.type; });
        if (info != null)
        {
            info.id = data.id;
            info.star = data.star;
            info.level = data.level;
            info.progress = data.progress;            
        }
    }


    void UpStar_UpdateInfoData(P_StrategicItemInfo data)
    {
        P_StrategicItemInfo info = infoData.Find(a => { return a.type == data.type; });
        if (info != null)
        {
            info.id = data.id;
            info.star = data.star;
            info.level = data.level;
            info.progress = data.progress;
        }
    }

    /// <summary>
    /// 检测战略武器是否可以升级
    /// </summary>
    /// <returns></returns>
    public bool IsCanUpgradeLv()
    {
        // Returns true if any weapon is below its max level for its star and the total heavy
        // hydrogen covers the first parsed entry of its item_need.
        long energyCount = Singleton<ResInfo>.Instance.TotalHeavyHydrogen;
        for (int i = 0; i < infoData.Count; i++)
        {
            P_StrategicItemInfo data = infoData[i];
            var lvData = Cfg.StrategyWeapon.GetStrategyWeaponLvData(data.type, data.level);
            var max_lv = Cfg.StrategyWeapon.FindTypeMaxLv(data.type, data.star);
            var useEnergyCount = GlobalUtils.ParseItem(lvData.item_need)[0].count;          
            if (energyCount >= useEnergyCount && data.level < max_lv)
            {
                return true;
            }
        }
        return false;
    }
}
