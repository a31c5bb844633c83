/// <summary>
/// Internal pair of a target castle id and a cost_items string.
/// </summary>
internal class P_StarGateTranslate
{
	public int target_castle_id;

	public string cost_items;
}
