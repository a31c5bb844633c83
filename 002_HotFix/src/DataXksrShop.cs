/*
 * Holds shop entries by id; GetData returns null for an unknown id rather than throwing.
 */
using System.Collections.Generic;

public class DataXksrShop {
    private Dictionary<int, cfg_act_xksr_shop> _data;

    public void Init(Dictionary<int, cfg_act_xksr_shop> data) {
        _data = data;
    }

    public cfg_act_xksr_shop GetData(int id) {
        cfg_act_xksr_shop item;
        _data.TryGetValue(id, out item);
        return item;
    }
}
