/*
 * Caches the help-score shop list in _sellItems and keeps it in step with the server. Refresh
 * replaces the list and broadcasts UpdateStateHelpShop, and a push on 2662 simply calls Refresh.
 * BuyItem replaces the list with the post-purchase items and applies the gained and spent items.
 * The lookups that loop over _sellItems need a reply first, because the list is null until then.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 帮助商店数据管理
/// </summary>
public class StateHelpStopInfo : Singleton<StateHelpStopInfo>
{
    public override void OnLoadingFinish()
    {
        EventCenter.Instance.AddPushListener(2662, PushCanBuy);
    }

    /// <summary>
    /// 拉取商店物品
    /// </summary>
    /// <param name="callback"></param>
    public void Refresh(Action callback = null)
    {
        Rpc.Send<List<P_StateStopItem>>("showItemsForHelpScore", null,
          (data) =>
          {
              _sellItems = data;
              EventCenter.Instance.UpdateStateHelpShop.Broadcast();
              if (callback != null)
              {
                  callback();
              }
          }
          );
    }

    /// <summary>
    /// 道具商店购买道具
    /// </summary>
    /// <param name="id">道具ID</param>
    /// <param name="count">道具数量</param>
    /// <param name="callback"></param>
    public void BuyItem(int id, int count, Action callback = null)
    {
        Rpc.Send<P_StateShopInfo>("buyItemByHelpScore", Json.ToJsonString(id, count),
          (data) =>
          {
              //扣道具 发道具
              _sellItems = data.show_items;
              // The list is replaced before any items are applied, and a purchase broadcasts
              // BuyStateShop rather than UpdateStateHelpShop.
              Uinfo.Instance.AddItem(data.get_items, true);
              Uinfo.Instance.AddItem(data.cost_items, false);
              MessageManager.ShowRewards(data.get_items);
              EventCenter.Instance.BuyStateShop.Broadcast();
              if (callback != null)
              {
                  callback();
              }
          }
          );
    }

    /// <summary>
    /// 一键查看所有的新道具
    /// </summary>
    public void ReadHelpStoreAllItem(Action callback)
    {
        Rpc.Send<P_None>("readHelpStoreAllItem", null,
            (data) =>
            {
                for (int i = 0; i < _sellItems.Count; ++i)
                {
                    // Clears the new flag only on the local copy after the server accepts, which
                    // turns HaveRedPointToShow false without a refetch.
                    _sellItems[i].is_new = 0;
                }
                callback?.Invoke();
            }
            );
    }
    public List<P_StateStopItem> GetShopItemIds()
    {
        // Returns the live list, not a copy; it is null before the first reply.
        return _sellItems;
    }

    public int GetItemStateScorePrice(int itemId)
    {
        // Linear search by itemid; the first match wins, and 0 is returned when no entry sells the
        // item.
        for (int i = 0, iMax = _sellItems.Count; i < iMax; ++i)
        {
            if (_sellItems[i].itemid == itemId)
            {
                return _sellItems[i].help_score;
            }
        }
        return 0;
    }

    public bool HaveRedPointToShow()
    {
        for (int i = 0; i < _sellItems.Count; i++)
        {
            if (_sellItems[i].is_new > 0)
            {
                return true;
            }
        }
        return false;
    }

    private void PushCanBuy(int opcode, string data)
    {
        Refresh(null);
    }
    private List<P_StateStopItem> _sellItems;
}

public class P_StateShopInfo
{
    public string get_items;   //得到道具 配件
    public string cost_items;  //消耗道具
    public List<P_StateStopItem> show_items;  //购买之后的show_items
}

public class P_StateStopItem
{
    public int id;
    public int itemid;
    public int item_count;
    public int help_score;
    public int step;
    public int sec;
    public int type;
    public int stock_num;
    public int max_sell_count;
    public int is_new;
}
