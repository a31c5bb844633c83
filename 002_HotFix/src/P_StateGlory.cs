/*
 * Holds one player's nation prosperity data as sent by the server, plus lookups over its mission
 * list. A mission is found by tid, given directly or mapped from a prosperity level through
 * config, and a missing mission reads as unfinished or zero progress.
 */
using System.Collections.Generic;

//联盟繁荣信息
public class P_StateGlory
{
	public int nation;
	public int p_value;
	public int p_lv;
	public int build_count;
    public int item_build_count;
	public List<P_StateMission> mission;

    public bool IsGloryMissionFinishedByLv(int plv)
    {
        int target_mission_id = Cfg.State.GetGloryMissionId(plv);
        // The mission list must be non-null, because foreach over null throws. The first entry
        // with a matching tid decides the result.
        foreach (var i in mission)
        {
            if (i.tid == target_mission_id)
            {
                return i.finished == 1;
            }
        }
        return false;
    }
    public bool IsGloryMissionFinished(int tid)
    {
        foreach (var i in mission)
        {
            if (i.tid == tid)
            {
                return i.finished == 1;
            }
        }
        return false;
    }

    public int GetGloryMissionProcess(int plv)
    {
        int target_mission_id = Cfg.State.GetGloryMissionId(plv);
        foreach (var i in mission)
        {
            if (i.tid == target_mission_id)
            {
                return i.do_number;
            }
        }
        return 0;
    }
}
