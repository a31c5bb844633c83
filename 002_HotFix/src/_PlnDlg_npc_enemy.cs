/*
 * Builds the panel for an enemy NPC planet: whether the player can declare a battle, join one, or
 * must wait out protection. RefreshUI resets the panel through CleanUI, then sets the buttons from
 * atk_league, league and fortress status, and longProtectTime. While the planet is protected it
 * registers RefreshDescTimeUI in _textTimeUpdate, and UpdatePerFrame feeds it server time on every
 * call. When the countdown reaches zero, that updater sets _refreshNow, and the next
 * UpdatePerFrame reruns RefreshUI, which clears both the list and the flag. The attack click looks
 * for the main base or an owned moon base that can reach the target before ShowAttack asks for
 * confirmation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 敌人
public class _PlnDlg_Npc_enemy : _PlnDlg_npc_mod
{
    private Button _btnAttack;	//宣战
    private Button _btnJoinAttack;	//加入宣战
    private Button _btnCantAttack;
    private GameObject ButtonList;
    private Text _descTextCenterArea1;
    private Text _txtConst; //建设度
    private JDText _txtOccupy;

    /// <summary>
    /// Planet level to preparation seconds; for example level 9 gives 30 * 60 = 1800.
    /// </summary>
    private Dictionary<int, int> _timeTable = new Dictionary<int, int>() { { 1, 15 * 60 },
                                                                            { 2, 15 * 60 },
                                                                            { 4, 15 * 60 },
                                                                            { 5, 20 * 60 },
                                                                            { 9, 30 * 60 },
                                                                            { 11, 20 * 60 },
                                                                            { 12, 20 * 60 },
                                                                            { 14, 20 * 60 },
                                                                            { 15, 30 * 60 },
                                                                            { 19, 40 * 60 },
                                                                            { 21, 30 * 60 },
                                                                            { 25, 30 * 60 },
                                                                            { 29, 60 * 60 },
            };

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnAttack = UI.Get<Button>("_btnAttack");
        _btnJoinAttack = UI.Get<Button>("_btnJoinAttack");
        _btnCantAttack = UI.Get<Button>("_btnCantAttack");
        ButtonList = UI.Get<Transform>("ButtonList").gameObject;

        _descTextCenterArea1 = UI.Get<Text>("_descTextCenterArea1");

        _txtConst = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txtConst");
        _txtOccupy = UI.Get<JDText>("Text_Occupy");
    }

    /// <summary>
    /// The label appears only when the asynchronous construction reply arrives, showing its level.
    /// </summary>
    private void RefreshDuConstInfo()
    {
        WorldInfo.Inst.GetUserCastleBuildInfo(GetPlanetInfo().planet_id, (data) => 
        {
            _txtConst.gameObject.SetActive(true);
            _txtConst.text = string.Format(Lang.Get("建设等级：{0}"),data.level);
        });
    }

    /// <summary>
    /// land_type is accepted but only land_lv picks the entry; an unlisted level such as 3 keeps
    /// the 3600-second default.
    /// </summary>
    private int GetPlanetBattlePrepareTime(int land_type, int land_lv)
    {
        int ret = 1 * 60 * 60; //默认为 1 h
        if (_timeTable.ContainsKey(land_lv))
        {
            ret = _timeTable[land_lv];
        }

        return ret;
    }

    //点击宣战之后，弹窗提示
    private void ShowAttack()
    {
        //先检查能否发起进攻:
        //1. 联盟检查
        if (Uinfo.Instance.Player.Info.league_id == LeagueInfo.NoLeagueID)
        {
            Alert.Ok(Lang.Get("请先加入联盟，再发起宣战"));
            return;
        }
        //2. 指挥官等级检查
        if (Uinfo.Instance.Player.Info.ulevel < Constans.AtkNpcRestrictedLv)
        {
            Alert.Ok(string.Format(Lang.Get("指挥官先磨砺至{0}级，再发动战役吧"), Constans.AtkNpcRestrictedLv));
            return;
        }
        //3. 是否有同国家的指挥官已发起过战争
        if (!string.IsNullOrEmpty(GetPlanetInfo().atk_league))
        {
            // atk_league is a comma-separated list of league ids; int.Parse throws on an entry
            // that is not a number.
            foreach (string atk_league_str in GetPlanetInfo().atk_league.Split(','))
            {
                int atk_country = int.Parse(atk_league_str);
                if (atk_country == Uinfo.Instance.Player.Info.league_id)
                {
                    Alert.Ok(Lang.Get("已有同国家的指挥官对其发起了战役，您可以点击战役标识加入。"));
                    return;
                }
            }
        }
        // The preparation time shown comes from _planetParams.atk_time, not from the local table.
        _AlertYesNo _alertYesNo = Alert.YesNo(Lang.Get("是否在此处发起战役？\n战役准备时间{0}。", WorldUtils.getLastTime_desc(_planetParams.atk_time)));
        _alertYesNo.SetYesCallback(() =>
        {
            //创建战斗行星数据，触发RPC
            Rpc.SendWithTouchBlocking<P_None>("createAtkGroup", Json.ToJsonString(GetPlanetInfo().planet_id), (P_None _) =>
            {
                //刷新当前界面，开启“发起时间”的倒计时
                WorldWar.Inst.ShowCreateGroupBattle(GetPlanetInfo(), null);
            }, null);
            // The panel and the prompt close right after sending, without waiting for the reply.
            Close();
            _alertYesNo.Close();
        });
    }

    /// <summary>
    /// Restores default visibility and empties _textTimeUpdate and _refreshNow, so repeated
    /// refreshes never register the countdown twice and a refresh started by the timer does not
    /// repeat itself.
    /// </summary>
    private void CleanUI()
    {
        _btnJoinAttack.gameObject.SetActive(false);
        _btnCantAttack.gameObject.SetActive(false);
        ButtonList.SetActive(true);
        _descTextCenterArea1.gameObject.SetActive(false);
        _descTextCenterArea1.text = "";
        _textTimeUpdate.Clear();
        _refreshNow = false;
    }
    private List<System.Action<long>> _textTimeUpdate = new List<System.Action<long>>();
    private bool _refreshNow;

    /// <summary>
    /// Remaining protection is longProtectTime minus server time. With protection ending at 1000
    /// and server time 940, the text shows 60 seconds; at 0 or below, a refresh is flagged and the
    /// text is left unchanged.
    /// </summary>
    private void RefreshDescTimeUI(long serverTime)
    {
        int seconds = (int)(GetPlanetInfo().longProtectTime - serverTime);
        if (seconds <= 0)
        {
            _refreshNow = true;
            return;
        }

        _descTextCenterArea1.text = string.Format(Lang.Get("{0}后，可对要塞宣战。"), WorldUtils.CountTime_HMS(seconds));
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        CleanUI();
        // The join button's sprite reflects whether a fleet is free.
        WorldUtils.SetAtkButtonSprite(_btnJoinAttack, Singleton<WorldFleetInfo>.Instance.CheckFleetFree());

        long serverTime = TimeManager.ServerTimestamp;

        P_WorldUnitInfo planetInfo = GetPlanetInfo();

        bool no_attack = false;

        // When the player's league is already among the attackers, Join shows and declaring is
        // suppressed.
        if (planetInfo.atk_league != null && !string.IsNullOrEmpty(planetInfo.atk_league))
        {
            foreach (string atk_league_str in planetInfo.atk_league.Split(','))
            {
                int atk_country = int.Parse(atk_league_str);
                if (atk_country == Uinfo.Instance.Player.Info.league_id)
                {
                    _btnJoinAttack.gameObject.SetActive(true);
                    no_attack = true;
                    break;
                }
            }
        }

        _btnCantAttack.gameObject.SetActive(false);

        // Construction level shows only for an NPC_Du planet held by a league while the player is
        // in the centre area.
        if (GetPlanetInfo().league_id != LeagueInfo.NoLeagueID
            && PlanetTypeID.GetNpcPlanetType_Detail(_planetParams.land_type, _planetParams.land_lv) == PlanetType.NPC_Du
            && WorldPosition.GetPlayerAreaIndex() == WorldConfig.CENTER_AREA_INDEX)
        {
            RefreshDuConstInfo();
        }
        else
        {
            _txtConst.gameObject.SetActive(false);
        }

        _btnAttack.gameObject.SetActive(!no_attack);
        _txtOccupy.alignment = TextAnchor.LowerCenter;

        PlanetType planet_type = planetInfo.GetNpcDetailType();
        // When IsLeague passes for the planet's league on an NPC fortress, declaring is hidden
        // with the fortress notice; otherwise the button follows no_attack again.
        if(Singleton<LeagueInfo>.Instance.IsLeague(planetInfo.league_id)
            && planet_type == PlanetType.NPC_Fortress)
        {
            _btnAttack.gameObject.SetActive(false);
            _txtOccupy.text = Lang.Get("国家要塞不可被宣战");
        }
        else
        {
            _btnAttack.gameObject.SetActive(!no_attack);
            _txtOccupy.text = Lang.Get("星球防御为0时被占领");
        }
        // Protection overrides the choice above. The disabled button shows, and the countdown is
        // drawn once now so the text is filled before the next frame.
        if (planetInfo.longProtectTime > serverTime)
        {
            _btnAttack.gameObject.SetActive(false);
            _btnCantAttack.gameObject.SetActive(true);
            _descTextCenterArea1.gameObject.SetActive(true);
            _textTimeUpdate.Add(RefreshDescTimeUI);
            RefreshDescTimeUI(serverTime);
        }
        // NPC_Du
        if (planetInfo.land_lv == 21 && Constans.CenterMiddleCirclePlanetIds.Contains(planetInfo.planet_id))
        {
            _txtOccupy.alignment = TextAnchor.LowerLeft;
            _txtOccupy.text = Lang.Get("新赛季开始后一周，海盗将由黑洞出发发兵占领内圈21级星，届时21级星将升级为由海盗占领的25级星。");
        }
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btnAttack.onClick.AddListener(() =>
        {
            int planetID = GetPlanetInfo().planet_id;
            int planetAreaIndex = WorldPositionCul.GetAreaIndex(planetID);
            // The soldier data depends on whether the target is in the player's current area.
            var soldier = WorldUtils.getSoldierData(planetAreaIndex == WorldPosition.GetPlayerAreaIndex());

            // 1. 首先判断自己主基地是否可行
            if (WorldUtils.Inst.CheckFleetCrossArea(BaseType.MainBase, FLEET_ACTION_TYPE.PLAYER, planetID,
                                               soldier.mine, planetAreaIndex == WorldPositionCul.GetAreaIndex(Singleton<PlayerInfo>.Instance.Info.castle_id),
                                               Singleton<PlayerInfo>.Instance.Info.castle_id))
            {
                ShowAttack();
                Close();
                return;
            }

            // 2. 然后判断每一个附属星球是否可行
            foreach (KeyValuePair<BaseType, int> kv in Uinfo.Instance.Moon.MoonList)
            {
                // Moon bases of 0 or less are skipped. The first moon that passes wins, and if
                // none do, the cross-area alert shows.
                if (kv.Value <= 0)
                {
                    continue;
                }

                if (WorldUtils.Inst.CheckFleetCrossArea(kv.Key, FLEET_ACTION_TYPE.PLAYER, planetID,
                                                   soldier.mine,
                                                   planetAreaIndex == WorldPositionCul.GetAreaIndex(kv.Value)))
                {
                    ShowAttack();
                    Close();
                    return;
                }
            }

            Alert.Ok(Lang.Get("不可宣战不同星区的天体"));
        });

        _btnJoinAttack.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_JoinBattle>().OnShow(GetPlanetInfo());

            Close();
        });
    }

    /// <summary>
    /// Reruns RefreshUI when the countdown flagged expiry, then passes a single server timestamp to
    /// every registered updater.
    /// </summary>
    public override void UpdatePerFrame()
    {
        base.UpdatePerFrame();

        if (_refreshNow)
        {
            RefreshUI();
        }

        if (_textTimeUpdate.Count > 0)
        {
            long serverTime = TimeManager.ServerTimestamp;
            foreach (var set in _textTimeUpdate)
            {
                set(serverTime);
            }
        }
    }
}
