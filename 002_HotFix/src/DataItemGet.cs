/*
 * Reads where an item can be obtained from a table whose path field holds comma-separated
 * "type|id" entries. GetPathList returns an item's distinct path types and GetPathIds returns the
 * ids listed under one type. Both reuse cached lists that are cleared on the next call, so callers
 * that keep a result must copy it.
 */
using System.Collections.Generic;

public class DataItemGet
{
    private Dictionary<int, cfg_item_get> Data { get; set; }

    private List<PathType> _pathList = new List<PathType>(5);

    private Dictionary<PathType, List<string>> _pathDic = new Dictionary<PathType, List<string>>();

    public void Init(Dictionary<int, cfg_item_get> data)
    {
        Data = data;
    }

    public cfg_item_get GetItemData(int itemId)
    {
        cfg_item_get data;
        Data.TryGetValue(itemId, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_item_use info, itemId = " + itemId);
        }

        return data;
    }

    public bool ContainsKey(int itemId)
    {
        return Data.ContainsKey(itemId);
    }

    /// <summary>
    /// Types keep their first-seen order, so "3|12,5|7,3|14" yields [3, 5].
    /// </summary>
    public List<PathType> GetPathList(int id)
    {
        _pathList.Clear();

        var data = GetItemData(id);

        var valStrings = data.path.Split(',');
        foreach (var valString in valStrings)
        {
            var pair = valString.Split('|');
            var type = (PathType) int.Parse(pair[0]);
            if (!_pathList.Contains(type))
            {
                _pathList.Add(type);
            }
        }

        return _pathList;
    }

    /// <summary>
    /// Each type has its own cached list, so results for different types survive each other's
    /// calls, but a repeat call for the same type clears the earlier result; an entry without '|'
    /// throws on strs[1].
    /// </summary>
    public List<string> GetPathIds(PathType type, int id)
    {
        if (!_pathDic.ContainsKey(type))
        {
            _pathDic[type] = new List<string>(5);
        }
        else
        {
            _pathDic[type].Clear();
        }

        var data = GetItemData(id);

        var sources = data.path.Split(',');
        for (int i = 0; i < sources.Length; i++)
        {
            var strs = sources[i].Split('|');
            var pathType = int.Parse(strs[0]);
            var pathId = strs[1];
            if ((int) type == pathType)
            {
                _pathDic[type].Add(pathId);
            }
        }

        return _pathDic[type];
    }
}
