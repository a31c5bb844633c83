/*
 * Holds one purchasable pay entry with its name, price text, description, quality and gift data,
 * and exposes them through getters. Icons come from a fixed id table and gift details from the
 * item config.
 */
using System.Collections.Generic;
using UnityEngine;

public class P_Pay
{
    public string _name;
    public string _price;
    public string _desc;
    public int _id;
    public int _qua;
    public int _intimacy;
    public P_Item _present;
    public P_Item ext_item;
    public int _giftId;
    public int _giftCount;

    /// <summary>
    /// Maps a pay id to the item icon id loaded by GetIcon, e.g. 20091 loads "Item/20076"; an id
    /// missing here makes GetIcon throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<int, int> Id2IconDic = new Dictionary<int, int>()
    {
        {20071, 20071},
        {20077, 20077},
        {20078, 20078},
        {20079, 20079},
        {20080, 20080},
        {20081, 20081},
        {20091, 20076},
        {20092, 20077},
        {20093, 20078},
        {20094, 20079},
        {20095, 20080},
        {20096, 20081},
    };

    public string GetName()
    {
        return _name;
    }

    public Sprite GetIcon()
    {
        return JDResources.Load<Sprite>("Item/" + Id2IconDic[_id]);
    }

    public string GetPrice()
    {
        return _price;
    }

    public string GetDesc()
    {
        return _desc;
    }

    public int GetQua()
    {
        return _qua;
    }

    public string GetGiftName()
    {
        return Cfg.Item.GetItemName(_giftId);
    }

    public Sprite GetGiftIcon()
    {
        return Cfg.Item.GetItemIcon(_giftId);
    }

    /// <summary>
    /// A price text of zero or one characters gives 0 without parsing; longer text goes to
    /// GlobalUtils.ParsePriceNum.
    /// </summary>
    public float GetPriceNum()
    {
        if (_price.Length <= 1)
        {
            return 0;
        }

        return GlobalUtils.ParsePriceNum(_price);
    }
}
