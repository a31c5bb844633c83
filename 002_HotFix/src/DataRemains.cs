/*
 * Indexes the remain tactic, shop, display, exp, buff and link-skill config tables that Init
 * receives, and answers lookups against them. Init files each tactic row into a per-mtid array
 * slotted by level and sorts level-1 rows into the attribute or stage-over sets. It also parses
 * each display pool's show_remain string into mtid lists and unlock levels, resolves buff actions
 * and groups link skills by id and remain level. Every getter reads those structures, so Init must
 * run first. An mtid and its type are tied by mtid = 30000 + type and type = mtid % 1000, which
 * the exp and same-kind checks rely on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// remain科技表相关 数据
/// </summary>
public class DataRemains
{
    /// <summary>
    /// These are the smallest display pool ids of type CastleDraw and CastleShop, found in Init.
    /// Each stays Int32.MaxValue when no pool of that type exists.
    /// </summary>
    public int DrawIdMin = Int32.MaxValue;
    public int ShopIdMin = Int32.MaxValue;

    private Dictionary<int, cfg_remain_shop> _shopDic;

    // <mtid, 每一个科技只有Max个数据按照lv排列>
    private readonly Dictionary<int, cfg_remain_tactic[]> _remainDic = new Dictionary<int, cfg_remain_tactic[]>(90);

    //分解科技显示用数据 只包含配置的需要显示的id
    private List<cfg_remain_display> _displayPools = new List<cfg_remain_display>(4);

    //从分解台合成的属性类科技
    private HashSet<int> _attrRemains = new HashSet<int>();

    //从普通车间抽选的分解科技
    private HashSet<int> _chooseRemains = new HashSet<int>();

    /// <summary>
    /// Keyed by the type part of an mtid (mtid % 1000). It supplies the exp a part grants and the
    /// initial quality.
    /// </summary>
    private Dictionary<int, cfg_remain> _typeIdDic;

    #region BASE_LINKSKILL

    private Dictionary<int, cfg_remain_buff> _buffData;

    private Dictionary<int, Dictionary<int, cfg_remain_link_skill>> _dicLinkSkillData; //remainId - remainLv

    #endregion

    public const int MaxLv = 10;

    /// <summary>
    /// GetTypeByMtid uses this value as the modulus that extracts a type from an mtid.
    /// </summary>
    private const int RemainItemExp = 1000;

    public void Init(List<cfg_remain_tactic> data, Dictionary<int, cfg_remain_shop> shopData,
        List<cfg_remain_display> displayData, Dictionary<int, cfg_remain> expData,
        Dictionary<int, cfg_remain_buff> buffData,List<cfg_remain_link_skill> linkSkillData)
    {
        // Each row goes into slot lv - 1 of a MaxLv-sized array for its mtid. A lv outside 1..10
        // throws IndexOutOfRangeException, and a repeated (mtid, lv) overwrites the earlier row.
        // Levels that are never supplied stay null.
        for (var i = 0; i < data.Count; i++)
        {
            var mtid = data[i].mtid;
            var lv = data[i].lv;
            if (!_remainDic.ContainsKey(mtid))
            {
                _remainDic[mtid] = new cfg_remain_tactic[MaxLv];
            }

            _remainDic[mtid][lv - 1] = data[i];

            data[i].ResolveAction();
            // Only level-1 rows decide set membership, so each mtid is classified once. An
            // attribute remain goes only to _attrRemains, even if its condition is StageOver.
            if (lv == 1)
            {
                int conditionType;
                // A failed TryParse leaves conditionType at 0. For example, a piped value such as
                // "3|5" gives 0 and so never matches StageOver.
                Int32.TryParse(data[i].action_condition, out conditionType);
                if (data[i].IsAttrRemain())
                {
                    _attrRemains.Add(mtid);
                }
                else if (conditionType == RemainsActionCondition.StageOver)
                {
                    _chooseRemains.Add(mtid);
                }
            }
        }

        this._shopDic = shopData;

        // 处理分解台菜单
        this._displayPools = displayData;
        // The display list is kept by reference and filled in place. Every pool gets an mtidsPool
        // list, and shop pools also get an unLockLv map of mtid to unlock level.
        for (int i = 0; i < this._displayPools.Count; i++)
        {
            if (this._displayPools[i].mtidsPool == null)
            {
                this._displayPools[i].mtidsPool = new List<int>(MaxLv);
            }

            // An empty show_remain stops Init with an exception, leaving later pools, buffs and
            // link skills unprocessed.
            if (string.IsNullOrEmpty(this._displayPools[i].show_remain))
            {
                throw new Exception("show_remain should not null id" + this._displayPools[i].id);
            }

            var pool = this._displayPools[i];
            if (pool.type == (int) InfoType.CastleDraw && pool.id < DrawIdMin)
            {
                DrawIdMin = pool.id;
            }

            if (pool.type == (int) InfoType.CastleShop && pool.id < ShopIdMin)
            {
                ShopIdMin = pool.id;
            }

            // CastleShop entries are "type|lv" pairs, while other pools list bare types. For
            // example, "58|3" adds mtid 30058 with unlock level 3. A non-numeric field makes
            // int.Parse throw.
            var datas = pool.show_remain.Split(',');
            for (var j = 0; j < datas.Length; j++)
            {
                int type;
                int mtid;

                if (pool.type == (int) InfoType.CastleShop)
                {
                    var infoSplit = datas[j].Split('|');
                    type = int.Parse(infoSplit[0]);
                    var lv = int.Parse(infoSplit[1]);
                    if (pool.unLockLv == null)
                    {
                        pool.unLockLv = new Dictionary<int, int>(MaxLv);
                    }

                    mtid = this.GetMtidByMType(type);
                    // If a type is listed twice in one shop pool, the map keeps the last level,
                    // but the mtid is added to mtidsPool twice.
                    pool.unLockLv[mtid] = lv;
                }
                else
                {
                    type = int.Parse(datas[j]);
                    mtid = this.GetMtidByMType(type);
                }

                this._displayPools[i].mtidsPool.Add(mtid);
            }
        }

        // 处理buff解析
        foreach (var item in buffData)
        {
            item.Value.ResolveAction();
        }

        this._buffData = buffData;

        //分解的增加经验物品
        this._typeIdDic = expData;

        this._dicLinkSkillData = new Dictionary<int, Dictionary<int, cfg_remain_link_skill>>();

        for (int i = 0; i < linkSkillData.Count; ++i)
        {
            var item = linkSkillData[i];
            if(!this._dicLinkSkillData.ContainsKey(item.id))
            {
                this._dicLinkSkillData.Add(item.id, new Dictionary<int, cfg_remain_link_skill>());
            }

            // Only the first row for each (id, remain_lv) pair is kept, and later duplicates are
            // ignored.
            if (!this._dicLinkSkillData[item.id].ContainsKey(item.remain_lv))
            {
                this._dicLinkSkillData[item.id].Add(item.remain_lv, item);
            }
        }
    }

    private BaseType GetBaseType(int id)
    {
        // Integer division drops the last two digits, so id 523 gives 5.
        return (BaseType) (id / 100);
    }

    /// <summary>
    /// mtid 是科技的唯一id lv 是科技的等级
    /// </summary>
    public cfg_remain_tactic GetData(int mtid, int lv)
    {
        // Throws for an unknown mtid or for a lv outside 1..MaxLv. A level in range that was never
        // loaded returns null.
        cfg_remain_tactic[] tacticLevels;
        this._remainDic.TryGetValue(mtid, out tacticLevels);
        if (tacticLevels == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain_tactic data, mtid = " + mtid);
        }

        if (lv <= 0 || lv > MaxLv)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain_tactic data, mtid = " + mtid + " lv=" + lv);
        }

        return tacticLevels[lv - 1];
    }

    public cfg_remain_buff GetBuffData(int buffId)
    {
        cfg_remain_buff data;
        this._buffData.TryGetValue(buffId, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain_buff data, id = " + buffId);
        }

        return data;
    }

    public Sprite GetBuffIcon(int buffId)
    {
        var data = GetBuffData(buffId);
        var icon = JDResources.Load<Sprite>("Tech/" + data.icon);
        return icon;
    }

    public bool ContainsBuff(int buffId)
    {
        return this._buffData.ContainsKey(buffId);
    }

    /// <summary>
    /// 根据mtid 获取消耗的科技数量
    /// </summary>
    public int GetRemainsUse(int mtid, int lv)
    {
        // The count is the first '|' field of action_condition, so "3|5" gives 3. A non-numeric
        // first field makes int.Parse throw.
        var data = this.GetData(mtid, lv);
        if (String.IsNullOrEmpty(data.action_condition))
        {
            throw new Exception("cfg_remain_tactic action_condition can't be empty mtid=" + mtid + "lv=" + lv);
        }

        return int.Parse(data.action_condition.Split('|')[0]);
    }

    // 获得的策略描述
    public string GetDefaultDesc(int mtid)
    {
        return this.GetDesc(mtid, 1);
    }

    public string GetDesc(int mtid, int lv)
    {
        var data = this.GetData(mtid, lv);
        return data.desc;
    }

    public string GetDesc2(int mtid, int lv)
    {
        var data = this.GetData(mtid, lv);
        return data.desc2;
    }

    //属性科技
    public HashSet<int> GetAttrRamains()
    {
        return _attrRemains;
    }

    // 活动选择科技
    public HashSet<int> GetChooseRamains()
    {
        return _chooseRemains;
    }

    public bool IsAttrRemain(int mtid, int lv)
    {
        var tactic = this.GetData(mtid, lv);
        return tactic.IsAttrRemain();
    }

    public bool IsCumulativeRemain(int mtid, int lv)
    {
        var tactic = this.GetData(mtid, lv);
        // The appended '|' makes this match only when the first field equals CUMULATIVE_REWARD
        // exactly, not when it is a longer code starting with the same text.
        return tactic.action.StartsWith(RemainsAction.CUMULATIVE_REWARD + "|");
    }

    // 计算得到预览的值(addLv表示增加几级)
    public string GetPreviewLvDesc(int mtid, int lv, int addLv)
    {
        // When addLv is not 0, the target level lv + addLv must stay within 1..MaxLv, or GetData
        // throws. For example, lv 9 with addLv 2 asks for level 11.
        if (addLv == 0)
        {
            return this.GetDesc(mtid, lv);
        }

        return GetData(mtid, lv + addLv).desc;
    }

    public string GetDefaultName(int mtid)
    {
        return this.GetData(mtid, 1).name;
    }

    public cfg_remain_shop GetShopData(int id)
    {
        cfg_remain_shop data;
        this._shopDic.TryGetValue(id, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain_shop data, id = " + id);
        }

        return data;
    }

    public List<cfg_remain_display> GetDisplayPools()
    {
        return this._displayPools;
    }

    public cfg_remain_display GetDisplayDataById(int drawId)
    {
        // Linear scan where the first pool with a matching id wins. An unknown id throws.
        for (int i = 0; i < this._displayPools.Count; i++)
        {
            if (this._displayPools[i].id == drawId)
            {
                return this._displayPools[i];
            }
        }

        throw new Exception("find no drawId=" + drawId);
    }

    public cfg_remain_display GetPreviousId(int drawId)
    {
        int previousId = drawId - 1; //默认排序
        // Pool ids are taken as consecutive, so the previous pool is found only when id drawId - 1
        // exists. Otherwise the method throws.
        for (int i = 0; i < _displayPools.Count; i++)
        {
            if (_displayPools[i].id == previousId)
            {
                return _displayPools[i];
            }
        }

        throw new Exception("GetPreviousId find no findId=" + previousId);
    }

    public cfg_remain_display GetDisplayPoolByMtid(int mtid, bool canBeNull = false)
    {
        // Returns the first pool whose mtidsPool lists the mtid, so an mtid in several pools
        // resolves to the earliest one in list order.
        for (int i = 0; i < this._displayPools.Count; i++)
        {
            if (this._displayPools[i].mtidsPool.Contains(mtid))
            {
                return this._displayPools[i];
            }
        }

        if (canBeNull)
        {
            return null;
        }

        throw new Exception("find no cfg_remain_display sells mtid=" + mtid);
    }

    public cfg_remain GetDataByType(int type)
    {
        cfg_remain data;
        this._typeIdDic.TryGetValue(type, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_remain data, typeid = " + type);
        }

        return data;
    }

    /// <summary>
    /// 某个分解科技一级升级到下一级要消耗的经验
    /// </summary>
    public int GetRemainExpByMtidAndLv(int mtid, int lv)
    {
        // Level MaxLv has no next level, so any lv of 10 or more throws. The exp returned is the
        // one stored on the row for lv itself.
        if (lv >= MaxLv)
        {
            throw new Exception("can't find this lv" + lv + " mtid=" + mtid);
        }

        return this.GetData(mtid, lv).exp;
    }

    public int GetPartsAddExpByTypeId(int typeId)
    {
        return GetDataByType(typeId).exp;
    }

    public Sprite GetIcon(int mtid, int lv = 1)
    {
        var name = this.GetData(mtid, lv).icon;
        return JDResources.Load<Sprite>("Tech/" + name);
    }

    // 计算消耗特定技能的经验值
    public int GetChooseItemAddExp(P_Item item, int aimMtid)
    {
        // Here aimMtid is passed as the aim mtid and item.count as the part mtid.
        if (item.id == (int) BeanID.Remain)
        {
            return Cfg.Remains.GetPartsAddExp(aimMtid, item.count);
        }

        // Remain-exp items add their item use_num. Any item that is neither a remain nor a
        // remain-exp item throws.
        if (DataItem.IsRemainExpItem(item.id))
        {
            return Cfg.Remains.GetRemainExpAddExp(item.id);
        }
        throw new Exception("item can't add exp id=" + item.id);
    }

    public int GetPartsAddExp(int aimMtid, int partMtid )
    {
        // Base exp comes from the part's type row. When aim and part share a type, it is
        // multiplied by the same_remain_type_mutiple setting, so 100 exp with a multiplier of 2
        // gives 200. The setting is parsed on every call, and a non-numeric value throws.
        var typeId = GetTypeByMtid(partMtid);
        var addedExp = GetPartsAddExpByTypeId(typeId);
        var sameKindTime = int.Parse(Cfg.FuncAttr.GetAttrByName("same_remain_type_mutiple"));
        if (IsSameKind(aimMtid, partMtid))
        {
            return addedExp*sameKindTime;
        }
        return addedExp;
    }

    public int GetRemainExpAddExp(int itemId)
    {
        var addExp = Cfg.Item.GetItemData(itemId).use_num;
        // A use_num of 0 is treated as a config error and throws, rather than granting 0 exp.
        if (addExp == 0)
            throw new Exception("remainexp item add exp(use_num) should not = 0 itemId =" + itemId);
        return addExp;
    }

    public int GetQuaByMtid(int mtid)
    {
        var typeid = GetTypeByMtid(mtid);
        return GetDataByType(typeid).tactic_init_qua;
    }

    public int GetTypeByMtid(int mtid)
    {
        // For example, mtid 30058 gives type 58. This inverts GetMtidByMType for any type below
        // 1000.
        return mtid%RemainItemExp;
    }

    public int GetMtidByMType(int type)
    {
        return 30000 + type;
    }

    /// <summary>
    /// 获取策略某个是否解锁 并且映射
    /// </summary>
    public int GetUnlockShopLvById(int poolId, int mtid)
    {
        // Init creates unLockLv only for CastleShop pools. An mtid missing from the map returns 0.
        int lv;
        var pool = GetDisplayDataById(poolId);
        pool.unLockLv.TryGetValue(mtid, out lv);
        return lv;
    }

    public int GetUnlockIdByLv(int poolId, int lv)
    {
        var pool = GetDisplayDataById(poolId);
        // Returns the first mtid whose unlock level equals lv, in dictionary enumeration order, or
        // -1 when none matches.
        foreach (var item in pool.unLockLv)
        {
            if (item.Value == lv)
            {
                return item.Key;
            }
        }

        return -1;
    }

    public int GetBaseIndex(int drawId)
    {
        // Integer division, so drawId 523 gives 5.
        return drawId/100;
    }

    public int GetBaseByMtid(int mtid)
    {
        // Integer division, so mtid 30058 gives 3.
        return mtid / 10000;
    }

    public bool IsSameKind(int mtid1, int mtid2)
    {
        return (GetTypeByMtid(mtid1) == GetTypeByMtid(mtid2));
    }

    public List<cfg_remain_link_skill> GetBaseLinkSkillsByRemainLv(int remainLv)
    {
        var results = new List<cfg_remain_link_skill>();
        // Collects, across all link-skill ids, the row stored for remainLv. Ids with no row at
        // that level are skipped, and no match gives an empty list.
        foreach (var item in this._dicLinkSkillData)
        {
            if (item.Value.ContainsKey(remainLv))
            {
                results.Add(item.Value[remainLv]);
            }
        }
        return results;
    }

    /// <summary>
    /// 每次加成多少护盾 -》 /10000 换多少 %
    /// </summary>
    public int GetBaseLinkAddShieldBuff(int remain_lv)
    {
        // Reads the third '|'-separated field of that tactic's action at remain_lv. An action with
        // fewer fields throws IndexOutOfRangeException.
        return int.Parse(this.GetData(30058, remain_lv).action.Split('|')[2]);
    }
}
