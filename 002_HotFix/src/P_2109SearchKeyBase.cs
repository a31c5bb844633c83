/*
 * Tracking-list reply; only GetKeyBaseList reads its today_track_num field.
 */
using System.Collections.Generic;

public class P_2109SearchKeyBase
{
    public List<P_2109KeyBaseInfo> track_list;
    public int next_track_ts;
    public int today_track_num;
}
