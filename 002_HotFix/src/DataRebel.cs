/*
 * Indexes the rebel dungeon, monster, exchange, star reward and power-up tables passed to Init,
 * and answers lookups about dungeon nodes by mid. Init must run first. It stores the tables and
 * walks every dungeon once to build the per-row, per-constellation, per-chapter and per-reward
 * indexes that the later queries read. GetRebelReward parses reward strings lazily and caches the
 * result on the dungeon record, so Init's walk fills that cache for each node that has a ship
 * reward. Monster formations are parsed from comma- and '|'-separated strings into six-slot lists,
 * with positions 1 and 2 swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Cfg;

public class DataRebel
{
    private Vector2 _pos;

    /// <summary>
    /// Dungeon table keyed by mid. Lookups that don't check ContainsKey first throw
    /// KeyNotFoundException for an unknown mid.
    /// </summary>
    public Dictionary<int, cfg_rebel_dungeon> rebel_dungeon { get; private set; }
    /// <summary>
    /// Keyed by sign_chapter_group; holds the node whose sign is set and is not DataStar.STAR_FIVE.
    /// </summary>
    public Dictionary<int, cfg_rebel_dungeon> ConstellationStartRebel { get; private set; } // 星座起始节点映射
    public List<cfg_rebel_dungeon> ConstellationStartRebelList { get; private set; } // 星座起始节点映射
    /// <summary>
    /// Maps a row (GetPos().y) to the mid of the first node that Init enumerates on that row.
    /// </summary>
    public Dictionary<int, int> StartRowRebel { get; private set; } // 星座行数映射
    /// <summary>
    /// Maps a row to the largest mid on that row.
    /// </summary>
    public Dictionary<int, int> EndRowRebel { get; private set; } // 星座行数映射
    /// <summary>
    /// Maps a row to the x columns of its nodes; GetRewardDirection reads neighbouring columns from
    /// it.
    /// </summary>
    public Dictionary<int, List<int>> RebelRows { get; private set; } // 行数映射
    /// <summary>
    /// Maps a parsed ship reward id to every mid whose ship_reward yields that id.
    /// </summary>
    public Dictionary<int, List<int>> RewardToRebelId { get; private set; } // 奖励到星际一的映射
    public Dictionary<int, cfg_rebel_exchange> DicRebelExchange { get; private set; } // 兑换映射

    private Dictionary<int, cfg_dungeon_monst> _dicMonster;
    /// <summary>
    /// Maps a chapter to the first mid enumerated in it; GetRebelDugeonName numbers stages from
    /// this value.
    /// </summary>
    private Dictionary<int, int> _chapterStartStage;
    private Dictionary<int, List<cfg_rebel_star_reward>> _dicStarReward; // 星域奖励映射
    private Dictionary<int, string> _dicConstellationName; // 星域名字映射
    private Dictionary<int, List<int>> _dicBossInConstellation; // 星域Boss映射

    /// <summary>
    /// Highest row Init has seen. It starts at 0, so it stays 0 unless some row is above 0.
    /// </summary>
    public int LastRow { get; private set; }
    /// <summary>
    /// Largest mid in the table, set by Init.
    /// </summary>
    public int MaxMid;

    /// <summary>
    /// Packs a world position and a mid into one code; world_pos 3 with mid 25 gives 3025. Distinct
    /// pairs stay distinct only while mid is in 0 to 999.
    /// </summary>
    public static int GetDefineCode(int world_pos, int mid)
    {
        return world_pos * 1000 + mid;
    }

    /// <summary>
    /// The running maximum starts at 0, so an empty table or all-negative keys give 0.
    /// </summary>
    private int GetMaxKey()
    {
        int max = 0;
        foreach (var kv in rebel_dungeon)
        {
            if (max < kv.Key)
            {
                max = kv.Key;
            }
        }
        return max;
    }

    /// <summary>
    /// Power-up table keyed by way id, read by GetPowerUp.
    /// </summary>
    private Dictionary<int, cfg_rebel_power_up> _dicPowerUp;


    public void Init(Dictionary<int, cfg_rebel_dungeon> blist, Dictionary<int, cfg_dungeon_monst> monster, Dictionary<int, cfg_rebel_exchange> exchange, List<cfg_rebel_star_reward> starReward, Dictionary<int, cfg_rebel_power_up> powerup)
    {
        rebel_dungeon = blist;
        _dicMonster = monster;
        DicRebelExchange = exchange;
        _dicPowerUp = powerup;


        MaxMid = GetMaxKey();


        ConstellationStartRebel = new Dictionary<int, cfg_rebel_dungeon>();
        StartRowRebel = new Dictionary<int, int>();
        EndRowRebel = new Dictionary<int, int>();
        RebelRows = new Dictionary<int, List<int>>();
        RewardToRebelId = new Dictionary<int, List<int>>();
        _chapterStartStage = new Dictionary<int, int>();
        _dicConstellationName = new Dictionary<int, string>();
        _dicBossInConstellation = new Dictionary<int, List<int>>();
        foreach (var i in blist.Values)
        {
            if (!string.IsNullOrEmpty(i.sign) && i.sign != DataStar.STAR_FIVE)
            {
                // Add throws ArgumentException on a second signed node in the same group, so each
                // constellation group can have only one start node.
                ConstellationStartRebel.Add(i.sign_chapter_group, i);
                _dicConstellationName.Add(i.sign_chapter_group, i.sign);
            }

            // Reassigned on every pass, so after the loop it holds every start node. If blist is
            // empty, it is never assigned and stays null.
            ConstellationStartRebelList = ConstellationStartRebel.Values.ToList();

            // Every group gets an entry even when it has no boss, so GetBossIdInConstellation
            // returns a stored empty list for such groups.
            if (!_dicBossInConstellation.ContainsKey(i.sign_chapter_group))
            {
                _dicBossInConstellation.Add(i.sign_chapter_group, new List<int>());
            }
            if (i.type == REBEL_TYPE_BOSS)
            {
                _dicBossInConstellation[i.sign_chapter_group].Add(i.mid);
            }

            int row = i.GetPos().y;
            
            if (!RebelRows.ContainsKey(row))
            {
                RebelRows.Add(row, new List<int>() { i.GetPos().x });
            }
            else
            {
                RebelRows[row].Add(i.GetPos().x);
            }

            // Only the first node enumerated on a row sets its start mid, so the start follows
            // enumeration order, not the smallest mid.
            if(!StartRowRebel.ContainsKey(row))
            {
                StartRowRebel.Add(row, i.mid);

                if(LastRow < row)
                {
                    LastRow = row;
                }
            }

            if (!EndRowRebel.ContainsKey(row))
            {
                EndRowRebel.Add(row, i.mid);
            }
            else
            {
                // Keeps the largest mid; mids 12, 14 and 13 on row 4 leave 14.
                if (EndRowRebel[row] < i.mid)
                {
                    EndRowRebel[row] = i.mid;
                }
            }

            // A malformed ship_reward throws here, during Init. Otherwise the parsed reward is
            // cached on the record for later reward queries.
            if (!string.IsNullOrEmpty(i.ship_reward))
            {
                P_RebelShipReward reward = GetRebelReward(i);
                if (!RewardToRebelId.ContainsKey(reward.id))
                {
                    RewardToRebelId.Add(reward.id, new List<int>());
                }
                RewardToRebelId[reward.id].Add(i.mid);
            }
            if (!_chapterStartStage.ContainsKey(i.chapter))
            {
                _chapterStartStage.Add(i.chapter, i.mid);
            }
        }

        // 命星之路
        if (_dicStarReward == null)
        {
            // Created only once, so a second Init appends rows to the existing gid lists instead
            // of replacing them.
            _dicStarReward = new Dictionary<int, List<cfg_rebel_star_reward>>();
        }
        for (int i = 0; i < starReward.Count; i++)
        {
            cfg_rebel_star_reward starData = starReward[i];
            // Groups star reward rows by gid and keeps their input order.
            if (!_dicStarReward.ContainsKey(starData.gid))
            {
                _dicStarReward.Add(starData.gid, new List<cfg_rebel_star_reward>());
            }
            _dicStarReward[starData.gid].Add(starData);
        }
    }

    /// <summary>
    /// Throws a plain Exception naming the mid when it is absent, rather than returning null.
    /// </summary>
    public cfg_rebel_dungeon FindDungeon(int mid)
    {
        if (rebel_dungeon.ContainsKey(mid))
        {
            return rebel_dungeon[mid];
        }
        throw new Exception(string.Format("Can't find the rebel_dungeon data,   mid={0}", mid));
    }

    /// <summary>
    /// Unchecked lookup; an unknown mid throws KeyNotFoundException.
    /// </summary>
    public cfg_rebel_dungeon GetRebelDugeonData(int mid)
    {
        return rebel_dungeon[mid];
    }

    /// <summary>
    /// Returns null when m_get_first is empty; otherwise GlobalUtils.ParseItem turns the string
    /// into items.
    /// </summary>
    public P_Item[] GetFirstReward(int mid)
    {
        var drop = GetRebelDugeonData(mid).m_get_first;

        if (string.IsNullOrEmpty(drop))
        {
            return null;
        }

        return GlobalUtils.ParseItem(drop);
    }

    /// <summary>
    /// Builds "chapter-index", where the index counts from the chapter's start mid. With chapter 3
    /// starting at mid 41, mid 45 is named 3-5.
    /// </summary>
    public string GetRebelDugeonName(int mid)
    {
        var info = GetRebelDugeonData(mid);
        int startStage = _chapterStartStage[info.chapter];
        return string.Format("{0}-{1}", info.chapter, mid - startStage + 1);
    }

    /// <summary>
    /// Shared result buffer for GetChpStages, GetStages and GetMaxChpStages. Each call clears and
    /// refills it, so a list returned earlier changes under the caller.
    /// </summary>
    private readonly List<cfg_rebel_dungeon> _list = new List<cfg_rebel_dungeon>();

    /// <summary>
    /// An unknown mid gives (0,0) instead of throwing, and GetStages then uses that as its starting
    /// row.
    /// </summary>
    public StagePos GetRebelDugeonPos(int mid)
    {
        if (rebel_dungeon.ContainsKey(mid))
        {
            return GetRebelDugeonData(mid).GetPos();
        }
        return new StagePos(0, 0);
    }

    public bool CheckRebelExist(int mid)
    {
        return rebel_dungeon.ContainsKey(mid);
    }

    /// <summary>
    /// Collects every node whose chapter equals index, in table enumeration order.
    /// </summary>
    public List<cfg_rebel_dungeon> GetChpStages(int index)
    {
        _list.Clear();
        foreach (var item in rebel_dungeon.Values)
        {
            if (item.chapter == index)
            {
                _list.Add(item);
            }
        }
        return _list;
    }

    /// <summary>
    /// 获取从startIndex开始的N行数据,最多比N行数据多出1个
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="rowlen"></param>
    /// <returns></returns>
    public List<cfg_rebel_dungeon> GetStages(int startIndex, int rowlen)
    {
        _list.Clear();
        // The window runs from startIndex's row up to, but not including, that row plus rowlen;
        // start row 3 with rowlen 2 takes rows 3 and 4.
        int yMin = GetRebelDugeonPos(startIndex).y;
        foreach (var item in rebel_dungeon.Values)
        {
            int posY = item.GetPos().y;        
            if (item.mid >= startIndex && posY < yMin+rowlen)
            {
                _list.Add(item);
            }
            else if (item.mid >= startIndex && posY >= yMin + rowlen)
            {
                // The first node at or past the end row is still added, then enumeration stops.
                // Nodes with mid below startIndex are skipped and do not stop it.
                _list.Add(item);
                break;
            }
        }
        return _list;
    }

    /// <summary>
    /// Collects every node in chapters up to and including index.
    /// </summary>
    public List<cfg_rebel_dungeon> GetMaxChpStages(int index)
    {
        _list.Clear();
        foreach (var item in rebel_dungeon.Values)
        {
            if (item.chapter <= index)
            {
                _list.Add(item);
            }
        }
        return _list;
    }

    /// <summary>
    /// Type value for boss nodes; GetRewardShipsFromNormal checks for type 1.
    /// </summary>
    private const int REBEL_TYPE_BOSS = 2;

    /// <summary>
    /// Returns null for non-boss nodes and for nodes without ship_reward; an unknown mid throws
    /// inside FindDungeon.
    /// </summary>
    public P_RebelShipReward GetRewardShipFromBoss(int mid)
    {
        cfg_rebel_dungeon reb = FindDungeon(mid);
        if (reb == null || reb.type != REBEL_TYPE_BOSS)
        {
            return null;
        }
        return GetRebelReward(reb);
    }

    /// <summary>
    /// Same as the boss variant, but for type 1 nodes.
    /// </summary>
    public P_RebelShipReward GetRewardShipsFromNormal(int mid)
    {
        cfg_rebel_dungeon reb = FindDungeon(mid);
        if (reb == null || reb.type != 1)
        {
            return null;
        }
        return GetRebelReward(reb);
    }

    /// <summary>
    /// Parses ship_reward as id|count|price; "1001|2|500" gives id 1001, count 2 and price 500. The
    /// result is stored on rebel.reward, so later calls return that same object. Fewer than three
    /// fields or non-numeric text throws.
    /// </summary>
    public P_RebelShipReward GetRebelReward(cfg_rebel_dungeon rebel)
    {
        if (string.IsNullOrEmpty(rebel.ship_reward))
        {
            return null;
        }
        if (rebel.reward != null)
        {
            return rebel.reward;
        }
        string[] shipinfo = rebel.ship_reward.Split('|');
        P_RebelShipReward reward = new P_RebelShipReward();
        reward.id = int.Parse(shipinfo[0]);
        reward.count = int.Parse(shipinfo[1]);
        reward.price = int.Parse(shipinfo[2]);
        rebel.reward = reward;
        return reward;
    }

    public P_RebelShipReward GetRebelReward(int mid)
    {
        cfg_rebel_dungeon reb = GetRebelDugeonData(mid);
        return GetRebelReward(reb);
    }

    /// <summary>
    /// Returns false for an unknown mid instead of throwing.
    /// </summary>
    public bool CheckBossRebel(int mid)
    {
        return rebel_dungeon.ContainsKey(mid) && GetRebelDugeonData(mid).type == REBEL_TYPE_BOSS;
    }

    public Sprite GetSearchingRewardIcon(int rewardId)
    {
        // 如果奖励是空的，返回空
        if (rewardId == 0) { return null; }

        // Ship rewards get their icon through the ship's ship_id; any other id is treated as an
        // item.
        if (Ship.IsPlayerShip(rewardId))
        {
            var shipData = Ship.GetPlayerShipData(rewardId);
            return Ship.GetShipIcon(shipData.ship_id);
        }
        else
        {
            return Cfg.Item.GetItemIcon(rewardId);
        }
    }

    /// <summary>
    /// Quality of the reward id that GetRewardId picks for this state; 0 when there is no reward.
    /// </summary>
    public int GetRewardQua(P_Rebel_state state)
    {
        int rewardId = GetRewardId(state);
        return GetRewardQua(rewardId);
    }

    public int GetRewardQua(int rewardId)
    {
        // 如果奖励是空的，返回空
        if (rewardId == 0) { return 0; }

        if (Ship.IsPlayerShip(rewardId))
        {
            return Ship.GetShipQua(rewardId);
        }
        else
        {
            return Cfg.Item.GetItemQua(rewardId);
        }
    }

    /// <summary>
    /// Returns the cached parsed reward, or null; an unknown mid throws.
    /// </summary>
    public P_RebelShipReward GetRewardData(int mid)
    {
        var reb = GetRebelDugeonData(mid);
        var rebReward = GetRebelReward(reb);
        if (rebReward == null) { return null; }
        return rebReward;
    }

    /// <summary>
    /// Returns 0 when the node has no ship_reward; otherwise returns the parsed reward id.
    /// </summary>
    public int GetRewardId(P_Rebel_state state)
    {
        var reb = GetRebelDugeonData(state.mid);
        var rebReward = GetRebelReward(reb);
        if (rebReward == null) { return 0; }
        if (state.get_first == 0)
        {
            // 没拿过第一次奖励，显示第一次奖励物品
            return rebReward.id;
        }
        else
        {
            // 已经拿过奖励，显示拾取的奖励
            return GetRewardId(state.mid);
        }
    }

    public int GetRewardId(int mid)
    {
        var reb = GetRebelDugeonData(mid);
        var rebReward = GetRebelReward(reb);
        if (rebReward == null) { return 0; }
        return rebReward.id;
    }

    public int GetRewardPrice(int mid)
    {
        var reb = GetRebelDugeonData(mid);
        var rebReward = GetRebelReward(reb);
        if (rebReward == null) { return 0; }
        return rebReward.price;
    }

    public int GetUnlockBuildingPos(int mid)
    {
        var reb = GetRebelDugeonData(mid);
        // 奖励不是建筑的话，返回0
        if (!string.IsNullOrEmpty(reb.ship_reward)) { return 0; }
        // 返回建筑的位置
        return reb.unlock_pos;
    }

    /// <summary>
    /// Counts constellation start nodes whose row is at or below the given row; starts on rows 1, 8
    /// and 15 give 2 for row 10. Reads the list that Init builds.
    /// </summary>
    public int GetConstellationLineCount(int row)
    {
        int count = 0;
        for (int i = 0; i < ConstellationStartRebelList.Count; i++)
        {
            if (row >= ConstellationStartRebelList[i].row)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True when any constellation start node sits on this row.
    /// </summary>
    public bool IsConstellationStartRow(int row)
    {
        for (int i = 0; i < ConstellationStartRebelList.Count; i++)
        {
            if (row == ConstellationStartRebelList[i].row)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取星际一战斗怪物信息
    /// </summary>
    /// <param name="mid"></param>
    /// <returns></returns>
    public List<cfg_dungeon_monst> GetArmedRebelMonster(int mid)
    {
        // Reads the battle config's monst string as comma-separated "shipId|position" pairs; a
        // missing '|' or a non-numeric part throws.
        List<int[]> lst = StarTravel.GetBattleInfo(mid).monst.Split(',').Select(entry => {
            string[] ss = entry.Split('|');
            return new int[] { int.Parse(ss[0]), int.Parse(ss[1]) };
        }).ToList();

        // If the first listed monster has boss_skills, only that boss is returned and the other
        // entries are ignored.
        var bossMonster = Rebel.GetDungeonMonst(lst[0][0]);
        if (!string.IsNullOrEmpty(bossMonster.boss_skills))
        {
            return new List<cfg_dungeon_monst> { bossMonster };
        }

        // Otherwise builds six slots indexed by position minus one. Empty slots stay null, and a
        // position outside 1 to 6 throws ArgumentOutOfRangeException.
        var monsterList = new List<cfg_dungeon_monst>();
        for (int i = 0; i < 6; i++)
        {
            monsterList.Add(null);
        }
        for (int i = 0, len = lst.Count; i < len; i++)
        {
            var monst = Rebel.GetDungeonMonst(lst[i][0]);
            var pos = lst[i][1];
            // 上下阵型数据互换
            if (pos == 2)
            {
                pos = 1;
            }
            else if (pos == 1)
            {
                pos = 2;
            }
            // "501|1,502|3" puts 501 at index 1 and 502 at index 2; a repeated position keeps the
            // last monster.
            monsterList[pos - 1] = monst;
        }
        return monsterList;
    }

    /// <summary>
    /// Returns null for ids missing from the monster table, so formations keep null slots for
    /// unknown ids.
    /// </summary>
    public cfg_dungeon_monst GetDungeonMonst(int shipId)
    {
        if (!_dicMonster.ContainsKey(shipId)) { return null; }
        return _dicMonster[shipId];
    }

    /// <summary>
    /// A ship counts as a boss when its display string contains new_boss; an unknown id gives
    /// false.
    /// </summary>
    public bool IsBossShip(int shipId)
    {
        var monst = GetDungeonMonst(shipId);
        if (monst != null && monst.display.Contains("new_boss")) { return true; }
        return false;
    }

    /// <summary>
    /// 获取奖励在右边还是左边
    /// </summary>
    /// <returns></returns>
    public int GetRewardDirection(int mid)
    {
        // Returns 1 for right and 0 for left, using the first rule that fires: edge column,
        // diagonal neighbour in row y+1, neighbour in the same row, then column below 3. For x 3
        // with a node at x 2 in row y+1, the result is 1. A valid mid's own row is always in
        // RebelRows because Init indexed it.
        var pos = GetRebelDugeonData(mid).GetPos();
        // 最左边的奖励在右边
        if (pos.x == 1)
        {
            return 1;
        }

        // 最右边的奖励在左边
        if (pos.x == 5)
        {
            return 0;
        }

        // 上一行的同列有节点时
        if (RebelRows.ContainsKey(pos.y + 1))
        {
            // 如果上一行的左边有节点，这个点就放在右边
            if (RebelRows[pos.y + 1].Contains(pos.x - 1))
            {
                return 1;
            }
            // 如果上一行的右边有节点，这个点就放在左边
            if (RebelRows[pos.y + 1].Contains(pos.x + 1))
            {
                return 0;
            }
        }

        // 如果这一行左边有节点
        if (RebelRows[pos.y].Contains(pos.x - 1))
        {
            return 1;
        }
        // 如果这一行右边有节点
        if (RebelRows[pos.y].Contains(pos.x + 1))
        {
            return 0;
        }

        // 默认逻辑：x小于3放右边，否则放左边
        if (pos.x < 3)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A miss returns a new empty list that is not stored; a hit returns the stored list itself.
    /// </summary>
    public List<cfg_rebel_star_reward> GetStarRewardByGid(int gid)
    {
        if (_dicStarReward.ContainsKey(gid))
        {
            return _dicStarReward[gid];
        }
        return new List<cfg_rebel_star_reward>();
    }

    /// <summary>
    /// Star rewards of the constellation group that the node belongs to.
    /// </summary>
    public List<cfg_rebel_star_reward> GetStarRewardByMid(int mid)
    {
        var reb = GetRebelDugeonData(mid);
        return GetStarRewardByGid(reb.sign_chapter_group);
    }

    /// <summary>
    /// Returns null for groups without a signed start node.
    /// </summary>
    public string GetConstellationName(int gid)
    {
        if (!_dicConstellationName.ContainsKey(gid))
        {
            return null;
        }
        return _dicConstellationName[gid];
    }

    /// <summary>
    /// Returns the stored list, so changes the caller makes alter the index; an unknown group gets
    /// a fresh empty list.
    /// </summary>
    public List<int> GetBossIdInConstellation(int gid)
    {
        if (!_dicBossInConstellation.ContainsKey(gid))
        {
            return new List<int>();
        }
        return _dicBossInConstellation[gid];
    }

    /// <summary>
    /// Parses power_up_way as comma-separated ints; "3,7" gives [3, 7]. Returns null when empty,
    /// and a non-numeric part throws FormatException.
    /// </summary>
    public List<int> GetPowerUpWays(int mid)
    {
        var powerUpWay = GetRebelDugeonData(mid).power_up_way;
        if (string.IsNullOrEmpty(powerUpWay))
        {
            return null;
        }

        var strs = powerUpWay.Split(',');
        var lst = new List<int>();
        for (int i = 0; i < strs.Length; i++)
        {
            lst.Add(int.Parse(strs[i]));
        }

        return lst;
    }

    /// <summary>
    /// Returns null for an absent way id, through TryGetValue's default.
    /// </summary>
    public cfg_rebel_power_up GetPowerUp(int wid)
    {
        cfg_rebel_power_up power;
        _dicPowerUp.TryGetValue(wid, out power);
        return power;
    }

    /// <summary>
    /// 得到图标，找不到时使用默认图标
    /// </summary>
    /// <param name="wid"></param>
    /// <returns></returns>
    public Sprite GetPowerUpIcon(int wid)
    {
        cfg_rebel_power_up power = GetPowerUp(wid);
        // The resource path is "Item/" plus the power-up's icon field.
        var icon = JDResources.Load<Sprite>("Item/" + power.icon);
        if (icon == null)
        {
            return JDResources.Load<Sprite>("Item/default");
        }

        return icon;
    }

    /// <summary>
    /// Splits FindDungeon's monst string into waves on ';' and each wave into "shipId|position"
    /// pairs. Returns wave index mapped to a six-slot formation, with positions 1 and 2 swapped as
    /// in GetArmedRebelMonster, or null when monst is empty. "501|1;502|2,503|3" gives wave 0 with
    /// 501 at index 1, and wave 1 with 502 at index 0 and 503 at index 2.
    /// </summary>
    public Dictionary<int, List<cfg_dungeon_monst>> GetRebelMonster(int mid)
    {
        var result = new Dictionary<int, List<cfg_dungeon_monst>>();
        var data = FindDungeon(mid).monst;
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }

        var stages = data.Split(';');
        for (int i = 0; i < stages.Length; i++)
        {
            var monsters = stages[i].Split(',');
            var monsterData = new List<cfg_dungeon_monst>();

            for (int j = 0; j < 6; j++)
            {
                monsterData.Add(null);
            }
            foreach (var m in monsters)
            {
                var minfo = m.Split('|');
                var shipId = int.Parse(minfo[0]);
                var loc = int.Parse(minfo[1]);
                var monst = GetDungeonMonst(shipId);
                // 上下阵型数据互换
                if (loc == 2)
                {
                    loc = 1;
                }
                else if (loc == 1)
                {
                    loc = 2;
                }
                monsterData[loc - 1] = monst;
            }
            result.Add(i, monsterData);
        }
        return result;
    }
}
