/*
 * Holds card-pool display rows keyed by pool id. Init must run first: it stores the dictionary,
 * parses each row's show_ship string into a cached ShipIdRare list, then copies the rows into
 * _listData. Most other methods work from the id alone: odd ids are low-level pools and get 5 free
 * draws a day, even ids are paid pools, and id % 100 selects the unlock ship and the background.
 * GetBaseTypeById maps a fixed set of ids to moons or DeadStar, and every other id to MainBase.
 */
using System;
using System.Collections.Generic;
public class DataShipDisplay
{
    Dictionary<int, cfg_ship_display> _data;

    List<cfg_ship_display> _listData = new List<cfg_ship_display>(10);
    /// <summary>
    /// Parsed ship entries per pool id, filled by InitShips.
    /// </summary>
    Dictionary<int, List<ShipIdRare>> _shipDict = new Dictionary<int, List<ShipIdRare>>();

    /// <summary>
    /// _data has to be assigned first because InitShips and AddToList both read it.
    /// </summary>
    public void Init(Dictionary<int, cfg_ship_display> data)
    {
        _data = data;
        InitShips();
        AddToList();
    }

    public List<ShipIdRare> GetShipListById(int id)
    {
        // InitShips stores a list for every configured id, even an empty one, so this only throws
        // for ids that are not in _data.
        _shipDict.TryGetValue(id, out List<ShipIdRare> shipList);
        if (shipList == null)
            throw new Exception("can't find show_ship_list in cfg_ship_display");

        return shipList;
    }

    void AddToList()
    {
        foreach (var item in _data.Values)
        {
            _listData.Add(item);
        }
    }

    void InitShips()
    {
        // Clearing first keeps a second Init from failing on duplicate keys in the Add below.
        _shipDict.Clear();
        foreach (var id in _data.Keys)
        {
            string show_ship = GetShipDisplay(id).show_ship;
            List<ShipIdRare> shipList = new List<ShipIdRare>();
            if (!string.IsNullOrEmpty(show_ship))
            {
                // Entries are separated by commas and each has the form "shipId|rare". Example:
                // "101|1,102|0" gives ship 101 with rare 1 and ship 102 with rare 0. An entry
                // without '|' throws when ids[1] is read.
                string[] s_show_ship = show_ship.Split(',');
                foreach (var tmp in s_show_ship)
                {
                    var ids = tmp.Split('|');
                    int shipId = int.Parse(ids[0]);
                    int rareShip = int.Parse(ids[1]);
                    shipList.Add(new ShipIdRare()
                    {
                        ship_id = shipId,
                        rare_ship = rareShip,
                    });
                }
            }

            _shipDict.Add(id, shipList);
        }
    }

    public cfg_ship_display GetShipDisplay(int id)
    {
        cfg_ship_display data = null;
        _data.TryGetValue(id, out data);
        return data;
    }
    /// <summary>
    /// curId 当前卡池id
    /// </summary>
    public Dictionary<int,List<int>> GetRareShipList(int id)
    {
        Dictionary<int, List<int>> rareList = new Dictionary<int, List<int>>();
        List<int> nList = new List<int>();
        List<int> rList = new List<int>();
        // Entries whose rare_ship is neither 0 nor 1 appear in neither list.
        foreach (var shipId in GetShipListById(id))
        {
            if (shipId.rare_ship == 1)
            {
                rList.Add(shipId.ship_id);
            }
            else if (shipId.rare_ship == 0)
            {
                nList.Add(shipId.ship_id);
            }
        }
        // 第一个N舰，第二个R舰
        rareList.Add(0,nList);
        // Both keys are always added, even when their list is empty.
        rareList.Add(1, rList);
        return rareList;
    }

    public int GetFreeCountOneDay(int id)
    {
        if (IsLowLvDraw(id))
        {
            return 5;
        }

        return 1;
    }

    /// <summary>
    /// 低级卡池
    /// </summary>
    public bool IsLowLvDraw(int id)
    {
        if (id % 2 == 1)
        {
            return true;
        }

        return false;
    }

    public bool ExistId(int id)
    {
        if (_data.ContainsKey(id))
        {
            return true;
        }

        return false;
    }

    public int NextLv(int id)
    {
        // MainBase and DeadStar ids step up by 10, and moon ids step down by 1. Example: 301
        // (DeadStar) gives 311, and 201 (Moon2) gives 200.
        var type = GetBaseTypeById(id);
        if (type == BaseType.MainBase || type == BaseType.DeadStar)
        {
            return id + 10;
        }
        else
        {
            return id - 1;
        }
    }

    /// <summary>
    /// 付费卡池
    /// </summary>
    public bool IsPayDraw(int id)
    {
        return id % 2 == 0;
    }

    /// <summary>
    /// 解锁舰船
    /// </summary>
    public int GetUnlockShip(int id)
    {
        // Only the last two digits matter, so 312 and 12 give the same result. Any ending not
        // listed returns 0.
        id = id % 100;
        switch (id)
        {
            case 1:
                return 200001 * 100 + 1;
            case 2:
                return 101 * 100000 + 3;
            case 11:
                return 301 * 100000 + 5001;
            case 12:
                return 401 * 100000 + 6001;
            case 21:
                return 503 * 100000 + 10002;
            case 22:
                return 503 * 100000 + 1;
            case 0:
                return 102 * 100000 + 3;
        }

        return 0;
    }

    /// <summary>
    /// 获取卡池背景，和详情一一对应
    /// </summary>
    public int GetDrawShipBg(int id)
    {
        // Examples: 100 falls in case 0 and returns 4; 300 returns 5; 312 becomes 12 and returns
        // 2.
        int type = id % 100;
        switch (type)
        {
            case 1:
                return 0;
            case 2:
            case 11:
                return 1;
            case 12:
            case 21:
                return 2;
            case 22:
                return 3;
            case 0:
                if (id == 100)
                {
                    return 4;
                }

                return 5;
        }

        return 0;
    }

    public int GetNormalBlueDraw(int id)
    {
        if(IsPayDraw(id))
        {
            return 30007;
        }
        return 30006;
    }

    public int GetSpecialBlueDraw(int id)
    {
        if(IsPayDraw(id))
        {
            // Takes the tens digit of the last two digits. Example: 312 gives 1 and returns 30010,
            // and 302 gives 0 and returns 30009. Odd ids, and even ids with a larger tens digit,
            // return 0.
            var type = id%100/10;
            switch(type)
            {
                case 0:
                    return 30009;
                case 1:
                    return 30010;
            }
        }
        return 0;
    }

    public bool ExitPreUnlock(int playerLv)
    {
        foreach (var item in _data)
        {
            // True when at least one pool is already shown at this level but not yet unlocked,
            // that is show_unlock_lv <= playerLv < begin_unlock_lv.
            if (item.Value.show_unlock_lv <= playerLv && item.Value.begin_unlock_lv > playerLv)
            {
                return true;
            }
        }

        return false;
    }

    public BaseType GetBaseTypeById(int id)
    {
        // Exact ids only. For example 311 is not listed, so it falls through to MainBase.
        switch (id)
        {
            case 100:
                return BaseType.Moon1;
            case 200:
            case 201:
                return BaseType.Moon2;
            case 300:
            case 301:
            case 302:
            case 312:
            case 322:
                return BaseType.DeadStar;
        }

        return BaseType.MainBase;
    }
}

/// <summary>
/// One parsed show_ship entry. InitShips sets only ship_id and rare_ship.
/// </summary>
public class ShipIdRare
{
    public int ship_id;
    public int rare_ship;
    public int priority;
}
