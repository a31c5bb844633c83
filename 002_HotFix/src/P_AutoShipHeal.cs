/// <summary>
/// Plain data holder of four public int fields; it has no behaviour.
/// </summary>
public class P_AutoShipHeal
{
    public int in_attack;
    public int soldier;
    public int ship_id;
    public int status;
}
