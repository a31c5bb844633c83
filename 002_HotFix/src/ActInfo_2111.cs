/*
 * Holds activity 2111's battle timestamp, last check timestamp and battle participant list.
 * InitUnique reads them from the activity data while in duration and broadcasts
 * Update2111BattleInfo. RefreshBattleInfo later replaces the check time and list with the server's
 * values and broadcasts again. IsInSelectPlayer looks for the current user's uid in that list.
 */
using System.Collections.Generic;
using LitJson;

public class ActInfo_2111 : ActivityInfo
{
    public readonly int RefreshLimitTs = 60;

    private static ActInfo_2111 _inst;

    public long BattleTs { get; private set; }
    public long BattleLeftTime
    {
        get
        {
            // Time left until BattleTs by the server clock, clamped at 0: BattleTs 1000 with
            // server time 940 gives 60, and server time 1005 gives 0.
            if (BattleTs > TimeManager.ServerTimestamp)
            {
                return BattleTs - TimeManager.ServerTimestamp;
            }
            return 0;
        }
    }
    public int LastCheckTs { get; private set; }
    public List<P_2111BattleInfo> BattleInfoList { get; private set; }

    public static ActInfo_2111 Instance
    {
        get
        {
            var actId = 2111;
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(actId))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2111)Singleton<ActivityManager>.Instance.GetActivityInfo(actId);
            }
            return _inst;
        }
    }

    public override void InitUnique()
    {
        if (_data.IsDuration())
        {
            BattleTs = int.Parse(_data.avalue["battle_ts"].ToString());
            LastCheckTs = int.Parse(_data.avalue["last_check_ts"].ToString());
            BattleInfoList = JsonMapper.ToObject<List<P_2111BattleInfo>>(_data.avalue["battle_info_list"].ToString());
            EventCenter.Instance.Update2111BattleInfo.Broadcast();
        }
    }

    public void RefreshBattleInfo(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2111RefreshBattleInfo>("refreshAct2111BattleInfo", null, (data) =>
        {
            LastCheckTs = data.last_check_ts;
            BattleInfoList = data.battle_info_list;
            EventCenter.Instance.Update2111BattleInfo.Broadcast();
            callback?.Invoke();
        });
    }

    public bool IsInSelectPlayer()
    {
        // Needs BattleInfoList set by InitUnique or RefreshBattleInfo; returns true at the first
        // entry whose uid equals User.Uid.
        for (int i = 0; i < BattleInfoList.Count; i++)
        {
            var info = BattleInfoList[i];
            if (info.uid == User.Uid)
            {
                return true;
            }
        }
        return false;
    }
}
