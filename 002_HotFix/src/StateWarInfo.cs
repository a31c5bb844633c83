/*
 * Caches state war data fetched over Rpc: the war list (Info), the shown detail of one war, the
 * state planet list and a war count. OnLoadingFinish fetches the count once and re-requests it on
 * pushes 2026 and 2100. GetDetail reshapes a P_WarDetail into per-user display rows through
 * DataToInfo, sorts them, stores them in WarDetail and then broadcasts. HasWar needs Refresh to
 * have filled Info, and CheckShowDailyRedOfTab2 needs GetStatePlanetInfo to have filled the planet
 * list. The classes after the singleton mirror the request and reply payloads.
 */
using System;
using System.Collections.Generic;

public class StateWarInfo : Singleton<StateWarInfo>
{
    public List<P_War> Info;
    public P_WarDetailForShow WarDetail;
    private List<P_StatePlanet> _statePlanetInfo;

    /// <summary>
    /// Stays -1 until the first getWorldPosBattleNum reply, so GetTotalCount returns -1 before
    /// then.
    /// </summary>
    private int _warNum = -1;

    public override void OnLoadingFinish()
    {
        // Either push opcode re-requests the count; the direct call after registration fetches it
        // once at load.
        EventCenter.Instance.AddPushListener(new[] { 2026, 2100 }, (int opcode, string data) =>
        {
            RefreshWarNum();
        });
        RefreshWarNum();
    }

    //ps:服务端要求，国战战争数量依赖全局数据push，所以全局数据存档时需要刷新战争数，因此需要监听派发
    public void RefreshWarNum()
    {
        // Sends the player's area index; the reply replaces the count and then fires
        // PlanetWarChange so listeners read the new value.
        Rpc.Send<int>("getWorldPosBattleNum", Json.ToJsonString(WorldPosition.GetPlayerAreaIndex()),
            (int data) =>
            {
                _warNum = data;
                EventCenter.Instance.PlanetWarChange.Broadcast();
            });
    }

    public int GetTotalCount()
    {
        return _warNum;
    }

    public void Refresh(Action callback)
    {
        // Info is replaced as a whole. The callback is called without a null check, so callers
        // must pass one.
        Rpc.SendWithTouchBlocking<List<P_War>>("getStateWarListInfo", null, (List<P_War> data) =>
        {
            Info = data;
            callback();
        });
    }

    public void GetDetail(int gtid, Action<P_WarDetailForShow> callback = null)
    {
        // The detail is converted, sorted and stored before the broadcast, so listeners of
        // StateWarDetail see sorted rows; the optional callback runs last with the same object.
        Rpc.SendWithTouchBlocking<P_WarDetail>("getStateWarDetail", Json.ToJsonString(gtid), (P_WarDetail data) =>
        {
            WarDetail = DataToInfo(data);
            SortUserOrder(WarDetail);
            EventCenter.Instance.StateWarDetail.Broadcast();
            if (callback != null)
            {
                callback(WarDetail);
            }
        });
    }

    // 判定这个gti为id的战争是否已经结算
    public bool HasWar(int gtid)
    {
        // Linear scan by gtid; Info must already be loaded by Refresh.
        for (int i = Info.Count, index = 0; index < i; index++)
            if (Info[index].gtid == gtid)
                return true;
        return false;
    }



    private void SortUserOrder(P_WarDetailForShow warDetail)
    {
        List<P_WarForShowItem> userList = warDetail.userList;
        // 基础排序，按加入时间排序
        for (int i = 0; i < userList.Count; i++)
            userList.Sort((P_WarForShowItem a, P_WarForShowItem b) =>
            {
                // Ordering is by the smallest htid among a user's teams; entries with no teams,
                // which includes the NPC rows added with empty team lists, sort first.
                int joinA = a.teams.Count == 0 ? int.MinValue : a.GetJoinTime();
                int joinB = b.teams.Count == 0 ? int.MinValue : b.GetJoinTime();
                // Rows with equal keys compare as equal, and List.Sort is not stable, so two
                // team-less NPC rows, both int.MinValue, may come out in either order.
                return joinA.CompareTo(joinB);
            });
    }

