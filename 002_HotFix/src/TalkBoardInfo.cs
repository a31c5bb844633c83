/*
 * Caches the message board from the server. It refreshes on pushes 2088 and 2034, at server hour
 * 0, and on a league change while the player is in a league. Editing replaces the cache with the
 * reply, while praising updates the cached count locally. Translations are cached by source text
 * for as long as the instance lives.
 */
using System;
using System.Collections.Generic;


public class P_Board
{
    public int change_times;
    public bool is_praise;
    public P_BoardCdr info;
    public bool no_content;
    public string cost_item;
}

public class P_BoardCdr
{
    public int uid;
    public string uname;
    public int create_ts, praise_count, uchief, photo_frame;
    public string message;
    public int uphoto, world_pos, id, ulevel, uoffice_lv;
}

/// <summary>
/// 游戏公告
/// </summary>
public class TalkBoardInfo : Singleton<TalkBoardInfo>
{
    public P_Board Info;
    private Dictionary<string, P_TransMsg> _dictrans;
    public override void Begin()
    {
        //留言点赞时刷新 (发送改留言和接收改留言push 时需要刷新)
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            // Push listeners receive every opcode, so each one filters for its own.
            if (opcode == 2088)
            {
                Refresh(null);
            }
        });
        //修改留言
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode == 2034)
            {
                Refresh(null);
            }
        });
        EventCenter.Instance.ServerRefreshHour.AddListener(hour =>
        {
            if (hour == 0)
            {
                Refresh(null);
            }
        });
        EventCenter.Instance.LeagueChange.AddListener(() =>
        {
            if (Singleton<LeagueInfo>.Instance.IsInLeague())
                Refresh(null);
        });
    }
    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_Board>("getMessageBoard", null, data =>
        {
            Info = data;
            EventCenter.Instance.TalkBoard.Broadcast();

            if (callback != null)
                callback();
        });
    }


    /// <summary>
    /// 更改留言 
    /// </summary>
    /// <param name="str"></param>
    /// <param name="callback"></param>
    public void ChangeMessageBoard(string str, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_Board>("changeMessageBoard", Json.ToJsonString(str), data =>
        {

            MessageManager.Show(Lang.Get("留言板已成功修改"));
            Info = data;
            // The cost is applied only when the reply names one.
            if (!string.IsNullOrEmpty(Info.cost_item))
            {
                Uinfo.Instance.AddItem(Info.cost_item, false, false);
            }
            EventCenter.Instance.TalkBoard.Broadcast();
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 点赞
    /// </summary>
    /// <param name="id"></param>
    public void PraiseMessageBoard(int id, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("praiseMessageBoard", Json.ToJsonString(id), data =>
        {
            // Updated locally without a refetch, so Info and its info must already be loaded.
            Info.info.praise_count += 1;
            Info.is_praise = true;
            EventCenter.Instance.TalkBoard.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    public void TranslateBoardInfo(string text,string target, Action<P_TransMsg> callback)
    {
        // When the board has no content, the callback receives a localized placeholder text.
        if (Info.no_content)
        {
            var msg = new P_TransMsg();
            msg.trans = Lang.Get("区域留言板，供本区域玩家留言。点击文字区域输入内容，最多150字符");
            callback(msg);
        }

        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        if (_dictrans == null)
            _dictrans = new Dictionary<string, P_TransMsg>(1);
        // Translations are keyed by source text, and a cache hit answers synchronously without a
        // request.
        if (_dictrans.ContainsKey(text))
        {
            callback(_dictrans[text]);
            return;
        }
        
        Rpc.Send<P_TransMsg>("translateBoardInfo", Json.ToJsonString(target), data =>
        {
            // Checked again because another request for the same text may have added an entry
            // while this one was in flight.
            if (!_dictrans.ContainsKey(text))
            {
                _dictrans.Add(text, data);
            }
            callback(data);
        },
        (errorMsg) =>
        {
            // On error the callback receives null before the alert is shown.
            callback(null);
            Alert.Ok(errorMsg);
        },false,false);
    }
}
