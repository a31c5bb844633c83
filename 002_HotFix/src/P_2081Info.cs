/*
 * Plain data records for activity 2081, with public fields and no behavior. P_2081Info gathers an
 * act_tili count and lists of mission, exchange and support arm records, while the boss, exchange
 * result and battle score records stand alone. Nothing here fills or checks the fields, so each
 * list is null until it is set.
 */
using System.Collections.Generic;

namespace msg.proto.SmallStarActivity
{
    public class P_2081Info
    {
        public int act_tili;
        public List<P_2081MissionInfo> mission_info;
        public List<P_2081ExchangeInfo> exchange_info;
        public List<P_2081SupportArm> support_arms;
    }

    public class P_2081MissionInfo
    {
        public int tid;
        public int mission_group;
        public long do_number;
        public int finished;
        public int get_reward;
    }

    public class P_2081ExchangeInfo
    {
        public int exchange_id;
        public int exchange_num;
    }

    /// <summary>
    /// An unlocked support arm: sid is the player's own, id the kind (1 to 4); choose 1 is in battle.
    /// </summary>
    public class P_2081SupportArm
    {
        public int sid;
        public int id;
        public int lv;
        public int choose;
    }

    public class P_2081BossInfo
    {
        public int boss_id;
        /// <summary>
        /// hp and hp_max are long, so boss health can go past the int range that the other counts
        /// use.
        /// </summary>
        public long hp;
        public long hp_max;
    }

    public class P_2081Exchange
    {
        public string get_item;
        public string cost_item;
        public int act_tili;
    }

    public class P_2081BattleScoreInfo
    {
        public int battle_coin;
        public int final_coin;
    }
}
