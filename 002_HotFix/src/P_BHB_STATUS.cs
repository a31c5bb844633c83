/// <summary>
/// Plain data record holding level, step, start and end timestamps, a kill total and league values.
/// </summary>
public class P_BHB_STATUS
{
    public int lv;
    public int step;
    public int start_ts;
    public int end_ts;
    public int kill_sum;
    public int init;
    public int league_id;
    public string league_in_battle;
}
