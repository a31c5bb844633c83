/*
 * Keeps the player's milestone data, a node list and a mission list fetched together by Refresh,
 * and answers progress queries from it. A server push with id 2114 triggers Refresh. Each reply
 * broadcasts MilepostUpdate with a flag that tells whether the node count changed, and the flag is
 * true on the first reply. Nodes of type 1 are completed through two missions with the same index;
 * other node types compare their progress with the need_count from the Milepost config. Every
 * query reads UserMilepostInfo directly, so a Refresh must have completed first.
 */
using System;
using System.Collections.Generic;

public class MilepostInfo : Singleton<MilepostInfo>
{
    public P_MilepostInfo UserMilepostInfo;
    private bool _hasInit;//是否已初始化
    private int _taskCount;//记录任务数量的值（用于判断更不更新UI）

    public override void Begin()
    {
        //监听push
        EventCenter.Instance.Push.AddListener((id, opcpde) =>
        {
            if (id == 2114) Refresh(null);
        });
    }

    public void Refresh(Action callback)
    {
        // Sent with Rpc.Send, not the touch-blocking variant used by the other classes here.
        Rpc.Send<P_MilepostInfo>("getUserMileStoneInfo", null, data =>
        {
            UserMilepostInfo = data;
            //首次进来时，更新Ui
            if (!_hasInit)
            {
                // The first reply records the node count and always asks for a full UI update.
                _taskCount = data.rookie_info.Count;
                _hasInit = true;
                EventCenter.Instance.MilepostUpdate.Broadcast(true);
            }
            else
            {
                // Later replies pass true only when the number of nodes changed, for example from
                // 5 to 6 after a new node opens, and then store the new count.
                EventCenter.Instance.MilepostUpdate.Broadcast(UserMilepostInfo.rookie_info.Count != _taskCount);
                _taskCount = UserMilepostInfo.rookie_info.Count;
            }
            callback?.Invoke();
        });
    }

    public void GetReward(int type, int uid, int taskid, Action callback = null)
    {
        Rpc.Send<P_Result>("getMilestoneReward", Json.ToJsonString(type, uid, taskid), data =>
        {
            Uinfo.Instance.AddItem(data.get_items);
            MessageManager.ShowRewards(data.get_items);
            // Refreshes so the get_reward flags match the server.
            Refresh(null);
            callback?.Invoke();
        });
    }

    #region 自用方法

    /// <summary>
    /// 当前指定节点是否已完成
    /// </summary>
    public bool IsNodeCompleted(int nodeIndex)
    {
        List<P_MissionInfo> missionInfos = GetMissionInfos(nodeIndex);
        // Requires exactly two missions, both finished; fewer or more give false.
        if (missionInfos == null || missionInfos.Count < 2)
            return false;

        //当前任务已完成
        if (missionInfos.Count == 2 && missionInfos[0].finished == 1 && missionInfos[1].finished == 1)
            return true;

        return false;
    }

    /// <summary>
    /// 当前排序最低的任务标识已完成
    /// </summary>
    public bool IsCurrentTaskCompleted()
    {
        List<P_RookieInfo> rookieInfoLs = UserMilepostInfo.rookie_info;
        for (int i = 0; i < rookieInfoLs.Count; i++)
        {
            P_RookieInfo info = rookieInfoLs[i];
            // True when no type-1 node has an unclaimed reward, which includes an empty node list.
            if (info.type == 1 && info.get_reward == 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 返回可领取奖励的任务数量
    /// </summary>
    /// <returns></returns>
    public int GetRewardCount()
    {
        int rewardCount = 0;
        for (int i = 0; i < UserMilepostInfo.rookie_info.Count; i++)
        {
            P_RookieInfo rookieInfo = UserMilepostInfo.rookie_info[i];
            if (rookieInfo.get_reward == 1)
                continue;

            // Type-1 nodes count when their first two missions are finished; other nodes count
            // when progress reaches the configured need_count.
            if (rookieInfo.type == 1)
            {
                List<P_MissionInfo> missionInfos = GetMissionInfos(rookieInfo.m_index);
                if (missionInfos.Count <= 1)
                    return 0;
                if (missionInfos[0].finished == 1 && missionInfos[1].finished == 1)
                    rewardCount++;
            }
            else
            {
                cfg_milestone milepostData = Cfg.Milepost.GetMilepostData(rookieInfo.type, rookieInfo.m_index);
                if (rookieInfo.progress >= milepostData.need_count)
                    rewardCount++;
            }
        }
        return rewardCount;
    }

    /// <summary>
    /// 获取所有节点信息
    /// </summary>
    public List<P_RookieInfo> GetAllNodeInfos()
    {
        return UserMilepostInfo.rookie_info;
    }

    /// <summary>
    /// 根据描述数据返回某个特定的节点信息
    /// </summary>
    public P_RookieInfo GetRookieNodeInfo(cfg_milestone_desc target)
    {
        for (int i = 0; i < UserMilepostInfo.rookie_info.Count; i++)
        {
            P_RookieInfo rookieInfo = UserMilepostInfo.rookie_info[i];
            // Both index and type must match; returns null when no node does.
            if (rookieInfo.m_index == target.index && rookieInfo.type == target.type)
                return rookieInfo;
        }
        return null;
    }

    /// <summary>
    /// 返回当前节点的2个任务详情
    /// </summary>
    public List<P_MissionInfo> GetMissionInfos(int index)
    {
        // Capacity 2 is only the starting size; every type-1 mission with this index is added.
        List<P_MissionInfo> missionInfos = new List<P_MissionInfo>(2);
        for (int i = 0; i < UserMilepostInfo.mission_info.Count; i++)
        {
            P_MissionInfo missionInfo = UserMilepostInfo.mission_info[i];
            if (missionInfo.m_index == index && missionInfo.type == 1)
                missionInfos.Add(missionInfo);
        }
        return missionInfos;
    }

    /// <summary>
    /// 所有任务是否完成
    /// </summary>
    public bool IsAllMissionComplete()
    {
        var rookieInfos = UserMilepostInfo.rookie_info;
        // Fewer nodes than the configured MaxRow means some nodes are still to come.
        if (rookieInfos.Count < Cfg.Milepost.MaxRow)
            return false;

        for (int i = 0; i < rookieInfos.Count; i++)
        {
            var rookieInfo = rookieInfos[i];
            if (rookieInfo.type == 1 && rookieInfo.get_reward == 0)
                return false;
        }
        return true;
    }
    #endregion
}

/// <summary>
/// 里程碑的玩家信息数据
/// </summary>
public class P_MilepostInfo
{
    public List<P_RookieInfo> rookie_info; //节点信息
    public List<P_MissionInfo> mission_info; //任务相关信息 
    public int enable; //是否激活
}

public class P_RookieInfo
{
    public int m_index; //索引
    public int type; //奖励编号
    public int mission_num; //任务编号
    public int do_number; //已完成数量
    public int get_reward; //奖励领取状态
    public int progress; //显示进度
}

public class P_MissionInfo
{
    public int tid; //mission_info表主键
    public int m_index; //索引
    public int type; //奖励编号
    public int finished; //是否完成
    public int do_number; //任务进度
}

/// <summary>领取奖励</summary>
public class P_Result
{
    public string get_items;
}
