/*
 * Tax and government notice data. P_GovInfo implements IProtocolPostprocess, so after an Rpc reply
 * is deserialized, Postprocess calls OnToObject. OnToObject translates the message text of every
 * military and interior note in place.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 免税信息
/// </summary>
[Serializable]
public class P_Tax
{
    public int free_count;//剩余免费次数
    public int left_time;//上次抽税剩余冷却时间
    public int last_ts;//上次抽税时间
}

public class P_GovInfo: IProtocolPostprocess
{
    /// <summary>
    /// Both lists start empty, so a new instance has nothing to translate rather than a null list.
    /// </summary>
    public List<P_GovInfo_Military> military_note = new List<P_GovInfo_Military>();
    public List<P_GovInfo_Interior> gov_note = new List<P_GovInfo_Interior>();
    public int protect_ts;
    public void OnToObject()
    {
        for (int i = 0; i < military_note.Count; i++)
        {
            military_note[i].Translate();
        }

        for (int i = 0; i < gov_note.Count; i++)
        {
            gov_note[i].Translate();
        }
    }
}

public class P_GovInfo_Military
{
    public long ts;
    public string msg;
    public int mid;


    public void Translate()
    {
        msg = Lang.TranslateJsonString(msg);
    }
}

public class P_GovInfo_Interior
{
    public long ts;    //消息发送时间
    public string msg;  //消息内容
    public int mid; //消息类型id 

    public void Translate()
    {
        msg = Lang.TranslateJsonString(msg);
    }
}
