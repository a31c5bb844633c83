/*
 * Shows a full-screen dialog where the player picks fleets to join a planet contention battle,
 * either as attacker (command type 1) or as defender (type 2). OnCreate builds the fleet-selection
 * module from a prefab and wires the action button. OnShow records the target and the command
 * type, then refreshes the module and the labels. A press runs SetAction, and for type 1 it first
 * passes through the fleet alert check, which calls SetAction afterwards. SetAction sends the
 * contend command, closes this dialog and the stellar dialogs, and the command's reply callback
 * refreshes soldier data and the protection timers of the bases used.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_FleetAction_PlanetContend : Dialog, DialogFleetAction
{
    #region Variables

    private Button _btnAction;

    private GameObject _touchLock;

    private Text _txtActionConfirm;

    private Text _text_CostEng;

    private Text _text_BattleType;

    private Text _text_FleetTime;

    /// <summary>
    /// Fleet-selection module created in OnCreate; UpdateTime, OnShow and SetAction all call into
    /// it, so they need OnCreate to have run first.
    /// </summary>
    private _Action_FleetGroup _myFleetMod;

    private P_WorldUnitInfo _targetInfo;

    #endregion

    #region PropertyAccess

    /// <summary>
    /// Set by OnShow. A value of 1 selects the attack labels and the alert check before sending, 2
    /// selects the defend labels, and the same value goes to the server command.
    /// </summary>
    public int ContendCommandType { get; private set; }

    #endregion

    #region Override

    protected override void InitRef()
    {
        _touchLock = cuh.Get<GameObject>("_touchLock");
        _touchLock.gameObject.SetActive(false);

        _btnAction = cuh.Get<Button>("_btnAction");
        _txtActionConfirm = cuh.Get<Text>("_txtActionConfirm");
        _text_CostEng = cuh.Get<Text>("_text_CostEng");
        _text_CostEng.gameObject.SetActive(false);
        _text_BattleType = cuh.Get<Text>("_text_BattleType");
        _text_FleetTime = cuh.Get<Text>("_text_FleetTime");
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        var go = GameObject.Instantiate(JDResources.Load<GameObject>("pfb_Action_FleetGroup")) as GameObject;
        go.transform.SetParent(cuh.Get<Transform>("_fleetModAnchor"), false);
        _myFleetMod = new _Action_FleetGroup();
        _myFleetMod.Init(this, this, go.GetComponent<ObjectGroup>());
        _myFleetMod.InitFleets(this, this);

        // Only the attack type passes through CheckFleet_Alert, which receives SetAction as its
        // continuation; every other command type sends straight away.
        _btnAction.onClick.AddListener(() =>
        {
            if (ContendCommandType == 1)
            {
                Singleton<WorldFleetInfo>.Instance.CheckFleet_Alert(_myFleetMod.GetAtkBase(), FLEET_ACTION_TYPE.PLANET_CONTEND, _targetInfo, SetAction);
            }
            else
            {
                SetAction();
            }
        });

        TimeManager.Instance.TimePassSecond += UpdateTime;
    }

    #endregion

    #region Interface

    public int GetJammerCount()
    {
        return 0;
    }

    #endregion

    #region Call with IL Hook

    public void UpdateTime(long serverTime)
    {
        _myFleetMod.Update(serverTime);
    }

    #endregion

    #region Notification

    public void RefreshActionCost(int solderNum, int reachTime)
    {
    }

    public void OnShow(P_WorldUnitInfo targetInfo, int commandType)
    {
        _targetInfo = targetInfo;
        ContendCommandType = commandType;

        _touchLock.gameObject.SetActive(false);

        _myFleetMod.Refresh(FLEET_ACTION_TYPE.PLANET_CONTEND, targetInfo, 0, 0, PlayerWarType.Undefine);
        switch (ContendCommandType)
        {
            case 1:
                _txtActionConfirm.text = Lang.Get("参与进攻");
                // The format puts the planet name ({1}) before the position string ({0}); a
                // command type other than 1 or 2 leaves both labels with their earlier text.
                _text_BattleType.text = string.Format(Lang.Get("<color=#00FFFFFF>进攻{1} {0}</color>"), WorldPositionCul.PlanetId_to_WorldPos_String(_targetInfo.planet_id), _targetInfo.planet_name2);
                break;
            case 2:
                _txtActionConfirm.text = Lang.Get("参与防守");
                _text_BattleType.text = string.Format(Lang.Get("<color=#00FFFFFF>防守{1} {0}</color>"), WorldPositionCul.PlanetId_to_WorldPos_String(_targetInfo.planet_id), _targetInfo.planet_name2);
                break;
        }
    }

    public void RefreshFleetTime(int time)
    {
        // WorldUtils.CountTime formats the raw time value before it fills the label.
        _text_FleetTime.text = string.Format(Lang.Get("舰队航行时间 {0}"), WorldUtils.CountTime(time));
    }

    #endregion

    #region Logic

    private void SetAction()
    {
        // A null or empty list means no fleet is selected, and the press does nothing.
        string list = _myFleetMod.GetAtkList(true);
        if (!string.IsNullOrEmpty(list))
        {
            // The flag picks one of two paths that send the same command and close the same
            // dialogs. When it is true, the send waits _healDelay seconds; otherwise it runs at
            // once.
            _myFleetMod.GetReadyForBattle((_healed) =>
            {
                if (_healed)
                {
                    _touchLock.gameObject.SetActive(true);
                    // DOKill stops any tween still running on the button, so a repeated press
                    // restarts the wait instead of adding a second pending send; the send itself
                    // happens in the scale tween's OnComplete.
                    _btnAction.transform.DOKill();
                    _btnAction.transform.DOScaleX(1f, _Action_FleetGroup._healDelay).OnComplete(() =>
                    {
                        _touchLock.gameObject.SetActive(false);
                        // Close runs as soon as DoContendFleetCommand returns, not from inside its
                        // callback, so the soldier and protection refresh is not tied to the
                        // dialog staying open.
                        Singleton<PlanetContendBattle>.Instance.DoContendFleetCommand(_targetInfo.planet_id, _myFleetMod.GetSelectBasePos(), ContendCommandType, _targetInfo.land_type, list, () =>
                        {
                            Singleton<SoldierInfo>.Instance.Refresh(null);
                            RefreshProtectTs();
                        });
                        Close();
                        DialogManager.CloseDialog<_D_StellarPanel>();
                        DialogManager.CloseDialog<_D_StellarStarPanel>();
                        DialogManager.CloseDialog<_D_Top_StellarFleet>();
                    });
                }
                else
                {
                    Singleton<PlanetContendBattle>.Instance.DoContendFleetCommand(_targetInfo.planet_id, _myFleetMod.GetSelectBasePos(), ContendCommandType, _targetInfo.land_type, list, () =>
                    {
                        Singleton<SoldierInfo>.Instance.Refresh(null);
                        RefreshProtectTs();
                    });
                    Close();
                    DialogManager.CloseDialog<_D_StellarPanel>();
                    DialogManager.CloseDialog<_D_StellarStarPanel>();
                    DialogManager.CloseDialog<_D_Top_StellarFleet>();
                }
            });
        }
    }

    private void RefreshProtectTs()
    {
        // Walks the bases that supplied fleets. Base 0 refreshes the player's protection
        // timestamp, base 3 reloads that base's details, and any other id is skipped.
        var baseList = _myFleetMod.GetAtkBase();
        foreach (var baseId in baseList)
        {
            switch (baseId)
            {
                case 0://主基地
                    Uinfo.Instance.Player.RefreshProtectTs(null);
                    break;
                case 3:
                    Uinfo.Instance.Moon.RefreshBaseDetail(baseId);
                    break;
            }
        }
    }

    #endregion
}
