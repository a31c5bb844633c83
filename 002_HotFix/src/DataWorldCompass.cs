/*
 * Holds the world compass table. In Init it maps each compass id to the land types parsed from its
 * comma-separated land_type, so that GetType can find which compass id covers a land type.
 */
using System.Collections.Generic;
using System.Linq;

public class DataWorldCompass {
	private Dictionary<int, cfg_world_compass> _data;
	private Dictionary<int, List<int>> _dict = new Dictionary<int, List<int>>();

	public void Init(Dictionary<int, cfg_world_compass> data) {
		_data = data;
		// Clearing first lets Init run again with new data.
		_dict.Clear();
		foreach (var kv in _data)
		{
			var list = GetLandTypeList(kv.Key);
            // An entry with no land_type is skipped, and later entries are still
            // mapped.
            if (list == null)
			    continue;

		    if (_dict.ContainsKey(kv.Key))
            {
                _dict[kv.Key] = list;
            }else
            {
                _dict.Add(kv.Key,list);
            }
		}
	}

	public cfg_world_compass GetData(int wid) {
		cfg_world_compass item;
		_data.TryGetValue(wid, out item);
		if (item == null) {
			throw new KeyNotFoundException("Can't find the cfg_wild_seek data,id ==" +wid);
		}
		return item;
	}

	public string GetName(int wid)
	{
		return GetData(wid).name;
	}

	public List<int> GetLandTypeList(int wid)
	{
		var data = GetData(wid);
		if (string.IsNullOrEmpty(data.land_type))
		{
			return null;
		}


		// Each comma-separated part must be an integer or int.Parse throws; "3,7" gives [3, 7].
		var temp = data.land_type.Split(',');
	    var list = new List<int>();
	    foreach (var s in temp)
	    {
            list.Add(int.Parse(s));
	    }

		return list;
	}

	public int GetType(int landType)
	{
		// Returns the first id, in dictionary enumeration order, whose list holds landType, or 0
		// when none does. IsWildForSearch treats 0 as not searchable.
		using (var etor = _dict.GetEnumerator())
		{
		    while (etor.MoveNext())
		    {
		        var kv = etor.Current;
		        if (kv.Value.Contains(landType))
		        {
		            return kv.Key;
		        }
		    }
		}
	    return 0;
	}

    public bool IsWildForSearch(int landType)
    {
        return GetType(landType) != 0;
    }
   
    public UnityEngine.Sprite GetIcon(int landType)
    {
        // The argument is used as a compass id, and the icon name is loaded from the Item resource
        // folder.
        var icon = GetData(landType).icon;
        return JDResources.Load<UnityEngine.Sprite>("Item/" + icon);
    }
}
