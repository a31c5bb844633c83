/*
 * Holds the config tables for an event with map steps, areas, modules, monsters and reward tiers,
 * and answers lookups over them. Init must run first: it stores the tables, sorts several lists in
 * place and builds step-keyed indexes. Every lookup depends on that sorting, since most searches
 * stop at the first or last match in sorted order. Module cost and value are powers of two over a
 * combined quality-and-level rank taken from the equip table. The personal, box and boss reward
 * lookups walk their step-sorted lists until the map step or the player's score or attack count
 * stops them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataActivity2108
{
    private Dictionary<int, cfg_act_2108_area> _areaData;
    private List<cfg_act_2108_area_buff> _buffData;
    private List<cfg_act_2108_equip> _equipData;
    private List<cfg_act_2108_equip_suit> _suitData;
    private List<cfg_act_2108_monster> _monstData;
    private Dictionary<int, cfg_act_2108_task> _missionData;
    private List<cfg_act_2108_point_task> _pointTask;
    private List<cfg_act_2108_stargate_move> _starGateMoveCost;

    /// <summary>
    /// Maps each step to the distinct area ids opened at that step. Init fills it from the
    /// comma-separated open_area of each area record.
    /// </summary>
    private Dictionary<int, List<int>> _stepOpenArea = new Dictionary<int, List<int>>();
    /// <summary>
    /// Maps step to area id to buff. When two buff records name the same area in the same step, the
    /// one earlier in the list is kept.
    /// </summary>
    private Dictionary<int, Dictionary<int, cfg_act_2108_area_buff>> _stepAreaBuff = new Dictionary<int, Dictionary<int, cfg_act_2108_area_buff>>();
    /// <summary>
    /// Skill records grouped by id, holding every quality listed for that id, which GetModuleSkill
    /// searches.
    /// </summary>
    private Dictionary<int, List<cfg_act_2108_equip_skill>> _dicModuleSkill;
    public string WinRewards { get; private set; }
    public string LoseRewards { get; private set; }

    public int MaxModuleLv{get;private set; }
    public int MaxModuleQua{get;private set; }
    public int MinModuleQua { get; private set; }

    public int WorldPos
    {
        get { return 17; }
    }

    public Vector2 CircleRuinsCoord
    {
        get { return new Vector2(350, 250); }
    }

    public int ScoreTaskType
    {
        get { return (int)EnumDailyMissionType.CUR_ACTIVITY_BOSS_SCORE; }
    }

    public readonly int MAX_ACT_TILI = 24;
    public List<int> ModuleTypeList { get; private set; }

    private List<cfg_act_2108_box_reward> _listStateBoxReward;
    private List<cfg_act_2108_person_reward> _listPersonalReward;
    private List<cfg_act_2108_boss_reward> _listBossReward;

    /// <summary>
    /// Lowest point threshold of the earliest step, because Init sorts the box list by step and
    /// then point. The list must be non-empty.
    /// </summary>
    public int MinStateBoxNeedPoint
    {
        get
        {
            return _listStateBoxReward[0].point;
        }
    }

    /// <summary>
    /// Only the first row of rewards is read. The tables are stored by reference, and the suit,
    /// monster, box, personal and boss lists are sorted in place, so the caller's lists change
    /// order too.
    /// </summary>
    public void Init(Dictionary<int, cfg_act_2108_area> areaData, List<cfg_act_2108_area_buff> buffData, List<cfg_act_2108_equip> equipData, List<cfg_act_2108_equip_suit> suitData, List<cfg_act_2108_monster> monstData, Dictionary<int, cfg_act_2108_task> missionData, List<cfg_act_2108_reward> rewards, List<cfg_act_2108_point_task> pointTasks, List<cfg_act_2108_stargate_move> starGateMoveCost,List<cfg_act_2108_equip_skill> moduleSkill, List<cfg_act_2108_person_reward> personalReward, List<cfg_act_2108_box_reward> stateBoxReward,List<cfg_act_2108_boss_reward> bossReward)
    {
        _areaData = areaData;
        _buffData = buffData;
        _equipData = equipData;
        _suitData = suitData;
        _monstData = monstData;
        _missionData = missionData;
        this._pointTask = pointTasks;
        this._starGateMoveCost = starGateMoveCost;

        WinRewards = rewards[0].win_reward;
        LoseRewards = rewards[0].lose_reward;

        // Sorts descending by lv, then by qua, so GetSuitData meets the highest quality thresholds
        // first.
        _suitData.Sort((a, b) =>
        {
            if (a.lv != b.lv)
            {
                return b.lv.CompareTo(a.lv);
            }
            return b.qua.CompareTo(a.qua);
        });

        // Sorts descending by lv, then by step, so GetMonsterData finds the latest step that a map
        // step has reached.
        _monstData.Sort((a, b) =>
        {
            if(a.lv != b.lv)
            {
                return b.lv.CompareTo(a.lv);
            }
            return b.step.CompareTo(a.step);
        });

        foreach (KeyValuePair<int, cfg_act_2108_area> kv in _areaData)
        {
            cfg_act_2108_area data = kv.Value;
            // A step gets a key even when its open_area is empty, so GetOpenAreaByStep then
            // returns that empty list.
            if (!_stepOpenArea.ContainsKey(data.step))
            _stepOpenArea.Add(data.step, new List<int>());
            int[] open_area;
            if (!string.IsNullOrEmpty(data.open_area))
            {
                open_area = data.open_area.Split(',').Select(int.Parse).ToArray();
            }
            else
            {
                open_area = new int[0];
            }
            for (int i = 0; i < open_area.Length; i++)
            {
                if (!_stepOpenArea[data.step].Contains(open_area[i]))
                    _stepOpenArea[data.step].Add(open_area[i]);
            }
        }

        for (int i = 0; i < _buffData.Count; i++)
        {
            cfg_act_2108_area_buff data = _buffData[i];
            if (!_stepAreaBuff.ContainsKey(data.step))
                _stepAreaBuff.Add(data.step, new Dictionary<int, cfg_act_2108_area_buff>());
            // Each listed area id points at this buff unless an earlier record already claimed it
            // for the same step.
            int[] eff_area = data.eff_area.Split(',').Select(int.Parse).ToArray();
            for (int j = 0; j < eff_area.Length; j++)
            {
                Dictionary<int, cfg_act_2108_area_buff> dict = _stepAreaBuff[data.step];
                int type = eff_area[j];
                if (!dict.ContainsKey(type))
                {
                    dict.Add(type, data);
                }
            }
        }
        ModuleTypeList = new List<int>();
        // Starts high so the first real quality lowers it, while MaxModuleLv and MaxModuleQua
        // start at zero and rise. With an empty equip table MinModuleQua stays 100.
        MinModuleQua = 100;
        for (int i = 0; i < _equipData.Count; ++i)
        {
            cfg_act_2108_equip equip = _equipData[i];
            int type = equip.type;
            if (!ModuleTypeList.Contains(type))
            {
                ModuleTypeList.Add(type);
            }
            if(MaxModuleLv<equip.lv)
            {
                MaxModuleLv = equip.lv;
            }
            if(MaxModuleQua<equip.qua)
            {
                MaxModuleQua = equip.qua;
            }
            if(MinModuleQua>equip.qua)
            {
                MinModuleQua = equip.qua;
            }
        }

        _dicModuleSkill = new Dictionary<int, List<cfg_act_2108_equip_skill>>();
        for(int i=0;i<moduleSkill.Count;++i)
        {
            cfg_act_2108_equip_skill data = moduleSkill[i];
            if(!_dicModuleSkill.ContainsKey(data.id))
            {
                _dicModuleSkill.Add(data.id, new List<cfg_act_2108_equip_skill>());
            }
            _dicModuleSkill[data.id].Add(data);
        }
        // Sorts ascending by step, then point, then id. The score lookups depend on this order to
        // stop early.
        stateBoxReward.Sort((a, b) =>
         {
             if (a.step != b.step)
                 return a.step.CompareTo(b.step);
             if (a.point != b.point)
                 return a.point.CompareTo(b.point);
             return a.id.CompareTo(b.id);
         });
        _listStateBoxReward = stateBoxReward;

        // Sorts ascending by step, then lv, then id, so levels are walked from lowest upward
        // within each step.
        personalReward.Sort((a, b) =>
         {
             if (a.step != b.step)
                 return a.step.CompareTo(b.step);
             if (a.lv != b.lv)
                 return a.lv.CompareTo(b.lv);
             return a.id.CompareTo(b.id);
         });
        _listPersonalReward = personalReward;

        // Sorts ascending by step, boss_lv and id. GetBossRewards relies on each step's entries
        // sitting together.
        bossReward.Sort((a, b) =>
         {
             if (a.step != b.step)
                 return a.step.CompareTo(b.step);
             if (a.boss_lv != b.boss_lv)
                 return a.boss_lv.CompareTo(b.boss_lv);
             return a.id.CompareTo(b.id);
         });
        _listBossReward = bossReward;
    }

    /// <summary>
    /// Returns the first suit, in descending order, whose qua threshold the given quality meets.
    /// For thresholds 5, 3 and 1 at one level, qua 4 skips 5 and returns the 3 suit. Returns null
    /// when qua is below all of them.
    /// </summary>
    public cfg_act_2108_equip_suit GetSuitData(int qua)
    {
        for(int i=0;i<_suitData.Count;++i)
        {
            cfg_act_2108_equip_suit data = _suitData[i];
            if(qua>=data.qua)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches type and lv exactly and takes the first record whose step is not above mapStep. With
    /// records at steps 3 and 1 and mapStep 2, the step-1 record is returned.
    /// </summary>
    public cfg_act_2108_monster GetMonsterData(int type, int lv, int mapStep)
    {
        for(int i=0;i<_monstData.Count;++i)
        {
            cfg_act_2108_monster data = _monstData[i];
            if(data.type == type && data.lv == lv&&mapStep>=data.step)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the highest-quality skill of that id whose qua does not exceed the given one: for
    /// qualities 1, 3 and 5, qua 4 yields the 3 record. Returns null for an unknown id, or when
    /// every record's quality is higher.
    /// </summary>
    public cfg_act_2108_equip_skill GetModuleSkill(int id,int qua)
    {
        if(_dicModuleSkill.ContainsKey(id))
        {
            List<cfg_act_2108_equip_skill> list = _dicModuleSkill[id];
            cfg_act_2108_equip_skill result = null;
            for(int i=0;i<list.Count;++i)
            {
                cfg_act_2108_equip_skill data = list[i];
                if(data.qua<=qua)
                {
                    if(result==null||result.qua<data.qua)
                    {
                        result = data;
                    }
                }
            }
            return result;
        }

        return null;
    }

    /// <summary>
    /// For a known step it returns the stored list itself, so changes made by callers alter the
    /// index. Unknown steps get a new empty list.
    /// </summary>
    public List<int> GetOpenAreaByStep(int step)
    {
        if (_stepOpenArea.ContainsKey(step))
            return _stepOpenArea[step];
        return new List<int>();
    }

    public cfg_act_2108_area_buff GetAreaBuff(int step, int area)
    {
        if (!_stepAreaBuff.ContainsKey(step) || !_stepAreaBuff[step].ContainsKey(area))
            return null;
        return _stepAreaBuff[step][area];
    }

    /// <summary>
    /// Needs an exact type, level and quality match and throws otherwise. GetModuleIcon,
    /// GetModuleName and GetModuleDesc therefore throw for the same inputs.
    /// </summary>
    public cfg_act_2108_equip GetModuleData(int type,int lv,int qua)
    {
        for(int i=0;i<_equipData.Count;++i)
        {
            cfg_act_2108_equip data = _equipData[i];
            if(data.type==type&&data.lv==lv&&data.qua==qua)
            {
                return data;
            }
        }
        throw new Exception(string.Format("can't find 2081 module, type = {0}, lv = {1}, qua = {2}", type, lv,qua));
    }

    public Sprite GetModuleIcon(int type, int lv, int qua)
    {
         cfg_act_2108_equip data = GetModuleData(type, lv, qua);
        return JDResources.Load<Sprite>("Equip/" + data.icon);
    }
    
    /// <summary>
    /// Ranks a module as its quality tier above MinModuleQua times MaxModuleLv, plus its level,
    /// then takes a power of two. With MinModuleQua 1, MaxModuleLv 5, qua 2 and lv 3, the rank is 8
    /// and the cost is 256, which equals GetModuleValue at level 4.
    /// </summary>
    public int GetLvUpCost(int qua,int lv)
    {
        int value = (qua - MinModuleQua) * MaxModuleLv + lv;
        return (int)Mathf.Pow(2, value);
    }

    /// <summary>
    /// Uses the same rank as GetLvUpCost but returns half its result: qua 2 and lv 3 with the
    /// figures above give 2 to the 7th, which is 128.
    /// </summary>
    public int GetModuleValue(int qua, int lv)
    {
        int value = (qua - MinModuleQua) * MaxModuleLv + lv;
        return (int)Mathf.Pow(2, value - 1);
    }

    /// <summary>
    /// Sums GetModuleValue over the list; an empty list gives 0.
    /// </summary>
    public int GetModulesValue(List<P_2108ModuleInfo> list)
    {
        int result = 0;
        for(int i=0;i<list.Count;++i)
        {
            result += GetModuleValue(list[i].qua, list[i].lv);
        }
        return result;
    }

    /// <summary>
    /// True only at both the highest quality and the highest level seen in the equip table.
    /// </summary>
    public bool IsModuleMax(P_2108ModuleInfo info)
    {
        return info.qua == MaxModuleQua && info.lv == MaxModuleLv;
    }

    public string GetModuleName(P_2108ModuleInfo info)
    {
        cfg_act_2108_equip data = GetModuleData(info.type, info.lv, info.qua);
        return data.name;
    }

    public string GetModuleDesc(P_2108ModuleInfo info)
    {
        cfg_act_2108_equip data = GetModuleData(info.type, info.lv, info.qua);
        return data.attr_desc;
    }

    /// <summary>
    /// Wraps the suit text in a rich-text colour tag, or a localized fallback when no suit matches
    /// minQua.
    /// </summary>
    public string GetSuitDesc(int minQua)
    {
        cfg_act_2108_equip_suit data = GetSuitData(minQua);
        if(data == null)
        {
            return string.Format("<Color=#ffcc00>{0}</Color>", Lang.Get("无套装效果"));
        }
        return string.Format("<Color=#ffcc00>{0}</Color>", data.desc);
    }

    public List<cfg_act_2108_point_task> GetPointTasks()
    {
        return this._pointTask;
    }

    /// <summary>
    /// Steps 0 to 5 have names; any other value throws.
    /// </summary>
    public string GetStepName(int step)
    {
        switch (step)
        {
            case 0:
                return Lang.Get("准备阶段");
            case 1:
                return Lang.Get("第一阶段");
            case 2:
                return Lang.Get("第二阶段");
            case 3:
                return Lang.Get("第三阶段");
            case 4:
                return Lang.Get("第四阶段");
            case 5:
                return Lang.Get("结算期");
        }
        throw new Exception("can't find activity step = " + step);
    }

    public cfg_act_2108_task GetMissionData(int tid)
    {
        if (_missionData.ContainsKey(tid))
            return _missionData[tid];
        return null;
    }

    /// <summary>
    /// Takes the first stargate row whose area set holds the planet's area, parses its cost and
    /// returns the first item. Returns null when no row matches.
    /// </summary>
    public P_Item GetStarGateTeleportCost(int planetId)
    {
        int area = PlanetIdToActAreaId(planetId);
        for (int i = 0; i < _starGateMoveCost.Count; i++)
        {
            cfg_act_2108_stargate_move data = _starGateMoveCost[i];
            if (data.AreaSet.Contains(area))
            {
                return GlobalUtils.ParseItem(data.cost_item)[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Works like GetStarGateTeleportCost, but only rows whose left_times is 0 qualify.
    /// </summary>
    public P_Item GetStarGateMoveCost(int planetId)
    {
        int area = PlanetIdToActAreaId(planetId);
        for (int i = 0; i < _starGateMoveCost.Count; i++)
        {
            cfg_act_2108_stargate_move data = _starGateMoveCost[i];
            if (data.AreaSet.Contains(area) && data.left_times == 0)
            {
                return GlobalUtils.ParseItem(data.cost_item)[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Converts a planet into one of 25 act areas tiled 5 by 5 over its 100-by-100 zone. The zone
    /// origin is the area index divided by 5, and the area index modulo 5, each times 100. Each act
    /// area spans 20 units per axis, starting at 1. For example, offset (25, 47) falls in x cell 1
    /// and y cell 2, giving area 7 (x 21 to 40, y 41 to 60). Positions that match no cell, such as
    /// an offset of 0, return 0.
    /// </summary>
    private int PlanetIdToActAreaId(int planetId)
    {
        int areaIndex = WorldPositionCul.GetAreaIndex(planetId);
        int zoneX = (areaIndex / 5) * 100;
        int zoneY = (areaIndex % 5) * 100;
        for (int actArea = 0; actArea <= 24; ++actArea)
        {
            int startX = actArea / 5 * 20 + 1;
            int endX = startX + 19;
            int startY = actArea % 5 * 20 + 1;
            int endY = startY + 19;

            Vector2 v2 = WorldPositionCul.PlanetId_to_WorldPosV2(planetId);
            int posX = (int)v2.x - zoneX;
            int posY = (int)v2.y - zoneY;
            if (posX >= startX && posX <= endX && posY >= startY && posY <= endY)
            {
                return actArea;
            }
        }
        return 0;
    }

    /// <summary>
    /// Walks the step- and level-sorted list and keeps the last level whose step is reached and
    /// whose need point, after the tactic reduction, fits the score. Returns 0 if even the first
    /// entry fails.
    /// </summary>
    public int GetPersonalLvByScore(int mapStep,int score)
    {
        int lv = 0;
        for (int i = 0; i < _listPersonalReward.Count; i++)
        {
            cfg_act_2108_person_reward data = _listPersonalReward[i];
            int needPoint = GetNeedPointByPersonalLv(mapStep, data.lv);
            if (data.step > mapStep)
                break;
            if (needPoint > score)
                break;
            lv = data.lv;
        }
        return lv;
    }

    /// <summary>
    /// Uses the same walk as GetPersonalLvByScore and returns the parsed reward of the last level
    /// reached. When no level is reached, the empty string is parsed.
    /// </summary>
    public List<P_Item> GetPersonalRewardsByScore(int mapStep,int score)
    {
        string rewardStr = "";
        for (int i = 0; i < _listPersonalReward.Count; i++)
        {
            cfg_act_2108_person_reward data = _listPersonalReward[i];
            int needPoint = GetNeedPointByPersonalLv(mapStep, data.lv);
            if (data.step > mapStep)
                break;
            if (needPoint > score)
                break;
            rewardStr = data.reward;
        }
        return GlobalUtils.ParseItem(rewardStr).ToList();
    }

    /// <summary>
    /// Takes need_point from the last row of that level whose step is not above mapStep, so the
    /// latest reached step wins, or 0 if there is none. A studied reduction tactic scales it by its
    /// first attribute in ten-thousandths: 1000 points with count 2000 become 800.
    /// </summary>
    public int GetNeedPointByPersonalLv(int mapStep, int lv)
    {
        int point = 0;
        for (int i = 0; i < _listPersonalReward.Count; i++)
        {
            cfg_act_2108_person_reward data = _listPersonalReward[i];
            if (data.step <= mapStep && data.lv == lv)
                point = data.need_point;
        }
        int studyId = Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType((int)TacticAttrType.REDUCE_LV_UP_SCORE);
        if (studyId != 0)
        {
            List<P_Item> attrList = Cfg.StateTactic.GetStudyAttributes(studyId);
            point = (int)((1 - attrList[0].count / 10000f) * point);
        }
        return point;
    }

    /// <summary>
    /// Returns the rare_reward and reward of the last box reached, joined by a comma. Returns an
    /// empty string when the first box is out of reach.
    /// </summary>
    public string GetStateBoxRewardsByScore(int mapStep,int score)
    {
        string rewards = "";
        for(int i=0;i<_listStateBoxReward.Count;++i)
        {
            cfg_act_2108_box_reward data = _listStateBoxReward[i];
            if (data.step > mapStep)
                break;
            if (data.point > score)
                break;
            rewards = data.rare_reward + "," + data.reward;
        }
        return rewards;
    }

    /// <summary>
    /// While the result is still empty, each entry is taken without checking its step or attack
    /// count, so the first entry with a reward becomes the default. After that, entries replace it
    /// until a later step or a higher attack_boss_num stops the walk.
    /// </summary>
    public string GetBossRewardByAttackCount(int mapStep,int atkCount)
    {
      
        string result = "";
        for (int i=0;i<_listBossReward.Count;++i)
        {
            cfg_act_2108_boss_reward data = _listBossReward[i];
            if (string.IsNullOrEmpty(result))
            {
                result = data.reward;
                continue;
            }
            if (data.step > mapStep)
                break;
            if (data.attack_boss_num > atkCount)
                break;
            result = data.reward;
        }
        return result;
    }

    /// <summary>
    /// Returns only the entries of the highest step not above mapStep, because the list is cleared
    /// each time a higher step starts. With steps 0, 1 and 2 and mapStep 1, only the step-1 entries
    /// remain.
    /// </summary>
    public List<cfg_act_2108_boss_reward> GetBossRewards(int mapStep)
    {
        List<cfg_act_2108_boss_reward> result = new List<cfg_act_2108_boss_reward>();
        int curStep = 0;
        for(int i=0;i<_listBossReward.Count;++i)
        {
            cfg_act_2108_boss_reward data = _listBossReward[i];
            if (data.step > mapStep)
                break;
            if (data.step > curStep)
            {
                curStep = data.step;
                result.Clear();
            }
            result.Add(data);
        }
        return result;
    }
}
