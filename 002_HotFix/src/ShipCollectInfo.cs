/*
 * Caches the ship collection point records by their qua value and builds display text for their
 * attribute bonuses. Refresh loads all records and must run before the other members, since the
 * dictionary is created there. AddShipCollectPoint applies a single server update to the cache and
 * marks the ship. The description methods combine cached levels with Cfg.ShipCollect data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ShipCollectInfo : Singleton<ShipCollectInfo>
{
    /// <summary>
    /// Keyed by qua. It stays null until the first Refresh reply, so every other member depends on
    /// Refresh having completed.
    /// </summary>
    private Dictionary<int, P_ShipCollect> _dicShipCollects;
    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_ShipCollect>>("getShipCollectPointInfo", null, data =>
        {
            if (_dicShipCollects == null)
            {
                _dicShipCollects = new Dictionary<int, P_ShipCollect>();
            }
            _dicShipCollects.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                var item = data[i];
                // When the reply repeats a qua, the first record wins and later ones are dropped.
                if (!_dicShipCollects.ContainsKey(item.qua))
                {
                    _dicShipCollects.Add(item.qua, item);
                }
            }
            EventCenter.Instance.ShipCollectUpdate.Broadcast();
            callback?.Invoke();
        });
    }
    public void AddShipCollectPoint(int shipId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ShipCollect>("addShipCollectPoint", Json.ToJsonString(shipId), data =>
        {
            // Only replaces an existing entry. A qua missing from the last Refresh is not added
            // here.
            if (_dicShipCollects.ContainsKey(data.qua))
            {
                _dicShipCollects[data.qua] = data;
            }
            Singleton<ShipYardInfo>.Instance.FindShip(shipId).get_collect_point = 1;
            callback?.Invoke();
        });
    }
    /// <summary>
    /// Throws KeyNotFoundException for a qua that is not cached.
    /// </summary>
    public P_ShipCollect GetCollectInfoByQua(int qua)
    {
        return _dicShipCollects[qua];
    }

    public string GetTotalAttributeAddDesc()
    {
        var allCollectInfo = _dicShipCollects.Values.ToList();
        if (allCollectInfo.Count == 0)
        {
            return Lang.Get("无");
        }
        // Sums the bonuses position by position across all records. For example, [10, 5] and [3]
        // give [13, 5]. The list grows to the longest bonus list it meets.
        List<int> totalAdd = new List<int>();
        for (int j = 0; j < allCollectInfo.Count; j++)
        {
            var item = allCollectInfo[j];
            var add = Cfg.ShipCollect.GetAttributeAdd(item.qua, item.lv);
            for (int k = 0; k < add.Count; k++)
            {
                if (totalAdd.Count <= k)
                {
                    totalAdd.Add(add[k]);
                }
                else
                {
                    totalAdd[k] += add[k];
                }
            }
        }
        List<string> resStr = new List<string>();
        for (int p = 0; p < totalAdd.Count; p++)
        {
            resStr.Add(GLobal.NumFormat(totalAdd[p]));
        }
        if (resStr.Count == 0)
        {
            return Lang.Get("无");
        }
        // The summed values fill the numbered placeholders of the description template taken from
        // the config row.
        return String.Format(Cfg.ShipCollect.GetData(6, 2).desc, resStr.ToArray());
    }

    public string GetAttriAddDesc(int qua, int lv)
    {
        return Cfg.ShipCollect.GetAttributeAddDesc(qua, lv);
    }

    /// <summary>
    /// Looks up level lv + 1. An empty result means there is no next level, and that yields an
    /// empty string. Otherwise there is one line per bonus value.
    /// </summary>
    public string GetNextLvAttriAddDesc(int qua, int lv)
    {
        var add = Cfg.ShipCollect.GetAttributeAdd(qua, lv + 1);
        if (add.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        for (int k = 0; k < add.Count; k++)
        {
            sb.Append(Lang.Get("下一级+{0}\n", GLobal.NumFormat(add[k])));
        }
        string resStr = sb.ToString();
        return resStr;
    }
}


public class P_ShipCollect
{
    public int qua;
    public int lv;
    public int total_point;
}
