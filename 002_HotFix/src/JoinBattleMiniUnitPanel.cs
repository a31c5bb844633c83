/*
 * Places a join-battle button and a prison button above a planet and opens the join-battle dialog
 * when the player qualifies. Load looks both buttons up once and must run before RefreshInfo,
 * which uses them without null checks. RefreshInfo passes the join button to the inherited
 * CheckAttack, sets prison visibility itself, then lays the two buttons out. A click is routed by
 * planet type to one of four checks. Each check opens _D_JoinBattle for the current planet only
 * when its own condition holds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JoinBattleMiniUnitPanel : UnitPanel
{
    protected Button _btnJoinBattleMini;
    protected Button _btnPrison;

    public override void Load()
    {
        // The null guard lets Load run again without adding a second click listener.
        if (_btnJoinBattleMini == null)
        {
            _btnJoinBattleMini = GetPlanetUIObj("Button_UnderAttack").GetComponent<Button>();

            // Centred default; RefreshInfo moves it sideways when both buttons are visible.
            _btnJoinBattleMini.transform.localPosition = new Vector3(0f, 6f, 0f);
            _btnJoinBattleMini.onClick.AddListener(OnClick);
        }

        if (_btnPrison == null)
        {
            _btnPrison = GetPlanetUIObj("Button_Prison").GetComponent<Button>();

            _btnPrison.transform.localPosition = new Vector3(0f, 6f, 0f);
        }
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);

        CheckAttack(_btnJoinBattleMini);

        // The prison button shows only on a DeadStar planet whose prison_status equals
        // star_be_mining.
        _btnPrison.gameObject.SetActive(_planetInfo.GetPlanetType() == PlanetType.DeadStar && _planetInfo.prison_status == (int)mining_state.star_be_mining);
        // When both are visible, the prison goes to x = -6.5 and the join button to x = 6.5 so
        // they sit side by side; otherwise both return to x = 0.
        if (_btnPrison.gameObject.activeSelf && _btnJoinBattleMini.gameObject.activeSelf)
        {
            _btnPrison.transform.localPosition = new Vector3(-6.5f, 6f, 0f);
            _btnJoinBattleMini.transform.localPosition = new Vector3(6.5f, 6f, 0f);
        }
        else
        {
            _btnPrison.transform.localPosition = new Vector3(0f, 6f, 0f);
            _btnJoinBattleMini.transform.localPosition = new Vector3(0f, 6f, 0f);
        }
    }

    #region event

    /// <summary>
    /// Conditions are tested in order; a planet type matching none of them makes the click do
    /// nothing.
    /// </summary>
    protected virtual void OnClick()
    {    if (PlanetTypeID.IsSubBase(_planetType))
        {
            OnMoonClick();
        }
        else if(_planetType == PlanetType.PirateLegend || _planetType == PlanetType.WorldBossGrandServant)
        {
            OnPirateLegendClick();
        }
        else if(_planetType == PlanetType.NPC && _npcPlanetType == PlanetType.NPC_Guard)
        {
            OnGuardClick();
        }
        else if (_planetType == PlanetType.Act2108StarGate
            || _planetType == PlanetType.Act2108LegendPirate)
        {
            On2108ObsoleteStar();
        }
    }

    void OnGuardClick()
    {
        // Allowed when the planet belongs to the player's league or CheckAtkLeague accepts the
        // player's league_id against atk_league.
        if (Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id)
            || WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Uinfo.Instance.Player.Info.league_id))
        {
            JDDebug.Dump(_planetInfo, "");
            DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
        }
    }

    void OnMoonClick()
    {
        // Same as the guard check, plus the case where the planet's cqr_uid is the player's own
        // uid.
        if (_planetInfo.cqr_uid == User.Uid
            || Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id)
            || WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Uinfo.Instance.Player.Info.league_id))
        {
            DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
        }
    }

    void OnPirateLegendClick()
    {
        // Asynchronous: the dialog opens at most once, for the first war entry whose league
        // IsMyLeague accepts; the failure callback does nothing.
        WorldWar.GetPlanetWarInfoBase(_planetInfo.planet_id, warList =>
        {
            for (int i = 0; i < warList.Count; ++i)
            {
                var info = warList[i];
                if (Singleton<PlayerInfo>.Instance.IsMyLeague(info.league_id, true))
                {
                    DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
                    return;
                }
            }
        }, () => { } );
    }

    public void On2108ObsoleteStar()
    {
        // This variant compares the player's ustate, not the league id, with the planet's state
        // and its atk_league.
        if (_planetInfo.state == Uinfo.Instance.Player.Info.ustate
            || WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Uinfo.Instance.Player.Info.ustate))
        {
            JDDebug.Dump(_planetInfo, "");
            DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
        }
    }

    #endregion
}
