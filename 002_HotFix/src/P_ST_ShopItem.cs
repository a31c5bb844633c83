/// <summary>
/// One shop slot; shop_id2 is 0 when the slot sells a single item.
/// </summary>
public class P_ST_ShopItem
{
	public int shop_id1;

	public int shop_id2;
}
