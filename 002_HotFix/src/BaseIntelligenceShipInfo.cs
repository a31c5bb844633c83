using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 情报舰: the emergency tasks the server hands out (type 1 attack, 2 flight rebel, 3 exploration,
/// 4 limited-time shop; see cfg_emergency) and the actions on them. Every action answers with the
/// task as it is now, which replaces the stored one (or removes it when the reply has none).
/// </summary>
public class BaseIntelligenceShipInfo : Singleton<BaseIntelligenceShipInfo>
{
    private P_EmergencyTasks _tasks = new P_EmergencyTasks { emergency_tasks = new List<EmergencyInfo>() };
    private List<int> _flightRebelFleetIds = new List<int>();

    public void InitEmergencyInfo(Action onFinish)
    {
        Rpc.Send<P_EmergencyTasks>("getEmergencyInfo", null, data =>
        {
            _tasks = data;
            if (_tasks.emergency_tasks == null)
                _tasks.emergency_tasks = new List<EmergencyInfo>();
            onFinish?.Invoke();
        });
    }

    public P_EmergencyTasks GetEmergencyInfoList()
    {
        return _tasks;
    }

    public int GetLeftEmergencyCount()
    {
        return _tasks.left_count;
    }

    /// <summary>
    /// The intelligence level follows the rebel dungeons cleared (cfg_emergency_lv.rebel_mid).
    /// </summary>
    public int GetCurrentRebelLevel()
    {
        var lv = Cfg.EmergencyTask.GetCurrentEmergencyLvInfo(CurrentRebelMid());
        return lv == null ? 0 : lv.lv;
    }

    /// <summary>
    /// The rebel dungeon to clear for the next level; -1 at the top level.
    /// </summary>
    public int GetNextRebelMid()
    {
        return Cfg.EmergencyTask.GetNextLvMid(CurrentRebelMid());
    }

    private static int CurrentRebelMid()
    {
        var rebel = Singleton<StageInfo>.Instance.RebelInfo;
        return rebel == null ? 0 : rebel.cur_rebel;
    }

    public EmergencyInfo GetTaskInfoById(int id)
    {
        return _tasks.emergency_tasks.Find(t => t.id == id);
    }

    public bool CurrentTaskExist(int id)
    {
        return GetTaskInfoById(id) != null;
    }

    /// <summary>
    /// The newest task (the server lists them oldest first), or null without tasks.
    /// </summary>
    public EmergencyInfo GetLatestTaskType()
    {
        var list = _tasks.emergency_tasks;
        return list.Count == 0 ? null : list[list.Count - 1];
    }

    /// <summary>
    /// Ships out on an exploration task that is under way ("index|shipId" pairs, 0 is no ship).
    /// </summary>
    public List<int> GetExploringShips()
    {
        var ships = new List<int>();
        foreach (var mission in GetExploringMissions())
            ships.AddRange(DispatchedShips(mission));
        return ships;
    }

    /// <summary>
    /// The exploration under way that the ship is out on, or null.
    /// </summary>
    public BIFleetExploreMission GetExploreMissionByShipId(int shipId)
    {
        return GetExploringMissions().Find(m => DispatchedShips(m).Contains(shipId));
    }

    private List<BIFleetExploreMission> GetExploringMissions()
    {
        var missions = new List<BIFleetExploreMission>();
        foreach (var task in _tasks.emergency_tasks)
        {
            if (task.status == 1 && Cfg.EmergencyTask.GetEmergencyInfoByEid(task.eid).type == 3)
                missions.Add(JsonMapper.ToObject<BIFleetExploreMission>(task.detail));
        }
        return missions;
    }

    private static List<int> DispatchedShips(BIFleetExploreMission mission)
    {
        var ships = new List<int>();
        foreach (var pair in mission.cur_dispatch_shipIds.Split(','))
        {
            var shipId = int.Parse(pair.Split('|')[1]);
            if (shipId > 0)
                ships.Add(shipId);
        }
        return ships;
    }

    public void ReadTask(int id, Action onFinish)
    {
        Rpc.Send<P_EmergencyTaskResult>("readEmergencyTask", Json.ToJsonString(id), data =>
        {
            OnTaskResult(id, data);
            onFinish?.Invoke();
        });
    }

    public void AttackTaskParseInformation(int id, Action<EmergencyInfo> onFinish)
    {
        SendTaskAction("parseEmergencyAttackTask", id, Json.ToJsonString(id), data => onFinish?.Invoke(data.task));
    }

    public void AttackTaskGetReward(int id, Action onFinish)
    {
        SendTaskAction("getEmergencyAttackTaskReward", id, Json.ToJsonString(id), data => onFinish?.Invoke());
    }

    public void ExplorationMissionExplore(int id, Action<EmergencyInfo> onFinish)
    {
        SendTaskAction("exploreEmergencyMission", id, Json.ToJsonString(id), data => onFinish?.Invoke(data.task));
    }

    public void ExplorationMissionGetReward(int id, Action onFinish)
    {
        SendTaskAction("getEmergencyMissionReward", id, Json.ToJsonString(id), data => onFinish?.Invoke());
    }

    public void ExplorationMissionSelectShip(int id, int index, int shipId, Action onFinish)
    {
        SendTaskAction("selectEmergencyMissionShip", id, Json.ToJsonString(id, index, shipId), data => onFinish?.Invoke());
    }

    public void ExplorationMissionUnloadingShip(int id, int index, Action onFinish)
    {
        SendTaskAction("unloadEmergencyMissionShip", id, Json.ToJsonString(id, index), data => onFinish?.Invoke());
    }

    public void FlightRebelAtkRebel(int id, Action<P_Battle> onFinish)
    {
        SendTaskAction("attackEmergencyRebel", id, Json.ToJsonString(id), data => onFinish?.Invoke(data.battle_report));
    }

    public void FlightRebelGetReward(int id, Action onFinish)
    {
        SendTaskAction("getEmergencyRebelReward", id, Json.ToJsonString(id), data => onFinish?.Invoke());
    }

    /// <summary>
    /// Answers the shop's goods entry after the purchase; its count is the purchases left.
    /// </summary>
    public void LimitedTimeShopBuyItem(int id, int goodsId, Action<P_Item> onFinish)
    {
        SendTaskAction("buyEmergencyShopItem", id, Json.ToJsonString(id, goodsId), data =>
        {
            var goods = GlobalUtils.ParseItem(JsonMapper.ToObject<BITimeSpaceShopGoods>(data.task.detail).good);
            onFinish?.Invoke(Array.Find(goods, g => g.id == goodsId));
        });
    }

    /// <summary>
    /// The fleets that attack the shown flight rebel are that task's battle order.
    /// </summary>
    public void BIFlightRebelSetFleetIds(EmergencyInfo info)
    {
        _flightRebelFleetIds = ParseFleetIds(JsonMapper.ToObject<BIFlightRebel>(info.detail).battle_order);
    }

    public List<int> BIFlightRebelGetFleetIds()
    {
        return _flightRebelFleetIds;
    }

    /// <summary>
    /// fleetIds is the order as "4,1,7".
    /// </summary>
    public void BIFlightRebelSaveFleetIds(string fleetIds, Action onFinish)
    {
        Rpc.SendWithTouchBlocking<string>("saveEmergencyBattleOrder", Json.ToJsonString(fleetIds), data =>
        {
            _flightRebelFleetIds = ParseFleetIds(data);
            onFinish?.Invoke();
        });
    }

    private static List<int> ParseFleetIds(string order)
    {
        var ids = new List<int>();
        if (!string.IsNullOrEmpty(order))
        {
            foreach (var id in order.Split(','))
                ids.Add(int.Parse(id));
        }
        return ids;
    }

    private void SendTaskAction(string func, int id, string param, Action<P_EmergencyTaskResult> onFinish)
    {
        Rpc.SendWithTouchBlocking<P_EmergencyTaskResult>(func, param, data =>
        {
            OnTaskResult(id, data);
            onFinish(data);
        });
    }

    /// <summary>
    /// Takes the items the reply gave and took, then stores the task as it is now.
    /// </summary>
    private void OnTaskResult(int id, P_EmergencyTaskResult data)
    {
        if (!string.IsNullOrEmpty(data.get_item) || !string.IsNullOrEmpty(data.cost))
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost);
        if (!string.IsNullOrEmpty(data.get_item))
            MessageManager.ShowRewards(data.get_item);

        var list = _tasks.emergency_tasks;
        var index = list.FindIndex(t => t.id == id);
        if (data.task == null)
        {
            if (index >= 0)
                list.RemoveAt(index);
        }
        else if (index >= 0)
        {
            list[index] = data.task;
        }
        else
        {
            list.Add(data.task);
        }
        EventCenter.Instance.EmergencyTaskStatusChange.Broadcast();
    }
}

