/*
 * Holds a get_rewards string and a list of P_2108MissionInfo.
 */
using System.Collections.Generic;

public class P_2108GetMissionReward
{
	public string get_rewards;

	public List<P_2108MissionInfo> mission_info;
}
