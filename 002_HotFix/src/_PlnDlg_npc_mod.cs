/*
 * Shared planet page for NPC-held planets. It loads castle details from the world data, fills in
 * defense, ownership and reset-timer text, and ticks that timer every frame through IUpdate.
 * SetFunction starts the load via UpdatePlanetInfo, which clears old state and, in the reply,
 * stores the params and calls the virtual RefreshUI so subclasses redraw with fresh data. Until
 * that reply arrives _planetParams is null, which the harvest handler checks before acting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _PlnDlg_npc_mod : _PlanetPage, IUpdate
{
    public Button _btnHarvest;

    /// <summary>
    /// Default position of the info root, restored on every load.
    /// </summary>
    private static Vector3 _infoRootLocalPos = new Vector3(0, 35, 0);
    public P_NpcPlanetParams _planetParams = new P_NpcPlanetParams();
    private Text _text_Def;
    private Text _txtDevelopStep;
    private Text _textDevelopProgress;
    private GameObject _objDevelopFinish;
    private Text _txtState;
    private Text _txtOwnTime;
    private Text _refreshTime;
    private Transform _infoRoot;
    /// <summary>
    /// Server timestamp at which the planet resets; any value of 0 or less means no countdown is
    /// drawn.
    /// </summary>
    private long _refreshTs = -1;
    private long _endTs = -1;
    private string _owner = "";

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);

        _text_Def = UI.Get<Text>("_text_Def");
        _textDevelopProgress = UI.Get<Text>("_text_BuildProgress");
        _btnHarvest = UI.Get<Button>("_btnHarvest");

        _txtState = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txtState");
        _txtOwnTime = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txtOwnTime");
        _refreshTime = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txtRefresh");
        _infoRoot = UI.Get<ObjectGroup>("_infoMod").Get<Transform>("_infoRoot");

        _txtDevelopStep = UI.Get<ObjectGroup>("_infoMod").Get<Text>("_txtBuildStep");
        _objDevelopFinish = UI.Get<GameObject>("TextBuildFinish");
        _objDevelopFinish.SetActive(false);

        _txtDevelopStep.gameObject.SetActive(false);
        _textDevelopProgress.gameObject.SetActive(false);
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        if (_btnHarvest != null)
        {
            _btnHarvest.onClick.AddListener(
                delegate ()
                {
                    if (_planetParams != null)
                    {
                        var ustate = Uinfo.Instance.Player.Info.ustate;
                        var curPlanetInfo = GetPlanetInfo();
                        // Both branches open the harvest dialog with the current planet info and
                        // the loaded params, then close this page.
                        if (curPlanetInfo.league_id > 0 && ustate == curPlanetInfo.league_id && 
                            PlanetTypeID.GetNpcPlanetType_Detail(curPlanetInfo.land_type, curPlanetInfo.land_lv) == PlanetType.NPC_Du 
                            && WorldPosition.GetPlayerAreaIndex() == WorldConfig.CENTER_AREA_INDEX)
                        {
                            DialogManager.Show<_D_Top_Planet_Harvest>().OnShow(curPlanetInfo, _planetParams);
                        }
                        else
                        {
                            DialogManager.Show<_D_Top_Planet_Harvest>().OnShow(GetPlanetInfo(), _planetParams);
                        }
                        Close();
                    }
                }
            );
        }
    }

    /// <summary>
    /// Reads _planetParams without a null check, so it must run after UpdatePlanetInfo's reply has
    /// stored them.
    /// </summary>
    public virtual void RefreshUI()
    {
        JDDebug.Dump(_planetParams, "");

        // Defense shows in orange while damaged (nowleft below allleft) and in green once full.
        if (_planetParams.nowleft < _planetParams.allleft)
        {
            _text_Def.text = string.Format("{0} <Color=#ff6600ff>{1}</Color>/{2}", Lang.Get("天体防御值"), GLobal.NumFormat(_planetParams.nowleft), GLobal.NumFormat(_planetParams.allleft));
        }
        else
        {
            _text_Def.text = string.Format("{0} <Color=#00FF33FF>{1}</Color>/{2}", Lang.Get("天体防御值"), GLobal.NumFormat(_planetParams.nowleft), GLobal.NumFormat(_planetParams.allleft));
        }

        _refreshTime?.gameObject.SetActive(false);
        // The reset countdown shows only for planets that are not NPC_Du, have a nonzero state and
        // have a positive reset timestamp.
        if (PlanetTypeID.GetNpcPlanetType_Detail(_planetParams.land_type, _planetParams.land_lv) != PlanetType.NPC_Du && GetPlanetInfo().state != 0)
        {
            _refreshTs = _planetParams.reset_cqr_ts;
            if (_refreshTs > 0)
                _refreshTime?.gameObject.SetActive(true);
        }
        _txtState.text = _owner;
    }

    public void UpdatePlanetInfo()
    {
        _endTs = -1;
        _refreshTs = -1;
        _txtOwnTime.gameObject.SetActive(false);
        _infoRoot.transform.localPosition = _infoRootLocalPos;
        // Cleared so the harvest handler can see that a load is pending; the reply sets it again.
        _planetParams = null;
        WorldInfo.Inst.GetCastleInfo(GetPlanetInfo(), data =>
        {
            _planetParams = data;
            if (_btnHarvest != null)
            {
                _btnHarvest.gameObject.SetActive(true);
            }
            // A cqr_uid above 10 labels the owner with the planet name; otherwise the owner is the
            // league name for the planet's state.
            if (GetPlanetInfo().cqr_uid > 10)
            {
                _owner = string.Format(Lang.Get("所属: {0}"), GetPlanetInfo().planet_name);
            }
            else
            {
                _owner = string.Format(Lang.Get("所属: {0}"), Singleton<ServerLeagueList>.Instance.GetLeagueName(GetPlanetInfo().state));
            }
            // RefreshUI is virtual, so a subclass override runs here before the detail panel and
            // info UI are shown.
            RefreshUI();
            ShowDetail(true);
            RefreshInfoUI();
        });
    }

    public override void SetFunction()
    {
        UpdatePlanetInfo();
    }

    public void ShowLeftTime()
    {
        if (_endTs > 0)
        {
            _txtOwnTime.text = string.Format(Lang.Get("任期: {0}"), WorldUtils.getLastTime_DHMS(_endTs));
        }
        if (_refreshTs > 0)
        {
            // Seconds left until reset, split into days, hours and minutes. For example, 90061
            // seconds shows 1 day, 1 hour and 1 minute.
            var left = _refreshTs - TimeManager.ServerTimestamp;
            TimeSpan _t = new TimeSpan(0, 0, (int)left);
            _refreshTime.text = string.Format(Lang.Get("{0}天{1}时{2}分后星球重新被海盗占领"), _t.Days, _t.Hours, _t.Minutes);
        }
    }

    public virtual void UpdatePerFrame()
    {
        ShowLeftTime();
    }

    /// <summary>
    /// Forwards the IUpdate tick to the virtual UpdatePerFrame, which redraws the timers.
    /// </summary>
    public void Update()
    {
        UpdatePerFrame();
    }
}

/// <summary>
/// Serializable record of a player's name and office level.
/// </summary>
[Serializable]
public class ElecPlayer
{
    public string uname;
    public int uoffice_lv;
}
