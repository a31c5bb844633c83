/// <summary>
/// Holds cost_item; AttackBoss deducts it only when it is non-empty.
/// </summary>
internal class P_2110AttackBoss
{
    public string cost_item;
}
