/// <summary>
/// buyWreckage reply: the updated wreckage entries and the cost item passed to Uinfo.AddItem.
/// </summary>
public class P_WreckageData
{
	public P_WreckageInfo[] wreckage_info;

	public string cost_item;
}