/// <summary>
/// One emergency task. status: 0 not started, 1 under way, 2 reward to claim; is_read 0 is new.
/// detail is the JSON of the type's own data (EmergencyAttackTaskInfo, BIFlightRebel,
/// BIFleetExploreMission, BITimeSpaceShopGoods).
/// </summary>
public class EmergencyInfo
{
    public int id;
    public int eid;
    public int status;
    public int is_read;
    public long end_ts;
    public string locationPos; // "x|y"，情报舰界面上的位置
    public string detail;
}

public class P_EmergencyTasks
{
    public List<EmergencyInfo> emergency_tasks;
    public int left_count; // 今日剩余触发情报次数
}

/// <summary>
/// The reply of a task action; task is null once the task is over.
/// </summary>
public class P_EmergencyTaskResult
{
    public EmergencyInfo task;
    public string get_item;
    public string cost;
    public P_Battle battle_report;
}

public class EmergencyAttackTaskInfo
{
    public int monster_id;
    public string castle_ids; // 目标星球 "id,id"
    public string rewards;
}

public class BIFlightRebel
{
    public string ship_pos; // "monsterId|position,..."
    public long rebel_fight; // 推荐战力
    public string reward;
    public int reward_id;
    public string battle_order; // 出战舰队 "4,1,7"
}

public class BIFleetExploreMission
{
    public int rate; // 成功率, 10000 = 100%
    public long start_ts;
    public long end_ts;
    public string cur_dispatch_shipIds; // "index|shipId,..."
    public string reward1;
    public string reward2;
}

public class BITimeSpaceShopGoods
{
    public string good; // "goodsId|purchases left,..."
}
