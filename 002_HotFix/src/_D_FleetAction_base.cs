/*
 * Runs the full-screen dialog where the player picks fleets and sends them against, into or onto a
 * world target. Each public OnShow* method stores the target and a FLEET_ACTION_TYPE, builds the
 * header, buttons and timer layout through GiveMeActionBasicInfo, then refreshes the embedded
 * _Action_FleetGroup, which OnCreate instantiates and wires to both buttons. The action button
 * goes through a fleet alert check into SetAction; the defense button goes to SetDefense. Both
 * first validate the selection and energy, then wait on DoGetReadyForBattle before switching on
 * the stored type to an RPC or an activity singleton. On success they usually refresh ship and
 * resource data, play a sound and close.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 发起集结页面
/// </summary>
public class _D_FleetAction_base : Dialog, DialogFleetAction
{
    /// <summary>
    /// Group id of an existing war, set by the join-style OnShow methods and sent with addToGroup,
    /// addToDefGroup and the 2108 join calls.
    /// </summary>
    private int _gtid = 0;
    /// <summary>
    /// Chosen by the OnShow* entry points; every later switch in the dialog (layout, cost,
    /// dispatch) keys on it, so it must be set before GiveMeActionBasicInfo runs.
    /// </summary>
    private FLEET_ACTION_TYPE _battleType;
    /// <summary>
    /// Set only by OnShowCreatePlayerWar and OnShowAttackStarGate; the create-war, obsolete-star
    /// and simulate-base branches read its cost, type and time, and RefreshCreatePlayerAttackStatus
    /// rewrites its time fields.
    /// </summary>
    private ActionTypeParams _actionTypeParams = null;
    private UnityEngine.UI.Button _btnAction = null;
    private UnityEngine.UI.Button _btnDefense = null;
    private UnityEngine.UI.Text _txtActionConfirm = null;
    private UnityEngine.UI.Text _text_CostEng = null;
    private UnityEngine.UI.Text _text_BattleType = null;
    private UnityEngine.UI.Text _text_FleetTime = null;
    private UnityEngine.GameObject _tagGroup = null;
    private UnityEngine.UI.Text _txt_Defense = null;
    private UnityEngine.UI.Text _desc0 = null;
    private UnityEngine.UI.Text _desc1 = null;
    private UnityEngine.Transform _fleetModAnchor = null;
    /// <summary>
    /// Fleet picker created in OnCreate; supplies the selected attack list and base list and must
    /// exist before any OnShow call refreshes it.
    /// </summary>
    public _Action_FleetGroup _myFleetMod = null;
    /// <summary>
    /// Cast to int and sent as the extra argument of the legend pirate create and join requests.
    /// </summary>
    private LegendPirateBattleType _extraInt;
    private P_Item _costItem = null;
    /// <summary>
    /// Overlay turned on while the heal delay runs in DoGetReadyForBattle and off again when the
    /// delayed action starts.
    /// </summary>
    private UnityEngine.GameObject _touchLock = null;
    private UnityEngine.GameObject _titleDefault = null;
    private UnityEngine.GameObject _titleStage = null;
    private P_WorldUnitInfo _emptyTaget = null;
    private P_WorldUnitInfo _targetInfo = null;
    /// <summary>
    /// Travel time used for the energy cost; first derived from the player's base in
    /// GiveMeActionBasicInfo, then replaced by the first selected fleet's time in
    /// RefreshActionCost.
    /// </summary>
    private int _reachTime = 0;
    /// <summary>
    /// Header text built per battle type; ShowBattleEndTime reuses it as the prefix before the
    /// countdown.
    /// </summary>
    private string sbattle;
    private string stime;
    private System.Action<System.Action> _fleetCallback = null;
    /// <summary>
    /// Unix end time of the war being joined; positive values make UpdateTime redraw the countdown
    /// each tick, while GiveMeActionBasicInfo sets it to -1 for types without a timer.
    /// </summary>
    private int _battleEndTs = 0;
    private int _maxFleetCount = 0;
    private int _baseFleetCount = 0;
    /// <summary>
    /// Jammer count around the target returned by getTargetAroundJammer; each jammer adds 60 to the
    /// per-base reach time in RefreshCreatePlayerAttackStatus.
    /// </summary>
    private int _jammerCount = 0;
    /// <summary>
    /// Garrison slots already used at the target; with _maxDefenseFleet it limits how many fleets
    /// the reinforce view lets the player add.
    /// </summary>
    private int _usedDefenseFleet = 0;
    private int _maxDefenseFleet = 0;
    private int _bossId = 0;
    /// <summary>
    /// Energy required by the current selection, recomputed by RefreshActionCost and compared with
    /// the player's total energy before any send.
    /// </summary>
    private int _costEng = 0;

    /// <summary>
    /// Handler for TimeManager's per-second event, subscribed in InitRef; it advances the fleet
    /// picker and, only while _battleEndTs is positive, redraws the header countdown.
    /// </summary>
    public void UpdateTime(long serverTime)
    {
        _myFleetMod.Update(serverTime);
        if (_battleEndTs > 0)
        {
            ShowBattleEndTime();
        }
    }

    /// <summary>
    /// Looks up every UI element by name, prepares the reusable item and empty target objects,
    /// hides the touch lock and subscribes to the time event.
    /// </summary>
    protected override void InitRef()
    {
        _btnAction = cuh.Get<Button>("_btnAction");
        _btnDefense = cuh.Get<Button>("_btnDefense");
        _txtActionConfirm = cuh.Get<Text>("_txtActionConfirm");
        _text_CostEng = cuh.Get<Text>("_text_CostEng");
        _text_BattleType = cuh.Get<Text>("_text_BattleType");
        _text_FleetTime = cuh.Get<Text>("_text_FleetTime");
        _tagGroup = cuh.Get<UnityEngine.GameObject>("_tagGroup");
        _txt_Defense = cuh.Get<Text>("TextDefense");
        _costItem = new P_Item();
        _fleetModAnchor = cuh.Get<UnityEngine.Transform>("_fleetModAnchor");
        _touchLock = cuh.Get<UnityEngine.GameObject>("_touchLock");
        _touchLock.gameObject.SetActive(false);
        _titleDefault = cuh.Get<UnityEngine.GameObject>("_titleDefault");
        _titleStage = cuh.Get<UnityEngine.GameObject>("_titleStage");
        _desc0 = cuh.Get<Text>("_desc0");
        _desc1 = cuh.Get<Text>("_desc1");
        _emptyTaget = new P_WorldUnitInfo();
        _emptyTaget.planet_id = 0;
        _emptyTaget.land_lv = 0;

        // From here on UpdateTime is called every tick, so _myFleetMod must be assigned in
        // OnCreate before the first tick arrives.
        TimeManager.Instance.TimePassSecond += UpdateTime;
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// Turns the picker's ';' separated fleet list into a ',' separated one, dropping empty
    /// entries, then refreshes shipyard and resource data so the sent fleets show as busy.
    /// </summary>
    void RefreshWhenAction(string atkList)
    {
        //舰队信息刷新
        var shipGidArray = atkList.Split(';');
        // The parameter is reused as the accumulator; for example "12;;34;" splits into "12", "",
        // "34", "", and the loop rebuilds it as "12,34".
        atkList = null;
        for (int i=0;i< shipGidArray.Length;i++)
        {
            var qidGidArray = shipGidArray[i];
            if(!string.IsNullOrEmpty(qidGidArray))
            {
                if(string.IsNullOrEmpty(atkList))
                {
                    atkList = qidGidArray;
                }
                else
                {
                    atkList += "," + qidGidArray;
                }
            }
        }
        ShipYardInfo.Instance.RefreshShipInfoList(atkList);
        ResInfo.Instance.Refresh(null);
    }

    /// <summary>
    /// Handler for the defense button. It checks in order that fleets are selected, diverts NPC
    /// repair to its own dialog, then checks energy before running the garrison or defense request
    /// that matches _battleType.
    /// </summary>
    void SetDefense()
    {
        string atkList = _myFleetMod.GetAtkList(false);

        if (string.IsNullOrEmpty(atkList))
        {
            MessageManager.Show(Lang.Get("请选择出征舰队"));
            return;
        }

        // Repair does not send fleets from here: it opens the ship selection dialog for the target
        // and skips the energy check and heal step below.
        if (_battleType == FLEET_ACTION_TYPE.NpcPlanetGarrisonOrRepair)
        {
            //NPC星球修理
            var dialog = DialogManager.Show<_D_Top_RepairShipSelect>();
            dialog.OnShow(_targetInfo);
            return;
        }

        // With too little energy the jump dialog is opened with the shortfall's resource type and
        // amount, and nothing is sent.
        if(_costEng > Uinfo.Instance.Res.TotalEnergy)
        {
            var dialog = DialogManager.Show<_D_JumpConfirm>();
            dialog.DoRes(ResType.Energy, _costEng);
            return;
        }

        DoGetReadyForBattle(
            () =>
            {
                PlanetType planetType = PlanetType.Undefined;
                switch (_battleType)
                {
                    case FLEET_ACTION_TYPE.PLANET:
                        // PLANET and PLAYER send the same addToDefGroup request with the war group
                        // id; on error they only alert, so the dialog stays open for another try.
                        Rpc.SendWithTouchBlocking<P_None>("addToDefGroup", Json.ToJsonString(_gtid, atkList, _targetInfo.land_type),
                          (data) =>
                          {
                              RefreshWhenAction(atkList);
                              TO_Report.Inst.PlaySound(10003);
                              DialogManager.CloseDialog(this);
                          },
                             (errorMsg) =>
                             {
                                 Alert.Ok(errorMsg);
                             }
                         );
                        break;
                    case FLEET_ACTION_TYPE.PLAYER:
                        Rpc.SendWithTouchBlocking<P_None>("addToDefGroup", Json.ToJsonString(_gtid, atkList, _targetInfo.land_type),
                           (data) =>
                           {
                               RefreshWhenAction(atkList);
                               TO_Report.Inst.PlaySound(10003);
                               Close();
                           },
                               (errorMsg) =>
                               {
                                   Alert.Ok(errorMsg);
                               }
                           );
                        break;
                    case FLEET_ACTION_TYPE.REINFORCE:
                        // Reinforcing picks its request by target planet type: the two 2108
                        // activity targets go through ActInfo_2108, anything else uses
                        // addShipToDefense keyed by the target's cqr_uid.
                        planetType = _targetInfo.GetPlanetType();
                        if (planetType == PlanetType.Act2108StarGate)
                        {
                            ActInfo_2108.Instance.DefenceStarGate(_targetInfo.planet_id, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Alert.Ok(Lang.Get("舰队已出发"));
                                Close();
                            });
                        }
                        else if (planetType == PlanetType.Act2108CopyBase)
                        {
                            ActInfo_2108.Instance.DefenceCopyBase(_targetInfo.planet_id, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Alert.Ok(Lang.Get("舰队已出发"));
                                Close();
                            });
                        }
                        else
                        {
                            Rpc.SendWithTouchBlocking<P_None>("addShipToDefense", Json.ToJsonString(_targetInfo.cqr_uid, atkList, _targetInfo.land_type),
                                       (data) =>
                                       {
                                           RefreshWhenAction(atkList);
                                           TO_Report.Inst.PlaySound(10003);
                                           Alert.Ok(Lang.Get("舰队已出发"));
                                           Close();
                                       },
                                           (errorMsg) =>
                                           {
                                               Alert.Ok(errorMsg);
                                               // Unlike the group defense branches, a failed
                                               // reinforce alerts and also closes the dialog.
                                               Close();
                                           }
                                       );
                        }

                        break;
                    case FLEET_ACTION_TYPE.MSTATION_GARRISON:
                        Singleton<SeasonBattle>.Instance.GoToGarrison(_targetInfo.planet_id, atkList, _targetInfo.land_type,
                          () =>
                          {
                              RefreshWhenAction(atkList);
                              TO_Report.Inst.PlaySound(10003);
                              Alert.Ok(Lang.Get("舰队已出发"));
                              Close();
                          });
                        break;
                    // These types have no defensive send here; the callback ends without a request
                    // or a close.
                    case FLEET_ACTION_TYPE.RES:
                        break;
                    case FLEET_ACTION_TYPE.GEMINI_BOSS:
                        break;
                    case FLEET_ACTION_TYPE.GUARD:
                        break;
                    case FLEET_ACTION_TYPE.STAR_GATE_JOIN:
                    case FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN:
                        var info = ActInfo_2108.Instance;
                        // Without the 2108 activity instance nothing is sent and the dialog stays
                        // open.
                        if (info == null)
                        {
                            break;
                        }
                        info.Join2108StarDefBattle(_gtid, atkList, _targetInfo.land_type, () =>
                        {
                            RefreshWhenAction(atkList);
                            TO_Report.Inst.PlaySound(10003);
                            Close();
                        });
                        break;
                }
            });
    }

    /// <summary>
    /// Closes this dialog, then asks whether to declare war on the legend pirate; on yes it fetches
    /// the pirate info and opens the create-group dialog with the returned cost.
    /// </summary>
    void ShowCreateGroupLegendPirate()
    {
        // Kept in a local before Close so the create-group dialog still gets the target after this
        // dialog is gone.
        P_WorldUnitInfo planetInfo = _targetInfo;
        Close();
        var yesnoDlg = Alert.YesNo(Lang.Get("本势力尚未对此传奇海盗发起宣战"));
        yesnoDlg.SetYesButonText(Lang.Get("宣战"));
        yesnoDlg.SetNoCallback(() =>
        {
            yesnoDlg.Close();
        });
        yesnoDlg.SetYesCallback(() =>
        {
            // The request is built from _targetInfo's position, land type and level when the yes
            // button is pressed.
            Rpc.Send<P_getLegendPirateInfo>("getLegendPirateInfo",
            Json.ToJsonString(_targetInfo.planet_id, _targetInfo.land_type, _targetInfo.land_lv),
            (data) =>
            {
                yesnoDlg.Close();
                var createG = DialogManager.Show<_D_CreateGroupBattle>();
                createG.OnShow(planetInfo, data.h_cost);
            });
        });
    }

    /// <summary>
    /// Handler for the action button, reached after the fleet alert check set up in OnCreate. It
    /// checks energy, plays the selection sounds, validates the fleet list, then after the heal
    /// step dispatches the attack, create or join request for _battleType.
    /// </summary>
    void SetAction()
    {
        if (_costEng > Uinfo.Instance.Res.TotalEnergy)
        {
            var dialog = DialogManager.Show<_D_JumpConfirm>();
            dialog.DoRes(ResType.Energy, _costEng);
            return;
        }

        // The sounds play before the empty-selection check, so they are heard even when the
        // message below stops the send.
        Game.Instance.AudioManager.PlaySound(AudioType.Battle, (int)FleetControllerSound.FleetSelectShip ,1f,0f,0f, 1f);
        Game.Instance.AudioManager.PlaySound(AudioType.Battle, (int)FleetControllerSound.FleetAssembly, 1f, 1f, 0f, 1f);
        string atkList = _myFleetMod.GetAtkList(false);
        // Base list is captured now; the success callbacks and the loop after the switch use this
        // snapshot to refresh protection time or base details.
        List<int> _atkBaseList = _myFleetMod.GetAtkBase();
        if (string.IsNullOrEmpty(atkList))
        {
            MessageManager.Show(Lang.Get("请选择出征舰队"));
            return;
        }

        DoGetReadyForBattle(
            () =>
            {
                switch (_battleType)
                {
                    case FLEET_ACTION_TYPE.GUARD:
                        // Guard and jammer attacks send only the planet id and fleet list and take
                        // an int reply; neither has an error callback here.
                        Rpc.SendWithTouchBlocking<int>("createSpaceStation", Json.ToJsonString(_targetInfo.planet_id, atkList),
                          (data) =>
                          {
                              RefreshWhenAction(atkList);
                              Game.Instance.AudioManager.PlaySound(AudioType.Battle, 10003, 1f, 0f, 0f, 1f);
                              Close();
                          }
                          );
                        break;
                    case FLEET_ACTION_TYPE.LAND_TYPE_USER_SPACE:
                        Rpc.SendWithTouchBlocking<int>("createAtkJammerGroup", Json.ToJsonString(_targetInfo.planet_id, atkList),
                          (data) =>
                          {
                              RefreshWhenAction(atkList);
                              Game.Instance.AudioManager.PlaySound(AudioType.Battle, 10003, 1f, 0f, 0f, 1f);
                              Close();
                          }
                          );
                        break;
                    case FLEET_ACTION_TYPE.PLANET:
                        Rpc.SendWithTouchBlocking<P_None>("addToGroup", Json.ToJsonString(_gtid, atkList, _targetInfo.land_type),
                           (data) =>
                           {
                               RefreshWhenAction(atkList);
                               TO_Report.Inst.PlaySound(10003);
                               Close();
                           },
                               (errorMsg) =>
                               {
                                   Alert.Ok(errorMsg);
                               }
                           );
                        break;
                    case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
                        // Create-war requires either cost item 10034, which skips the count check,
                        // or enough of item 13 to cover the cost count; otherwise nothing is sent
                        // and the dialog stays open.
                        if (_actionTypeParams.cost.id == 10034 || ItemHelper.IsCountEnough(13, _actionTypeParams.cost.count))
                        {
                            Rpc.SendWithTouchBlocking<P_None>("createAtkUserGroup", Json.ToJsonString(_targetInfo.planet_id, atkList, (int)_actionTypeParams.type, _targetInfo.land_type),
                              (_result) =>
                              {
                                  for (int i = 0; i < _atkBaseList.Count; i++)
                                  {
                                      if (_atkBaseList[i] == (int)BaseType.Capital)
                                      {
                                          Uinfo.Instance.Player.RefreshProtectTs();
                                      }
                                      else
                                      {
                                          Uinfo.Instance.Moon.RefreshBaseDetail(_atkBaseList[i]);
                                      }
                                  }
                                  JDDebug.Dump(_actionTypeParams.cost, "costItem");
                                  // The cost is subtracted locally after success: item 13 goes
                                  // through AddTili, any other id through the bag.
                                  if (_actionTypeParams.cost.id == 13)
                                  {
                                      PlayerInfo.Instance.AddTili(-_actionTypeParams.cost.count);
                                  }
                                  else
                                  {
                                      BagInfo.Instance.AddItem(_actionTypeParams.cost.id, -_actionTypeParams.cost.count);
                                  }
                                  RefreshWhenAction(atkList);
                                  TO_Report.Inst.PlaySound(10003);
                                  Game.Instance.AudioManager.PlaySound(AudioType.SFX, (int)SFXSound.BlitzAtkBasic, 1f, 0f, 0f, 1f);
                                  // The target planet is removed from the world controller before
                                  // closing.
                                  WorldConfig.WorldController.RemovePlanetId(_targetInfo.planet_id);
                                  Close();
                              });
                        }
                        break;
                    case FLEET_ACTION_TYPE.PLAYER:
                        Rpc.SendWithTouchBlocking<P_None>("addToGroup", Json.ToJsonString(_gtid, atkList, _targetInfo.land_type),
                            (data) =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            },
                                (errorMsg) =>
                                {
                                    Alert.Ok(errorMsg);
                                }
                            );
                        break;
                    case FLEET_ACTION_TYPE.PIRATE_LEGEND://传奇海盗
                        // Creates the legend pirate war with the target position and the extra
                        // type, then closes this dialog and opens the group battle view for the
                        // same target.
                        Rpc.SendWithTouchBlocking<P_None>("createAtkLegendPirate", Json.ToJsonString(_targetInfo.planet_id, atkList, (int)_extraInt),
                          (data) =>
                          {
                              TO_Report.Inst.PlaySound(10003);
                              RefreshWhenAction(atkList);
                              DialogManager.CloseDialog(this);//这里需要关闭进军界面
                              WorldWar.Inst.ShowCreateGroupBattle(_targetInfo, () =>{ });
                          }
                          );
                        break;
                    case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN://加入传奇海盗战争
                        // Looks up wars at the target position; if one belongs to the player's
                        // league, the fleets join it by that war's gtid; if none matches or the
                        // lookup fails, the declare-war prompt is shown.
                        WorldWar.GetGroupInfoDetailByPos(_targetInfo.planet_id, (warList) =>
                        {
                            int count = warList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                var warinfo = warList[i];
                                if (warinfo.league_id == LeagueInfo.Instance.Info.id)
                                {
                                    //如果已经有本盟的战争，那么直接加入
                                    Rpc.SendWithTouchBlocking<P_None>("addToGroup", Json.ToJsonString(warinfo.gtid, atkList, _targetInfo.land_type, (int)_extraInt),
                                        (data) =>
                                        {
                                            TO_Report.Inst.PlaySound(10003);
                                            RefreshWhenAction(atkList);
                                            DialogManager.CloseDialog(this);//这里需要关闭进军界面
                                        }
                                        );
                                    // Returns from the lookup callback so the declare-war prompt
                                    // below is reached only when no league war matched.
                                    return;
                                }
                            }
                            //没有队伍，询问一下
                            ShowCreateGroupLegendPirate();
                        }
                        , ShowCreateGroupLegendPirate);
                        break;
                    case FLEET_ACTION_TYPE.GEMINI_BOSS:
                        //双星Boss作为活动开启
                        ActInfo_2081.Instance.AtkWildBoss(_targetInfo, atkList, () => {
                            Close();
                            DialogManager.CloseDialog<_D_Top_2081GeminiBoss>();
                        });
                        break;
                    case FLEET_ACTION_TYPE.PLANET_REBEL://起义
                        Singleton<WorldRebelInfo>.Instance.AtkWildRebel(_targetInfo, atkList, () => {
                            RefreshWhenAction(atkList);
                            TO_Report.Inst.PlaySound(10003);
                            Close();
                            DialogManager.CloseDialog<_D_AtkWorldRebel>();
                        }
                        ,(errorMsg) =>
                        {
                            Alert.Ok(errorMsg);
                        }
                        );
                        break;
                    case FLEET_ACTION_TYPE.MSTATION_ATK:
                        Singleton<SeasonBattle>.Instance.AtkBHMonitor(_targetInfo.planet_id, atkList, _targetInfo.land_type,
                            () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Alert.Ok(Lang.Get("舰队已出发"));
                                Close();
                            });
                        break;
                    case FLEET_ACTION_TYPE.URGENT_MONSTER:
                        Singleton<UrgentTaskInfo>.Instance.AtkUrgentTaskMonster(_targetInfo, atkList, () =>
                        {
                            RefreshWhenAction(atkList);
                            TO_Report.Inst.PlaySound(10003);
                            Close();
                            DialogManager.CloseDialog<_D_Top_Star>();
                        }, (errorMsg) =>
                        {
                            Alert.Ok(errorMsg);
                        });
                        break;
                    case FLEET_ACTION_TYPE.WANDER_ROBOT:
                        Singleton<PlanetContendBattle>.Instance.AttackWanderRobot(_targetInfo.planet_id,atkList, () => {
                            RefreshWhenAction(atkList);
                            TO_Report.Inst.PlaySound(10003);
                            Close();
                            DialogManager.CloseDialog<_D_Top_Star>();
                        });
                        break;
                    case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
                        // Each activity branch checks its instance and silently sends nothing when
                        // the activity data is absent.
                        var nebulaInfo = ActInfo_2105.Instance;
                        if (nebulaInfo != null)
                        {
                            nebulaInfo.AttackLimitTimeLocation(_targetInfo, atkList, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            }, (errorMsg) =>
                             {
                                 Alert.Ok(errorMsg);
                             });
                        }
                        break;
                    case FLEET_ACTION_TYPE.OBSOLETE_BASE:
                        var info = ActInfo_2108.Instance;
                        if (info != null)
                        {
                            info.AtkDropBase(_targetInfo.planet_id, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    case FLEET_ACTION_TYPE.OBSOLETE_STAR:
                        // The same item 13 count check as create-war guards this send, without the
                        // 10034 alternative.
                        if (ItemHelper.IsCountEnough(13, _actionTypeParams.cost.count))
                        {
                            var starGateInfo = ActInfo_2108.Instance;
                            if (starGateInfo != null)
                            {
                                starGateInfo.AtkDropStar(_targetInfo.planet_id, atkList, (int)_actionTypeParams.type, _targetInfo.land_type, () =>
                                {
                                    JDDebug.Dump(_actionTypeParams.cost, "costItem");
                                    for (int i = 0; i < _atkBaseList.Count; i++)
                                    {
                                        if (_atkBaseList[i] == (int)BaseType.Capital)
                                        {
                                            Uinfo.Instance.Player.RefreshProtectTs();
                                        }
                                        else
                                        {
                                            Uinfo.Instance.Moon.RefreshBaseDetail(_atkBaseList[i]);
                                        }
                                    }
                                    if (_actionTypeParams.cost.id == 13)
                                    {
                                        PlayerInfo.Instance.AddTili(-_actionTypeParams.cost.count);
                                    }
                                    else
                                    {
                                        BagInfo.Instance.AddItem(_actionTypeParams.cost.id, -_actionTypeParams.cost.count);
                                    }
                                    RefreshWhenAction(atkList);
                                    TO_Report.Inst.PlaySound(10003);
                                    Close();
                                });
                            }
                        }
                        break;
                    case FLEET_ACTION_TYPE.SIMULATE_BASE:
                    case FLEET_ACTION_TYPE.CREATE_SIMULATE_BASE:
                        var infoSimulateBase = ActInfo_2108.Instance;
                        if(infoSimulateBase != null)
                        {
                            infoSimulateBase.AttackCopyBase(_targetInfo.planet_id, atkList, (int)_actionTypeParams.type, _targetInfo.land_type, () =>
                            {
                                JDDebug.Dump(_actionTypeParams.cost, "costItem");
                                for (int i = 0; i < _atkBaseList.Count; i++)
                                {
                                    if (_atkBaseList[i] == (int)BaseType.Capital)
                                    {
                                        Uinfo.Instance.Player.RefreshProtectTs();
                                    }
                                    else
                                    {
                                        Uinfo.Instance.Moon.RefreshBaseDetail(_atkBaseList[i]);
                                    }
                                }
                                if (_actionTypeParams.cost.id == 13)
                                {
                                    PlayerInfo.Instance.AddTili(-_actionTypeParams.cost.count);
                                }
                                else
                                {
                                    BagInfo.Instance.AddItem(_actionTypeParams.cost.id, -_actionTypeParams.cost.count);
                                }
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    case FLEET_ACTION_TYPE.STAR_GATE_JOIN:
                    case FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN:
                    case FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE_JOIN:
                        var infoActStarGate = ActInfo_2108.Instance;
                        if (infoActStarGate != null)
                        {
                            // The player's state is compared with the target's: a different state
                            // joins the attack side, a matching state joins the defense side.
                            if (PlayerInfo.Instance.Info.ustate != _targetInfo.state)
                            {
                                infoActStarGate.Join2108StarAttackBattle(_gtid, atkList, _targetInfo.land_type, () =>
                                {
                                    for (int i = 0; i < _atkBaseList.Count; i++)
                                    {
                                        if (_atkBaseList[i] == (int)BaseType.Capital)
                                        {
                                            Uinfo.Instance.Player.RefreshProtectTs();
                                        }
                                        else
                                        {
                                            Uinfo.Instance.Moon.RefreshBaseDetail(_atkBaseList[i]);
                                        }
                                    }
                                    RefreshWhenAction(atkList);
                                    TO_Report.Inst.PlaySound(10003);
                                    Close();
                                });
                                // Leaves the switch so the defense join below is not also sent.
                                break;
                            }
                            infoActStarGate.Join2108StarDefBattle(_gtid, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    case FLEET_ACTION_TYPE.ACT_2108_PIRATE:
                        var info2108 = ActInfo_2108.Instance;
                        if (info2108 != null)
                        {
                            info2108.Attack2108Pirate(_targetInfo.planet_id, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    case FLEET_ACTION_TYPE.ACT_2108_PIRATE_BOSS:
                        var infoBoss = ActInfo_2108.Instance;
                        if (infoBoss != null)
                        {
                            infoBoss.Attack2108Boss(_targetInfo.planet_id, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    case FLEET_ACTION_TYPE.CIRCLE_RUINS:
                        var infoRuins = ActInfo_2108.Instance;
                        if (infoRuins != null)
                        {
                            infoRuins.SendTeamToCenter(atkList, () =>
                            {
                                for (int i = 0; i < _atkBaseList.Count; i++)
                                {
                                    if (_atkBaseList[i] == (int)BaseType.Capital)
                                    {
                                        Uinfo.Instance.Player.RefreshProtectTs();
                                    }
                                    else
                                    {
                                        Uinfo.Instance.Moon.RefreshBaseDetail(_atkBaseList[i]);
                                    }
                                }
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    case FLEET_ACTION_TYPE.ACT_2110_PIRATE_BOSS:
                        var info2110 = ActInfo_2110.Instance;
                        if (info2110 != null)
                        {
                            var roomInfo = info2110.FindRoomInfoByPos(_targetInfo.planet_id);
                            // If no room matches the boss position, the boss is treated as gone:
                            // alert, close this dialog and the boss panel, and return before the
                            // base refresh loop after the switch.
                            if (_targetInfo == null || roomInfo == null)
                            {
                                Alert.Ok(Lang.Get("Boss已消失"));
                                Close();
                                DialogManager.CloseDialog<_D_Top_2110Boss>();
                                return;
                            }

                            // The room's join ticket is passed along with the position, fleets and
                            // land type.
                            info2110.AttackBoss(_targetInfo.planet_id, atkList, _targetInfo.land_type,
                                roomInfo.join_ticket,
                                () =>
                                {
                                    RefreshWhenAction(atkList);
                                    TO_Report.Inst.PlaySound(10003);
                                    Close();
                                });
                        }
                        break;
                    case FLEET_ACTION_TYPE.ACT_AURORA_PIRATE:
                        Rpc.SendWithTouchBlocking<P_2110AttackBoss>("atkAct2087AiNpc", Json.ToJsonString(_targetInfo.planet_id, atkList, _targetInfo.land_type),
                            (data) =>{
                                // When the reply carries spent items, they are removed through
                                // AddAndReduceItem with an empty gain string.
                                if(!string.IsNullOrEmpty(data.cost_item))
                                {
                                     Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                                }
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        break;
                    case FLEET_ACTION_TYPE.ACT_2071_REBEL:
                        var info2071 = ActInfo_2071.Instance;
                        if (info2071 != null)
                        {
                            info2071.AttackActPirate(_targetInfo.planet_id, atkList, _targetInfo.land_type, () =>
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                                Close();
                            });
                        }
                        break;
                    default:
                        // Every other type uses doAtkCastle with blitz check off; the reply is
                        // read as a JSON array whose first element is a result code.
                        Rpc.SendWithTouchBlocking("doAtkCastle", Json.ToJsonString(_targetInfo.planet_id, atkList, _targetInfo.land_type, (int)IsBlitzCheck.No), (LitJson.JsonData data) =>
                        {
                            LitJson.JsonData jd = data;
                            // Code 1 means success; code 100 refreshes fleets but alerts with the
                            // code; any other code shows the translated message from the second
                            // element. All three paths close the dialog.
                            if ((int)jd[0] == 1)
                            {
                                RefreshWhenAction(atkList);
                                TO_Report.Inst.PlaySound(10003);
                            }
                            else if ((int)jd[0] == 100)
                            {
                                RefreshWhenAction(atkList);
                                Alert.Ok(Lang.Get("未定义返回值:{0}", 100));
                            }
                            else
                            {
                                Alert.Ok(Lang.TranslateJsonString(data[1].ToString(), false)); //其他
                            }
                            Close();
                        });
                        break;

                }
                // Runs synchronously right after the request above is dispatched, for every type
                // except the 2110 boss-gone return, and does not wait for any reply.
                for (int i = 0; i < _atkBaseList.Count; i++)
                {
                    if (_atkBaseList[i] == (int)BaseType.Capital)
                    {
                        Uinfo.Instance.Player.RefreshProtectTs();
                    }
                    else
                    {
                        Uinfo.Instance.Moon.RefreshBaseDetail(_atkBaseList[i]);
                    }
                }
            });
    }

    /// <summary>
    /// Runs the fleet picker's ready step and then the given action. When ships were healed, input
    /// is blocked and the action waits for a tween lasting _Action_FleetGroup._healDelay; otherwise
    /// it runs at once.
    /// </summary>
    void DoGetReadyForBattle(System.Action _actionCallback)
    {
        _myFleetMod.GetReadyForBattle(delegate (bool _healed)
        {   // 点击补血
            if (_healed)
            {
                _touchLock.gameObject.SetActive(true);
                // Kills earlier tweens on the button so a previous delayed callback cannot finish
                // and fire the action a second time.
                _btnAction.transform.DOKill();
                // The tween serves only to delay the callback by the heal delay.
                _btnAction.transform.DOScaleX(1, _Action_FleetGroup._healDelay).OnComplete(() =>
                {
                    _actionCallback();
                    _touchLock.gameObject.SetActive(false);
                });
            }
            else
            {
                _actionCallback();
            }
        }, true);
    }

    /// <summary>
    /// 展示信息
    /// </summary>
    void GiveMeActionBasicInfo()
    {
        // Resets the jammer count so a value from a previous target is not reused; only the
        // getTargetAroundJammer replies set it again.
        _jammerCount = 0;
        _touchLock.gameObject.SetActive(false);
        if (_targetInfo != null)
        {
            // The base-derived travel time is computed only when a target exists; without one it
            // and the time text fall back to zero and empty.
            _reachTime = WorldUtils.Inst.GetReachTimeFromBase(_targetInfo.planet_id, _targetInfo.GetPlanetType());
            stime = WorldUtils.CountTime(_reachTime);
        }
        else
        {
            _reachTime = 0;
            stime = ("");
        }

        // Defaults for every type; the first switch below overrides the buttons and group tag
        // where needed.
        _titleDefault.gameObject.SetActive(true);
        _titleStage.gameObject.SetActive(false);
        _tagGroup.SetActive(false);
        _btnDefense.gameObject.SetActive(false);
        _btnAction.gameObject.SetActive(true);

        // First switch chooses the header text and which of the action or defense buttons is
        // visible; the second sets the header label, confirm text and countdown; the third places
        // the travel time text.
        switch (_battleType)
        {
            case FLEET_ACTION_TYPE.PIRATE://讨伐海盗
            case FLEET_ACTION_TYPE.STAR_SPAWN:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE_BOSS:
            case FLEET_ACTION_TYPE.ACT_2110_PIRATE_BOSS:
            case FLEET_ACTION_TYPE.ACT_AURORA_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2071_REBEL:
                sbattle = string.Format(Lang.Get("讨伐 Lv.{0} {1}"), _targetInfo.land_lv, _targetInfo.planet_name2);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.PIRATE_LEGEND://传奇海盗 显示的时间是联盟的
                sbattle = string.Format(Lang.Get("Lv.{0} {1}"), _targetInfo.land_lv, _targetInfo.planet_name2);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN://加入传奇海盗 显示的时间是战争的
            case FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE_JOIN:
                sbattle = string.Format(Lang.Get("Lv.{0} {1}"), _targetInfo.land_lv, _targetInfo.planet_name2);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.CIRCLE_RUINS:
                sbattle = string.Format(Lang.Get("Lv.{0} {1}"), _targetInfo.land_lv, _targetInfo.planet_name2);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.PLANET://星球战争
                // Targets in the player's own league get the defense button with a relabelled
                // caption; other targets get the attack button.
                if (_targetInfo.league_id == LeagueInfo.Instance.Info.id)
                {
                    sbattle = Lang.Get("防守星球");
                    _btnDefense.gameObject.SetActive(true);
                    _txt_Defense.text = Lang.Get("出击");
                    _btnAction.gameObject.SetActive(false);
                }
                else
                {
                    sbattle = Lang.Get("进攻星球");
                    _btnDefense.gameObject.SetActive(false);
                    _btnAction.gameObject.SetActive(true);
                }

                // A wormhole target replaces the header with a text built from planet_name,
                // whichever button branch ran above.
                if (_targetInfo.land_type == (int)PlanetType.WormHole)
                {
                    sbattle = Lang.Get("讨伐{0}", _targetInfo.planet_name);
                }
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
            case FLEET_ACTION_TYPE.CREATE_SIMULATE_BASE:
                // Header shows the scale type name and the war duration in two colours;
                // RefreshCreatePlayerAttackStatus later rewrites it once bases are chosen.
                sbattle = string.Format("<color=#00FFFFFF>{0}</color> <color=#FFFF66FF>{1}</color>",
                _actionTypeParams.scaleTypeName, WorldUtils.CountTime(_actionTypeParams.time));
                // Blitz war types hide the group tag; every other create-war type shows it.
                switch (_actionTypeParams.type)
                {
                    case PlayerWarType.Blitz:
                    case PlayerWarType.NewBlitz:
                        _tagGroup.SetActive(false);
                        break;
                    default:
                        _tagGroup.SetActive(true);
                        break;

                }
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.PLAYER://玩家战争
            case FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN:
                if (_targetInfo.league_id == LeagueInfo.Instance.Info.id)
                {
                    sbattle = string.Format(Lang.Get("参与防守"));
                    _txt_Defense.text = Lang.Get("出击");
                    _btnDefense.gameObject.SetActive(true);
                    _btnAction.gameObject.SetActive(false);
                }
                else
                {
                    sbattle = string.Format(Lang.Get("参与进攻"));
                    _btnDefense.gameObject.SetActive(false);
                    _btnAction.gameObject.SetActive(true);
                }
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.REINFORCE://驻防
                sbattle = Lang.Get("驻防任务");
                _txt_Defense.text = Lang.Get("驻防");
                _btnDefense.gameObject.SetActive(true);
                _btnAction.gameObject.SetActive(false);
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.RES://采矿
                sbattle = Lang.Get("占领资源矿");
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.GUARD://进攻空间站
                sbattle = Lang.Get("进攻空间站");
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.PLANET_REBEL://进攻起义
                sbattle = string.Format(Lang.Get("讨伐 Lv.{0} {1}"), _targetInfo.land_lv, _targetInfo.planet_name2);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.MSTATION_GARRISON:
                sbattle = Lang.Get("驻防任务");
                _txt_Defense.text = Lang.Get("驻防");
                _btnDefense.gameObject.SetActive(true);
                _btnAction.gameObject.SetActive(false);
                _tagGroup.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.MSTATION_ATK:
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.WANDER_ROBOT:
            case FLEET_ACTION_TYPE.OBSOLETE_BASE:
            case FLEET_ACTION_TYPE.OBSOLETE_STAR:
                sbattle = string.Format(Lang.Get("讨伐 Lv.{0} {1}"), _targetInfo.land_lv, _targetInfo.planet_name2);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            // Repair leaves sbattle alone here; the second switch builds it from the castle name.
            case FLEET_ACTION_TYPE.NpcPlanetGarrisonOrRepair:
                _btnDefense.gameObject.SetActive(true);
                _btnAction.gameObject.SetActive(false);
                _txt_Defense.text = Lang.Get("修复");
                break;
            case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
                sbattle = string.Format(Lang.Get("讨伐 Lv.{0} {1}"), _targetInfo.land_lv, Lang.Get("星云"));
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            case FLEET_ACTION_TYPE.GEMINI_BOSS:
                sbattle = Cfg.WorldMonst.GetMonstName(_bossId);
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
            default:
                sbattle = Lang.Get("未知类型");
                _btnDefense.gameObject.SetActive(false);
                _btnAction.gameObject.SetActive(true);
                break;
        }

        // Types that get -1 stop UpdateTime's countdown; the group-war types keep the end time set
        // by their OnShow method, so that method must assign _battleEndTs before calling in.
        switch (_battleType)
        {
            case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.WANDER_ROBOT:
            case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
                _battleEndTs = -1;
                _text_BattleType.text = sbattle;
                _text_CostEng.text = string.Empty;
                _txtActionConfirm.text = Lang.Get("出击");
                break;
            case FLEET_ACTION_TYPE.PLANET://星球大战
            case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN:
            case FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE_JOIN:
            case FLEET_ACTION_TYPE.PLAYER://对玩家大世界
            case FLEET_ACTION_TYPE.PLANET_REBEL://进攻起义
            case FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN: //加入模拟基地
                // Draws the header as sbattle plus time left until _battleEndTs.
                ShowBattleEndTime();
                _txtActionConfirm.text = Lang.Get("出击");
                break;
            case FLEET_ACTION_TYPE.REINFORCE:
            case FLEET_ACTION_TYPE.MSTATION_GARRISON:
                _battleEndTs = -1;
                _txtActionConfirm.text = Lang.Get("驻防");
                // The format places the planet name as argument one and the world position string
                // as argument zero.
                _text_BattleType.text = string.Format(Lang.Get("<color=#00FFFFFF>驻防{1} {0}</color>"), WorldPositionCul.PlanetId_to_WorldPos_String(_targetInfo.planet_id), _targetInfo.planet_name2);
                break;
            case FLEET_ACTION_TYPE.NpcPlanetGarrisonOrRepair:
                // Planet id is converted to grid coordinates, whose x and y look up the castle
                // name shown after the level.
                UnityEngine.Vector2 castlePos = Vector2Extension.VectorForPlanetID(_targetInfo.planet_id);
                var sString = string.Format("Lv.{0}",_targetInfo.land_lv) + Cfg.CastleName.GetData((int)castlePos.x, (int)castlePos.y).planet_name;
                _text_BattleType.text = Lang.Get("修复") + sString;
                sbattle = Lang.Get("修复") + sString;
                break;
            default:
                _battleEndTs = -1;
                _text_BattleType.text = sbattle;
                _txtActionConfirm.text = Lang.Get("出击");
                break;
        }

        // Types that show the cost text drop the travel time line to y -17; all others put it at y
        // 0 and hide the cost text.
        var posForTime = _text_FleetTime.transform.localPosition;
        switch (_battleType)
        {
            case FLEET_ACTION_TYPE.PIRATE://讨伐海盗
            case FLEET_ACTION_TYPE.PIRATE_LEGEND:
            case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN:
            case FLEET_ACTION_TYPE.REINFORCE:
            case FLEET_ACTION_TYPE.PLANET_REBEL:
            case FLEET_ACTION_TYPE.MSTATION_GARRISON:
            case FLEET_ACTION_TYPE.MSTATION_ATK:
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.STAR_SPAWN:
            case FLEET_ACTION_TYPE.WANDER_ROBOT:
            case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
            case FLEET_ACTION_TYPE.OBSOLETE_BASE:
            case FLEET_ACTION_TYPE.OBSOLETE_STAR:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2108_PIRATE_BOSS:
            case FLEET_ACTION_TYPE.ACT_2110_PIRATE_BOSS:
            case FLEET_ACTION_TYPE.ACT_AURORA_PIRATE:
            case FLEET_ACTION_TYPE.ACT_2071_REBEL:
                _text_CostEng.gameObject.SetActive(true);
                posForTime.y = -17f;
                _text_FleetTime.transform.localPosition = posForTime;
                break;
            default:
                _text_CostEng.gameObject.SetActive(false);
                posForTime.y = 0f;
                _text_FleetTime.transform.localPosition = posForTime;
                break;
        }
    }

    /// <summary>
    /// Writes the fleet travel time line from a time in seconds, formatted by WorldUtils.CountTime.
    /// </summary>
    public void RefreshFleetTime(int time)
    {
        //设置一下航行时间
        _text_FleetTime.text = string.Format(Lang.Get("舰队航行时间 {0}"), WorldUtils.CountTime(time));
    }
    /// <summary>
    /// Formats the header with sbattle and the time remaining until _battleEndTs, in two colours.
    /// </summary>
    private void ShowBattleEndTime()
    {
        _text_BattleType.text = string.Format("<color=#00FFFFFF>{0}</color>  <color=#FFFF66FF>{1}</color>", sbattle, WorldUtils.getLastTime(_battleEndTs));
    }

    public int GetJammerCount()
    {
        return _jammerCount;
    }


    /// <summary>
    /// Generic attack entry: the planet type chooses among wandering robot, star spawn, 2108 pirate
    /// and the three rebel types; any other type is treated as a pirate attack.
    /// </summary>
    public void OnShow(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        switch (targetInfo.GetPlanetType())
        {
            case PlanetType.WanderRobot:
                _battleType = FLEET_ACTION_TYPE.WANDER_ROBOT;
                break;
            case PlanetType.StarSpawn:
                _battleType = FLEET_ACTION_TYPE.STAR_SPAWN;
                break;
            case PlanetType.Act2108Pirate:
                _battleType = FLEET_ACTION_TYPE.ACT_2108_PIRATE;
                break;
            case PlanetType.RebelCloned:
            case PlanetType.RebelCrystal:
            case PlanetType.RebelAutonomousMech:
                _battleType = FLEET_ACTION_TYPE.ACT_2071_REBEL;
                break;
            default:
                _battleType = FLEET_ACTION_TYPE.PIRATE;
                break;
        };
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    /// <summary>
    /// Opens the create-war view. A 2108 copy base refreshes the picker at once; any other target
    /// first fetches the jammer count and refreshes only when it arrives, passing the longest time
    /// of the chosen war type.
    /// </summary>
    public void OnShowCreatePlayerWar(P_WorldUnitInfo targetInfo, ActionTypeParams actionParam)
    {
        _battleType = targetInfo.GetPlanetType() == PlanetType.Act2108CopyBase ? FLEET_ACTION_TYPE.CREATE_SIMULATE_BASE : FLEET_ACTION_TYPE.CREATE_PLAYERATTACK;
        _targetInfo = targetInfo;
        _actionTypeParams = actionParam;
        GiveMeActionBasicInfo();

        if (_battleType == FLEET_ACTION_TYPE.CREATE_SIMULATE_BASE)
        {
            _myFleetMod.Refresh(_battleType, targetInfo, 0, 0, actionParam.type);
        }
        else
        {
            Rpc.SendWithTouchBlocking<P_getTargetAroundJammer>("getTargetAroundJammer", Json.ToJsonString(_targetInfo.planet_id), dataResult =>
            {
                _jammerCount = dataResult.count;
                // Runs in the reply, so RefreshCreatePlayerAttackStatus sees the new jammer count
                // when later selections recompute times.
                _myFleetMod.Refresh(_battleType, targetInfo, _actionTypeParams.GetMaxTypeTime, 0, actionParam.type);
            });
        }
    }

    /// <summary>
    /// Opens the join view for an existing player war; the end time and group id must be set before
    /// GiveMeActionBasicInfo so the countdown shows.
    /// </summary>
    public void OnShowPlayerWar(P_WorldUnitInfo targetInfo, int gtid, int endTs)
    {
        _battleEndTs = endTs;
        _gtid = gtid;
        _targetInfo = targetInfo;
        _battleType = targetInfo.GetPlanetType() == PlanetType.Act2108CopyBase ? FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN : FLEET_ACTION_TYPE.PLAYER;
        GiveMeActionBasicInfo();
        // Jammers are fetched only when the target's state differs from the player's and the
        // target is not a copy base; otherwise the picker refreshes at once without a jammer
        // count.
        if (targetInfo.state != PlayerInfo.Instance.Info.ustate && targetInfo.GetPlanetType() != PlanetType.Act2108CopyBase)
        {
            Rpc.SendWithTouchBlocking<P_getTargetAroundJammer>("getTargetAroundJammer", Json.ToJsonString(_targetInfo.planet_id), dataResult =>
            {
                _jammerCount = dataResult.count;
                _myFleetMod.Refresh(_battleType, targetInfo, 0, _battleEndTs, PlayerWarType.Undefine);
            });
        }
        else
        {
            _myFleetMod.Refresh(_battleType, targetInfo, 0, _battleEndTs, PlayerWarType.Undefine);
        }
    }

    /// <summary>
    /// Joins a legend pirate war; the given cost is stored in _costItem and the end time drives the
    /// countdown.
    /// </summary>
    public void OnShowLegendPirate_Join(P_WorldUnitInfo targetInfo, int h_cost, int endTs)
    {
        _battleEndTs = endTs;
        _costItem.id = 40;//任务令
        _costItem.count = h_cost;
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN;
        GiveMeActionBasicInfo();

        _myFleetMod.Refresh(_battleType, targetInfo, 0, _battleEndTs, PlayerWarType.Undefine);
    }

    public void OnShowPlanetWar(P_WorldUnitInfo targetInfo, int gtid, int endTs)
    {
        _battleEndTs = endTs;
        _gtid = gtid;
        _targetInfo = targetInfo;
        // A 2108 star gate target becomes a star gate join; any other planet becomes a planet war
        // join.
        _battleType = targetInfo.GetPlanetType() == PlanetType.Act2108StarGate ? FLEET_ACTION_TYPE.STAR_GATE_JOIN : FLEET_ACTION_TYPE.PLANET;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0, endTs);
    }

    public void OnShowAttackGuard(P_WorldUnitInfo planetInfo)
    {
        _targetInfo = planetInfo;
        _battleType = FLEET_ACTION_TYPE.GUARD;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, planetInfo, 0);
    }

    public void OnShowAttackSpaceDisturb(P_WorldUnitInfo planetInfo)
    {
        _targetInfo = planetInfo;
        _battleType = FLEET_ACTION_TYPE.LAND_TYPE_USER_SPACE;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, planetInfo, 0);
    }

    public void OnShowAttackUrgentTaskMonster(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.URGENT_MONSTER;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, _targetInfo, 0);
        // At most three fleets can be added to this attack.
        _myFleetMod.SetMaxJoinFleet(3);
    }

    public void OnShowReinForce(P_WorldUnitInfo targetInfo, int usedDefenseFleet, int maxDefenseFleet)
    {
        _usedDefenseFleet = usedDefenseFleet;
        _maxDefenseFleet = maxDefenseFleet;
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.REINFORCE;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
        // The limit is the free garrison slots; for example 5 maximum with 2 used allows 3 more
        // fleets.
        _myFleetMod.SetMaxJoinFleet(_maxDefenseFleet - _usedDefenseFleet);
    }

    public void OnShowGarrison(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.MSTATION_GARRISON;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
        _myFleetMod.SetMaxJoinFleet(3);
    }

    public void OnAtkMStation(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.MSTATION_ATK;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    public void OnAtkMStationWild(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.MSTATIONWild_ATK;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    //发起双星Boss战争
    public void OnShowAttackGeminiBoss(P_WorldUnitInfo planetInfo, int bossId)
    {
        _targetInfo = planetInfo;
        _battleType = FLEET_ACTION_TYPE.GEMINI_BOSS;
        _bossId = bossId;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, _targetInfo, 0);
        // Only one fleet can be sent against the boss.
        _myFleetMod.SetMaxJoinFleet(1);
    }

    //发起起义战争
    public void OnShowAttackRebel(P_WorldUnitInfo planetInfo, P_RebelInfo rebelInfo)
    {
        _targetInfo = planetInfo;
        // The rebel end time is stored before GiveMeActionBasicInfo, which shows it as a countdown
        // for this type.
        _battleEndTs = (int)rebelInfo.end_ts;
        _battleType = FLEET_ACTION_TYPE.PLANET_REBEL;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, _targetInfo, 0);
        _myFleetMod.SetMaxJoinFleet(3);
    }

    //发起星云战争
    public void OnShowAttackNebula(P_WorldUnitInfo planetInfo)
    {
        _targetInfo = planetInfo;
        _battleType = FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, _targetInfo, 0);
        _myFleetMod.SetMaxJoinFleet(1);
    }

    //发起废弃基地战争
    public void OnShowAttackObsoleteBase(P_WorldUnitInfo planetInfo)
    {
        _targetInfo = planetInfo;
        _battleType = FLEET_ACTION_TYPE.OBSOLETE_BASE;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, _targetInfo, 0);
        _myFleetMod.SetMaxJoinFleet(3);
    }

    //发起废弃星星门战争
    public void OnShowAttackStarGate(P_WorldUnitInfo planetInfo, ActionTypeParams actionParam)
    {
        _targetInfo = planetInfo;
        _battleType = FLEET_ACTION_TYPE.OBSOLETE_STAR;
        _actionTypeParams = actionParam;
        GiveMeActionBasicInfo();
        // The war type from the params is passed on so the picker can apply it, as in the
        // create-war path.
        _myFleetMod.Refresh(_battleType, _targetInfo, 0, 0, actionParam.type);
    }

    public void OnShow2108Pirate(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.ACT_2108_PIRATE;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    /// <summary>
    /// The end time is stored, but the second layout switch keeps it for this type while the picker
    /// refresh receives no end time.
    /// </summary>
    public void OnShow2108LegendPirate_Join(P_WorldUnitInfo targetInfo, int gtid, int endTs)
    {
        _battleEndTs = endTs;
        _gtid = gtid;
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.ACT_2108_LEGEND_PIRATE_JOIN;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    public void OnShow2108Boss(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.ACT_2108_PIRATE_BOSS;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    public void OnShow2108CircleRuins(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.CIRCLE_RUINS;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    public void OnShowCopyBaseJoinWar(P_WorldUnitInfo targetInfo, int gtid, int endTs)
    {
        _battleEndTs = endTs;
        _gtid = gtid;
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.SIMULATE_BASE_JOIN;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0, _battleEndTs);
    }

    public void OnShow2110Boss(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.ACT_2110_PIRATE_BOSS;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    public void OnShowAttackAuroraPirate(P_WorldUnitInfo targetInfo)
    {
        _targetInfo = targetInfo;
        _battleType = FLEET_ACTION_TYPE.ACT_AURORA_PIRATE;
        GiveMeActionBasicInfo();
        _myFleetMod.Refresh(_battleType, targetInfo, 0);
    }

    /// <summary>
    /// Shows selected fleets plus base fleets against the maximum; for example base 2, selection 3,
    /// max 6 gives 5/6 in plain colour, while selection 4 reaches 6/6 and uses the highlight
    /// colour.
    /// </summary>
    void ShowGroupFleetCount(int myFleetCount)
    {
        if (myFleetCount + _baseFleetCount < _maxFleetCount)
        {
            _text_CostEng.text = string.Format(Lang.Get("<color=#99FFFF>舰队规模：</color>{0}/{1}"), _baseFleetCount + myFleetCount, _maxFleetCount);
        }
        else
        {
            _text_CostEng.text = string.Format(Lang.Get("<color=#99FFFF>舰队规模：</color><color=#FFCC00>{0}/{1}</color>"), _baseFleetCount + myFleetCount, _maxFleetCount);
        }
    }

    /// <summary>
    /// Recomputes the war duration from every selected base. For each it adds 60 per jammer to the
    /// reach time, keeps the result with the largest basic time, and may replace the time with a
    /// fixed value when the base lies in the center area.
    /// </summary>
    void RefreshCreatePlayerAttackStatus()
    {
        // Both fields start at zero so the maximum search begins fresh; with no bases selected
        // time stays 0 and the header shows only the type name.
        _actionTypeParams.time = 0;
        _actionTypeParams.basicTime = 0;
        List<int> _dataAtkBaseList = _myFleetMod.GetAtkBase();
        for (int i = 0; i < _dataAtkBaseList.Count; i++)
        {
            BaseType tempBaseType = (BaseType)_dataAtkBaseList[i];
            // Example: a base 400 away with 2 jammers gives 400 + 2 * 60 = 520 before the war
            // type's timing rules are applied.
            var baseReachTime = WorldUtils.GetReachTime(Uinfo.Instance.Moon.GetStrongholdPlanetID((int)tempBaseType), _targetInfo.planet_id, _targetInfo.GetPlanetType()) + _jammerCount * 60;
            var _ssTemp = _D_CreateAttackPlayer.GetActionTimeEnable(_actionTypeParams.type, baseReachTime);
            JDDebug.Dump(_ssTemp, " FLEET_ACTION_TYPE.CREATE_PLAYERATTACK ");
            // Only a strictly larger basic time replaces the stored pair, so the slowest base
            // decides the duration.
            if (_ssTemp.basicTime > _actionTypeParams.basicTime)
            {
                _actionTypeParams.basicTime = _ssTemp.basicTime;
                _actionTypeParams.time = _ssTemp.totalTime;
            }
            // The center-area rule is skipped for a dead star base when the target's area has a
            // wormhole.
            if (tempBaseType != BaseType.DeadStar || !Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(_targetInfo.planet_id))
            {
                int areaIndex = WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.GetStrongholdPlanetID((int)tempBaseType));
                // A base in the center area attacking a target outside it gets a fixed duration:
                // 300 for blitz types, 600 for assault, 900 for crusade, 300 otherwise, overriding
                // the time found above.
                if (areaIndex == WorldConfig.CENTER_AREA_INDEX &&
                    areaIndex != WorldPositionCul.GetAreaIndex(_targetInfo.planet_id))
                {
                    int fixedTime = 0;
                    switch (_actionTypeParams.type)
                    {
                        case PlayerWarType.Blitz:
                        case PlayerWarType.NewBlitz:
                            fixedTime = 300;
                            break;
                        case PlayerWarType.Assault:
                            fixedTime = 600;
                            break;
                        case PlayerWarType.Crusade:
                            fixedTime = 900;
                            break;
                        default:
                            fixedTime = 300;
                            break;
                    }
                    _actionTypeParams.time = fixedTime;
                }
            }
        }
        if (_actionTypeParams.time > 0)
        {
            sbattle = string.Format("<color=#00FFFFFF>{0}</color> <color=#FFFF66FF>{1}</color>", _actionTypeParams.scaleTypeName, WorldUtils.CountTime(_actionTypeParams.time));
        }
        else
        {
            sbattle = string.Format("<color=#00FFFFFF>{0}</color>", _actionTypeParams.scaleTypeName, WorldUtils.CountTime(_actionTypeParams.time));
        }
        
        _text_BattleType.text = sbattle;
    }

    /// <summary>
    /// Called when the selection changes; resets the cost and text, then for each battle type shows
    /// energy cost, fleet counts, the countdown, or nothing.
    /// </summary>
    public void RefreshActionCost(int soldierNum, int reachTime)
    {
        var atkList = _myFleetMod.GetAtkFleetItem();
        // With at least one fleet selected, the first selected fleet's reach time replaces the
        // base-derived value used in the cost formula.
        if(atkList.Count > 0)
        {
            _reachTime = atkList[0].GetReachTime();
        }
        _text_CostEng.text = string.Empty;
        // Zeroing here means types without an energy cost always pass the energy check in
        // SetAction and SetDefense.
        _costEng = 0;
        switch (_battleType)
        {
            case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
            case FLEET_ACTION_TYPE.OBSOLETE_STAR:
                RefreshCreatePlayerAttackStatus();
                break;
            case FLEET_ACTION_TYPE.PIRATE_LEGEND:
            case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN:
                ShowGroupFleetCount(_myFleetMod.AtkFleetCount);
                break;
            case FLEET_ACTION_TYPE.PIRATE://讨伐海盗
            case FLEET_ACTION_TYPE.PLANET_REBEL://进攻起义
            case FLEET_ACTION_TYPE.MSTATION_ATK:
            case FLEET_ACTION_TYPE.MSTATIONWild_ATK:
            case FLEET_ACTION_TYPE.URGENT_MONSTER:
            case FLEET_ACTION_TYPE.STAR_SPAWN:
            case FLEET_ACTION_TYPE.WANDER_ROBOT:
            case FLEET_ACTION_TYPE.LIMIT_TIME_LOCATION:
            case FLEET_ACTION_TYPE.OBSOLETE_BASE:
            case FLEET_ACTION_TYPE.ACT_2071_REBEL:

                // Energy cost depends on the soldier number and the reach time; the cost line
                // appears only when the result is above zero.
                _costEng = WorldUtils.GetActionCostEng(soldierNum, _reachTime);
                if (_costEng > 0)
                {
                    _text_CostEng.text = string.Format(Lang.Get("<color=#99FFFF>消耗{1}：</color>{0}"), _costEng, Cfg.Item.GetItemName(3));
                }
                break;
            case FLEET_ACTION_TYPE.PLANET://星球大战
            case FLEET_ACTION_TYPE.PLAYER://对玩家大世界
                ShowBattleEndTime();
                break;
            case FLEET_ACTION_TYPE.RES://采矿
            case FLEET_ACTION_TYPE.GUARD://进攻空间站
            case FLEET_ACTION_TYPE.BLACKHOLE://黑洞
            case FLEET_ACTION_TYPE.RAID://探索资源
            case FLEET_ACTION_TYPE.LAND_TYPE_USER_SPACE: // 进攻空间扰乱器
            case FLEET_ACTION_TYPE.TRANSPORT_SHIP: // 运输船
            case FLEET_ACTION_TYPE.GEMINI_BOSS: //双星Boss
            case FLEET_ACTION_TYPE.PLANET_CONTEND://争夺星域
            case FLEET_ACTION_TYPE.NpcPlanetGarrisonOrRepair:
                break;
            case FLEET_ACTION_TYPE.REINFORCE:
                // Shows used plus selected against the maximum; for example 2 used, 1 selected and
                // a maximum of 5 gives 3/5.
                _text_CostEng.text = string.Format(Lang.Get("驻防舰队 <color=#FFFF66FF>{0}/{1}</color>"),
                    _usedDefenseFleet + _myFleetMod.AtkFleetCount, _maxDefenseFleet);
                break;
            case FLEET_ACTION_TYPE.MSTATION_GARRISON://驻防
                _text_CostEng.text = string.Format(Lang.Get("驻防舰队"));
                break;
        }
    }

    /// <summary>
    /// Builds the fleet picker from its prefab under the anchor, hands it this dialog, and hooks
    /// the two buttons; this must happen before any OnShow call uses _myFleetMod.
    /// </summary>
    protected override void OnCreate()
    {
        //显示队伍
        var itemObj = UnityEngine.GameObject.Instantiate(JDResources.Load<UnityEngine.GameObject>("pfb_Action_FleetGroup"));
        // Parenting with worldPositionStays false keeps the prefab's local layout under the
        // anchor.
        itemObj.transform.SetParent(_fleetModAnchor, false);
        _myFleetMod = new _Action_FleetGroup();
        _myFleetMod.Init(this, this, itemObj.GetComponent<ObjectGroup>());
        _myFleetMod.InitFleets(this, this);

        // SetAction is passed as the continuation of the fleet alert check, so the attack runs
        // only after that check calls it back.
        _btnAction.onClick.AddListener(() =>
        {
            //征召机甲预处理
            Singleton<WorldFleetInfo>.Instance.CheckFleet_Alert(_myFleetMod.GetAtkBase(), _battleType, _targetInfo, SetAction);
        });

        _btnDefense.onClick.AddListener(SetDefense);
    }
}
