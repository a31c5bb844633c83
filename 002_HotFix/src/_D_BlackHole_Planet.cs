/*
 * Info dialog for the black hole planet. OnShow copies the planet info, clears _planetParams, and
 * draws the title, owner, coordinates and buttons. It then asks WorldInfo for the castle
 * parameters and redraws the buttons when they arrive, so the produce, attack and defense parts
 * appear only after that reply. _BHB_STATUS decides the phase: step 1 is the contested phase with
 * the proceed button, and any other step is the protected phase with reward, produce and possibly
 * attack. Update counts down to _leftTime using the format chosen in RefreshDesc.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class _D_BlackHole_Planet : Dialog
{
    GameObject _leagueInfo;
    _StateFlag _leagueLogo;
    Text _txtTitle, _txtDesc, _txtPos, _txtTime, _txtLeague, _txtDefense;
    Button _btnReward, _btnProceed, _btnQuit, _btnAttack, _btnProduce;
    Text _txtAttack;
    GridLayoutGroup _descGird;
    private List<Transform> _activeBtns = new List<Transform>();
    /// <summary>
    /// Despite the name, this holds a server timestamp to count down to, compared with
    /// TimeManager.ServerTimestamp in Update.
    /// </summary>
    private long _leftTime;
    /// <summary>
    /// Format string with one slot for the remaining time, set by RefreshDesc for the current
    /// phase.
    /// </summary>
    private string _timeDesc;

    private P_WorldUnitInfo _planetInfo;
    private P_NpcPlanetParams _planetParams;
    /// <summary>
    /// Value from _BHB_STATUS.GetInitValue. Below 1, the countdown uses the planet's protect time
    /// and the protected phase shows a fixed status text.
    /// </summary>
    private int _inited;

    protected override void InitRef()
    {
        _leagueInfo = cuh.Get<GameObject>("_leagueInfo");
        _leagueLogo = new _StateFlag(_leagueInfo.transform);
        _txtPos = cuh.Get<Text>("_txtPos");
        _txtTime = cuh.Get<Text>("_txtTime");
        _txtLeague = cuh.Get<Text>("_txtLeague");
        _txtDefense = cuh.Get<Text>("_txtDefense");
        _txtTitle = cuh.Get<Text>("_txtTitle");
        _txtDesc = cuh.Get<Text>("_txtDesc");
        _btnReward = cuh.Get<Button>("_btnReward");
        _btnProceed = cuh.Get<Button>("_btnProceed");
        _btnQuit = cuh.Get<Button>("_btnQuit");
        _btnAttack = cuh.Get<Button>("_btnAttack");
        _btnProduce = cuh.Get<Button>("_btnProduce");
        _txtAttack = cuh.Get<Text>("_txtAttack");
        _descGird = cuh.Get<GridLayoutGroup>("Content");
        // Any language other than zh gets taller description cells, 200 instead of 147.
        if (LangManager.GetCurrentLangCode() == "zh")
        {
            _descGird.cellSize = new Vector2(410, 147);
        }
        else
        {
            _descGird.cellSize = new Vector2(410, 200);
        }
        _btnQuit.onClick.AddListener(() => { Close(); });
        _btnProceed.onClick.AddListener(() => { Close(); DialogManager.Show<_D_BlackHoleBattle>().OnShow(); });
        _btnReward.onClick.AddListener(() => { Close(); DialogManager.Show<_D_BlackHoleBattle_Reward>().OnShow(); });
        _btnProduce.onClick.AddListener(() =>
        {
            // The harvest dialog needs the castle parameters, so this button does nothing until
            // that reply has arrived.
            if ( _planetParams != null)
            {
                Close();
                DialogManager.Show<_D_Top_Planet_Harvest>().OnShow(_planetInfo, _planetParams);
            }
        });
        _btnAttack.onClick.AddListener(() =>
        {
            // An existing battle on the planet means joining it; otherwise a new one is started
            // through ShowAttack.
            if (_planetInfo.HasAttaked())
            {
                Close();
                DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
            }
            else
            {
                ShowAttack();
            }
        });
    }

    void ShowAttack()
    {
        // Checks run in order and stop at the first failure: player level 45, then the black hole
        // open time, then whether the player's league is already attacking.
        if (Uinfo.Instance.Player.Info.ulevel < 45)
        {
            Alert.Ok(string.Format(Lang.Get("指挥官先磨砺至{0}级，再发动战役吧"), 45), null);
            return;
        }
        if (_planetParams.bh_open_ts > TimeManager.ServerTimestamp)
        {
            DialogManager.Show<_D_CountDown>().OnShow(_planetParams.bh_open_ts);
            return;
        }

        if (!string.IsNullOrEmpty(_planetInfo.atk_league))
        {
            // atk_league holds comma-separated league ids; each one is parsed and compared with
            // the player's league.
            string[] leagueIds = _planetInfo.atk_league.Split(',');
            foreach (string li in leagueIds)
            {
                if (int.Parse(li) == Uinfo.Instance.Player.Info.league_id)
                {
                    Alert.Ok(Lang.Get("已有本联盟的指挥官对其发起了战役，您可以点击战役标识加入。"));
                    return;
                }
            }
        }

        _AlertYesNo alert = Alert.YesNo(Lang.Get("是否在此处发起战役？\n战役准备时间{0}。", WorldUtils.getLastTime_desc(_planetParams.atk_time)));
        alert.SetYesCallback(() =>
        {
            // The dialog and prompt close right after the request is sent. The success callback
            // opens the group battle view and calls Close again when that finishes.
            Rpc.SendWithTouchBlocking<P_None>("createAtkGroup", Json.ToJsonString(new object[] { _planetInfo.planet_id }),
            (data => {
                WorldWar.Inst.ShowCreateGroupBattle(_planetInfo, delegate
                {
                    Close();
                });
            }));
            Close();
            alert.Close();
        });
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }
    protected override void OnCreate()
    {

    }

    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _inited = _BHB_STATUS.Inst.GetInitValue();
        _planetInfo = planetInfo;
        // Cleared so the buttons first draw without castle data; RefreshButtons runs again in the
        // callback below.
        _planetParams = null;
        _txtTime.text = "";
        _txtLeague.text = "";
        _txtPos.text = "";
        // When _inited is below 1, the countdown targets the planet's protect time; otherwise it
        // targets the battle end time from _BHB_STATUS.
        if (_inited < 1)
        {
            _leftTime = _planetInfo.longProtectTime;
        }
        else
        {
            _leftTime = _BHB_STATUS.Inst.GetEndTs();
        }
        _txtTitle.text = string.Format(Lang.Get("Lv.{0} {1}"), planetInfo.land_lv, planetInfo.planet_name2);
        _txtLeague.text = string.Format(Lang.Get("所属: {0}"), Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(planetInfo.league_id).name);
        _txtPos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        _leagueLogo.SetState(planetInfo.league_id, false, default(Color), 22);
        RefreshDesc();

        RefreshButtons();
        _txtDefense.text = "";
        WorldInfo.Inst.GetCastleInfoByPlanetId(_planetInfo.planet_id, delegate (P_NpcPlanetParams data)
        {
            _planetParams = data;
            RefreshButtons();
        });
    }

    void RefreshDesc()
    {
        // Step 1 selects the contested texts; every other step gets the protected texts.
        if (_BHB_STATUS.Inst.GetStep() == 1)
        {
            _timeDesc = Lang.Get("<color=#99FFFF>争夺中:</color> <color=#00CCFF>{0}</color>");
            _txtDesc.text = string.Format(Lang.Get("黑洞的护盾解除了！\n在此时占领它就能源源不断的为我们打造强大的武器。\n为了{0}，夺取胜利吧！"), Uinfo.Instance.Player.GetLeagueName());
        }
        else
        {
            _timeDesc = Lang.Get("<color=#99FFFF>保护中:</color> <color=#00CCFF>{0}</color>");
            _txtDesc.text = Lang.Get("黑洞无与伦比的强大引力不仅是一项自然奇观，也可以被用来锻造前所未有的强大武器。\n这份独一无二的财富自然也引来了无数觊觎的目光。\n护盾解除之时即是开战的时刻，在此之前，请做好万全的准备。");
            if (_inited < 1)
            {
                _txtTime.text = string.Format("<color=#99FFFF>{0}</color>", Lang.Get("正常"));
            }
        }
    }
    public void RefreshButtons()
    {
        // Every button is hidden first, so each call lays out the set from scratch for the current
        // phase and data.
        _activeBtns.Clear();

        _btnProceed.gameObject.SetActive(false);
        _btnQuit.gameObject.SetActive(false);
        _btnReward.gameObject.SetActive(false);
        _btnAttack.gameObject.SetActive(false);
        _btnProduce.gameObject.SetActive(false);

        // Contested phase: proceed goes in double slot 1, and once castle data is loaded, reward
        // goes in double slot 0.
        if (_BHB_STATUS.Inst.GetStep() == 1)
        {
            _btnProceed.gameObject.SetActive(true);
            _btnReward.gameObject.SetActive(_planetParams != null);
            _btnProceed.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[1];
            _btnReward.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[0];
        }
        else
        {
            _btnReward.gameObject.SetActive(true);
            _btnReward.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
            // With castle data, produce and reward share the double layout; an attack button
            // switches all three to the triple layout.
            if (_planetParams != null)
            {
                _btnProduce.gameObject.SetActive(true);
                _btnProduce.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[0];
                _btnReward.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[1];

                if (!_BHB_STATUS.Inst.GetInited())
                {
                    // Defense is highlighted when below its maximum, as with 800/1000, and plain
                    // at 1000/1000.
                    if (_planetParams.nowleft < _planetParams.allleft)
                    {
                        _txtDefense.text = string.Format("{0} <Color=#ff6600ff>{1}</Color>/{2}",
                        Lang.Get("天体防御值"),
                        _planetParams.nowleft, _planetParams.allleft);
                    }
                    else
                    {
                        _txtDefense.text = string.Format("{0} {1}/{2}",
                        Lang.Get("天体防御值"), _planetParams.nowleft, _planetParams.allleft);
                    }
                    // The join label is used when a battle already exists, and the declare-war
                    // label when the planet belongs to another league. Own-league planets without
                    // a battle get no attack button.
                    if (_planetInfo.HasAttaked())
                    {
                        _txtAttack.text = Lang.Get("参战");
                        _btnAttack.gameObject.SetActive(true);
                        _btnProduce.transform.localPosition = _PlanetPage.BUTTON_POSITION_TRIPLE[0];
                        _btnReward.transform.localPosition = _PlanetPage.BUTTON_POSITION_TRIPLE[1];
                        _btnAttack.transform.localPosition = _PlanetPage.BUTTON_POSITION_TRIPLE[2];
                    }
                    else if (_planetInfo.league_id != Uinfo.Instance.Player.Info.league_id)
                    {
                        _txtAttack.text = Lang.Get("宣战");
                        _btnAttack.gameObject.SetActive(true);
                        _btnProduce.transform.localPosition = _PlanetPage.BUTTON_POSITION_TRIPLE[0];
                        _btnReward.transform.localPosition = _PlanetPage.BUTTON_POSITION_TRIPLE[1];
                        _btnAttack.transform.localPosition = _PlanetPage.BUTTON_POSITION_TRIPLE[2];
                    }
                }
            }
        }
    }
    public override void Update()
    {
        // Once the target time passes, the text is no longer updated and keeps its last value.
        if (_leftTime >= TimeManager.ServerTimestamp)
        {
            _txtTime.text = string.Format(_timeDesc, WorldUtils.getLastTime_HMS(_leftTime));
        }
    }
}
