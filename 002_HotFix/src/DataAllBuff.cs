/*
 * Wraps the buff table keyed by buff id. Lookups throw on unknown ids, and the helpers read buff
 * type, value format and the data_com redirect list. ChangeBuffs rewrites a raw buff map by
 * sending buffs that have a data_com entry to the ids listed there. GetBuffDesc formats a value
 * into the row's description. Init must run before any lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataAllBuff
{
    /// <summary>
    /// 基础的招募速度
    /// </summary>
    public const int BaseRecruitSpeed = 26;

    /// <summary>
    /// 星驱动器招募速度 (26+29)% = 1/2.26s = 44.24%/100s
    /// 150 = 1.5min 每2.26s招募一个 66.3个/min 3978/h
    /// </summary>
    public const int DeathStarRecruitSpeed = 29;

    private Dictionary<int, cfg_all_buff> _data;

    public Dictionary<int, cfg_all_buff> Data
    {
        get { return _data; }
    }

    public void Init(Dictionary<int, cfg_all_buff> data)
    {
        _data = data;
    }

    public cfg_all_buff GetData(int buffId)
    {
        if (_data.ContainsKey(buffId))
        {
            return _data[buffId];
        }

        throw new KeyNotFoundException("cannot find this buff type:" + buffId);
    }

    public BuffType GetBuffType(int buffId)
    {
        var buffType = GetData(buffId).buff_type;
        return (BuffType)buffType;
    }

    public bool IsValuePercent(int buffId)
    {
        return GetData(buffId).param_type == (int)ParamType.PercentValue;
    }

    /// <summary>
    /// A non-empty data_com marks a buff whose value ChangeBuffs redirects to other buff ids.
    /// </summary>
    public bool NeedChange(int buffId)
    {
        return !string.IsNullOrEmpty(GetData(buffId).data_com);
    }

    /// <summary>
    /// Buffs without data_com pass through, summed per id. Redirected ids 1 and 3 feed one pair
    /// (aValue, aLastValue), and ids 2 and 4 feed another. Once a pair's first value is positive
    /// and within 0.01 of its second, that value is added to every id in the data_com of the buff
    /// just processed, and the pair resets. Ids above 4 redirect their own value at once. Ids 1 to
    /// 4 whose pair never matches add nothing to the result.
    /// </summary>
    public Dictionary<int, float> ChangeBuffs(Dictionary<int, float> buffs)
    {
        float aLastValue = 0;
        float bLastValue = 0;

        float aValue = 0;
        float bValue = 0;

        var resultBuffs = new Dictionary<int, float>();
        foreach (var buff in buffs)
        {
            var buffId = buff.Key;
            var buffValue = buff.Value;
            if (NeedChange(buffId))
            {
                switch (buffId)
                {
                    case 1:
                        aValue += buffValue;
                        break;
                    case 2:
                        bValue += buffValue;
                        break;
                    case 3:
                        aLastValue += buffValue;
                        break;
                    case 4:
                        bLastValue += buffValue;
                        break;
                }

                // Example: {1: 0.2, 3: 0.2}, with data_com on both and "10,11" on id 3. After id
                // 1, aLastValue is still 0, so nothing is added. After id 3, both are 0.2, giving
                // {10: 0.2, 11: 0.2}. Which half arrives first follows the input dictionary's
                // enumeration order.
                if (aValue > 0 && Mathf.Abs(aValue - aLastValue) < 0.01f)
                {
                    // int.Parse throws on any non-numeric entry in data_com.
                    var resultCfgId = GetData(buffId).data_com.Split(',').Select(int.Parse).ToList();
                    var curValue = aValue;

                    for (int i = 0, iMax = resultCfgId.Count; i < iMax; i++)
                    {
                        var val = resultCfgId[i];
                        if (!resultBuffs.ContainsKey(val))
                        {
                            resultBuffs.Add(val, curValue);
                        }
                        else
                        {
                            resultBuffs[val] += curValue;
                        }
                    }

                    aValue = aLastValue = 0;
                }
                else if (bValue > 0 && (Mathf.Abs(bValue - bLastValue) < 0.01f))
                {
                    var resultCfgId = GetData(buffId).data_com.Split(',').Select(int.Parse).ToList();
                    var curValue = bValue;

                    for (int i = 0, iMax = resultCfgId.Count; i < iMax; i++)
                    {
                        var val = resultCfgId[i];
                        if (!resultBuffs.ContainsKey(val))
                        {
                            resultBuffs.Add(val, curValue);
                        }
                        else
                        {
                            resultBuffs[val] += curValue;
                        }
                    }

                    bValue = bLastValue = 0;
                }
                else if (buffId > 4)
                {
                    var resultCfgId = GetData(buffId).data_com.Split(',').Select(int.Parse).ToList();
                    var curValue = buffValue;

                    for (int i = 0, iMax = resultCfgId.Count; i < iMax; i++)
                    {
                        var val = resultCfgId[i];
                        if (!resultBuffs.ContainsKey(val))
                        {
                            resultBuffs.Add(val, curValue);
                        }
                        else
                        {
                            resultBuffs[val] += curValue;
                        }
                    }
                }
            }
            else
            {
                if (!resultBuffs.ContainsKey(buffId))
                {
                    resultBuffs.Add(buffId, buffValue);
                }
                else
                {
                    resultBuffs[buffId] += buffValue;
                }
            }
        }

        return resultBuffs;
    }

    /// <summary>
    /// Percent buffs are scaled by 100 and shown with at most one decimal, so 0.125 becomes
    /// "12.5%". Other values are cast to int, so 3.9 becomes "3". The result fills placeholder {0}
    /// of the row's desc.
    /// </summary>
    public string GetBuffDesc(int buffId, float value)
    {
        string valueStr;
        if (IsValuePercent(buffId))
        {
            valueStr = $"{(value * 100):0.#}%";
        }
        else
        {
            valueStr = ((int)value).ToString();
        }

        return string.Format(GetData(buffId).desc, valueStr);
    }
}
