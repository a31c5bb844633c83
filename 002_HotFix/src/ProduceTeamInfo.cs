/*
 * Keeps a client-side copy of one building's production queues (teams) and drives the server calls
 * that refresh, extend, speed up and harvest them. Subclasses supply Harvest and the RPC function
 * names, and the protected On* handlers apply server replies to Infos and broadcast EventCenter
 * events. Infos stays null until the first OnRefresh, so most queries expect Inited to be true.
 * UpdatePerSecond counts busy timers down and, once one runs out, calls Refresh. Refresh's reply
 * passes through OnRefresh, which compares the old and new teams and announces finishes, starts
 * and removals.
 */
using System;
using System.Collections.Generic;

[Serializable]
public abstract class ProduceTeamInfo
{
    /// <summary>
    /// Count of queues bought on top of the free ones. It is set from promote_lv on Refresh and
    /// incremented locally after IncreaseTeam. It is the base for the team totals and the extension
    /// prices.
    /// </summary>
    public int AddedProduceListNum; // 产线增加数量
    /// <summary>
    /// Copied from the server on each Refresh; nothing else here changes it.
    /// </summary>
    public int barr_time_lv; // 征兵时间加速等级
    private const int _maxIncreasedTeamNum = 10; //可扩充最大队列
    private const int _maxWorkShopIncreasedTeamNum=3;//造船厂可扩充最大队列

    public abstract ProduceType Type {get;}

    /// <summary>
    /// Team list for this building. It is null until the first OnRefresh, and after that each
    /// refresh replaces it rather than merging into it.
    /// </summary>
    public List<P_ProduceItem> Infos { get; private set; }

    public int BuildingPos { get; private set; }

    /// <summary>
    /// Virtual so subclasses can change the caps; IncreaseTeam does not check them itself.
    /// </summary>
    public virtual int MaxIncreasedTeamNum { get { return _maxIncreasedTeamNum; }}
    public virtual int MaxWorkShopIncreasedTeamNum {get{return _maxWorkShopIncreasedTeamNum;}}

    /// <summary>
    /// Asks the server for the team list, passing BuildingPos. Teams of other buildings in the
    /// reply are dropped; the loop runs backwards so Remove does not skip the item that slides into
    /// the freed index. Surviving teams get __isFinishing__ cleared so UpdateTime can flag them
    /// again. OnRefresh then compares them with Infos before the callback runs.
    /// </summary>
    public virtual void Refresh(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ProduceTeam>(GetRefreshFunctionName(), Json.ToJsonString(BuildingPos), delegate(P_ProduceTeam data) 
        {
            AddedProduceListNum = data.promote_lv;
            barr_time_lv = data.barr_time_lv;
            var produceList = data.produce_team;
            for (int i = produceList.Count - 1; i >= 0; i--)
            {
                var team = produceList[i];
                if (team.building_pos != BuildingPos)
                {
                    produceList.Remove(team);
                }
                else
                {
                    team.__isFinishing__ = false;
                }
            }

            OnRefresh(produceList);

            if (callback != null)
            {
                callback();
            }
        });
    }

    public abstract void Harvest(int id, int buildingPos, Action<P_Item[]> callback = null);

    /// <summary>
    /// Counts Busy teams. Like most queries here it dereferences Infos, so it throws if called
    /// before the first refresh.
    /// </summary>
    public int GetBusyTeamNum()
    {
        int busyTeamNum = 0;
        for (int i = 0, max = Infos.Count; i < max; i++)
        {
            var info = Infos[i];
            if (info.used == ProduceState.Busy)
            {
                ++busyTeamNum;
            }
        }
        return busyTeamNum;
    }

    /// <summary>
    /// Counts Wait teams; OnRefresh treats a change from Wait to Busy as a start.
    /// </summary>
    public int GetWaitTeamNum()
    {
        int waitTeamNum = 0;
        for (int i = 0; i < Infos.Count; i++)
        {
            var info = Infos[i];
            if (info.used == ProduceState.Wait)
            {
                ++waitTeamNum;
            }
        }
        return waitTeamNum;
    }

