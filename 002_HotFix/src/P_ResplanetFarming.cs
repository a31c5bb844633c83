/*
 * Data record for one resource-planet farming entry; _FleetAction_ItemRes reads its planet, item,
 * timestamps and max_count/max_time to show progress.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class P_ResplanetFarming
{
    public int wrid;
    public int uid;
    public int planet_id;
    public int ts_start;
    public int ts_end;
    public int itemid;
    public int col_total_time;
    public string ship_ids;
    public float max_count;
    public float max_time;
    public int start_ts;
    public int end_ts;
    public int ship_id;
}
