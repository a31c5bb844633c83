using System;
using LitJson;

/// <summary>
/// 星际废墟: chips won in base battles, at most MaxDayChipGet a day (avalue "data"), and a shop
/// paid in crystals (item 10) whose rows are cfg_act_2085_shop.
/// </summary>
public class ActInfo_2085 : ActivityInfo
{
    public P_2085Info UniqueInfo = new P_2085Info();

    public override void InitUnique()
    {
        if (_data.avalue == null || !_data.avalue.ContainsKey("data"))
        {
            return;
        }

        UniqueInfo = JsonMapper.ToObject<P_2085Info>(_data.avalue["data"].ToString());
    }

    public void BuyShopItem(int id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2085Buy>("buyAct2085ShopItem", Json.ToJsonString(id), data =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item);
            callback();
        });
    }

    public class P_2085Info
    {
        public int DayChipGet;
        public int MaxDayChipGet;
    }

    public class P_2085Buy
    {
        public string get_item;
        public string cost_item;
    }
}
