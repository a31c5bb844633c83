/*
 * Maps buff item ids to a use-item id and a buff string from the table given to Init. Both lookups
 * write into the shared resultData field, and an id missing from the table falls back to the id
 * itself or to null.
 */
using System.Collections.Generic;

public class DataItemBuff
{
    private Dictionary<int, cfg_item_buff> _data;
    private cfg_item_buff resultData;

    public void Init(Dictionary<int, cfg_item_buff> data)
    {
        _data = data;
    }

    public int GetUseItem(int buffItem)
    {
        if (_data.TryGetValue(buffItem, out resultData))
        {
            return resultData.item_use_id;
        }

        return buffItem;
    }

    public string GetBuff(int buffItem)
    {
        if (_data.TryGetValue(buffItem, out resultData))
        {
            return resultData.buff;
        }

        return null;
    }
}
