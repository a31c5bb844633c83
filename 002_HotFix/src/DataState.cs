/*
 * Holds the state and prosperity (glory) configuration tables passed to Init and answers lookups
 * against them. Init must run first. It splits level rows and build rows into a lobby set and a
 * season set, both keyed by level, and stores the glory tables as given. Every season-dependent
 * getter reads ServerStateList.SeasonActive at call time, so the same call can switch between the
 * two sets. Glory lookups combine the stored tables with the alliance's current glory level from
 * LeagueInfo. That level decides the build count limit and whether the boosted build rewards
 * apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DataState
{
    /// <summary>
    /// The outer key is the state level and the inner key is the build value of a cfg_state_build
    /// row; in-season and lobby rows are kept in separate maps.
    /// </summary>
    private Dictionary<int, Dictionary<int, cfg_state_build>> _dataInSeason, _dataOutSeason;
    private Dictionary<int, cfg_nation_prospers_lv> _gloryData;
    private List<cfg_nation_prospers_privilege> _gloryRightData;
    private Dictionary<int, cfg_nation_prospers_lv_mission> _gloryMissionData;
    private Dictionary<int, cfg_nation_prospers_build> _gloryBuildData;
    private List<cfg_lv_state> _lvData;
    private int _maxStateLvInSeason, _maxStateLvOutSeason;
    /// <summary>
    /// Maps a language code to its display name; GetLangName reads only from this map.
    /// </summary>
    public readonly Dictionary<string, string> LanguageNames = new Dictionary<string, string>()
    {
        {"zh", "简体中文"},
        {"en", "English"},
        {"vi", "Tiếng Việt"},
        {"id", "Indonesia"},
        {"ko", "한국어"},
        {"ja", "日本語"},
        {"zh-TW", "繁體中文"},
        {"th", "ภาษาไทย"},
        {"ms", "Malaysia"},
        {"ru", "Русский"},
        {"de", "Deutsch"},
        {"fr", "Français"},
        {"es", "Español"},
        {"pt-BR", "Português"},
        {"it", "Italiano"},
        {"ar", "العربية"},
        {"tr", "Türkçe"},
        {"pl", "Polski"}
    };

    /// <summary>
    /// Picks the season or lobby map on every read, so a reference held across a change of
    /// SeasonActive points at the other set.
    /// </summary>
    public Dictionary<int, Dictionary<int, cfg_state_build>> BuildData
    {
        get
        {
            if (Singleton<ServerStateList>.Instance.SeasonActive)
            {
                return _dataInSeason;
            }
            return _dataOutSeason;
        }
    }

    /// <summary>
    /// Chosen per read like BuildData; the two values are the bucket counts set in Init.
    /// </summary>
    public int MaxStateLv
    {
        get
        {
            if (Singleton<ServerStateList>.Instance.SeasonActive)
            {
                return _maxStateLvInSeason;
            }
            return _maxStateLvOutSeason;
        }
    }

    public int MaxGloryLv { get; private set; }

    public int MaxGloryBuildCount
    {
        get
        {
            if (Singleton<LeagueInfo>.Instance.GloryInfo == null)
            {
                // With no glory info the alliance gets no build slots at all.
                return 0;
            }
            // Starts at 8 when no privilege row applies. Rows are scanned in list order and each
            // match overwrites count, so the last matching row wins, not the one with the highest
            // lv. For example, rows (lv 2, param 10) then (lv 5, param 12) give 12 at glory level
            // 6 and 10 at level 3.
            int count = 8;
            int lv = Singleton<LeagueInfo>.Instance.GloryInfo.p_lv;
            for (int i = 0; i < _gloryRightData.Count; ++i)
            {
                var data = _gloryRightData[i];
                if (data.lv <= lv && data.func_type == 554)
                {
                    count = int.Parse(data.func_param);
                }
            }
            return count;
        }
    }

    public bool IsOpenBuildBuff
    {
        get
        {
            if (Singleton<LeagueInfo>.Instance.GloryInfo == null)
            {
                return false;
            }
            int lv = Singleton<LeagueInfo>.Instance.GloryInfo.p_lv;
            // True as soon as any row of type 555 has lv at or below the current glory level; this
            // picks between the normal and the _up build reward columns further down.
            for (int i = 0; i < _gloryRightData.Count; ++i)
            {
                var data = _gloryRightData[i];
                if (data.lv <= lv && data.func_type == 555)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public void Init(List<cfg_state_build> data, List<cfg_lv_state> lvData, Dictionary<int, cfg_nation_prospers_lv> gloryData, List<cfg_nation_prospers_privilege> gloryRightData, Dictionary<int, cfg_nation_prospers_lv_mission> gloryMissionData, Dictionary<int, cfg_nation_prospers_build> gloryBuildData)
    {
        _lvData = lvData;
        _gloryData = gloryData;
        _gloryRightData = gloryRightData;
        _gloryMissionData = gloryMissionData;
        _gloryBuildData = gloryBuildData;
        // Reads the entry keyed Count - 1, so that key must exist in gloryData or this throws.
        MaxGloryLv = _gloryData[_gloryData.Count - 1].lv;
        _maxStateLvInSeason = 0;
        _maxStateLvOutSeason = 0;
        _dataInSeason = new Dictionary<int, Dictionary<int, cfg_state_build>>();
        _dataOutSeason = new Dictionary<int, Dictionary<int, cfg_state_build>>();
        // Every level row gets a bucket. A level repeated within one season throws on Add.
        for (int i = 0; i < _lvData.Count; i++)
        {
            var lv = _lvData[i];
            // Rows whose season equals LVState.Lobby go to the lobby set; any other season value
            // goes to the season set.
            if (lv.season == (int)LVState.Lobby)
            {
                _dataOutSeason.Add(lv.lv, new Dictionary<int, cfg_state_build>());
            }
            else
            {
                _dataInSeason.Add(lv.lv, new Dictionary<int, cfg_state_build>());
            }
        }

        //国家繁荣度等级全表
        _gloryData = gloryData;
        MaxGloryLv = _gloryData[_gloryData.Count - 1].lv;

        // The max level is the bucket count, not the highest lv value. Ten lobby rows give 10.
        _maxStateLvOutSeason = _dataOutSeason.Count;
        _maxStateLvInSeason = _dataInSeason.Count;

        // Each build row lands in the bucket for its lv. A lv with no level row throws
        // KeyNotFoundException, and a build value repeated within one level throws on Add.
        for (int i = 0; i < data.Count; ++i)
        {
            var d = data[i];
            if (d.season == (int)LVState.Lobby)
            {
                _dataOutSeason[d.lv].Add(d.build, d);
            }
            else
            {
                _dataInSeason[d.lv].Add(d.build, d);
            }
        }
    }

    /// <summary>
    /// Returns null when the state level has no bucket in the current set, but throws when the
    /// level exists and count is missing.
    /// </summary>
    public cfg_state_build GetData(int stateLv, int count)
    {
        Dictionary<int, cfg_state_build> lvData;
        BuildData.TryGetValue(stateLv, out lvData);
        if (lvData == null)
        {
            return null;
        }

        lvData.TryGetValue(count, out var data);
        if (data == null)
        {
            throw new KeyNotFoundException("Undefined state build count: " + count);
        }

        return data;
    }

    /// <summary>
    /// Returns a running total, not a per-level step: it sums the exp of every current-set row with
    /// lv up to currentLv. For example, rows lv1 exp 100 and lv2 exp 200 give 300 for currentLv 2.
    /// </summary>
    public int GetLvUpNeedExp(int currentLv)
    {
        int sum = 0;
        if (currentLv == MaxStateLv)
        {
            return 0;
        }

        int inOrOutSeason = Singleton<ServerStateList>.Instance.SeasonActive ? (int)LVState.Season : (int)LVState.Lobby;
        for (int i = 0; i < _lvData.Count; i++)
        {
            var lvdata = _lvData[i];
            if (lvdata.lv <= currentLv && lvdata.season == inOrOutSeason)
            {
                sum += lvdata.exp;
            }
        }
        return sum;
    }

    public Sprite GetStateCoinSprite(int state)
    {
        // Only the three listed states have a coin icon; any other value throws.
        switch (state)
        {
            case (int)State.Ambrosia:
                return JDResources.Load<Sprite>("Item/20085");
            case (int)State.Gehenna:
                return JDResources.Load<Sprite>("Item/20086");
            case (int)State.Olympus:
                return JDResources.Load<Sprite>("Item/20087");
            default:
                throw new ArgumentOutOfRangeException($"Can't find state coin icon for state = {state}");
        }
    }

    /// <summary>
    /// 获取等级数据
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public cfg_lv_state GetStateLvData(int lv)
    {
        // The first row matching both lv and the current season wins. No match throws, and
        // GetMaxPopulation and IsLeagueNeedGradeUp pass that exception on.
        cfg_lv_state data = null;
        int inOrOutSeason = Singleton<ServerStateList>.Instance.SeasonActive ? (int)LVState.Season : (int)LVState.Lobby;
        for (int i = 0; i < _lvData.Count; i++)
        {
            var lvdata = _lvData[i];
            if (lvdata.lv == lv && lvdata.season == inOrOutSeason)
            {
                data = lvdata;
                break;
            }
        }
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_lv_state, lv = " + lv);
        }
        return data;
    }

    /// <summary>
    /// 根据等级获取人口上限
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public int GetMaxPopulation(int lv)
    {
        return GetStateLvData(lv).population;
    }

    /// <summary>
    /// 国家等级是否提供繁荣度任务
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public bool IsLeagueNeedGradeUp(int lv)
    {
        var r = GetStateLvData(lv);
        return !string.IsNullOrEmpty(r.mission_castle);
    }

    /// <summary>
    /// Builds the progress text for a state level's mission. mission_castle is split on commas and
    /// only its first one or two entries are shown. The progress number is green when the need is
    /// met and red otherwise. Returns null when the level has no mission.
    /// </summary>
    public string GetLeagueGradeUpDesc(int lv)
    {
        //临时取的配置（1级任务)
        if (lv == 0)
        {
            // Level 0 skips GetStateLvData and shows fixed text with the bag count of item 500103.
            var area = Singleton<BagInfo>.Instance.GetItemCount(500103);
            return Lang.Get("联盟首次攻占任意原归属海盗的1颗1、2级星球并缴纳一枚{0}（{1}/1）", Cfg.Item.GetItemName(500103), $"<Color=#00ff33>{area}</Color>");
        }
        var data = GetStateLvData(lv);
        var mission = data.mission_castle;
        if (string.IsNullOrEmpty(mission))
        {
            return null;
        }
        var missions = mission.Split(',');
        // Without next_need_item, progress is the alliance's mission planet count against
        // need_count.
        if (string.IsNullOrEmpty(data.next_need_item))
        {
            if (missions.Length == 1)
            {
                int her = Singleton<LeagueInfo>.Instance.GetMissionPlanetCount();
                string c1 = her >= data.need_count ? "00FF33FF" : "FF0000FF";
                return Lang.Get("接到任务后，联盟攻占{0}颗{1}级星({2}/{0})", data.need_count, missions[0], $"<color=#{c1}>{her}</color>");
            }
            else
            {
                int her1 = Singleton<LeagueInfo>.Instance.GetMissionPlanetCount();
                string c11 = her1 >= data.need_count ? "00FF33FF" : "FF0000FF";
                return Lang.Get("接到任务后，联盟攻占{0}颗{1}、{2}级星({3}/{0})", data.need_count, missions[0], missions[1], $"<color=#{c11}>{her1}</color>");
            }
        }
        // With next_need_item, progress is the bag count of the first parsed item against that
        // item's own count, not need_count.
        var item = GlobalUtils.ParseItem(data.next_need_item)[0];
        if (missions.Length == 1)
        {
            var haveItemNum = Singleton<BagInfo>.Instance.GetItemCount(item.id);
            string c1 = haveItemNum >= item.count ? "00FF33FF" : "FF0000FF";
            return Lang.Get("接到任务后，联盟攻占{0}颗{1}级星并提交{2}枚{3}({4}/{2})", data.need_count, missions[0], item.count, Cfg.Item.GetItemName(item.id), $"<color=#{c1}>{haveItemNum}</color>");
        }
        else
        {
            var haveItemNum = Singleton<BagInfo>.Instance.GetItemCount(item.id);
            string c1 = haveItemNum >= item.count ? "00FF33FF" : "FF0000FF";
            return Lang.Get("接到任务后，联盟攻占{0}颗{1}、{2}级星并提交{3}枚{4}({5}/{3})", data.need_count, missions[0], missions[1], item.count, Cfg.Item.GetItemName(item.id), $"<color=#{c1}>{haveItemNum}</color>");
        }
    }

    public string GetLangName(string code)
    {
        // An unknown code throws instead of returning a fallback name.
        if (!LanguageNames.ContainsKey(code))
        {
            throw new AccessViolationException("can't find the language code: " + code);
        }
        return LanguageNames[code];
    }

    #region 繁荣度
    /// <summary>
    /// A glory level missing from the table counts as 0, which also feeds the span sums in
    /// GetGloryExpDirectionPercent for levels below the table.
    /// </summary>
    private int NeedGlory(int lv)
    {
        if (_gloryData.ContainsKey(lv))
        {
            return _gloryData[lv].need_prospers;
        }
        return 0;
    }

    public float GetGloryExpPercent(int lv, int gloryExp)
    {
        return (float)gloryExp / NeedGlory(lv);
    }

    /// <summary>
    /// Fills the slider segment for sliderLv. The second half of level sliderLv - 1 maps to 0 to
    /// 0.5, and the first half of level sliderLv maps to 0.5 to 1. Levels already passed, or the
    /// max level reached, give 1; a current level more than one below gives 0.
    /// </summary>
    public float GetGloryExpDirectionPercent(int curLv, int sliderLv, int gloryExp)
    {
        if (curLv > sliderLv || (curLv == sliderLv && sliderLv == MaxGloryLv))
        {
            return 1f;
        }
        else
        {
            if (curLv < sliderLv - 1)
            {
                return 0f;
            }
            // Example with NeedGlory 100, 300 and 700 for sliderLv - 2, sliderLv - 1 and sliderLv:
            // lvSpan is 200 and nextLvSpan is 400. With exp 250, expIntoLv is 150, the ratio is
            // 0.75 and the result is 0.25.
            int lvSpan = NeedGlory(sliderLv - 1) - NeedGlory(sliderLv - 2);
            int nextLvSpan = NeedGlory(sliderLv) - NeedGlory(sliderLv - 1);
            int expIntoLv = gloryExp - NeedGlory(sliderLv - 2);
            float result;
            if (expIntoLv < lvSpan)
            {
                result = (float)expIntoLv / lvSpan;
                result = result > 0.5f ? result - 0.5f : 0f;
                return result;
            }
            else
            {
                // Continuing the example, exp 400 gives (300 - 200) / 400 + 0.5 = 0.75, and exp
                // 500 reaches 1.0, which is also the cap.
                result = (float)(expIntoLv - lvSpan) / nextLvSpan + 0.5f;
                result = result > 1 ? 1 : result;
                return result;
            }
        }
    }

    public string GetGloryExpPercentText(int lv, int gloryExp)
    {
        // At the max level the denominator shows ∞ instead of a requirement.
        if (lv == MaxGloryLv)
        {
            return string.Format("{0}/{1}", gloryExp, "∞");
        }
        else
        {
            return string.Format("{0}/{1}", gloryExp, NeedGlory(lv));
        }
    }

    public int GetNeedGloryToLvUp(int lv, int gloryExp)
    {
        int ne = NeedGlory(lv);
        // Returns 0 at the max level; otherwise the remaining amount, which goes negative once
        // gloryExp passes the requirement.
        if (lv == MaxGloryLv)
        {
            return 0;
        }
        return ne - gloryExp;
    }
    
    /// <summary>
    /// Shared buffer for GetGloryRightText, emptied at the start of each call.
    /// </summary>
    StringBuilder _sb = new StringBuilder();
    public string GetGloryRightText(int plv)
    {
        _sb.Length = 0;
        // Joins the desc of every privilege row whose lv equals plv exactly, each followed by a
        // newline; rows of lower levels are not included. No match returns the localized default
        // text.
        for (int i = 0; i < _gloryRightData.Count; i++)
        {
            var d = _gloryRightData[i];
            if (d.lv == plv)
            {
                _sb.Append(d.desc);
                _sb.Append("\n");
            }
        }
        if (_sb.Length == 0)
        {
            return Lang.Get("进行国家建设，提高繁荣度等级，解锁国家特权");
        }
        else
        {
            return _sb.ToString();
        }
    }

    /// <summary>
    /// Unlike GetStateLvData, a missing plv here and in the next two methods gives null, a
    /// localized placeholder or 0 instead of throwing.
    /// </summary>
    public cfg_nation_prospers_lv_mission GetGloryMissionData(int plv)
    {
        if (!_gloryMissionData.ContainsKey(plv))
        {
            return null;
        }

        return _gloryMissionData[plv];
    }

    public string GetGloryMissionText(int plv)
    {
        if (!_gloryMissionData.ContainsKey(plv))
        {
            return Lang.Get("无");
        }
        return _gloryMissionData[plv].mission_desc;
    }

    public int GetGloryMissionId(int plv)
    {
        if (!_gloryMissionData.ContainsKey(plv))
        {
            return 0;
        }
        return _gloryMissionData[plv].tid;
    }

    public string GetGloryBuildCostItem(int bcount)
    {
        // A missing bcount returns an empty string rather than null.
        if (!_gloryBuildData.ContainsKey(bcount))
        {
            return "";
        }
        return _gloryBuildData[bcount].need_items;
    }

    public List<P_Item> GetGloryBuildRewardItem(int bcount)
    {
        if (!_gloryBuildData.ContainsKey(bcount))
        {
            return null;
        }
        // ToList gives a new list, so an extra entry with id 50018 carrying the glory amount can
        // be appended. IsOpenBuildBuff picks the _up columns for both the items and the glory.
        List<P_Item> result = null;
        if (IsOpenBuildBuff)
        {
            result = GlobalUtils.ParseItem(_gloryBuildData[bcount].reward_items_up).ToList();
            result.Add(new P_Item { id = 50018, count = _gloryBuildData[bcount].reward_prospers_up });
        }
        else
        {
            result = GlobalUtils.ParseItem(_gloryBuildData[bcount].reward_items).ToList();
            result.Add(new P_Item { id = 50018, count = _gloryBuildData[bcount].reward_prospers });
        }
        return result;
    }

    public int GetGloryBuildRewardGlory(int bcount)
    {
        if (!_gloryBuildData.ContainsKey(bcount))
        {
            return 0;
        }
        // Uses the same buff switch as GetGloryBuildRewardItem, so this amount matches the 50018
        // entry built there.
        if (!IsOpenBuildBuff)
        {
            return _gloryBuildData[bcount].reward_prospers;
        }
        return _gloryBuildData[bcount].reward_prospers_up;
    }
    #endregion
}
