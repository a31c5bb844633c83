/*
 * Keeps the client's copy of the player's four base resource amounts and of the tax state, loaded
 * by RPCs and then patched locally. Refresh or ExtraRefresh replace Info from the getUserResource
 * reply. After that, OnResRequestFinish subscribes to pushes, so opcode 2019 overwrites single
 * amounts through SetRes. The Total properties and GetResNumWithWell add the amount held in
 * ResourceWellInfo, so both singletons need data before they are read. Tax state comes from
 * RefreshTax or Harvest, and OnTaxRequestFinish adds a per-second check that fetches it again.
 * Most mutations broadcast UpdateResInfo or UpdateTaxInfo so listeners redraw.
 */
using System;

[Serializable]
public class ResInfo : Singleton<ResInfo>
{
    /// <summary>
    /// AddTaxCount clamps free_count to this value, and UpdateTaxCount stops requesting once
    /// free_count reaches it.
    /// </summary>
    public readonly int MaxTaxCount = 12; //缴纳资源最大次数
    public P_ResInfo Info { get; private set; }
    public P_Tax TaxInfo { get; private set; }

    /// <summary>
    /// Base stock plus resource-well stock: 500 metal in Info and 200 in the well gives TotalMetal
    /// 700.
    /// </summary>
    public long TotalMetal => GetResNumWithWell(ResType.Metal);
    public long TotalCrystal => GetResNumWithWell(ResType.Crystal);
    public long TotalEnergy => GetResNumWithWell(ResType.Energy);

    /// <summary>
    /// ResourceWellInfo.GetResNum(ResType) returns 0 for HeavyHydrogen, so this total equals the
    /// local amount.
    /// </summary>
    public long TotalHeavyHydrogen => GetResNumWithWell(ResType.HeavyHydrogen);

    public void Refresh(Action onFinish = null)
    {
        // The reply replaces Info as a whole and the broadcast happens before onFinish, so
        // onFinish runs after listeners have already redrawn.
        Rpc.Send<P_ResInfo>("getUserResource", null, (resInfo) =>
                {
                    Info = resInfo;
                    EventCenter.Instance.UpdateResInfo.Broadcast();

                    onFinish?.Invoke();
                });
    }

    public void ExtraRefresh()
    {
        // The request argument is an MD5 of Uid concatenated with Uidkey; the reply is applied
        // like Refresh, but there is no completion callback.
        string md5Str = Util.GetMD5Str(System.Text.Encoding.UTF8.GetBytes(User.Uid + User.Uidkey));
        Rpc.Send<P_ResInfo>("getUserResource", Json.ToJsonString(md5Str), (resInfo) =>
                {
                    Info = resInfo;
                    EventCenter.Instance.UpdateResInfo.Broadcast();
                });
    }

    public void OnResRequestFinish()
    {
        // Push changes only apply once this listener is added, and OnResChangeByPush still drops
        // them while Info is null.
        EventCenter.Instance.Push.AddListener(OnResChangeByPush);
    }

    private void OnResChangeByPush(int opCode, string data)
    {
        // A push that arrives before any resource reply would otherwise dereference a null Info in
        // SetRes.
        if (Info == null)
        {
            return;
        }
        switch (opCode)
        {
            //除了星际商贸以外的资源变化
            case 2019:
                OnResChange(data);
                break;
        }
    }

