/// <summary>
/// Plain pair of main_castle_id and moon_castle_id integers, no behavior.
/// </summary>
public class P_2108JumpMap
{
	public int main_castle_id;
	public int moon_castle_id;
}
