/*
 * Holds the fission shop tables: shop levels, devices, actions, start conditions and quick-install
 * sets. Init derives the top shop level, a map from slot count to the shop level that grants it,
 * and quick-install rows grouped by cost card type. The other methods look up device rows by id,
 * turn actions and their types into text or icons, and order base devices for display using live
 * station state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class DataFissionShop
{
    private Dictionary<int, cfg_lv_fission_shop> _dataShopLv;
    private Dictionary<int, cfg_fission_shop> _dataShop;
    private List<cfg_fission_action> _dataAction;
    private Dictionary<int, cfg_fission_start_condition> _dataStartCond;
    private List<cfg_fission_quick_install> _dataQuickInstall;
    public readonly int MaxDeviceCoinLv = 4;
    public int MaxShopLv { get; private set; }

    private Dictionary<int, int> _slotUnlockLv; // key:解锁槽个数 ; value：解锁所需等级
    private Dictionary<int, List<cfg_fission_quick_install>> _dicTypeToQuickInstallData;

    public void Init(Dictionary<int, cfg_lv_fission_shop> data, Dictionary<int, cfg_fission_shop> shopData, 
        List<cfg_fission_action> actionList, Dictionary<int, cfg_fission_start_condition> startCondData,
        List<cfg_fission_quick_install> quickInstallList)
    {
        _dataShopLv = data;
        _dataShop = shopData;
        _dataAction = actionList;
        _dataStartCond = startCondData;
        _dataQuickInstall = quickInstallList;

        // 得到最高商店等级
        _slotUnlockLv = new Dictionary<int, int>();
        // MaxShopLv keeps the largest level key; each slot count keeps the first level met in
        // dictionary enumeration, so if levels 1 and 2 both grant 2 slots and enumerate in that
        // order, count 2 maps to level 1.
        foreach (var s in _dataShopLv)
        {
        	if (MaxShopLv < s.Key)
                MaxShopLv = s.Key;
            int slotCount = s.Value.unlock_slot;
            if (!_slotUnlockLv.ContainsKey(slotCount))
                _slotUnlockLv.Add(slotCount, s.Key);
        }

        _dicTypeToQuickInstallData = new Dictionary<int, List<cfg_fission_quick_install>>();
        for (int i = 0; i < _dataQuickInstall.Count; i++)
        {
            var quickInstall = _dataQuickInstall[i];
            // Rows are grouped by cost card type, keeping list order inside each group.
            int type = quickInstall.GetCostCardType();
            if (!_dicTypeToQuickInstallData.ContainsKey(type))
                _dicTypeToQuickInstallData.Add(type, new List<cfg_fission_quick_install>());
            _dicTypeToQuickInstallData[type].Add(quickInstall);
        }
    }

    public cfg_fission_shop GetData(int deviceId)
    {
        cfg_fission_shop cfg;
        _dataShop.TryGetValue(deviceId, out cfg);

        if (cfg == null)
        {
            // Unknown device ids throw KeyNotFoundException instead of returning null.
            throw new System.Collections.Generic.KeyNotFoundException("Can't find the cfg_fission_shop info, itemId = " + deviceId);
        }

        return cfg;
    }

    public string GetActionDescStr(int id)
    {
        // Linear scan; an unknown id gives an empty string.
        for (int i = 0; i < _dataAction.Count; i++)
        {
            if (_dataAction[i].id == id)
            {
                return _dataAction[i].tips;
            }
        }
        return "";
    }

    public Sprite GetTypeIcon(int type)
    {
        // Type 10 has its own icon; any other type loads icon 392 + type, so type 3 loads
        // icon_395.
        if (type == 10)
        {
            return JDResources.Load<Sprite>("Icon/icon_422");
        }
        int id = 392 + type;
        return JDResources.Load<Sprite>($"Icon/icon_{id}");
    }

    public Sprite GetTypeIcon2(int type)
    {
        // Types 0 to 3 map to fixed item icons; any other type gets the same icon as type 0.
        if (type == 0)
        {
            return Cfg.Item.GetItemIcon(814);
        }
        if (type == 1)
        {
            return Cfg.Item.GetItemIcon(811);
        }
        if (type == 2)
        {
            return Cfg.Item.GetItemIcon(812);
        }
        if (type == 3)
        {
            return Cfg.Item.GetItemIcon(813);
        }
        return Cfg.Item.GetItemIcon(814);
    }

    public int GetActionType(int id)
    {
        // An unknown id gives 0.
        for (int i = 0; i < _dataAction.Count; i++)
        {
            if (_dataAction[i].id == id)
            {
                return _dataAction[i].type;
            }
        }
        return 0;
    }

    public int GetActionActionTip(int id)
    {
        for (int i = 0; i < _dataAction.Count; i++)
        {
            if (_dataAction[i].id == id)
            {
                // int.Parse throws when action_tips is not a whole number; an unknown id returns
                // 0.
                return int.Parse(_dataAction[i].action_tips);
            }
        }
        return 0;
    }

    public int GetDeviceActionType(int id)
    {
        // Collects the distinct types of the device's comma-separated action_ids, then picks by
        // fixed priority 2, 3, 5, 1; none of these, or no actions, gives 0. Example: types 1 and 3
        // give 3.
        List<int> lstActionTypes = new List<int>();
        string actionIds = GetData(id).action_ids;
        if (!string.IsNullOrEmpty(actionIds))
        {
            var arrActionIds = actionIds.Split(',');
            for (int j = 0; j < arrActionIds.Length; j++)
            {
                int actionTypeOuter = GetActionType(int.Parse(arrActionIds[j]));
                if (!lstActionTypes.Contains(actionTypeOuter))
                {
                    lstActionTypes.Add(actionTypeOuter);
                }
            }
        }

        if (lstActionTypes.Count > 0)
        {
            if (lstActionTypes.Contains(2))
            {
                return 2;
            }
            if (lstActionTypes.Contains(3))
            {
                return 3;
            }
            if (lstActionTypes.Contains(5))
            {
                return 5;
            }
            if (lstActionTypes.Contains(1))
            {
                return 1;
            }
        }

        return 0;
    }

    public Sprite GetActionTypeSpr(int type)
    {
        // Types other than 10, 0, 1, 2, 3, 5 and 6 return null.
        if (type == 10)
        {
            return JDResources.Load<Sprite>("Icon/Icon_419");
        }
        if (type == 0)
        {
            return JDResources.Load<Sprite>("Icon/Icon_417");
        }
        if (type == 1)
        {
            return JDResources.Load<Sprite>("Icon/Icon_392");
        }
        if (type == 2)
        {
            return JDResources.Load<Sprite>("Icon/Icon_391");
        }
        if (type == 3)
        {
            return JDResources.Load<Sprite>("Icon/Icon_390");
        }
        if (type == 5)
        {
            return JDResources.Load<Sprite>("Icon/Icon_418");
        }
        if (type == 6)
        {
            return JDResources.Load<Sprite>("Icon/Icon_422");
        }


        return null;
    }

    /// <summary>
    /// 获取开启收集装置需要收集的粒子数量
    /// </summary>
    /// <param name="itemId">装置ID</param>
    /// <returns></returns>
    public int GetStartCondCollectParticle(int itemId)
    {
        cfg_fission_shop cfg = GetData(itemId);
        // Only conditions containing "5," are read, and the value is the second comma-separated
        // field, so "5,200" gives 200; others give 0.
        if (!cfg.start_condition.Contains("5,"))
            return 0;
        return int.Parse(cfg.start_condition.Split(',')[1]);
    }

    /// <summary>
    /// 获取商店中 六个基础装置和六个裂变装置
    /// </summary>
    /// <returns></returns>
    public List<cfg_fission_shop> GetBaseDeviceInShop()
    {
        List<cfg_fission_shop> tempList = new List<cfg_fission_shop>();

        var list = _dataShop.Values.ToList();
        for (int i = 0; i < list.Count; i++)
        {
            var cfg = list[i];
            // Keeps rows with rate above 0 that IsDeviceEnhance would report as not enhanced.
            if (cfg.rate > 0 && cfg.enhance == 0)
            {
                tempList.Add(cfg);
            }
        }

        FissionSpaceStationInfo fissionInfo = Singleton<FissionSpaceStationInfo>.Instance;

        tempList.Sort(delegate (cfg_fission_shop l, cfg_fission_shop r)
        {
            // Sort key is the star level of the device's enhanced entry in the station when
            // present, else shop_level, ascending; ties go to owned count, highest first, then id
            // ascending. Station state is read on every comparison.
            int lv = l.shop_level;
            int rv = r.shop_level;

            var info1 = fissionInfo.GetShopDeviceInfoById(Singleton<FissionSpaceStationInfo>.Instance.GetEnhanceId(l.id));
            var info2 = fissionInfo.GetShopDeviceInfoById(Singleton<FissionSpaceStationInfo>.Instance.GetEnhanceId(r.id));
            if (info2 != null)
            {
                rv = info2.starLv;
            }
            if (info1 != null)
            {
                lv = info1.starLv;
            }

            if (lv != rv)
                return lv.CompareTo(rv);

            int countL = Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(l.id);
            int countR = Singleton<FissionSpaceStationInfo>.Instance.GetItemCount(r.id);

            if (countL != countR)
            {
                // 个数从大到小排列
                return countR.CompareTo(countL);
            }

            return l.id.CompareTo(r.id);
        });

        return tempList;
    }

    public int GetUnlockMatrixSlotCount(int shopLv)
    {
        // A shop level missing from the table throws KeyNotFoundException.
        return _dataShopLv[shopLv].unlock_slot;
    }

    public int GetSlotUnlockShopLv(int slotId)
    {
        // The key is the unlocked slot count as built in Init; a count no level grants throws.
        return _slotUnlockLv[slotId];
    }

    public int GetInstalLimitShopLv(int deviceId)
    {
        return GetData(deviceId).shop_level;
    }

    public bool IsDeviceEnhance(int id)
    {
        cfg_fission_shop cfg = GetData(id);
        return cfg.enhance > 0;
    }

    public bool IsShowStartConditionProcess(int startType)
    {
        // Only a known start type whose count is above 0 shows progress.
        if (_dataStartCond.ContainsKey(startType))
            return _dataStartCond[startType].count>0;
        return false;
    }
    public string GetShowTypeName(int show_type)
    {
	    switch (show_type) {
	    case 1:
		    return Lang.Get("GN装置");
	    case 2:
		    return Lang.Get("SN装置");
	    case 3:
		    return Lang.Get("TN装置");
	    default:
		    return Lang.Get("通用装置");
        }
    }

    /// <summary>
    /// 获取装置快速安装装置列表
    /// </summary>
    /// <param name="showType"></param>
    /// <returns></returns>
    public List<cfg_fission_quick_install> GetQuickInstallItems(int showType = -1)
    {
        // A negative showType returns the full list itself, a known type its group list, and an
        // unknown type a new empty list.
        if (showType < 0)
            return _dataQuickInstall;
        
        if (_dicTypeToQuickInstallData.ContainsKey(showType))
            return _dicTypeToQuickInstallData[showType];
        return new List<cfg_fission_quick_install>();
    }
}
