/*
 * Marks the state-mission process-reward guide and decides which reward entry it should point at.
 */
using System.Collections.Generic;

public class M_GetStateMissionProcessReward : SingletonMark<M_GetStateMissionProcessReward>
{
    private M_GetStateMissionProcessReward()
    {
    }

    public static M_GetStateMissionProcessReward Mark()
    {
        M_GetStateMissionProcessReward mark = new M_GetStateMissionProcessReward();
        AddMark(mark);
        return mark;
    }

    public bool CheckItem(int index)
    {
        List<P_StateMissionProcessReward> rewardList = StateMissionInfo.Instance.GetProcessRewardList();
        if (index >= rewardList.Count)
        {
            return false;
        }
        // The target is the first reward that is either not yet reached or reached but unclaimed.
        // For example, with entry 0 claimed and entry 1 reached but unclaimed, only index 1
        // matches. If every entry is claimed, the last index matches.
        for (int i = 0; i < rewardList.Count; i++)
        {
            P_StateMissionProcessReward data = rewardList[i];
            if (!data.IsEnough)
            {
                return index == i;
            }
            else
            {
                if (!data.is_got)
                {
                    return index == i;
                }
            }
        }
        return index == rewardList.Count - 1;
    }
}
