/*
 * Holds the exchange and lottery dictionaries set by Init and looks up a row by id in either one,
 * throwing KeyNotFoundException when the id is missing.
 */
using System.Collections.Generic;

public class DataActivity2059
{
    /// <summary>
    /// These public fields keep their initial values unless other code assigns them; Init does not
    /// touch them.
    /// </summary>
    public int ResetCost = 100;
    public int LotteryDraw = 50;
    public int PirateDrawLimit = 50;
    Dictionary<int, cfg_act_2059_exchange> _exchangeData2059;
    Dictionary<int, cfg_act_2059_lottery> _lotteryData2059;

    /// <summary>
    /// The first dictionary is stored as exchange data and the second as lottery data.
    /// </summary>
    public void Init(Dictionary<int, cfg_act_2059_exchange> data1,Dictionary<int, cfg_act_2059_lottery> data2)
    {
        _exchangeData2059 = data1;
        _lotteryData2059 = data2;
    }
    public cfg_act_2059_exchange GetExchangeData(int id)
    {
        cfg_act_2059_exchange exchangeData;
        _exchangeData2059.TryGetValue(id, out exchangeData);
        if (exchangeData == null)
        {
            throw new KeyNotFoundException("cfg_act_2059_exchange find no id =" + id);
        }
        return exchangeData;
    }
    public cfg_act_2059_lottery GetLotteryData(int id)
    {
        cfg_act_2059_lottery lotteryData;
        _lotteryData2059.TryGetValue(id, out lotteryData);
        if (lotteryData == null)
        {
            throw new KeyNotFoundException("cfg_act_2059_exchange find no id =" + id);
        }
        return lotteryData;
    }
}
