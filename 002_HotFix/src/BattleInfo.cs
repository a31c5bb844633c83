/*
 * Battle report data from the server, with lookup helpers over its lists and dictionary. P_Battle
 * holds per-ship fighting info, round groups, rob prizes, related users and team names. Its Get
 * methods scan those collections by id: the ship lookup throws on a miss, and the others return
 * null. P_ShipFightingInfo derives a side, a display name and a mail hp value from raw fields, and
 * P_BaseRoundInfo translates ship names as they are assigned.
 */
using System;
using System.Collections.Generic;
using msg.proto.SmallStarActivity;

[Serializable]
public class P_Battle
{
    public string fight_type;
    public string battle_type;

    public int btype;
    public int mid;
    public int star;
    public int night;
    public int is_drop_acc_free; //是否免费极速战斗1=具有此特权
    public int win;
    public List<P_RobInfo> rob_info;
    public P_BattleVsInfo vs_info;
    public List<P_ShipFightingInfo> ship_info;
    public List<BattleRoundInfo> group_round_infos;
    public Dictionary<string, P_RelateUinfo> relate_uinfo;
    public List<P_RelateTeamInfo> team_names;
    public int[][] round_lost_hp_detail;
    public int[][] round_kill_hp_detail;
    public int[] round_use_time_detail;
    public P_2081BattleScoreInfo sirte_wild;
    public int bat_hp_per; //回合玩家血量，剩余血量
    public int hp_percentage;//boss战，剩余血量百分比
   
    /// <summary>
    /// Linear scan that returns the first ship whose ship_uuid matches. Unlike the other lookups, a
    /// miss throws KeyNotFoundException, so callers must pass a uuid that is in ship_info, and
    /// ship_info must not be null.
    /// </summary>
    public P_ShipFightingInfo GetShipByUuid(int uuid)
    {
        for (int i = 0; i < ship_info.Count; i++)
        {
            P_ShipFightingInfo p = ship_info[i];
            if (p.ship_uuid == uuid)
                return p;
        }

        throw new KeyNotFoundException("can't find the shipinfo, ship_uuid = " + uuid);
    }
    public P_RobInfo GetPrize(int uid)
    {
        // An absent or empty rob_info returns null without a scan.
        if (rob_info == null || rob_info.Count <= 0)
            return null;

        for (int i = rob_info.Count, step = 0; step < i; step++)
        {
            var robInfo = rob_info[step];
            // uid arrives as a string and is parsed on each comparison, so a non-numeric uid
            // throws FormatException before later entries are checked.
            if (int.Parse(robInfo.uid) == uid)
                return robInfo;
        }
        return null;
    }
    public P_RelateUinfo GetUserInfoByUid(int uid)
    {
        if (relate_uinfo == null)
            return null;
        // relate_uinfo is keyed by the decimal text of the uid, so uid 1024 looks up "1024".
        var key = uid.ToString();
        if (relate_uinfo.ContainsKey(key))
            return relate_uinfo[key];
        return null;
    }

    public P_RelateTeamInfo GetRelateTeamInfo(int uid, int teamId)
    {
        if (team_names == null)
            return null;
        for (int i = 0, idx = team_names.Count; i < idx; i++)
        {
            var teamInfo = team_names[i];
            // Both uid and team_id must match, and the first such entry wins.
            if (teamInfo.uid == uid && teamInfo.team_id == teamId)
                return teamInfo;
        }
        return null;
    }
}

public class BattleRoundInfo
{
    public int group_win; //BattleResultType.Win = 1,败者胜者
    public int[] ships;
    public int transition_animation;
    public int exit_transition_animation;
    public List<P_RoundDetailInfo> round_detail;
}
public class P_RoundDetailInfo
{
    public float cd;
    public int[][] fire;
}

[Serializable]
public class P_BattleVsInfo
{
    public P_BattleTeam atk;
    public P_BattleTeam def;
}

[Serializable]
public class P_BattleTeam
{
    public int state;
    public int type;
    public int type_param;
    public int lv;
    public string name;
}

[Serializable]
public class P_ShipFightingInfo
{
    public int uid;
    public int ship_id;
    public int ship_uuid;
    public int team_id;
    /// <summary>
    /// Integer division of ship_uuid by 10000, so uuid 20015 gives side 2 and uuid 9999 gives 0;
    /// the side sits in the digits above the last four.
    /// </summary>
    public int Side
    {
        get { return ship_uuid / 10000; }
    }
    public int ship_battle_type;
    public int kill_hp;
    public int hp;
    public int hp_before;
    public int hp_before_mail; //邮件报告中使用，模拟出来的船只血量
    public int hp_max;
    public int energy_need;
    public int ship_lv;
    public long ship_exp;
    public long battle_add_exp;
    public int battle_add_face;
    public int qua;
    public int star_lv;
    public int row;
    public int col;
    public int type;
    public string display;
    public int atk_power;
    public int armor;
    public int shield;
    public int anti_aircraft;
    public int second_hurt;
    public float atk_interval;
    public int battle_order;
    public string name;
    public string ShipName
    {
        get 
        {
            // A null or empty name returns an empty string, so the translator is never called with
            // nothing.
            if (string.IsNullOrEmpty(name)) return string.Empty;
            return Lang.TranslateFromDb(name); 
        }
    }
    public int captain_id;
    public int HpMaxInMail
    {
        get
        {
            // Mail reports prefer hp_before_mail when it is positive; zero or negative falls back
            // to hp_before, so 0 and 800 give 800.
            if (hp_before_mail > 0)
                return hp_before_mail;
            return hp_before;
        }
    }
}
public class P_RelateTeamInfo
{
    public int uid;
    public int team_id;
    public int pos;
    public int team_seq; //1-5表示1-5队，-1为驻防军
}

public class P_RoundShipKill
{
    public int uuid;
    public string name;
    public int lv;
    public int kill_hp;
}
public class P_RoundKill : P_BaseRoundInfo
{
    public List<P_RoundShipKill> shipList;
    public int mergeKill;
}

public class P_RoundShipDamage
{
    public int uuid;
    public string name; //球形界面编队名称
    public int lv;
    public int hp_left;
    public int round_damage;
    public int hp_max;
}
public class P_RoundDamage : P_BaseRoundInfo
{
    public List<P_RoundShipDamage> shipList;
}

public class P_BaseRoundInfo
{
    public int team_id;
    public int battle_order;
    public int uid;
    public int ship_battle_type;
    public bool is_attack;
    public string team_name; //PVE编队名称
    public string _ship_name;
    /// <summary>
    /// The setter stores a translated copy, so the getter returns translated text; writing
    /// _ship_name directly skips translation.
    /// </summary>
    public string ship_name 
    {
        get
        {
            return _ship_name;
        }
        set
        {
            _ship_name = Lang.TranslateJsonString(value);
        }
    }
}
