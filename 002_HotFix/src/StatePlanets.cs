/*
 * Lists the player's state planets and keeps that list current. _StatePlanets.Refresh requests the
 * planets over RPC and sorts them by castle_id. It then stamps the player's league id on each one
 * and builds one _StatePlanetItem per planet. Each item shows the planet's name, position, defense
 * and development progress, and shows buttons that depend on the planet type and its status flags.
 * An NPC-change push refreshes the list only when it names a planet already in the list. Planet
 * clicks jump to the world map, while the action buttons first fetch castle data and then open a
 * dialog.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// 一个完整的，用于定位的结构
public class _StatePlanetItem : ListItem 
{
    // _planetInfo 和 _planet 分开放，方便各个功能独立标记方法。

    P_StatePlanet _planetInfo;
    /// <summary>
    /// Built once and reused across SetInfo calls, then refilled from _planetInfo; the harvest
    /// dialog receives this object.
    /// </summary>
    P_WorldUnitInfo _planet;

    Text _name;
    Text _pos;
    Button _posBtn;
    Button _nameBtn;

    Text _defense;
    Text _crystal;
    Image _planetImg;
    Button _planetBtn;
    
    Button _collect;
    Button _look;
    Button _repair;

    GameObject _tipGo; // 无瞭望者出现的提示
    GameObject _tip; // 瞭望者返回倒计时

    _StatePlanets _statePlanets;
    private int _areaIndex;

    /// <summary>
    /// Looks up the child widgets by path and wires the click handlers; SetInfo must run before any
    /// click, because every handler reads _planetInfo.
    /// </summary>
    public override void OnCreate()
    {
        // The name and position texts sit on the same objects as _nameBtn and _posBtn, so clicking
        // either text jumps to the planet.
        _name = transform.Find<Text>("Inf/Text_name");
        _pos = transform.Find<Text>("Inf/Text_pos");
        _posBtn = transform.Find<Button>("Inf/Text_pos");
        _nameBtn = transform.Find<Button>("Inf/Text_name");

        _defense = transform.Find<Text>("Inf/Text_defense");
        _crystal = transform.FindText("Inf/Text_crystal");
        _planetImg = transform.Find<Image>("Inf/Img_planet");
        _planetBtn = transform.Find<Button>("Inf/Img_planet");

        _collect = transform.Find<Button>("Btns/Btn_collect");
        _look = transform.Find<Button>("Btns/Btn_look");
        _repair = transform.Find<Button>("Btns/Btn_repair");

        _tipGo = transform.Find<GameObject>("Tip");
        _tip = transform.Find("Btns/Text").gameObject;

        _nameBtn.onClick.AddListener(JumpToPosition);
        _posBtn.onClick.AddListener(JumpToPosition);
        _planetBtn.onClick.AddListener(JumpToPosition);

        // The look, collect and repair buttons all go through OnClickBtn, so each dialog opens
        // only after the castle query calls back.
        _look.onClick.AddListener(() => OnClickBtn(data =>
        {
            DialogManager.Show<_D_NpcPlanetGarrisonOrRepair>().OnShow(data);
        }));
        _collect.onClick.AddListener(() => OnClickBtn(data =>
        {
            DialogManager.Show<_D_Top_Planet_Harvest>().OnShow(_planet, data);
        }));
        _repair.onClick.AddListener(() => OnClickBtn(data =>
        {
            DialogManager.Show<_D_NpcPlanetGarrisonOrRepair>().OnShow(data);
        }));
    }

    /// <summary>
    /// 根据Item的_npcCastlId查询到Info信息再调用回调函数
    /// </summary>
    void OnClickBtn(System.Action<P_NpcPlanetParams> callBack)
    {
        // Queries the castle data by castle_id and passes the result to the caller's callback
        // without changing it.
        WorldInfo.Inst.GetCastleInfoByPlanetId(_planetInfo.castle_id, (P_NpcPlanetParams data) =>
        {
            callBack?.Invoke(data);
        });
    }

    //文本或者按钮点击跳转到目标星球位置
    void JumpToPosition()
    {
        // Enters the world view focused on this planet's castle_id.
        WorldConfig.WorldController.EnterWorld(false, _planetInfo.castle_id);
    }

    void ShowDefenseAndCrystalInfo()
    {
        // Defense is shown in red while hp is below hp_max; at full hp the plain format is used.
        if (_planetInfo.hp < _planetInfo.hp_max)
            _defense.text = Lang.Get("天体防御 : <Color=#ff3333>{0}</Color>/{1}", GLobal.NumFormat(_planetInfo.hp), GLobal.NumFormat(_planetInfo.hp_max));
        else
            _defense.text = Lang.Get("天体防御 : {0}/{1}", GLobal.NumFormat(_planetInfo.hp), GLobal.NumFormat(_planetInfo.hp_max));

        // Development progress depends on the planet type: NPC_Huang hides the text, NPC_Du shows
        // crystal_num against the configured maximum, and any other type keeps the text object but
        // leaves it empty.
        switch (PlanetTypeID.GetNpcPlanetType_Detail(_planetInfo.land_type, _planetInfo.land_lv))
        {
            case PlanetType.NPC_Huang:
                //黄色星球没有开发进度  
                _crystal.gameObject.SetActive(false);
                break;
            case PlanetType.NPC_Du:
                // Progress turns red until crystal_num reaches crystal_num_max, the level-based
                // total from the config table.
                if (_planetInfo.crystal_num < _planetInfo.crystal_num_max)
                    _crystal.text = string.Format(Lang.Get("开发进度 : <Color=#ff3333>{0}</Color>/{1}", GLobal.NumFormat(_planetInfo.crystal_num), GLobal.NumFormat(_planetInfo.crystal_num_max)));
                else
                    _crystal.text = string.Format(Lang.Get("开发进度 : {0}/{1}", GLobal.NumFormat(_planetInfo.crystal_num), GLobal.NumFormat(_planetInfo.crystal_num_max)));
                break;
            default:
                _crystal.text = string.Empty;
                break;
        }
    }
     void HideDefenseInfo()
    {
    }

    /// <summary>
    /// Fills the item from one server planet entry; _StatePlanets.Refresh sets league_id before
    /// calling this, and the name lookups below use that value.
    /// </summary>
    public void SetInfo(P_StatePlanet info, _StatePlanets statePlanets)
    {
        _statePlanets = statePlanets;
        _planetInfo = info;

        _areaIndex = WorldPositionCul.GetAreaIndex(_planetInfo.castle_id);

        _name.text = string.Format(Lang.Get("Lv.{0} {1}"), info.land_lv, Cfg.CastleName.GetPlanetName(info.castle_id, info.land_type, info.league_id, info.land_lv));
        _pos.text = WorldPositionCul.PlanetId_to_WorldPos_String(info.castle_id);
        ShowDefenseAndCrystalInfo();
        _planetImg.sprite = WorldUtils.GetPlanetIcon(info.land_type, info.land_lv, Uinfo.Instance.Player.Info.ustate, info.castle_id);

        // For NPC_Huang only collect is shown, and it is clickable only when crystal_status is 1.
        // For other types, collect shows when crystal_status is 1. Otherwise look shows if a team
        // is on the planet, and repair shows if none is; for has_team_in_castle values of 0 or 1,
        // exactly one of the three buttons is visible.
        switch (PlanetTypeID.GetNpcPlanetType_Detail(_planetInfo.land_type, _planetInfo.land_lv))
        {
            case PlanetType.NPC_Huang:
                _look.gameObject.SetActive(false);
                _repair.gameObject.SetActive(false);
                _collect.gameObject.SetActive(true);
                _collect.interactable = 
                    _planetInfo.crystal_status ==1;
                break;
            default:
                _look.gameObject.SetActive(_planetInfo.crystal_status != 1&&_planetInfo.has_team_in_castle==1);
                _repair.gameObject.SetActive(_planetInfo.crystal_status != 1 && _planetInfo.has_team_in_castle==0);
                _collect.gameObject.SetActive(_planetInfo.crystal_status == 1 );
                break;
        }
        // The countdown tip uses the same condition as the look button: nothing to collect and a
        // team on the planet.
        _tip.SetActive(_planetInfo.crystal_status != 1 && _planetInfo.has_team_in_castle == 1);

        // A home planet overwrites the name set above with a version that carries the home-planet
        // suffix.
        if (info.home_planet == 1)
        {
            _name.text = string.Format(Lang.Get("Lv.{0} {1}(母星)"), info.land_lv, Cfg.CastleName.GetPlanetName(info.castle_id, info.land_type, info.league_id, info.land_lv));
        }

        if (null == _planet)
        {
            _planet = new P_WorldUnitInfo();
        }

        _planet.planet_id = _planetInfo.castle_id;
        _planet.land_lv = _planetInfo.land_lv;
        _planet.land_type = _planetInfo.land_type;
        _planet.planet_name2 = Cfg.CastleName.GetPlanetName(_planetInfo.castle_id, info.land_type, _planetInfo.league_id, info.land_lv);
        _planet.league_id = _planetInfo.league_id;

        // The world position comes back as floats and is truncated to int for pos_x and pos_y.
        Vector2 pos = WorldPosition.PlanetId_to_WorldPos_V2(_planetInfo.castle_id);
        _planet.pos_x = (int)pos.x;
        _planet.pos_y = (int)pos.y;
    }

    void RefreshMainPage()
    {
        _statePlanets.Refresh();
    }
}

/// <summary>
/// Tab page that owns the planet list. It holds the last server list in _planetList, which the push
/// handler checks against.
/// </summary>
public class _StatePlanets : TabViewBase
{
    ListView _list;
    List<P_StatePlanet> _planetList;
    GameObject _noneLog;

    public override void OnCreate()
    {
        _list = ListView.Create<_StatePlanetItem>(transform.Find("ScrollView"));
        _planetList = new List<P_StatePlanet>();
        _noneLog = transform.Find("NoneLog").gameObject;

        // Push handler: it does nothing while the tab is hidden or the list is empty. The push
        // payload is parsed as a planet id, and only a planet in the current list triggers a full
        // Refresh.
        EventCenter.Instance.AddPushListener(OpcodePush.PUSH_EVENT_NPC_CHANGE, (code, pid) =>
        {
            if (!gameObject.activeSelf) return;
            if (_planetList.Count == 0 || !CheckInPlanetList(int.Parse(pid))) return;
            Refresh();
        });
    }

    /// <summary>
    /// Linear scan over the cached list by castle_id.
    /// </summary>
    bool CheckInPlanetList(int pid)
    {
        foreach (var item in _planetList)
        {
            if (item.castle_id == pid)
                return true;
        }

        return false;
    }

    public override void OnShow()
    {
        // Runs before Refresh so the tab's red-dot state and the quick-button war count update
        // whenever the tab opens.
        Singleton<StateWarInfo>.Instance.CheckShowDailyRedOfTab2(true);
        _QuickButtons.Instance.UpdateWarNumTxt();
        
        Refresh();
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void Refresh()
    {
        // The empty-list notice is hidden while the request is in flight and is set again from the
        // result.
        _noneLog.SetActive(false);
        Rpc.Send("getStatePlanetInfo", null, (List<P_StatePlanet> list) =>
        {
            // Items are cleared before the destroyed check, so the old rows are gone even when the
            // dialog has closed.
            _list.Clear();
            // 弹窗关闭了就不进行后续操作
            if (IsDestroyed())
                return;
            var leagueId = Singleton<PlayerInfo>.Instance.Info.league_id;
            _planetList = list;
            // Ascending by castle_id, for example 23008107 before 23008200, since the difference
            // is negative.
            _planetList.Sort((info1, info2) =>
            {
                return info1.castle_id - info2.castle_id;
            });
            _noneLog.SetActive(_planetList.Count <= 0);
            for (int i = 0; i < _planetList.Count; i++)
            {
                // Every planet gets the player's own league_id, replacing whatever the server
                // sent, before its item is built.
                _planetList[i].league_id = leagueId;
                _list.AddItem<_StatePlanetItem>().SetInfo(_planetList[i], this);
            }

        }, null);
    }
}

#region P

public class P_StatePlanet
{
    /*
     * land_type: 2301,
     * castle_id: 23008107,
     * land_lv: 1,
     * rebuild: 0, 0:不在重建状态 1:在重建状态
     * rebuild_uid: 0,
     * uname: "",
     * hp: 200,
     * 	hp_max: 200,
     * 	league_id: 0,
     * 	home_planet: 0,
     * ready_ts: 0, 开发时间戳
     * repairItem: { 修复物品
     				"3001": 10
     			},
     * in_elec: 0, 是否处于通电状态
     * can_elec: 0, 可否通电
     * is_me_elec: 0, 是否是我们集团的在通电
     * cqr_ts: 0, 新建城池完成 ts
     * cqr_uid : 0, 新建城池的玩家 uid
     * rebuildItem: {  新建城市 item 需求
     				"3001": 10
     			},
    		elec_list: [	当前通过你的电力重建天体串联发电的账户
     			{
     				"uid": 1231,
     				"uname": "NickName",
     				"head": "head_1",
     				"league_id": 123
     },
    			{
    				"uid": 123123,
    				"uname": "NickName",
    				"head": "head_1",
    				"league_id": 123
    }
    		]
     * */
    public int land_type;
    /// <summary>
    /// castle_id serves as the planet id in every lookup: position, name, icon and the castle
    /// query.
    /// </summary>
    public int castle_id;
    public int land_lv;
    public int rebuild;
    public int rebuild_uid;
    public string uname;
    public int hp;
    public int hp_max;
    public int league_id;
    public int home_planet;
    public long ready_ts;//采集时间戳
    public string repairItem;
    public int in_elec;//是否在输电中
    public int can_elec;//can_elec:可否电 1:是 2:否
    public int is_me_elec;
    public int cqr_ts;
    public int cqr_uid;
    public string rebuildItem;
    public ElecPlayer[] elec_list;
    
    //是否可以收集莫拉
    public int crystal_status;
    //是否有队伍在星球上
    public int has_team_in_castle;

    /// <summary>
    /// 当前星球开发状态
    /// </summary>
    public int crystal_num;

    /// <summary>
    /// 当前星球可开发的总资源量（以及开发成功的临界值）
    /// </summary>
    public int crystal_num_max
    {
        // Computed on each read from the config by land_lv, so it always follows the current level
        // rather than a server value.
        get
        {
            return Cfg.DataNpcCastleOutput.GetCastleTotalCrystal(land_lv);
        }
    }
}

#endregion
