/*
 * Tracks the timed buffs produced by remains and turns them into attribute bonuses per base.
 * GetRemainEffInfo loads the whole buff list, drops expired entries, schedules an expiry check at
 * each future end_ts and rebuilds _attrInBuff. After OnRequestRemainEffectFinish registers its
 * push listeners, single buffs are added, replaced or removed as pushes arrive, and other modules
 * are told to refresh. _attrInBuff holds one dictionary from attribute id to value for each base,
 * and every change rebuilds it from the full list. Begin must run before any rebuild because it
 * creates those dictionaries. Info is null until the first GetRemainEffInfo response.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 遗迹效果信息
/// </summary>
public class RemainsEffInfo : Singleton<RemainsEffInfo>
{
    /// <summary>
    /// Last full buff list from the server; pushes and expiry checks change it in place.
    /// </summary>
    private P_RemainsEff Info;
    public override void Begin()
    {
        base.Begin();
        // Creates one dictionary per index that GetBaseTypeAttrDic reaches through (int)BaseType;
        // ClearAttrBuff and RefreshAtrrInBuff assume all four exist.
        for (int i = 0; i <= 3; i++)
        {
            _attrInBuff[i] = new Dictionary<int, int>();
        }
    }
    private void ClearAttrBuff()
    {
        for (int i = 0; i <= 3; i++)
        {
            _attrInBuff[i].Clear();
        }
    }

    public void GetRemainEffInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking("getAllUserEffect", null, (P_RemainsEff data) =>
        {
            Info = data;
            // Expired entries are removed first, so expiry events are scheduled only for buffs
            // still running.
            CheckBuffActive();
            var buffList = Info.buff_list;
            for (int i = 0; i < buffList.Count; i++)
            {
                var buff = buffList[i];
                BuffEndRefresh(buff);
            }
            EventCenter.Instance.RemainsBuffChange.Broadcast();
            // The broadcasts here run even when CheckBuffActive already sent them, so a full load
            // always notifies listeners once more.
            RefreshAtrrInBuff();
            EventCenter.Instance.RemainsAttrInBuffChange.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }
    private void BuffEndRefresh(P_RemainsBuff buff)
    {
        int endTimeStamp = buff.end_ts;
        // Keyed by timestamp and handler, so buffs ending in the same second share one scheduled
        // check. Past end times and the permanent value -1 schedule nothing.
        if (endTimeStamp > TimeManager.ServerTimestamp && !UpdateManager.Instance.ContainEvent(endTimeStamp, CheckBuffActive))
        {
            UpdateManager.Instance.AddEvent(endTimeStamp, CheckBuffActive);
        }
    }

    private void RefreshAllBuff()
    {
        GetRemainEffInfo(null);
    }

    /// <summary>
    /// Iterates backwards so RemoveAt does not skip elements. An end_ts of -1 marks a permanent
    /// buff and is never removed. Attribute totals are recomputed when a buff is removed.
    /// </summary>
    private void CheckBuffActive()
    {
        bool change = false;
        var buffList = Info.buff_list;
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            // With ServerTimestamp 1000, an end_ts of 1000 is removed, while 1001 and -1 are kept.
            if (buffList[i].end_ts <= TimeManager.ServerTimestamp && buffList[i].end_ts != -1)
            {
                buffList.RemoveAt(i);
                change = true;
            }
        }
        if (change)
        {
            EventCenter.Instance.RemainsBuffChange.Broadcast();
            RefreshAtrrInBuff();
            EventCenter.Instance.RemainsAttrInBuffChange.Broadcast();
        }
    }


    /// <summary>
    /// A permanent buff (-1) counts as active, as CheckBuffActive keeps it.
    /// </summary>
    public bool IsBuffTypeActive(int buffType)
    {
        var buffList = Info.buff_list;
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            if (buffList[i].end_ts > TimeManager.ServerTimestamp || buffList[i].end_ts == -1)
            {
                if (buffList[i].buff_type == buffType)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the end_ts of the last list entry with this buff_type, whether or not it has
    /// expired. It returns 0 when nothing matches and -1 for a permanent buff.
    /// </summary>
    public long GetBuffEndTsByType(int buffType)
    {
        var buffList = Info.buff_list;
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            if (buffList[i].buff_type == buffType)
            {
                return buffList[i].end_ts;
            }
        }
        return 0;
    }

    public void OnRequestRemainEffectFinish()
    {
        // Every listener receives every push and returns early on any opcode except its own.
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode != 2118)
            {
                return;
            }
            // This push carries an item string, which is credited and shown as rewards; an empty
            // string does nothing.
            string Item = data;
            if (!string.IsNullOrEmpty(Item))
            {
                Uinfo.Instance.AddItem(Item, true, false);
                MessageManager.ShowRewards(Item);
            }
        }
);
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode != 2121)
            {
                return;
            }
            // The payload is a single buff in JSON. A null result throws; otherwise it is merged
            // by buff_type and land_type.
            var info = JsonMapper.ToObject<P_RemainsBuff>(data);
            if (info == null)
            {
                throw new Exception("opcode push 2121 data should not be null");
            }
            AddToBuff(info);
        }
);
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode != 2122)
            {
                return;
            }
            // The payload names the buff to drop. Matching uses buff_type and land_type, not
            // buff_id.
            var info = JsonMapper.ToObject<P_RemainsBuff>(data);
            if (info == null)
            {
                throw new Exception("opcode push 2122 data should not be null");
            }
            RemoveBuff(info);
        }
);
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode != 2123)
            {
                return;
            }
            // The payload is a RemainRefreshId number. int.Parse throws on non-numeric data, and
            // ids without a case are ignored.
            int refreshId = int.Parse(data);
            switch (refreshId)
            {
                case RemainRefreshId.SOLDIER_SPEED_UP:
                    Uinfo.Instance.Produce.RefreshSoldier(null);
                    break;
                case RemainRefreshId.BUILDING_HELP:
                    Singleton<StateHelpInfo>.Instance.Refresh(null);
                    Uinfo.Instance.BuildingTeam.Refresh(null);
                    return;
                case RemainRefreshId.RESET_TRAINING:
                    Singleton<CaptainInfo>.Instance.Refresh(null);
                    return;
                case RemainRefreshId.TECH_HELP:
                    Singleton<StateHelpInfo>.Instance.Refresh(null);
                    // Only help entries whose type is not 1 get their produce team refreshed,
                    // looked up through index_id.
                    foreach (var item in Singleton<StateHelpInfo>.Instance.DicMyInfo)
                    {
                        if (item.Value.type != 1)
                        {
                            Singleton<ProduceManager>.Instance.GetProduceTeam(item.Value.index_id).Refresh(null);
                        }
                    }
                    break;
                case RemainRefreshId.RADAR_SHOP_REFRESH:
                    Singleton<RadarShopInfo>.Instance.Refresh(null);
                    return;
                case RemainRefreshId.SOLDIER_RECOVER:
                    Singleton<SoldierInfo>.Instance.Refresh(null);
                    return;
                case RemainRefreshId.INVEST:
                    Singleton<RemainActKrInfo>.Instance.Refresh(null);
                    break;
            }
        }
);
    }

    private void AddToBuff(P_RemainsBuff info)
    {
        // One buff is kept per buff_type and land_type pair. A match is overwritten in place, so
        // references held elsewhere see the new values; otherwise the pushed object itself joins
        // the list.
        var buff = GetBuffByBuffType(info.buff_type, info.land_type);
        if (buff != null)
        {
            UpdateBuffInfo(buff, info);
        }
        else
        {
            Info.buff_list.Add(info);
        }
        // Expiry is scheduled for the pushed end_ts in both branches.
        BuffEndRefresh(info);
        // Attribute totals are rebuilt only for attribute buffs, but RemainsBuffChange is
        // broadcast for every push.
        if (Cfg.Remains.GetBuffData(info.buff_id).IsAttrBuff())
        {
            RefreshAtrrInBuff();
            EventCenter.Instance.RemainsAttrInBuffChange.Broadcast();
        }
        if (Cfg.Remains.GetBuffData(info.buff_id).IsShipAttr)
        {
            Uinfo.Instance.ShipYard.Refresh(null);
        }
        EventCenter.Instance.RemainsBuffChange.Broadcast();
    }
    /// <summary>
    /// Copies field by field instead of replacing the list element, so the existing object keeps
    /// its identity.
    /// </summary>
    private void UpdateBuffInfo(P_RemainsBuff ori, P_RemainsBuff info)
    {
        ori.buff_id = info.buff_id;
        ori.uid = info.uid;
        ori.end_ts = info.end_ts;
        ori.is_attribute = info.is_attribute;
        ori.releaser_uid = info.releaser_uid;
        ori.releaser_mtid = info.releaser_mtid;
        ori.land_type = info.land_type;
        ori.buff_type = info.buff_type;
    }
    private void RemoveBuff(P_RemainsBuff info)
    {
        var buffList = Info.buff_list;
        // The backward loop keeps indexes valid across RemoveAt. Every entry matching the pair is
        // removed, and RemainsBuffChange is broadcast even when none matched.
        for (int i = buffList.Count - 1; i >= 0; i--)
        {
            if (buffList[i].buff_type == info.buff_type && buffList[i].land_type == info.land_type)
            {
                var buff = buffList[i];
                buffList.RemoveAt(i);
                if (Cfg.Remains.GetBuffData(buff.buff_id).IsAttrBuff())
                {
                    RefreshAtrrInBuff();
                    EventCenter.Instance.RemainsAttrInBuffChange.Broadcast();
                }
                if (Cfg.Remains.GetBuffData(info.buff_id).IsShipAttr)
                {
                    Singleton<ShipYardInfo>.Instance.Refresh(null);
                }
            }
        }
        EventCenter.Instance.RemainsBuffChange.Broadcast();
    }




    /// <summary>
    /// Shared result buffer. GetBuffByPlanetType clears and refills it on each call, so a list
    /// returned earlier changes too.
    /// </summary>
    private List<P_RemainsBuff> ret = new List<P_RemainsBuff>(10);

    public List<P_RemainsBuff> GetBuffByPlanetType(PlanetType type)
    {
        ret.Clear();
        var buffList = Info.buff_list;
        for (int i = 0; i < buffList.Count; i++)
        {
            // land_type is compared with the numeric id that PlanetTypeID gives for the requested
            // type.
            if (buffList[i].land_type == PlanetTypeID.GetTypeID(type))
            {
                ret.Add(buffList[i]);
            }
        }
        return ret;
    }


    /// <summary>
    /// Looks the remain up by mtid; if none is found, an alert is shown and no request is sent.
    /// </summary>
    public void DoRemainEffect1(int mtid, int planetId = -1, Action callback = null)
    {
        var remain = Singleton<RemainsInfo>.Instance.GetRemainByMtid(mtid, true);
        if (remain == null)
        {
            Alert.Ok(Lang.Get("该遗迹暂不可用"));
            return;
        }
        DoRemainEffect1(remain, planetId, callback);
    }

    public void DoRemainEffect1(P_Remain remain, int planetId = -1, Action callback = null)
    {
        // The league check runs first, so a player outside a league sees that alert before any
        // cost prompt.
        if (Singleton<RemainsInfo>.Instance.NeedJoinLeagueFirst(remain.mtid) && !Singleton<LeagueInfo>.Instance.IsInLeague())
        {
            Alert.Ok(Lang.Get("当前功能需先加入联盟方可使用"));
            return;
        }
        var remainData = Cfg.Remains.GetData(remain.mtid, remain.lv);
        // When the remain consumes an item, the player confirms a prompt showing the first parsed
        // item's quality color, name and count, and one mtid gets a longer text. Without use_item
        // the request is sent at once.
        if (!string.IsNullOrEmpty(remainData.use_item))
        {
            var item = GlobalUtils.ParseItem(remainData.use_item)[0];
            string text;
            if (remain.mtid == 30030)
            {
                text = string.Format(Lang.Get("锁定后歼星炮开始充能，30分钟后充能完毕，发动攻击。是否消耗<color={0}>{1}*{2}</color>使用该遗迹"), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(item.id)), Cfg.Item.GetItemName(item.id), item.count);
            }
            else
            {
                text = string.Format(Lang.Get("是否消耗<color={0}>{1}*{2}</color>使用该遗迹"), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(item.id)), Cfg.Item.GetItemName(item.id), item.count);
            }

            var alert = Alert.YesNo(text);
            alert.SetYesCallback(() =>
            {
                if (ItemHelper.IsCountEnough(50011, item.count))
                {
                    DoRemainEffect2(remain, planetId, callback);
                }
                // The dialog closes whether or not the count check passed and the request was
                // sent.
                alert.Close();
            }
            );
        }
        else
        {
            DoRemainEffect2(remain, planetId, callback);
        }
    }

    public void DoRemainEffect2(P_Remain remain, int planetId = -1, Action callback = null)
    {
        var remainData = Cfg.Remains.GetData(remain.mtid, remain.lv);
        // Sends both mtid and planetId as JSON arguments; planetId defaults to -1.
        Rpc.SendWithTouchBlocking("doRemainEffect",Json.ToJsonString(remain.mtid,planetId),  (P_UseRemain data) =>
        {
            if (data.remain == null)
            {
                throw new Exception("doRemainEffect data.remain should not be null");
            }
            MessageManager.Show(Lang.Get("遗迹使用成功"));
            if (!string.IsNullOrEmpty(data.cost))
            {
                Uinfo.Instance.AddItem(data.cost, false, false);
            }
            // action holds comma-separated entries whose part before '|' is an action id. Each id
            // is broadcast with the response, so "1|5,2|8" broadcasts 1, then 2.
            foreach (var item in remainData.action.Split(','))
            {
                int remainsAction = int.Parse(item.Split('|')[0]);
                EventCenter.Instance.RemainsUse.Broadcast(remainsAction, data);
            }
            // RemainsUse listeners run before UpdateRemain and the RemainsUpdate broadcast.
            Singleton<RemainsInfo>.Instance.UpdateRemain(remain, data.remain);
            EventCenter.Instance.RemainsUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
            if (remain.mtid == 30030)
            {
                Singleton<MoonsInSpace>.Instance.RefreshBaseDetail(3);
            }
        });
    }
    public void GetRemainReward(P_Remain remain, Action callback = null)
    {
        Rpc.SendWithTouchBlocking("getRemainReward",  Json.ToJsonString(remain.mtid),  (P_Remain data) =>
        {
            // The returned remain replaces the cached state of the one passed in before listeners
            // are notified.
            Singleton<RemainsInfo>.Instance.UpdateRemain(remain, data);
            EventCenter.Instance.RemainsUpdate.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }
    public void GetCumulativeRewardInfo(P_Remain remain, Action<string> callback = null)
    {
        Rpc.SendWithTouchBlocking("getCumulativeRewardInfo",Json.ToJsonString(remain.mtid),  (string data) =>
        {
            if (callback != null)
            {
                callback(data);
            }
        });
    }
    public void GetNearstPlanet(int planetId, Action<int> callback)
    {
        // Sends the planet id and passes the server's integer answer to the callback unchanged.
        Rpc.SendWithTouchBlocking("getClosestPlanet", Json.ToJsonString(planetId), (int data) =>
        {
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    /// <summary>
    ///  获取所有buff值
    /// </summary>
    /// <param name="attrId"></param>
    /// <returns></returns>
    public float GetAllBuffAddValue(int attrId, BaseType baseType)
    {
        // Sums the remains bonus and the bonus of this base's buffs. For a percent attribute
        // stored as 500 in one source and 300 in the other, the result is 0.05 + 0.03 = 0.08.
        float value = 0;
        value += GetRemainBuffAddValue(attrId);
        value += GetRemainEffBuffAddValue(attrId, baseType);
        return value;
    }

    public int GetAllBuffAddValue2(int attrId, BaseType baseType)
    {
        // Same sum without scaling, so the same stored values give 800.
        int value = 0;
        value += GetRemainBuffAddValue2(attrId);
        value += GetRemainEffBuffAddValue2(attrId, baseType);
        return value;
    }

    public float GetRemainEffBuffAddValue(int attrId, BaseType baseType)
    {
        float value = 0;
        Dictionary<int, int> dic = GetBaseTypeAttrDic(baseType);
        if (dic.ContainsKey(attrId))
        {
            // Percent attributes are stored scaled by 10000 and divided back here; others pass
            // through as they are, converted to float.
            value += dic[attrId] / (CommanderConst.IsValuePercent(attrId) ? 10000f : 1f);
        }
        return value;
    }

    public int GetRemainEffBuffAddValue2(int attrId, BaseType baseType)
    {
        int value = 0;
        Dictionary<int, int> dic = GetBaseTypeAttrDic(baseType);
        if (dic.ContainsKey(attrId))
        {
            value += dic[attrId];
        }
        return value;
    }


    public float GetRemainBuffAddValue(int attrId)
    {
        float value = 0;
        var attrDic = Singleton<RemainsInfo>.Instance.GetRemainsAttrDic();
        if (attrDic.ContainsKey(attrId))
        {
            value += attrDic[attrId] / (CommanderConst.IsValuePercent(attrId) ? 10000f : 1f);
        }
        return value;
    }

    public int GetRemainBuffAddValue2(int attrId)
    {
        int value = 0;
        var attrDic = Singleton<RemainsInfo>.Instance.GetRemainsAttrDic();
        if (attrDic.ContainsKey(attrId))
        {
            value += attrDic[attrId];
        }
        return value;
    }


    private void RefreshAtrrInBuff()
    {
        // Rebuilds from scratch: all four dictionaries are cleared, then every buff in the list is
        // summed into the dictionary of its land's base. Two attribute buffs giving the same
        // attribute 100 and 200 on one base leave 300. A land type without a mapping makes
        // PlanetType2BaseType throw partway through.
        var buffList = Info.buff_list;
        ClearAttrBuff();
        for (int i = 0; i < buffList.Count; i++)
        {
            var buffData = Cfg.Remains.GetBuffData(buffList[i].buff_id);
            var plantType = PlanetTypeID.GetPlanetType(buffList[i].land_type);
            var baseType = PlanetType2BaseType(plantType);
            var dic = GetBaseTypeAttrDic(baseType);

            if (buffData.IsAttrBuff())
            {
                var dic1 = buffData.GetAttrDic();
                foreach (var pair in dic1)
                {
                    if (!dic.ContainsKey(pair.Key))
                    {
                        dic.Add(pair.Key, pair.Value);
                    }
                    else
                    {
                        dic[pair.Key] += pair.Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only RefreshAtrrInBuff fills these. Values are raw integers, and the getters scale them.
    /// </summary>
    private readonly Dictionary<int, int>[] _attrInBuff = new Dictionary<int, int>[4];  // 0 主基地增加  1 月球号增加 2 月球硕增加  3 死星基地增加


    private Dictionary<int, int> GetBaseTypeAttrDic(BaseType baseType)
    {
        return _attrInBuff[(int)baseType];
    }
    private BaseType PlanetType2BaseType(PlanetType type)
    {
        // Maps four planet types to bases; any other type throws instead of falling back.
        switch (type)
        {
            case PlanetType.Player:
                return BaseType.MainBase;
            case PlanetType.Asteroid:
                return BaseType.Moon1;
            case PlanetType.Moon:
                return BaseType.Moon2;
            case PlanetType.DeadStar:
                return BaseType.DeadStar;
        }
        throw new Exception("cant find PlanetType2BaseType type=" + type);
    }


    /// <summary>
    /// Returns the first entry matching both fields, or null, which AddToBuff treats as "append".
    /// </summary>
    private P_RemainsBuff GetBuffByBuffType(int buffType, int landType)
    {
        var buffList = Info.buff_list;
        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffType == buffList[i].buff_type && landType == buffList[i].land_type)
            {
                return buffList[i];
            }
        }
        return null;
    }

    public string GetRemainBuffDesc(P_RemainsBuff buff)
    {
        return Cfg.Remains.GetBuffData(buff.buff_id).buff_desc;
    }
}

public class P_RemainsEff
{
    public List<P_RemainsBuff> buff_list;
}
/// <summary>
/// Fields mirror the JSON keys of list entries and pushes; the checks above treat an end_ts of -1
/// as permanent.
/// </summary>
public class P_RemainsBuff
{
    public int uid;
    public int buff_id;
    public int end_ts;
    public bool is_attribute;
    public int releaser_uid;
    public int releaser_mtid;
    public int land_type;
    public int buff_type; // 同类Buff互斥
}

public class RemainUse
{
    public const int OPEN = 0;                // 开启遗迹
    public const int USE = 1;                    // 使用遗迹
    public const int BASE_ATTACKED = 2;          // 基地遭受攻击
    public const int STATE_MISSION = 3;          //模拟战任务
    public const int REMAINING_SKILL = 4; // 接取遗迹的状态技能任务
    public const int BASE_BATTLE_WIN = 5; // 击破攻击方舰队
    public const int BASE_HIT_FLY = 6; // 击飞攻击方舰队
    public const int BASE_FLEET_LOST = 7; // 攻击方舰队全部损失
    public const int UN_LOCK = 8; // 缴纳高级解密完成
    public const int LOCK_USE = 9; // 命运抉择
}
//刷新ID说明   发送刷新id给刷新接口刷新对应模块
public class RemainRefreshId
{
    /// <summary>
    /// The opcode 2123 handler in OnRequestRemainEffectFinish switches on these values, and an id
    /// without a constant here is ignored there.
    /// </summary>
    public const int SOLDIER_SPEED_UP = 1; // 刷新对应军队加速模拟器
    public const int BUILDING_HELP = 2; // 刷新对应建筑size
    public const int RESET_TRAINING = 3; // 刷新指挥官训练量(?)
    public const int TECH_HELP = 4; // 刷新对应科技加速队列
    public const int RADAR_SHOP_REFRESH = 5; // 刷新雷达商店可刷新次数
    public const int SOLDIER_RECOVER = 6; // 刷新休整中的士兵数量
    public const int INVEST = 7; // 刷新领域投资信息
}

//搜索范围ID说明   为0或者无搜索范围  全部星球能够刷新    
public class RemainRange
{
    //死星
    public const int DeathStar = 211;
    //全部基地
    public const int AllBase = 208;
    //月系
    public const int ThreeMoon = 209;
    //主城
    public const int MainBase = 214;
}
//遗迹效果ID
public class RemainsAction
{
    /// <summary>
    /// Ids are listed out of numeric order, so check by value before adding one; as written, no two
    /// share a value.
    /// </summary>
    public const int SKILL_SUMMON = 1; // 召唤之术
    public const int REWARD = 2; // 奖励(常规资源奖励)
    public const int BUILDING_HELP = 3; // 建筑加速
    public const int SHIP_YARD_DEF_NPC = 23;
    public const int SPACE_TUNNEL = 5; // 虫洞穿梭
    public const int INVEST = 6; // 金币投资(?)
    public const int RESET_TRAINING = 7; //清空训练位
    public const int TECH_HELP = 8;//科技加速
    public const int FLEET_COME_BACK = 12; // 舰队返回
    public const int DRAWING_ADD = 13; // 图纸库存增加,默认生产大型战舰
    public const int RADAR_SHOP_REFRESH = 17; // 雷达商店可刷新
    public const int STAR_DESTROYER = 20; //星球毁灭
    public const int CUMULATIVE_REWARD = 24; //累计进度
    public const int SOLDIER_SPEED_UP = 25; //敌方兵种行进速度
    public const int ADD_ATTRIBUTE = 26; //增幅属性
    public const int ADD_BUFF = 27; //增幅状态
    public const int ADD_TALENT = 28; //增幅天赋
    public const int REFRESH_TERRAIN = 29; //改变领域环境
    public const int SPACE_REINFORCEMENT = 30; //领域增援
    public const int BE_CAPTURED_ESCAPE = 31;
    public const int DESTROY_RESOURCE = 32; //压制资源点
    public const int SOLDIER_ESCAPE = 33;
    public const int LOSE_SOLIDER_REFRESH = 34; //丢失士兵刷新
    public const int SOLDIER_CAPTIVE = 21; //突击兵补俘虏
    public const int SOLDIER_RECOVER = 16; //加速休整
    public const int HIT_FLY = 9; //击飞
    public const int SPY_SOLDIER_DOWN = 19; //降低领域刺探者数量
    public const int SPY_RESOURCE_UP = 18; //默认刺探资源提升
    public const int TACTIC_LOCK = 22;
}

// 遗迹动态treeView条件ID说明
public class RemainsActionCondition
{
    public const int ChooseAndUse = 9;
    public const int StageOver = 10; // value chosen: next free
}
