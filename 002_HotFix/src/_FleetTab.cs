/*
 * Shows one team's ships in six fixed list slots and plays a scale-in animation each time the tab
 * is shown. OnShow kills any running sequence, squashes every slot to zero width and blocks input
 * until the slots stretch back, then calls Refresh. Refresh sorts the team's ships and puts them
 * into slots, then fills empty placeholders up to MaxShipSlots, gives the next slot the slot-count
 * view and hides the rest. Damaged idle ships can trigger one automatic heal request per OnShow
 * through the fleet dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class _FleetTab : JDBehaviour
{
    private _D_Fleet _mainDialog;
    /// <summary>
    /// Fetched from DialogManager on first read and cached; while no dialog exists it stays null
    /// and is looked up again on the next read.
    /// </summary>
    private _D_Fleet mainDialog
    {
        get
        {
            if (_mainDialog == null)
            {
                _mainDialog = DialogManager.GetInstanceOfDialog<_D_Fleet>();
            }
            return _mainDialog;
        }
    }
    List<_FleetItem> _ships;
    private GameObject _blockLayer;

    /// <summary>
    /// Refresh recomputes _needHeal each time. OnShow sets _needHealChecked and a heal request
    /// clears it, which limits auto-heal to once per show.
    /// </summary>
    private bool _needHeal = false;
    private bool _needHealChecked = false;
    private float scaleTime = 0.4f;
    private float scaleDeltaTime = 0.05f;

    public void OnCreate()
    {
        _blockLayer = transform.Find("BlockLayer").gameObject;
        var prefix = "List/Viewport/Content/List_";
        // All six slots are created up front and Refresh never adds more, so at most six ships
        // appear.
        _ships = new List<_FleetItem>() {
            transform.Find<Transform>(prefix + "1").gameObject.AddBehaviour<_FleetItem>().Init(1),
            transform.Find<Transform>(prefix + "2").gameObject.AddBehaviour<_FleetItem>().Init(1),
            transform.Find<Transform>(prefix + "3").gameObject.AddBehaviour<_FleetItem>().Init(1),
            transform.Find<Transform>(prefix + "4").gameObject.AddBehaviour<_FleetItem>().Init(1),
            transform.Find<Transform>(prefix + "5").gameObject.AddBehaviour<_FleetItem>().Init(1),
            transform.Find<Transform>(prefix + "6").gameObject.AddBehaviour<_FleetItem>().Init(1),
            };
        SquashedScale = new Vector3(0, 1, 1);
    }


    Vector3 SquashedScale;
    private Sequence _tweenSeq;

    public void OnShow(int teamId)
    {
        // Kill(true) completes the old sequence first, which runs its OnComplete and clears the
        // block layer and the field before the new sequence starts.
        if (_tweenSeq != null)
            _tweenSeq.Kill(true); //Playing时再进入？

        TeamId = teamId;
        _blockLayer.SetActive(true);
        _tweenSeq = DOTween.Sequence();
        for (var i = 0; i < _ships.Count; i++)
        {
            var leaveScale = _ships[i].transform;
            leaveScale.localScale = SquashedScale;
            // Joined tweens run in parallel, each after the same 0.05 s delay, so all slots finish
            // at about 0.45 s.
            _tweenSeq.Join(leaveScale.DOScaleX(1, scaleTime).SetDelay(scaleDeltaTime));
        }

        _tweenSeq.OnComplete(() =>
        {
            _blockLayer.SetActive(false);
            _tweenSeq = null;
        });

        // Arms auto-heal for the Refresh that follows.
        _needHealChecked = true;
        Refresh(TeamId);
    }

    int TeamId;
    public void Refresh(int teamId)
    {
        TeamId = teamId;
        //刷新编队之前重新检测一次是否需要治疗
        _needHeal = false;

        int cnt = 0;
        var teamShips = Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(teamId, ListPool<P_ShipInfo>.Get());

        // Sort order is battle_weight ascending, then ship type ascending, then instance qua
        // descending, then ship_id ascending. qua1 and qua2 hold battle_weight. Example: two ships
        // of equal weight and type with qua 5 and 3 put the qua 5 ship first.
        teamShips.Sort((a, b) =>
        {
            cfg_battle_ship acfg = Cfg.Ship.GetPlayerShipData(a.ship_id);
            cfg_battle_ship bcfg = Cfg.Ship.GetPlayerShipData(b.ship_id);

            int qua1 = acfg.battle_weight;
            int qua2 = bcfg.battle_weight;

            int type1 = Cfg.Ship.GetShipType(a.ship_id);
            int type2 = Cfg.Ship.GetShipType(b.ship_id);

            if (qua1 == qua2)
            {
                if (type1 == type2)
                {
                    P_ShipInfo aInfo = Singleton<ShipYardInfo>.Instance.FindShip(a.ship_id);
                    P_ShipInfo bInfo = Singleton<ShipYardInfo>.Instance.FindShip(b.ship_id);

                    int aqua = aInfo.qua;
                    int bqua = bInfo.qua;
                    if (aqua == bqua)
                    {
                        return a.ship_id - b.ship_id;
                    }
                    else
                    {
                        return bqua - aqua;
                    }
                }
                else
                {
                    return type1 - type2;
                }
            }
            else
            {
                return qua1 - qua2;
            }
        });

        for (int i = 0; i < _ships.Count; i++)
        {
            if (i < teamShips.Count)
            {
                var ship = teamShips[i];
                _ships[i].Refresh(teamShips, ship, i + 1, TeamId);
                //判断是否需要治疗
                if (ship.hp_max > ship.hp && ship.in_attack == 0)
                {
                    // Set when any listed ship is below its max hp and has in_attack 0.
                    _needHeal = true;
                }
                ++cnt;
            }
        }

        // Example: with MaxShipSlots 4 and 2 ships, slots 0-1 show ships, slots 2-3 get the empty
        // view, slot 4 gets the slot-count overload and slot 5 is hidden. With more ships than
        // slots, offset is negative and the loop is skipped.
        var shipSlots = Singleton<ShipYardInfo>.Instance.MaxShipSlots;
        var offset = shipSlots - cnt;

        for (var i = 1; i <= offset; ++i)
        {
            _ships[cnt].Refresh(teamShips, teamId);
            ++cnt;
        }

        for (int i = cnt; i < _ships.Count; i++)
        {
            if (i == cnt)
            {
                _ships[i].Refresh(shipSlots, teamId);
            }
            else
            {
                _ships[i].Hide();
            }
        }

        // Heals only after an OnShow, when some ship needs it and WorldFleetInfo allows automatic
        // healing for the current base type.
        if (_needHeal && _needHealChecked && Singleton<WorldFleetInfo>.Instance.AutoShipSoldier(_GameSceneManager.Instance.GetCurrentBaseType()))
        {
            AutoHealShip();
            _needHealChecked = false;
        }

        // Returns the pooled list after every use in this method.
        ListPool<P_ShipInfo>.Release(teamShips);
    }

    /// <summary>
    /// Skipped when no fleet dialog instance exists.
    /// </summary>
    void AutoHealShip()
    {
        if (mainDialog == null)
            return;
        mainDialog.CallHealFleet(TeamId);
    }
}
