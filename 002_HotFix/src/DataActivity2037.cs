/*
 * Defines the act 2037 row and wraps a dictionary of such rows. GetData throws on a missing id,
 * and GetActData returns a new list of all rows on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class cfg_act_2037
{
	public int tid {get;set;}
	public int step {get;set;}
	private string _desc;
	public string desc {get{return Lang.TranslateFromDb(_desc);} set{_desc = value;}}
	public string reward {get;set;}
	public int type {get;set;}
	private int lv {get;set;}
	public int mission_group {get;set;}
	public string mission_finish {get;set;}
	/// <summary>
	/// Parses the text before the first '|', or the whole string if there is no '|'; unparsable
	/// text yields 0. Example: "3|x" gives 3, whereas DataActivity2034 reads the last value
	/// instead.
	/// </summary>
	public int needCount { get { int value;  if (mission_finish.Contains('|')) { int.TryParse(mission_finish.Split('|')[0], out value); return value; } else { int.TryParse(mission_finish, out value);  return value; } } }
	public string click {get;set;}
}
	

public class DataActivity2037
{
	Dictionary<int, cfg_act_2037> _data;
	public void Init(Dictionary<int, cfg_act_2037> data)
	{
		_data = data;
	}

	public cfg_act_2037 GetData(int id)
    {   
		cfg_act_2037 data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2037 data, id = " + id);
        }
        return data;
    }

	public List<cfg_act_2037> GetActData()
	{
		return _data.Values.ToList();
	}

}
