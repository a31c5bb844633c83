/*
 * Indexes the box reward table into two nested lookups, one per gift kind, keyed first by step and
 * then by lv, and answers reward queries against them. Init must run before either GetGiftReward
 * overload, because it stores the table and builds both lookups through InitData and
 * DataOperation. The field dictionaries are created once and are not cleared. The three-argument
 * overload reuses the step lookup of the two-argument one and then picks a single entry by lv.
 */
using System;
using System.Collections.Generic;

public class DataActivity2060
{
    private Dictionary<int, cfg_act_2060_box> _rewardData2060;
 
    private Dictionary<int, Dictionary<int, cfg_act_2060_box>> _celebrationStepLvDic = new Dictionary<int, Dictionary<int, cfg_act_2060_box>>();
    private Dictionary<int, Dictionary<int, cfg_act_2060_box>> _carnivalStepLvDic = new Dictionary<int, Dictionary<int, cfg_act_2060_box>>();

    public void Init(Dictionary<int, cfg_act_2060_box> data)
    {
        _rewardData2060 = data;
        InitData();
    }

    private void InitData()
    {
        foreach (var v in _rewardData2060.Values)
        {
            // Rows with type 0 go to the celebration lookup and rows with type 1 to the carnival
            // lookup. Any other type aborts Init with an exception, and rows read before it stay
            // indexed.
            switch (v.type)
            {
                case 0:
                    DataOperation(_celebrationStepLvDic, v);
                    break;
                case 1:
                    DataOperation(_carnivalStepLvDic, v);
                    break;
                default:
                    throw new Exception("find not type ,please check Type: " + v.type);
            }
        }
    }

    /// <summary>
    /// Groups a row under its step and creates the inner lv dictionary the first time that step
    /// appears. A second row with the same step and lv makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    private void DataOperation(Dictionary<int, Dictionary<int, cfg_act_2060_box>> dic, cfg_act_2060_box data)
    {
        if (dic.ContainsKey(data.step))
        {
            dic[data.step].Add(data.lv, data);
        }
        else
        {
            var stepDic = new Dictionary<int, cfg_act_2060_box>();
            stepDic.Add(data.lv, data);
            dic.Add(data.step, stepDic);
        }
    }

    public Dictionary<int, cfg_act_2060_box> GetGiftReward(Act_GiftsType actType, int step)
    {
        Dictionary<int, Dictionary<int, cfg_act_2060_box>> dic;
        switch (actType)
        {
            case Act_GiftsType.CelebrationGift:
                dic = _celebrationStepLvDic;
                break;
            case Act_GiftsType.CarnivalGift:
                dic = _carnivalStepLvDic;
                break;
            default:
                throw new Exception("find not type ,please check Type: " + actType);
        }

        if (dic == null)
        {
            throw new Exception("find not act_2060_dic ,please check Type: " + actType);
        }

        var stepList = new List<int>(dic.Keys);
        // Sorts steps from highest to lowest, so the first step not above the request is the
        // largest step reached. Example: steps 1, 5 and 10 with step 7 give the order 10, 5, 1 and
        // return the step-5 rewards.
        stepList.Sort((a, b) => b - a);
        for (int i = 0; i < stepList.Count; i++)
        {
            if (step >= stepList[i])
            {
                return dic[stepList[i]];
            }
        }

        // No configured step is at or below the request, for instance step 0 with steps 1, 5 and
        // 10. The rewards of the lowest step are returned instead of failing.
        var min = stepList[stepList.Count - 1];

        return dic[min];
    }

    public cfg_act_2060_box GetGiftReward(Act_GiftsType actType, int step, int lv)
    {
        cfg_act_2060_box giftData;
        var stepDic = GetGiftReward(actType, step);
        // TryGetValue leaves giftData null when lv is missing, and the check below turns that into
        // KeyNotFoundException.
        stepDic.TryGetValue(lv, out giftData);
        if (giftData == null)
        {
            throw new KeyNotFoundException("cfg_act_2060_box find no lv =" + lv);
        }

        return giftData;
    }


}
