/*
 * Keeps the odyssey plan prize and package tables given to Init and turns a plan's prize strings
 * into item objects.
 */
using System.Collections.Generic;

public class DataOdysseyPrize
{
    public Dictionary<int, cfg_odyssey_plan_prize> Data { get; private set; }
    public Dictionary<int, cfg_odyssey_package> PayData { get; private set; }

    public void Init(Dictionary<int, cfg_odyssey_plan_prize> data, Dictionary<int, cfg_odyssey_package> paydata)
    {
        Data = data;
        PayData = paydata;
    }

    /// <summary>
    /// An unknown id gives null, and GetFreePrize and GetProPrizeList read fields from the result
    /// directly, so they need an id present in Data.
    /// </summary>
    public cfg_odyssey_plan_prize GetData(int id)
    {
        Data.TryGetValue(id, out var v);
        return v;
    }

    public P_Item GetFreePrize(int id)
    {
        var prize = GetData(id).prize_free;
        // An empty free prize gives null rather than an empty item.
        if (string.IsNullOrEmpty(prize))
        {
            return null;
        }

        return new P_Item(prize);
    }


    public List<P_Item> GetProPrizeList(int id)
    {
        var s = GetData(id).prize_pro;
        if (string.IsNullOrEmpty(s))
        {
            return null;
        }

        return new List<P_Item>(GlobalUtils.ParseItem(s));
    }

    /// <summary>
    /// Returns null for an unknown package id.
    /// </summary>
    public cfg_odyssey_package GetPayData(int id)
    {
        PayData.TryGetValue(id, out var v);
        return v;
    }
}
