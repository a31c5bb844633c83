/// <summary>
/// Boss state and the number of attacks made on it today.
/// </summary>
public class P_2108BossInfo
{
    /// <summary>
    /// boss占领的星球id 没有过期的时候不为0
    /// </summary>
    public int boss_castle_id;

    /// <summary>
    /// boss的等级 没有过期的时候为-1
    /// </summary>
    public int boss_lv;

    public int boss_create_ts;

    public int boss_end_ts;

    /// <summary>
    /// boss下次刷新时间
    /// </summary>
    public int boss_next_create_ts;

    /// <summary>
    /// 今日打了几次topBOSS
    /// </summary>
    public int attack_boss_num;

    /// <summary>
    /// The cost depends on the attack about to be made: attacks 1 to 10 cost 1, 11 to 20 cost 2,
    /// and later ones cost 3. With 10 attacks already made, the next costs 2.
    /// </summary>
    public int GetChallengeCost()
    {
        int attackBossNum = attack_boss_num + 1;

        if (attackBossNum <= 10)
        {
            return 1;
        }
        if (attackBossNum <= 20)
        {
            return 2;
        }
        return 3;
    }
}
