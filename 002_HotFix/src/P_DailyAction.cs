/// <summary>
/// 今日已做过的最新次数
/// </summary>
public class P_DailyAction
{
    /// <summary>
    /// Plain counters filled by deserialization. Nothing in this class changes them, so each value
    /// is the server's count as received.
    /// </summary>
    public int share_battle_log_count;
    public int share_spy_count;
    public int share_ship_count;
    public int day_book;//战斗书
    public int state_build;
    public int tili_buy;
    public int mission_reset;//联盟副本刷新次数
    public int useitem_18001;//穆图金仓库每日使用次数
    public int useitem_22106;//礼券兑换每日使用次数
    public int day_rebulid_castle_free;//每日重建城堡免费1次
    public int daily_pirate_count; //荒域每日剿匪次数
    public int daily_priates_max;//荒域每日最大可剿匪次数
    public int day_summons_free_count;  //今日已免费召集副官次数
    public int day_captain_bail_time;   //今天副官保释释放时间
    public int daily_exp_lv_exchange_times;
    public int yard_shield_repair_count;
}
