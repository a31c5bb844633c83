/*
 * Builds a text summary of buff totals, grouped by buff type. GetAllBuff walks every buff id in
 * Cfg.Buff. For each id, GetBuffValueById adds up the contributions from the commander, the
 * captain group, technologies, buildings and item or server buffs, and the result is stored per
 * type in _dicBuffs. UpdateText then writes, into one reused StringBuilder, a coloured title for
 * each type, a description line for each visible buff and a blank line after each group. A buff is
 * visible only when its value is not near zero and its base type is 0 or reported as reformed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_MarkUpOutline : Dialog
{
    private readonly StringBuilder _builder = new StringBuilder();

    private Text _textDetail;

    /// <summary>
    /// Keyed by buff type and then by buff id. The dictionary is kept between refreshes and cleared
    /// at the start of each one.
    /// </summary>
    private Dictionary<BuffType, Dictionary<int, float>> _dicBuffs;

    public override DialogDestroyPattern DestroyPattern =>
        DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _textDetail = transform.Find<JDText>("Main/Scroll View/Viewport/TextDetail", isLanguageText: true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    public void OnShow()
    {
        Refresh();
    }

    private void Refresh()
    {
        GetAllBuff();
        UpdateText();
    }

    private void GetAllBuff()
    {
        if (_dicBuffs == null)
        {
            _dicBuffs = new Dictionary<BuffType, Dictionary<int, float>>();
        }
        _dicBuffs.Clear();
        // Every configured id is stored, even when its value is zero. Hiding those happens only
        // when the text is drawn.
        foreach (int key in Cfg.Buff.Data.Keys)
        {
            AddBuffToDictonary(key, GetBuffValueById(key));
        }
    }

    private float GetBuffValueById(int buffId)
    {
        cfg_all_buff data = Cfg.Buff.GetData(buffId);
        float buffValue = 0f;
        buffValue += Singleton<BuffInfo>.Instance.GetBuffById(data.commander_add);
        buffValue += Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(data.caption_add);
        if (!string.IsNullOrEmpty(data.tech_add))
        {
            // tech_add is a '|'-separated list of tech ids whose values are summed. int.Parse
            // throws if any piece is not a number.
            string[] techIds = data.tech_add.Split('|');
            foreach (string techIdText in techIds)
            {
                int techId = int.Parse(techIdText);
                // These four ids add the energy cost of a specific base type instead of a tech
                // value.
                if (techId == 38000)
                {
                    buffValue += Cfg.Soldier.GetErengyCost(BaseType.MainBase);
                }
                else if (techId == 1016000)
                {
                    buffValue += Cfg.Soldier.GetErengyCost(BaseType.Moon1);
                }
                else if (techId == 2016000)
                {
                    buffValue += Cfg.Soldier.GetErengyCost(BaseType.Moon2);
                }
                else if (techId == 3016000)
                {
                    buffValue += Cfg.Soldier.GetErengyCost(BaseType.DeadStar);
                }
                else
                {
                    // When param_type is 1 the tech value is scaled down, so 1500 adds 0.15. Any
                    // other param_type adds the value unchanged.
                    buffValue += Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / ((data.param_type == 1) ? 10000f : 1f);
                }
            }
        }
        int buildingLv = Uinfo.Instance.Building.GetBuildingLv(data.building_add);
        // Only the listed building ids add a level-based rate, scaled by 1/10000. Any other
        // building_add adds nothing.
        switch (data.building_add)
        {
            case 1040:
            case 2040:
            case 3040:
                buffValue += Cfg.BuildingFunc.GetMoonBuildingSpeedRate(buildingLv) / 10000f;
                break;
            case 1006:
            case 2006:
            case 3006:
                buffValue += Cfg.BuildingFunc.GetMoonTechSpeedRate(buildingLv) / 10000f;
                break;
            case 17:
            case 1017:
            case 2017:
            case 3017:
                buffValue += Cfg.BuildingFunc.GetSpeedBuff(buildingLv) / 10000f;
                break;
            case 13:
                buffValue += Cfg.BuildingFunc.GetEquipSpeedRate(buildingLv) / 10000f;
                break;
        }
        if (HaveItemBuffAddition(data))
        {
            // The item-buff branches are checked in order: recruit by id range, then speed-up,
            // then shield recovery. Only when none of these match is item_buff_add parsed as an
            // item buff id.
            if (IsRecruitBuff(data))
            {
                buffValue += Singleton<ServerBuffInfo>.Instance.GetBuffInfo(1002).value / 10000f;
            }
            else if (IsSpeedUpBuff(data))
            {
                // This doubles the multiplier instead of adding to it. For example, a total of 0.2
                // gives (1.2 × 2) − 1 = 1.4.
                buffValue = (1f + buffValue) * 2f - 1f;
            }
            else if (IsShieldRecoverBuff(data))
            {
                buffValue += Singleton<ServerBuffInfo>.Instance.GetBuffInfo(1003).value / 10000f;
            }
            else
            {
                int itemBuffId = int.Parse(data.item_buff_add);
                // The world buff is added only when the parsed id has an item-buff config entry.
                if (Cfg.ItemBuff.GetBuff(itemBuffId) != null)
                {
                    buffValue += Singleton<WorldBuffInfo>.Instance.GetBuffValueById(itemBuffId);
                }
            }
        }
        return buffValue;
    }

    private bool HaveItemBuffAddition(cfg_all_buff data)
    {
        return !string.IsNullOrEmpty(data.item_buff_add);
    }

    private bool IsRecruitBuff(cfg_all_buff data)
    {
        // Ids 26 to 29 inclusive.
        return data.id >= 26 && data.id <= 29;
    }

    private bool IsShieldRecoverBuff(cfg_all_buff data)
    {
        return data.commander_add == 2101;
    }

    private bool IsSpeedUpBuff(cfg_all_buff data)
    {
        return data.commander_add == 533;
    }

    private void AddBuffToDictonary(int buffId, float value)
    {
        BuffType buffType = Cfg.Buff.GetBuffType(buffId);
        // The inner dictionary for a type is created the first time a buff of that type is added.
        // Adding an id that is already present sums into its value.
        if (!_dicBuffs.ContainsKey(buffType))
        {
            _dicBuffs.Add(buffType, new Dictionary<int, float>());
        }
        Dictionary<int, float> dictionary = _dicBuffs[buffType];
        if (!dictionary.ContainsKey(buffId))
        {
            dictionary.Add(buffId, value);
            return;
        }
        dictionary[buffId] += value;
    }

    private void UpdateText()
    {
        // Setting Length to 0 empties the reused builder before the text is rebuilt.
        _builder.Length = 0;
        foreach (KeyValuePair<BuffType, Dictionary<int, float>> dicBuff in _dicBuffs)
        {
            // A group with no visible buff is skipped entirely, so no title is written with
            // nothing under it.
            if (!HaveValue(dicBuff.Value))
            {
                continue;
            }
            AddTitle(dicBuff.Key);
            foreach (KeyValuePair<int, float> item in dicBuff.Value)
            {
                if (CanShowBuff(item.Key, item.Value))
                {
                    AddLine(item.Key, item.Value);
                }
            }
            AddBlankLine();
        }
        _textDetail.text = _builder.ToString();
    }

    private bool HaveValue(Dictionary<int, float> typeBuffs)
    {
        foreach (KeyValuePair<int, float> typeBuff in typeBuffs)
        {
            if (CanShowBuff(typeBuff.Key, typeBuff.Value))
            {
                return true;
            }
        }
        return false;
    }

    private void AddTitle(BuffType type)
    {
        // A type that is not listed here still gets the newline but no title.
        switch (type)
        {
            case BuffType.Build:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("城建")));
                break;
            case BuffType.Tech:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("科研")));
                break;
            case BuffType.Arms:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("军备")));
                break;
            case BuffType.BattleBase:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("战斗主基地")));
                break;
            case BuffType.BattleMoon1:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("战斗行星")));
                break;
            case BuffType.BattleMoon2:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("战斗月球")));
                break;
            case BuffType.BattleMoon3:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("战斗死星")));
                break;
            case BuffType.Pirate:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("狩猎")));
                break;
            case BuffType.Others:
                _builder.Append(string.Format("<color=#00ccff>{0}</color>", Lang.Get("其他")));
                break;
        }
        _builder.Append("\n");
    }

    private void AddLine(int buffId, float buffValue)
    {
        _builder.AppendLine(Cfg.Buff.GetBuffDesc(buffId, buffValue));
    }

    private void AddBlankLine()
    {
        _builder.AppendLine();
    }

    private bool CanShowBuff(int buffId, float buffValue)
    {
        // The 0.0001 threshold treats tiny float leftovers as zero so they are not shown.
        if (Math.Abs(buffValue) > 0.0001)
        {
            int base_type = Cfg.Buff.GetData(buffId).base_type;
            // Base type 0 is always shown. Any other base type is shown only when WreckageInfo
            // reports it reformed.
            if (base_type == 0)
            {
                return true;
            }
            if (Singleton<WreckageInfo>.Instance.IsReformed(base_type))
            {
                return true;
            }
        }
        return false;
    }
}
