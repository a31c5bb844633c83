/*
 * Serves commander level config: exp and talent point totals, head and body sprites, and equipment
 * slot unlock levels. Init maps each equip_num to the role_lv of the first row seen with it, in
 * dictionary order, and tracks the largest equip_num. Icon ids above 10000 refer to captains and
 * are either routed to captain data or rejected, while lower ids load sprites from hero/users_
 * paths. Lookups through GetData throw for a missing level, while a few getters read the
 * dictionary directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 指挥官数据
/// </summary>
public class DataRole
{
    private const int MaxCommanderWearSlotAmount = 6;
    private const int CaptainBodyIconStart = 10000;
    private Dictionary<int, cfg_lv_role> _data;

    /// <summary>
    /// Maps an equip slot count to the role level recorded for it in Init.
    /// </summary>
    private Dictionary<int, int> _commanderWearUnlockLv;

    private int _maxCdrEquipNum = 0;

    public void Init(Dictionary<int, cfg_lv_role> data)
    {
        _data = data;
        _commanderWearUnlockLv = new Dictionary<int, int>();
        foreach(var item in _data.Values)
        {
            if (!_commanderWearUnlockLv.ContainsKey(item.equip_num))
            {
                _commanderWearUnlockLv.Add(item.equip_num, item.role_lv);
                if (item.equip_num > _maxCdrEquipNum)
                {
                    _maxCdrEquipNum = item.equip_num;
                }
            }
        }
    }

    public cfg_lv_role GetData(int lv)
    {
        cfg_lv_role data;
        _data.TryGetValue(lv, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the RoleLv data, lv = " + lv);
        }

        return data;
    }

    public int GetNeedExpTotal(int lv)
    {
        var exp = 0;
        // Sums the exp of levels 1..lv-1, which is what is needed to reach lv. For example, lv 3
        // adds levels 1 and 2, and lv 1 gives 0.
        for (var i = 1; i < lv; i++)
        {
            exp += GetData(i).role_exp;
        }

        return exp;
    }

    public int GetNeedExp(int lv)
    {
        return GetData(lv).role_exp;
    }

    public int GetTotleTalentPoint(int lv)
    {
        var point = 0;
        // Unlike GetNeedExpTotal, this includes level lv itself, so lv 3 sums levels 1 to 3.
        for (int i = 1; i <= lv; i++)
        {
            point += GetData(i).talent_point;
        }
        return point;
    }

    public Sprite GetHeadIcon(int iconId, int headType = 0)
    {
        // For example, iconId 10005 loads captain 5's photo with the same headType.
        if (iconId > CaptainBodyIconStart)
        {
            return Cfg.Captain.GetCaptainPhoto(iconId - CaptainBodyIconStart, headType);
        }

        string res;
        if (headType == (int)RoleHeadType.Mini)
        {
            // Mini heads use a two-digit, one-based number with a _02 suffix, so iconId 4 gives
            // hero/users_05_02. Other heads use three digits, as in hero/users_005.
            res = string.Format("hero/users_{0}_02", (iconId + 1).ToString("00"));
        }
        else
        {
            res = "hero/users_" + (iconId + 1).ToString("000");
        }

        Sprite icon = JDResources.Load<Sprite>(res);
        if (icon == null)
        {
            throw new System.Exception("Undefiend player head icon: " + res);
        }

        return icon;
    }

    public Sprite SetBodyIcon(int iconId, Image parent)
    {
        if (iconId > CaptainBodyIconStart)
        {
            throw new System.ArgumentOutOfRangeException("iconId", "icon id > 10000 is captain. current is:" + iconId);
        }

        // Body sprites use the two-digit, one-based name, so iconId 4 gives hero/users_05.
        string res = "hero/users_" + (iconId + 1).ToString("00");
        Sprite icon = JDResources.Load<Sprite>(res);
        if (icon == null)
        {
            throw new System.Exception("Undefiend player head icon: " + res);
        }
       
        if (parent != null)
        {
            parent.enabled = true;
            parent.sprite = icon;

            int childCount = parent.transform.childCount;
            if (childCount > 0)
            {
                // Destroys every child whose subtree contains a Spine SkeletonGraphic. Other
                // children stay in place.
                for (int i = childCount - 1; i >= 0; i--)
                {
                    Transform child = parent.transform.GetChild(i);
                    if (child.GetComponentInChildren<Spine.Unity.SkeletonGraphic>() != null)
                    {
                        Object.Destroy(child.gameObject);
                    }
                }
            }
        }
        return icon;
    }

    public bool IsCaptainBodyIcon(int iconId)
    {
        return iconId > CaptainBodyIconStart;
    }

    public int GetCaptainIdFromBodyIconId(int iconId)
    {
        return iconId - CaptainBodyIconStart;
    }

    public bool NeedShowLvUpDia(int lv)
    {
        cfg_lv_role data;
        _data.TryGetValue(lv, out data);
        return data.remind == 1;
    }

    public string GetDesc(int lv)
    {
        cfg_lv_role data;
        _data.TryGetValue(lv, out data);
        return data.desc;
    }

    public string GetReward(int lv)
    {
        cfg_lv_role data;
        _data.TryGetValue(lv, out data);
        return data.reward;
    }

    public int GetCommanderWearUnlockLv(int styleId, int slotId)
    {
        // The slot key is styleId * 6 + slotId + 1, so style 1, slot 2 gives 9. If no level maps
        // to exactly that count, higher counts are tried one by one up to the largest known
        // equip_num, and beyond that the method throws.
        int id = styleId * MaxCommanderWearSlotAmount + slotId + 1;

        if (_commanderWearUnlockLv.ContainsKey(id))
        {
            return _commanderWearUnlockLv[id];
        }
        do
        {
            id++;
            if (_commanderWearUnlockLv.ContainsKey(id))
            {
                return _commanderWearUnlockLv[id];
            }
        } while (_maxCdrEquipNum >= id);
        
        throw new System.AccessViolationException("cannot find this equip slot:" + id);
    }

	public int GetOpenCommanderWearNum()
	{
		// Uses the current player level, and a level without a row throws from GetData.
		int lv = Uinfo.Instance.Player.Info.ulevel;
		return GetData(lv).equip_num;
	}

    public int GetTotalCommandTalentPoint()
    {
        // Adds the talent points of every row whose role_lv is at most the player's level. At
        // level 3, this matches GetTotleTalentPoint(3) when rows 1 to 3 exist.
        int curLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        int totalPoint = 0;
        foreach (var item in this._data.Values)
        {
            if (item.role_lv <= curLv)
            {
                totalPoint += item.talent_point;
            }
        }

        return totalPoint;
    }
}
