/// <summary>
/// Reply to the gold-paid castle lock: the cost items string and the new protection timestamp.
/// </summary>
public class P_LockCastItem
{
    public string cost_items;
    public long protect_ts;
}
