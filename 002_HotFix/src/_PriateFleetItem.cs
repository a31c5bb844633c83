/*
 * A list item that draws three fleet slots, either for one base's teams or for the star travel
 * fleets, and lets the player pick base teams into a selection kept by _D_SetPirateFleet. OnCreate
 * binds parallel per-slot arrays and subscribes Refresh to FleetOrderChange. OnRefresh(BaseType,
 * FleetOrderType) stores the base, sets the title icon and calls Refresh, which fills slots
 * through SetInfo from ShipYardInfo. OnRefresh(FleetOrderType) draws star travel fleets from
 * StarTravelInfo and strips the pick handlers. A filled slot is styled after its highest-quality
 * ship; an empty one shows a placeholder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 海盗出战舰队
/// </summary>
public class _PriateFleetItem : ListItem
{

    private GameObject _iconBase;
    private GameObject _iconDead;
    private GameObject _iconMoon;
    private GameObject _iconPlanet;

    private Text _txtBaseName;

    /// <summary>
    /// Parallel arrays in which index 0..2 matches Content/01..03. Each slot has an empty view
    /// (null), a ship view (ship) and a selection overlay (Select) whose text shows the pick order.
    /// </summary>
    private GameObject[] _objNull;
    private GameObject[] _objShip;
    private GameObject[] _objSelect;

    private Text[] _txtFleetName;
    /// <summary>
    /// _btnChoose sits on the ship view, _btnChoose2 on the empty view and _btnCancel on the
    /// overlay, so every visible state of a slot has a clickable target.
    /// </summary>
    private Button[] _btnDetail;
    private Button[] _btnChoose;
    private Button[] _btnChoose2;
    private Button[] _btnCancel;
    private Text[] _txtNumber;
    private Image[] _imgBg;
    private Image[] _imgModel;  //船模型
    private GameObject[] _objFullGameObjects;


    /// <summary>
    /// _baseType is set only by the base overload of OnRefresh. Refresh, including runs triggered
    /// by FleetOrderChange, draws the teams of that stored base.
    /// </summary>
    private BaseType _baseType;
    private FleetOrderType _type;

    public override void OnCreate()
    {
        _iconBase = transform.Find<Image>("Title/IconBase"    ,true).gameObject;
        _iconDead = transform.Find<Image>("Title/IconDead"    ,true).gameObject;
        _iconMoon = transform.Find<Image>("Title/IconMoon"    ,true).gameObject;
        _iconPlanet = transform.Find<Image>("Title/IconPlanet",true).gameObject;

        _txtBaseName = transform.Find<JDText>("Title/Text", true);

        _objNull = new[]
        {
            transform.Find("Scroll View/Viewport/Content/01/null")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/02/null")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/03/null")         .gameObject
        };

        _objShip = new[]
        {
            transform.Find("Scroll View/Viewport/Content/01/ship")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/02/ship")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/03/ship")         .gameObject,
        };

        _objSelect = new[]
        {
            transform.Find("Scroll View/Viewport/Content/01/Select")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/02/Select")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/03/Select")         .gameObject,
        };
        
        _objFullGameObjects = new[]
        {
            transform.Find("Scroll View/Viewport/Content/01")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/02")         .gameObject,
            transform.Find("Scroll View/Viewport/Content/03")         .gameObject,
        };


        _txtNumber = new[]
        {
            transform.Find<JDText>("Scroll View/Viewport/Content/01/Select/Text" ,true),
            transform.Find<JDText>("Scroll View/Viewport/Content/02/Select/Text" ,true),
            transform.Find<JDText>("Scroll View/Viewport/Content/03/Select/Text" ,true),
        };

        _txtFleetName = new[]
        {
            transform.Find<JDText>("Scroll View/Viewport/Content/01/ship/_txtName", true),
            transform.Find<JDText>("Scroll View/Viewport/Content/02/ship/_txtName", true),
            transform.Find<JDText>("Scroll View/Viewport/Content/03/ship/_txtName", true),
        };

        _btnDetail = new[]
        {
            transform.Find<Button>("Scroll View/Viewport/Content/01/Button"      ,true),
            transform.Find<Button>("Scroll View/Viewport/Content/02/Button"      ,true),
            transform.Find<Button>("Scroll View/Viewport/Content/03/Button"      ,true),
        };

        _btnChoose = new[]
        {
            transform.Find<Button>("Scroll View/Viewport/Content/01/ship",true),
            transform.Find<Button>("Scroll View/Viewport/Content/02/ship",true),
            transform.Find<Button>("Scroll View/Viewport/Content/03/ship",true),
        };
        _btnChoose2 = new[]
        {
            transform.Find<Button>("Scroll View/Viewport/Content/01/null"      ,true),
            transform.Find<Button>("Scroll View/Viewport/Content/02/null"      ,true),
            transform.Find<Button>("Scroll View/Viewport/Content/03/null"      ,true),
        };

        _btnCancel = new[]
        {
            transform.Find<Button>("Scroll View/Viewport/Content/01/Select",true),
            transform.Find<Button>("Scroll View/Viewport/Content/02/Select",true),
            transform.Find<Button>("Scroll View/Viewport/Content/03/Select",true),
        };

        _imgBg = new[]
        {
            transform.Find<Image>("Scroll View/Viewport/Content/01/ship/_imgBg"     , true),
            transform.Find<Image>("Scroll View/Viewport/Content/02/ship/_imgBg"     , true),
            transform.Find<Image>("Scroll View/Viewport/Content/03/ship/_imgBg"     , true),
        };
        _imgModel = new[]
        {
            transform.Find<Image>("Scroll View/Viewport/Content/01/ship/_iconShip"     , true),
            transform.Find<Image>("Scroll View/Viewport/Content/02/ship/_iconShip"     , true),
            transform.Find<Image>("Scroll View/Viewport/Content/03/ship/_iconShip"     , true),
        };
        
        // After this subscription, each FleetOrderChange redraws the item from the stored
        // _baseType.
        InitEvent();
    }

    private void InitEvent()
    {
        EventCenter.Instance.FleetOrderChange.AddListener(Refresh);
    }

    private void SetInfo(int i, P_ShipTeamInfo team)
    {
        // A null team marks an empty slot. teamId becomes 0 and ships stays null, and both the
        // branch below and the click handlers test for that.
        var teamId = team == null ? 0 : team.team_id;
        var ships = team == null ? null : Singleton<ShipYardInfo>.Instance.GetShipsByTeam(teamId);
        if (ships == null || ships.Count == 0)
        {
            _objFullGameObjects[i].SetActive(true);
            _objSelect[i].SetActive(false);
            _objNull[i].SetActive(true);
            _objShip[i].SetActive(false);
        }
        else
        {
            _objFullGameObjects[i].SetActive(true);
            _objSelect[i].SetActive(false);
            _objNull[i].SetActive(false);
            _objShip[i].SetActive(true);

            // Only a strictly greater qua replaces the current pick, so ties keep the earliest
            // ship. For example, quas [2,4,4] pick index 1.
            var maxQualityShip = ships[0];
            for (int j = 0; j < ships.Count; j++)
            {
                var ship = ships[j];
                if (ship.qua > maxQualityShip.qua) maxQualityShip = ship;
            }

            var name = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
            _txtFleetName[i].text = name;

            _txtFleetName[i].color = _ColorConfig.GetQuaColor(maxQualityShip.qua);
            _imgBg[i]     .color = _ColorConfig.GetLightQuaColorHSV(maxQualityShip.qua);
            _imgModel[i]  .sprite = Cfg.Ship.GetShipIcon(maxQualityShip.ship_id);
        }

        // The handler captures ships and teamId from this draw, so a tap acts on the data of the
        // most recent SetInfo for this slot.
        _btnDetail[i].onClick.SetListener(() =>
        {
            if (ships == null || ships.Count == 0)
            {
                MessageManager.Show(Lang.Get("暂无战舰"));
                return;
            }

            var teamName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
            DialogManager.Show<_D_ShipTeamPropertyTip>().OnShow(ships, teamName);
        });

        // The overlay was hidden above and is re-shown only if this team is in the cached
        // selection. The number is its 1-based position, so a team at CacheIds[1] shows 2.
        var cacheIds = _D_SetPirateFleet.Instance.CacheIds;
        if (cacheIds != null && cacheIds.Count > 0)
        {
            for (int j = 0; j < cacheIds.Count; j++)
            {
                var tempId = cacheIds[j];
                if (tempId != teamId) continue;
                _objSelect[i].SetActive(true);
                _txtNumber[i].text = (j + 1).ToString();
                break;
            }
        }
        
        // Choose, choose-on-empty and cancel all pass the same teamId to CheckFleetsCorrectness,
        // which decides whether to add or remove it. Taps on a slot with no team are ignored.
        _btnChoose[i].onClick.SetListener(() =>
        {
            if (team == null) return;
            _D_SetPirateFleet.Instance.CheckFleetsCorrectness(teamId);
        });
        _btnChoose2[i].onClick.SetListener(() =>
        {
            if (team == null) return;
            _D_SetPirateFleet.Instance.CheckFleetsCorrectness(teamId);
        });

        _btnCancel[i].onClick.SetListener(() =>
        {
            if (team == null) return;
            _D_SetPirateFleet.Instance.CheckFleetsCorrectness(teamId);
        });
    }

    private void Refresh()
    {
        _txtBaseName.text = string.Format("{0}{1}", GameText.GetBaseName(_baseType), Lang.Get("舰队"));

        // Teams are looked up by the base position converted from _baseType.
        var infos = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(_baseType));

        var max = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(_baseType);

        // Draws min(infos.Count, max) slots. For example, 2 teams and a max of 3 fill slots 0 and
        // 1.
        for (int i = 0; i < infos.Count && i < max; i++)
        {
            var info = infos[i];
            SetInfo(i, info);
        }

        // Starts after the last drawn slot, so every slot at or beyond max is hidden
        // even when infos holds more teams than the cap.
        for (int i = Mathf.Min(infos.Count, max); i < 3; i++)
        {
            // A slot below max with no team shows the empty placeholder. For example, 1 team and a
            // max of 2 leave slot 1 empty and slot 2 hidden.
            if (i < max)
            {
                SetInfo(i, null);
            }
            else
            {
                _objFullGameObjects[i].SetActive(false);
            }
        }
    }

    public void OnRefresh(BaseType baseType, FleetOrderType type)
    {
        _baseType = baseType;
        _type = type;
        // Moon1 shows the planet icon. A BaseType outside these four cases leaves the icons as
        // they were.
        switch (baseType)
        {
            case BaseType.MainBase:
                _iconBase.SetActive(true);
                _iconDead.SetActive(false);
                _iconMoon.SetActive(false);
                _iconPlanet.SetActive(false);
                break;
            case BaseType.DeadStar:
                _iconBase.SetActive(false);
                _iconDead.SetActive(true);
                _iconMoon.SetActive(false);
                _iconPlanet.SetActive(false);
                break;
            case BaseType.Moon2:
                _iconBase.SetActive(false);
                _iconDead.SetActive(false);
                _iconMoon.SetActive(true);
                _iconPlanet.SetActive(false);
                break;
            case BaseType.Moon1:
                _iconBase.SetActive(false);
                _iconDead.SetActive(false);
                _iconMoon.SetActive(false);
                _iconPlanet.SetActive(true);
                break;
        }
        Refresh();
    }

    /// <summary>
    /// The star travel variant ignores _baseType and never shows selection overlays. It reads ids
    /// and ships from StarTravelInfo but team names from ShipYardInfo.
    /// </summary>
    public void OnRefresh(FleetOrderType type)
    {
        _type = type;

        _iconBase.SetActive(false);
        _iconDead.SetActive(false);
        _iconMoon.SetActive(false);
        _iconPlanet.SetActive(false);

        _txtBaseName.text = Lang.Get("星海遨游舰队");

        List<int> ids = Singleton<StarTravelInfo>.Instance.FleetIds;

        // Each id fills the slot at its own index, and the slot arrays hold three entries.
        for (int i = 0; i < ids.Count; i++)
        {
            var teamId = ids[i];

            var ships = Singleton<StarTravelInfo>.Instance.GetShipInfoByTeamId(teamId);
            if (ships == null || ships.Count == 0)
            {
                _objFullGameObjects[i].SetActive(true);
                _objSelect[i].SetActive(false);
                _objNull[i].SetActive(true);
                _objShip[i].SetActive(false);
            }
            else
            {
                _objFullGameObjects[i].SetActive(true);
                _objSelect[i].SetActive(false);
                _objNull[i].SetActive(false);
                _objShip[i].SetActive(true);

                var maxQualityShip = ships[0];
                for (int j = 0; j < ships.Count; j++)
                {
                    var ship = ships[j];
                    if (ship.qua > maxQualityShip.qua) maxQualityShip = ship;
                }

                var name = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
                _txtFleetName[i].text = name;

                _txtFleetName[i].color = _ColorConfig.GetQuaColor(maxQualityShip.qua);
                _imgBg[i]     .color = _ColorConfig.GetLightQuaColorHSV(maxQualityShip.qua);
                _imgModel[i]  .sprite = Cfg.Ship.GetShipIcon(maxQualityShip.ship_id);
            }

            _btnDetail[i].onClick.SetListener(() =>
            {
                if (ships == null || ships.Count == 0)
                {
                    MessageManager.Show(Lang.Get("暂无战舰"));
                    return;
                }

                var teamName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
                // Star travel ships go to OnShowStarTravel, not OnShow as used by the base slots.
                DialogManager.Show<_D_ShipTeamPropertyTip>().OnShowStarTravel(ships, teamName);
            });
            
            // Pick and cancel handlers are removed, so star travel slots cannot change the pirate
            // fleet selection.
            _btnChoose[i].onClick.RemoveAllListeners();
            _btnChoose2[i].onClick.RemoveAllListeners();
            _btnCancel[i].onClick.RemoveAllListeners();
        }

        // Slots beyond the ids stay visible as empty placeholders, unlike Refresh, which hides
        // slots past the cap. For example, 1 id leaves slots 1 and 2 empty, and their detail
        // button shows only the no-ship message.
        for (int i = ids.Count; i < 3; ++i)
        {
            _objFullGameObjects[i].SetActive(true);
            _objSelect[i].SetActive(false);
            _objNull[i].SetActive(true);
            _objShip[i].SetActive(false);

            _btnDetail[i].onClick.SetListener(() => MessageManager.Show(Lang.Get("暂无战舰")));
            
            _btnChoose[i].onClick.RemoveAllListeners();
            _btnChoose2[i].onClick.RemoveAllListeners();
            _btnCancel[i].onClick.RemoveAllListeners();
        }
    }
}
