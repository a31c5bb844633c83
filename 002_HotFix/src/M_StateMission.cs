/*
 * Two singleton marks for daily state missions that choose which list row the guide points to.
 * Both sort the daily list by tid and accept any negative index. Otherwise they match only the
 * first qualifying row. The Ahead mark looks for the first unfinished mission whose
 * IsSubmitMission is 0. The Finish mark looks for the first finished mission whose reward is not
 * yet taken. When no row qualifies, every non-negative index fails.
 */
using System.Collections.Generic;

public class M_StateMissionAhead : SingletonMark<M_StateMissionAhead>
{
    private M_StateMissionAhead()
    {
    }

    public static M_StateMissionAhead Mark()
    {
        M_StateMissionAhead mark = new M_StateMissionAhead();
        AddMark(mark);
        return mark;
    }

    public bool CheckItem(int index)
    {
        if(index < 0)
        {
            return true;
        }

        List<P_StateMission> list = StateMissionInfo.Instance.GetDailyMission();
        // For example, tids 30, 10, 20 sort to 10, 20, 30, so index 0 refers to tid 10.
        list.Sort((P_StateMission a, P_StateMission b) =>
        {
            return a.tid.CompareTo(b.tid);
        });

        for (int i = 0; i < list.Count; i++)
        {
            P_StateMission data = list[i];
            if(data.finished == 0 && Cfg.StateMission.IsSubmitMission(data.tid) == 0)
            {
                return index == i;
            }
        }
        return false;
    }
}

public class M_StateMissionFinish : SingletonMark<M_StateMissionFinish>
{
    private M_StateMissionFinish()
    {
    }

    public static M_StateMissionFinish Mark()
    {
        M_StateMissionFinish mark = new M_StateMissionFinish();
        AddMark(mark);
        return mark;
    }

    public bool CheckItem(int index)
    {
        if (index < 0)
        {
            return true;
        }

        List<P_StateMission> list = StateMissionInfo.Instance.GetDailyMission();
        list.Sort((P_StateMission a, P_StateMission b) =>
        {
            return a.tid.CompareTo(b.tid);
        });

        for(int i=0;i<list.Count;i++)
        {
            P_StateMission data = list[i];
            if(data.finished>0 && data.get_reward <= 0)
            {
                return index == i;
            }
        }
        return false;
    }
}
