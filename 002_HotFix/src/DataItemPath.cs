/*
 * Holds the item path table and answers which paths can provide an item and how each path is
 * displayed. On first access, a reverse index from item id to path pids is built lazily from each
 * row's comma-separated path_can_get ids, using whatever Data held at that moment; a later Init
 * does not rebuild it. GetPathList sorts the indexed list in place by ascending priority and hands
 * back that same list. The display getters look each pid up through GetData, which throws for
 * unknown pids.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataItemPath
{
    private Dictionary<int, cfg_item_path> Data { get; set; }

    private Dictionary<int, List<int>> _itemIdPath;

    private Dictionary<int, List<int>> ItemIdPath
    {
        get
        {
            if (_itemIdPath == null)
            {
                InitItemPaths();
            }

            return _itemIdPath;
        }
    }

    public void Init(Dictionary<int, cfg_item_path> data)
    {
        Data = data;
    }

    /// <summary>
    /// A pid is appended once per occurrence in a row, so a repeated item id in path_can_get lists
    /// that pid twice; a non-numeric entry throws FormatException.
    /// </summary>
    private void InitItemPaths()
    {
        _itemIdPath = new Dictionary<int, List<int>>(30);
        foreach (var item in Data.Values)
        {
            var strIds = item.path_can_get.Split(',');
            foreach (var s in strIds)
            {
                var pathId = int.Parse(s);
                if (!_itemIdPath.ContainsKey(pathId))
                {
                    _itemIdPath.Add(pathId, new List<int>());
                }

                _itemIdPath[pathId].Add(item.pid);
            }
        }
    }

    public cfg_item_path GetData(int pid)
    {
        cfg_item_path data;
        Data.TryGetValue(pid, out data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_item_path info, pid = " + pid);
        }

        return data;
    }

    /// <summary>
    /// Shared by every item without a path, so its contents show up in every such result.
    /// </summary>
    private List<int> defaultList = new List<int>(0);

    public List<int> GetPathList(int itemId)
    {
        if (!ItemIdPath.ContainsKey(itemId))
        {
            return defaultList;
        }

        var list = ItemIdPath[itemId];

        // Lower priority values come first; a pid missing from Data throws inside the comparison.
        list.Sort((a, b) => GetData(a).priority - GetData(b).priority);

        return list;
    }

    public bool HavePathToGet(int itemId)
    {
        var paths = GetPathList(itemId);
        return paths.Count > 0;
    }

    /// <summary>
    /// Joins path titles with commas, so titles A and B give "A,B"; an item without paths gives an
    /// empty string.
    /// </summary>
    public string GetDescByItemId(int itemId)
    {
        var desc = string.Empty;
        var paths = GetPathList(itemId);
        for (int i = 0; i < paths.Count; i++)
        {
            if (!string.IsNullOrEmpty(desc))
            {
                desc += ",";
            }

            desc += GetPathTitle(paths[i]);
        }

        return desc;
    }

    public string GetDescByPid(int pid)
    {
        var data = GetData(pid);
        return data.desc;
    }

    public string GetPathTitle(int pid)
    {
        var data = GetData(pid);
        return data.title;
    }

    public string GetBtnText(int pid)
    {
        var data = GetData(pid);
        return data.btn_desc;
    }

    public Color GetBtnColor(int pid)
    {
        var data = GetData(pid);
        return _ColorConfig.GetBtnColor(data.btn_color);
    }

    public Sprite GetIcon(int pid)
    {
        var data = GetData(pid);

        var icon = JDResources.Load<Sprite>(data.icon);

        if (icon == null)
        {
            icon = Cfg.Item.GetDefaultSprite();
        }

        return icon;
    }

    public bool IsKrBuy(int pid)
    {
        return (pid == 400 || pid == 401 || pid == 402 || pid == 403);
    }

    public bool IsStarTreasury(int pid)
    {
        return pid == 10;
    }

    public bool IsCollectRes(int pid)
    {
        return pid == 1;
    }

    public bool IsStarShop(int pid)
    {
        return (pid == 200) || (pid == 710) || (pid == 711) || (pid >= 70 && pid <= 79);
    }
}
