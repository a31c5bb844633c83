using System;
using System.Collections.Generic;


[Serializable]
public class P_Shop {
    public P_ShopPage rare;
    public P_ShopPage normal;
}
/// <summary>
/// 商品页
/// </summary>
[Serializable]
public class P_ShopPage
{
    /// <summary>
    /// (服务器忽略) 刷新时间戳
    /// </summary>
    public long refresh_ts;
    /// <summary>
    /// 是否是进入界面第一次
    /// </summary>
    public bool show_first;
    /// <summary>
    /// 1为普通商店，2为稀有商店
    /// </summary>
    public int type;
    /// <summary>
    /// 物品资源
    /// </summary>
    public string items;
    /// <summary>
    /// 刷新所需钱
    /// </summary>
    public int refresh_gold;
    /// <summary>
    /// 刷新次数
    /// </summary>
    public int refresh_count;
    /// <summary>
    /// 每点一次花费的金币
    /// </summary>
    public int cost_gold;

    /// <summary>
    /// 是否需要对收到的item进行解析
    /// </summary>
    public bool NeedParse { get; set; }

    /// <summary>
    /// The list is reused; every parse clears it instead of making a new one.
    /// </summary>
    private List<ShopItemInfo> _itemInfos = new List<ShopItemInfo>(9);
    public List<ShopItemInfo> ItemInfos
    {
        // Parses lazily only when NeedParse is set, so whoever assigns items must also set
        // NeedParse or the old list is returned.
        get
        {
            if (this.NeedParse)
            {
                this.Parse();
                this.NeedParse = false;
            }
            return this._itemInfos;
        }
    }
    private void Parse()
    {
        this._itemInfos.Clear();
        if (string.IsNullOrEmpty(this.items))
            return;
        // Entries are separated by ',' as "id|buyCount|price"; an entry with fewer than three
        // parts throws. For example "5|0|100" gives item 5, already bought, price 100.
        string[] items = this.items.Split(',');
        for (int i = 0; i < items.Length; i++)
        {
            string[] itemArr = items[i].Split('|');
            int itemId = Convert.ToInt32(itemArr[0]);
            int buyCount = Convert.ToInt32(itemArr[1]);
            // A buy count of zero left means the item is shown as bought.
            bool hasBuy = buyCount == 0;
			int price = Convert.ToInt32(itemArr[2]);
            ShopItemInfo itemInfo = new ShopItemInfo();
            itemInfo.ItemId = itemId;
            itemInfo.BuyCount = buyCount;
            itemInfo.HasBuy = hasBuy;
            itemInfo.Price = price;
            itemInfo.CoinName = Cfg.Item.GetItemName(302);       //购买成功货圈
            itemInfo.ItemName = Cfg.Item.GetItemName(itemId);
            // Index is 1-based and follows the order in the string.
            itemInfo.Index = i + 1;
            this._itemInfos.Add(itemInfo);
        }   
    }
}

/// <summary>
/// 商品信息
/// </summary>
[Serializable]
public class ShopItemInfo
{
    /// <summary>
    /// 物品ID
    /// </summary>
    public int ItemId;
    /// <summary>
    /// 物品名
    /// </summary>
    public string ItemName;
    /// <summary>
    /// 物品价格
    /// </summary>
    public int Price;
    /// <summary>
    /// 购买使用的货币名
    /// </summary>
    public string CoinName;
    /// <summary>
    /// 物品是否被购买
    /// </summary>
    public bool HasBuy;
    /// <summary>
    /// 物品可购买次数
    /// </summary>
    public int BuyCount;
    /// <summary>
    /// 物品序号
    /// </summary>
    public int Index;
}

/// <summary>
/// 商店购买后返回的结果 
/// </summary>
[Serializable]
public class P_BuyShopItem {
    public string get_item;
    public string cost_item;
}
