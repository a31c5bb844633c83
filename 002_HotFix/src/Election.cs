/*
 * Election state and a ranked candidate list as plain serialized data: P_Election carries
 * elec_list of P_ElectionRank entries, and neither type has logic.
 */
using System;
public class P_Election
{
    public int step;
    public int end_ts;
    public int voted;
    public int voted_uid;
    public int voted_num;
    public System.Collections.Generic.List<P_ElectionRank> elec_list;
}

[Serializable]
public class P_ElectionRank
{
    public int uid;
    public string uname;
    public int uphoto;
    public int uchief;
    public int upower_history;
    public int vote_num;
    public int ulevel;
    public int world_pos;
}
