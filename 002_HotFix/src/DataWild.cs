/*
 * Answers lookups on the wild table by scanning for the first row that matches a type and a level:
 * drop strings for pirates and wandering robots, produce time and harvest interval. When no row
 * matches, the string lookups give null and the number lookups give 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


public class DataWild
{
    public const int WILD_TYPE_PIRATE = 201; 
    public const int WILD_TYPE_WANDER_ROBOT = 811;
    private List<cfg_wild> _wildData;

    public void Init(List<cfg_wild> data)
    {
        _wildData = data;
    }
    /// <summary>
    /// 根据等级查询海盗单次掠夺获得道具组
    /// 格式如下 "dropId1,dropId2,dropId3,dropId4"
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public string GetPirateDropIds(int lv)
    {
        string dropItemStr = null;
        for (int i = 0; i < _wildData.Count; i++)
        {
            if (_wildData[i].w_type == DataWild.WILD_TYPE_PIRATE && _wildData[i].w_lv == lv)
            {
                dropItemStr = _wildData[i].w_one_get;
                break;
            }
        }

        // No matching row, or a row with an empty drop string, gives null rather than an empty
        // string.
        if (string.IsNullOrEmpty(dropItemStr))
        {
            return null;
        }
       
        // Each comma-separated entry keeps only the text before its first '|', so "101|5,102|3"
        // becomes "101,102".
        var strs = dropItemStr.Split(',').ToArray();
        var sb = new StringBuilder();
        for (var i = 0; i < strs.Length; i++)
        {
            sb.Append(strs[i].Split('|')[0]);
            if (i < strs.Length - 1)
            {
                sb.Append(",");
            }
        }

        return sb.ToString();
    }

    public string GetWanderRobotDropItemStr(int lv)
    {
        for (int i = 0; i < _wildData.Count; i++)
        {
            if (_wildData[i].w_type == WILD_TYPE_WANDER_ROBOT && _wildData[i].w_lv == lv)
            {
                
                // Unlike the pirate lookup, this returns the raw w_one_get string unparsed.
                return _wildData[i].w_one_get;
            }
        }

        return null;
    }
    
    /// <summary>
    /// 获取星球生产产量时间，例如海盗 金币每次增长单位时间
    /// </summary>
    /// <param name="landType"></param>
    /// <param name="lv"></param>
    /// <returns></returns>
    public int GetPlanetProduceTime(int landType, int lv)
    {
        for (int i = 0; i < _wildData.Count; i++)
        {
            if (_wildData[i].w_type == landType && _wildData[i].w_lv == lv)
            {
                // Returns update_ts unchanged, without the hour conversion that GetHarvestInterval
                // does.
                return _wildData[i].update_ts;
            }
        }

        return 0;
    }
    /// <summary>
    /// 获取星球产量间隔 小时
    /// </summary>
    /// <param name="landType"></param>
    /// <param name="lv"></param>
    /// <returns></returns>
    public int GetHarvestInterval(int landType, int lv)
    {
        for (int i = 0; i < _wildData.Count; i++)
        {
            if (_wildData[i].w_type == landType && _wildData[i].w_lv == lv)
            {
                // A stored 0 is reported as 2 hours. Otherwise update_ts is divided by 3600 with
                // integer division, so 7200 gives 2 and 5400 gives 1.
                if (_wildData[i].update_ts == 0)
                {
                    return 2;
                }
                return _wildData[i].update_ts / (60 * 60);
               
            }
        }

        return 0;
    }
}
