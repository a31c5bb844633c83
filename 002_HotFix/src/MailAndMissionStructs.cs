/*
 * Describes server replies for mail, spy reports, missions and mission rewards, mostly as plain
 * fields filled from received data. A few members act on that data. Name setters pass incoming
 * names through Lang.TranslateJsonString, and P_EnemyInfo translates NPC names only when they are
 * read. P_SpyMail resolves a team's sequence and display name from its team_names list.
 * P_Mission.GetIndex turns a mission's finished flag and configured show place into a small status
 * code, asking MoonsInSpace whether the matching base exists. The two reward types that implement
 * IProtocolPostprocess hand received ships, equips and captains to the temporary info store in
 * OnToObject.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

[Serializable]
public class P_MailDetail {
    public int mtype = 0;
    public int win = 0;
    public long ts = 0;
    public int night = 0;
    public int report_id = 0;
    public int btype = 0;
    public string fight_type;
    public string battle_type;
    public int atk_state = 0;
    public int def_state = 0;
    public int def_state_detail = 0;
    public int atk_photo = 0;
    public int def_photo = 0;
    public int atk_total_hp = 0;
    public int atk_loss_hp = 0;
    public int def_total_hp = 0;
    public int def_loss_hp = 0;
    public int castle_id_atk = 0;
    public int castle_id_def = 0;
    public int uid_atk = 0;
    public int uid_def = 0;
    public string battle_rating;
    private string _uname_atk;
    /// <summary>
    /// The setter translates at assignment time, so the stored field and the getter already hold
    /// translated text; uname_def and P_RelateUinfo.uname work the same way.
    /// </summary>
    public string uname_atk {
        get { return this._uname_atk; }
        set { this._uname_atk = Lang.TranslateJsonString(value); }
    }
    private string _uname_def;
    public string uname_def{
        get { return this._uname_def; }
        set { this._uname_def = Lang.TranslateJsonString(value); }
    }
    public int gain_lost = 0;
    public int cube_state = 0;
    public int cube_num = 0;
    public int owner = 0;
    public List<P_RobInfo> rob_info;
    public List<P_RobInfo> lost_info;
    public List<P_ShipFightingInfo> ship_info;
    public Dictionary<string, P_RelateUinfo> relate_uinfo;
    public List<P_RelateTeamInfo> team_names;
    public string mail_params = null;
    public int is_first = 0;
    public int se_cost = 0;
    public int[][] round_lost_hp_detail;
    public int[][] round_kill_hp_detail;
    public int[] round_use_time_detail;
}
public class P_RelateUinfo
{
    public int uid;
    private string _uname;
    public string uname {
        get { return this._uname; }
        set { this._uname = Lang.TranslateJsonString(value); }
    }
    public int has_ship = 0;
    public int fight_side = 0;
    public int uphoto;
}

public class P_RobInfo
{
    public string uid;
    public string item;
    public P_ShipInfo[] get_ships;
    public P_RobCapt[] capture_captains;
}
public class P_RobCapt
{
    public int captain_id;
    public int quality;
    /// <summary>
    /// One-based form of quality: quality 0 gives qua 1, and quality 2 gives 3.
    /// </summary>
    public int qua { get { return quality + 1; } }
    public bool get = false;

}
[Serializable]
public class P_MailMeta {
    public int total = 0;
    public int sys_unread = 0;
    public int report_unread = 0;
    public int allmailtotal = 0;
}
[Serializable]
public class P_PrivateMailDetial
{
    public string uname;
    public int ustate;
    public int uphoto;
    public int ulevel;
    public string mail_params;
    public long mail_ts;
    public string lang;
    /// <summary>
    /// Walks the public fields by reflection and appends one [name:value] pair for each, giving
    /// text such as [ustate:0][uphoto:3]. A null string field prints with nothing after the colon,
    /// because string.Format writes null arguments as empty.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        FieldInfo[] fields = this.GetType().GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            sb.Append(string.Format("[{0}:{1}]", fields[i].Name, fields[i].GetValue(this)));
        }
        return sb.ToString();
    }
}

/// <summary>
/// 侦查派遣消息
/// </summary>
public class P_SpyMail
{
    public P_ResInfo res;
    public int soldier = -1;
    public int fight = 5;
    public P_EnemyInfo enemy_info;
    public List<P_MailShipInfo> ship;
    public List<P_MailShipInfo> def_ship;
    public int yard_shield = -1;
    public List<P_DefenseUnit> def_units;
    public List<P_TeamName> team_names;
    public int act_2109_secret_key;

    /// <summary>
    /// Returns the team_seq of the first entry whose team_id matches. An unknown id throws instead
    /// of returning a default, and a null team_names list fails on Count.
    /// </summary>
    public int GetShipSeqBySpyInfo(int teamId)
    {
        for (int i = 0; i < team_names.Count; i++)
        {
            if (team_names[i].team_id == teamId)
                return team_names[i].team_seq;
        }
        throw new Exception("team_sep cant find team id name teamId = " + teamId.ToString());
    }
    /// <summary>
    /// Finds the first entry with the given team_id and returns its custom name. When that name is
    /// null or empty, it builds a default fleet name from the team's sequence and the position of
    /// the spied enemy's base type, so enemy_info must be set in that case. An unknown id throws.
    /// </summary>
    public string GetTeamNameBySpyInfo(int teamId)
    {
        for (int i = 0; i < team_names.Count; i++)
        {
            if (team_names[i].team_id == teamId)
            {
                string name = team_names[i].team_name;
                if (string.IsNullOrEmpty(name))
                {
                    // Searches the same list again for the same id, so it finds the entry already
                    // matched above and cannot reach its throw from here.
                    int teamSeq = GetShipSeqBySpyInfo(teamId);
                    int pos = GameRules.BaseTypeToBasePos((BaseType)enemy_info.base_type);
                    name = Lang.Get("舰队-{0}", GameText.GetFleetNameOfPos(pos , teamSeq , teamId));
                }
                return name;
            }
        }
        throw new Exception("team_name cant find team id name teamId = " + teamId.ToString());
    }
}

public class P_TeamName
{
    public int team_id;
    public int team_seq;
    public string team_name;
}
public class P_EnemyInfo
{
    private string _uname;
    public string uname
    {
        get
        {
            // Names are translated on read only for NPC-owned bases (npc_type above 0). Player
            // names come back exactly as stored, and the setter stores raw text in every case.
            if (this.npc_type > 0)
                return Lang.TranslateJsonString(this._uname);
            return this._uname;
        }
        set
        {
            _uname = value;
        }
    }
    public int ulevel;
    public int league_id;
    public int castle_id;
    public int uid;      //user id
    public int base_type;
    public int npc_type;    //0-该base不属于npc; 1-恐龙;    2-野人;  3-野外基地,当作星球处理; 4-联盟基地
}
public class P_MailShipInfo
{
    public int ship_id;
    public int ship_lv;
    public int fight;
    public int count;
    public int star_lv;
    public int letter;
    public int hp;
    public int qua;
    public int team_id;
    public int hp_max;
    public int soldier;

}
/// <summary>
/// 批量已读的时候用到
/// </summary>
public class P_ReadMail
{
    public int mid;                  //   mail id
    public long keep_ts;         //   截止保留时间
}
/// <summary>
/// 登陆推送任务列表
/// </summary>
[Serializable]
public class P_Mission {
    public bool needCheckState = true;//如果状态任务完成都要从新检查下状态 这样的话就不用后台去push状态任务 只在点一次进度条自动恢复后 点击该标志的时候会更新状态 但需要自动接任务
    public int tid;
    public int get_reward;
    public int finished;
    public int do_number;

    /// <summary>
    /// Any positive value counts as finished, and zero or negative does not. HasGetReward reads
    /// get_reward the same way.
    /// </summary>
    public bool IsFinished()
    {
        return this.finished > 0;
    }

    public bool HasGetReward()
    {
        return this.get_reward > 0;
    }

	/// <summary>
	/// The finished check runs first, so a finished mission returns 0 whatever its show place. Show
	/// places 11, 12 and 13 each depend on whether the matching base exists, and return -1 when it
	/// does not. Show places 0 and 1 give 1, and any other value throws with the tid in the
	/// message.
	/// </summary>
	public int GetIndex()
    {
        //0 完成	     求签到	答题  完成	 		
        //1 未完成	求签(所有的非未出现和 主线任务以外都是这个状态)	
        //-1未出现     求签
        //2         找DSP战场
        //3         找月亮战场
        //4         找小行星战场
        if( this.IsFinished() )
            return 0;
        int showPlace = Cfg.Mission.GetShowPlace(this.tid);
        switch (showPlace)
        {
            case 11:          //点击小行星任务状态
                // Example: an unfinished mission with show place 11 returns 4 when the Asteroid
                // base exists and -1 otherwise. Show places 12 and 13 work the same way with the
                // Moon and DeadStar scene names.
                if (!Singleton<MoonsInSpace>.Instance.CheckMoonExists(GameRules.SceneNameToBaseType("Asteroid")))
                    return -1;
                else
                    return 4;
            case 12:          //点击月球任务状态
                if (!Singleton<MoonsInSpace>.Instance.CheckMoonExists(GameRules.SceneNameToBaseType("Moon")))
                    return -1;
                else
                    return 3;
            case 13:          //点击DSP任务状态
                if (!Singleton<MoonsInSpace>.Instance.CheckMoonExists(GameRules.SceneNameToBaseType("DeadStar")))
                    return -1;
                else
                    return 2;
            default:
                // Show places other than 0, 1, 11, 12 and 13 are treated as configuration errors.
                if (0 == showPlace || 1 == showPlace)
                    return 1;
                else
                    throw new Exception(string.Format("error show type ,please check tid{0}", this.tid));
        }
    }
}

/// <summary>
/// 任务推送
/// </summary>
public class P_MissionPush : IProtocolPostprocess {
    public int tid;
    public int get_reward;
    public int finished;
    public int do_number;
    public List<P_Item3> get_items;
    public P_ShipInfo[] get_ships;
    public P_ShipEquip[] get_equips;
    public P_Captain[] get_captains;
    public List<P_Mission> mission;
    public string current_chapter;
    /// <summary>
    /// Does nothing until Uinfo.Instance exists. Null arrays are skipped. Ships with ship_id 0 and
    /// equips with ue_id 0 count as empty and are not pushed, while every captain entry is pushed
    /// without such a check. Ships go first, then equips, then captains.
    /// </summary>
    public void OnToObject()
    {
        if (Uinfo.Instance == null)
            return;
        if (this.get_ships != null)
        {
            for (int i = 0; i < this.get_ships.Length; ++i)
            {
                P_ShipInfo info = this.get_ships[i];
                if (info.IsEmpty() == false)
                {
                    Singleton<TempInfo>.Instance.PushShipInfo(info);
                }
            }
        }

        if (this.get_equips != null)
        {
            for (int i = 0; i < this.get_equips.Length; i++)
            {
                P_ShipEquip equip = this.get_equips[i];
                if (!equip.IsEmpty())
                {
                    Singleton<TempInfo>.Instance.PushEquipInfo(equip);
                }
            }
        }
        if (this.get_captains != null)
        {
            for (int i = 0; i < this.get_captains.Length; i++)
            {
                P_Captain captain = this.get_captains[i];
                Singleton<TempInfo>.Instance.PushCaptainInfo(captain);
            }
        }
    }
}
/// <summary>
/// 任务请求
/// </summary>
[Serializable]
public class P_MissionList {
    public List<P_Mission> mission;
    public string end_point_mission;
    public string current_chapter;
}
/// <summary>
/// 领取奖励
/// </summary>
[Serializable]
public class P_MissionReward {
    public List<P_Item3> get_items;
    public List<P_Mission> mission;
    public string current_chapter;
    public string get_item;      //   物品id,数量
}
/// <summary>
/// 请求状态任务列表
/// </summary>
[Serializable]
public class P_StateMissionReward : IProtocolPostprocess {
    public List<P_Item3> get_items;
    public P_ShipInfo[] get_ships;
    public P_ShipEquip[] get_equips;
    public P_Captain[] get_captains;
    public List<P_Mission> mission;
    public List<P_StateMission> state_mission;
    public int get_daily_exp;
    /// <summary>
    /// Uses the same filtering and order as P_MissionPush.OnToObject, but ships and equips are
    /// pushed through Uinfo.Instance.Temp while captains go through
    /// Singleton&lt;TempInfo&gt;.Instance.
    /// </summary>
    public void OnToObject()
    {
        if (Uinfo.Instance == null)
            return;
        if (this.get_ships != null)
        {
            for (int i = 0; i < this.get_ships.Length; ++i)
            {
                P_ShipInfo info = this.get_ships[i];
                if (info.IsEmpty() == false)
                {
                    Uinfo.Instance.Temp.PushShipInfo(info);
                }
            }
        }

        if (this.get_equips != null)
        {
            for (int i = 0; i < this.get_equips.Length; i++)
            {
                P_ShipEquip equip = this.get_equips[i];
                if (!equip.IsEmpty())
                {
                    Uinfo.Instance.Temp.PushEquipInfo(equip);
                }
            }
        }
        if (this.get_captains != null)
        {
            for (int i = 0; i < this.get_captains.Length; i++)
            {
                P_Captain captain = this.get_captains[i];
                Singleton<TempInfo>.Instance.PushCaptainInfo(captain);
            }
        }
    }
}
