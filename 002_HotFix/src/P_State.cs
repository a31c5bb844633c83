/*
 * Data records for state info, state building counts, technology entries and building-team
 * unlocks. Only P_State post-processes itself: once filled, it replaces state_desc with the result
 * of Lang.TranslateJsonString and leaves every other field as received.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marked Serializable, unlike the other records in this file.
/// </summary>
[Serializable]
public class P_State : IProtocolPostprocess {
    public string auth_name;
    public string state_desc;
    public string state_declaration;
    public int state_lv;
    public int state_rank;
    public int state;
    public int state_exp;
    public string exchange_res;
    public int hdmb_count;
    public int max_hdmb;
    public int get_hdmb_reward;
    public int season_countdown;
    public int change_name;
    public int change_flag;

    public int throne_lv;
    public int throne_exp;

    public int repeal_count;

    public void OnToObject() {
        state_desc = Lang.TranslateJsonString(state_desc, false);
    }
}



public class P_StateBuild {
    public int build_count;
    public int item_build_count;
    public string cost_item;
    public string get_item; 
}

public class P_Tech
{
    public int tid;
    public int tstep;
    public int ttype;
    public int finished;
    public long ts;
}

public class P_TechResearched
{
    public List<P_Tech> u_tech;
}
   
public class P_UnlockBuildingTeam {
    public string cost_items;
    public List<P_BuildingTeamInfo> building_team;
}
