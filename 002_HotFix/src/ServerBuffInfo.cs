/*
 * Caches the player's buffs from getUserBuffList, keyed by type. GetBuffInfo returns the stored
 * entry while end_ts is still ahead of server time; otherwise it returns an entry zeroed by
 * SetNull.
 */
using System.Collections.Generic;

/// <summary>
/// 玩家BUFF类型
/// </summary>
public class UserBuffType
{
    public const int BUFF_REDUCE_MARCH_TIME = 1001;       //加快行军时间
    public const int BUFF_ADD_PRODUCE_SOLDIER = 1002;     //加快士兵生产
    public const int BUFF_SHIELD_RECOVER = 1003;          //盾牌恢复增幅
}
public class ServerBuffInfo : Singleton<ServerBuffInfo>
{
    private Dictionary<int, P_BuffInfo> _buffList = new Dictionary<int, P_BuffInfo>();
    public void Refresh(System.Action callback = null)
    {
        Rpc.Send<List<P_BuffInfo>>("getUserBuffList", null, (buffList)=>
        {
            _buffList.Clear();
            foreach(var buff in buffList)
            {
                // Dictionary.Add throws if the reply holds two buffs with the same type.
                _buffList.Add(buff.type, buff);
            }
            callback?.Invoke();
            EventCenter.Instance.ServerBuffStateChange.Broadcast();
        });
    }

    public P_BuffInfo GetBuffInfo(int TypeID)
    {
        P_BuffInfo buffinfo;
        if (_buffList.TryGetValue(TypeID,out buffinfo))
        {
            // An expired entry is zeroed in place, so the stored object loses its value and
            // end_ts. An unknown type gets a zeroed entry inserted, and later calls return that
            // same object.
            if (_buffList[TypeID].end_ts > TimeManager.ServerTimestamp)
            {
                return buffinfo;
            }
            else
            {
                return buffinfo.SetNull(TypeID);
            }
        }
        buffinfo = new P_BuffInfo().SetNull(TypeID);
        _buffList.Add(TypeID, buffinfo);
        return buffinfo;
    }

    public Dictionary<int, P_BuffInfo> GetAllBuff()
    {
        // Returns the live dictionary, including zeroed placeholders.
        return _buffList;
    }

}

public class P_BuffInfo
{
    public int uid;
    public int type;
    public int value;
    public int end_ts;
    public int itemid;  //道具ID

    public P_BuffInfo SetNull(int _type)
    {
        uid = User.Uid;
        type = _type;
        value = 0;
        end_ts = 0;
        return this;
    }
}
