/*
 * Keeps the client copy of the state gift list in Info, ordered, pruned and in step with the
 * server. Refresh replaces Info from the server, schedules a RemoveInfo timer at each future
 * end_ts, and prunes expired unopened gifts. A push with opcode 2102 inserts one gift in sorted
 * position and schedules its timer. The open, delete and bulk-open calls edit Info after the
 * server replies, and most changes broadcast StateGiftList so views redraw. Most methods
 * dereference Info, so a Refresh reply must have arrived before they are used; the push and league
 * handlers skip their work while Info is null.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

/// <summary>
/// 炫酷礼物
/// </summary>
public class StateGiftInfo : Singleton<StateGiftInfo>
{
    /// <summary>
    /// Null until the first Refresh reply. Each Refresh replaces it whole, while pushes and RPC
    /// replies edit its gifts list in place.
    /// </summary>
    public P_StateGift Info = null;
    /// <summary>
    /// Chooses the comparer used by SortOrder and InsertToList. Any value other than NormalState or
    /// QuaState leaves the list unsorted and makes InsertToList append.
    /// </summary>
    public DropDownType statetype;
    /// <summary>
    /// Set on each Refresh so the next SortOrder call sorts the fresh list even when not forced;
    /// cleared after a sort.
    /// </summary>
    private bool _dirty = true;
    public override void Begin()
    {
        base.Begin();
        // Pushed gifts are merged only when a list is already loaded; while Info is null the push
        // is dropped.
        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            if (opcode == 2102 && Info != null)
            {
                var info = JsonMapper.ToObject<P_StateGiftItem>(data);
                // Inserted in order rather than appended, so the list stays sorted without a full
                // SortOrder pass.
                InsertToList(info);
                CountdownRemove(info.end_ts);
                EventCenter.Instance.StateGiftList.Broadcast();
            }
        });

        // Reloads the whole list only when the server hour rolls to 0; every other hour is
        // ignored.
        EventCenter.Instance.ServerRefreshHour.AddListener((hour) =>
        {
            if (hour != 0)
            {
                return;
            }

            Refresh(null);
        });
        EventCenter.Instance.LeagueChange.AddListener(() =>
        {
            // Leaving the league empties the gift list locally without a server call. Info itself
            // is kept, so later pushes still merge.
            if (Info != null && !Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Info.gifts.Clear();
                EventCenter.Instance.StateGiftList.Broadcast();
            }
        });
    }
    /// <summary>
    /// Walks the list to the first gift that sorts after the new one under the current statetype
    /// comparer and inserts before it, so ties land after existing equal gifts. If no such gift is
    /// found, or statetype matches neither mode, the gift is appended. This assumes the list is
    /// already sorted by the same comparer. Example: in Normal mode with shop gifts ending at 100
    /// and 300, a shop gift ending at 200 compares negative against 300 and goes in at index 1.
    /// </summary>
    private void InsertToList(P_StateGiftItem item)
    {
        int length = Info.gifts.Count;
        List<P_StateGiftItem> _gifts = Info.gifts;
        for (int i = 0; i < length; i++)
        {
            if(statetype == DropDownType.NormalState)
            {
                if (CompareGiftOrder(item, _gifts[i]) < 0)
                {
                    _gifts.Insert(i, item);
                    return;
                }
            }
            else if(statetype == DropDownType.QuaState)
            {
                if (CompareGiftOrderQua(item, _gifts[i]) < 0)
                {
                    _gifts.Insert(i, item);
                    return;
                }
            }
        }
        _gifts.Add(item);
    }

    /// <summary>
    /// Scans from the end for any gift that is opened (non-empty get_reward) or strictly past its
    /// end_ts. This is the same test ClearGotGift uses to remove gifts.
    /// </summary>
    public bool ExistDelete()
    {
        List<P_StateGiftItem> _gifts = Info.gifts;
        for (int i = _gifts.Count - 1; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(_gifts[i].get_reward) || _gifts[i].end_ts < TimeManager.ServerTimestamp)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 排序顺序： 商店礼包在前，其余礼包在后，同类按结束时间
    /// </summary>
    private int CompareGiftOrder(P_StateGiftItem a, P_StateGiftItem b)
    {
        // Example: a shop gift ending at 500 against a non-shop gift ending at 100 gives 1 - 2 =
        // -1, so the shop gift comes first even though it ends later.
        int priorityA = GetGiftPriority(a);
        int priorityB = GetGiftPriority(b);
        if (priorityA != priorityB) return priorityA - priorityB;
        return a.end_ts - b.end_ts;
    }

    /// <summary>
    /// Quality mode uses the same shop-first priority, then puts higher getqua first (b minus a
    /// reverses the order), then earlier end_ts. Each comparison reads item config through getqua.
    /// </summary>
    private int CompareGiftOrderQua(P_StateGiftItem a, P_StateGiftItem b)
    {
        int priorityA = GetGiftPriority(a);
        int priorityB = GetGiftPriority(b);
        if (priorityA != priorityB) return priorityA - priorityB;
        if (a.getqua != b.getqua)
        {
            return b.getqua - a.getqua;
        }
        else  return a.end_ts - b.end_ts;
    }

    /// <summary>
    /// Drops only unopened gifts whose end_ts has been reached. Opened gifts stay until
    /// ClearGotGift or a delete removes them. It broadcasts even when nothing was removed, since it
    /// runs both as the UpdateManager timer callback and at the end of Refresh.
    /// </summary>
    public void RemoveInfo()
    {
        List<P_StateGiftItem> _gifts = Info.gifts;
        for (int i = _gifts.Count - 1; i >= 0; i--)
        {
            if (string.IsNullOrEmpty(_gifts[i].get_reward) && _gifts[i].end_ts <= TimeManager.ServerTimestamp)
            {
                _gifts.RemoveAt(i);
            }
        }
        EventCenter.Instance.StateGiftList.Broadcast();
    }

    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_StateGift>("getStateGiftListInfo", null,
          (data) =>
          {
              // Replaces the whole model and marks it dirty, so the next SortOrder call resorts
              // it. Until then the server's order is kept.
              Info = data;
              _dirty = true;
              List<P_StateGiftItem> _gifts = Info.gifts;
              for (int i = 0; i < _gifts.Count; i++)
              {
                  // Schedules one timer per distinct future end_ts. CountdownRemove skips
                  // duplicates, so gifts that share an end time share one RemoveInfo call.
                  CountdownRemove(_gifts[i].end_ts);
              }
              // Prunes gifts that were already expired at load time, and broadcasts before the
              // caller's callback runs.
              RemoveInfo();
              if (callback != null)
              {
                  callback();
              }
          }
          );
    }

    public void CountdownRemove(int endTs)
    {
        // Registers RemoveInfo to fire at endTs. Timestamps already past and ones already
        // registered are skipped.
        if (endTs > TimeManager.ServerTimestamp && !UpdateManager.Instance.ContainEvent(endTs, RemoveInfo))
        {
            UpdateManager.Instance.AddEvent(endTs, RemoveInfo);
        }
    }

    public void DeleteOneStateGift(P_StateGiftItem gift, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("deleteOneStateGift", Json.ToJsonString(new object[] { gift.sg_id }), (data) =>
        {
            // Removes by reference, so the gift passed in must be the same object held in
            // Info.gifts.
            Info.gifts.Remove(gift);
            EventCenter.Instance.StateGiftList.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void OpenUserStateGiftInfo(P_StateGiftItem gift, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_GiftItem>("openUserStateGiftInfo", Json.ToJsonString(new object[] { gift.sg_id }), (data) =>
        {
            // Counts one more reward collected today. Storing the granted item string on the gift
            // marks it opened for RemoveInfo, HasReward, ClearGotGift and icon_id.
            Info.daily_got_reward++;
            Uinfo.Instance.AddItem(data.get_items, true);
            MessageManager.ShowRewards(data.get_items);
            gift.get_reward = data.get_items;
            EventCenter.Instance.StateGiftList.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void OpenFiveStateGift(Action callback = null)
    {
        string gifts = string.Empty;
        // Sends the sg_id of the first five gifts in current list order, comma separated, for
        // example "12,15,20". The selection therefore follows the last sort or insert, and an
        // empty list sends an empty string.
        int temp = Mathf.Min(5, Info.gifts.Count);
        for (int i = 0; i < temp; i++)
        {
            if(i == 0)
            {
                gifts = Info.gifts[i].sg_id.ToString();
            }
            else
            {
                gifts = gifts + "," + Info.gifts[i].sg_id.ToString();
            }
        }
        Rpc.SendWithTouchBlocking<P_GetFiveGift>("openUserStateGiftInList", Json.ToJsonString(new object[] { gifts }), (data) =>
        {
            // cost_reward maps each opened gift's sg_id, as text, to its reward. Its count is
            // added to the daily total, and each entry is written back to the gift whose sg_id
            // matches as a string.
            Info.daily_got_reward += data.cost_reward.Count;
            Uinfo.Instance.AddItem(data.get_items, true);
            MessageManager.ShowRewards(data.get_items);
            foreach (var item in data.cost_reward)
            {
                for (int i = 0; i < Info.gifts.Count; i++)
                {
                    if (Info.gifts[i].sg_id.ToString() == item.Key)
                    {
                        Info.gifts[i].get_reward = item.Value;
                        break;
                    }
                }
            }
            EventCenter.Instance.StateGiftList.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    // 根据类型排序  1.普通类型  2.按照品质排
    public void SortOrder(bool isNeedToSort = false)
    {
        // Sorts only when forced or after a Refresh. Pushes keep the order through InsertToList,
        // so a change of statetype takes effect only when isNeedToSort is true.
        if (isNeedToSort || _dirty)
        {
            switch (statetype)
            {
                case DropDownType.NormalState:
                    Info.gifts.Sort(CompareGiftOrder);
                    break;
                case DropDownType.QuaState:
                    Info.gifts.Sort(CompareGiftOrderQua);
                    break;
            }
            _dirty = false;
        }
    }

    /// <summary>
    /// 礼包排序优先级：商店礼包为1，其余为2
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private int GetGiftPriority(P_StateGiftItem item)
    {
        if (Cfg.Item.IsShopGift(item.gift_id)) return 1;
        return 2;
    }

    public void DeleteAllStateGift(Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("deleteAllStateGift", null, (data) =>
        {
            // Applies the delete locally by removing opened and expired gifts, instead of
            // refetching the list.
            ClearGotGift();
            EventCenter.Instance.StateGiftList.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    private void ClearGotGift()
    {
        List<P_StateGiftItem> _gifts = Info.gifts;
        for (int i = _gifts.Count - 1; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(_gifts[i].get_reward) || _gifts[i].end_ts < TimeManager.ServerTimestamp)
            {
                _gifts.Remove(_gifts[i]);
            }
        }
    }

    public bool HasReward()
    {
        List<P_StateGiftItem> _gifts = Info.gifts;
        for (int i = 0; i < _gifts.Count; i++)
        {
            // True when at least one gift is unopened and still running; opened or expired gifts
            // never count.
            if (string.IsNullOrEmpty(_gifts[i].get_reward) && _gifts[i].end_ts > TimeManager.ServerTimestamp)
            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// One gift entry as read from the server. sg_id identifies this instance in open and delete calls,
/// gift_id keys item config, end_ts is compared against TimeManager.ServerTimestamp, and a
/// non-empty get_reward means the gift is opened.
/// </summary>
public class P_StateGiftItem
{
    public int gift_id;
    public int sg_id;
    public int end_ts;
    public string get_reward;
    private int _icon_id = 0;
    public int getqua
    {
        get
        {
            // Read from item config on every access, so sorting by quality queries config once per
            // comparison.
            return Cfg.Item.GetItemData(gift_id).qua;
        }
    }

    public int icon_id
    {
        get
        {
            // Valid only once the gift is opened; reading it earlier throws. The first parsed
            // item's id is cached, with 0 meaning not yet cached, and the setter replaces the
            // cache.
            if (string.IsNullOrEmpty(get_reward))
            {
                throw new Exception("stategiftinfo reward should not be null");
            }
            if (_icon_id == 0)
            {
                _icon_id = GlobalUtils.ParseItem(get_reward)[0].id;
            }
            return _icon_id;
        }
        set
        {
            _icon_id = value;
        }
    }
}

public class P_StateGift
{
    public int daily_got_reward;
    public List<P_StateGiftItem> gifts;
}

/// <summary>
/// Reply to the bulk open. get_items is added to the bag and shown, and cost_reward holds the
/// per-gift rewards keyed by sg_id text.
/// </summary>
public class P_GetFiveGift
{
    public string cost_items;
    public string get_items;
    public Dictionary<string,string> cost_reward;
}