    /// <summary>
    /// 撤退舰队
    /// </summary>
    public void RetreatFleet(int gtid, P_WarForShowItem info)
    {
        // Sends gtid and the row's uid; on success the row is removed from WarDetail.userList by
        // reference, so info must be an instance taken from the current WarDetail.
        Rpc.SendWithTouchBlocking<P_None>("retreatFleet", Json.ToJsonString(gtid, info.uid),
        (P_None data) =>
        {
            WarDetail.userList.Remove(info);
        });
    }

    public P_WarDetailForShow DataToInfo(P_WarDetail data)
    {
        // Rows are built in a fixed order: planet NPC row, space NPC row, defender row, then one
        // row per distinct uid in detail, merging repeated uids.
        P_War info = data.battle_info;
        P_WarDetailForShow forShow = new P_WarDetailForShow() { battle_info = info, userList = new List<P_WarForShowItem>() };
        int lead = data.lead;
        List<P_WarItem> detail = data.detail;
        forShow.battle_side = data.battle_side;
        // Only a nonzero npc count adds this row; its uid stays 0.
        if (data.def_npc != null && data.def_npc.npc != 0)
        {
            var npcData = new P_WarForShowItem()
            {
                land_type = info.land_type,
                land_lv = info.land_lv,
                soldier = data.def_npc.npc,
                league = info.def_league,
                planet_id = info.aim,
                teams = new List<P_WarTeamItem>()
            };
            forShow.userList.Add(npcData);
        }
        if (data.def_npc != null && data.def_npc.space != 0)
        {
            // The space row gets a fixed land type and no planet, league or level fields; its uid
            // also stays 0.
            var npcData = new P_WarForShowItem()
            {
                land_type = 1501,
                soldier = data.def_npc.space,
                teams = new List<P_WarTeamItem>()
            };
            forShow.userList.Add(npcData);
        }

        if (data.def_user_fleet != null && data.def_user_fleet.Count > 0)
        {
            // The defender's soldiers are the sum of its fleets, e.g. fleets of 100 and 250 give
            // 350. teams is data.def_user_fleet itself, not a copy, so teams merged below for the
            // defender's uid are appended to that list.
            int soldier = 0;
            for (int i = 0; i < data.def_user_fleet.Count; i++)
            {
                soldier += data.def_user_fleet[i].soldier;
            }
            P_WarForShowItem defenderData = new P_WarForShowItem()
            {
                uid = info.def_uid,
                uname = info.def_name,
                soldier = soldier,
                lead = info.def_uid,
                uphoto = info.def_photo,
                teams = data.def_user_fleet
            };
            forShow.userList.Add(defenderData);
        }
        for (int i = 0; i < detail.Count; i++)
        {
            // A uid already present gets the entry as an extra team plus its soldiers. The inner
            // loop does not stop at the first match, so a uid-0 entry is merged into every uid-0
            // row, the NPC rows included. Example: entries {uid 7, 50} then {uid 7, 30} give one
            // row with two teams and 80 soldiers.
            if (CheckHasUid(detail[i].uid, forShow.userList))
            {
                for (int j = 0; j < forShow.userList.Count; j++)
                {
                    if (detail[i].uid == forShow.userList[j].uid)
                    {
                        P_WarTeamItem teamItem = new P_WarTeamItem()
                        {
                            team_id = detail[i].team_id,
                            soldier = detail[i].soldier,
                            htid = detail[i].htid
                        };
                        forShow.userList[j].teams.Add(teamItem);
                        forShow.userList[j].soldier += detail[i].soldier;
                    }
                }
            }
            else
            {
                // A first-seen uid gets a new row with a one-team list; every such row takes the
                // same data.lead.
                P_WarTeamItem teamItem = new P_WarTeamItem()
                {
                    team_id = detail[i].team_id,
                    soldier = detail[i].soldier,
                    htid = detail[i].htid
                };
                List<P_WarTeamItem> teamItems = new List<P_WarTeamItem>();
                teamItems.Add(teamItem);
                P_WarForShowItem newData = new P_WarForShowItem()
                {
                    uid = detail[i].uid,
                    uname = detail[i].uname,
                    soldier = detail[i].soldier,
                    lead = lead,
                    uphoto = detail[i].u_photo,
                    teams = teamItems
                };
                forShow.userList.Add(newData);
            }
        }
        return forShow;
    }

