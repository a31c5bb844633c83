/// <summary>
/// Plain field containers that Rpc responses fill for tower warnings: P_TowerInfo holds one warning
/// summary and P_TowerItemInfo one detail row, linked by tid.
/// </summary>
public class P_TowerInfo
{
    public int atk_state;
    public int end_ts;
    public int is_win;
    public string atk_name;
    public int soldier;
    public int tid;
}

public class P_TowerItemInfo
{
    public string atk_name;
    public int is_defeated;
    public int atk_state;
    public int sum_soldier;
    public int team_id;
    public int total_fight;
    public int tid;
}
