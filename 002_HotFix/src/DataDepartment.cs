/*
 * Indexes department config for lookups by id, by skill, by row and by round, and links department
 * nodes into a grid graph. Init stores the tables, then builds a map from skill id to department.
 * A first pass over the nodes fills the node-by-id map, the per-department row groups, the start
 * nodes at (0,1) and a coordinate grid. A second pass gives each node a NearNodes list of its
 * orthogonal neighbours that share its department and round. The second pass relies on the
 * node-by-id map being complete, which is why it runs as a separate loop. The getters read these
 * maps; an unknown id usually throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class DataDepartment
{
    public readonly int CommissionId = 1;
    private Dictionary<int, cfg_department> _departmentData;
    /// <summary>
    /// Node id mapped to node. For a duplicate id the first node is kept, while both copies still
    /// go into the grid and row groups.
    /// </summary>
    private Dictionary<int, cfg_department_node> _dicNodeData;
    /// <summary>
    /// Department id mapped to pos_y (row), mapped to that row's nodes grouped by round.
    /// </summary>
    private Dictionary<int, Dictionary<int, CfgDepartmentNodeLine>> _departNodeData;


    public List<cfg_department_buy> BuyData { get; private set; }
    /// <summary>
    /// Department id mapped to round, mapped to the id of the node at pos_x 0, pos_y 1. If several
    /// nodes qualify, the first one wins.
    /// </summary>
    public Dictionary<int, Dictionary<int, int>> StartNodeId { get; private set; }


    /// <summary>
    /// 支援技能数据集
    /// </summary>
    private List<cfg_support_skill> _supportSkillData;
    /// <summary>
    /// 技能id => 部门id，用于通过技能id查找部门
    /// </summary>
    private Dictionary<int, int> _dicSkillToDepartment;

    public void Init(Dictionary<int, cfg_department> departmentData, List<cfg_department_node> nodeData, List<cfg_support_skill> supportSkillData, List<cfg_department_buy> buyData)
    {
        _departmentData = departmentData;
        _supportSkillData = supportSkillData;
        BuyData = buyData;

        // Add throws ArgumentException if two departments share a skill_id.
        _dicSkillToDepartment = new Dictionary<int, int>();
        var departmentDataList = _departmentData.Values.ToList();
        for (int i = 0; i < departmentDataList.Count; i++)
        {
            var item = departmentDataList[i];
            _dicSkillToDepartment.Add(item.skill_id, item.id);
        }

        // 处理节点数据
        _dicNodeData = new Dictionary<int, cfg_department_node>();
        _departNodeData = new Dictionary<int, Dictionary<int, CfgDepartmentNodeLine>>();
        StartNodeId = new Dictionary<int, Dictionary<int, int>>();
        // The grid is shared by all departments and rounds, so one cell can hold nodes from
        // several; the second pass filters them by department and round.
        var xyNodeDic = new Dictionary<int, Dictionary<int, List<int>>>(); // 每个坐标点都有哪些节点
        for (int i = 0; i < nodeData.Count; i++)
        {
            var node = nodeData[i];

            #region node data

            if (!_dicNodeData.ContainsKey(node.id))
            {
                _dicNodeData.Add(node.id, node);
            }
            if (!_departNodeData.ContainsKey(node.dept_id))
            {
                _departNodeData.Add(node.dept_id, new Dictionary<int, CfgDepartmentNodeLine>());
            }
            if (!_departNodeData[node.dept_id].ContainsKey(node.pos_y))
            {
                _departNodeData[node.dept_id].Add(node.pos_y, new CfgDepartmentNodeLine());
            }

            #endregion

            #region 启动节点统计

            if (node.pos_x == 0 && node.pos_y == 1)
            {
                if (!StartNodeId.ContainsKey(node.dept_id))
                {
                    StartNodeId.Add(node.dept_id, new Dictionary<int, int>());
                }
                if (!StartNodeId[node.dept_id].ContainsKey(node.round))
                {
                    StartNodeId[node.dept_id].Add(node.round, node.id);
                }
            }

            #endregion

            #region 坐标系中每个坐标点都有哪些节点

            if (!xyNodeDic.ContainsKey(node.pos_x))
            {
                xyNodeDic.Add(node.pos_x, new Dictionary<int, List<int>>());
            }
            if (!xyNodeDic[node.pos_x].ContainsKey(node.pos_y))
            {
                xyNodeDic[node.pos_x].Add(node.pos_y, new List<int>());
            }
            xyNodeDic[node.pos_x][node.pos_y].Add(node.id);
            // Each row created above receives a node at once, so its roundNodes is never null when
            // read later.
            _departNodeData[node.dept_id][node.pos_y].Add(node);

            #endregion
        }

        // 所有节点的线性连接关系
        for (int i = 0; i < nodeData.Count; i++)
        {
            // Writes NearNodes onto the config objects themselves. Neighbours are checked in the
            // order +x, -x, +y, -y.
            var node = nodeData[i];
            node.NearNodes = new List<int>();

            int keyX;
            if (xyNodeDic.ContainsKey(node.pos_x + 1))
            {
                keyX = node.pos_x + 1;
                if (xyNodeDic[keyX].ContainsKey(node.pos_y))
                {
                    var nd = xyNodeDic[keyX][node.pos_y];
                    for (int j = 0; j < nd.Count; j++)
                    {
                        var yShouldBeNodeId = nd[j];
                        // At most one node per neighbouring cell is linked: the first with a
                        // positive id in the same department and round. The break stops the search
                        // there.
                        if (yShouldBeNodeId > 0 && IsNodeInSameDptAndRound(node.id, yShouldBeNodeId))
                        {
                            node.NearNodes.Add(yShouldBeNodeId);
                            break;
                        }
                    }
                }
            }
            if (xyNodeDic.ContainsKey(node.pos_x - 1))
            {
                keyX = node.pos_x - 1;
                if (xyNodeDic[keyX].ContainsKey(node.pos_y))
                {
                    var nd = xyNodeDic[keyX][node.pos_y];
                    for (int j = 0; j < nd.Count; j++)
                    {
                        var yShouldBeNodeId = nd[j];
                        if (yShouldBeNodeId > 0 && IsNodeInSameDptAndRound(node.id, yShouldBeNodeId))
                        {
                            node.NearNodes.Add(yShouldBeNodeId);
                            break;
                        }
                    }
                }
            }

            // The same column is checked for the cells above and below.
            if (xyNodeDic.ContainsKey(node.pos_x))
            {
                keyX = node.pos_x;
                if (xyNodeDic[keyX].ContainsKey(node.pos_y + 1))
                {
                    var nd = xyNodeDic[keyX][node.pos_y + 1];
                    for (int j = 0; j < nd.Count; j++)
                    {
                        var yShouldBeNodeId = nd[j];
                        if (yShouldBeNodeId > 0 && IsNodeInSameDptAndRound(node.id, yShouldBeNodeId))
                        {
                            node.NearNodes.Add(yShouldBeNodeId);
                            break;
                        }
                    }
                }
                if (xyNodeDic[keyX].ContainsKey(node.pos_y - 1))
                {
                    var nd = xyNodeDic[keyX][node.pos_y - 1];
                    for (int j = 0; j < nd.Count; j++)
                    {
                        var yShouldBeNodeId = nd[j];
                        if (yShouldBeNodeId > 0 && IsNodeInSameDptAndRound(node.id, yShouldBeNodeId))
                        {
                            node.NearNodes.Add(yShouldBeNodeId);
                            break;
                        }
                    }
                }
            }
        }
    }

    public cfg_support_skill GetSupportSkillData(int id, int lv)
    {
        // Linear search that returns the row matching both id and lv, or null if none matches.
        for (int i = 0; i < _supportSkillData.Count; i++)
        {
            var data = _supportSkillData[i];
            if (data.id == id && data.lv == lv)
            {
                return data;
            }
        }
        return null;
    }

    public Sprite GetDptIcon(int id)
    {
        return JDResources.Load<Sprite>("Item/" + GetDepartmentData(id).icon);
    }

    public Sprite GetSupportSkillIcon(int id , int lv)
    {
        // The icon comes from the department that owns the skill id; an unknown skill throws
        // KeyNotFoundException.
        var dptId = _dicSkillToDepartment[id];
        return GetDptIcon(dptId);
    }
    public string GetSupportSkillName(int id, int lv)
    {
        // Throws NullReferenceException when GetSupportSkillData finds no row.
        return GetSupportSkillData(id, lv).name;
    }

    public int GetDptIdBySkill(int skillId)
    {
        return _dicSkillToDepartment[skillId];
    }
    public List<cfg_department> GetDepartmentList()
    {
        return _departmentData.Values.ToList();
    }

    public cfg_department GetDepartmentData(int id)
    {
        return _departmentData[id];
    }

    public List<cfg_department_node> GetNodesByDepartmentLine(int dptId , int line, int round)
    {
        // An unknown department throws KeyNotFoundException. A missing row or round returns null.
        // Otherwise the internal list is returned, not a copy.
        if (_departNodeData[dptId].ContainsKey(line) && _departNodeData[dptId][line].roundNodes.ContainsKey(round))
        {
            return _departNodeData[dptId][line].roundNodes[round];
        }
        return null;
    }

    public List<cfg_department_node> GetNodesByDptId(int dptId, int round)
    {
        var list = new List<cfg_department_node>();
        foreach (var kv in _departNodeData[dptId])
        {
            // Stops at the first row with no nodes for this round, so rows after it are not
            // included.
            if (!kv.Value.roundNodes.ContainsKey(round)) break;
            list.AddRange(kv.Value.roundNodes[round]);
        }
        return list;
    }

    public cfg_department_node GetNodeData(int nodeId)
    {
        return _dicNodeData[nodeId];
    }

    public int GetDptIdByNode(int nodeId)
    {
        return GetNodeData(nodeId).dept_id;
    }
    private bool IsNodeInSameDptAndRound(int nodeId1, int nodeId2)
    {
        // Both ids must exist in _dicNodeData, or GetNodeData throws KeyNotFoundException.
        var node1 = GetNodeData(nodeId1);
        var node2 = GetNodeData(nodeId2);
        return node1.dept_id == node2.dept_id && node1.round == node2.round;
    }
}


/// <summary>
/// 统计每一行含有的节点，按轮次
/// </summary>
class CfgDepartmentNodeLine
{
    /// <summary>
    /// 按轮次分组
    /// </summary>
    public Dictionary<int, List<cfg_department_node>> roundNodes;
    public void Add(cfg_department_node node)
    {
        var round = node.round;
        // The dictionary is created on the first Add.
        if (roundNodes == null) roundNodes = new Dictionary<int, List<cfg_department_node>>();
        if (!roundNodes.ContainsKey(round))
        {
            roundNodes.Add(round, new List<cfg_department_node>());
        }
        roundNodes[round].Add(node);
    }
}
