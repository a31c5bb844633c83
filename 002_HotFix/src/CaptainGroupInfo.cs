/*
 * Builds captain group state from the server's list of unlocked group ids and each group's skill
 * level string. Each unlocked id becomes a CaptainGroupItemData whose skill list comes from config
 * and the levels reached. The buffs of all groups are summed by attribute key into
 * CaptainGroupBuffDict. Refresh reloads everything on push 2503, captain unlock, quality upgrade,
 * player level up and the server's hour 0. An upgrade rebuilds only the group data, reusing the
 * unlock ids kept from the last refresh.
 */
using System;
using System.Collections.Generic;

public class CaptainGroupInfo : Singleton<CaptainGroupInfo>
{
    /// <summary>
    /// Kept between calls because the upgrade response carries no unlock ids.
    /// </summary>
    List<int> unlockIdList = new List<int>();

    public List<CaptainGroupItemData> CaptainGroupList { get; private set; }
    public Dictionary<string, int> CaptainGroupBuffDict { get; private set; }
    public override void Begin()
    {
        base.Begin();

        EventCenter.Instance.AddPushListener(2503, (code, data) =>
        {
            Refresh();
        });
        EventCenter.Instance.UnlockCaptain.AddListener(teamInfo =>
        {
            Refresh();
        });
        EventCenter.Instance.UpgradeCaptainQua.AddListener(teamInfo =>
        {
            Refresh();
        });
        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            Refresh();
        });

        EventCenter.Instance.ServerRefreshHour.AddListener(hour =>
        {
            if (hour == 0)
            {
                Refresh();
            }
        });
    }

    public void Refresh(Action callback = null)
    {
        // Data is rebuilt before CaptainGroupUpdate is broadcast, so listeners read the new
        // groups.
        Rpc.SendWithTouchBlocking<P_CaptainGroupData>("getCaptainGroupInfo", null, (data) =>
        {
            InitData(data);
            EventCenter.Instance.CaptainGroupUpdate.Broadcast();
            if (callback != null)
                callback();
        });
    }

    public void UnlockCaptainGroupBuff(int groupId, int type, int lv, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_CaptainGroupUpgrade>("upgradeGroup", Json.ToJsonString(new object[] { groupId, type, lv }), data =>
        {
            // After the groups are rebuilt, the ship yard and building data are refreshed as well.
            InitCaptainGroupData(data.captain_group);
            MessageManager.Show(Lang.Get("成功激活属性"));
            EventCenter.Instance.CaptainGroupUpdate.Broadcast();

            Uinfo.Instance.ShipYard.Refresh();
            Uinfo.Instance.Building.Refresh();

            if (callback != null)
                callback();
        });
    }

    void InitData(P_CaptainGroupData data)
    {
        unlockIdList = data.unlock_ids;
        InitCaptainGroupData(data.captain_group);
    }

    /// <summary>
    /// Both collections are cleared rather than replaced once they exist, so references held
    /// elsewhere see the new content.
    /// </summary>
    void InitCaptainGroupData(List<P_CaptainGroupListData> data)
    {
        if (CaptainGroupList == null)
            CaptainGroupList = new List<CaptainGroupItemData>();
        else
            CaptainGroupList.Clear();

        if (CaptainGroupBuffDict == null)
            CaptainGroupBuffDict = new Dictionary<string, int>();
        else
            CaptainGroupBuffDict.Clear();


        // Groups follow unlock id order; an unlocked group with no server entry is built with no
        // reached levels.
        for (var i = 0; i < unlockIdList.Count; i++)
        {
            var id = unlockIdList[i];
            var item = new CaptainGroupItemData();
            var listData = data.FindByGroupId(id);
            if (listData == null)
            {
                item.Init(id, null);
            }
            else
            {
                item.Init(listData.group_id, listData.attr_lv);
            }

            // Values for one key add up across groups: 100 from one group and 50 from another give
            // 150.
            foreach (var pair in item.TotalBuffDict)
            {
                if (CaptainGroupBuffDict.ContainsKey(pair.Key))
                {
                    CaptainGroupBuffDict[pair.Key] += pair.Value;
                }
                else
                {
                    CaptainGroupBuffDict.Add(pair.Key, pair.Value);
                }
            }
            CaptainGroupList.Add(item);
        }
    }

    //主界面提示标志
    public bool IsAcailable()
    {
        // True when any group has a skill that can be activated now.
        foreach (var item in CaptainGroupList)
        {
            if (item.IsAvailable())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keys are comma-separated id lists, and the first key containing buffId decides. Percent
    /// values are divided by 10000, so 250 returns 0.025; others return the raw sum. Every part of
    /// each key checked must parse as an integer, and 0 is returned when no key matches.
    /// </summary>
    public float GetCaptainGroupBuffValueById(int buffId)
    {
        foreach (var item in CaptainGroupBuffDict)
        {
            var buffIds = item.Key.Split(',');
            foreach (var id in buffIds)
            {
                if (buffId == Int32.Parse(id))
                {
                    var buffData = Cfg.CaptainGroupSkill.GetData(item.Key);

                    if (buffData.is_percent)
                        return (float)(item.Value / 10000.0d) ;
                    else
                        return item.Value;
                    }

                
            }


        }
        return 0f;
    }
}

public class P_CaptainGroupData
{
    public List<P_CaptainGroupListData> captain_group;
    public List<int> unlock_ids;
    public long u_create_ts;
}

//{ "code":0,"data":{"captain_group":[ { "group_id":1,"attr_lv":"10001|3,10002|2"} ] }
public class P_CaptainGroupListData
{
    public int group_id;
    /// <summary>
    /// Comma-separated sid|level pairs, read by CaptainGroupItemData.Init.
    /// </summary>
    public string attr_lv;
}

public class P_CaptainGroupUpgrade
{
    public List<P_CaptainGroupListData> captain_group;

}

/// <summary>
/// One group: its skill entries with their state, and the buffs those entries grant, summed in
/// TotalBuffDict.
/// </summary>
public class CaptainGroupItemData
{
    public int Id { get; private set; }

    public string Name
    {
        get { return Cfg.CaptainGroup.GetData(Id).name; }
    }

    public List<int> CaptainList { get { return Cfg.CaptainGroup.GetCaptainList(Id); } }

    /// <summary>
    /// Each buff becomes one line. The config description is used as a format string whose {0} gets
    /// the colored value, with a closing color tag appended. Percent values are divided by 100
    /// here, so 250 shows as 2.5; with no buffs a fixed hint is shown instead.
    /// </summary>
    public string AtrrDesc
    {
        get
        {
            var atrr = "";
            foreach (var item in TotalBuffDict)
            {
                var cfgBuffData = Cfg.CaptainGroupSkill.GetData(item.Key);
                var buffValue = cfgBuffData.is_percent ? (item.Value / 100f).ToString() : item.Value.ToString();
                atrr += string.IsNullOrEmpty(atrr) ? "" : "\n";
                atrr += string.Format(cfgBuffData.dec + "</Color>", "<Color=#CCFF33FF>" + buffValue);
           
            }

            if (string.IsNullOrEmpty(atrr))
            {
                atrr = Lang.Get("获得协战组合中的舰长、提升舰长品质可激活协战属性");
            }
            return atrr;
        }
    }

    public List<CaptainGroupSkillData> skillList = new List<CaptainGroupSkillData>();

    /// <summary>
    /// Config attributes are read with keys 1 to Count, each starting as a level 1 inactive entry.
    /// For each sid|lv pair, a level at or above the maximum gives an active entry at the maximum.
    /// A lower level gives an inactive entry one level up, the next one to unlock. With a maximum
    /// of 5, "2|3" gives level 4 inactive and "2|5" gives level 5 active. Every sid in the string
    /// must be a key of the config map.
    /// </summary>
    public void Init(int id, string skillstr = null)
    {
        Id = id;
        skillList.Clear();
        var skillDict = Cfg.CaptainGroup.GetAttr(id);
        for (var i = 1; i <= skillDict.Count; i++)
        {
            skillList.Add(new CaptainGroupSkillData(id, skillDict[i], 1, false));
        }
        if (!string.IsNullOrEmpty(skillstr))
        {
            var strArr = skillstr.Split(',');
            foreach (var skillEntry in strArr)
            {
                var skillFields = skillEntry.Split('|');
                var sid = Int32.Parse(skillFields[0]);
                var lv = Int32.Parse(skillFields[1]);
                var gSid = skillDict[sid];
                var maxLv = Cfg.CaptainGroupSkill.GetMaxLvBySid(gSid);
                if (skillDict.ContainsKey(sid))
                {
                    CaptainGroupSkillData item;
                    if (lv >= maxLv)
                        item = new CaptainGroupSkillData(id, skillDict[sid], maxLv, true);
                    else
                        item = new CaptainGroupSkillData(id, skillDict[sid], (lv + 1), false);
                    // The entry for the same config skill is swapped out, so each skill appears
                    // once in the list.
                    var oldItem = skillList.FindBySkillId(skillDict[sid]);
                    skillList.Remove(oldItem);
                    skillList.Add(item);
                }
            }
        }
        InitTotalBuffValue();

        // Entries ready to activate come first; within equal availability, inactive entries
        // precede active ones, then lower Type comes first.
        skillList.Sort((a, b) =>
        {
            if (a.IsAvailable == b.IsAvailable)
            {
                //可激活一样，按状态排序
                if (a.Active == b.Active)
                {
                    return a.Type - b.Type;
                }
                else if (a.Active)
                {
                    return 1;
                }
                else if (b.Active)
                {
                    return -1;
                }
            }
            else
            {
                if (a.IsAvailable)
                {
                    return -1;
                }
                else if (b.IsAvailable)
                {
                    return 1;
                }
            }
            return 0;
        });
    }

    public bool IsAvailable()
    {
        foreach (var item in skillList)
        {
            if (item.IsAvailable)
            {
                return true;
            }
        }
        return false;
    }

    #region Total

    public Dictionary<string, int> TotalBuffDict { get; private set; }

    /// <summary>
    /// An active entry adds its own buff. An inactive entry above level 1 adds the buff of the
    /// level below under that level's attribute key, so an inactive level 4 entry contributes the
    /// level 3 value. An inactive level 1 entry adds nothing.
    /// </summary>
    public void InitTotalBuffValue()
    {
        TotalBuffDict = new Dictionary<string, int>();
        for (var i = 0; i < skillList.Count; i++)
        {
            if (skillList[i].Active)
            {
                var key = skillList[i].Attribute;
                var value = skillList[i].BuffValue;
                if (TotalBuffDict.ContainsKey(key))
                {
                    TotalBuffDict[key] += value;
                }
                else
                {
                    TotalBuffDict.Add(key, value);
                }
            }
            else if (skillList[i].Sum > 1)
            {
                var lv = skillList[i].Sum - 1;
                var value = Cfg.CaptainGroupSkill.BuffRealValue(skillList[i].Sid, lv);
                var key = Cfg.CaptainGroupSkill.GetAttr(skillList[i].Sid, lv);
                if (TotalBuffDict.ContainsKey(key))
                {
                    TotalBuffDict[key] += value;
                }
                else
                {
                    TotalBuffDict.Add(key, value);
                }
            }
        }
    }

    #endregion
}

/// <summary>
/// One skill of a group at a given level; Sum is that level and also the number of captains the
/// entry requires.
/// </summary>
public class CaptainGroupSkillData
{
    cfg_captain_group_skill _data;
    List<int> captainList;

    public int Sid { get; private set; }

    public string Name
    {
        get
        {
            switch (_data.type)
            {
                case 1:
                    return Lang.Get("满员协战");
                case 2:
                    return Lang.Get("蓝色协战");
                case 3:
                    return Lang.Get("绿色协战");
                case 4:
                    return Lang.Get("金色协战");
                case 5:
                    return Lang.Get("红色协战");
            }
            return "";
        }
    }

    public string Desc
    {
        get
        {
            switch (_data.type)
            {
                case 1:
                    return Lang.Get("获得协战组合中的{0}个舰长", Sum);
                case 2:
                    return Lang.Get("将{0}个舰长提升至蓝色品质", Sum);
                case 3:
                    return Lang.Get("将{0}个舰长提升至绿色品质", Sum);
                case 4:
                    return Lang.Get("将{0}个舰长提升至金色品质", Sum);
                case 5:
                    return Lang.Get("将{0}个舰长提升至红色品质", Sum);
            }
            return "";
        }
    }

    public int Sum
    {
        get { return _data.lv; }
    }

    /// <summary>
    /// Counts group captains owned outright, with temporary ones excluded by HaveCaptain, whose
    /// quality rank is at least the skill's type. Type 1 accepts any such captain with qua 1 or
    /// more.
    /// </summary>
    public int Count
    {
        get
        {
            var count = 0;
            foreach (var id in captainList)
            {
                if (Singleton<CaptainInfo>.Instance.HaveCaptain(id) && Singleton<CaptainInfo>.Instance.GetCaptainQua(id) >= _data.type)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public string AttrDesc { get { return Cfg.CaptainGroupSkill.GetDesc(_data.sid, _data.lv); } }

    public bool Active { get; private set; }

    /// <summary>
    /// Type 4 with Sum 3 becomes available once three owned group captains reach qua 4, as long as
    /// the entry is not yet active.
    /// </summary>
    public bool IsAvailable { get { return Count >= Sum && Active == false; } }

    public int Type
    {
        get
        {
            return _data.type;
        }
    }

    public int BuffValue { get { return Cfg.CaptainGroupSkill.BuffRealValue(_data); } }

    public string Attribute { get { return _data.attribute; } }

    /// <summary>
    /// Config data and the captain list are fetched once here, while Count reads the live captain
    /// state on each access.
    /// </summary>
    public CaptainGroupSkillData(int id, int sid, int lv, bool active)
    {
        Sid = sid;
        _data = Cfg.CaptainGroupSkill.GetData(sid, lv);
        Active = active;
        captainList = Cfg.CaptainGroup.GetCaptainList(id);
    }
}

/// <summary>
/// Linear searches returning the first match, or null for a null list or no match.
/// </summary>
public static class DefaultCaptainGroupExtension
{
    public static P_CaptainGroupListData FindByGroupId(this List<P_CaptainGroupListData> list, int groudId)
    {
        if (list == null)
            return null;

        var total = list.Count;
        for (var i = 0; i < total; i++)
        {
            if (list[i].group_id == groudId)
            {
                return list[i];
            }
        }
        return null;
    }

    public static CaptainGroupSkillData FindBySkillId(this List<CaptainGroupSkillData> list, int skillId)
    {
        if (list == null)
            return null;

        var total = list.Count;
        for (var i = 0; i < total; i++)
        {
            if (list[i].Sid == skillId)
            {
                return list[i];
            }
        }
        return null;
    }

    public static CaptainGroupItemData FindByGroupId(this List<CaptainGroupItemData> list, int groudId)
    {
        if (list == null)
            return null;

        var total = list.Count;
        for (var i = 0; i < total; i++)
        {
            if (list[i].Id == groudId)
            {
                return list[i];
            }
        }
        return null;
    }
}
