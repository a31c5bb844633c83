/*
 * Base for the UI attached to one world unit. InitUI must come first, since it sets the root that
 * GetPlanetUIObj parents pooled objects under. Subclasses override Load to build their widgets and
 * RefreshInfo to read the stored planet data. Create picks the subclass for a planet type,
 * SetButtonPosition lays out rows of buttons, and Store clears IsShowing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitPanel
{
    protected Transform root;

    protected ObjectGroup UI;

    protected _WorldUnit worldUnit;

    protected P_WorldUnitInfo _planetInfo;

    protected PlanetType _planetType;

    protected PlanetType _npcPlanetType;

    /// <summary>
    /// Subclasses check this before touching their UI; Store sets it false.
    /// </summary>
    public bool IsShowing;

    public void InitUI(ObjectGroup ui, _WorldUnit unit)
    {
        UI = ui;
        worldUnit = unit;
        root = UI.transform;
    }

    protected GameObject GetPlanetUIObj(string name)
    {
        return WorldObjPool.Inst.GetPlanetUIObj(name, root);
    }

    public virtual void Load()
    {
    }

    /// <summary>
    /// Overrides call this first so _planetInfo and the types are current before they use them.
    /// </summary>
    public virtual void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        _planetInfo = info;
        _planetType = planetType;
        _npcPlanetType = npcPlanetType;
    }

    /// <summary>
    /// The button shows only when atk_league is non-empty. For a DeadStar of the player's own
    /// league the sprite depends on help_reward: 0 picks "Icon/icon_159_01", anything else
    /// "Icon/icon_159".
    /// </summary>
    protected void CheckAttack(Button btn)
    {
        btn.gameObject.SetActive(!string.IsNullOrEmpty(_planetInfo.atk_league));
        if (string.IsNullOrEmpty(_planetInfo.atk_league))
        {
            return;
        }
        if (_planetInfo.GetPlanetType() == PlanetType.DeadStar && Singleton<PlayerInfo>.Instance.IsMyLeague(_planetInfo.league_id))
        {
            if (Singleton<PlayerInfo>.Instance.Info.help_reward == 0)
            {
                btn.image.sprite = JDResources.Load<Sprite>("Icon/icon_159_01");
            }
            else
            {
                btn.image.sprite = JDResources.Load<Sprite>("Icon/icon_159");
            }
        }
        else
        {
            btn.image.sprite = JDResources.Load<Sprite>("Icon/icon_159");
        }
    }

    /// <summary>
    /// Returns null for GREAT_WALL and for any type not listed, so callers can get no panel. NPC,
    /// FocusPlanet and StellarPoint go by npcPlanetType: NPC_Guard gets the mini join-battle panel,
    /// any other gets NPCUnitPanel.
    /// </summary>
    public static UnitPanel Create(PlanetType planetType, PlanetType npcPlanetType)
    {
        switch (planetType)
        {
            case PlanetType.GeneralM:
            case PlanetType.GNM:
            case PlanetType.SNM:
            case PlanetType.TNM:
                return new MStationPanel();
            case PlanetType.Act2108StarGate:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.Act2108Boss:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.Act2108CopyBase:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.Act2108Pirate:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.Act2108LegendPirate:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.Act2110Boss:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.ObsoleteResWell:
            case PlanetType.ObsoleteSpaceStation:
            case PlanetType.ObsoleteDepot:
                return new ObsoleteBaseUnitPanel();
            case PlanetType.WorldBossGrandServant:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.GREAT_WALL:
                return null;
            case PlanetType.CircularRuins:
                return new NPCUnitPanel();
            case PlanetType.NPC:
            case PlanetType.FocusPlanet:
            case PlanetType.StellarPoint:
                switch (npcPlanetType)
                {
                    case PlanetType.NPC_Huang:
                        return new NPCUnitPanel();
                    case PlanetType.NPC_Guard:
                        return new JoinBattleMiniUnitPanel();
                    default:
                        return new NPCUnitPanel();
                }
            case PlanetType.KrShip:
                return new KrShipUnitPanel();
            case PlanetType.PirateLegend:
                return new JoinBattleMiniUnitPanel();
            case PlanetType.Player:
                return new PlayerUnitPanel();
            case PlanetType.Res:
                return new ResUnitPanel();
            case PlanetType.Asteroid:
            case PlanetType.DeadStar:
            case PlanetType.Moon:
                return new PlayerUnitPanel();
            default:
                return null;
        }
    }

    /// <summary>
    /// The first pass counts non-null entries so positionFunc knows the total; the second gives
    /// them indices in array order, skipping nulls. Example: [A, null, B] gives total 2, A index 0,
    /// B index 1. An array that is empty or all null is left untouched.
    /// </summary>
    public static void SetButtonPosition(Button[] _btnList, System.Func<int, int, Vector3> positionFunc)
    {
        int activeCount = 0;
        int slotCount = _btnList.Length;
        for (int i = 0; i < slotCount; i++)
        {
            if (_btnList[i] != null)
            {
                activeCount++;
            }
        }
        if (activeCount == 0)
        {
            return;
        }
        int activeIndex = 0;
        for (int j = 0; j < slotCount; j++)
        {
            if (_btnList[j] != null)
            {
                _btnList[j].transform.localPosition = positionFunc(activeCount, activeIndex);
                activeIndex++;
            }
        }
    }

    public void Store()
    {
        IsShowing = false;
    }
}
