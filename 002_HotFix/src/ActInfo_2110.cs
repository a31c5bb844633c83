/*
 * Keeps the client-side state of activity 2110 (boss rooms, shop exchanges, stamina and box
 * opening) inside one Info object that InitUnique deserializes. OnInited subscribes to the
 * boss-appear push. Most RPC success callbacks move items through Uinfo, write reply data into
 * Info, broadcast Update2110ActInfo and then invoke the callback. Room replies replace the local
 * entry with the same room_id, and AttackBoss only deducts its cost and calls back. The Find
 * helpers scan room_list and shop_info linearly.
 */
using System;

public class ActInfo_2110 : ActivityInfo
{
    private static ActInfo_2110 _inst;
    public static ActInfo_2110 Instance
    {
        get
        {
            var actId = 2110;
            // Uses the same caching as the other activity singletons: the cache is cleared and
            // null returned once 2110 leaves its duration, and it is refetched while empty.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(actId))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2110)Singleton<ActivityManager>.Instance.GetActivityInfo(actId);
            }
            return _inst;
        }
    }
    
    /// <summary>
    /// Null until InitUnique runs, which replaces it as a whole; HaveFoundBossRoom is the only
    /// member here that checks for null.
    /// </summary>
    public P_Act2110Info Info { get; private set; }

    public override bool OnInited()
    {
        // Every ACT_2110_BOSS_APPEAR push opens the boss-appear dialog; the opcode and payload are
        // ignored.
        EventCenter.Instance.AddPushListener(OpcodePush.ACT_2110_BOSS_APPEAR, (opcode, data) =>
        {
            DialogManager.Show<_D_Top_2110BossAppear>();
        });

        return base.OnInited();
    }

    public override void InitUnique()
    {
        // Runs without the duration check the 2109 and 2111 classes use. The data entry is turned
        // into text with ToString and mapped onto P_Act2110Info.
        _inst = (ActInfo_2110)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        Info = LitJson.JsonMapper.ToObject<P_Act2110Info>(_data.avalue["data"].ToString());
    }

    /// <summary>
    /// 兑换商店
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    public void ExchangeInShop(int id, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_2110ExchangeInShop>("buyAct2110Shop", Json.ToJsonString(id), (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            MessageManager.ShowRewards(data.get_item);
            // The reply's shop list replaces the local one as a whole, not entry by entry.
            Info.shop_info = data.shop_info;
            
            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 开启黑匣子
    /// </summary>
    /// <param name="openType">1:开1个 2:开10个</param>
    /// <param name="callback"></param>
    public void OpenBlackBox(int openType, int openCount,Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2110OpenBox>("openAct2110BlindBox", Json.ToJsonString(openType, openCount), (data) =>
        {
            // Both openType and openCount are sent. Only items change locally; the box counts in
            // Info keep their values.
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            MessageManager.ShowRewards(data.get_item);
            
            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 购买体力
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    public void BuyTili(int id, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_2110BuyTili>("buyAct2110Tili", Json.ToJsonString(id), (data) =>
        {
            Uinfo.Instance.AddItem(data.cost);
            Uinfo.Instance.AddItemAndShow(data.get_item);
            // Stamina takes the server value instead of being adjusted locally.
            Info.tili = data.tili;
            
            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 金币刷新BOSS出现概率
    /// </summary>
    /// <param name="callback"></param>
    public void DropAct2110BossByGold(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2110ForceDrop>("dropAct2110BossByGold", null, (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            // The new room is appended and the gold count is raised by one locally, because the
            // reply carries no count.
            Info.room_list.Add(data.room_info);
            Info.today_gold_found_num++;

            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 金币刷新boss等级
    /// </summary>
    /// <param name="roomId"></param>
    /// <param name="callback"></param>
    public void RefreshMonsterLv(int roomId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2110RefreshMonster>("refreshAct2110BossLv", Json.ToJsonString(roomId), (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            Info.today_refresh_lv_num = data.today_refresh_lv_num;
            // Swaps in the reply's room for the first entry with this room_id; with no match, the
            // list is left unchanged.
            for (int i = 0; i < Info.room_list.Count; i++)
            {
                if (Info.room_list[i].room_id == roomId)
                {
                    Info.room_list[i] = data.room_info;
                    break;
                }
            }

            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 分享boss
    /// </summary>
    /// <param name="roomId"></param>
    /// <param name="callback"></param>
    public void ShareBoss(int roomId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2110CreateRoom>("shareAct2110BossToChat", Json.ToJsonString(roomId), (data) =>
        {
            // Applies the same room swap as RefreshMonsterLv, with no cost.
            for (int i = 0; i < Info.room_list.Count; i++)
            {
                if (Info.room_list[i].room_id == roomId)
                {
                    Info.room_list[i] = data.room_info;
                    break;
                }
            }

            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke();
        });
    }
    
    /// <summary>
    /// 创建boss房间
    /// </summary>
    /// <param name="roomId"></param>
    /// <param name="callback"></param>
    public void CreateBossRoom(int roomId, Action<P_2110Room> callback)
    {
        Rpc.SendWithTouchBlocking<P_2110CreateRoom>("createAct2110BossRoom", Json.ToJsonString(roomId), (data) =>
        {
            // Applies the same swap. The reply's room reaches the callback even when no local
            // entry matched.
            for (int i = 0; i < Info.room_list.Count; i++)
            {
                if (Info.room_list[i].room_id == roomId)
                {
                    Info.room_list[i] = data.room_info;
                    break;
                }
            }

            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke(data.room_info);
        });
    }

    /// <summary>
    /// 加入boss房间
    /// </summary>
    /// <param name="roomId"></param>
    /// <param name="callback"></param>
    public void JoinInBossRoom(int roomId, Action<P_2110Room> callback, Action errCallback)
    {
        Rpc.SendWithTouchBlocking<P_2110JoinRoom>("joinAct2110BossRoom", Json.ToJsonString(roomId), (data) =>
        {
            // Deducts cost_item through Uinfo, then applies the same room swap.
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            for (int i = 0; i < Info.room_list.Count; i++)
            {
                if (Info.room_list[i].room_id == roomId)
                {
                    Info.room_list[i] = data.room_info;
                    break;
                }
            }

            EventCenter.Instance.Update2110ActInfo.Broadcast();
            callback?.Invoke(data.room_info);
        }, (err) =>
        {
            // The error string is dropped; no alert is shown and only errCallback runs.
            errCallback?.Invoke();
        });
    }

    /// <summary>
    /// 攻击boss
    /// </summary>
    /// <param name="planetId"></param>
    /// <param name="teamIds"></param>
    /// <param name="land_type"></param>
    /// <param name="callback"></param>
    public void AttackBoss(int planetId, string teamIds, int land_type, int join_ticket, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2110AttackBoss>("atkAct2110Boss", Json.ToJsonString(planetId, teamIds, land_type, join_ticket), (data) =>
        {
            // Deducts the cost only when the reply carries a non-empty cost string; Info is not
            // changed.
            if (!string.IsNullOrEmpty(data.cost_item))
            {
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            }
            
            callback?.Invoke();
        });
    }

    /// <summary>
    /// 通过id查找房间
    /// </summary>
    /// <param name="roomId"></param>
    /// <returns></returns>
    public P_2110Room FindRoomInfoById(int roomId)
    {
        // Linear scan that returns the first room with this room_id, or null.
        for (int i = 0; i < Info.room_list.Count; i++)
        {
            var room = Info.room_list[i];
            if (room.room_id == roomId)
            {
                return room;
            }
        }

        return null;
    }

    public P_2110Room FindRoomInfoByPos(int planetId)
    {
        for (int i = 0; i < Info.room_list.Count; i++)
        {
            var room = Info.room_list[i];
            // Compares the planet id with each room's castle_id and returns the first match or
            // null.
            if (room.castle_id == planetId)
            {
                return room;
            }
        }

        return null;
    }

    public P_2110ExchangeInfo FindExchangeInfoById(int eid)
    {
        // Linear scan over shop_info by exchange_id; returns null when none matches.
        for (int i = 0; i < Info.shop_info.Count; i++)
        {
            var exchange = Info.shop_info[i];
            if (exchange.exchange_id == eid)
            {
                return exchange;
            }
        }

        return null;
    }

    public bool HaveFoundBossRoom()
    {
        if (Info == null)
        {
            return false;
        }
        // Returns true when the player holds any room or has any join history entry, and false
        // while Info is unset.
        return Info.room_list.Count > 0 || Info.join_room_history.Count > 0;
    }
}
