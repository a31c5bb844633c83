/*
 * Lets the player pick one of their explore ships and send it to repair the castle on a given
 * planet, showing the rewards expected for the chosen hours. OnShow stores the planet, resets the
 * selection and hours, renders, then asks WorldInfo for castle parameters; that callback
 * re-renders the labels. Refresh redraws the labels and rebuilds the ship list, and it runs again
 * on each ship-status event, while a per-second timer updates each row's countdown. A selection
 * made in a row goes through SelectMineShip to DoSelectRepairShip, which stores the ship, moves
 * focus and re-renders; the repair button then sends that ship with the hours converted to
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_RepairShipSelect : Dialog
{
    private readonly int _maxRepairHour = 12;

    /// <summary>
    /// Hours assigned to _repairHour on every OnShow.
    /// </summary>
    private readonly int _minRepairHour = 4;

    private UnityEngine.UI.Text _textPlanetName;

    private UnityEngine.UI.Text _textRepairTime;

    private UnityEngine.UI.Text _textReachTime;

    private UnityEngine.UI.Text _textRewardExp;

    private UnityEngine.UI.Text _textRewardHonor;

    private UnityEngine.UI.Text _textRewardContribution;

    private UnityEngine.UI.Text _textLeftRepairTime;

    private _StateFlag _imgState;

    private UnityEngine.UI.Button _btnRepair;

    private UnityEngine.UI.Button _btnCancel;

    private ListView _shipList;

    /// <summary>
    /// Cleared at each list rebuild and set true once DoSelectRepairShip receives a non-null ship.
    /// </summary>
    private bool _isSelectShipItem;

    private P_WorldUnitInfo _planetInfo;

    private P_ExploreShip _selectExploreShip;

    /// <summary>
    /// Null until the castle-info callback from OnShow arrives; while null, RefreshUI treats the
    /// daily exp cap as not reached.
    /// </summary>
    private P_NpcPlanetParams _planetParams;

    /// <summary>
    /// Repair duration in hours; multiplied by 3600 wherever seconds are needed.
    /// </summary>
    private int _repairHour;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _textPlanetName = transform.Find<JDText>("Main/Name", true);
        _textRepairTime = transform.Find<JDText>("Main/Text/TextRepairTime", true);
        _textReachTime = transform.Find<JDText>("Main/Text/TextReachTime", true);
        _textRewardExp = transform.Find<JDText>("Main/Icon/Image/Image/TextExp", true);
        _textRewardHonor = transform.Find<JDText>("Main/Icon/Image/Image/TextHonor", true);
        _textRewardContribution = transform.Find<JDText>("Main/Icon/Image/Image/TextContribution", true);
        _textLeftRepairTime = transform.Find<JDText>("Main/Text/TextLeftRepairTime", true);

        _imgState = new _StateFlag(transform.Find<RectTransform>("Main/State", true));

        _btnRepair = transform.Find<UnityEngine.UI.Button>("Main/ButtonList/ButtonRepair", true);
        _btnCancel = transform.Find<UnityEngine.UI.Button>("Main/ButtonList/ButtonCanel", true);
        _shipList = ListView.Create<_ExploreShipSelectItem>(transform.Find("Main/Scroll View"));
    }

    protected override void OnCreate()
    {
        _btnRepair.onClick.AddListener(delegate
        {
            // Also requires a positive ship id, which the interactable check in RefreshUI does not
            // test.
            if (_selectExploreShip != null && _selectExploreShip.ship_id > 0)
            {
                // Sends the duration in seconds, e.g. 4 hours becomes 14400, then closes without
                // waiting for a reply.
                Singleton<ExploreShipsInfo>.Instance.SendTeamToRepairCastle(_selectExploreShip, _planetInfo, _repairHour * 3600, null);
                Close();
            }
        });
        _btnCancel.onClick.AddListener(Close);

        AddEvent(EventCenter.Instance.RefreshExploreShipStatus, Refresh);
        AddTimePassSecondEvent(OnSecondPass);
    }

    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;
        _selectExploreShip = null;
        _repairHour = _minRepairHour;
        Refresh();
        _planetParams = null;
        // Castle data arrives asynchronously; its callback stores the parameters and redraws only
        // the labels, not the ship list.
        WorldInfo.Inst.GetCastleInfo(planetInfo, delegate (P_NpcPlanetParams data)
        {
            _planetParams = data;
            RefreshUI();
        });
    }

    public override void Reshow()
    {
        Refresh();
    }

    private void Refresh()
    {
        RefreshUI();
        RefreshExploreShipItems();
    }

    private void RefreshUI()
    {
        // Callbacks and events can arrive after the dialog hides; the early return keeps them from
        // writing into hidden UI.
        if (!IsShowing)
        {
            return;
        }
        _textPlanetName.text = _planetInfo.GetPlanetLvName();
        _textReachTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(WorldUtils.Inst.GetReachTimeFromBase(_planetInfo.planet_id, _planetInfo.GetPlanetType())));
        _imgState.SetState(_planetInfo.state);
        _textRepairTime.text = Lang.Get("修复时间 {0}", GLobal.TimeFormat(_repairHour * 3600, false));

        int leftTime = Singleton<ExploreShipsInfo>.Instance.DayLeftRepairTime;
        // Rewards cover only the day's remaining repair allowance, floored to whole hours: with
        // _repairHour 4 and leftTime 20000 s the reward uses 4 hours, with leftTime 5400 s it uses
        // 5400/3600 = 1 hour.
        int rTimeHour = _repairHour * 3600 <= leftTime ? _repairHour : leftTime / 3600;

        int exp = Cfg.DataNpcCastleOutput.GetAddExp(_planetInfo.land_lv, Uinfo.Instance.Player.Info.ulevel);
        int honor = Cfg.DataNpcCastleOutput.GetCastleCrystalData(_planetInfo.land_lv).reward_face;
        // Once the day's exp has reached its limit the exp reward shows zero; otherwise per-hour
        // exp, honor and contribution are multiplied by the clamped hours.
        if (_planetParams != null && _planetParams.day_get_exp >= _planetParams.day_get_exp_limit)
            _textRewardExp.text = Lang.Get("x{0}", 0);
        else
            _textRewardExp.text = Lang.Get("x{0}", GLobal.NumFormat(exp * rTimeHour));
        _textRewardContribution.text = Lang.Get("x{0}", GLobal.NumFormat(Cfg.DataNpcCastleOutput.GetAddContribution(_planetInfo.planet_id, _planetInfo.land_lv, rTimeHour)));
        _textRewardHonor.text = Lang.Get("x{0}", GLobal.NumFormat(honor * rTimeHour));

        _textLeftRepairTime.text = Lang.Get("今日剩余可修复奖励时间 <Color=#00ff99>{0}</Color>", GLobal.TimeFormat(Singleton<ExploreShipsInfo>.Instance.DayLeftRepairTime, false));
        // Only a selected ship in the Free state enables repairing.
        _btnRepair.interactable = (_selectExploreShip != null && _selectExploreShip.status == ExploreShipState.Free);
    }

    private void RefreshExploreShipItems(bool needReSelect = false)
    {
        if (!IsShowing)
        {
            return;
        }
        _isSelectShipItem = false;

        // Without a forced reselect, a selection that is still valid (positive id, Free) survives
        // the rebuild; in every other case it is dropped.
        if (needReSelect == false && _selectExploreShip != null)
        {
            if (_selectExploreShip.ship_id <= 0 || _selectExploreShip.status != ExploreShipState.Free)
                _selectExploreShip = null;
        }
        else
        {
            _selectExploreShip = null;
        }

        // A pooled copy of MineSlots is sorted, so the shared slot list keeps its own order; the
        // copy goes back to the pool at the end.
        List<P_ExploreShip> shipList = ListPool<P_ExploreShip>.Get();

        List<P_ExploreShip> mineSlots = Singleton<ExploreShipsInfo>.Instance.MineSlots;
        for (int i = 0, max = mineSlots.Count; i < max; i++)
        {
            shipList.Add(mineSlots[i]);
        }
        // Ascending ShipPriority: Free, then Lock, then Flying or Collecting, then Repairing; any
        // other state falls back to index_pos, which can interleave with those four ranks.
        shipList.Sort((P_ExploreShip a, P_ExploreShip b) => (ShipPriority(a) - ShipPriority(b)));

        _shipList.Clear();
        // One row per available slot; rows past the owned ships are locked placeholders numbered
        // from one, e.g. three ships and five slots give InitLock(4) and InitLock(5).
        for (int i = 0, max = Singleton<ExploreShipsInfo>.Instance.MaxExploreSlotCount; i < max; i++)
        {
            P_ExploreShip mineShip = i < shipList.Count ? shipList[i] : null;
            if (i < shipList.Count)
                _shipList.AddItem<_ExploreShipSelectItem>().Init(shipList[i], SelectMineShip);
            else
                _shipList.AddItem<_ExploreShipSelectItem>().InitLock(i + 1);

            // 第一个有船就选第一个
            if (mineShip != null && mineShip.ship_id != 0)
            {
                var shipInfo = Uinfo.Instance.ShipYard.FindShip(mineShip.ship_id);
                // With a forced reselect, the first ship in sorted order that is Free, has a
                // positive id and full hp becomes the selection.
                if (needReSelect == true && _selectExploreShip == null &&
                    mineShip.ship_id > 0 && mineShip.status == ExploreShipState.Free && shipInfo.hp >= shipInfo.hp_max)
                {
                    _selectExploreShip = mineShip;
                }
            }
        }

        ListPool<P_ExploreShip>.Release(shipList);
        // Applies focus for whatever selection survived, or clears every row's focus when it is
        // null.
        SelectMineShip(_selectExploreShip, false);

        UpdateShipItemTime();
    }

    /// <summary>
    /// Rows call this with tryHeal set; on recovery success the ship is selected, on failure the
    /// message is shown if any soldiers exist, otherwise a jump to soldier recruiting is offered.
    /// </summary>
    private void SelectMineShip(P_ExploreShip exploreShip, bool tryHeal)
    {
        if (!tryHeal)
        {
            DoSelectRepairShip(exploreShip);
        }
        else
        {
            Singleton<ShipYardInfo>.Instance.RecoverSoldier(exploreShip.ship_id, delegate ()
            {
                DoSelectRepairShip(exploreShip);
            }, delegate (string msg)
            {
                if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
                {
                    Alert.Ok(msg);
                }
                else
                {
                    DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, BaseType.MainBase, Lang.Get("兵力不满，战舰无法进行资源采集作业\n请前往募兵"));
                }
            });
        }
    }

    private void DoSelectRepairShip(P_ExploreShip exploreShip)
    {
        // Rows are matched to the ship by reference equality, not by ship id.
        var itemList = _shipList._listItems;
        _selectExploreShip = exploreShip;
        // A null selection clears every row's focus and returns before RefreshUI runs.
        if (exploreShip == null)
        {
            for (int i = 0, max = itemList.Count; i < max; i++)
            {
                (itemList[i] as _ExploreShipSelectItem).SetFocus(false);
            }
            return;
        }
        _isSelectShipItem = true;

        for (int i = 0, max = itemList.Count; i < max; i++)
        {
            var item = itemList[i] as _ExploreShipSelectItem;
            if (item.GetMineShipInfo() == exploreShip)
            {
                item.Refresh();
                item.SetFocus(true);
            }
            else
            {
                item.SetFocus(false);
            }
        }
        RefreshUI();
    }

    private void UpdateShipItemTime()
    {
        var itemList = _shipList._listItems;
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i] as _ExploreShipSelectItem;
            // Each row gets the current server time rather than the timestamp passed to
            // OnSecondPass.
            item.UpdateTime(TimeManager.ServerTimestamp);
        }
    }

    public void OnSecondPass(long nowTs)
    {
        // Skips ticks until OnShow has supplied a planet.
        if (_planetInfo == null)
        {
            return;
        }
        UpdateShipItemTime();
    }

    /// <summary>
    /// Lower values sort first; see the Sort call in RefreshExploreShipItems.
    /// </summary>
    private int ShipPriority(P_ExploreShip a)
    {
        if (a.status == ExploreShipState.Free)
            return 1;
        if (a.status == ExploreShipState.Lock)
            return 2;
        if (a.status == ExploreShipState.Flying || a.status == ExploreShipState.Collecting)
            return 3;
        if (a.status == ExploreShipState.Repairing)
            return 4;
        return a.index_pos;
    }
}
