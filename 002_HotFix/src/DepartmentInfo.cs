/*
 * Keeps the client's copy of department progress and of which support skill is assigned to which
 * fleet, and derives node states, red-point checks, skill levels and summed buff values from it.
 * Each server reply that returns a department list replaces DeptList and then calls
 * RefreshNodeStatus, which rebuilds DicDept and the per-node status map that GetNodeStatus and
 * HaveNodeToActive read. Support-skill replies rebuild both skill–fleet maps together. Most
 * queries assume Refresh or ActiveNode has already filled DeptList and DicDept, since those stay
 * null until then.
 */
using System.Collections.Generic;
using System.Linq;

public class DepartmentInfo : Singleton<DepartmentInfo>
{
    public List<P_Department> DeptList { get; private set; }
    public Dictionary<int, P_Department> DicDept { get; private set; } // key: dptId

    public Dictionary<int, int> DicSuppportSkillToFleet { get; private set; } = new Dictionary<int, int>(); // key: skillId, value: fleetId
    /// <summary>
    /// Mirror of DicSuppportSkillToFleet keyed by team id with the skill id as value; both are
    /// cleared and refilled together so they always agree.
    /// </summary>
    public Dictionary<int, int> DicFleetToSuppportSkill { get; private set; } = new Dictionary<int, int>();

    // 用于排序时刷新tablist设置为false
    public bool EnterAgendaTab = false;

    // key: dptId, key:node, value: 节点状态
    private Dictionary<int, Dictionary<int, int>> _nodesActiveStatus = new Dictionary<int, Dictionary<int, int>>();

    /// <summary>
    /// Replaces the whole department list, rebuilds the lookups, and only then broadcasts and calls
    /// back, so listeners see consistent data.
    /// </summary>
    public void Refresh(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_DepartmentInfo>("getDepartmentInfo", null, (P_DepartmentInfo data) =>
        {
            // DeptList must be assigned before RefreshNodeStatus, which iterates it.
            DeptList = data.dept_list;
            RefreshNodeStatus();

            EventCenter.Instance.DepartmentUpdate.Broadcast();
            callback?.Invoke();
        });
    }

