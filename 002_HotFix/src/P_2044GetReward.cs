/*
 * Plain data holder for activity 2044 rewards: a list and two counters.
 */
using System.Collections.Generic;
using UnityEngine;
public class P_2044GetReward
{
	public List<P_Item3> all_rewards;
	public int best_reward_get;
	public int must_get_process;

	public P_2044GetReward()
	{
	}
}
