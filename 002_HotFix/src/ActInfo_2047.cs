using UnityEngine;
/// <summary>
/// Plain data holders for activity 2047 purchases and state.
/// </summary>
public class Act2047BuyInfo
{
	public string item;
	public int cost;
	public int already_buy;
	public int buy_count;
	public int id;
}
public class Act2047StateInfo
{
	public int code;
	public long finish_ts;
	public int point;
}

/// <summary>
/// 2047: a shop of goods for the activity's points, each bought up to its buy_count; the state (point, finish_ts) comes
/// with the activity and back with each purchase.
/// </summary>
public class ActInfo_2047 : ActivityInfo
{
	public System.Collections.Generic.List<Act2047BuyInfo> GoodsList = new System.Collections.Generic.List<Act2047BuyInfo>();

	public Act2047StateInfo State = new Act2047StateInfo();

	/// <summary>
	/// avalue: point, finish_ts and goods (a list of Act2047BuyInfo).
	/// </summary>
	public override void InitUnique()
	{
		if (!_data.avalue.ContainsKey("goods"))
		{
			return;
		}

		GoodsList = LitJson.JsonMapper.ToObject<System.Collections.Generic.List<Act2047BuyInfo>>(_data.avalue["goods"].ToString());
		State.point = int.Parse(_data.avalue["point"].ToString());
		State.finish_ts = long.Parse(_data.avalue["finish_ts"].ToString());
	}

	/// <summary>
	/// A good can be bought while its count is not reached and the points cover its cost.
	/// </summary>
	public bool CanBuy(Act2047BuyInfo goods)
	{
		return goods.already_buy < goods.buy_count && State.point >= goods.cost;
	}

	public void BuyItem(Act2047BuyInfo goods)
	{
		Rpc.SendWithTouchBlocking<Act2047StateInfo>("buyAct2047Item", Json.ToJsonString(new object[] { goods.id }), data =>
		{
			State = data;
			goods.already_buy++;
			Uinfo.Instance.AddItemAndShow(goods.item);
			EventCenter.Instance.UpdateActivityUI.Broadcast(_aid);
		});
	}
}
