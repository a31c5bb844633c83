/*
 * Tracks which equipment enhancements the player has unlocked and the enhancement choice made in
 * the UI for each equip. It also checks materials and builds equipment description text. The
 * unlock list is rebuilt from Cfg.EquipEnhance whenever the player levels up or season info
 * changes. The choices are cleared when FreeEquipChange fires. Every unlock check also requires at
 * least 5 season matches, so ServerStateList.SeasonInfo must be loaded first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
// 船舰装备强化信息
public class ShipEquipEnhanceInfo : Singleton<ShipEquipEnhanceInfo>
{
	// 保存玩家升级节点和强化契合度界面选中的信息
	Dictionary<P_ShipEquip, cfg_equip_enhance> _equipToSect = new Dictionary<P_ShipEquip, cfg_equip_enhance>(4);
	// 保存解锁的装备id列表, 需要排序
	List<int> _unlockEids = new List<int>(10);
    /// <summary>
    /// Reused by GetPreUnlock. Each call clears and refills it, so callers should not keep the
    /// returned list across calls.
    /// </summary>
    private readonly List<int> _preShow = new List<int>(2);
    /// <summary>
    /// Shared buffer for GetEquipDesc. It is reset at the start of each call.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.PlayerLvUp.AddListener(() => UpdateUnlockList());
        EventCenter.Instance.SeasonInfoUpdated.AddListener(UpdateUnlockList);
        EventCenter.Instance.FreeEquipChange.AddListener(ClearEnhanceTemp);
    }

	/// <summary>
	/// 是否打到过5次赛季
	/// </summary>
	/// <returns></returns>
	public bool OpenFunc()
	{
		return Singleton<ServerStateList>.Instance.SeasonInfo.season_match_count >= 5;
	}
	
	/// <summary>
	/// 更新一下解锁列表
	/// </summary>
	public void UpdateUnlockList()
	{
		_unlockEids.Clear();
		var all = Cfg.EquipEnhance.GetUnlockDic();
		int myPlayerLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
	    foreach (var data in all.Values)
        {
            // OpenFunc is checked for every entry. When it is false the list stays empty
            // regardless of level.
            if (data.ulevel <= myPlayerLv && OpenFunc())
            {
                _unlockEids.Add(data.id);
            }
        }
		EventCenter.Instance.ShipEnhanceUnlockListChange.Broadcast();
	}

    /// <summary>
    /// Returns entries that are shown but not yet unlocked: showlv &lt;= player level &lt; ulevel.
    /// For example, showlv 30, ulevel 40 and player level 35 qualifies, while level 40 does not.
    /// </summary>
    public List<int> GetPreUnlock()
    {
        _preShow.Clear();
        int playerLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        var all = Cfg.EquipEnhance.GetUnlockDic();
        foreach (var data in all.Values)
        {
            if (playerLv >= data.showlv && playerLv < data.ulevel && OpenFunc())
            {
                _preShow.Add(data.id);
            }
        }

        return _preShow;
    }
	
	/// <summary>
	/// 玩家当前可强化的装备
	/// </summary>
	/// <returns></returns>
	public List<int> GetUnlockList()
	{
		// Returns the internal list itself, so it changes when UpdateUnlockList runs.
		return _unlockEids;
	}

    /// <summary>
    /// 当前装备是否已强化过了
    /// </summary>
    /// <returns><c>true</c> if is enhanced the specified e; otherwise, <c>false</c>.</returns>
    /// <param name="e">E.</param>
    public bool IsEnhanced(P_ShipEquip e)
	{
		// A hid of 0 means the equip has no enhancement.
		return e.hid != 0;
	}

	/// <summary>
	/// Clears any earlier choice for this equip first. An enhanced equip then gets its next-level
	/// data as the default choice. An unenhanced or maxed equip is left with none.
	/// </summary>
	public void SetLvUpEquip(P_ShipEquip e)
	{
		_equipToSect.Remove(e);
		if (Cfg.EquipEnhance.IsEquipEnhanced(e.hid))
		{
			// 需要显示一下下一级的基础描述
			var nextData = Cfg.EquipEnhance.GetNextLvDataByHid(e.hid);
			if (nextData != null)
			{
				_equipToSect[e] = nextData;
			}
		}
	}

	/// <summary>
	/// Overwrites any earlier choice for the equip and tells listeners a choice was made.
	/// </summary>
	public void SetLvUpSect(P_ShipEquip e, cfg_equip_enhance sect)
	{
		_equipToSect[e] = sect;
		EventCenter.Instance.ShipEquipEnhanceSectChoosed.Broadcast();
	}

	public cfg_equip_enhance GetEnhancSectByEquip(P_ShipEquip e)
	{
		if (_equipToSect.ContainsKey(e))
		{
			return _equipToSect[e];
		}
		return null;
	}

	public void ClearEnhanceTemp()
	{
		_equipToSect.Clear();
	}

	/// <summary>
	/// 强化材料是否足够
	/// </summary>
	/// <param name="eid"></param>
	/// <param name="hid"></param>
	/// <returns></returns>
	public bool EquipEnhanceMatEnough(int eid, int hid)
	{
		// Returns false when the equip cannot be enhanced or is already at the top level. An
		// enhanced equip is checked against the next level's materials only. An unenhanced equip
		// counts as ready if any single option's materials are enough.
		if (!Cfg.EquipEnhance.EquipCanEnhance(eid))
		{
			// 如果当前装备是不可强化的装备
			return false;
		}

		if (Cfg.EquipEnhance.IsEquipEnhanced(hid))
		{
			// 如果已经强化了
			var nextData = Cfg.EquipEnhance.GetNextLvDataByHid(hid);
			if (nextData == null)
			{
				// 强化满级了
				return false;
			}

			return Singleton<ShipEquipInfo>.Instance.MatEnough(nextData.NeedItem);
		}
		else
		{
			// 强化几级的材料都足够就认为足够
			var sects = Cfg.EquipEnhance.GetSectsById(eid);
			for (int i = 0; i < sects.Count; i++)
			{
				var sect = sects[i];
				var data = Cfg.EquipEnhance.GetDataByIdSectAndLv(eid, sect);
				if (Singleton<ShipEquipInfo>.Instance.MatEnough(data.NeedItem))
				{
					return true;
				}
			}
			return false;
		}
	}

    /// <summary>
    /// Builds the description line by line: the plating name in a fixed color when plating_id &gt;
    /// 0 and enhanceDetail is set, then the enhancement desc if hid is nonzero, then its
    /// desc_action only when enhanceDetail is set, and last the equipment type name from the
    /// model's power.
    /// </summary>
    public string GetEquipDesc(P_ShipEquip equip, bool enhanceDetail = true)//不显示强化的具体属性
    {
        _sb.Length = 0;
        if (equip.plating_id > 0 & enhanceDetail)
        {
            Cfg.Item.GetItemQua(equip.plating_id);
            _sb.AppendLine(string.Format("<color={1}>{0}</color>", Cfg.Gilding.GetGildingName(equip.plating_id), 
                "#00CCFF"));
        }
        if (IsEnhanced(equip))
        {
            var enhanceData = Cfg.EquipEnhance.GetData(equip.hid);
            _sb.AppendLine(enhanceData.desc); // 加上强化前缀
            if (enhanceDetail)
                _sb.AppendLine(enhanceData.desc_action);
        }
        
        // 获得装备
        var power = Cfg.Equip.GetEquipPower(equip.e_id, equip.model);
        _sb.AppendLine(Cfg.Equip.GetEquipTypeName(power, "ffff66ff"));
        return _sb.ToString();
    }
}
