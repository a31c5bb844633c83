/*
 * Dialog shown for a unit on the world map. It fills a league header, then picks one of sixteen
 * page handlers from the unit's type and, for some types, from its owner, league or ai_npc_type,
 * and shows the unit on that page. InitRef attaches and initialises each page on its named child
 * object, and OnCreate forwards creation to most of them. Both OnShow overloads close every page
 * before SelectPage opens a new one, and the chosen page is kept in _showPage so DoClose can close
 * it along with the dialog. Some types only show an alert and close the dialog, and two are shown
 * by their page without being stored in _showPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_Star : Dialog
{
    private GameObject _leagueInfo;
    private _StateFlag _leagueLogo;
    private Text _txtLeagueName;

    private _PlnDlg_me _PD_me;
    private _PlnDlg_Friend _PD_friend;
    private _PlnDlg_Enemy _PD_enemy;
    private _PlnDlg_pirate _PD_monst_pirate;
    private _PlnDlg_pirateLegend _PD_legend_pirate;
    private _PlnDlg_Npc_friend _PD_npc_friend;
    private _PlnDlg_Npc_enemy _PD_npc_enemy;
    private _PlnDlg_landType601 _PD_landType601;
    private _PlnDlg_pirateGrandServant _PD_grandServant;
    private _PlnDlg_WormHole _PD_worm_hole;
    private _PlnDlg_UrgentTaskMonster _PD_urgentTask_monster;
    private _PlnDlg_nebula _PD_Nebula;

    private _PlnDlg_2108Obsolete _PlnDlg_Obsolete;
    private _PlnDlg_StarGate _PlnDlg_StarGate;
    private _PlnDlg_2108Pirate _PD_2108_Pirate;
    private _PlnDlg_CopyBase _PD_Copy_Base;
    
    /// <summary>
    /// Page picked by the last SelectPage. It is null until SelectPage has run once, and keeps the
    /// _PD_me default for the types handled by an early return.
    /// </summary>
    private _PlanetPage _showPage;

    /// <summary>
    /// Unit being shown; OnShow sets it before SelectPage reads it.
    /// </summary>
    private P_WorldUnitInfo _planetInfo;

    protected override void InitRef()
    {
        // Most pages are added as behaviours on the child objects found through cuh, then given
        // that object and this dialog through Init.
        _PD_me = cuh.Get<Transform>("_PD_me").gameObject.AddBehaviour<_PlnDlg_me>();
        _PD_friend = cuh.Get<Transform>("_PD_friend").gameObject.AddBehaviour<_PlnDlg_Friend>();
        _PD_enemy = cuh.Get<Transform>("_PD_enemy").gameObject.AddBehaviour<_PlnDlg_Enemy>();
        _PD_monst_pirate = cuh.Get<Transform>("_PD_monst_pirate").gameObject.AddBehaviour<_PlnDlg_pirate>();
        _PD_legend_pirate = cuh.Get<Transform>("_PD_PirateLegend").gameObject.AddBehaviour<_PlnDlg_pirateLegend>();
        _PD_npc_friend = cuh.Get<Transform>("_PD_npc_friend").gameObject.AddBehaviour<_PlnDlg_Npc_friend>();
        _PD_npc_enemy = cuh.Get<Transform>("_PD_npc_enemy").gameObject.AddBehaviour<_PlnDlg_Npc_enemy>();
        _PD_grandServant = cuh.Get<Transform>("_PD_PirateGrandServant").gameObject.AddBehaviour<_PlnDlg_pirateGrandServant>();
        // The nebula page is created here, but its Init runs further down, after the worm hole
        // page.
        _PD_Nebula = cuh.Get<Transform>("_PD_Nebula").gameObject.AddBehaviour<_PlnDlg_nebula>();

        _PD_me.Init(cuh.Get<Transform>("_PD_me").gameObject, this);
        _PD_friend.Init(cuh.Get<Transform>("_PD_friend").gameObject, this);
        _PD_enemy.Init(cuh.Get<Transform>("_PD_enemy").gameObject, this);
        _PD_monst_pirate.Init(cuh.Get<Transform>("_PD_monst_pirate").gameObject, this);
        _PD_legend_pirate.Init(cuh.Get<Transform>("_PD_PirateLegend").gameObject, this);
        _PD_npc_friend.Init(cuh.Get<Transform>("_PD_npc_friend").gameObject, this);
        _PD_npc_enemy.Init(cuh.Get<Transform>("_PD_npc_enemy").gameObject, this);
        _PD_grandServant.Init(cuh.Get<Transform>("_PD_PirateGrandServant").gameObject, this);

        _PD_urgentTask_monster = cuh.Get<Transform>("_PD_monst_urgentTask").gameObject.AddBehaviour<_PlnDlg_UrgentTaskMonster>();
        _PD_urgentTask_monster.Init(cuh.Get<Transform>("_PD_monst_urgentTask").gameObject, this);

        // The landType601 page is a plain object rather than a behaviour and is set up through
        // InitRef with an ObjectGroup. It gets no OnCreate call below.
        _PD_landType601 = new _PlnDlg_landType601();
        _PD_landType601.InitRef(cuh.Get<ObjectGroup>("_PD_landType601"), this);

        _PD_worm_hole = cuh.Get<Transform>("_PD_WormHole").gameObject.AddBehaviour<_PlnDlg_WormHole>();
        _PD_worm_hole.Init(cuh.Get<Transform>("_PD_WormHole").gameObject, this);

        _PD_Nebula.Init(cuh.Get<Transform>("_PD_Nebula").gameObject, this);

        _PlnDlg_Obsolete = cuh.Get<Transform>("_PD_2108Obsolete").gameObject.AddBehaviour<_PlnDlg_2108Obsolete>();
        _PlnDlg_StarGate = cuh.Get<Transform>("_PD_StarGate").gameObject.AddBehaviour<_PlnDlg_StarGate>();
        _PD_2108_Pirate = cuh.Get<Transform>("_PD_2108PirateLegend").gameObject.AddBehaviour<_PlnDlg_2108Pirate>();
        _PD_Copy_Base = cuh.Get<Transform>("_PD_CopyBase").gameObject.AddBehaviour<_PlnDlg_CopyBase>();
        
        _PlnDlg_StarGate.Init(cuh.Get<Transform>("_PD_StarGate").gameObject, this);
        _PlnDlg_Obsolete.Init(cuh.Get<Transform>("_PD_2108Obsolete").gameObject, this);
        _PD_2108_Pirate.Init(cuh.Get<Transform>("_PD_2108PirateLegend").gameObject, this);
        _PD_Copy_Base.Init(cuh.Get<Transform>("_PD_CopyBase").gameObject, this);
        
        // League header: _StateFlag draws the logo inside _leagueInfo, and _txtLeagueName holds
        // the tag.
        _leagueInfo = cuh.Get<GameObject>("_leagueInfo");
        _leagueLogo = new _StateFlag(_leagueInfo.transform);
        _txtLeagueName = cuh.Get<Text>("_txtLeagueName");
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
        // Forwards creation to the pages that have an OnCreate step; the worm hole and landType601
        // pages are not called here.
        _PD_me.OnCreate();
        _PD_friend.OnCreate();
        _PD_enemy.OnCreate();
        _PD_monst_pirate.OnCreate();
        _PD_legend_pirate.OnCreate();
        _PD_npc_friend.OnCreate();
        _PD_npc_enemy.OnCreate();
        _PD_grandServant.OnCreate();
        _PD_urgentTask_monster.OnCreate();
        _PD_Nebula.OnCreate();
        _PlnDlg_Obsolete.OnCreate();
        _PlnDlg_StarGate.OnCreate();
        _PD_2108_Pirate.OnCreate();
        _PD_Copy_Base.OnCreate();
    }
    
    /// <summary>
    /// Closes the current page first, then this dialog. It needs a prior OnShow, because _showPage
    /// is null until SelectPage has assigned it.
    /// </summary>
    public void DoClose()
    {
        _showPage.OnClose();
        Close();
    }

    /// <summary>
    /// Sets the league header, then maps the unit's land type to a page and shows it. Types that
    /// raise an alert close the dialog instead.
    /// </summary>
    public void SelectPage(bool isShowDefense)
    {
        PlanetType planetType = _planetInfo.GetPlanetType();
        // The league header is hidden for legendary pirates and wormholes and shown for every
        // other type.
        if (planetType == PlanetType.PirateLegend || planetType == PlanetType.WormHole)
        {
            _leagueInfo.SetActive(false);
        }
        else
        {
            _leagueInfo.SetActive(true);
            _leagueLogo.SetState(_planetInfo.league_id, false, default(Color), 22);
            // League ids 0 and 1 leave the tag empty; any other id shows the league name in
            // brackets, for example [Nova] for a league named Nova.
            if (_planetInfo.league_id == 1 || _planetInfo.league_id == 0)
                _txtLeagueName.text = "";
            else
                _txtLeagueName.text = string.Format("[{0}]", _planetInfo.League.name);
        }

        _showPage = null;
        // _PD_me is the default page, and it stays in place for the types that return early below.
        _showPage = _PD_me;
        JDDebug.Dump(_planetInfo ,"SelectPage" + PlanetTypeID.GetPlanetType(_planetInfo.land_type));
        switch (PlanetTypeID.GetPlanetType(_planetInfo.land_type))
        {
            case PlanetType.Player:
            case PlanetType.Asteroid:
            case PlanetType.DeadStar:
            case PlanetType.Moon:
                // Player-held bodies: the player's own unit opens the owner page and a league
                // ally's opens the friend page. Others split on ai_npc_type, where 5 opens the
                // pirate page and any other value opens the enemy page.
                if (_planetInfo.cqr_uid == User.Uid)
                {
                    _showPage = _PD_me;
                }
                else if (Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id))
                {
                    _showPage = _PD_friend;
                }
                else
                {
                    if (_planetInfo.ai_npc_type == 5)
                    {
                        _showPage = _PD_monst_pirate;
                    }
                    else
                    {
                        _showPage = _PD_enemy;
                    }
                }
                break;
            case PlanetType.NPC:
                // NPC units with league id 0 are treated as hostile, the same as those held by
                // another league.
                if (_planetInfo.league_id != 0)
                {
                    if (Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id))
                        _showPage = _PD_npc_friend;
                    else
                    {
                        _showPage = _PD_npc_enemy;
                    }
                }
                else
                {
                    _showPage = _PD_npc_enemy;
                }
                break;
            case PlanetType.PirateLegend:
                _showPage = _PD_legend_pirate;
                break;
            // Many monster and pirate kinds share the general pirate page, which is given the unit
            // info like any other page.
            case PlanetType.Pirate:
            case PlanetType.CargoPirate:
            case PlanetType.StrangePowerPirate:
            case PlanetType.JumpPirate:
            case PlanetType.WanderPirate:
            case PlanetType.WanderRobot:
                _showPage = _PD_monst_pirate;
                break;
            case PlanetType.RebelRobot:
            case PlanetType.RebelCloned:
            case PlanetType.RebelAutonomousMech:
                _showPage = _PD_monst_pirate;
                break;
            case PlanetType.TransportBoat:
                _showPage = _PD_monst_pirate;
                break;
            case PlanetType.HolidayPirates:
                _showPage = _PD_monst_pirate;
                break;
            // Shows an alert and closes without showing any page; the return skips the OnShow at
            // the end.
            case PlanetType.GREAT_WALL:
                Alert.Ok(Lang.Get("失落的上古文明修建的星际遗迹，阻断了所有已知的太空航行科技，只能从别处寻找突破口"));
                Close();
                return;
				
			case PlanetType.WorldBossWeakServant:
			case PlanetType.WorldBossNormalServant:
				
				_showPage = _PD_monst_pirate;
				break;
				
			case PlanetType.WorldBossGrandServant:
				_showPage = _PD_grandServant;
				break;
				
			case PlanetType.LAND_TYPE_USER_SPACE:
				// This page is shown directly and the method returns, so _showPage stays _PD_me
				// and the final OnShow is skipped; the wormhole case below works the same way.
				_PD_landType601.Show(_planetInfo);
				return;
			
			case PlanetType.WormHole:
				_PD_worm_hole.OnShow(_planetInfo);
				return;
				
			case PlanetType.UrgentTaskMonster:
				_showPage = _PD_urgentTask_monster;
					break;
            case PlanetType.LimitTimeLocation:
                _showPage = _PD_Nebula;
                break;
            case PlanetType.ObsoleteResWell:
            case PlanetType.ObsoleteDepot:
            case PlanetType.ObsoleteSpaceStation:
            case PlanetType.Act2108ModulePack:
                _showPage = _PlnDlg_Obsolete;
                break;
            case PlanetType.Act2108StarGate:
            case PlanetType.CircularRuins:
                _showPage = _PlnDlg_StarGate;
                break;
            case PlanetType.Act2108Pirate:
            case PlanetType.Act2108LegendPirate:
                _showPage = _PD_2108_Pirate;
                break;
            case PlanetType.Act2108CopyBase:
                _showPage = _PD_Copy_Base;
                break;
            case PlanetType.StarSpawn:
                _showPage = _PD_monst_pirate;
                break;
            // Types not listed get a generic alert, and the dialog closes.
            default:
                Alert.Ok(Lang.Get("未知属性天体，暂无相关信息"));
                Close();
                return;
        }

        // Only reached by the cases that break out of the switch.
        _showPage.OnShow(_planetInfo);
    }

    /// <summary>
    /// Closes all sixteen pages, so a page left open for an earlier unit is hidden before the next
    /// one is chosen.
    /// </summary>
    private void CloseAll()
    {
        _PD_me.OnClose();
        _PD_friend.OnClose();
        _PD_enemy.OnClose();
        _PD_monst_pirate.OnClose();
        _PD_legend_pirate.OnClose();
        _PD_npc_enemy.OnClose();
        _PD_npc_friend.OnClose();
        _PD_landType601.OnClose();
        _PD_grandServant.OnClose();
        _PD_worm_hole.OnClose();
        _PD_Nebula.OnClose();
        _PlnDlg_Obsolete.OnClose();
        _PlnDlg_StarGate.OnClose();
        _PD_2108_Pirate.OnClose();
        _PD_Copy_Base.OnClose();
        _PD_urgentTask_monster.OnClose();
    }

    /// <summary>
    /// Both overloads close every page, store the unit and call SelectPage; they differ only in the
    /// dump label and the flag passed on.
    /// </summary>
    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        CloseAll();
        JDDebug.Dump(planetInfo, "");
        _planetInfo = planetInfo;

        SelectPage(false);
    }

    public void OnShow(P_WorldUnitInfo planetInfo, bool isShowDefense)
    {
        CloseAll();
        JDDebug.Dump(planetInfo, "_D_Top_Star.OnShow");
        _planetInfo = planetInfo;

        SelectPage(isShowDefense);
    }


    /// <summary>
    /// Hides the given button.
    /// </summary>
    public void InitCollectButton(Button btn)
    {
        btn.gameObject.SetActive(false);
    }

}
