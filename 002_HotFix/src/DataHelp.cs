/*
 * Holds the help table minus blocked ids and keeps the type 1 entries in Data1, whose list order
 * drives previous/next navigation.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 帮助界面
/// </summary>
public class DataHelp
{
    // 缓存所有_tb_help的数据
    public Dictionary<int, cfg_help> Data { get; private set; }

    public List<cfg_help> Data1;
    public void Init(Dictionary<int, cfg_help> data)
    {
        Data = data;
        // Data is the caller's dictionary itself, so blocked ids are removed from that dictionary
        // too.
        foreach (var blockHelp in GlobalUtils._blockHelp)
        {
            if (Data.ContainsKey(blockHelp))
            {
                Data.Remove(blockHelp);
            }
        }
        Data1 = new List<cfg_help>();
        foreach (var item in Data.Values)
        {
            if (item.type == 1)
            {
                Data1.Add(item);
            }
        }
    }

    public int GetHelpLastIndex()
    {
        // Key of the last entry in dictionary enumeration order; an empty table throws
        // InvalidOperationException.
        return Data.Last().Key;
    }

    public string GetPreviousTitle(int id)
    {
        if (this.GetBeforeData(id) == null)
        {
            return null;
        }
        return this.GetBeforeData(id).title;
    }

    public string GetNextTitle(int id)
    {
        if (this.GetNextData(id) == null)
        {
            return null;
        }
        return this.GetNextData(id).title;
    }

    public string GetDesc(int index)
    {
        return Data[index].desc;
    }

    public cfg_help GetData(int index)
    {
        // Missing ids and entries with an empty title both give null.
        if (!Data.ContainsKey(index) || string.IsNullOrEmpty(Data[index].title))
        {
            return null;
        }
        return Data[index];
    }

    public cfg_help GetNextData(int id)
    {
        int index = this.GetDataIndex(id);
        // An id not in Data1 gives index -1, so the next entry is Data1[0] when the list is not
        // empty.
        if (Data1.Count > index + 1)
        {
            return Data1[index + 1];
        }
        return null;
    }

    public cfg_help GetBeforeData(int id)
    {
        int index = this.GetDataIndex(id);
        // Index 0 and an id not in Data1 (index -1) both give null.
        if (index - 1 >= 0)
        {
            return Data1[index - 1];
        }
        return null;
    }
    public int GetDataIndex(int id)
    {
        for (int i = 0; i < Data1.Count; i++)
        {
            if (Data1[i].id == id)
            {
                return i;
            }
        }
        return -1;
    }
}
