/*
 * Indexes national tactic study rows and works out where each tactic type sits on a study board.
 * Init must run before any getter. It groups rows by type and by required glory level. It then
 * walks glory levels from the highest down to 1, giving each type a slot from 1 to 6 and tracking
 * prerequisite links that still cross lower levels. Last, it records which slots those links cross
 * at each level, which IsStudyPosOccupied and GetMaxLineSlotCount report; the produce getters read
 * a separate product table matched on product_by.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

public class DataStateTactic
{
    /// <summary>
    /// Keyed by study id; GetStudyData and the other id lookups throw KeyNotFoundException for an
    /// id missing here.
    /// </summary>
    private Dictionary<int, cfg_nation_tactical> _studyData;
    private List<cfg_nation_tactical_product> _productData;

    private Dictionary<int, int> _studyTypeMaxLv; // <type, maxlv>
    private Dictionary<int, List<cfg_nation_tactical>> _studyListByGloryLv; // <gloryLv, studyList>
    private Dictionary<int, List<cfg_nation_tactical>> _studyListByType; //<type, list>
    private Dictionary<int, int> _studyListTypeCountByLv; // <gloryLv, typeCount>

    /// <summary>
    /// One slot per type across all glory levels: slots 1..3 and 4..6 pair up by an offset of 3,
    /// and later placement steps skip a type that already has a slot.
    /// </summary>
    private Dictionary<int, int> _tacticPosInStudy; //<type, 位置>
    /// <summary>
    /// Rows with a positive need_pre_id, gathered during placement and later turned into link
    /// occupancy.
    /// </summary>
    private List<cfg_nation_tactical> _needPreIdData;
    /// <summary>
    /// Scratch set reused by GetTacticTypeCount; it is cleared on each call, so its contents only
    /// mean something during that call.
    /// </summary>
    private HashSet<int> _tacticTypes = new HashSet<int>();
    private Dictionary<int, int> _maxLineSlotCountByGloryLv;
    /// <summary>
    /// Filled only at the end of Init, from _needPreIdData.
    /// </summary>
    private Dictionary<int, List<int>> _linkLineOccupyPos; // <gloryLv, occupyPos>

    public void Init(Dictionary<int, cfg_nation_tactical> studyData, List<cfg_nation_tactical_product> productData)
    {
        _studyData = studyData;
        _productData = productData;

        #region handle
        _studyTypeMaxLv = new Dictionary<int, int>();
        _studyListByGloryLv = new Dictionary<int, List<cfg_nation_tactical>>();
        _studyListByType = new Dictionary<int, List<cfg_nation_tactical>>();

        foreach (var item in _studyData)
        {
            var data = item.Value;
            // 添加最大等级字典
            if (!_studyTypeMaxLv.ContainsKey(data.type))
                _studyTypeMaxLv.Add(data.type, data.lv);
            else if (_studyTypeMaxLv[data.type] < data.lv)
                _studyTypeMaxLv[data.type] = data.lv;

            // 添加需要光荣等级到列表
            if (!_studyListByGloryLv.ContainsKey(data.need_prospers_lv))
                _studyListByGloryLv.Add(data.need_prospers_lv, new List<cfg_nation_tactical>());
            _studyListByGloryLv[data.need_prospers_lv].Add(data);

            // 按照类型分表
            if (!_studyListByType.ContainsKey(data.type))
                _studyListByType.Add(data.type, new List<cfg_nation_tactical>());
            _studyListByType[data.type].Add(data);
        }
        // 排序 1: 按照光荣等级排序; 2: 按照类型排序; 3: 按照等级排序;
        foreach (var item in _studyListByGloryLv)
        {
            // Ordering by type then lv means the placement loop meets each type's lowest-level row
            // first and lists types in ascending order.
            item.Value.Sort((a, b) =>
            {
                if (a.type != b.type)
                    return a.type.CompareTo(b.type);
                return a.lv.CompareTo(b.lv);
            });
        }
        foreach (var item in _studyListByType)
        {
            item.Value.Sort((a, b) =>
            {
                return a.lv.CompareTo(b.lv);
            });
        }
        // 计算每一等级的连线类型数
        _studyListTypeCountByLv = new Dictionary<int, int>();
        foreach (var item in _studyListByGloryLv)
        {
            _studyListTypeCountByLv.Add(item.Key, GetTacticTypeCount(item.Value));
        }

        // 读取光荣等级的战术位置
        _maxLineSlotCountByGloryLv = new Dictionary<int, int>();
        // Pending links: the key is the type of a prerequisite study below its dependant, and the
        // value is that study's id. An entry stays while the link still crosses the levels being
        // walked, and each one removes a slot from the three usable in the 1..3 row.
        var occupyCountAll = new Dictionary<int, int>();
        _tacticPosInStudy = new Dictionary<int, int>();
        _needPreIdData = new List<cfg_nation_tactical>();
        // Walking downward lets a dependant register its link before the level holding the
        // prerequisite is reached. Each level 1..Cfg.State.MaxGloryLv needs at least one row, or
        // the indexer on the next line throws KeyNotFoundException.
        for (int i = Cfg.State.MaxGloryLv; i >= 1; i--)
        {
            var curLvTactics = _studyListByGloryLv[i];
            var curTypes = new List<int>();
            var curPreTypes = new List<int>();
            var preTypeInfo = new Dictionary<int, int>(); // <type, pre tactical id>
            var needPreTypes = new List<int>();
            for (int j = 0; j < curLvTactics.Count; j++)
            {
                var curCfg = curLvTactics[j];
                // Only the first row of each type at this level, its lowest lv after the sort, is
                // checked below.
                if (curTypes.Contains(curCfg.type)) continue;
                curTypes.Add(curCfg.type);
                // A type ends a pending link here when its first row is itself the pending
                // prerequisite id.
                if (occupyCountAll.Count > 0)
                {
                    var occupyKeys = occupyCountAll.Values.ToList();
                    for (int k = 0; k < occupyKeys.Count; k++)
                    {
                        var preId = occupyKeys[k];
                        var pre = GetStudyData(preId);
                        if (curCfg.id == preId)
                        {
                            curPreTypes.Add(curCfg.type);
                        }
                    }
                }

                // A positive need_pre_id starts a link down to the prerequisite's lower level.
                if (curCfg.need_pre_id > 0)
                {
                    preTypeInfo.Add(curCfg.type, curCfg.need_pre_id);
                    _needPreIdData.Add(curCfg);
                }

                // Types with a non-empty condition are later placed from the high slots downward.
                if (!string.IsNullOrEmpty(curCfg.condition))
                    needPreTypes.Add(curCfg.type);
            }

            var maxCount2 = curPreTypes.Count;
            var noPreCount = occupyCountAll.Count - maxCount2;
            var preRelationCount = preTypeInfo.Count;

            var tempSet = new HashSet<int>();
            // noPreCount counts links that only pass through this level. For example, two pending
            // links with one ending here give noPreCount 1 and maxCount 2, so slots 3 and 6 are
            // skipped at this level.
            var maxCount = 3 - noPreCount;
            _maxLineSlotCountByGloryLv.Add(i, maxCount);

            // Types that end a link take the top of the usable range. With maxCount 3, the first
            // gets slot 6 when the level has at least 6 types, otherwise slot 3, and each later
            // one steps down by one.
            for (int j = 0; j < curPreTypes.Count; j++)
            {
                var match = curPreTypes[j];
                int tempPos;
                if (curTypes.Count >= maxCount * 2 - j)
                {
                    tempPos = maxCount * 2 - j;
                }
                else
                {
                    tempPos = maxCount - j;
                }
                // The link ends here, so it no longer occupies lower levels.
                occupyCountAll.Remove(match);
                tempSet.Add(tempPos);
                _tacticPosInStudy.Add(match, tempPos);
            }

            var continueIndex = 0;
            // The key is a type at this level and the value its prerequisite id. The
            // prerequisite's type becomes pending, and Add throws ArgumentException if that type
            // is already pending.
            foreach (var item in preTypeInfo)
            {
                var id = item.Key;
                occupyCountAll.Add(GetStudyData(item.Value).type, item.Value);
                if (!_tacticPosInStudy.ContainsKey(id))
                {
                    // Unplaced link-starting types fill the 1..3 row downward below the
                    // link-ending count; with maxCount 3 and one ending type they get 2, then 1.
                    var tempPos = maxCount - curPreTypes.Count - continueIndex;
                    continueIndex += 1;
                    tempSet.Add(tempPos);
                    _tacticPosInStudy.Add(id, tempPos);
                }
            }

            for (int j = 0; j < needPreTypes.Count; j++)
            {
                var match = needPreTypes[j];
                if (!_tacticPosInStudy.ContainsKey(match))
                {
                    // Scans from 6 down, skipping slots above maxCount in each row of three, and
                    // takes the first slot not yet used at this level.
                    for (int pos = 6; pos >= 1; pos--)
                    {
                        if (pos > maxCount && pos <= 3) continue;
                        if (pos > maxCount + 3 && pos <= 6) continue;
                        if (!tempSet.Contains(pos))
                        {
                            tempSet.Add(pos);
                            _tacticPosInStudy.Add(match, pos);
                            break;
                        }
                    }
                }
            }

            // Remaining types take the lowest free allowed slot; a type that finds none gets no
            // entry, and GetTacticPosInStudy then returns -1 for it.
            for (int j = 0; j < curTypes.Count; j++)
            {
                var match = curTypes[j];
                if (!_tacticPosInStudy.ContainsKey(match))
                {
                    for (int pos = 1; pos <= 6; pos++)
                    {
                        if (pos > maxCount && pos <= 3) continue;
                        if (pos > maxCount + 3 && pos <= 6) continue;
                        if (!tempSet.Contains(pos))
                        {
                            tempSet.Add(pos);
                            _tacticPosInStudy.Add(match, pos);
                            break;
                        }
                    }
                }
            }
        }

        // 计算全局连线影响槽位
        _linkLineOccupyPos = new Dictionary<int, List<int>>();
        // Each link must stay in one column, so the dependant's slot equals the prerequisite's
        // slot or that slot minus 3. Anything else raises Alert.Error, and marking still goes on.
        for (int i = 0; i < _needPreIdData.Count; i++)
        {
            var curStudyData = _needPreIdData[i];
            var preStudyData = GetStudyData(curStudyData.need_pre_id);

            var curListPos = GetTacticPosInStudy(curStudyData.type);
            var preListPos = GetTacticPosInStudy(preStudyData.type);
            int curLv = curStudyData.need_prospers_lv;
            int preLv = preStudyData.need_prospers_lv;
            if (curListPos != preListPos && curListPos != preListPos - 3)
                Alert.Error("战术研究位置错误");

            // Marks levels from the prerequisite's level up to, but not including, the
            // dependant's. At the prerequisite's own level only the partner above a 1..3 slot is
            // marked; in between, both slots of the column are. Example: prerequisite at level 2
            // in slot 2 and dependant at level 4 give level 2 {5} and level 3 {2, 5}.
            for (int j = preLv; j < curLv; j++)
            {
                if (!_linkLineOccupyPos.ContainsKey(j))
                    _linkLineOccupyPos.Add(j, new List<int>());
                if (j == preLv)
                {
                    if(preListPos <= 3)
                        _linkLineOccupyPos[j].Add(preListPos + 3);
                }
                else
                {
                    _linkLineOccupyPos[j].Add(preListPos);
                    if (preListPos <= 3)
                    {
                        _linkLineOccupyPos[j].Add(preListPos + 3);
                    }
                    else
                    {
                        _linkLineOccupyPos[j].Add(preListPos - 3);
                    }
                }
            }
        }
        #endregion
    }
    public cfg_nation_tactical GetStudyData(int id)
    {
        // The indexer throws KeyNotFoundException for an unknown id.
        return _studyData[id];
    }

    /// <summary>
    /// Linear scan over every row; returns the first row matching both type and lv in dictionary
    /// order, or null.
    /// </summary>
    [CanBeNull]
    public cfg_nation_tactical GetStudyDataByTypeAndLv(int type, int lv)
    {
        foreach (var item in _studyData)
        {
            var data = item.Value;
            if (data.type != type) continue;
            if (data.lv != lv) continue;
            return data;
        }
        return null;
    }

    /// <summary>
    /// Maps type 1 to product_by 1 (the building's tactic) and type 2 to product_by 2 (the tech's).
    /// Any other type is folded by parity, so 3 maps like 1. Returns null when no row matches, and
    /// the name, desc, condition and icon getters then throw on data.
    /// </summary>
    public cfg_nation_tactical_product GetProduceData(int type)
    {
        // Worked values: 1 gives (2 % 2) + 1 = 1, 2 gives 2 and 0 gives 2. A negative even type
        // gives 0 because C# % keeps the sign of the dividend.
        type = (type + 1) % 2 + 1;
        for (int i = 0; i < _productData.Count; i++)
        {
            if (_productData[i].product_by == type)
                return _productData[i];
        }
        return null;
    }

    public string GetProduceName(int type)
    {
        var data = GetProduceData(type);
        return data.name;
    }

    public string GetProduceDesc(int type)
    {
        var data = GetProduceData(type);
        return data.desc;
    }

    public P_Item[] GetProduceConditions(int type)
    {
        var data = GetProduceData(type);
        return GlobalUtils.ParseItem(data.need_item);
    }

    public UnityEngine.Sprite GetProduceIcon(int type)
    {
        var data = GetProduceData(type);
        return JDResources.Load<UnityEngine.Sprite>("Skill/" + data.icon);
    }

    public UnityEngine.Sprite GetStudyIcon(int id)
    {
        return JDResources.Load<UnityEngine.Sprite>("Skill/" + _studyData[id].icon);
    }

    public string GetStudyDesc(int id)
    {
        return _studyData[id].Describe;
    }

    public P_Item[] GetStudyNeedItems(int id)
    {
        var data = GetStudyData(id);
        return GlobalUtils.ParseItem(data.need_item);
    }

    public string GetStudyLvFormat(int id)
    {
        var data = GetStudyData(id);
        var lv = data.lv;
        var maxLv = _studyTypeMaxLv[data.type];
        // Shows the current level against the type's top level, e.g. "Lv.3/Lv.5" for lv 3 in a
        // type whose highest row is lv 5.
        return Lang.Get("Lv.{0}/Lv.{1}", lv, maxLv);
    }

    public bool IsStudyTypeFinished(int id)
    {
        var data = GetStudyData(id);
        // True only for the row holding its type's highest lv.
        return _studyTypeMaxLv[data.type] == data.lv;
    }

    public List<cfg_nation_tactical> GetStudyListByGloryLv(int gloryLv)
    {
        // Returns the cached list itself, sorted by type then lv, so edits by the caller change
        // the cache; a level with no rows throws KeyNotFoundException.
        return _studyListByGloryLv[gloryLv];
    }

    public List<cfg_nation_tactical> GetStudyListByType(int type)
    {
        // The same shared list, ascending by lv.
        return _studyListByType[type];
    }

    public List<int> GetPreStudyIds(int id)
    {
        // 收集该技能树下所有不高于id等级的
        var data = GetStudyData(id);
        // The list is sorted by lv, so the ids come out in ascending lv and include id itself.
        var list = GetStudyListByType(data.type);
        var ids = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].lv <= data.lv)
                ids.Add(list[i].id);
        }
        return ids;
    }

    private int GetTacticTypeCount(List<cfg_nation_tactical> list)
    {
        _tacticTypes.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            var data = list[i];
            if (_tacticTypes.Contains(data.type))
                continue;
            _tacticTypes.Add(data.type);
        }
        return _tacticTypes.Count;
    }

    public int GetTacticTypeCountByLv(int lv)
    {
        // A level with no rows gives 0.
        if (!_studyListTypeCountByLv.ContainsKey(lv))
            return 0;
        return _studyListTypeCountByLv[lv];
    }

    public int GetTacticPosInStudy(int type)
    {
        if (!_tacticPosInStudy.ContainsKey(type))
            return -1;
        return _tacticPosInStudy[type];
    }

    public int GetMaxLineSlotCount(int gloryLv)
    {
        // Throws KeyNotFoundException outside 1..Cfg.State.MaxGloryLv, the only levels Init fills.
        return _maxLineSlotCountByGloryLv[gloryLv];
    }

    public bool IsStudyPosOccupied(int gloryLv, int pos)
    {
        // A level that no link crosses has no entry and reads as free.
        if (!_linkLineOccupyPos.ContainsKey(gloryLv))
            return false;
        return _linkLineOccupyPos[gloryLv].Contains(pos);
    }

    public List<P_Item> GetStudyAttributes(int studyId)
    {
        var data = GetStudyData(studyId);
        var attributes = data.attribute;
        // Null or empty attribute text gives a new empty list instead of being parsed.
        if (string.IsNullOrEmpty(attributes))
            return new List<P_Item>();
        return GlobalUtils.ParseItem(attributes).ToList();
    }
}
