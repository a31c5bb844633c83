/*
 * Holds the support facility, reward, task and shop tables and answers lookups against them. Init
 * stores the tables and precomputes two values: the highest lv per support type from the arms
 * list, used by IsSupportArmMaxLv, and MinUnlockBattleCrystal, the smallest count of the first
 * unlock item across supports. Task and reward getters throw on an unknown id, while several
 * support getters return null. Support ids from the support dictionary are matched against the
 * type field of arms rows, so one id selects a facility and its level rows.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DataActivity2081
{
    private List<cfg_act_2081_support_arms> _supportArmsData;
    private Dictionary<int,cfg_act_2081_support> _supportData;
    private Dictionary<int,cfg_act_2081_reward> _rewardData;
    private Dictionary<int,cfg_act_2081_task> _taskData;
    private List<cfg_act_2081_shop> _shopData;
    
    private Dictionary<int, int> _supportMaxLv; //<id, maxLv>
    
    public void Init(
        List<cfg_act_2081_support_arms> supportArmsData,
        Dictionary<int,cfg_act_2081_support> supportData,
        Dictionary<int,cfg_act_2081_reward> rewardData,
        Dictionary<int,cfg_act_2081_task> taskData,
        List<cfg_act_2081_shop> shopData)
    {
        _supportArmsData = supportArmsData;
        _supportData = supportData;
        _rewardData = rewardData;
        _taskData = taskData;
        _shopData = shopData;
        
        // Keeps the highest lv seen per type. Example: rows of type 3 with lv 1, 4 and 2 leave 4.
        _supportMaxLv = new Dictionary<int, int>();
        for (int i = 0; i < _supportArmsData.Count; i++)
        {
            var t_supportData = _supportArmsData[i];
            if (!_supportMaxLv.ContainsKey(t_supportData.type))
            {
                _supportMaxLv.Add(t_supportData.type, t_supportData.lv);
            }
            else if (t_supportData.lv > _supportMaxLv[t_supportData.type])
            {
                _supportMaxLv[t_supportData.type] = t_supportData.lv;
            }
        }

        foreach (var kv in supportData)
        {
            P_Item item = GlobalUtils.ParseItem(kv.Value.unlock_item)[0];
            // 0 stands for not set yet, so the first support sets the value and later ones only
            // lower it. Only the first parsed unlock item of each support is compared.
            if (MinUnlockBattleCrystal == 0 || MinUnlockBattleCrystal > item.count)
            {
                MinUnlockBattleCrystal = item.count;
            }
        }
    }

    /// <summary>
    /// Stays 0 when supportData is empty.
    /// </summary>
    public int MinUnlockBattleCrystal
    {
        get;
        private set;
    }
    
    #region ä»»åŠ¡

    /// <summary>
    /// Unknown tids throw here, so the name, count and reward getters below throw for them too.
    /// </summary>
    public cfg_act_2081_task GetMissionData(int tid)
    {
        if (!_taskData.ContainsKey(tid))
        {
            throw new Exception("can't find 2081 task, tid = " + tid);
        }
        return _taskData[tid];
    }
    
    public string GetMissionName(int tid)
    {
        return GetMissionData(tid).name;
    }

    public int GetMissionNeedCount(int tid)
    {
        return GetMissionData(tid).need_count;
    }

    public P_Item[] GetMissionReward(int tid)
    {
        return GlobalUtils.ParseItem(GetMissionData(tid).reward);
    }
    
    #endregion

    #region å¥–åŠ±

    public cfg_act_2081_reward GetRewardData(int id)
    {
        if (!_rewardData.ContainsKey(id))
        {
            throw new Exception("can't find 2081 reward, id = " + id);
        }
        return _rewardData[id];
    }
    
    #endregion

    #region æ”¯æ´è®¾æ–½
    /// <summary>
    /// èŽ·å–æ”¯æ´è®¾æ–½çš„æ•°æ®
    /// </summary>
    public cfg_act_2081_support GetSupportArmsData(int id)
    {
        if (!_supportData.ContainsKey(id))
        {
            return null;
        }
        return _supportData[id];
    }

    /// <summary>
    /// èŽ·å–æ”¯æ´è®¾æ–½è¯¦æƒ…æ•°æ®
    /// </summary>
    public cfg_act_2081_support_arms GetSupportArmDetailData(int type, int lv) 
    {
        for (int i = 0; i < _supportArmsData.Count; i++)
        {
            var t_supportData = _supportArmsData[i];
            if (t_supportData.type == type && t_supportData.lv == lv)
            {
                return t_supportData;
            }
        }

        return null;
    }

    public string GetSupportArmName(int id)
    {
        return GetSupportArmsData(id)?.name;
    }

    /// <summary>
    /// èŽ·å–æ”¯æŒè®¾æ–½åº•éƒ¨æŒ‰é’®çš„æ–‡æœ¬
    /// </summary>
    public string GetSupportAttriDesc(int id, int lv)
    {
        // Fills the skill_desc format string with the numbers from the level row's desc_count, and
        // divides each number by 100 when its matching is_percentage flag is above 0. Example:
        // desc_count 15,3 with is_percentage 1,0 fills {0} with 0.15 and {1} with 3.
        var baseData = GetSupportArmsData(id);
        if (baseData == null)
        {
            return null;
        }

        var baseDesc = baseData.skill_desc;
        var dataAttrs = GetSupportArmDetailData(id, lv).desc_count.Split(',');
        List<float> attrs = new List<float>();
        for (int i = 0; i < dataAttrs.Length; i++)
        {
            attrs.Add(GLobal.ParseFloat(dataAttrs[i].ToString()));
        }

        var percent = GetSupportArmDetailData(id, lv).is_percentage.Split(',').Select(int.Parse).ToArray();
        object[] fillJson = new object[attrs.Count];
        for (int i = 0; i < attrs.Count; i++)
        {
            // The values stay float, so string.Format receives boxed floats.
            fillJson[i] = attrs[i] / (percent[i] > 0 ? 100 : 1);
        }
        return string.Format(baseDesc, fillJson);
    }

    public List<int> GetSupportArmIds()
    {
        return _supportData.Keys.ToList();
    }

    public int GetMaxSupportArmLv(int id)
    {
        // Scans the arms list on each call rather than reading _supportMaxLv. Gives 0 when no row
        // has the type.
        var lv = 0;
        for (int i = 0; i < _supportArmsData.Count; i++)
        {
            var t_data = _supportArmsData[i];
            if (t_data.type == id && t_data.lv > lv)
            {
                lv = t_data.lv;
            }
        }
        return lv;
    }

    public string GetSupportArmSkillName(int id, int lv)
    {
        return GetSupportArmDetailData(id, lv)?.skill_name;
    }

    public string GetSupportArmSkillDesc(int id, int lv)
    {
        return GetSupportArmDetailData(id, lv)?.desc_skills;
    }

    public P_Item GetSupportArmUnlockItem(int id)
    {
        var baseData = GetSupportArmsData(id);
        if (baseData == null)
        {
            return null;
        }
        // Only the first item parsed from unlock_item is returned.
        return GlobalUtils.ParseItem(baseData.unlock_item)[0];
    }

    public P_Item GetSupportArmUpGradeItem(int id, int lv)
    {
        return GlobalUtils.ParseItem(GetSupportArmDetailData(id, lv).enhance_item)[0];
    }

    public Sprite GetSupportArmIcon(int id)
    {
        // Loads the sprite by putting the Item/ folder in front of the support's icon name.
        return JDResources.Load<Sprite>("Item/" + GetSupportArmsData(id).icon);
    }

    public bool IsSupportArmMaxLv(int id, int lv)
    {
        // Types without arms rows are never at max level. Otherwise only an exact match with the
        // precomputed maximum counts.
        if (!_supportMaxLv.ContainsKey(id))
        {
            return false;
        }

        return _supportMaxLv[id] == lv;
    }
    
    #endregion

    #region æ´»åŠ¨å•†åº—

    public readonly int ACT_2081 = 2081;
    public readonly int MAX_ACT_TILI = 24;
    public readonly int ATK_BOSS_COST_TILI = 2;

    public List<cfg_act_2081_shop> GetShopItems()
    {
        // Returns the stored list itself, so changes the caller makes show up here.
        return _shopData;
    }

    #endregion
}
