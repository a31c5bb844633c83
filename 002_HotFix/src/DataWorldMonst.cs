/*
 * Holds the monster table and parses its show_skills strings into skill lists, caching the parsed
 * list per ship id. Unknown ids give null from GetData, and lead to an empty name, an empty list
 * or false from the other methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DataWorldMonst
{
	private Dictionary<int, cfg_monst> _monst;
    private Dictionary<int,List<P_MonstSkill>> _monstSkills;
	public void Init(Dictionary<int, cfg_monst> monst) {
	    _monst = monst;
	}

    public cfg_monst GetData(int shipId) {
        if (!_monst.ContainsKey(shipId)) {
            return null;
        }
        return _monst[shipId];
    }

    public string GetMonstName(int shiId)
    {
        var monstData = GetData(shiId);
        if (monstData == null)
        {
            return "";
        }
        return monstData.name;
    }

    /// <summary>
    /// 获取怪物技能，用来远征面板显示
    /// </summary>
    /// <param name="shipId"></param>
    /// <returns></returns>
    public List<P_MonstSkill> GetMonstSkill(int shipId)
    {
        // Parsed lists are cached per ship id, and later calls return the same list object, so
        // changing a returned list changes the cache.
        if (_monstSkills == null)
        {
            _monstSkills = new Dictionary<int, List<P_MonstSkill>>();
        }
        var monstData = GetData(shipId);
        if (monstData == null || string.IsNullOrEmpty(monstData.show_skills))
        {
            // An unknown ship or an empty show_skills returns a fresh empty list, which is not
            // cached.
            return new List<P_MonstSkill>();
        }

        if (_monstSkills.ContainsKey(shipId))
        {
            return _monstSkills[shipId];
        }

        _monstSkills.Add(shipId,new List<P_MonstSkill>());
        P_MonstSkill item;
        // show_skills holds "sid|lv" pairs split by ';', so "3001|2;3002|1" gives two skills.
        foreach (var str in monstData.show_skills.Split(';').Select(str => str.Split('|')).ToArray())
        {
            item = new P_MonstSkill
            {
                sid = int.Parse(str[0]),
                lv= int.Parse(str[1])
            };
            _monstSkills[shipId].Add(item);
        }
        return _monstSkills[shipId];
    }

    public List<P_MonstSkill> ResolveMonstSkill(string showSkills)
    {
        var ret = new List<P_MonstSkill>(); 
        if (string.IsNullOrEmpty(showSkills))
        { 
            return ret;
        }
        
        P_MonstSkill item;
        // Uses the same format as GetMonstSkill, but builds a new list on each call without
        // caching.
        foreach (var str in showSkills.Split(';').Select(str => str.Split('|')).ToArray())
        {
            item = new P_MonstSkill
            {
                sid = int.Parse(str[0]),
                lv = int.Parse(str[1])
            };
            ret.Add(item);
        }

        return ret;
    }
    /// <summary>
    /// 识别战机是否是Boss
    /// </summary>
    /// <param name="shipid"></param>
    /// <returns></returns>
	public bool IsBoss(int shipid)
	{
	    var data = GetData(shipid);
        // Unknown ids are never bosses; otherwise the display text must contain "new_boss".
        if (data == null || !data.display.Contains("new_boss"))
	    {
	        return false;
	    }
	    return true;
	}

}

/// <summary>
/// 解析怪物技能
/// </summary>
public class P_MonstSkill
{
    /// <summary>
    /// Skill id and level parsed from one "sid|lv" pair.
    /// </summary>
    public int sid;
    public int lv;
}
