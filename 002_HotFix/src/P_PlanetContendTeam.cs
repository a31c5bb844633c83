/*
 * Data shapes filled from server replies and pushes for the contend battle: a cooling cost, a team
 * list with cooling entries, a single team record and stellar naming info. P_PlanetContendTeam
 * does not store its cooling time. It reads it on each access from PlanetContendBattle's cooling
 * dictionary, so cooling updates show up without the team records being replaced. Its BaseId is
 * resolved lazily from its status and positions and then cached.
 */
using System.Collections.Generic;

public class P_CoolingCost
{
    public string cost;
}

public class P_ContendTeamsInfo
{
    public List<P_PlanetContendTeam> team_list;
    public List<P_COntendTeamCooling> cooling;
}

public class P_COntendTeamCooling
{
    public int team_id;
    public int cooling_ts;
}

    public class P_PlanetContendTeam
    {
        public int id;
        public int uid;
        public int team_id;
        public int soldier;     //主将兵量
    /// <summary>
    /// This has no backing field. It reads the shared cooling map on every access and returns 0
    /// when the team has no entry. As a result, Copy does not carry it over.
    /// </summary>
    public int cooling_ts
    {
        get
        {
            if (!Singleton<PlanetContendBattle>.Instance.DicTeamCoolingTs.ContainsKey(team_id))
            {
                return 0;
            }
            else
            {
                return Singleton<PlanetContendBattle>.Instance.DicTeamCoolingTs[team_id];
            }
        }
    }
    public int hp_max;        //主将最大兵量
        public int state;
        /// <summary>
        /// b_status takes the values listed here. BaseId and AddContendFleetAction branch on 1, 3,
        /// 4 and 5.
        /// </summary>
        public int b_status;    //行动状态 - 0 舰队自由状态 1 移动 2 战斗中 3 已驻扎 4 补给中 5 已撤退
        public int arrive_ts;    //'b_status'为1或4时，到达时间
        public int end_ts;        //'b_status'为4时, 补给结束时间
        public int ori;
        public int castle_id;   //据点id

        private int _baseId;
        /// <summary>
        /// While the team is moving (1) or in status 5, its origin ori is the relevant position; in
        /// every other status it is castle_id. If that planet id is one of the player's moons, the
        /// moon's BaseType number is returned; otherwise the planet id itself is. For example,
        /// b_status 1 with ori equal to the moon planet of BaseType 2 gives 2. A non-zero result is
        /// cached, so a later status change does not move the team to another base.
        /// </summary>
        public int BaseId
        {
            get
            {
                if (_baseId != 0)
                {
                    return _baseId;
                }
                int id;
                if (b_status == 5 || b_status == 1)
                {
                    id = ori;
                }
                else
                {
                    id = castle_id;
                }
                var moons = Singleton<MoonsInSpace>.Instance.BaseList;
                for (int i = 0; i < moons.Count; ++i)
                {
                    if (moons[i].PlanetId == id)
                    {
                        _baseId = (int)moons[i].BaseType;
                        return _baseId;
                    }
                }
                _baseId = id;
                return _baseId;
            }
        }

        /// <summary>
        /// Copies the server fields into a new record. Neither cooling_ts nor the cached _baseId is
        /// copied, so the copy works out BaseId again.
        /// </summary>
        public P_PlanetContendTeam Copy()
        {
            return new P_PlanetContendTeam()         //覆盖原来数据
            {
                id = id,
                uid = uid,
                team_id = team_id,
                soldier = soldier,
                hp_max = hp_max,
                state = state,
                b_status = b_status,
                arrive_ts = arrive_ts,
                end_ts = end_ts,
                ori = ori,
                castle_id = castle_id
            };
        }
    }

    public class P_StellarInfo
    {
        public string name;
        public string lvName;
        public int base_id;
    }
