/*
 * Holds mission chapter config keyed by id and splits chapter ids into two sorted lists at Init:
 * chapters of type 1 go to CityChapterIds, all other types to DeadStarChapterIds. Lookups throw on
 * unknown ids, and icons fall back to a default sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataChapter
{
    public List<int> CityChapterIds { get; private set; }
    public List<int> DeadStarChapterIds { get; private set; }

    Dictionary<int, cfg_mission_chapter> _chapterData;

    public void Init(Dictionary<int, cfg_mission_chapter> tableAsDictionary)
    {
        _chapterData = tableAsDictionary;
        InitChapterIdList();

    }

    //初始化id列表
    void InitChapterIdList()
    {
        CityChapterIds = new List<int>();
        DeadStarChapterIds = new List<int>();
        foreach (var pair in _chapterData)
        {
            // Only type 1 counts as city; every other type lands in DeadStarChapterIds.
            if (GetChapterData(pair.Key).type == 1)
            {
                CityChapterIds.Add(pair.Key);
            }
            else
            {
                DeadStarChapterIds.Add(pair.Key);
            }
        }
        // Ascending id order, independent of dictionary enumeration order.
        CityChapterIds.Sort();
        DeadStarChapterIds.Sort();
    }

    //获取配置数据
    public cfg_mission_chapter GetChapterData(int tid)
    {
        cfg_mission_chapter oData;
        if (_chapterData.TryGetValue(tid, out oData)) return oData;
        throw new Exception(string.Format("error tid:{0}", tid));
    }
    public Sprite GetFuncIcon(int tid)
    {
        var icon = JDResources.Load<Sprite>("Item/" + GetChapterData(tid).icon);
        // A missing icon asset falls back to Item/default; an unknown tid still throws from
        // GetChapterData first.
        if (icon == null)
        {
            icon = GetDefaultSprite();
        }
        return icon;
    }
    private Sprite GetDefaultSprite()
    {
        return JDResources.Load<Sprite>("Item/default");
    }

    public string GetChapterName(int tid)
    {
        return GetChapterData(tid).name;
    }

    public string GetFuncName(int chapterId)
    {
        return GetChapterData(chapterId).func;
    }

    public string GetGuide(int chapterId)
    {
        return GetChapterData(chapterId).guide;
    }
}
