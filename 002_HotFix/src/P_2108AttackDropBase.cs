/// <summary>
/// Data holder with one string field, cost, and no behavior.
/// </summary>
public class P_2108AttackDropBase
{
	public string cost;
}
