using UnityEngine;
/// <summary>
/// Plain data holders for activity 2047 purchases and state.
/// </summary>
public class Act2047BuyInfo
{
	public string item;
	public int cost;
	public int already_buy;
	public int buy_count;
	public int id;
}
public class Act2047StateInfo
{
	public int code;
	public long finish_ts;
	public int point;
}
