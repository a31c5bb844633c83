/*
 * Looks up payment rows by id, throwing for unknown ids, and builds display data from them. Prices
 * are formatted through PayConfig.
 */
using System.Collections.Generic;

public class DataPayment
{
    private Dictionary<int, cfg_payment> _data;

    public void Init(Dictionary<int, cfg_payment> data)
    {
        _data = data;
    }

    public cfg_payment GetData(int id)
    {
        _data.TryGetValue(id, out var v);
        if (v == null)
        {
            throw new KeyNotFoundException("can't find data for id = " + id);
        }

        return v;
    }

    public P_Pay GetPayInfo(int id)
    {
        var cfg_payment = GetData(id);
        if (cfg_payment == null)
        {
            return null;
        }

        // The price string depends on PayConfig's current currency and any store product list it
        // has received.
        return new P_Pay
        {
            _id = cfg_payment.id,
            _name = cfg_payment.name,
            _price = PayConfig.GetPrice(cfg_payment.id),
            _qua = cfg_payment.qua,
            _desc = cfg_payment.desc
        };
    }

    public P_Item GetPreset(int id)
    {
        var data = GetData(id);
        if (string.IsNullOrEmpty(data.present))
        {
            return null;
        }

        // Only the first item parsed from the present string is returned.
        return GlobalUtils.ParseItem(data.present)[0];
    }

    public int GetPriceLevel(int pid)
    {
        var d = GetData(pid);
        return d.id_price_level;
    }

    public string GetPriceUs(int pid)
    {
        var d = GetData(pid);
        return d.price_us;
    }
}
