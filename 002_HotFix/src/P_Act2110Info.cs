/*
 * ActInfo_2110.InitUnique fills it from JSON, and its methods index room_list, shop_info and
 * join_room_history directly.
 */
using System.Collections.Generic;

public class P_Act2110Info
{
    public List<P_2110Room> room_list;
    public int today_found_num;
    public int today_gold_found_num;
    public int today_refresh_lv_num;
    public int tili;
    public int tili_next_refresh;
    public int box_num;
    public int box_key_num;
    public List<P_2110ExchangeInfo> shop_info;
    public string show_box_reward;
    public int show_ts;
    public List<int> join_room_history;
}
