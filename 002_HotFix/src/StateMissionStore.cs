/*
 * Caches the state store's uid, energy, metal and crystal counts. Begin seeds an empty store so
 * reads before any fetch see zeros, and Refresh replaces it with the getStateStoreInfo reply.
 */
using System;
using System.Security.Cryptography;
using LitJson;

public class StateStoreInfo : Singleton<StateStoreInfo>
{
    public P_StateStore _storeInfo { get; private set; }

    public void Refresh(Action callback)
    {
        Rpc.Send<P_StateStoreParam>("getStateStoreInfo", null, (data) =>
        {
            _storeInfo = data.store_info;
            // Called with no null check, so callers must pass a callback.
            callback();
        });
    }

    public override void Begin()
    {
        _storeInfo = new P_StateStore();
    }

    public P_StateStore GetStoreStatu()
    {
        return _storeInfo;
    }
}

[System.Serializable]
public class P_StateStoreParam
{
    public P_StateStore store_info;
    public string exchange_res;
    public int exchanger_count;
}

[System.Serializable]
public class P_StateStore
{
    public int uid;
    public int store_energy;
    public int store_metal;
    public int store_crystal;
}
