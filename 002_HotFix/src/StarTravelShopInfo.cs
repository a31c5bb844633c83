using System;
using System.Collections.Generic;

/// <summary>
/// Voyage equipment shop and inventory (StoreInfo). StoreInfo is also replaced by StarTravelInfo
/// replies.
/// </summary>
public class StarTravelShopInfo : Singleton<StarTravelShopInfo>
{
    private P_ST_Shop_Info _shopInfo;
    private int _ts;
    public List<P_ST_Store_Info> StoreInfo;

    public override void OnLoadingFinish()
    {
        EventCenter.Instance.AddPushListener(2210, (opcode, data) =>
        {
            Refresh(null);
            RefreshBag(null);
        });
    }

    public void Refresh(Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_ST_Shop_Info>("getArmedShopInfo", null, data =>
        {
            _shopInfo = data;
            // _ts caches the next refresh time so GetRefreshTime does not depend on _shopInfo.
            _ts = _shopInfo.next_refresh_ts;

            // Item 14110 is the shop currency; the server's coin_num is passed to BagInfo.AddItem
            // as the amount.
            Singleton<BagInfo>.Instance.AddItem(14110, data.coin_num, true);

            onFinish?.Invoke();
        });
    }

    /// <summary>
    /// 强制刷新商店
    /// </summary>
    /// <param name="onFinish"></param>
    public void ForceRefreshShop(Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_ST_Shop_Info>("refreshArmedShop", null, data =>
        {
            _shopInfo = data;
            _ts = _shopInfo.next_refresh_ts;

            // The gold charge is subtracted locally at a fixed 10; the reply does not carry a
            // cost.
            Uinfo.Instance.Player.AddGold(-10);
            onFinish?.Invoke();
        });
    }

    /// <summary>
    /// Pairs are sent as "a|b" and singles as "a", so shop_id2 == 0 means there is no second item.
    /// This mirrors ParseItem.
    /// </summary>
    public void BuyItem(P_ST_ShopItem pairItem, Action onFinish = null)
    {
        string p1 = string.Empty;
        if (pairItem.shop_id2 == 0)
        {
            p1 = pairItem.shop_id1.ToString();
        }
        else
        {
            p1 = pairItem.shop_id1.ToString() + "|" + pairItem.shop_id2.ToString();
        }

        Rpc.SendWithTouchBlocking<P_ST_Shop_Result>("buyArmedShopItem", Json.ToJsonString(new object[] { p1 }), data =>
        {
            Uinfo.Instance.AddItem(data.cost_item, false);
            _shopInfo.items_ids = data.sell_items;
            // items_ids was replaced by hand, so itemList has to be rebuilt explicitly.
            _shopInfo.OnToObject();
            StoreInfo = data.armed_equip_list;
            MessageManager.Show(Lang.Get("已添加至库存中"));
            EventCenter.Instance.StarTravelStoreUpdate.Broadcast();
            onFinish?.Invoke();
        });
    }

    public void RefreshBag(Action onFinish)
    {
        Rpc.SendWithTouchBlocking<List<P_ST_Store_Info>>("getArmedItemBagInfo", null, data =>
        {
            StoreInfo = data;
            onFinish?.Invoke();
        });
    }

    /// <summary>
    /// Both the ship list and the inventory are replaced from the reply so they stay consistent.
    /// </summary>
    public void PutOnEquipOnShip(int shipId, int equipId, int rid, Action onFinish)
    {
        Rpc.SendWithTouchBlocking<P_ST_StoreResult>("putArmedEquipOnShip", Json.ToJsonString(new object[] { shipId, equipId, rid }), data =>
        {
            Singleton<StarTravelInfo>.Instance.ArmedInfo.armed_rebel_ship_detail = data.armed_rebel_ship_detail;
            StoreInfo = data.armed_equip_list;
            EventCenter.Instance.StarTravelStoreUpdate.Broadcast();
            onFinish?.Invoke();
        });
    }

    public void TakeOffArmedEquip(int shipId, Action onFinish = null)
    {
        Rpc.SendWithTouchBlocking<P_ST_StoreResult>("takeOffArmedEquip", Json.ToJsonString(new object[] { shipId }), data =>
        {
            Singleton<StarTravelInfo>.Instance.ArmedInfo.armed_rebel_ship_detail = data.armed_rebel_ship_detail;
            StoreInfo = data.armed_equip_list;
            EventCenter.Instance.StarTravelStoreUpdate.Broadcast();
            onFinish?.Invoke();
        });
    }

    /// <summary>
    /// Null until Refresh or ForceRefreshShop has run.
    /// </summary>
    public List<P_ST_ShopItem> GetShopItems()
    {
        return _shopInfo.itemList;
    }

    public int GetRefreshTime()
    {
        return _ts;
    }

    public int GetRefreshCount()
    {
        return _shopInfo.refresh_count;
    }

    public List<P_ST_Store_Info> GetStoreItem(int type)
    {
        List<P_ST_Store_Info> retList = new List<P_ST_Store_Info>();
        for (int i = 0; i < StoreInfo.Count; i++)
        {
            P_ST_Store_Info item = StoreInfo[i];
            if (item.type == type)
            {
                retList.Add(item);
            }
        }
        return retList;
    }

    /// <summary>
    /// Finds the radar linked to captain equipId. Throws when nothing matches, unless canBeNull is
    /// set.
    /// </summary>
    public P_ST_Store_Info GetRadarByCaptItem(int equipId, bool canBeNull = false)
    {
        for (int i = 0; i < StoreInfo.Count; i++)
        {
            P_ST_Store_Info item = StoreInfo[i];
            if (item.link_eid == equipId)
            {
                return item;
            }
        }
        if (canBeNull)
        {
            return null;
        }
        throw new Exception("find no item in store id = " + equipId);
    }

    /// <summary>
    /// Looks up by itemid, not by the bag id. Throws on a miss, unless canBeNull is set.
    /// </summary>
    public P_ST_Store_Info GetCaptByEId(int equipId, bool canBeNull = false)
    {
        for (int i = 0; i < StoreInfo.Count; i++)
        {
            P_ST_Store_Info item = StoreInfo[i];
            if (item.itemid == equipId)
            {
                return item;
            }
        }
        if (canBeNull)
        {
            return null;
        }
        throw new Exception("find no item in store id = " + equipId);
    }

    /// <summary>
    /// Type 1 is a captain; the first one fitted to shipId is returned.
    /// </summary>
    public P_ST_Store_Info GetCaptainByShipId(int shipId)
    {
        for (int i = 0; i < StoreInfo.Count; i++)
        {
            P_ST_Store_Info item = StoreInfo[i];
            if (item.type == 1 && item.ship_id == shipId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Type 2 is a radar; the first one fitted to shipId is returned.
    /// </summary>
    public P_ST_Store_Info GetRadarByShipId(int shipId)
    {
        for (int i = 0; i < StoreInfo.Count; i++)
        {
            P_ST_Store_Info item = StoreInfo[i];
            if (item.type == 2 && item.ship_id == shipId)
            {
                return item;
            }
        }
        return null;
    }

}
