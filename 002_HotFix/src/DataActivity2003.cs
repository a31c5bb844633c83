/*
 * Defines act 2003 mission and reward rows and serves lookups over the two dictionaries that Init
 * stores. GetData and GetReward throw KeyNotFoundException on a missing id. The day queries scan
 * every row and split them by mission_group into the progress mission and the normal missions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class cfg_act_2003
{
	public int tid {get;set;}
	private string _name;
	/// <summary>
	/// The raw value is stored, and it is translated through Lang on every read.
	/// </summary>
	public string name {get{return Lang.TranslateFromDb(_name);} set{_name = value;}}
	public int day {get;set;}
	public int show_seq {get;set;}
	public int mission_group {get;set;}
	public int mission_finish {get;set;}
	public string click {get;set;}
	public string reward {get;set;}
	public int reward_value {get;set;}
	public int need_count {get;set;}
}

public class cfg_act_2003_reward
{
	public int id {get;set;}
	public string reward {get;set;}
	public int need_value {get;set;}
}
	

public class DataActivity2003
{
	Dictionary<int, cfg_act_2003> _data;
	Dictionary<int, cfg_act_2003_reward> _reward;
	public void Init(Dictionary<int, cfg_act_2003> data, Dictionary<int, cfg_act_2003_reward> reward)
	{
		_data = data;
		_reward = reward;
	}

	public cfg_act_2003_reward GetReward(int id)
    {   
		cfg_act_2003_reward data;
        _reward.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2003 data, id = " + id);
        }
        return data;
    }

	public cfg_act_2003 GetData(int id)
    {   
		cfg_act_2003 data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2003 data, id = " + id);
        }
        return data;
    }

	public List<cfg_act_2003> GetNormalMissionsByDay(int day)
	{
		// The capacity of 9 only presizes the list. Any number of matches is returned, in the
		// dictionary's enumeration order.
		var missions = new List<cfg_act_2003>(9);
		var all = _data.Values.ToList();
		for(var i = 0; i < all.Count; ++i)
		{
			if(all[i].day == day && all[i].mission_group != (int)Act2003MissionGroup.Progress)
			{
				missions.Add(all[i]);
			}
		}
		return missions;
	}

	/// <summary>
	/// Returns the first progress-group row found for the day, or null if there is none.
	/// </summary>
	public cfg_act_2003 GetProgressMissionByDay(int day)
	{
		var all = _data.Values.ToList();
		for(var i = 0; i < all.Count; ++i)
		{
			if(all[i].day == day && all[i].mission_group == (int)Act2003MissionGroup.Progress)
			{
				return all[i];
			}
		}
		return null;
	}
}
