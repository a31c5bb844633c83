/// <summary>
/// Plain data record pairing a position and league id with atk and def values.
/// </summary>
public class P_BHB_FortressStatus
{
    public int pos;
    public int league_id;
    public int atk;
    public int def;
}
