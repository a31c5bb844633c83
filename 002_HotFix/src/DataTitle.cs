/*
 * Exposes chat-title config by id: name, tips, two icons and an outline color parsed from a hex
 * string. Init must be called first. Every getter uses the dictionary indexer, so an unknown id
 * throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 称号数据
/// </summary>
public class DataTitle
{
    public Dictionary<int, cfg_item_chat_title> Data { get { return _data; } }

    private Dictionary<int, cfg_item_chat_title> _data;

    public void Init(Dictionary<int, cfg_item_chat_title> data)
    {
        this._data = data;
    }

    public string GetTitleName(int id)
    {
        return _data[id].title;
    }

    public string GetTitleTips(int id)
    {
        return _data[id].tips;
    }

    public Sprite GetIcon1(int id)
    {
        // Icons load from the "Item/" folder, so an icon1 value "a" loads "Item/a"; icon2 is
        // loaded the same way.
        return JDResources.Load<Sprite>(string.Format("Item/{0}", _data[id].icon1));
    }

    public Sprite GetIcon2(int id)
    {
        return JDResources.Load<Sprite>(string.Format("Item/{0}", _data[id].icon2));
    }

    public Color GetOutlineColor(int id)
    {
        return _ColorConfig.HexToColor(_data[id].outline);
    }
}
