/*
 * Reads the key reward sum and base key count from the first config row, so Init needs a non-empty
 * list.
 */
using System.Collections.Generic;

public class DataActivity2111
{
    private List<cfg_act_2111> _data;
    public int KeyRewardSum
    {
        get { return _data[0].reward_sum; }
    }

    public int KeyRate
    {
        get { return _data[0].base_key_num; }
    }

    public void Init(List<cfg_act_2111> list)
    {
        _data = list;
    }
}
