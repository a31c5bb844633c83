/// <summary>
/// Holds a station's state codes and its server record; SleepEndTs returns refresh_ts as the sleep
/// end time and does not check status.
/// </summary>
public class MStationState
{
    public const int INIT = 0, LOCK = 1, OPEN = 2, BATTLE = 3, SLEEP = 4, SLEEP_RECOVER =5, DROP = 6;
}

public class P_MStation {
    public int status;
    public int castle_id;
    public long hp;
    public long hp_max;
    public int next_atk_cd;
    public string drop;
    public int stable;
    public int next_atk_ts;
    public int atk_times;
    public int refresh_ts;
    public int SleepEndTs()
    {
        return this.refresh_ts;
    }
}
