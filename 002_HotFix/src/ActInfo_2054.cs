/*
 * Tracks one mission's progress for activity 2054 from avalue and claims its reward through an
 * RPC. After the claim, the activity is re-requested rather than updated locally.
 */
using UnityEngine;
public class ActInfo_2054 : ActivityInfo
{
    private int _doNumber;
    public int DoNumber { get { return _doNumber; } }
    private int _tid;
    public int Tid { get { return _tid; } }
    private bool _get;
    public bool IsGet { get { return _get; } }
    private bool _finished;
    public bool Finished { get { return _finished; } }

    public override void InitUnique()
    {
        // A null avalue leaves every field as it was, which is zero or false on a new instance.
        if (_data.avalue == null)
        {
            return;
        }

        _doNumber = int.Parse(_data.avalue["do_number"].ToString());
        // get_reward and finished arrive as integers, and any nonzero value counts as true.
        _get = (int.Parse(_data.avalue["get_reward"].ToString()) != 0);
        _tid = int.Parse(_data.avalue["tid"].ToString());
        _finished = (int.Parse(_data.avalue["finished"].ToString()) != 0);
    }

    public override bool IsAvaliable()
    {
        // Also requires the player's uchief to equal 1; IsDuration is not checked here.
        return (Singleton<PlayerInfo>.Instance.Info.uchief == 1) && CanGetAward();
    }

    public bool CanGetAward ()
    {
        return _finished && !_get;
    }

    public void GetReward()
    {
        Rpc.SendWithTouchBlocking<ActivityInfo.P_ActCommonReward>("getAct2054Reward", null, (ActivityInfo.P_ActCommonReward data) =>
        {
            Uinfo.Instance.AddItem(data.get_items, true, false);
            MessageManager.ShowRewards(data.get_items);
            Singleton<ActivityManager>.Instance.RequestUpdateActivityById(_aid, null);
        }, null);
    }
}
