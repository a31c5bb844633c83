using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Cached star-sea collecting state; every change to _info comes from a server reply.
/// </summary>
public class StarSeaCollectionInfo : Singleton<StarSeaCollectionInfo>
{
    private P_StarSeaCollectionInfo _info;

    /// <summary>
    /// Returns null until the first InitInfo reply arrives.
    /// </summary>
    public P_StarSeaCollectionInfo GetInfo()
	{
        return _info;
	}

    /// <summary>
    /// Replaces the cache and then tells listeners that sect chip output may have changed.
    /// </summary>
    public void InitInfo(Action callback = null)
	{
        Rpc.SendWithTouchBlocking<P_StarSeaCollectionInfo>("getStarPickInfo", null, data =>
        {
            _info = data;
            EventCenter.Instance.UpdateStarSeaSectChipOutput.Broadcast();
            callback?.Invoke();
        });
	}

    /// <summary>
    /// Collects once and spends particles, or uses a free try if one is left.
    /// </summary>
    public void CollectOnce(Action<int[],List<P_FleetChipInfo>> callback)
    {
        Rpc.SendWithTouchBlocking<StarSeaReward>("clickPickUp", null, data =>
        {
            // The nodes string lists the visited stars in order, and the last one is where the
            // player ends up.
            var ids = DealStarId(data.nodes);
            // The cost is subtracted here instead of being read back, so the local count relies on
            // the server's cost.
            _info.particle_num -= data.cost;
            var freeTimes = _info.free_times;
            _info.free_times = data.free_times;
            if (_info.free_times != freeTimes)
			{
                EventCenter.Instance.RefreshStarSeaRedPoint.Broadcast();
			}
            callback.Invoke(ids, data.chip_info);
            // cur_node is set after the callback, so the callback still sees the starting node.
            // This fails if nodes is empty.
            _info.cur_node = ids[ids.Length - 1];
            FleetChipInfo.Instance.Refresh(null);
            PlayerFlagsInfo.Instance.AddOrUpdateKey("GET_NEW_CHIP_TAG", "1", null);
        });
    }

    /// <summary>
    /// Parses "3,7,12" into {3,7,12}. An empty or malformed entry throws a FormatException.
    /// </summary>
    private int[] DealStarId(string starId)
	{
        var s = starId.Split(',');
        var intList = new int[s.Length];
        for (int i = 0; i < intList.Length; i++)
        {
            intList[i] = int.Parse(s[i]);
        }
        return intList;
	}

    /// <summary>
    /// Same flow as CollectOnce, but the server resolves several collections in one call.
    /// </summary>
    public void CollectAll(Action<int[], List<P_FleetChipInfo>> callback)
	{
        Rpc.SendWithTouchBlocking<StarSeaReward>("oneClickPickUp", null, data =>
        {
            var ids = DealStarId(data.nodes);
            _info.particle_num -= data.cost;
            var freeTimes = _info.free_times;
            _info.free_times = data.free_times;
            if (_info.free_times != freeTimes)
            {
                EventCenter.Instance.RefreshStarSeaRedPoint.Broadcast();
            }
            callback.Invoke(ids, data.chip_info);
            _info.cur_node = ids[ids.Length - 1];
            FleetChipInfo.Instance.Refresh(null);
            PlayerFlagsInfo.Instance.AddOrUpdateKey("GET_NEW_CHIP_TAG", "1", null);
        });
    }

    /// <summary>
    /// Spends the cost item and takes the server's particle total as it stands, rather than adding
    /// to it.
    /// </summary>
    public void SendCharge(Action callback)
	{
        Rpc.SendWithTouchBlocking<BuyStarSeaParticle>("buyStarPickParticle", null, data =>
        {
            ItemHelper.AddItem(data.cost, false, false, false);
            _info.particle_num = data.particle_num;
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Jumps ahead by spending cost_item and moves straight to the node the server returns.
    /// </summary>
    public void StarJump(Action<int> callback)
	{
        Rpc.SendWithTouchBlocking<StarSeaJump>("starPickFasterMove", null, data =>
        {
            ItemHelper.AddItem(data.cost_item, false, false, false);
            _info.cur_node = data.cur_node;
            callback?.Invoke(data.cur_node);
        });
	}

    public override void Begin()
    {
        EventCenter.Instance.AddPushListener(2640, OnGlobalFlag);
    }

    /// <summary>
    /// Push 2640: a payload of "0" means a full reset, so every star-sea view and red point is
    /// rebuilt. Any other value only refreshes the particle count.
    /// </summary>
    private void OnGlobalFlag(int opcode, string data)
	{
        if (int.Parse(data) == 0)
		{
            InitInfo(() =>
            {
                EventCenter.Instance.RefreshStarSea.Broadcast();
                EventCenter.Instance.RefreshStarSeaRedPoint.Broadcast();
            });
            return;
		}
        InitInfo(EventCenter.Instance.RefreshStarSeaParticleNum.Broadcast);
    }

    /// <summary>
    /// Free only while uses are under the configured count for this region and the player level
    /// meets the unlock for icon 44. Calls GetInfo, so it needs InitInfo to have finished.
    /// </summary>
    public bool IsFree()
	{
        var locked = Cfg.IconOpen.GetData(44).user_lv;
        var level = Singleton<PlayerInfo>.Instance.Info.ulevel;
        var freeTimes = Cfg.SeaStarCollection.GetSelectFreeCount(GetInfo().rid);
        return _info.free_times < freeTimes && level >= locked;
    }

    public void StarSeaSelectSect(List<int> selectIds, Action callback)
	{
        // Sect ids go to the server as one comma-joined string, e.g. [2,5] becomes "2,5".
        string str = string.Join(",", selectIds.Select(IntToStr).ToArray());
        Rpc.SendWithTouchBlocking<P_StarSeaSelectSect>("starPickSelectSect",
            Json.ToJsonString(new object[] { str }), data =>
        {
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item, false, false);
            _info.choose_sect = data.choose_sect;
            EventCenter.Instance.UpdateStarSeaSectChipOutput.Broadcast();
            callback?.Invoke();
        });
	}

    private string IntToStr(int i)
	{
        return i.ToString();
	}
}
