/*
 * Bag contents: items whose item type is resolved lazily, plus the bag's cell limit and
 * time-limited items.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 道具结构体
/// </summary>
[Serializable]
public class P_ItemInBag : IItemData
{
    public int itemid;
    public int count;
    ItemType _type;
    public int show_seq;

    public ItemType type
    {
        get
        {
            // 0 means not yet resolved, so the config lookup runs once per item, or on every read
            // if the config itself returns 0.
            if (_type == 0)
                _type = Cfg.Item.GetItemType(itemid);
            return _type;
        }
    }

    #region Implementation of IItemData

    public int Id
    {
        get { return itemid; }
    }

    public int Num
    {
        get { return count; }
    }

    public int Extra
    {
        get { return 0; }
    }

    #endregion
}

[Serializable]
public class P_Bag
{
    public List<P_ItemInBag> item;
    public int max_cell;
    public List<P_LimitTsItems> limit_ts_items;
}
