/// <summary>
/// Plain data record for a fortress, where league_id simply returns state.
/// </summary>
public class P_BHB_Fortress
{
    public int is_birth;
    public string reach;
    public int point;
    public string desc;
    public int state;
    public int league_id => state;
}
