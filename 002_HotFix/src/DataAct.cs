/*
 * Looks up cfg_act rows by id in a dictionary set by Init, which must run first. GetData throws on
 * an unknown id, while GetDivide returns -1 instead; CompareOrder and GetShowRewards both build on
 * GetData.
 */
using System;
using System.Collections.Generic;

public class DataAct    
{
	Dictionary<int, cfg_act> _data;
	public void Init(Dictionary<int, cfg_act> data)
	{
		_data = data;
	}

	public Dictionary<int, cfg_act> GetAllData()
	{
		return _data;
	}
	public cfg_act GetData(int aid)
    {   
		cfg_act data;
        _data.TryGetValue(aid,out data);
        if (data == null)
        {
			throw new System.Exception("cfg_act can't find aid " + aid);
        }
        return data;
    }

    /// <summary>
    /// Comparer: an id of 0 sorts first (two zeros still give -1), then lower divide, then higher
    /// priority. Example: with equal divide, priorities 5 and 3 give 3 - 5 = -2, so aid1 goes
    /// first.
    /// </summary>
    public int CompareOrder(int aid1,int aid2)
    {
		if (aid1 == 0)
		{
			return -1;
		}
        if (aid2 == 0)
        {
            return 1;
        }
        var data1 = GetData(aid1);
        var data2 = GetData(aid2);
        if (data1.divide != data2.divide)
        {
			return data1.divide - data2.divide;
        }
        return data2.priority - data1.priority;
    }

    public int GetDivide(int aid)
    {
		if (_data.ContainsKey(aid))
		{
			return _data[aid].divide;
		}
		return -1;
    }
	//奖励预览
	public List<P_Item> GetShowRewards(int aid)
    {
        var reward = GetData(aid).show_reward;
		return GetShowRewards(reward);
    }  
    /// <summary>
    /// Reads "step:items;..." pairs. An exact match on the current map step returns at once;
    /// otherwise the highest lower step is used. Example: "1:x;5:y;10:z" at step 7 gives y, and if
    /// every step is above 7 the result is null.
    /// </summary>
    public List<P_Item> GetShowRewards(string reward)
    {
        if (string.IsNullOrEmpty(reward))
        {
            return null;
        }
        var step = WorldUtils.Inst.GetMapStep();
        var split = reward.Split(';');
        var stepRewardDic = new Dictionary<int, string>();
        var maxStep = 0;
        for (var i = 0; i < split.Length; i++)
        {
            var eachStepSplit = split[i].Split(':');
            var eachStep = int.Parse(eachStepSplit[0]);
            if (eachStep == step )
            {
                return new List<P_Item>(GlobalUtils.ParseItem(eachStepSplit[1]));
            }
            else if (eachStep <= step)
            {
                stepRewardDic.Add(eachStep, eachStepSplit[1]);
                maxStep = maxStep > eachStep ? maxStep : eachStep;
            }
        }
        if (stepRewardDic.ContainsKey(maxStep))
        {
            return new List<P_Item>(GlobalUtils.ParseItem(stepRewardDic[maxStep]));
        }
        return null;
    }
}
