/*
 * Plain data holder for activity 2043; timestamps are long, and finished and get_reward are ints.
 */
using UnityEngine;
public class P_Act2043Info
{
	public long start_ts;
	public string reward;
	public int uid;
	public int gold_level;
	public string data;
	public long end_ts;
	public int finished;
	public int get_reward;
	public int page;
	public int day;
	public int tid;
	public int today;
}
