/*
 * Holds the player's relics and relic fragments as received from the server, each indexed both by
 * mtid in a dictionary and in a parallel list that share the same objects. GetRemainSysInfo
 * replaces both sets and re-sums the attribute bonuses of the relics the player owns. Local drops,
 * level-up replies and fragment spending then change those objects in place and raise flags that
 * the RemainsUpdate and RemainPartsUpdate listeners clear again. The level-up helpers walk the
 * per-level exp costs from config, starting from the relic's current exp. Begin also keeps the
 * relic link list in step with server pushes 2659 and 2660.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RemainsInfo : Singleton<RemainsInfo>
{
    /// <summary>
    /// Set by a local relic add and cleared whenever RemainsUpdate is broadcast, so it reports adds
    /// made since the last broadcast.
    /// </summary>
    private bool _newRemainAdded = false;

    private bool _remainPartChange = false;
    /// <summary>
    /// Stored exactly as received or sent; 0 means auto-defence is on, as the getter tests.
    /// </summary>
    private int _closeRemainLinkAutoDefence;
    public bool IsOpenRemainLinkAutoDefence
    {
        get { return _closeRemainLinkAutoDefence == 0; }
    }

    public List<P_RemainLinkInfo> AllRemainLink
    {
        get { return _allRemainLink; }
    }

    /// <summary>
    /// Shares its P_Remain objects with _remainList, so an in-place update through either one is
    /// seen by both.
    /// </summary>
    private Dictionary<int, P_Remain> _remainsDics =
        new Dictionary<int, P_Remain>(3); // mtid = 0 防止频繁构造，赋值为一个小数量的值
    
    /// <summary>
    /// Filled with Dictionary.Add in GetRemainSysInfo, so a duplicate fragment mtid in the reply
    /// throws there.
    /// </summary>
    private Dictionary<int , P_RemainPart> _remainsParts = new Dictionary<int, P_RemainPart>(9);

    private List<P_Remain> _remainList = new List<P_Remain>(20);
    private List<P_RemainPart> _remainParts = new List<P_RemainPart>(20);

    /// <summary>
    /// mtids added locally since the last ClearNew; RemoveNewGet removes one at a time.
    /// </summary>
    private List<int> _newRemains = new List<int>(3);

    /// <summary>
    /// Attribute id mapped to the summed bonus from every owned attribute relic; rebuilt by
    /// RefreshRemainsAtrr.
    /// </summary>
    private readonly Dictionary<int, int> _remainsAttr = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _remainsTalent = new Dictionary<int, int>();//遗物天赋技的加成值


    private readonly Dictionary<int, int> _talentToRemains = new Dictionary<int, int>();//遗物天赋技对应的遗物ID cfg_talent_pool          

    
    private List<P_RemainLinkInfo> _allRemainLink = new List<P_RemainLinkInfo>();


    public override void Begin()
    {
        base.Begin();
        // These listeners are what reset the new-relic and fragment-change flags, so Begin must
        // run before those flags mean anything.
        EventCenter.Instance.RemainsUpdate.AddListener(() => { _newRemainAdded = false; });
        EventCenter.Instance.RemainPartsUpdate.AddListener(() => { _remainPartChange = false; });

        EventCenter.Instance.AddPushListener(2659, (int opcode, string data) =>
        {
            // Push 2659 carries one link as JSON and appends it to the list.
            P_RemainLinkInfo info = LitJson.JsonMapper.ToObject<P_RemainLinkInfo>(data);
            _allRemainLink.Add(info);
            EventCenter.Instance.UpdateRemainLinks.Broadcast();
        });
        EventCenter.Instance.AddPushListener(2660, (int opcode, string data) =>
        {
            // Push 2660 carries a bare link id; Int32.Parse throws on anything else. Only the
            // first match is removed, and an unknown id still broadcasts.
            int id = Int32.Parse(data);
            for (int i = 0; i < _allRemainLink.Count; i++)
            {
                if (_allRemainLink[i].id == id)
                {
                    _allRemainLink.RemoveAt(i);
                    break;
                }
            }
            EventCenter.Instance.UpdateRemainLinks.Broadcast();
        });
    }

    public void GetRemainSysInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_RemainSysInfo>("getRemainSysInfo", null, data =>
        {
            // A duplicate relic mtid throws before any event is broadcast. By then _remainList
            // already points at the new reply list.
            _remainsDics.Clear();
            // The list from the reply is kept by reference, so local adds later append to this
            // same list.
            _remainList = data.remain_tactic_info;
            for (int i = 0; i < _remainList.Count; i++)
            {
                if (_remainsDics.ContainsKey(_remainList[i].mtid))
                {
                    throw new Exception("getRemainSysInfo remain_tactic_info have same remainId +" +
                                        _remainList[i].mtid);
                }

                _remainsDics.Add(_remainList[i].mtid, _remainList[i]);
            }
            
            _remainsParts.Clear();
            _remainParts = data.remain_food_info;
            for (int i = 0; i < _remainParts.Count; i++)
            {
                _remainsParts.Add(_remainParts[i].mtid, _remainParts[i]);    
            }
            
            // Attributes are recomputed before the broadcasts so that RemainsAttrChange listeners
            // read fresh totals; the RemainsUpdate broadcast also clears _newRemainAdded.
            RefreshRemainsAtrr();

            EventCenter.Instance.RemainsAttrChange.Broadcast();//可能超过200上限，每次都需要更新全部遗物属性
            EventCenter.Instance.RemainsUpdate.Broadcast();

            if (callback != null)
                callback();
        }, null);
    }

    /// <summary>
    /// 自动防御间谍
    /// </summary>
    public void GetMyRemainLinkInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_AllRemainLinkInfo>("getMyRemainLinkInfo", null, data =>
        {
            _closeRemainLinkAutoDefence = data.defense_sys_open;
            _allRemainLink = data.all_link;
            EventCenter.Instance.UpdateRemainLinks.Broadcast();
            callback?.Invoke();
        }, null);
    }

    public void SetRemainLinkDefenseSystem(int isClose, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("setRemainLinkDefenseSystem", Json.ToJsonString(isClose), data =>
        {
            // The local flag changes only after the server confirms.
            _closeRemainLinkAutoDefence = isClose;
            callback?.Invoke();
        }, null);
    }
    
    /// <summary>
    /// Mtid相关的，商店，抽遗物或者玩家自己获得的都在这，无论各处的遗物表都是这一张表._remainsDics, _remainList
    /// </summary>

    public bool HasRemain(int mtid)
    {
        return GetRemainByMtid(mtid, true) != null;
    }

    /// <summary>
    /// TryGetValue leaves null on a miss, which throws unless canNull is set.
    /// </summary>
    public P_Remain GetRemainByMtid(int mtid, bool canNull = false)
    {
         P_Remain remain = null;

        _remainsDics.TryGetValue(mtid, out remain);

        if (remain == null && !canNull)
        {
            throw new Exception("find no remain mtid=" + mtid);
        }

        return remain;
    }

    /// <summary>
    /// For each configured choosable relic the player owns, reads the target range from the second
    /// '|' field of the config action string and keeps the relics whose range covers the planet
    /// type. An action string without '|' makes idStrs[1] throw.
    /// </summary>
    public List<P_Remain> RemainListToEnemy(int landType)
    {
        var strategyOrder = new List<P_Remain>();
        var planetType = PlanetTypeID.GetPlanetType(landType);
        var chooseRemains = Cfg.Remains.GetChooseRamains();
        foreach (var mtid in chooseRemains)
        {
            var remain = GetRemainByMtid(mtid, true);
            if (remain == null)
                continue;
            var data = Cfg.Remains.GetData(remain.mtid, remain.lv);
            var idStrs = data.action.Split('|');
            int targetRange = int.Parse(idStrs[1]);
            if (IsInRange(targetRange,planetType))
            {
                strategyOrder.Add(remain);
            }
        }

        return strategyOrder;
    }
    
    //发起战争中遍历策略群符合使用条件的遗物（遗物内容涉及世界犯罪系统）
    public bool ExitUseRemainInStrategy()
    {
        for (int i = 0; i < _remainList.Count; i++)
        {
            // A use type of 0 or 1 counts as usable in strategy, the same test
            // GetRemainsInStrategy applies.
            var useType = Cfg.Remains.GetRemainsUse(_remainList[i].mtid, _remainList[i].lv);
            if (useType == 0 || useType == 1)
            {
                return true;
            }
        }
        return false;
    }

    // 针对具体的星球
    public bool ExistUseRemainToEnemy(P_WorldUnitInfo planetInfo)
    {
        // A non-zero ai_npc_type returns false before any relic is checked.
        if (planetInfo.ai_npc_type != 0)
            return false;
        var planetType = PlanetTypeID.GetPlanetType(planetInfo.land_type);
        var chooseRemains = Cfg.Remains.GetChooseRamains();
        foreach (var mtid in chooseRemains)
        {
            var remain = GetRemainByMtid(mtid, true);
            if (remain == null)
                continue;
            var data = Cfg.Remains.GetData(remain.mtid, remain.lv);
            var idStrs = data.action.Split('|');
            int targetRange = int.Parse(idStrs[1]);
            if (IsInRange(targetRange,planetType))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsRemainCanUse(int mtid)
    {
        var remain = GetRemainByMtid(mtid, true);
        if (remain == null)
        {
            return false;
        }

        return IsRemainCanUse(remain);
    }

    public bool IsRemainCanUse(P_Remain remain)
    {
        // Usable once its cooldown timestamp is reached; a relic created locally has next_use_time
        // 0 and so counts as usable.
        return remain.next_use_time <= TimeManager.ServerTimestamp;
    }

    public List<P_Remain> GetAllRemains()
    {
        return _remainList;
    }

    /// <summary>
    /// dead matches DeadStar only; uninhabitedPlanet matches Asteroid, Moon and DeadStar;
    /// inhabitedPlanet matches those three plus Player; resPlanet matches Player only; any other id
    /// gives false.
    /// </summary>
    private bool IsInRange(int rangeId, PlanetType type)
    {
        if (rangeId == (int) TargetRange.dead && type == PlanetType.DeadStar)
            return true;
        
        if (rangeId == (int)TargetRange.uninhabitedPlanet)
        {
            if (type == PlanetType.Asteroid
                || type == PlanetType.Moon
                || type == PlanetType.DeadStar)
                return true;
        }
        
        if (rangeId == (int)TargetRange.inhabitedPlanet)
        {
            if (type == PlanetType.Player
                || type == PlanetType.Asteroid
                || type == PlanetType.Moon
                || type == PlanetType.DeadStar)
                return true;
        }
        
        if (rangeId == (int) TargetRange.resPlanet && type == PlanetType.Player)
            return true;
        
        return false;
    }
    
    /// <summary>
    /// Mtid关联的碎片数据
    /// </summary>
    /// <param name="mtid"></param>
    /// <returns></returns>
    
    public P_RemainPart GetRemainPart(int mtid)
    {
        // Returns null when no fragment entry exists for the mtid.
        P_RemainPart part;
        _remainsParts.TryGetValue(mtid, out part);
        return part;
    }

    public int GetRemainPartCount(int mtid)
    {
        // A missing entry counts as 0 fragments.
        P_RemainPart part;
        _remainsParts.TryGetValue(mtid, out part);
        if(part == null)
            return 0;
        return part.num;
    }
    
    //遗物界面操作
    public bool CanRemainLvUp(P_Remain remain, bool includeItemExp = false)
    {
        // GpsSignal is never treated as upgradable.
        if (remain.mtid == DataItem.GpsSignal)
            return false;
        
        var partNum = GetRemainPartCount(remain.mtid);
        var partExp = Cfg.Remains.GetPartsAddExp(remain.mtid, remain.mtid);
        // Fragment exp is count times per-fragment exp; for example, 5 fragments at 20 exp each
        // give 100.
        int allPartExp = partNum * partExp;
        int allExp = 0;
        if (includeItemExp)
        {
            var itemMtidList = Cfg.Item.RemainExpList; // item表里获取遗物相关的Item ids
            for (int i = 0; i < itemMtidList.Count; i++)
            {
                var mtid = itemMtidList[i];
                var count = (int) Singleton<BagInfo>.Instance.GetItemCount(mtid);
                // Bag items with no stock are skipped; each held item adds its count times its
                // configured exp.
                if (count == 0)
                    continue;
                
                allExp += count * Cfg.Remains.GetRemainExpAddExp(mtid);//道具本身有经验值
            }
        }

        var exp = NeedExpToMaxLv(remain); //到达10级需要多少经验

        // Exp beyond what reaches the max level is dropped. If 300 is needed and 500 is available,
        // 300 is passed to GetAddLv, which then counts the whole levels it pays for.
        var toExp = Mathf.Min(allPartExp + allExp, exp);//有的经验值最高升级到10级

        var upNums = GetAddLv(remain, toExp); //升几级

        return upNums > 0;
    }

    /// <summary>
    /// True when any owned relic from this display pool can level up from fragments alone.
    /// </summary>
    public bool CanRemainLvUpByDisplayId(cfg_remain_display data)
    {
        var mtids = data.mtidsPool;
        for (var i = 0; i < mtids.Count; i++)
        {
            var mtid = mtids[i];
            
            var remain = GetRemainByMtid(mtid, true);
            if (remain != null && CanRemainLvUp(remain, false))
            {
                return true;
            }
        }

        return false;
    }

    //遗物商店是否有可升级的遗物
    public bool CanDrawRemainsLvUp()
    {
        var _shopInfo = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        var data = Cfg.Remains.GetDisplayDataById(_shopInfo.type);
        // Relics in the current shop pool are skipped, so only owned relics outside the shop's
        // display pool are checked.
        for (var i = 0; i < _remainList.Count; i++)
        {
            if (data.mtidsPool.Contains(_remainList[i].mtid))
                continue;

            if (CanRemainLvUp(_remainList[i], false))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the player owns at least one relic outside the current shop pool.
    /// </summary>
    public bool HasRemainInDrawTab()
    {
        var _shopInfo = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        var data = Cfg.Remains.GetDisplayDataById(_shopInfo.type);
        for (var i = 0; i < _remainList.Count; i++)
        {
            if (data.mtidsPool.Contains(_remainList[i].mtid))
                continue;

            return true;
        }

        return false;
    }

    public List<P_RemainPart> GetRemainsParts()
    {
        return _remainParts;
    }

    /// <summary>
    /// Shared result buffer: both methods below clear and return this same list, so a result kept
    /// by a caller changes on the next call to either method.
    /// </summary>
    List<P_Remain> ret = new List<P_Remain>(10);

    public List<P_Remain> GetRemainsByPosAndDisplayId(int displayId)
    {
        ret.Clear();
        for (var i = 0; i < _remainList.Count; i++)
        {
            if (Cfg.Remains.GetDisplayDataById(displayId).mtidsPool.Contains(_remainList[i].mtid))
            {
                ret.Add(_remainList[i]);
            }
        }

        return ret;
    }

    public List<P_Remain> GetRemainsInStrategy()
    {
        ret.Clear();
        for (var i = 0; i < _remainList.Count; i++)
        {
            var useType = Cfg.Remains.GetRemainsUse(_remainList[i].mtid, _remainList[i].lv);
            if (useType == 0 || useType == 1)
            {
                ret.Add(_remainList[i]);
            }
        }

        return ret;
    }

    public void DoRemainTacticLvUp(P_Remain remain, Dictionary<string, int> cost, Action callback = null)
    {
        // cost is sent as a JSON object string keyed by item id. remain.lv is compared with the
        // reply before UpdateRemain overwrites it, so the level-up branch can refresh attributes
        // and fire RemainLvUp.
        Rpc.SendWithTouchBlocking<P_Remain>("doRemainTacticLvUp",
            Json.ToJsonString(remain.mtid, LitJson.JsonMapper.ToJson(cost)), data =>
            {
                if (remain.lv != data.lv)//lv升级了
                {
                    UpdateRemain(remain, data);
                    RefreshRemainAdditon(data);
                    EventCenter.Instance.RemainLvUp.Broadcast(remain.mtid); //升级播放别的的动画
                }
                else
                {
                    UpdateRemain(remain, data);
                }

                foreach (var kv in cost)
                {
                    // Keys must parse as integers. Exp items are taken from the bag with a
                    // negative count, and any other key is treated as a fragment mtid, which
                    // throws if fewer are held than the cost.
                    var id = int.Parse(kv.Key);
                    var count = kv.Value;
                    if (DataItem.IsRemainExpItem(id))//消耗道具
                    {
                        Uinfo.Instance.AddItem(id, -count);
                    }
                    else//消耗遗物碎片
                    {
                        ReduceRemainPart(id, count);
                    }
                }
                
                EventCenter.Instance.RemainsUpdate.Broadcast();
                if (callback != null)
                    callback();
            }, null);
    }

    private void RefreshRemainAdditon(P_Remain data)
    {
        if (Cfg.Remains.IsAttrRemain(data.mtid, data.lv))
        {
            RefreshRemainsAtrr();
            EventCenter.Instance.RemainsAttrChange.Broadcast();//可能超过200上限，每次都需要更新全部遗物属性
        }
    }

    /// <summary>
    /// P_Remain与对应ID的Remain属性同步
    /// </summary>
    public void UpdateRemain(P_Remain oldR, P_Remain newR)
    {
        // Copies the fields into the existing object, so the same instance stays in both the list
        // and the dictionary; mtid is left unchanged.
        oldR.action_condition = newR.action_condition;
        oldR.next_use_time = newR.next_use_time;
        oldR.lv = newR.lv;
        oldR.exp = newR.exp;
    }

    /// <summary>
    /// 提示消耗多少数量的遗物碎片可以升级remain
    /// </summary>
    public int NeedPartsNumLvUp(P_Remain remain)
    {
        // Level 10 returns 0 parts. Otherwise the exp to the next level is divided by the
        // per-fragment exp and rounded up; 45 needed at 20 per fragment gives 2.25, which becomes
        // 3.
        if (remain.lv == 10)
        {
            return 0;
        }

        var exp = NeedExpToLv(remain, remain.lv + 1);
        var partExp = Cfg.Remains.GetPartsAddExp(remain.mtid, remain.mtid);
        return Mathf.CeilToInt((float) exp / partExp);//向上取整
    }

    /// <summary>
    /// remain当前经验升级起来，到达指定级数，需要经验值
    /// </summary>
    /// <param name="remain">哪一个Remain升级</param>
    /// <param name="toLv">升级到多少级</param>
    /// <returns></returns>
    public int NeedExpToLv(P_Remain remain, int toLv)
    {
        
        // The current level costs its config exp minus the exp already earned, and each later
        // level costs its full amount. At lv 3 with 40 exp, where lv 3 costs 100 and lv 4 costs
        // 150, reaching lv 5 needs 60 + 150 = 210. A toLv at or below the current level gives 0.
        int needExpTiLv = 0;
        int lv;
        for (lv = remain.lv; lv < toLv; lv++)//从当前级遍历到指定级一共需要的经验
        {
            if (lv == remain.lv)
            {
                needExpTiLv = Cfg.Remains.GetRemainExpByMtidAndLv(remain.mtid, lv) - remain.exp;//历史残留
            }
            else
            {
                needExpTiLv += Cfg.Remains.GetRemainExpByMtidAndLv(remain.mtid, lv);
            }
        }

        return needExpTiLv;
    }
    
    /// <summary>
    /// 升到满级需要多少经验值
    /// </summary>
    /// <param name="remain"></param>
    /// <returns></returns>
    public int NeedExpToMaxLv(P_Remain remain)
    {
        return NeedExpToLv(remain, DataRemains.MaxLv);
    }

    /// <summary>
    /// remain当前经验升溷来，经验值不足到升一级的话，返回0
    /// </summary>
    /// <param name="remain">哪一个Remain升级</param>
    /// <param name="addExp">提供多少经验</param>
    /// <returns>升多少级</returns>
    public int GetAddLv(P_Remain remain, int addExp)
    {
        // Subtracts each level's cost until addExp goes negative and returns the number of levels
        // fully paid, up to MaxLv. With the NeedExpToLv numbers, 100 exp pays 60 for lv 3, leaving
        // 40, then fails on 150, so it returns 1. An exact 60 leaves 0, which is not negative, so
        // that level still counts.
        int lv = remain.lv;
        int max = DataRemains.MaxLv;
        int upLv = lv;
        for (; upLv < max; upLv++)
        {
            int exp;
            if (upLv == lv)
            {
                exp = Cfg.Remains.GetRemainExpByMtidAndLv(remain.mtid, upLv) - remain.exp;
            }
            else
            {
                exp = Cfg.Remains.GetRemainExpByMtidAndLv(remain.mtid, upLv);
            }

            addExp -= exp;
            if (addExp < 0)
                break;
        }

        return upLv - lv;
    }

    /// <summary>
    /// An owned relic turns a drop into one fragment; otherwise the relic is created. Neither path
    /// broadcasts; both only set the flags read by NewRemainAdded and RemainPartChange.
    /// </summary>
    public void AddRemainWithoutBroadCast(int mtid)
    {
        if (HasRemain(mtid))
            AddToPartsWithoutBroadCast(mtid);
        else
            AddToRemainWithoutBroadCast(mtid);
    }

    private void AddToRemainWithoutBroadCast(int mtid)
    {
        // A new relic starts at lv 1 with exp 0, next_use_time 0 and a null action_condition.
        var remain = new P_Remain() //没有就添加新的遗物，这个是掉落物
        {
            mtid = mtid,
            lv = 1
        };

        _remainList.Add(remain);
        _remainsDics.Add(remain.mtid, remain);
        _newRemains.Add(mtid);
        _newRemainAdded = true;
        // Attributes are re-summed only when config marks this relic at this level as an attribute
        // relic.
        RefreshRemainAdditon(remain);
    }

    public bool NewRemainAdded()
    {
        return _newRemainAdded;
    }

    public bool RemainPartChange()
    {
        return _remainPartChange;
    }

    public void ReduceRemainPart(int mtid)
    {
        P_RemainPart part = GetRemainPart(mtid);
        // Throws when there is no entry or when the count is already 0.
        if (part == null || part.num < 1)
        {
            throw new Exception("can't decrease part mtid =" + mtid);
        }

        part.num--;
        EventCenter.Instance.RemainPartsUpdate.Broadcast();
    }
    
    public void ReduceRemainPart(int mtid, int count)
    {
        P_RemainPart part = GetRemainPart(mtid);
        // Throws when there is no entry or fewer fragments than count; the count can go down to
        // exactly 0.
        if (part == null || part.num < count)
        {
            throw new Exception("can't decrease part mtid =" + mtid);
        }

        part.num = part.num - count;
        EventCenter.Instance.RemainPartsUpdate.Broadcast();
    }
    
    private void AddToPartsWithoutBroadCast(int mtid)
    {
        P_RemainPart part = GetRemainPart(mtid);
        if (part == null)
        {
            // A new fragment entry is added to both the dictionary and the list, so
            // GetRemainsParts shows it as well.
            P_RemainPart rp = new P_RemainPart()
            {
                mtid = mtid,
                num = 1
            };
            _remainsParts.Add(mtid, rp);
            _remainParts.Add(rp);
        }
        else
        {
            part.num += 1;
        }

        _remainPartChange = true;
    }

    /// <summary>
    /// UI显示上，策略UI又是两个不同的函数
    /// </summary>
    public bool NeedJoinLeagueFirst(int mtid)
    {
        // Only these four relic ids return true.
        switch (mtid)
        {
            case DataItem.RemainSpy:
            case DataItem.RemainGoal:
            case DataItem.RemainGenerosity:
            case DataItem.RemainResentment:
                return true;
        }

        return false;
    }
    
    public void ClearNew()
    {
        _newRemains.Clear();
    }

    public bool RemoveNewGet(int mtid)
    {
        return _newRemains.Remove(mtid);
    }

    /// <summary>
    /// Sums the bonus of each owned attribute relic at its current level. Two relics giving 10 and
    /// 3 to the same attribute id store 13; unowned relics are skipped.
    /// </summary>
    private void RefreshRemainsAtrr()
    {
        var attrIds = Cfg.Remains.GetAttrRamains();
        _remainsAttr.Clear();
        foreach (var mtid in attrIds)
        {
            var remain = GetRemainByMtid(mtid, true);
            if(remain == null)
                continue;
            var cfgAttrDic = Cfg.Remains.GetData(mtid, remain.lv).GetAttrDic();
            foreach (var kv in cfgAttrDic)
            {
                if (!_remainsAttr.ContainsKey(kv.Key))
                {
                    _remainsAttr.Add(kv.Key, kv.Value);
                }
                else
                {
                    _remainsAttr[kv.Key] += kv.Value;
                }
            }
        }
    }

    public Dictionary<int, int> GetRemainsAttrDic()
    {
        return _remainsAttr;
    }

    public Dictionary<int, int> GetRemainsTalentDic()
    {
        return _remainsTalent;
    }

    public int GetAddValueByTalentId(int tid)
    {
        int result;
        // A talent id that is not present yields 0.
        _remainsTalent.TryGetValue(tid, out result);
        return result;
    }

    public int GetRemainMtidByTalentId(int tid)
    {
        int result;
        // Returns 0 when the talent id has no mapped relic.
        _talentToRemains.TryGetValue(tid, out result);
        return result;
    }
}


public class P_RemainSysInfo
{
    public List<P_Remain> remain_tactic_info; //遗物
    public List<P_RemainPart> remain_food_info; //遗物碎片
}

public class P_Remain
{
    public string action_condition;

    public int mtid;
    public int next_use_time;
    public int lv;
    /// <summary>
    /// Exp earned inside the current level, which NeedExpToLv and GetAddLv subtract from the
    /// current level's cost.
    /// </summary>
    public int exp;
}

public class P_UseRemain
{
    public P_Remain remain;
    public string cost; //消耗的遗物碎片；{mtid:num}
    public string param_json; //使用需要选择的参数；{对象数组}(目前都是剧情对象)
}

public class P_RemainPart
{
    public int mtid; //遗物碎片mId，由cfg_tactic_break_ticket填写
    public int num; //遗物碎片数量
}

public class P_ExtractRemain
{
    public string cost_item;
    public string get_remain;
    public string get_for_show;
    public int next_free_ts;
}

public class P_AllRemainLinkInfo
{
    public int defense_sys_open; //0-开启自动防御 1-未开启 
    public List<P_RemainLinkInfo> all_link;
}

public class P_RemainLinkInfo
{
    /// <summary>
    /// The id that push 2660 matches when it removes a link.
    /// </summary>
    public int id;
    public int castle_id1;
    public int castle_id2;
}
