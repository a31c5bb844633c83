/*
 * Serves skill config from two tables: meta rows keyed by skill type, and level rows that Init
 * regroups by type and then level. Descriptions combine both, formatting the meta row's skill_desc
 * with the level row's buff divided by 100. Icons come from a fixed map of type to file name,
 * loaded through JDResources under "Skill/". GetNextUnlockSkill compares each meta row's need_ulv
 * with the player's current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataSkill
{
    /// <summary>
    /// Meta rows keyed by skill type.
    /// </summary>
    private Dictionary<int, cfg_skill> _metaData; // skill.bytes
    /// <summary>
    /// Level rows keyed by type and then lv, built by Init.
    /// </summary>
    private Dictionary<int, Dictionary<int, cfg_lv_skill>> _dataByType;
    /// <summary>
    /// One icon name per SkillType constant. A type missing from this map makes GetSkillIcon's
    /// indexer throw before any load happens.
    /// </summary>
    private static readonly Dictionary<int, string> _skillIconMap = new Dictionary<int, string> {
        {SkillType.Ship1Attack, "70001"},
        {SkillType.Ship1Defense, "70002"},
        {SkillType.Ship1Hp, "70003"},
        { SkillType.Ship2Attack, "70004"},
        {SkillType.Ship2Defense, "70005"},
        {SkillType.Ship2Hp, "70006"},
        { SkillType.Ship3Attack, "70007"},
        {SkillType.Ship3Defense, "70008"},
        {SkillType.Ship3Hp, "70009"},
        { SkillType.Ship4Attack, "70010"},
        {SkillType.Ship4Defense, "70011"},
        {SkillType.Ship4Hp, "70012"},
        { SkillType.Ship5Attack, "70013"},
        {SkillType.Ship5Defense, "70014"},
        {SkillType.Ship5Hp, "70015"}
    };

    /// <summary>
    /// skillLvData skill_lv.bytes, skillMetaData skill.bytes
    /// </summary>
    public void Init(List<cfg_lv_skill> data, Dictionary<int, cfg_skill> data2)
    {
        _metaData = data2;
        _dataByType = new Dictionary<int, Dictionary<int, cfg_lv_skill>>(16);
        for (int i = 0; i < data.Count; i++)
        {
            var item = data[i];
            var type = item.type;
            if (!_dataByType.ContainsKey(type))
                _dataByType.Add(type, new Dictionary<int, cfg_lv_skill>(256));
            // Add throws if the same lv appears twice for one type.
            _dataByType[type].Add(item.lv, item);
        }
    }

    public cfg_lv_skill GetData(int type, int lv)
    {
        _dataByType.TryGetValue(type, out var dataDict);
        if (dataDict == null)
        {
            throw new KeyNotFoundException("Can't find the skill data, wrong type, equipType = " + type);
        }

        dataDict.TryGetValue(lv, out cfg_lv_skill data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the skill data, type=" + type + ",wrong lv, lv = " + lv);
        }

        return data;
    }

    public string GetSkillDesc(int type, int lv)
    {
        // The buff is divided by 100 before formatting, so 1500 fills {0} as 15. Both lookups
        // throw when their key is missing.
        return string.Format(GetSkillMetaData(type).skill_desc, GetData(type, lv).buff / 100);
    }

    public string GetSkillName(int type)
    {
        return GetSkillMetaData(type).name;
    }

    /// <summary>
    /// 需要JDResource中的1019_skill
    /// </summary>
    public Sprite GetSkillIcon(int type, int lv)
    {
        // lv is not used; the icon depends only on type.
        var sprite = JDResources.Load<Sprite>("Skill/" + _skillIconMap[type]);

        if (sprite == null)
        {
            throw new Exception("Can't find the skill icon, skill type = " + type);
        }

        return sprite;
    }



    public cfg_skill GetSkillMetaData(int skillType)
    {
        // The indexer throws KeyNotFoundException for an unknown type.
        return _metaData[skillType];
    }

    /// <summary>
    /// get the skill_type which needed ulv most than current user level
    /// </summary>
    public cfg_skill GetNextUnlockSkill()
    {
        int curUserLevel = Uinfo.Instance.Player.Info.ulevel;
        cfg_skill nextUnlock = null;
        // Keeps the row with the smallest need_ulv above the player's level. On a tie the first
        // row seen stays. Returns null when every skill is already unlocked.
        foreach (var each in _metaData.Values)
        {
            if (each.need_ulv > curUserLevel)
            {
                if (nextUnlock == null || (each.need_ulv < nextUnlock.need_ulv))
                {
                    nextUnlock = each;
                }
            }
        }

        return nextUnlock;
    }
}

/// <summary>
/// Constants 1–15 in groups of three per ship, ordered attack, defense, hp. The value is (ship − 1)
/// × 3 + stat, so Ship3Defense = 2 × 3 + 2 = 8.
/// </summary>
public class SkillType
{
    public const int Ship1Attack = 1;
    public const int Ship1Defense = 2;
    public const int Ship1Hp = 3;
    public const int Ship2Attack = 4;
    public const int Ship2Defense = 5;
    public const int Ship2Hp = 6;
    public const int Ship3Attack = 7;
    public const int Ship3Defense = 8;
    public const int Ship3Hp = 9;
    public const int Ship4Attack = 10;
    public const int Ship4Defense = 11;
    public const int Ship4Hp = 12;
    public const int Ship5Attack = 13;
    public const int Ship5Defense = 14;
    public const int Ship5Hp = 15;
}
