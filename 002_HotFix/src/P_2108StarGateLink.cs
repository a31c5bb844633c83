/// <summary>
/// Plain record of id, uid, castle_id, user_castle_id and name.
/// </summary>
public class P_2108StarGateLink
{
	public int id;

	public int uid;

	public int castle_id;

	public int user_castle_id;

	public string name;
}