    public bool HasNextFreeQueue()
    {
        // True when the robot factory config reports a next queue level above zero for this
        // building's current level.
        return Cfg.RobotFactory.GetNextQueueLv(Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingPos), BuildingPos) > 0;
    }

    public abstract void HarvestWithAction(int id, System.Action callback);

    public bool HasFinishedTeam()
    {
        for (int i = 0; i < Infos.Count; i++)
        {
            var info = Infos[i];
            if(info.used == ProduceState.Finish)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike HasFinishedTeam, this also returns a team that still has out_put_rewards text even if
    /// it is not marked Finish. It returns null instead of throwing when Infos is unset. The first
    /// match in list order wins.
    /// </summary>
    public P_ProduceItem GetFinishedTeam()
    {
        if(Infos == null)
        {
            return null;
        }
        for (int i = 0; i < Infos.Count; i++)
        {
            var info = Infos[i];
            if (info.used == ProduceState.Finish || !string.IsNullOrEmpty(Infos[i].out_put_rewards))
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first busy team with a positive other_free value, or null.
    /// </summary>
    public P_ProduceItem GetOtherSpeedUpTeam()
    {
        for (int i = 0; i < Infos.Count; i++)
        {
            var info = Infos[i];
            if (info.used == ProduceState.Busy && info.other_free > 0)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取正在执行的第一个队列
    /// </summary>
    /// <returns></returns>
    public P_ProduceItem GetFirstTeamInfo()
    {
        for (int i = 0; i < Infos.Count; i++)
        {
            var info = Infos[i];
            if (info.used == ProduceState.Busy)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// After the server confirms, bumps the local count instead of waiting for Refresh. It deducts
    /// data.gold, adds any granted items and broadcasts ProduceTeamExtend with the building
    /// position.
    /// </summary>
    public void IncreaseTeam(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_IncreaseProduceTeam>(GetIncreaseTeamFunctionName(),
            Json.ToJsonString(BuildingPos), 
            delegate(P_IncreaseProduceTeam data) 
            {
                AddedProduceListNum++;
                Uinfo.Instance.Player.AddGold(-data.gold);
                if (!string.IsNullOrEmpty(data.get_items))
                {
                    Uinfo.Instance.AddItem(data.get_items, true);
                }
                EventCenter.Instance.ProduceTeamExtend.Broadcast(BuildingPos);                

                if (callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// Speeds up one team with a batch of items. Building type 6 selects tech, 13 commander
    /// equipment, and anything else soldier; an id of -1 shows an alert instead of calling the
    /// server. The RPC name comes from the type argument, not the building type. On reply the used
    /// items leave the bag. If isEnough, the team is marked finished locally; otherwise the
    /// server's team list replaces Infos through OnRefresh.
    /// </summary>
    public void Accelerate(ProduceType type, P_ProduceItem info,List<P_Item> accelerationList, bool isEnough, System.Action callback)
    {
        int id = info.id;
        var buildingType = Cfg.Building.GetBuildingTypeByPos(info.building_pos);
        SpeedUpType speedUpType;
        switch (buildingType)
        {
            case 6:
                speedUpType = SpeedUpType.TechSpeedUp;
                break;
            case 13:
                speedUpType = SpeedUpType.CaptEquipSpeedUp;
                break;
            default:
                speedUpType = SpeedUpType.SoldierSpeedUp;
                break;
        }
        if (id == -1)
        {
            if (speedUpType == SpeedUpType.TechSpeedUp)
            {
                Alert.Ok(Lang.Get("未在研究队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.SoldierSpeedUp)
            {
                Alert.Ok(Lang.Get("未在征兵队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.CaptEquipSpeedUp)
            {
                Alert.Ok(Lang.Get("未在指挥官装备生产队列中"), null);
                return;
            }
            return;
        }
        // The speed-up type goes to the server as an int, together with the id and the item
        // string.
        int typeInt = (int)speedUpType;
        string item = ItemToString(accelerationList);
        if (type == ProduceType.Tech)
        {
            Rpc.SendWithTouchBlocking<P_SpeedupOneKey>("techOnClickAcc", 
                Json.ToJsonString(typeInt, id, item), 
                delegate(P_SpeedupOneKey data)
                {
                    foreach (var goods in accelerationList)
                    {
                        Singleton<BagInfo>.Instance.AddItem(goods.id, -goods.Num);
                    }
                    if (isEnough)
                    {
                        var finishInfo = FindListItem(id);
                        finishInfo.used = ProduceState.Finish;
                        finishInfo.left_time = 0;
                        EventCenter.Instance.ProduceFinish.Broadcast(Type, finishInfo);
                    }
                    else
                    {
                        var list = data.tech_team;
                        foreach (var team in list)
                        {
                            team.__isFinishing__ = false;
                        }
                        OnRefresh(list);
                    }
                    if (data.talent_info != null)
                    {
                        Singleton<TalentInfo>.Instance.SetTalentInfo(data.talent_info);
                    }
                    if (callback != null) callback();
                });
            return;
        }
        //加速征兵
        else if (type == ProduceType.Soldier)
        {
            Rpc.SendWithTouchBlocking<P_SpeedupOneKey>("soldierOneClickAcc",
                Json.ToJsonString(typeInt, id, item),
                delegate (P_SpeedupOneKey data)
                {
                    foreach (var goods in accelerationList)
                    {
                        Singleton<BagInfo>.Instance.AddItem(goods.id, -goods.Num);
                    }
                    if (isEnough)
                    {
                        var finishInfo = FindListItem(id);
                        finishInfo.used = ProduceState.Finish;
                        finishInfo.left_time = 0;
                        EventCenter.Instance.ProduceFinish.Broadcast(Type, finishInfo);
                        // After the finish, the team named by data.new_id, if it is in Infos,
                        // becomes Busy, and UpdateTime(0) rebroadcasts times without counting
                        // down.
                        var nextInfo = FindListItem(data.new_id);
                        if(nextInfo != null)
                        {
                            nextInfo.used = ProduceState.Busy;
                            UpdateTime(0);
                        }
                    }
                    else
                    {
                        var list = data.soldier_team;
                        foreach (var team in list)
                        {
                            team.__isFinishing__ = false;
                        }
                        OnRefresh(list);
                    }
                    if (data.talent_info != null)
                    {
                        Singleton<TalentInfo>.Instance.SetTalentInfo(data.talent_info);
                    }
                    if (callback != null) callback();
                });
        }
        //加速指挥官装备打造
        else if (type == ProduceType.CaptEquip)
        {
            // This call sends 0 in place of the team id, while the isEnough branch still looks the
            // team up by id.
            Rpc.SendWithTouchBlocking<P_SpeedupOneKey>("commanderEquipOneClickAcc",
                Json.ToJsonString(typeInt, 0, item),
                delegate (P_SpeedupOneKey data)
                {
                    foreach (var goods in accelerationList)
                    {
                        Singleton<BagInfo>.Instance.AddItem(goods.id, -goods.Num);
                    }
                    if (isEnough)
                    {
                        var finishInfo = FindListItem(id);
                        finishInfo.used = ProduceState.Finish;
                        finishInfo.left_time = 0;
                        EventCenter.Instance.ProduceFinish.Broadcast(Type, finishInfo);                        
                    }
                    else
                    {
                        var list = data.produce_team;
                        foreach (var team in list)
                        {
                            team.__isFinishing__ = false;
                        }
                        OnRefresh(list);
                    }
                    if (data.talent_info != null)
                    {
                        Singleton<TalentInfo>.Instance.SetTalentInfo(data.talent_info);
                    }
                    if (callback != null) callback();
                });
        }
    }

    /// <summary>
    /// Joins items as id|Num pairs separated by commas, then drops the trailing comma:
    /// (101,2),(205,1) gives "101|2,205|1". Needs at least one item; with an empty list Remove gets
    /// index -1 and throws.
    /// </summary>
    private string ItemToString(List<P_Item> accelerationList)
    {
        string s = "";
        foreach (P_Item item in accelerationList)
        {
            s += item.id.ToString() + "|" + item.Num.ToString() + ",";
        }
        s = s.Remove(s.Length - 1, 1);
        return s;
    }

    /// <summary>
    /// Finishes one team for gold through the subclass's RPC. The team is found by id and marked
    /// Finish with zero time before events go out, so it must already be in Infos. Tech also
    /// updates talent info and broadcasts UseRobot. A message shows only when gold was spent. If
    /// data.new_id matches a team in Infos, that team becomes Busy and its time is rebroadcast.
    /// </summary>
    public void Speedup(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ProduceSpeedup>(GetSpeedupFunctionName(), Json.ToJsonString(id), 
            delegate(P_ProduceSpeedup data)
            {
                P_ProduceItem finishInfo = FindListItem(id);

                finishInfo.used = ProduceState.Finish;
                finishInfo.left_time = 0;

                Uinfo.Instance.Player.AddGold(-data.gold);
                
                if(Type == ProduceType.Tech)
                {
                    Singleton<TalentInfo>.Instance.SetTalentInfo(data.talent_info);
                    EventCenter.Instance.UseRobot.Broadcast();
                }
                
                EventCenter.Instance.ProduceFinish.Broadcast(Type, finishInfo);

                if (data.gold > 0)
                {
                    switch (Type)
                    {
                        case ProduceType.Tech:                            
                            MessageManager.Show(Lang.Get("使用[{0}氪晶]加速研究成功", data.gold));
                            break;
                        case ProduceType.Soldier:                            
                            MessageManager.Show(Lang.Get("使用[{0}氪晶]加速征兵成功", data.gold));
                            break;
                        case ProduceType.CaptEquip:                            
                            MessageManager.Show(Lang.Get("使用[{0}氪晶]加速打造成功", data.gold));
                            break;
                        case ProduceType.Mat:                            
                            MessageManager.Show(Lang.Get("使用[{0}氪晶]加速生产成功", data.gold));
                            break;
                    }
                }                

                finishInfo = FindListItem(data.new_id);
                if(finishInfo != null)
                {
                    finishInfo.used = ProduceState.Busy;
                    UpdateTime(0);
                }

                if(callback!=null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// Each subclass supplies the server function names used by Speedup, IncreaseTeam and Refresh.
    /// </summary>
    protected abstract string GetSpeedupFunctionName();
    protected abstract string GetIncreaseTeamFunctionName();
    protected abstract string GetRefreshFunctionName();

    /// <summary>
    /// Uses one time item on a team, with the same building-type mapping and -1 guard as
    /// Accelerate. speedUpTime is not computed here; it is handed back to the callback unchanged.
    /// </summary>
    public void SpeedUpByProp(P_ProduceItem info, int itemId, bool has, int speedUpTime, System.Action<int> callback = null)
    {
        SpeedUpType speedUpType;
        int id = info.id;
        var buildingType = Cfg.Building.GetBuildingTypeByPos(info.building_pos);
        switch (buildingType)
        {
            case 6:
                speedUpType = SpeedUpType.TechSpeedUp;
                break;
            case 13:
                speedUpType = SpeedUpType.CaptEquipSpeedUp;
                break;
            default:
                speedUpType = SpeedUpType.SoldierSpeedUp;
                break;
        }
        if (id == -1)
        {
            if (speedUpType == SpeedUpType.TechSpeedUp)
            {
                Alert.Ok(Lang.Get("未在研究队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.SoldierSpeedUp)
            {
                Alert.Ok(Lang.Get("未在征兵队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.ShipEquipSpeedUp)
            {
                Alert.Ok(Lang.Get("未在战舰装备生产队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.CaptEquipSpeedUp)
            {
                Alert.Ok(Lang.Get("未在指挥官装备生产队列中"), null);
                return;
            }
            return;
        }
        // buyType 1 uses an owned item and 2 buys one. Only a 2 can become 3, when the item is in
        // ScoreForgeSpeedUpItemList.
        int buyType = has ? 1 : 2;
        if (buyType == 2)
        {
            if(Cfg.Item.ScoreForgeSpeedUpItemList.Contains(itemId))
            {
                buyType = 3;
            }
        }        
        Rpc.SendWithTouchBlocking<P_ProduceSpeedupByProp>("useAccTimeItem",
            Json.ToJsonString(itemId, buyType, (int)speedUpType, id),
            delegate (P_ProduceSpeedupByProp data)
            {
                // Reply costs are applied locally: gold, cost_help_score taken from bag item 42,
                // and one owned item when has is true.
                Uinfo.Instance.Player.AddGold(-data.gold);
                Singleton<BagInfo>.Instance.AddItem(42, -data.cost_help_score);
                if (has)
                    Uinfo.Instance.AddItem(itemId, -1);
                if (buyType == 1)
                {
                    MessageManager.Show(Lang.Get("使用[{0}]x{1}成功", Cfg.Item.GetItemName(itemId), 1));
                }
                else if(buyType == 2 || buyType==3)
                {
                    MessageManager.Show(Lang.Get("购买[{0}]x{1}，并使用成功", Cfg.Item.GetItemName(itemId), 1));
                }
                
                // Tech and soldier replies carry a whole team list, while equipment replies carry
                // one team, which is wrapped in a new list. Any other type throws.
                List<P_ProduceItem> list;
                if (speedUpType == SpeedUpType.TechSpeedUp)                
                    list = data.tech_team;
                else if (speedUpType == SpeedUpType.SoldierSpeedUp)
                    list = data.soldier_team;
                else if (speedUpType == SpeedUpType.ShipEquipSpeedUp || speedUpType == SpeedUpType.CaptEquipSpeedUp)
                    list = new List<P_ProduceItem>() { data.produce_team };
                else
                    throw new System.AccessViolationException("cannot find speed up type:" + speedUpType.ToString());
                // Clearing the flag lets UpdateTime trigger a new Refresh for these teams.
                for (int i = 0; i < list.Count; i++)                
                    list[i].__isFinishing__ = false;                

                OnRefresh(list);
                if (callback != null)
                {
                    callback(speedUpTime);
                }
            });
    }
     
    /// <summary>
    /// Uses count copies of one item on a team, with no buy path, so count items are removed from
    /// the bag on reply. The callback gets item value times count: a value of 300 and a count of 4
    /// give 1200.
    /// </summary>
    public void SpeedUpMultiple(int itemId, P_ProduceItem info, int count, System.Action<int> callback = null)
    {
        SpeedUpType speedUpType;
        int id = info.id;
        var buildingType = Cfg.Building.GetBuildingTypeByPos(info.building_pos);
        switch (buildingType)
        {
            case 6:
                speedUpType = SpeedUpType.TechSpeedUp;
                break;
            case 13:
                speedUpType = SpeedUpType.CaptEquipSpeedUp;
                break;
            default:
                speedUpType = SpeedUpType.SoldierSpeedUp;
                break;
        }
        if (id == -1)
        {
            if (speedUpType == SpeedUpType.TechSpeedUp)
            {
                Alert.Ok(Lang.Get("未在研究队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.SoldierSpeedUp)
            {
                Alert.Ok(Lang.Get("未在征兵队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.ShipEquipSpeedUp)
            {
                Alert.Ok(Lang.Get("未在战舰装备生产队列中"), null);
                return;
            }
            else if (speedUpType == SpeedUpType.CaptEquipSpeedUp)
            {
                Alert.Ok(Lang.Get("未在指挥官装备生产队列中"), null);
                return;
            }
            return;
        }
        
        Rpc.SendWithTouchBlocking<P_ProduceSpeedupByProp>("useAccTimeItemMutiple",
            Json.ToJsonString(itemId, (int)speedUpType, id, count),
            delegate (P_ProduceSpeedupByProp data)
            {
                Uinfo.Instance.Bag.AddItem(itemId, -count);
                MessageManager.Show(Lang.Get("使用[{0}]x{1}成功", Cfg.Item.GetItemName(itemId), count));
                List<P_ProduceItem> list = null;
                if (speedUpType == SpeedUpType.TechSpeedUp)
                    list = data.tech_team;
                else if (speedUpType == SpeedUpType.SoldierSpeedUp)
                    list = data.soldier_team;
                else if (speedUpType == SpeedUpType.ShipEquipSpeedUp || speedUpType == SpeedUpType.CaptEquipSpeedUp)
                    list = new List<P_ProduceItem>() { data.produce_team };
                else
                    throw new System.AccessViolationException("cannot find speed up type:" + speedUpType.ToString());
                for (int i = 0; i < list.Count; i++)
                    list[i].__isFinishing__ = false;
                OnRefresh(list);
                int speedUpTime = Cfg.Item.GetItemValue(itemId) * count;
                if (callback != null)
                {
                    callback(speedUpTime);
                }
            });
    }

    /// <summary>
    /// Infos is left null here; the first OnRefresh sets it.
    /// </summary>
    protected ProduceTeamInfo(int buildingPos)
    {
        BuildingPos = buildingPos;
    }

    /// <summary>
    /// Appends the new team to Infos, so Infos must already be set. It then passes need_items to
    /// AddItem and broadcasts ProduceStart.
    /// </summary>
    protected void OnProduceStart(P_ProduceResult result, System.Action callback)
    {
        Infos.Add(result.pro_info);

        Uinfo.Instance.AddItem(result.need_items);

        EventCenter.Instance.ProduceStart.Broadcast(Type, result.pro_info);

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Removes the team and credits each recovered item. The ProduceCancel event then carries a new
    /// item holding only the id, Free state and this building, not the removed object.
    /// </summary>
    protected void OnProduceCancel(P_ProduceCancel energy,  P_ProduceItem info, Action callback)
    {
        var data = GlobalUtils.ParseItem(energy.recover_items);
        Infos.Remove(info);
        for (int i = 0; i < data.Length; i++)
        {
            var item = data[i];
            Uinfo.Instance.AddItem(item.id, item.count);
            MessageManager.ShowRewards(energy.recover_items);
        }

        P_ProduceItem changeInfo = new P_ProduceItem();
        changeInfo.id = info.id;
        changeInfo.used = ProduceState.Free;
        changeInfo.building_pos = BuildingPos;

        EventCenter.Instance.ProduceCancel.Broadcast(Type, changeInfo);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Adds every started team to Infos and broadcasts ProduceStart for each. It then subtracts the
    /// parsed need_items from the player's items.
    /// </summary>
    protected void OnOneClickProduce(P_ProduceOneClick result,  System.Action callback)
    {
        Infos.AddRange(result.pro_info);
        for (int i = 0, iMax = result.pro_info.Count; i < iMax; i++)
        {
            var info = result.pro_info[i];
            EventCenter.Instance.ProduceStart.Broadcast(Type, info);
        }

        var data = GlobalUtils.ParseItem(result.need_items);
        foreach (P_Item line in data)
        {
            Uinfo.Instance.AddItem(line.id, -line.count);

            MessageManager.Show(Lang.Get("已开始招募{0}个队列士兵"), result.teamLen);
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Applies a finish-all result for soldiers. Gold goes down, soldier_count is added to the
    /// building at buildingPos, and the items in items_info are subtracted. The server's
    /// soldier_team then goes through OnRefresh.
    /// </summary>
    protected void OnOneClickFinishNow(P_ProduceOneClickFinish data, int buildingPos, Action callback)
    {
        Uinfo.Instance.Player.AddGold(-data.gold);
        Uinfo.Instance.Soldier.GetInfo(buildingPos).AddSoldier(data.soldier_count);
        var items = GlobalUtils.ParseItem(data.items_info);
        foreach (P_Item line in items)
        {
            Uinfo.Instance.AddItem(line.id, -line.count);
        }

        MessageManager.Show(Lang.Get("{0}士兵已编入{1}"), GLobal.NumFormat(data.soldier_count), Cfg.Building.GetBuildingName(buildingPos));
        OnRefresh(data.soldier_team);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Only deducts need_items; unlike OnProduceStart it adds no team and broadcasts nothing.
    /// </summary>
    protected void OnPreProduce(P_ProduceResult result, Action callback)
    {
        var data = GlobalUtils.ParseItem(result.need_items);
        foreach (P_Item line in data)
        {
            Uinfo.Instance.AddItem(line.id, -line.count);
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Linear search by id. It returns null when no team has that id; the first match wins.
    /// </summary>
    protected P_ProduceItem FindListItem(int id)
    {
        P_ProduceItem info = null;
        for (int i = 0; i < Infos.Count; i++)
        {
            var line = Infos[i];
            if (line.id == id)
            {
                info = line;
                break;
            }
        }
        return info;
    }

    public bool Inited
    {
        get
        {
            return Infos != null;
        }
    }

    /// <summary>
    /// 免费的队列数量，如补贴的队列数量
    /// </summary>
    /// <returns></returns>
    public int GetFreeTeamNum()
    {
        // Total slots minus every listed team, whatever its state: 5 total with 3 teams gives 2.
        return GetTotalTeamNum() - Infos.Count;
    }

    /// <summary>
    /// 工作队列总数：已增加的队列数+免费队列数
    /// </summary>
    /// <returns></returns>
    public int GetTotalTeamNum()
    {
        return AddedProduceListNum + GetFreeAddedTeamNum();
    }

    /// <summary>
    /// Free extra queues equal building 28's level once it is unlocked, else 0. Virtual so
    /// subclasses can replace the rule.
    /// </summary>
    protected virtual int GetFreeAddedTeamNum()
    {
        if (!Uinfo.Instance.Building.IsBuildingUnlock(28))
        {
            return 0;
        }
        return Uinfo.Instance.Building.GetBuildingLv(28);
    }

    /// <summary>
    /// Like GetFreeTeamNum, but Free and Finish teams also count as available. With 5 slots and 4
    /// teams, one of them Finish, count becomes 3 and the result is 2.
    /// </summary>
    public int GetNonBusyTeamNum()
    {
        int max = AddedProduceListNum + GetFreeAddedTeamNum();
        int count = Infos.Count;
        for (var i = 0; i < Infos.Count; i++)
        {
            if (Infos[i].used == ProduceState.Free || Infos[i].used == ProduceState.Finish)
            {
                count--;
            }
        }
        return max - count;
    }

    public int GetFinishedTeamNum()
    {
        int count = 0;
        for (int i = 0; i < Infos.Count; i++)
        {
            if (Infos[i].used == ProduceState.Finish)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Takes the elapsed time dt and does nothing before the first refresh. When a busy team runs
    /// out for the first time, Refresh resyncs with the server.
    /// </summary>
    public void UpdatePerSecond(int dt)
    {
        if (Infos == null)
        {
            return;
        }

        bool needCheck = UpdateTime(dt);
        if (needCheck)
        {
            CheckFinish();
        }
    }

    private void CheckFinish()
    {
        Refresh(null);
    }

    /// <summary>
    /// A nonzero teamId removes that team and broadcasts it. teamId 0 removes every team that is
    /// Finish or has reward text, scanning backwards so removals don't skip entries. One combined
    /// Harvest event follows, whose pid is the first type-5000 tech met in that scan (checked only
    /// when Type is Tech), else 0.
    /// </summary>
    protected void OnHarvest(int teamId, P_Item[] data, Action<P_Item[]> callback)
    {
        if (teamId != 0)
        {
            var team = FindListItem(teamId);
            Infos.Remove(team);
            EventCenter.Instance.Harvest.Broadcast(Type, team);
        }
        else
        {
            bool hasTech = false;
            int findTechId = 0;

            for (int i = (Infos.Count - 1); i >= 0; i--)
            {
                P_ProduceItem line = Infos[i];
                if (line.used == ProduceState.Finish || !string.IsNullOrEmpty(Infos[i].out_put_rewards))
                {
                    if (Type == ProduceType.Tech && !hasTech)
                    {
                        if (Cfg.Tech.GetTechType(line.pid) == 5000)
                        {
                            hasTech = true;
                            findTechId = line.pid;
                        }
                    }
                    Infos.Remove(line);
                }
            }

            EventCenter.Instance.Harvest.Broadcast(Type, new P_ProduceItem() { pid = hasTech ? findTechId : 0, building_pos = BuildingPos });
        }

        if (callback != null)
            callback(data);
    }

    /// <summary>
    /// Same as the other overload, except the type-5000 check runs whatever Type is, and the
    /// callback gets no items.
    /// </summary>
    protected void OnHarvest(int teamId, P_Item[] data, Action callback)
    {
        if (teamId != 0)
        {
            var team = FindListItem(teamId);
            Infos.Remove(team);
            EventCenter.Instance.Harvest.Broadcast(Type, team);
        }
        else
        {
            bool hasTech = false;
            int findTechId = 0;

            for(int i =  (Infos.Count - 1); i >= 0; i--)
            {
                P_ProduceItem line = Infos[i];
                if  (Infos[i].used == ProduceState.Finish || !string.IsNullOrEmpty(Infos[i].out_put_rewards))
                {
                    if (!hasTech)
                    {
                        if (Cfg.Tech.GetTechType(line.pid) == 5000)
                        {
                            hasTech = true;
                            findTechId = line.pid;
                        }
                    }
                    Infos.Remove(line);
                }
            }

            EventCenter.Instance.Harvest.Broadcast(Type, new P_ProduceItem() { pid = hasTech ? findTechId : 0, building_pos = BuildingPos });
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Broadcasts a time update for each team whose left_time is zero or more, without changing any
    /// timer.
    /// </summary>
    void UpdateEvent()
    {
        List<P_ProduceItem> list = Infos;
        for (int i = 0; i < list.Count; i++)
        {
            P_ProduceItem info = list[i];
            if (info != null && info.left_time >= 0)
            {
                EventCenter.Instance.ProduceTimeUpdate.Broadcast(Type, info);
            }
        }
    }

    /// <summary>
    /// Subtracts dt from every Busy team and broadcasts its time. A team is flagged once its time
    /// reaches -1, not 0: with left_time 1 and dt 1, the first tick leaves 0 and the next gives -1
    /// and returns true. __isFinishing__ stops the same team from triggering again until Refresh
    /// clears it. A dt of 0 only rebroadcasts.
    /// </summary>
    protected bool UpdateTime(int dt)
    {
        bool needCheck_ = false;
        var list = Infos;
        if (list == null)
            return false;
        for (int i = 0; i < list.Count; i++)
        {
            P_ProduceItem info = list[i];
            if (info.used == ProduceState.Busy)
            {
                info.left_time -= dt;
                if (info.left_time <= -1 && (!info.__isFinishing__) && dt != 0)
                {
                    info.__isFinishing__ = true;
                    needCheck_ = true;
                }
                EventCenter.Instance.ProduceTimeUpdate.Broadcast(Type, info);
            }
        }
        return needCheck_;
    }

    public void ExtraUpdateTime()
    {
        UpdateTime(0);
    }

    public int GetLeftTime(int teamId)
    {
        return FindListItem(teamId).left_time;
    }

    /// <summary>
    /// The price grows linearly: with 2 queues already added, the next one costs 3 * 200 = 600.
    /// </summary>
    public virtual int GetIncreaseTeamPrice()
    {
        return (AddedProduceListNum + 1) * 200;
    }

    /// <summary>
    /// Fixed prices for the first three extensions (500, 2000, 10000); any later count returns 0,
    /// in line with the default cap of 3.
    /// </summary>
    public virtual int GetWorkShopIncreaseTeamPrice()
    {
        if(AddedProduceListNum == 0)
        {
            return 500;
        }
        if(AddedProduceListNum == 1)
        {
            return 2000;
        }
        if (AddedProduceListNum == 2)
        {
            return 10000;
        }
        return 0;
    }

    /// <summary>
    /// The first call just stores the list and raises no events. Later calls filter the list
    /// through ProduceManager for this building and swap it in. Each old team is then compared with
    /// the new team of the same id to broadcast finish, start or disappear events, and times are
    /// rebroadcast at the end.
    /// </summary>
    public void OnRefresh(List<P_ProduceItem> newTeamInfo)
    {
        if (Infos == null)
        {
            Infos = newTeamInfo;
            return;
        }

        newTeamInfo = Singleton<ProduceManager>.Instance.GetTeamList(newTeamInfo, BuildingPos);

        List<P_ProduceItem> oldTeamInfo = Infos;
        Infos = newTeamInfo;
        //检测需要被删除的数据
        for (int j = 0; j < oldTeamInfo.Count; j++)
        {
            P_ProduceItem existsItem = oldTeamInfo[j];
            bool exist = false;
            for (int i = 0; i < newTeamInfo.Count; i++)
            {
                P_ProduceItem refreshItem = newTeamInfo[i];
                if (existsItem.id == refreshItem.id)
                {
                    exist = true;
                    // Reward text turns the team into a Finish entry built from the first id|count
                    // pair: "301|5,402|1" gives pid 301, count 5. Only the local copy used for
                    // events is replaced; the entry in Infos stays as received.
                    if (!string.IsNullOrEmpty(refreshItem.out_put_rewards))
                    {
                        var arr = refreshItem.out_put_rewards.Split(new char[] { ',' })[0].Split(new char[] { '|' });
                        int pid = int.Parse(arr[0]);
                        int count = int.Parse(arr[1]);
                        refreshItem = new P_ProduceItem()
                        {
                            id = refreshItem.id,
                            used = ProduceState.Finish,
                            building_pos = refreshItem.building_pos,
                            pid = pid,
                            count = count
                        };
                    }
                    // Finish is announced only on the transition, so a team that was already
                    // finished doesn't fire again.
                    if (existsItem.used != ProduceState.Finish && refreshItem.used == ProduceState.Finish)
                    {
                        EventCenter.Instance.ProduceFinish.Broadcast(Type, refreshItem);
                    }

                    if (existsItem.used == ProduceState.Wait && refreshItem.used == ProduceState.Busy)
                    {
                        EventCenter.Instance.ProduceStart.Broadcast(Type, refreshItem);
                    }
                    break;
                }
            }
            // Old ids missing from the new list are reported as disappeared; new ids with no old
            // match raise no event here.
            if (!exist)
            {
                EventCenter.Instance.ProduceDisappear.Broadcast(Type, existsItem);
            }
        }
        ExtraUpdateTime();
    }
}