    public void ActiveNode(int nodeId, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ActiveDptNode>("activeDepartmentNode", Json.ToJsonString(nodeId), (P_ActiveDptNode data) =>
        {
            // The activation cost in the reply is deducted before the new department state is
            // applied.
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false, false);

            DeptList = data.dept_list;
            RefreshNodeStatus();

            // The department is looked up after RefreshNodeStatus so DicDept already holds the new
            // data. An empty active list right after activating a node is treated as a fresh
            // round, so the id goes out with a new-round event instead of a plain update.
            int dptId = Cfg.Department.GetDptIdByNode(nodeId);

            // 没有新建一个Dpt
            if (DicDept[dptId].ActiveNodeList.Count != 0)
            {
                EventCenter.Instance.DepartmentUpdate.Broadcast();
            }
            else
            {
                EventCenter.Instance.DepartmentNewRoundStart.Broadcast(dptId);
            }
            callback?.Invoke();
        });
    }

    public void GetTeamSupportSkill(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_SupportSkill>>("getTeamSupportSkill", null, (List<P_SupportSkill> data) =>
        {
            HandleSupportSkill(data);
            EventCenter.Instance.SupportSkillUpdate.Broadcast();

            callback?.Invoke();
        });
    }

    public void SetTeamSupportSkill(int teamId, int skillId, System.Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_SupportSkill>>("setTeamSupportSkill", Json.ToJsonString(teamId, skillId), (List<P_SupportSkill> data) =>
        {
            HandleSupportSkill(data);
            EventCenter.Instance.SupportSkillUpdate.Broadcast();

            callback?.Invoke();
        });
    }

    /// <summary>
    /// The reply must not repeat a skill id or a team id among entries with skill_id &gt; 0,
    /// because Dictionary.Add throws on a duplicate key. Entries with skill_id 0 or below mean no
    /// skill and are left out of both maps.
    /// </summary>
    private void HandleSupportSkill(List<P_SupportSkill> list)
    {
        DicSuppportSkillToFleet.Clear();
        DicFleetToSuppportSkill.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            P_SupportSkill supportSkill = list[i];
            if (supportSkill.skill_id > 0)
            {
                DicSuppportSkillToFleet.Add(supportSkill.skill_id, supportSkill.team_id);
                DicFleetToSuppportSkill.Add(supportSkill.team_id, supportSkill.skill_id);
            }
        }
    }

    /// <summary>
    /// The level is the current round once that round has reached its unlock node count, otherwise
    /// the round before. Example: round 2 with UnlockNodeCount[2] = 5 and 3 active nodes gives 5
    /// &gt; 3, so the result is 1; with 5 active nodes it is 2.
    /// </summary>
    public int GetSupportSkillLv(int skillId)
    {
        int dptId = Cfg.Department.GetDptIdBySkill(skillId);
        P_Department dptInfo = GetDeptInfoById(dptId);
        if (Cfg.Department.GetDepartmentData(dptInfo.id).UnlockNodeCount[dptInfo.round] > dptInfo.ActiveNodeList.Count)
        {
            return dptInfo.round - 1;
        }
        return dptInfo.round;
    }

    public int GetSupportSkillQua(int skillId)
    {
        // Quality is the level shifted by 3, so level 1 gives 4.
        return GetSupportSkillLv(skillId) + 3;
    }

    /// <summary>
    /// Rebuilds both lookups from DeptList. The current round's start node is marked 0 (can open)
    /// before active nodes are applied, so a start node that is already active ends up as 1.
    /// Duplicate department ids would make DicDept.Add throw.
    /// </summary>
    private void RefreshNodeStatus()
    {
        if (DicDept == null)
        {
            DicDept = new Dictionary<int, P_Department>();
        }
        else
        {
            DicDept.Clear();
        }
        _nodesActiveStatus.Clear();
        for (int i = 0; i < DeptList.Count; i++)
        {
            P_Department dptData = DeptList[i];
            int dptId = dptData.id;
            DicDept.Add(dptId, dptData);
            _nodesActiveStatus.Add(dptId, new Dictionary<int, int>());
            int startNodeId = Cfg.Department.StartNodeId[dptId][dptData.round];
            _nodesActiveStatus[dptId][startNodeId] = 0;

            SetActiveNodeAndChildNodes(dptId, dptData.ActiveNodeList);
        }
    }

    /// <summary>
    /// Marks each active node 1 and each of its neighbours 0 unless it already has a status, so an
    /// active neighbour is never reset. Example: active node A with neighbours B and C gives A=1,
    /// B=0, C=0, and any node not reached stays absent, which GetNodeStatus reports as -1.
    /// </summary>
    private void SetActiveNodeAndChildNodes(int dptId, List<cfg_department_node> activeList)
    {
        for (int i = 0; i < activeList.Count; i++)
        {
            int activeNodeId = activeList[i].id;
            _nodesActiveStatus[dptId][activeNodeId] = 1;
            List<int> childNodes = Cfg.Department.GetNodeData(activeNodeId).NearNodes;
            for (int j = 0; j < childNodes.Count; j++)
            {
                int childNode = childNodes[j];
                if (!_nodesActiveStatus[dptId].ContainsKey(childNode))
                {
                    _nodesActiveStatus[dptId][childNode] = 0;
                }
            }
        }
    }

    // 0 能开启 1已开启 -1 未开启
    public int GetNodeStatus(int dptId, int nodeId)
    {
        // An unknown department or a node with no entry both read as -1.
        if (!_nodesActiveStatus.ContainsKey(dptId) || !_nodesActiveStatus[dptId].ContainsKey(nodeId))
        {
            return -1;
        }
        return _nodesActiveStatus[dptId][nodeId];
    }

    // 判断是否有红点显示
    public bool HaveNodeToActive()
    {
        // While EnterAgendaTab is true the red point is suppressed for every department.
        if (EnterAgendaTab)
        {
            return false;
        }

        for (int i = 0; i < DeptList.Count; i++)
        {
            P_Department dptInfo = DeptList[i];
            // Only departments with visible > 0 are checked.
            if (dptInfo.visible > 0 && HaveNodeToActive(dptInfo.id))
            {
                return true;
            }
        }
        return false;
    }

    public bool HaveNodeToActive(int dptId)
    {
        // The indexer throws KeyNotFoundException for a department with no status entry. For each
        // openable node, only the first item parsed from active_item is compared with the bag
        // count; the node counts once the player holds at least that many.
        foreach(var tmp in _nodesActiveStatus[dptId])
        {
            if (tmp.Value == 0)
            {
                P_Item needItem = GlobalUtils.ParseItem(Cfg.Department.GetNodeData(tmp.Key).active_item)[0];
                if (BagInfo.Instance.GetItemCount(needItem.id) >= needItem.count)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public P_Department GetDeptInfoById(int dptId)
    {
        // Returns null for an unknown id instead of throwing.
        if (DicDept.ContainsKey(dptId))
        {
            return DicDept[dptId];
        }
        return null;
    }

    //当前迭代为第一次，且所有 node 都没有激活时返回为 true
    public bool IsNotActiveAnyNode(int dptId)
    {
        P_Department info = GetDeptInfoById(dptId);

        // An unknown department (null) also counts as having nothing activated.
        if (info == null || (info.round == 1 && info.ActiveNodeList.Count == 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sums buff values per target ship type and buff id over every round so far. Fully completed
    /// rounds contribute all of their configured nodes, and the round in progress contributes only
    /// its active nodes. Example: round 3 with 4 configured nodes and 2 active gives completeRound
    /// 2, so rounds 1 and 2 add every node and round 3 adds the 2 active ones. Each buff entry is
    /// read as [id, value]; the first occurrence creates the attribute and later ones add to its
    /// Value.
    /// </summary>
    public Dictionary<int, Dictionary<int, P_DepartAddAttribute>> GetDepartmentAddValues(int dptId)
    {
        var departmentInfo = GetDeptInfoById(dptId);

        int currentRound = departmentInfo.round;
        int nodeDataCount = Cfg.Department.GetNodesByDptId(dptId, currentRound).Count;
        // When every node of the current round is active, that round counts as complete too, and
        // the loop below never reaches the active-list branch.
        int completeRound = departmentInfo.ActiveNodeList.Count == nodeDataCount ? currentRound : currentRound - 1;
        Dictionary<int, Dictionary<int, P_DepartAddAttribute>> dictionary = new Dictionary<int, Dictionary<int, P_DepartAddAttribute>>();

        for (int i = 1; i <= currentRound; i++)
        {
            List<cfg_department_node> list;
            if (i <= completeRound)
            {
                list = Cfg.Department.GetNodesByDptId(dptId, i);
            }
            else
            {
                list = departmentInfo.ActiveNodeList;
            }

            for (int j = 0; j < list.Count; j++)
            {
                var tmpNode = list[j];
                int type = tmpNode.target_ship_type;
                for (int k = 0; k < tmpNode.BuffList.Count; k++)
                {
                    var buff = tmpNode.BuffList[k];
                    int id = buff[0];
                    int value = buff[1];
                    if (!dictionary.ContainsKey(type))
                    {
                        dictionary.Add(type, new Dictionary<int, P_DepartAddAttribute>());
                    }
                    if (!dictionary[type].ContainsKey(id))
                    {
                        dictionary[type].Add(id, new P_DepartAddAttribute { TargetType = type, BuffId = id, Value = value });
                    }
                    else
                    {
                        dictionary[type][id].Value += value;
                    }
                }
            }
        }

        return dictionary;
    }

    public void BuyDepartmentActiveItem(int id, System.Action callback = null)
    {
        // Deducts the purchase cost from the reply, then adds the bought items and shows them.
        Rpc.SendWithTouchBlocking<P_BuyActiveItem>("buyDepartmentActiveItem", Json.ToJsonString(id), (P_BuyActiveItem data) =>
        {
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false, false);
            Uinfo.Instance.AddItemAndShow(data.get_item);
            callback?.Invoke();
        });
    }
}

public class P_DepartmentInfo
{
    public List<P_Department> dept_list;
}

public class P_SupportSkill
{
    public int team_id;
    public int skill_id;
}

public class P_ActiveDptNode
{
    public string cost_item;
    public List<P_Department> dept_list;
}

public class P_Department
{
    /// <summary>
    /// Only departments with a value above 0 take part in the overall red-point check.
    /// </summary>
    public int visible;
    public string nodes;
    public int round;
    public int id;

    /// <summary>
    /// Built on first access from nodes and cached, so a later change to nodes is not reflected. A
    /// segment that is not an integer makes int.Parse throw, and a null or empty string gives an
    /// empty list.
    /// </summary>
    private List<cfg_department_node> _activeNodeList;
    public List<cfg_department_node> ActiveNodeList
    {
        get
        {
            if (_activeNodeList == null)
            {
                if (!string.IsNullOrEmpty(nodes))
                {
                    List<int> tmpList = nodes.Split(',').Select(int.Parse).ToList();
                    _activeNodeList = new List<cfg_department_node>();
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        _activeNodeList.Add(Cfg.Department.GetNodeData(tmpList[i]));
                    }
                }
                else
                {
                    _activeNodeList = new List<cfg_department_node>();
                }
            }
            return _activeNodeList;
        }
    }
}

public class P_BuyActiveItem
{
    public string cost_item;
    public string get_item;
}

public class P_DepartAddAttribute
{
    public int TargetType;
    public int BuffId;
    public int Value;
}
