/*
 * Maps ship ids to captain ship config rows, throwing on unknown ids, and reads a row's captain id
 * and first skill id.
 */
using System;
using System.Collections.Generic;

public class DataCaptainShip
{
	Dictionary<int, cfg_captain_ship> _data;

	//初始化数据
	//key shipId
	public void Init(Dictionary<int, cfg_captain_ship> data)
	{
		_data = data;
	}

	//获取data
	public cfg_captain_ship GetCaptainShipData(int shipId)
	{
		cfg_captain_ship data;
		_data.TryGetValue(shipId, out data);
		if (data == null)
		{
			throw new Exception(string.Format("Can't find the cfg_captain_ship, shipId={0}",shipId));
		}
		return data;
	}

    //根据shipId 获得舰长id
    public int GetCaptainId(int shipId)
    {
        var data = GetCaptainShipData(shipId);
        return data.captain_id;
    }

    public int GetSkillId(int shipId)
    {
        var data = GetCaptainShipData(shipId);
        if (string.IsNullOrEmpty(data.skill))
        {
            throw new Exception(string.Format("Can't be null, shipId={0}", shipId));
        }
        // skill is a comma list and only the first id is used: "501,502" gives 501; a null or
        // empty field throws first.
        string[] skillIds = data.skill.Split(',');
        return int.Parse(skillIds[0]);
    }
}
