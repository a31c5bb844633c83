/*
 * Indexes the workshop table by team type. In Init it also groups the entries with a team type of
 * 10 or more by their last digit, and records the lowest required building level overall and per
 * group. The group lookups then answer which entries belong to a button type, and whether the
 * TimeWorkShop building level unlocks it. Init must run before any lookup.
 */
using System.Collections.Generic;
using System.Linq;

public class DataWorkShop
{
	private Dictionary<int, cfg_work_shop> _data;
	private Dictionary<int, List<cfg_work_shop>> _timeCrystalData;
	//个型解锁时间晶体额外的触发等级
	private Dictionary<int,int> _dicTimeCrystalQuaUnlockLv;
	public int TimeCrystalUnlockLv { get; private set; }

	public void Init(Dictionary<int, cfg_work_shop> data) {
		_data = data;
		_timeCrystalData = new Dictionary<int, List<cfg_work_shop>>();
		List<cfg_work_shop> dataForTimes = _data.Values.ToList();
		// 999 stays as the result when no entry has a team type of 10 or more.
		TimeCrystalUnlockLv = 999;
		_dicTimeCrystalQuaUnlockLv=new Dictionary<int, int>();
		for (int i = 0; i < dataForTimes.Count; i++) {
		    cfg_work_shop itemData = dataForTimes[i];
			if (itemData.team_type / 10 <= 0)
			{
			    continue;
			}
		    // The last digit picks the group, so team type 23 goes to group 3.
		    int qua = itemData.team_type % 10;
            if (!_timeCrystalData.ContainsKey(qua))
            {
                _timeCrystalData.Add(qua,new List<cfg_work_shop>());
            }

			_timeCrystalData[qua].Add(itemData);
		    if (itemData.blv_need < TimeCrystalUnlockLv)
            {
                TimeCrystalUnlockLv = itemData.blv_need;
            }
		    if (!_dicTimeCrystalQuaUnlockLv.ContainsKey(qua))
		    {
		       _dicTimeCrystalQuaUnlockLv.Add(qua,itemData.blv_need); 
		    }
		    else if(_dicTimeCrystalQuaUnlockLv[qua]>itemData.blv_need)
		    {
                _dicTimeCrystalQuaUnlockLv[qua]=itemData.blv_need; 
		    }
		}	
	}

	public int GetMatProduceTime(int teamType) {
		return GetData(teamType).produce_time;
	}

	public cfg_work_shop GetData(int teamType) {
		cfg_work_shop item;
		_data.TryGetValue(teamType, out item);
		if (item == null) {
			throw new KeyNotFoundException("Can't find the workShop produce data, qua = " + teamType);
		}
		return item;
	}

	public List<cfg_work_shop> GetDatasByBtnType(int btnType) {
		// An unknown button type throws KeyNotFoundException here, and the same happens in the two
		// lookups below.
		return _timeCrystalData[btnType];
	}

	public cfg_work_shop GetLowestLevelByBtnType(int btnType) {
		// Returns the first entry added to the group, which follows the dictionary's enumeration
		// order rather than blv_need.
		return _timeCrystalData[btnType][0];
	}

	public bool IsBtnTypeUnlock(int btnType) {
        return _dicTimeCrystalQuaUnlockLv[btnType] <= Singleton<BuildingInfo>.Instance.GetBuildingLv(BuildingType.TimeWorkShop);
	}

    public int GetTeamTypeByNeedLv(int lv) {
		List<int> teamTypeLst = new List<int>(_data.Keys);
		int maxTeamType=0;
	    // Returns the first team type whose blv_need equals lv. With no match it returns the
	    // largest team type, or 0 if none is above 0.
	    for (int i = 0; i < teamTypeLst.Count; i++) {
			int teamType = teamTypeLst[i];
			if (_data[teamType].blv_need == lv) {
				return teamTypeLst[i];
			}
		    maxTeamType = teamType > maxTeamType ? teamType : maxTeamType;
	    }
		return maxTeamType;
	}

	public P_Item[] GetProductNeed(int teamType) {
		return GlobalUtils.ParseItem(GetData(teamType).product_need);
	}

	public int GetGraphQua(int teamType) {
		return GetData(teamType).graph_qua;
	}

}
