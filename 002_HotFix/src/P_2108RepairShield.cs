/// <summary>
/// Plain pair of cur_shield and free_repair_count integers, no behavior.
/// </summary>
public class P_2108RepairShield
{
	public int cur_shield;

	public int free_repair_count;
}
