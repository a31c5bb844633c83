/*
 * Holds the current user's chat block list as a singleton. Refresh loads the list from the server,
 * and the block and unblock calls change the local copy only inside the success callbacks of their
 * requests. The lookups walk _blockList, which is assigned only when Refresh's reply arrives, so
 * Refresh has to complete before IsBlocked or the unblock-by-uid path is used.
 */
using System;
using System.Collections.Generic;

public class BlackListInfo : Singleton<BlackListInfo>
{
    private List<P_Block> _blockList;

    public void Refresh(Action ac)
    {
        Rpc.SendWithTouchBlocking<List<P_Block>>("getUserBlockUids", null,
            delegate(List<P_Block> data)
            {
                _blockList = data;
                if (ac != null) ac();
            }, null);
    }

    /// <summary>
    /// Copies the chat sender's details into a P_Block so that the same entry can be stored locally
    /// after the request succeeds.
    /// </summary>
    public void BlockChatUid(P_Chat info, Action ac)
    {
        P_Block chatBlock = new P_Block
        {
            buid = info.uid,
            uname = info.uname,
            ulevel = info.ulevel,
            ustate = info.ustate,
            uphoto = info.uphoto
        };
        BlockChatUid(chatBlock, ac);
    }

    public void BlockChatUid(P_Block info, Action ac = null)
    {
        // Blocking oneself is refused with an alert, and no request is sent.
        if (info.buid == User.Uid)
        {
            Alert.Ok(Lang.Get("不能拉黑自己"));
            return;
        }

        Rpc.SendWithTouchBlocking<P_None>("blockChatUid", Json.ToJsonString(new object[] { info }),
            delegate(P_None data)
            {
                // The entry is added only after the server accepts the request, and then listeners
                // are notified.
                _blockList.Add(info);
                MessageManager.Show(string.Format(Lang.Get("已将{0}加入黑名单"), info.uname));
                EventCenter.Instance.BlockChatUid.Broadcast();
                if (ac != null) ac();
            }, null);
    }

    /// <summary>
    /// Throws when the uid is not in the local list.
    /// </summary>
    public void UnblockChatUid(int uid, Action ac)
    {
        P_Block info = GetBlockInfoByUid(uid);
        if (info == null)
        {
            throw new Exception("_blockList no this uid =" + uid);
        }

        UnblockChatUid(info, ac);
    }

    public void UnblockChatUid(P_Block info, Action ac = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("unblockChatUid", Json.ToJsonString(new object[] { info.buid }),
            delegate(P_None data)
            {
                // List.Remove matches this instance by reference, so info should be an entry taken
                // from the list, as the uid overload supplies.
                _blockList.Remove(info);
                MessageManager.Show(string.Format(Lang.Get("{0}已从黑名单移除"), info.uname));
                EventCenter.Instance.UnblockChatUid.Broadcast();
                if (ac != null) ac();
            }, null);
    }

    public List<P_Block> GetBlackList()
    {
        return _blockList;
    }

    public bool IsBlocked(int uid)
    {
        return GetBlockInfoByUid(uid) != null;
    }

    /// <summary>
    /// Linear scan that returns the first entry with a matching buid, or null.
    /// </summary>
    public P_Block GetBlockInfoByUid(int uid)
    {
        for (int i = 0; i < _blockList.Count; i++)
        {
            if (_blockList[i].buid == uid)
                return _blockList[i];
        }

        return null;
    }
}

public class P_Block
{
    public int buid;
    public string uname;
    public int ulevel;
    public int ustate;
    public int uphoto;
}
