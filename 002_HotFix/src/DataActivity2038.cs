/*
 * Holds the cfg_act_2038 dictionary set by Init; GetData returns the row for an id or throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;

public class DataActivity2038
{
	Dictionary<int, cfg_act_2038> _data;
	public void Init(Dictionary<int, cfg_act_2038> data)
	{
		_data = data;
	}

	public cfg_act_2038 GetData(int id)
    {   
		cfg_act_2038 data;
        _data.TryGetValue(id,out data);
        if (data == null)
        {
			throw new KeyNotFoundException("Can't find act2037 data, id = " + id);
        }
        return data;
    }
}