    private void OnResChange(string data)
    {
        // Each item's id is cast straight to ResType and its count is written as an absolute
        // value, not added. SetRes already broadcasts once per item, so n items cause n + 1
        // UpdateResInfo broadcasts.
        var items = GlobalUtils.ParseItem6(data);
        if (items.Length > 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                P_Item6 item = items[i];
                SetRes((ResType)item.id, item.count);
            }
        }
        EventCenter.Instance.UpdateResInfo.Broadcast();
    }

    /// <summary>
    /// Reads Info only; it needs Info to be non-null and throws for well types or any other type.
    /// </summary>
    public long GetResNum(ResType type)
    {
        switch (type)
        {
            case ResType.Metal:
                return Info.num_metal;
            case ResType.Crystal:
                return Info.num_crystal;
            case ResType.Energy:
                return Info.num_energy;
            case ResType.HeavyHydrogen:
                return Info.num_hydro;
        }
        throw new Exception("Undefiend ResType: " + type);
    }

    //包括资源枢纽中的数量
    public long GetResNumWithWell(ResType type)
    {
        return GetResNum(type) + Singleton<ResourceWellInfo>.Instance.GetResNum(type);
    }

    /// <summary>
    /// A negative num subtracts. Zero returns before the broadcast. Well types write into
    /// ResourceWellInfo.ResWellInfo, and other types change nothing but are still broadcast.
    /// </summary>
    public void AddRes(ResType type, long num)
    {
        if (num == 0)
        {
            return;
        }
        switch (type)
        {
            case ResType.Metal:
                Info.num_metal += num;
                break;
            case ResType.Crystal:
                Info.num_crystal += num;
                break;
            case ResType.Energy:
                Info.num_energy += num;
                break;
            case ResType.HeavyHydrogen:
                Info.num_hydro += num;
                break;
            //在资源枢纽中的资源
            case ResType.WellMetal:
                Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_metal += num;
                break;
            case ResType.WellCrystal:
                Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_crystal += num;
                break;
            case ResType.WellEnergy:
                Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_energy += num;
                break;
        }

        EventCenter.Instance.UpdateResInfo.Broadcast();
    }

    /// <summary>
    /// Overwrites the amount, and unlike AddRes it broadcasts even when num is zero.
    /// </summary>
    public void SetRes(ResType type, long num)
    {
        switch (type)
        {
            case ResType.Metal:
                Info.num_metal = num;
                break;
            case ResType.Crystal:
                Info.num_crystal = num;
                break;
            case ResType.Energy:
                Info.num_energy = num;
                break;
            case ResType.HeavyHydrogen:
                Info.num_hydro = num;
                break;
            //在资源枢纽中的资源
            case ResType.WellMetal:
                Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_metal = num;
                break;
            case ResType.WellCrystal:
                Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_crystal = num;
                break;
            case ResType.WellEnergy:
                Singleton<ResourceWellInfo>.Instance.ResWellInfo.num_energy = num;
                break;
        }

        EventCenter.Instance.UpdateResInfo.Broadcast();
    }

    public void Harvest(Action<P_HarvestTax> callback)
    {
        // Every non-zero count in get_res goes through the non-broadcasting add, so only one
        // UpdateResInfo fires after the whole batch. Only the four base types change. Then u_tax
        // replaces TaxInfo, and the callback receives the full reply.
        Rpc.SendWithTouchBlocking<P_HarvestTax>("gainTax", null,
            (data) => {
                var reses = GlobalUtils.ParseItem(data.get_res);
                foreach (var res in reses)
                {
                    var resType = (ResType)(res.id);
                    if (res.count != 0)
                    {
                        AddResWithoutBroadCast(resType, res.count);
                    }
                }
                TaxInfo = data.u_tax;
                EventCenter.Instance.UpdateResInfo.Broadcast();
                EventCenter.Instance.UpdateTaxInfo.Broadcast();
                callback?.Invoke(data);
            });
    }

    public void RefreshTax(Action callback)
    {
        // Replaces TaxInfo as a whole with the server reply and broadcasts UpdateTaxInfo.
        Rpc.SendWithTouchBlocking<P_Tax>("getGovTaxInfo", null, (data) =>
        {
            TaxInfo = data;
            EventCenter.Instance.UpdateTaxInfo.Broadcast();
            callback?.Invoke();
        });
    }

    public void OnTaxRequestFinish()
    {
        // UpdateTaxCount reads TaxInfo without a null check, so this should only be wired after
        // TaxInfo has been loaded.
        TimeManager.Instance.TimePassSecond += UpdateTaxCount;
        EventCenter.Instance.Push.AddListener((id, data) =>
        {
            if (id == 2108) { RefreshTax(null); }
        });
    }

    /// <summary>
    /// 根据时间更新缴纳资源次数
    /// </summary>
    /// <param name="ts">当前时间</param>
    void UpdateTaxCount(long ts)
    {
        // With last_ts 1000 and free_count 5, any tick at ts 4600 or later asks the server again;
        // when free_count is at the maximum, nothing is requested.
        if (ts >= (TaxInfo.last_ts + 3600) &&
            TaxInfo.free_count < MaxTaxCount)
        {
            RefreshTax(null);
        }
    }

    public void AddTaxCount(int count)
    {
        if (TaxInfo == null)
        {
            return;
        }
        // With free_count 11 and count 3 the sum is 14, which is clamped to 12 and last_ts is
        // zeroed. A null TaxInfo returns without broadcasting.
        TaxInfo.free_count += count;
        if(TaxInfo.free_count > MaxTaxCount)
        {
            TaxInfo.free_count = MaxTaxCount;
            TaxInfo.last_ts = 0;
        }
        EventCenter.Instance.UpdateTaxInfo.Broadcast();
    }

    /// <summary>
    /// 防止刚进游戏中获取不到资源信息报错
    /// </summary>
    public void CreateEmpty()
    {
        // A default P_ResInfo lets GetResNum and the totals return default values instead of
        // dereferencing null.
        Info = new P_ResInfo();
    }

    /// <summary>
    /// 只是修改本地的资源数量，不广播某个信号
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void AddResWithoutBroadCast(ResType type, int num)
    {
        // Covers only the four base types; well types fall through unchanged. Harvest uses it to
        // batch several adds behind one broadcast.
        if (num == 0)
        {
            return;
        }
        switch (type)
        {
            case ResType.Metal:
                Info.num_metal += num;
                break;
            case ResType.Crystal:
                Info.num_crystal += num;
                break;
            case ResType.Energy:
                Info.num_energy += num;
                break;
            case ResType.HeavyHydrogen:
                Info.num_hydro += num;
                break;
        }
    }
}