    /// <summary>
    /// Linear match on uid; an empty list returns false.
    /// </summary>
    public bool CheckHasUid(int uid, List<P_WarForShowItem> list)
    {
        for (int i = 0; i < list.Count; i ++)
        {
            if (list[i].uid == uid)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 检查传奇要塞和战争
    /// </summary>
    public int CheckHasMyLegendBattle_Count()
    {
        // Counts wars the current user attacks with g_type 103 whose end_ts is still in the future
        // by server time; returns 0 when Info is not loaded.
        int uid = User.Uid;
        int count = 0;
        if (Info != null)
        {
            for (int j = 0; j < Info.Count; j++)
            {
                if (Info[j].atk_uid == uid && Info[j].g_type == 103 && Info[j].end_ts > TimeManager.ServerTimestamp)
                {
                    count += 1;
                }
            }
        }
        return count;
    }

    //检查史诗巨型虚空兽
    public int CheckHasMyGrandServantBattleCount()
    {
        // Same count as CheckHasMyLegendBattle_Count but for g_type 115.
        var uid = User.Uid;
        var count = 0;
        if (Info != null)
        {
            for (int j = 0; j < Info.Count; j++)
            {
                if (Info[j].atk_uid == uid && Info[j].g_type == 115 && Info[j].end_ts > TimeManager.ServerTimestamp)
                {
                    count += 1;
                }
            }
        }
        return count;
    }
    public void GetStatePlanetInfo(Action callback)
    {
        Rpc.Send<List<P_StatePlanet>>("getStatePlanetInfo", null, (List<P_StatePlanet> list) =>
        {
            _statePlanetInfo = list;
            callback();
        });
    }

    /// <summary>
    /// Latches: once a call passes set = true the flag stays true, and later calls with false
    /// cannot clear it.
    /// </summary>
    private bool _showDailyRedOfTab2 = false;
    public bool CheckShowDailyRedOfTab2(bool set = false)
    {
        if (!_showDailyRedOfTab2)
            _showDailyRedOfTab2 = set;

        // True when latched or when the planet list is empty; _statePlanetInfo must be loaded by
        // GetStatePlanetInfo first.
        return _showDailyRedOfTab2 || _statePlanetInfo.Count == 0;
    }
}

public class P_WarDetailForShow
{
    public List<P_WarForShowItem> userList;
    public P_War battle_info;
    public int battle_side;
}

public class P_WarForShowItem
{
    public int uid;
    public string uname;
    public int soldier;
    public int lead;
    public int uphoto;
    public int land_type;
    public int land_lv;
    public int league;
    public int planet_id;
    public List<P_WarTeamItem> teams;

    /// <summary>
    /// Returns the smallest htid among the teams, e.g. htids 9, 4, 6 give 4. It throws on an empty
    /// team list, which is why SortUserOrder checks teams.Count first.
    /// </summary>
    public int GetJoinTime()
    {
        if (teams.Count == 0)
            throw new Exception("this user join no team in this war uid" + uid + "leadUid" + lead);
        else
        {
            int join = teams[0].htid;
            for (int i = 1; i < teams.Count; i++)
                if (teams[i].htid < join)
                    join = teams[i].htid;

            return join;
        }
    }
}

public class P_WarTeamItem
{
    public int team_id;
    public int soldier;
    public int htid;
}

public class P_WarDetail
{
    public List<P_WarItem> detail;
    public List<P_WarTeamItem> def_user_fleet;
    public P_WarExSoldier def_npc;

    /// <summary>
    /// 战争数据
    /// </summary>
    public P_War battle_info;
    public int lead;

    /// <summary>
    /// 玩家的存活方 1攻击方，2防守方
    /// </summary>
    public int battle_side;
}

public class P_WarExSoldier
{
    public int npc;
    public int space;
}

public class P_WarItem
{
    /// <summary>
    /// 玩家uid，为0时 表示 npc 船队信息
    /// </summary>
    public int uid;
    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string uname;
    /// <summary>
    /// 此玩家这一方舰队兵力
    /// </summary>
    public int soldier;
    public int htid;

    /// <summary>
    /// 所属编队
    /// </summary>
    public int team_id;

    public int u_photo;
}

public class P_War
{
    public int _playerIsInvolved;
    /// <summary>
    /// 战争 pid
    /// <para>
    /// getAllWarInfo</para>
    /// </summary>
    public int gtid;
    /// <summary>
    /// 战争类型（未来其他战争类型如太空站战争）
    /// </summary>
    public int g_type;

    //世界信息
    public int left_ts;     //剩余时间
    public int start_ts;//战争开始时间
    public int end_ts;  //战争结束时间

    public int ori;     //发起来源

    public string atk_name;
    public int atk_uid;
    public int atk_league;
    public int atk_photo;
    public int atk_soldier;
    public int aim;
    public string def_name;
    public int def_uid;
    public int def_league;
    public int def_photo;
    public int def_soldier;
    public int land_type;//x行星类型
    public int land_lv;//x行星星级
    public int atk_level; //攻击方司令官等级
    public int def_level; //防守方司令官等级
    /// <summary>
    /// -1 代表未知
    /// </summary>
    public int remain_legend;//双方联盟要塞剩余数量

    /// <summary>
    /// 基地战类型
    /// <para>1小行星，2月球，3死行星</para>
    /// json种获取时为 “2,3” 这种json数组种加“,”隔开的格式
    /// </summary>
    public string base_type;
    public const string BaseWar = "100";//100基地战
    public const string AsteroidWar = "1";//小行星战
    public const string MoonWar = "2";//月球战
    public const string DeadStarWar = "3";//死星战
    public const string BaseAsteroidWar = "10";//基地小行星战
    public const string BaseMoonWar = "20";//基地月球战
    public const string BaseDeadStarWar = "30";//基地死星战

    /// <summary>
    /// Two-part values are reversed and joined: "0,2" gives "2" + "0" = "20" (BaseMoonWar). A plain
    /// "0" becomes "100", and anything else, such as "3", is returned unchanged. Only the first two
    /// parts are read, and base_type must not be null.
    /// </summary>
    public string BaseType()
    {
        if (base_type.Contains(","))
        {
            var types = base_type.Split(Convert.ToChar(","));
            //总是基地加后面的星体类型，由于暂时不会有多个星体，可以简化写
            return types[1] + types[0];
        }
        //0代表基地战
        if (base_type == "0")
            return BaseWar;

        return base_type;
    }

    public int BaseWarTypeWeight()
    {
        // Maps the normalized type to a sort weight, e.g. "0,3" becomes "30" and weighs 30; any
        // type not listed weighs 0.
        switch (this.BaseType())
        {
            case BaseWar: return 100;
            case BaseDeadStarWar: return 30;
            case BaseMoonWar: return 20;
            case BaseAsteroidWar: return 10;
            case DeadStarWar: return 3;
            case MoonWar: return 2;
            case AsteroidWar: return 1;
            default: break;
        }
        return 0;
    }
}

public class P_WorldPlanetWar //行星战info
{
    public int atk_state;   //攻击方 1进攻方，2防守方
    public int def_state;   //防守方 1进攻方，2防守方
    public int planet_id;
    public int land_type;   //x行星类型
    public int land_lv;     //x行星星级
    public long ts_start;   //战争开始时间
    public long ts_end;     //战争结束时间
}
