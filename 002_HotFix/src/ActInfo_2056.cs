/*
 * Tracks whether activity 2056 is finished. It fetches the league commander's world position
 * through a broadcast event and moves the main base by RPC.
 */
using UnityEngine;
public class ActInfo_2056 : ActivityInfo
{
    private bool _finished;
    public bool Finished { get { return _finished; } }

    public readonly JDEvent<int> Activity2056GetLeagueWorldPos = new JDEvent<int>("");

    public override void InitUnique()
    {
        if (_data.avalue == null)
        {
            return;
        }

        _finished = (int.Parse(_data.avalue["finished"].ToString()) != 0);        
    }

    public override bool IsAvaliable()
    {
        return IsDuration() && (!_finished);
    }

    /// <summary>
    /// The position is read only after LeagueInfo.Refresh calls back, so listeners get the
    /// refreshed value.
    /// </summary>
    public void GetLeagueWorldPos()
    {
        Singleton<LeagueInfo>.Instance.Refresh(delegate
        {
            int worldPos = Singleton<LeagueInfo>.Instance.Info.commander_world_pos;
            Activity2056GetLeagueWorldPos.Broadcast(worldPos);
        });
    }

    public void BaseMainToCommonder(int id)
    {
        // Captured when the request is sent and passed on when the reply arrives.
        float overTime = Time.deltaTime;
        Rpc.SendWithTouchBlocking<P_MoveCastle>("baseMainToCommonder", Json.ToJsonString(new object[] { id }), delegate(P_MoveCastle data)
        {
            // 本身部分数据更新
            WorldUtils.Inst.CallBaseWarpDone(overTime, data.target_castle_id);
            // 活动数据
            Singleton<ActivityManager>.Instance.RequestUpdateActivityById(_aid, null);
        }, null);
    }
}
