/*
 * One list row that holds at most one milestone node per horizontal slot, cached in NodeCache by
 * slot. Refresh reuses the slot's node or instantiates the template under this row, caches it,
 * then creates and refreshes it; GetNode returns null for an empty slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//每一行
public class _MilepostRow : ListItem
{
    public Dictionary<int, _MilepostNode> NodeCache;
    //缓存Node，以位置pos为键

    public override void OnCreate()
    {
        NodeCache = new Dictionary<int, _MilepostNode>(4);
    }

    public void Refresh(GameObject go, cfg_milestone_desc info, MilepostState state)
    {
        var pos = Cfg.Milepost.GetPos(info.index);
        var node = GetNode(pos);
        if (node != null)
        {
            node.Refresh(info, state);
        }
        else
        {
            var instance = new _MilepostNode();

            var t = GameObject.Instantiate(go, transform);
            NodeCache.Add(pos, instance);
            instance.OnCreate(t.transform);
            instance.Refresh(info, state);
        }
    }

    //根据位置pos获得对应Node
    public _MilepostNode GetNode(int pos)
    {
        if (!NodeCache.ContainsKey(pos))
            return null;

        return NodeCache[pos];
    }
}
