/*
 * Holds wreckage reform entries by id. GetData throws KeyNotFoundException for an unknown id, and
 * the getters return the desc, cost_wreckage and desc2 fields through it.
 */
using System.Collections.Generic;


public class DataWreckage
{
	private Dictionary<int, cfg_wreckage_reform> _data;

	public void Init(Dictionary<int, cfg_wreckage_reform> data) {
		_data = data;
    }

	public cfg_wreckage_reform GetData(int id) {
		cfg_wreckage_reform item;
		_data.TryGetValue(id, out item);
		if (item == null) {
			throw new KeyNotFoundException("Can't find the cfg_wreckage_reform  data, id = " + id);
		}
		return item;
	}
    public string GetWreckageDeac(int id)
    {
        return GetData(id).desc;
    }
    public int GetCostWreckage(int id)
    {
        return GetData(id).cost_wreckage;
    }
    public string GetWreckageDeac2(int id)
	{
		return GetData(id).desc2;
	}
}
