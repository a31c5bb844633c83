/*
 * Wraps the dialogue table and returns an entry by id, throwing when it is absent.
 */
using System.Collections.Generic;


public class DataConversation
{
    /// <summary>
    /// 对话数据
    /// </summary>
    private Dictionary<int, cfg_dialogue> Data { get; set; }

    public void Init(Dictionary<int, cfg_dialogue> data)
    {
        Data = data;
    }

    public cfg_dialogue GetConversationData(int id)
    {
        // TryGetValue leaves cfgData null for a missing id, and a stored null is treated the same
        // way; both throw KeyNotFoundException.
        Data.TryGetValue(id, out var cfgData);
        if (cfgData == null)
        {
            throw new KeyNotFoundException("Can't find the cfg_dialogue info, id = " + id);
        }
        return cfgData;
    }
}
