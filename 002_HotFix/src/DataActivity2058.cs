/*
 * Groups act 2058 rows by step and then by day when Init runs. Lookups for a step use the nearest
 * configured step group at or below it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class cfg_act_2058
{
	public int day {get;set;}
	public int step {get;set;}
	public string reward {get;set;}
	public string other_reward {get;set;}
}
	

public class DataActivity2058
{
	List<cfg_act_2058> _dataAll;
	public void Init(List<cfg_act_2058> data)
	{
		_dataAll = data;
		InitData();
	}
	
	Dictionary<int,Dictionary<int,cfg_act_2058>> _allDataDic = new Dictionary<int, Dictionary<int, cfg_act_2058>>();
	
	/// <summary>
	/// A second row with the same step and day makes Dictionary.Add throw.
	/// </summary>
	private void InitData()
	{
		for (int i = 0; i < _dataAll.Count; i++)
		{
			if (_allDataDic.ContainsKey(_dataAll[i].step))
			{
				_allDataDic[_dataAll[i].step].Add(_dataAll[i].day, _dataAll[i]);
				continue;
			}
			Dictionary<int,cfg_act_2058>  tempDic = new Dictionary<int, cfg_act_2058>();
			tempDic.Add(_dataAll[i].day, _dataAll[i]);
	
			_allDataDic.Add(_dataAll[i].step, tempDic);
		}
	}
	
	public List<cfg_act_2058> GetCfgDetailList(int step)
	{
		return GetStepDic(step).Values.ToList();
	}

	
	public cfg_act_2058 GetCfgDetail(int day, int step)
    {
		var dic = GetStepDic(step);
		cfg_act_2058 cfg;
        dic.TryGetValue(day,out cfg);
        if (cfg == null)
        {
			throw new KeyNotFoundException("Can't find act2058 data, day = " + day);
        }
        return cfg;
	}
	
	public Dictionary<int, cfg_act_2058> GetStepDic(int step)
	{
		var allKey = _allDataDic.Keys.ToList();
        // The keys are sorted in descending order, so the first key not above step is the largest
        // such key. Example: with keys 1, 5 and 10, step 7 gives the group for 5, and step 0 falls
        // back to the smallest key, 1. With no groups, the fallback index throws.
        allKey.Sort((int a, int b)=>{ return b-a;});
        for (int i = 0; i < allKey.Count; i++)
        {
            if (step >= allKey[i])
            {
                return _allDataDic[allKey[i]];
            }			
        }
        var last = allKey[allKey.Count - 1];
        return _allDataDic[last];
	}

	
}
