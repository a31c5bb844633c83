/*
 * Provides the world-map helpers for a Unity game client: fleet reach times and energy costs, the
 * rules for sending fleets across map areas, icon lookups, countdown text, and the flow that
 * relocates a player base. To relocate a base, BaseWarp shows optional confirmations, then a
 * purchase dialog, then an optional teleport dialog. The choice goes through DoBaseWarp's area
 * checks, and DoBaseWrapRequest sends the RPC, tweens _dgRoot and finishes in CallBaseWarpDone.
 * For reach times, GetShortestBaseReachTime uses CheckFleetCrossArea to filter the player's bases,
 * then GetReachTimeFromBaseToBase and GetReachTime scale a grid distance by a per-base buff
 * factor. The shared Inst instance holds the map step, which Init, RefreshMapStep and push 2035
 * keep current. It also holds _dgRoot, which SetDG must provide before any warp reply arrives.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.UI;

public class WorldUtils
{
    //地图步骤
    private static readonly int _step_OpenResPlanet = 50;

    public static readonly int MapStepOpenInner = 90;

    public const string TAG_StarDestroy = "Tag:StarDestroy";

    /// <summary>
    /// Filled by BaseWarp from the world fleet module and keyed by team id; a main-base team found
    /// as a key here blocks relocation.
    /// </summary>
    private Dictionary<int, P_FleetAction_common> _fleetActions;


    /// <summary>
    /// 出征兵力数据: mine tells whether the target lies in the player's own area.
    /// </summary>
    public class SoldierData
    {
        public bool mine;
    }

    public static SoldierData getSoldierData(bool mine)
    {
        return new SoldierData { mine = mine };
    }

    /// <summary>
    /// Walks the ships in list order and returns the first positive in_attack value; a null list,
    /// an empty list or a list where no ship is attacking all give 0.
    /// </summary>
    public static int GetFleetStatu(List<P_ShipInfo> _fleetInfo)
    {
        if (_fleetInfo != null && _fleetInfo.Count > 0)
        {
            foreach (P_ShipInfo shipInfo in _fleetInfo)
            {
                if (shipInfo.in_attack > 0)
                {
                    return shipInfo.in_attack;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the smallest reach time from any of the player's bases allowed by
    /// CheckFleetCrossArea for this action, or -1 when none is allowed.
    /// </summary>
    public int GetShortestBaseReachTime(int targetPos, PlanetType targetLandType,FLEET_ACTION_TYPE actionType)
    {
        int result = -1;
        int baseID = Uinfo.Instance.Player.Info.castle_id;
        int mainBaseArea = WorldPositionCul.GetAreaIndex(baseID);
        int area = WorldPositionCul.GetAreaIndex(targetPos);
        // The main base's area is compared with the target area, and the result is passed as
        // inMainBaseArea to every base check, so a moon's cross-area rules depend on where the
        // main base stands.
        bool inMainBastArea = mainBaseArea == area;
        //主基地
        if (CheckFleetCrossArea(BaseType.MainBase,actionType, targetPos, inMainBastArea, inMainBastArea, Singleton<PlayerInfo>.Instance.Info.castle_id))
        {
            // The main base is tried first, so its time is the starting value that the moon bases
            // compete against.
            result = Inst.GetReachTimeFromBaseToBase(baseID, targetPos, targetLandType);
        }
        //卫星基地        
        foreach (KeyValuePair<BaseType, int> it in Uinfo.Instance.Moon.MoonList)
        {
            // A moon slot with a planet id of 0 or less holds no base and is skipped.
            if (it.Value <= 0)
                continue;
            // Moons pass 0 as the start planet because only the main-base branch of
            // CheckFleetCrossArea reads that argument.
            if (CheckFleetCrossArea(it.Key, actionType, targetPos, inMainBastArea, WorldPositionCul.GetAreaIndex(it.Value)==area, 0))
            {
                // A result of 0 or less is overwritten rather than compared. For example, a main
                // base at 120 and a moon at 90 give 90, while a still-unset -1 is simply replaced
                // by the moon's time.
                if (result > 0)
                {
                    result = Mathf.Min(result, Inst.GetReachTimeFromBaseToBase(it.Value, targetPos, targetLandType));
                }
                else
                {
                    result = Inst.GetReachTimeFromBaseToBase(it.Value, targetPos, targetLandType);
                }
            }
        }
        //Lv20
        if (Singleton<ActivityManager>.Instance.IsActDuration(2108) && WorldPositionCul.GetAreaIndex(targetPos) == Cfg.Activity2108.WorldPos)
        {
            // While activity 2108 runs and the target lies in its configured area, the time from
            // that activity's base replaces the result, even when it is larger.
            result = Inst.GetReachTimeFromBaseToBase(ActInfo_2108.Instance.BaseInfo.castle_id, targetPos, targetLandType);
        }
        return result;
    }

    /// <summary>
    /// Maps the four known base types to fixed icons; any other value, including an unknown int
    /// cast, falls back to icon_306.
    /// </summary>
    public Sprite GetBaseIcon(int type)
    {
        switch ((BaseType)type)
        {
            case BaseType.Moon1:
                return JDResources.Load<Sprite>("Icon/icon_312");
            case BaseType.Moon2:
                return JDResources.Load<Sprite>("Icon/icon_311");
            case BaseType.DeadStar:
                return JDResources.Load<Sprite>("Icon/icon_310");
            case BaseType.MainBase:
                return JDResources.Load<Sprite>("Icon/icon_309");
            default:
                return JDResources.Load<Sprite>("Icon/icon_306");
        }
    }

    /// <summary>
    /// Builds an icon path from the base kind, a level band and a state colour. The state maps 1 to
    /// green, 2 to blue, 3 to red and anything else to pur.
    /// </summary>
    public Sprite GetBaseIcon2(BaseType type, int state, int lanLv, int coatingId = 0)
    {
        string path1 = string.Empty;
        string path2 = string.Empty;
        int level = 0;

        if (type == BaseType.MainBase)
        {
            path1 = "Icon/spr_player_{0}_LV{1}";
            // Main base level bands: 0–6 gives band 1, 7–12 gives band 2, and anything else,
            // including negative levels, gives band 3.
            if (lanLv >= 0 && lanLv <= 6)
            {
                level = 1;
            }
            else if (lanLv > 6 && lanLv <= 12)
            {
                level = 2;
            }
            else
            {
                level = 3;
            }
        }
        else
        {
            // Other bases use wider bands: 0–20 gives 1, 21–30 gives 2, and everything else gives
            // 3.
            if (lanLv >= 0 && lanLv <= 20)
            {
                level = 1;
            }
            else if (lanLv > 20 && lanLv <= 30)
            {
                level = 2;
            }
            else
            {
                level = 3;
            }
            // Both templates take the colour as {0} and the band as {1}, even though the two
            // templates place them in a different order.
            path1 = "Icon/spr_moon_base_lv{1}_{0}_diffuse";
        }

        if (coatingId > 0)
        {
            string modelName = Cfg.Coating.GetWorldModelId(coatingId);
            JDResources.Load<Sprite>(string.Format(path1, "coating", modelName));
        }

        switch (state)
        {
            case 1:
                path2 = "green";
                break;
            case 2:
                path2 = "blue";
                break;
            case 3:
                path2 = "red";
                break;
            default:
                path2 = "pur";
                break;
        }
            
        // Example: MainBase, state 3 and level 8 load "Icon/spr_player_red_LV2".
        return JDResources.Load<Sprite>(string.Format(path1, path2, level));
    }

    /// <summary>
    /// Decides whether a fleet from the given base may act on a target that can lie outside the
    /// base's area. The result is true only for the combinations handled below; NONE and any other
    /// action end in false.
    /// </summary>
    public bool CheckFleetCrossArea(BaseType baseType,FLEET_ACTION_TYPE actionType, int targetPlanetID, bool inMainBaseArea = true,bool inSameArea=false, int startPlanetID=0)
    {
        // A target in the same area is allowed for every base and action before any other rule is
        // read.
        if (inSameArea)
        {
            return true;
        }
        if (baseType == BaseType.MainBase)
        {
            switch (actionType)
            {
                case FLEET_ACTION_TYPE.NONE:
                    break;
                case FLEET_ACTION_TYPE.PLANET:
                    //跨区调度活动未开 && 目标跨区
                    //1. 二级区域允许跨区
                    //2. 活动期间,主基地作为跳板可以跨一次区
                    //3. 活动期间,二级区做跳板(已添加主城高亮) = 1.
                    if (WorldPosition.Inst.GetPlayerAreaLevel() >= 2 || inMainBaseArea)
                    {
                        return true;
                    }
                    else
                    {
                        // When the player's area level is below 2 and the main base is outside the
                        // target's area, the move is allowed only if both the start and target
                        // areas have a positive area level and activity 2069 is running.
                        int originArea = WorldPositionCul.GetAreaIndex(startPlanetID);
                        int targatArea = WorldPositionCul.GetAreaIndex(targetPlanetID);
                        ActivityInfo planetCrossAreaActInfo = ActivityManager.Instance.GetActivityInfo(2069);
                        return WorldConfig.GetAreaLevel(targatArea) > 0 && WorldConfig.GetAreaLevel(originArea) > 0 && planetCrossAreaActInfo != null && planetCrossAreaActInfo.IsDuration();
                    }
                case FLEET_ACTION_TYPE.PLAYER:
                case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
                    // Attacks on players follow the same rule as planet actions, but they depend
                    // on activity 2070.
                    if (WorldPosition.Inst.GetPlayerAreaLevel() >= 2 || inMainBaseArea)
                    {
                        return true;
                    }
                    else
                    {
                        int originArea = WorldPositionCul.GetAreaIndex(startPlanetID);
                        int targatArea = WorldPositionCul.GetAreaIndex(targetPlanetID);
                        ActivityInfo planetCrossAreaActInfo = ActivityManager.Instance.GetActivityInfo(2070);
                        return WorldConfig.GetAreaLevel(targatArea) > 0 && WorldConfig.GetAreaLevel(originArea) > 0 && planetCrossAreaActInfo != null && planetCrossAreaActInfo.IsDuration();
                    }
                case FLEET_ACTION_TYPE.REINFORCE:
                    // Reinforcement from the main base is allowed only while it sits in the
                    // target's area.
                    return inMainBaseArea;
                default:
                    break;
            }
        }
        else
        {
            //宇宙虫洞
            if (baseType == BaseType.DeadStar && Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(targetPlanetID, 1))
            {
                // A DeadStar base may always act on a target whose area holds a wormhole, whatever
                // the action.
                return true;
            }
            //卫星基地
            switch (actionType)
            {
                case FLEET_ACTION_TYPE.NONE:
                    break;
                case FLEET_ACTION_TYPE.PIRATE_LEGEND:
                case FLEET_ACTION_TYPE.PIRATE_LEGEND_JOIN:
                case FLEET_ACTION_TYPE.PLANET:
                    // Moon bases need the main base in the target area and the unlock tech that
                    // GameRules names for this base and action; a negative tech id counts as
                    // locked.
                    return inMainBaseArea && CheckBaseTechFinished(GameRules.GetCrossAreaUnlcokTech(baseType, actionType));
                case FLEET_ACTION_TYPE.PLAYER:
                case FLEET_ACTION_TYPE.CREATE_PLAYERATTACK:
                    // Only the DeadStar base may attack players across areas, and only when its
                    // own area has level 2 and tech 3023001 is finished. MoonList must hold a
                    // DeadStar entry when this branch runs.
                    if (baseType == BaseType.DeadStar && WorldConfig.GetAreaLevel(WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.MoonList[BaseType.DeadStar]))==2 && CheckBaseTechFinished(3023001))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// A negative id means no tech applies, and it is treated as not finished rather than being
    /// passed to the tech module.
    /// </summary>
    private bool CheckBaseTechFinished(int id)
    {
        if (id < 0)
        {
            return false;
        }
        return Uinfo.Instance.Tech.HasFinished(id);
    }
    /// <summary>
    /// 检查是否对此联盟发起过攻击
    /// </summary>
    public static bool CheckAtkLeague(string atks, int uleague)
    {
        if (string.IsNullOrEmpty(atks))
        {
            return false;
        }
        // The input is a comma-separated list of league ids. Each entry must parse as an int,
        // otherwise int.Parse throws; the check stops at the first entry that GameRules treats as
        // the same league as uleague.
        string[] splits = atks.Split(',');
        for (int i = 0; i < splits.Length; i++)
        {
            if (GameRules.IsSameLeague(int.Parse(splits[i]), uleague))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Transform that the warp replies tween as a timer before the success message; it must be
    /// assigned through SetDG before any warp reply arrives.
    /// </summary>
    Transform _dgRoot = null;
    public void SetDG(Transform a)
    {
        _dgRoot = a;
    }

   

    /// <summary>
    /// Final step of a request-based warp: it announces the new position, then deducts the
    /// server-reported gold cost and the item count taken from the bag, which was measured before
    /// the request.
    /// </summary>
    private void CallBaseWarpDone(int oriPos,int cid,P_Item useItem,SelectUseItem type,int price,int useCount)
    {
        MessageManager.Show(string.Format(Lang.Get("指挥官，基地已迁移至{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(cid)));
        Uinfo.Instance.Player.AddGold(-price);
        Uinfo.Instance.AddItem(useItem.id, -useCount);
    }

    /// <summary>
    /// Finishes a warp whose result came from elsewhere: it broadcasts MovePlanet with a second
    /// argument of 1, where DoBaseWrapRequest uses 0, and plays the warp sound.
    /// </summary>
    public void CallBaseWarpDone(float time,int cid)
    {
        
        int oriPos = Uinfo.Instance.Player.Info.castle_id;
        EventCenter.Instance.MovePlanet.Broadcast(oriPos, new P_MovePlanet(cid, 1));
        TO_Report.Inst.PlaySound(SoundType.ID_10005);
        time = 1.15f - (Time.deltaTime - time);
        // The computed time is used as the tween's duration so the message waits for it; when it
        // is zero or negative, the message is shown at once.
        if (time > 0)
        {
            _dgRoot.DOScaleX(1, time).OnComplete(() =>
            {
                MessageManager.Show(string.Format(Lang.Get("指挥官，基地已迁移至{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(cid)));
            });
        }
        else
        {
            MessageManager.Show(string.Format(Lang.Get("指挥官，基地已迁移至{0}"), WorldPositionCul.PlanetId_to_WorldPos_String(cid)));            
        }
    }

    /// <summary>
    /// Entry point for relocating the main base, or for moving to a stellar target when isTostellar
    /// is set. Its own checks run first; the purchase and teleport dialogs follow, and DoBaseWarp
    /// sends the move.
    /// </summary>
    public void BaseWarp(int targetId=0, bool isTostellar = false)
    {
        //将基地和非舰队解绑的舰队迁移到黑洞,必须先解绑或将所有舰队撤回
        if (!Singleton<TechInfo>.Instance.HasFinished(3021001))
        {
            // Until tech 3021001 is finished, any main-base team that has an active fleet action
            // aborts the warp with an alert.
            _fleetActions = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionS();
            List<P_ShipTeamInfo> teaminfos = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(GameRules.BaseTypeToBasePos(BaseType.MainBase));
            foreach (var item in teaminfos)
            {
                if (_fleetActions.ContainsKey(item.team_id))
                {
                    Alert.Ok(Lang.Get("有舰队正在出征或采集资源，无法迁移基地"));
                    return;
                }
            }            
        }
        // Wraps the purchase flow so that it can run either at once or after the shield
        // confirmation at the end of this method.
        System.Action callback = () =>
        {
            // When remains buff type 29 is active, the player must confirm first, and this branch
            // returns before the activity 2111 checks, so those checks apply only when the buff is
            // off.
            if (Singleton<RemainsEffInfo>.Instance.IsBuffTypeActive(29))
            {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("超空间隧道已开启，迁移基地会导致遗迹失效。是否要继续迁移基地？"));
                alert.SetYesCallback(() =>
                {
                    alert.Close();
                    // The purchase dialog reports the chosen item, whether it was used from the
                    // bag or bought, and a price; the price is not read here.
                    DialogManager.Show<_D_BuyProp>().SetPlanet(targetId).OnShow_2(isTostellar ? PropType.BaseMoveToStellar : PropType.BaseMigration, (useItem, type, cost_price) =>
                   {
                       int oriPos, costType;
                       oriPos = Uinfo.Instance.Player.Info.castle_id;
                       // A cost type of 1 means the item is used from the bag and 2 means it is
                       // bought.
                       if (type == SelectUseItem.USE)
                       {
                           costType = 1;
                       }
                       else
                       {
                           costType = 2;
                       }

                       int itemtype = 0;
                       // Maps the chosen item id to an item type. Any id not listed keeps item
                       // type 0, which follows the plain main-base path.
                       switch (useItem.id)
                       {
                           case 11000:
                               itemtype = 0;
                               break;
                           case 11001:
                               itemtype = 1;
                               break;
                           case 11002:
                               itemtype = 2;
                               break;
                           // Item 12004 behaves like type 2 but forces cost type 3.
                           case 12004:
                               itemtype = 2;
                               costType = 3;
                               break;
                       }
                       int newPos = targetId;
                       Vector2 pos = WorldPosition.PlanetId_to_WorldPos_V2(newPos);
                       // Both operands are evaluated; the teleport dialog is needed when the item
                       // type is positive or the target is stellar.
                       if (itemtype > 0 | isTostellar)
                       {
                           if (isTostellar)
                           {
                               // For stellar targets, the dialog returns the index of the chosen
                               // base; its planet id becomes the origin, and the RPC carries the
                               // target, that index and the cost type.
                               DialogManager.Show<_D_BaseTeleport>().OnShowToStellar(newPos, useItem, baseIndex =>
                               {
                                   DoBaseWarp("useStellarMoveInAct2087",
                                       Json.ToJsonString(newPos, baseIndex, costType), useItem,
                                       Uinfo.Instance.Moon.GetMoonPlanetID((BaseType)baseIndex),
                                       newPos, type);
                               });
                               return;
                           }
                           //下发定位仪
                           DialogManager.Show<_D_BaseTeleport>().OnShow2(newPos, baseIndex =>
                           {

                               // The moveCastle parameters are the item type, cost type, target x,
                               // target y and base index, in that order.
                               DoBaseWarp("moveCastle",
                                   Json.ToJsonString(itemtype, costType, (int)pos.x, (int)pos.y, baseIndex),
                                   useItem,
                                   Uinfo.Instance.Moon.GetMoonPlanetID((BaseType)baseIndex),
                                   newPos, type);
                           });
                       }
                       else
                       {
                           // Item type 0 moves the main base itself, so the origin is the castle
                           // id and the base index sent is 0.
                           if (isTostellar)
                           {
                               DoBaseWarp("useStellarMoveInAct2087",
                                   Json.ToJsonString(newPos, 0, costType), useItem,
                                   oriPos,
                                   newPos, type);
                               return;
                           }
                           DoBaseWarp("moveCastle",
                               Json.ToJsonString(itemtype, costType, (int)pos.x, (int)pos.y, 0),
                               useItem,
                               oriPos,
                               newPos, type
                               );
                       }
                   });
                });
                // Stops here so the purchase dialog below does not open a second time.
                return;
            }
            //二期联动
            if (ActInfo_2111.Instance!=null && ActInfo_2111.Instance.IsInSelectPlayer())
            {
                // When the player has been selected in activity 2111, a battle time of 0 blocks
                // the move outright; otherwise the target must lie in the 2108 area or the centre
                // area.
                if (ActInfo_2111.Instance.BattleLeftTime==0)
                {
                    MessageManager.Show(Lang.Get("指挥官的基地为信号流承载基地，风暴期间无法主动迁移"));
                    return;
                }
                if (!CheckInArea2108(targetId) && !CheckInCenterCosmos(targetId))
                {
                    MessageManager.Show(Lang.Get("指挥官的基地为信号流承载基地，风暴期间无法主动迁移"));
                    return;
                }
            }
            // Same purchase and teleport flow as in the buff branch, without the extra
            // confirmation.
            DialogManager.Show<_D_BuyProp>().SetPlanet(targetId).OnShow_2(isTostellar?PropType.BaseMoveToStellar:PropType.BaseMigration,(useItem, type, cost_price) =>
            {
                int oriPos, usetype;
                oriPos = Uinfo.Instance.Player.Info.castle_id;
                int newPos = targetId;
                Vector2 pos = WorldPosition.PlanetId_to_WorldPos_V2(newPos);
                if (type == SelectUseItem.USE)
                {
                    usetype = 1;
                }
                else
                {
                    usetype = 2;
                }

                int itemtype = 0;
                switch (useItem.id)
                {
                    case 11000:
                        itemtype = 0;
                        break;
                    case 11001:
                        itemtype = 1;
                        break;
                    case 11002:
                        itemtype = 2;
                        break;
                    case 12004:
                        itemtype = 2;
                        usetype = 3;
                        break;
                }
                // Same branching as in the buff path: teleport dialog for a positive item type or
                // a stellar target, plain main-base move otherwise.
                if (itemtype > 0 | isTostellar)
                {
                    if (isTostellar)
                    {
                        DialogManager.Show<_D_BaseTeleport>().OnShowToStellar(newPos, useItem, baseIndex =>
                        {
                            DoBaseWarp("useStellarMoveInAct2087",
                                Json.ToJsonString(newPos, baseIndex, usetype), useItem,
                                Uinfo.Instance.Moon.GetMoonPlanetID((BaseType)baseIndex),
                                newPos, type);
                        });
                        return;
                    }
                    //下发定位仪
                    DialogManager.Show<_D_BaseTeleport>().OnShow2(newPos, baseIndex =>
                    {

                        DoBaseWarp("moveCastle",
                            Json.ToJsonString(itemtype, usetype, (int)pos.x, (int)pos.y, baseIndex),
                            useItem,
                            Uinfo.Instance.Moon.GetMoonPlanetID((BaseType)baseIndex),
                            newPos, type);
                    });
                }
                else
                {
                    if (isTostellar)
                    {
                        DoBaseWarp("useStellarMoveInAct2087",
                            Json.ToJsonString(newPos, 0, usetype), useItem,
                            oriPos,
                            newPos, type);
                        return;
                    }
                    DoBaseWarp("moveCastle",
                        Json.ToJsonString(itemtype, usetype, (int)pos.x, (int)pos.y, 0),
                        useItem,
                        oriPos,
                        newPos, type
                        );
                }
            });
        };
        // A positive protect_ts means the base has a shield, and the warning below applies only
        // while it has one.
        long time = Singleton<PlayerInfo>.Instance.Info.protect_ts;
        // Only when activity 2087 is at step 2 and the target is in the focus area must the player
        // accept losing the shield before the flow continues.
        if (time > 0 && ActInfo_2087.Instance != null && ActInfo_2087.Instance.Step == 2 && CheckInFocusArea(targetId))
        {
            var alert = Alert.YesNo(Lang.Get("基地有护盾迁移提醒 黑洞争夺战期间内，若基地迁移进焦点区，受到黑洞磁场影响，免战护盾将失效。是否还要进行迁移？"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                callback();
            });
            return;
        }
        callback();
    }

    /// <summary>
    /// Relocates within the activity 2108 area through the activity's own request rather than
    /// DoBaseWarp, so the 2108-area block in DoBaseWarp does not apply here.
    /// </summary>
    public void BaseWarpIn2108(int targetId)
    {
        DialogManager.Show<_D_BuyProp>().SetPlanet(targetId).OnShow_2(PropType.BaseMigration, (useItem, type, cost_price) =>
        {
            int oriPos, costType;
            oriPos = Uinfo.Instance.Player.Info.castle_id;
            if (type == SelectUseItem.USE)
            {
                costType = 1;
            }
            else
            {
                costType = 2;
            }

            // Only items 11000 and 11002 are mapped here; any other item is sent as type 0.
            int itemType = 0;
            switch (useItem.id)
            {
                case 11000:
                    itemType = 0;
                    break;
                case 11002:
                    itemType = 2;
                    break;
                default:
                    break;
            }

            var alert = Alert.YesNo(Lang.Get("是否确定迁移?"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                float time = Time.deltaTime;
                // The activity reply gives the new planet id, and the camera jumps there after the
                // message.
                ActInfo_2108.Instance.MoveInAreaSpace(itemType, costType, targetId, (pid) =>
                {
                    TO_Report.Inst.PlaySound(SoundType.ID_10005);
                    time = 1.15f - (Time.deltaTime - time);
                    if (time > 0)
                    {
                        WorldConfig.WorldController.DgRoot.DOScaleX(1, time);
                    }

                    if (type == SelectUseItem.USE)
                    {
                        MessageManager.Show(Lang.Get("使用{0}x{1}成功"), Cfg.Item.GetItemName(useItem.id), useItem.count);
                        WorldConfig.WorldController.JumpTo(pid);
                    }
                    else
                    {
                        // The number bought is the requested count minus what the bag holds; for
                        // example, 3 needed and 1 held reports 2 bought. The bag count is read
                        // inside the reply.
                        int useCount = Math.Min(useItem.count, (int)Uinfo.Instance.Bag.GetItemCount(useItem.id));
                        MessageManager.Show(Lang.Get("购买  {0}x{1} ,并成功使用"), Cfg.Item.GetItemName(useItem.id), useItem.count - useCount);
                        WorldConfig.WorldController.JumpTo(pid);
                    }
                });
            });
        });
    }

    /// <summary>
    /// Stellar relocation is the same BaseWarp flow with the stellar flag set.
    /// </summary>
    public void DoBaseWarpToStellar(int targetId)
    {
        BaseWarp(targetId, true);
    }

    /// <summary>
    /// Common gate for every base move RPC before DoBaseWrapRequest sends it.
    /// </summary>
    public void DoBaseWarp(string rpcName,string rpcParams, P_Item useItem,int oriPos,int newPos, SelectUseItem type,bool sendEvent=true,System.Action callback = null)
    {
        // Targets in the activity 2108 area are refused except for the two stargate RPCs.
        if (WorldPositionCul.GetAreaIndex(newPos)==Cfg.Activity2108.WorldPos
            && rpcName != "useStargateMove" && rpcName!= "useStargateMoveNotLink")
        {
            Alert.Ok(Lang.Get("无法迁移到当前区域!"));
            return;
        }
        // A moveCastle from a base on the 2117 attack list needs an extra confirmation before the
        // request is sent.
        if (rpcName== "moveCastle" && ActInfo_2117.Instance!=null && ActInfo_2117.Instance.IsInAttackList(oriPos))
        {
            var alert = Alert.YesNo(Lang.Get("当前战况紧急，指挥官若迁移基地，会被视为避战，不会获得抵御腐蚀卫队的奖励。\n是否要迁移？"));
            alert.SetYesCallback(() =>
            {
                DoBaseWrapRequest(rpcName, rpcParams, useItem, oriPos, newPos, type, sendEvent, callback);
                alert.Close();
            });
            return;
        }
        DoBaseWrapRequest(rpcName, rpcParams, useItem, oriPos, newPos, type, sendEvent, callback);
    }

    /// <summary>
    /// Sends the move RPC, then plays the sound, runs the tween, shows the item message, calls
    /// CallBaseWarpDone and finally invokes the optional callback.
    /// </summary>
    void DoBaseWrapRequest(string rpcName, string rpcParams, P_Item useItem, int oriPos, int newPos, SelectUseItem type, bool sendEvent = true, Action callback = null)
    {
        float time = Time.deltaTime;
        // The count taken from the bag is fixed before sending. Example: 3 required and 1 held
        // gives 1 deducted from the bag and reports 2 as bought.
        int itemNumUse = Math.Min(useItem.count, (int)Uinfo.Instance.Bag.GetItemCount(useItem.id));
        if (sendEvent)
        {
            // Listeners hear of the move before the server replies, with the new position and a
            // second argument of 0.
            EventCenter.Instance.MovePlanet.Broadcast(oriPos, new P_MovePlanet(newPos, 0));
        }
        Rpc.SendWithTouchBlocking<P_MoveCastle>(rpcName, rpcParams, (P_MoveCastle data) => {
            TO_Report.Inst.PlaySound(SoundType.ID_10005);
            // The result is used as the tween duration before CallBaseWarpDone; when it is zero or
            // negative, the done step runs at once.
            time = 1.15f - (Time.deltaTime - time);
            if (time > 0)
            {
                _dgRoot.DOScaleX(1, time).OnComplete(() => {
                    CallBaseWarpDone(oriPos, data.target_castle_id, useItem, type, data.cost_gold, itemNumUse);
                });
            }
            else
            {
                CallBaseWarpDone(oriPos, data.target_castle_id, useItem, type, data.cost_gold, itemNumUse);
            }
            if (type == SelectUseItem.USE)
            {
                MessageManager.Show(Lang.Get("使用{0}x{1}成功"), Cfg.Item.GetItemName(useItem.id), useItem.count);
            }
            else
            {                
                MessageManager.Show(Lang.Get("购买  {0}x{1} ,并成功使用"), Cfg.Item.GetItemName(useItem.id), useItem.count - itemNumUse);
            }
            // The caller's callback runs after the messages, inside the reply handler, so it runs
            // only once the request has been answered.
            callback?.Invoke();
        });
    }
    /// <summary>
    /// Moves the main base into the moon slot that matches planetID; the RPC takes the base type as
    /// an int, and newPos is 0.
    /// </summary>
    public void MoveMainBaseToMoonBase(int planetID, P_Item needItem)
    {
        DoBaseWarp("baseMainToBaseMoon", Json.ToJsonString((int)Uinfo.Instance.Moon.PlanetIDtoBaseType(planetID)), needItem, Uinfo.Instance.Player.Info.castle_id, 0, SelectUseItem.USE);
    }
    /// <summary>
    /// Sends the moon-to-space-station move for the given planet, using the item from the bag, with
    /// newPos 0.
    /// </summary>
    public void MoveMoonBaseToLv25(int planetID, P_Item needItem)
    {
        DoBaseWarp("baseMoonToSpaceStation", Json.ToJsonString(planetID), needItem, Uinfo.Instance.Player.Info.castle_id, 0, SelectUseItem.USE);
    }

    /// <summary>
    /// Same pattern as the call above, with the star-fortress RPC.
    /// </summary>
    public void MoveMoonBaseToLevel2AreaStarFortress(int planetID, P_Item needItem)
    {
        DoBaseWarp("baseMoonToStarFortress", Json.ToJsonString(planetID), needItem, Uinfo.Instance.Player.Info.castle_id, 0, SelectUseItem.USE);
    }
    /// <summary>
    /// 使用星门迁移基地
    /// </summary>
    /// <param name="needItem">当对应道具不足时.使用其他道具补充-但迁移的目标点不做修改</param>
    public void MoveBaseByStarGate(int planetID, P_Item needItem, System.Action callback)
    {
        string rpcParam;
        // With enough items in the bag, only the planet is sent; otherwise a second argument of 1
        // is added so the move is paid with other items while the target stays the same.
        if (Singleton < BagInfo >.Instance.GetItemCount(needItem.id) >= needItem.count)
        {
            rpcParam = Json.ToJsonString(planetID);
        }
        else
        {
            rpcParam = Json.ToJsonString(planetID, 1);//已全部使用但不足以支付此次迁移,使用其他道具补充 
        }
        // The callback is passed on, so it runs after the stargate reply has been handled.
        DoBaseWarp("useStargateMoveNotLink", rpcParam, needItem, planetID, 0, SelectUseItem.USE, callback: callback);
    }
    #region 基地按钮状态

    /// <summary>
    /// Returns the six neighbour ids, using offsets of 1 on one axis and 1000 on the other, in the
    /// fixed order shown. Example: 1250250 gives 1251249, 1250249, 1249250, 1249251, 1250251 and
    /// 1251250.
    /// </summary>
    public static int[] GetBorderPos(int planet_id)
    {
        return new int[] { planet_id + 1000-1,
            planet_id-1,
            planet_id-1000,
            planet_id-1000+1,
            planet_id+1,
            planet_id+1000};
    }

    #endregion

    #region  常用操作
    /// <summary>
    /// 迁移到随机流寇
    /// </summary>
    public static void MoveToRandomPirate()
    {
        // Asks the search module for the next pirate and sets the camera target only when the
        // reply is not null.
        Uinfo.Instance.MapSearch.GetNextPiratePos((data) =>
        {
            if (data != null)
            {
                WorldTrigger.Inst.SetNextTargetPos(data.planet_id);
            }
        });
    }

    public static void MoveBaseToNextGalaxy()
    {
        var alert = Alert.YesNo(Lang.Get("将基地迁移至新的星区"));
        alert.SetYesCallback(() =>
        {
            alert.Close();
            // The free move RPC takes no parameters and returns the new planet id, which becomes
            // the camera target.
            Rpc.SendWithTouchBlocking<int>("moveToMiddleFree", null, new_planet_id =>
            {
                WorldTrigger.Inst.SetNextTargetPos(new_planet_id);
            });
        });
    }

    public static void MoveBaseToCenterArea()
    {
        var alert = Alert.YesNo(Lang.Get("将基地迁移至中心区域"));
        alert.SetYesCallback(() =>
        {
            alert.Close();
            Rpc.SendWithTouchBlocking<int>("moveToCenterFree", null, new_planet_id =>
            {
                WorldTrigger.Inst.SetNextTargetPos(new_planet_id);
                // After setting the new camera target, listeners are told that the base reached
                // the centre area.
                EventCenter.Instance.BaseWarp_CenterArea.Broadcast();
            });
        });
    }
    #endregion

    #region HELP

    public static void SetAtkButtonSprite(Button b, bool enableAttack, Sprite bDefault = null)
    {
        enableAttack = true;
        if (!enableAttack)
        {
            b.image.sprite = JDResources.Load<Sprite>("Button/btn_162");
            b.GetComponentInChildren<Text>().color = new Color(0.8f, 0.8f, 0.8f, 1);
            return;
        }
        // When no sprite is given, btn_37 is loaded; the label is then set to opaque white.
        if(bDefault == null)
        {
            bDefault = JDResources.Load<Sprite>("Button/btn_37");
        }
        b.image.sprite = bDefault;
        b.GetComponentInChildren<Text>().color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Last map step known to the client; RefreshMapStep and the push handler set up in Init keep
    /// it current.
    /// </summary>
    int _mapStep = 0;
    public void RefreshMapStep(Action<int> callback)
    {
        // The callback receives each reply, changed or not; WorldStepChanged fires only when the
        // step differs from the previous value and is not 0.
        Rpc.Send<int>("getMapStep", null, (step) =>
        {
            int oldStep = _mapStep;
            _mapStep = step;
            if (callback != null)
                callback(_mapStep);
            if (oldStep != _mapStep&& _mapStep != 0)
            {
                EventCenter.Instance.WorldStepChanged.Broadcast(_mapStep);
            }
        }, null, true, false);
    }

    public int GetMapStep()
    {
        return _mapStep;
    }

    public bool CheckUnlockResPlanet()
    {
        return _mapStep>= _step_OpenResPlanet;
    }
    public int GetEnableAttackPritateLv()
    {
        return WorldInfo.Inst.GetEnableAttackPritateLv();
    }
    public int GetWinPritateMaxLv()
    {
        return WorldInfo.Inst.GetWinPritateMaxLv();
    }

    /// <summary>
    /// 刷新修理舰
    /// </summary>
    public void UpdateFleetBattleship(string shipIDs)
    {
        // An empty or null list makes the ship yard refresh everything.
        if (string.IsNullOrEmpty(shipIDs))
        {
            Uinfo.Instance.ShipYard.Refresh(null);
        }
        else
        {
            ShipYardInfo shipYard = Uinfo.Instance.ShipYard;
            List<int> team_ids = new List<int>();
            // Each comma-separated entry must parse as an int. Ships that belong to a team are
            // collected by team id without duplicates, while ships outside any team are refreshed
            // one at a time.
            foreach (string ids in shipIDs.Split(','))
            {
                int shipID = int.Parse(ids);
                int team_id = shipYard.GetShipTeamId(shipID, false);
                if (team_id > 0)
                {
                    if (!team_ids.Contains(team_id))
                    {
                        team_ids.Add(team_id);
                    }
                }
                else
                {
                    shipYard.RefreshSingleShipInfo(shipID.ToString(), null);
                }
            }
            // All affected teams are refreshed in one batched call after the loop.
            if (team_ids.Count > 0)
            {
                shipYard.RefreshShipInfoList(team_ids);
            }
        }
    }
    #endregion

    #region GET ResouceName
    /// <summary>
    /// These overloads read type, level, league and planet id from the different world records and
    /// use the shared icon selector.
    /// </summary>
    public static Sprite GetPlanetIcon(P_WorldUnitInfo _planet)
    {
        return GetPlanetIcon(_planet.land_type, _planet.land_lv, _planet.league_id, _planet.planet_id);
    }
    public static Sprite GetPlanetIcon(P_WorldUnitInfo_sim _planet)
    {
        return GetPlanetIcon(_planet.land_type, _planet.land_lv, _planet.league_id, _planet.planet_id);
    }
    public static Sprite GetPlanetIcon(P_WorldPlanetWar _planet)
    { return GetPlanetIcon(_planet.land_type, _planet.land_lv, _planet.def_state, _planet.planet_id); }

    public static Sprite GetLegendIcon(int land_type)
    {
        return JDResources.Load<Sprite>(WorldResourceNameHelper.GetLegendIconPath(land_type));
    }

    /// <summary>
    /// Chooses an icon path by the planet type derived from land_type; unknown types use the NPC
    /// path helper, just as NPC planets do.
    /// </summary>
    public static Sprite GetPlanetIcon(int land_type, int land_lv, int league,int planet_id)
    {
        string path = "World/PlanetIcon/staricons_01";
        switch (PlanetTypeID.GetPlanetType(land_type))
        {
            case PlanetType.PirateLegend:
                path = WorldResourceNameHelper.GetLegendIconPath(land_type);
                break;
            case PlanetType.Undefined:
                path = "World/PlanetIcon/staricons_01";
                break;
            case PlanetType.Player:
                    path = WorldResourceNameHelper.GetPlayerIconPath(league, land_lv);
                break;
            case PlanetType.NPC:
                path = WorldResourceNameHelper.GetNpcPlanetIconPath(land_type, land_lv, league, planet_id);
                break;
            case PlanetType.Pirate:
                // Among pirates, land type 602 has its own icon, and every other pirate shares
                // img_699.
                if(land_type== 602)
                {
                    path = "World/PlanetIcon/staricons_501";
                }
                else
                {
                    path = "World/PlanetIcon/img_699";
                }                
                break;
            case PlanetType.Res:
                path= WorldResourceNameHelper.GetResIconPath(land_type);
                break;
            case PlanetType.LAND_TYPE_USER_SPACE:
                path = "World/PlanetIcon/staricons_401";
                break;
            case PlanetType.StellarBuilding:
                path = GetStellarBuildingIconPath(land_type, league);
                break;
            case PlanetType.StellarPoint:
                path = GetStellarIconPath(land_lv, league);
                break;
            case PlanetType.GeneralRemnant:
            case PlanetType.TNRemnant:
            case PlanetType.SNRemnant:
            case PlanetType.GNRemnant:
                    path = "World/PlanetIcon/spr_canyuzhuangzhicang";
                break;
            case PlanetType.GeneralFission:
                path = "World/PlanetIcon/spr_liebiantaoyizheblue";
                break;
            case PlanetType.TNFission:
                path = "World/PlanetIcon/spr_liebiantaoyizhegreen";
                break;
            case PlanetType.SNFission:
                path = "World/PlanetIcon/spr_liebiantaoyizhepurple";
                break;
            case PlanetType.GNFission:
                path = "World/PlanetIcon/spr_liebiantaoyizheyellow";
                break;
            case PlanetType.GeneralM:
            case PlanetType.TNM:
            case PlanetType.SNM:
            case PlanetType.GNM:
                path = "World/PlanetIcon/spr_heidongjiancezhan";
                break;
            default:
                path = WorldResourceNameHelper.GetNpcPlanetIconPath(land_type, land_lv, league, planet_id);
                break;
        }
        return JDResources.Load<Sprite>(path);
    }

    /// <summary>
    /// Maps resource land types to item ids: 301→1, 302→2, 303→3, 305→10 and 605→301; any other
    /// type gives 0.
    /// </summary>
    public static int GetResPlanetType(int _land_type)
    {
        switch (_land_type)
        {
            case 301:
                return 1;
            case 302:
                return 2;
            case 303:
                return 3;
            case 305:
                return 10;
            case 605:
                return 301;
            default:
                return 0;
        }
    }
    #endregion

    /// <summary>
    /// Areas are laid out five per row, each 100 units wide, with the centre at offset 50. The id
    /// is x + 1000·y + 1000000. Example: area 7 is column 2 and row 1, so x is 250, y is 150 and
    /// the id is 1150250.
    /// </summary>
    public static int GetAreaCenterPlanetId(int areaIndex)
    {
        return (int)((50 + 100 * (areaIndex % 5))+(1000*(50 + 100 * Math.Floor(areaIndex/5.0f)))+1000000);
    }


    public static void PreparePlanetShield(P_WorldUnitInfo planetInfo)
    {
        DialogManager.Show<_D_BuyProp>().OnShowBaseShield(planetInfo, null);
    }

    /// <summary>
    /// Formats "id|count,id|count" entries as a space-prefixed list of names with counts. Entries
    /// without a count show only the name. The string must not be null, and an empty string returns
    /// empty text.
    /// </summary>
    public static string ItemStrToDesc(string str)
    {
        if (str.Length == 0)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder();
        string[] cells = str.Split(',');
        int itemID;
        string item_name;
        string[] itemInfo;
        foreach (var itemStr in cells)
        {
            itemInfo = itemStr.Split('|');
            itemID = int.Parse(itemInfo[0]);
            // Ids above 10000000 are looked up in the ship table and all others in the item table;
            // ItemsToDesc uses the same split.
            if (itemID > 10000000)
            {
                item_name = Cfg.Ship.GetShipName(itemID);
            }
            else
            {
                item_name = Cfg.Item.GetItemName(itemID);
            }
            sb.Append(" ");
            if (itemInfo.Length > 1)
            {
                sb.Append(string.Format(Lang.Get("{0}x{1}"), item_name, GLobal.NumFormat(int.Parse(itemInfo[1]))));
            }
            else
            {
                sb.Append(item_name);
            }

        }
        return sb.ToString();
    }
    /// <summary>
    /// Array version of the same formatting; a null or empty array gives empty text, and every
    /// entry shows a count.
    /// </summary>
    public static string ItemsToDesc(P_Item[] items)
    {
        if (items == null || items.Length == 0)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder();
        foreach (var item in items)
        {
            int id = item.id;
            string item_name;
            if (id > 10000000)
            {
                item_name = Cfg.Ship.GetShipName(id);
            }
            else
            {
                item_name = Cfg.Item.GetItemName(id);
            }
            sb.Append(" ");
            sb.Append(string.Format(Lang.Get("{0}x{1}"), item_name, GLobal.NumFormat(item.count)));
        }
        return sb.ToString();
    }

    /// <summary>
    /// The cost is a quarter of ceil(soldiers/10) plus five times the reach time, rounded up.
    /// Example: 101 soldiers and 3 s give 11 + 15 = 26, and 26 × 0.25 = 6.5 rounds up to 7; zero or
    /// negative soldiers cost 0.
    /// </summary>
    public static int GetActionCostEng(int _totalSoldier, int _reachTime)
    {
        if (_totalSoldier > 0)
        {
            return Mathf.CeilToInt((Mathf.CeilToInt(_totalSoldier / 10f) + _reachTime * 5) * 0.25f);//Y=X/10+5Z
        }
        return 0;
    }

    /// <summary>
    /// Same formula as GetActionCostEng rounded down, so the example with 101 soldiers and 3 s
    /// gives 6 instead of 7.
    /// </summary>
    public static int GetActionCostEng2(int _totalSoldier, int _reachTime)
    {
        if (_totalSoldier > 0)
        {
            return Mathf.FloorToInt((Mathf.CeilToInt(_totalSoldier / 10f) + _reachTime * 5) * 0.25f);//Y=X/10+5Z
        }
        return 0;
    }

    

    /// <summary>
    /// Returns btn_169 for every league value.
    /// </summary>
    public static Sprite GetLeagueIconButton(int league)
    {
        return JDResources.Load<Sprite>("State/btn_169");
    }

    /// <summary>
    /// League 0 and league 1 have fixed icons; any other league shows icon_151 when it is the
    /// player's own league and icon_152 otherwise.
    /// </summary>
    public static Sprite GetLeagueIconMini(int league)
    {
        if (league == 0)
        {
            return JDResources.Load<Sprite>("State/icon_153");
        }
        if (league == 1)
        {
            return JDResources.Load<Sprite>("State/icon_152");
        }
        if (Singleton<PlayerInfo>.Instance.IsMyLeague(league))
        {
            return JDResources.Load<Sprite>("State/icon_151");
        }
        else
        {
            return JDResources.Load<Sprite>("State/icon_152");
        }
    }

    #region
    static WorldUtils _inst = null;
    /// <summary>
    /// The shared instance is created on first access and then reused, so the map step and _dgRoot
    /// live on this one object.
    /// </summary>
    public static WorldUtils Inst
    {
        get
        {
            if(_inst == null)
            {
                _inst = new WorldUtils();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Fetches the map step once, then listens for push id 2035. That push sets the step directly
    /// and always broadcasts WorldStepChanged, even when the value has not changed; its data must
    /// parse as an int.
    /// </summary>
    public void Init()
    {
        RefreshMapStep(null);
        EventCenter.Instance.Push.AddListener((id, data) =>
        {
            if (id == 2035)
            {
                _mapStep = int.Parse(data);
                EventCenter.Instance.WorldStepChanged.Broadcast(_mapStep);
            }
        });
    }

    /// <summary>
    /// Land type 605 has its own name; other types use the item name of GetResPlanetType's result,
    /// which is item 0 for unlisted types.
    /// </summary>
    public string GetResPlanetName(int land_type)
    {
        if (land_type == 605)
        {
            return Lang.Get("伤兵回收船");
        }
        else
        {
            return string.Format(Lang.Get("{0}矿"), Cfg.Item.GetItemName(GetResPlanetType(land_type)));
        }
    }
    #endregion

    /// <summary>
    /// Joins the non-zero day, hour, minute and second parts. Example: 90061 s gives 1 day, 1 hour,
    /// 1 minute and 1 second; 0 gives an empty string.
    /// </summary>
    public static string getLastTime_desc(int dts)
    {
        int dt = dts / 60 / 60 / 24;
        int mt = (dts / 60) % 60;
        int ht = (dts / 60 / 60) % 24;
        int st = dts % 60;
        string desc = "";
        if (dt > 0)
        {
            desc += string.Format(Lang.Get("{0}天"), dt);
        }
        if (ht > 0)
        {
            desc += string.Format(Lang.Get("{0}小时"), ht);
        }
        if (mt > 0)
        {
            desc += string.Format(Lang.Get("{0}分钟"), mt);
        }
        if (st > 0)
        {
            desc += string.Format(Lang.Get("{0}秒"), st);
        }
        return desc;
    }

    /// <summary>
    /// Minutes are not wrapped into hours, so 3725 s left shows "62:05"; a past end time shows
    /// "00:00".
    /// </summary>
    public static string getLastTime(long endTs)
    {
        long now = TimeManager.ServerTimestamp;
        long endTime = endTs - now;
        if (endTime < 0)
        {
            endTime = 0;
        }

        long s = (endTime) % 60;
        long m = (endTime / 60);
        return string.Format("{0:D2}:{1:D2}", m, s);
    }

    /// <summary>
    /// Adds the fraction of the server interval covered by the local Time.time elapsed since
    /// startTime to value0.
    /// </summary>
    public static float getTimeValueForSlider_smooth(int endTs, int startTs, float startTime, float value0 = 0)
    {
        return value0 + (float)(Time.time - startTime) / (endTs - startTs);
    }


    /// <summary>
    /// Clamps the remaining time at zero and formats it with CountTime.
    /// </summary>
    public static string GetLaseTime_HMS_v(long endTs)
    {
        long now = TimeManager.ServerTimestamp;
        long endTime = endTs - now;
        if (endTime < 0)
        {
            endTime = 0;
        }
        return CountTime(endTime);
    }
    /// <summary>
    /// Hours are not wrapped into days, so 90061 s shows "25:01:01".
    /// </summary>
    public static string getLastTime_HMS(long endTs)
    {
        var end = Math.Max(0, endTs - TimeManager.ServerTimestamp);
        long s = (end) % 60;
        long mint = (end / 60) % 60;
        long h = (end / 3600);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", h, mint, s);
    }

    /// <summary>
    /// Shows hours and minutes, hours alone, or minutes alone; anything under a minute, including
    /// 0, is shown as 1 minute. Examples: 3660 s gives 1 hour 1 minute, 3600 s gives 1 hour, and 30
    /// s gives 1 minute.
    /// </summary>
    public static string getLastTime_HM_Desc(long endTs)
    {
        long now = TimeManager.ServerTimestamp;
        var dt = endTs - now;
        if (dt < 0)
        {
            dt = 0;
        }
        long mint = (dt / 60) % 60;
        long h = (dt / 3600);


        if (h > 0 && mint > 0)
        {
            return string.Format(Lang.Get("{0}小时{1}分钟"), h, mint);
        }
        else if (h > 0 && mint == 0)
        {
            return string.Format(Lang.Get("{0}小时"), h);
        }

        mint = Math.Max(1, mint);

        return string.Format(Lang.Get("{0}分钟"), mint);
    }

    #region

    /// <summary>
    /// 实时显示时间的格式# 简写
    /// </summary>
    public static string getLastTime_shortCut(long endTs)
    {
        long now = TimeManager.ServerTimestamp;
        long dt = endTs - now;
        if (dt < 0)
        {
            dt = 0;
        }
        long s = (dt % 60);
        long mint = ((dt / 60) % 60);
        // Under an hour the text is MM:SS; under a day only an hour count is shown; a day or more
        // shows the fixed "24h+" text.
        if (dt < 3600)
        {
            return string.Format("{0:D2}:{1:D2}", mint, s);
        }
        else if (dt < 86400)
        {
            // One is added to the whole hours, so 5400 s shows "2h" and exactly 3600 s shows "2h"
            // as well.
            long h = (dt / 3600 + 1);
            return string.Format("{0}h", h);
        }
        else
        {
            return Lang.Get("24h+");
        }
    }

    /// <summary>
    /// 实时显示时间的格式 简写24小时以上用d表示
    /// </summary>
    public static string getLastTime_DHMS_shortD(long endTs)
    {
        long now = TimeManager.ServerTimestamp;
        long dt = endTs - now;
        if (dt < 0)
        {
            dt = 0;
        }
        long s = (dt % 60);
        long mint = ((dt / 60) % 60);
        // Same split as the short-cut version, except that under a day the full HH:MM:SS is shown.
        if (dt < 3600)
        {
            return string.Format("{0:D2}:{1:D2}", mint, s);
        }
        else if (dt < 86400)
        {
            var h = dt / 3600;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", h, mint, s);
        }
        else
        {
            return Lang.Get("24h+");
        }
    }

    /// <summary>
    /// 实时显示时间的格式
    /// </summary>
    public static string getLastTime_DHMS(long endTs)
    {
        long now = TimeManager.ServerTimestamp;
        long dt = endTs - now;
        if (dt < 0)
        {
            dt = 0;
        }
        long s = (dt % 60);
        long mint = ((dt / 60) % 60);
        // Under an hour MM:SS, under a day HH:MM:SS, and otherwise a day count is added in front.
        if (dt < 3600)
        {
            return string.Format("{0:D2}:{1:D2}", mint, s);
        }
        else if (dt < 86400)
        {
            var h = dt / 3600;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", h, mint, s);
        }
        else
        {
            // Example: 90061 s gives "01d 01:01:01", with hours wrapped at 24.
            var h = dt / 3600 % 24;
            var d = dt / 86400;
            return string.Format("{3:D2}d {0:D2}:{1:D2}:{2:D2}", h, mint, s, d);
        }
    }

    /// <summary>
    /// Formats a duration rather than an end time: under a day HH:MM:SS, otherwise with a day
    /// prefix as in getLastTime_DHMS; the input is not clamped.
    /// </summary>
    public static string CountTime_DHMS(int endTs)
    {
        var s = endTs % 60;
        var mint = (endTs / 60) % 60;
        if (endTs < 86400)
        {
            var h = endTs / 3600;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", h, mint, s);
        }
        else
        {
            var h = endTs / 3600 % 24;
            var d = endTs / 86400;
            return string.Format("{3:D2}d {0:D2}:{1:D2}:{2:D2}", h, mint, s, d);
        }
    }

    public static string CountTime_HMS(int dts)
    {
        // Negative durations are clamped to zero, and hours are not wrapped, so 90061 shows
        // "25:01:01".
        dts = Mathf.Max(0, dts);
        long s = (dts % 60);
        long m = ((dts / 60) % 60);
        long h = (dts / 60 / 60);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
    }

    public static string CountTime(long dts)
    {
        // Up to and including one hour the format is MM:SS, so 3600 shows "60:00", while 3601
        // shows "01:00:01".
        if (dts <= 3600)
        {
            var s = dts % 60;
            var mint = (dts / 60);
            return string.Format("{0:D2}:{1:D2}", mint, s);
        }
        else
        {
            var s = dts % 60;
            var mint = (dts / 60) % 60;
            var h = dts / 60 / 60;
            return string.Format("{0:D2}:{1:D2}:{2:D2}", h, mint, s);
        }
    }

    /// <summary>
    /// Minutes are not wrapped, so 3725 shows "62:05".
    /// </summary>
    public static string CountTime_MS(int dts)
    {
        var s = dts % 60;
        var mint = (dts / 60);
        return string.Format("{0:D2}:{1:D2}", mint, s);
    }


    #endregion

    /// <summary>
    /// 基地到目标间的距离计算
    /// </summary>
    public int GetReachTimeFromBaseToBase(int startId, int targetId, PlanetType landtype, PlayerWarType warType = PlayerWarType.Undefine)
    {
        // From the DeadStar base to an area that holds a wormhole, travel is timed from the
        // wormhole's planet instead of the base.
        int moonPlanetID = Uinfo.Instance.Moon.GetMoonPlanetID(BaseType.DeadStar);
        if (moonPlanetID == startId && Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(targetId, 1))
        {
            int wormHolePlanetId = Singleton<WormHoleInfo>.Instance.GetWormHolePlanetId(targetId);
            return GetReachTime(WorldPosition.PlanetId_to_WorldPos_V2(wormHolePlanetId), WorldPosition.PlanetId_to_WorldPos_V2(targetId), landtype);
        }

        int originArea = WorldPositionCul.GetAreaIndex(startId);
        // Player targets and land types from ACT_218 through ACT_225 use fixed times when they
        // start in the centre area and end outside it.
        if (landtype == PlanetType.Player ||
            landtype >= PlanetType.LAND_TYPE_ACT_218 && landtype <= PlanetType.LAND_TYPE_ACT_225)
        {
            //主城(卫星基地)到中心面板
            if (originArea == WorldConfig.CENTER_AREA_INDEX && originArea != WorldPositionCul.GetAreaIndex(targetId))
            {
                // Fixed times by war type: Blitz, NewBlitz and the default give 300, Assault gives
                // 600 and Crusade gives 900.
                switch (warType)
                {
                    case PlayerWarType.Blitz:
                        return 300;
                    case PlayerWarType.NewBlitz:
                        return 300;
                    case PlayerWarType.Assault:
                        return 600;
                    case PlayerWarType.Crusade:
                        return 900;
                    default:
                        return 300;
                }
            }
            else
            {
                return GetReachTime(startId, targetId, landtype);
            }
        }
        else
        {
            return GetReachTime(startId, targetId, landtype);
        }
    }

    /// <summary>
    /// Scales the distance by the start base's buff factor, then adds a bonus by area-level gap: 10
    /// for the same level, 60 for a gap of 1 and 120 for a gap of 2. Example: a distance of 56 with
    /// factor 1 between levels 1 and 3 gives 176.
    /// </summary>
    public static int GetTunnelDispatchTime(int startId, int targetId, PlanetType landtype)
    {
        int originArea = WorldPositionCul.GetAreaIndex(startId);
        int targetArea = WorldPositionCul.GetAreaIndex(targetId);

        Vector2 pos1 = WorldPosition.PlanetId_to_WorldPos_V2(startId);
        Vector2 pos2 = WorldPosition.PlanetId_to_WorldPos_V2(targetId);
        // The distance is 8 times the truncated sum of the x and y gaps, so a gap of (3, 4) gives
        // 56.
        float distance = 8 * (int)(Math.Abs(pos1.x - pos2.x) + Math.Abs(pos1.y - pos2.y));
        float speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff(GetBaseTypeByPos(pos1.x, pos1.y), landtype);
        float timeNeed = distance * speed;

        int bonus = 10;
        if (Mathf.Abs(WorldConfig.GetAreaLevel(originArea) - WorldConfig.GetAreaLevel(targetArea)) == 2)
        {
            bonus = 120;
        }
        else if (Mathf.Abs(WorldConfig.GetAreaLevel(originArea) - WorldConfig.GetAreaLevel(targetArea)) == 1)
        {
            bonus = 60;
        }
        return Mathf.CeilToInt(timeNeed + bonus);
    }

    //返回派遣信息中基地到目标的时间  
    public int GetReachTimeFromBase(int targetPid, PlanetType landtype)
    {
        //主城
        var ft = GetReachTime(Uinfo.Instance.Player.Info.castle_id, targetPid, landtype);

        // Only the main castle is used here, with no moon bases and no cross-area rules.
        return ft;
    }

    //得到舰队到某目标的最短时间
    public int GetPlanetContendShortestTime(int targetPos)
    {
        // The result is 0 when no contend fleet's base shares the target's area; otherwise it is
        // the smallest rounded-up time among the fleets that do.
        int result = 0;
        foreach (var item in Singleton<PlanetContendBattle>.Instance.FleetDic)
        {
            int basePos = item.Key;
            int baseId = Singleton<PlanetContendBattle>.Instance.GetBasePos(basePos);
            var teamlist = item.Value;
            for (int i = 0; i < teamlist.Count; i++)
            {
                var team = teamlist[i];
                int baseType = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(team.team_id);
                Vector2 pos1 = WorldPosition.PlanetId_to_WorldPos_V2(baseId);
                Vector2 pos2 = WorldPosition.PlanetId_to_WorldPos_V2(targetPos);
                float distance = 8 * (int)(Math.Abs(pos1.x - pos2.x) + Math.Abs(pos1.y - pos2.y));
                float speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff((BaseType)baseType, PlanetType.Undefined);
                distance = distance * speed;
                // Fleets whose base is outside the target's area are skipped instead of being
                // charged a cross-area cost.
                if (WorldPositionCul.GetAreaIndex(baseId) == WorldPositionCul.GetAreaIndex(targetPos))
                {
                    var time = Mathf.CeilToInt(distance);
                    if (result == 0)
                    {
                        result = time;
                    }
                    else
                    {
                        if (time < result)
                        {
                            result = time;
                        }
                    }

                }
            }
        }
        return result;
    }

    //星域争夺战 基地到的时间传入按钮
    public int GetPlanetContendReachTime(_FleetGroupBtn btn, List<_Action_Fleet> fleets, int startPos, int targetPos)
    {
        // An unselected button has no time and gives 0.
        if (btn.IsSelected)
        {
            //去程--一部分舰队已出发(获取不到对应的舰队信息) 需要通过服务器的VO参数去获取舰队类型
            float upperSpeed = 0;
            int moveType = -1;//基地类型
            // Among active fleets already in action, this keeps the base type with the largest
            // reach-time factor. The time is distance times factor, so the group is timed by its
            // slowest fleet. A fleet whose base type matches the last one kept is skipped.
            for (int i = 0; i < fleets.Count; i++)
            {
                var fleet = fleets[i];
                if (!fleet.gameObject.activeSelf || !fleet.GetInAction())
                {
                    continue;
                }
                int baseType = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(fleet.GetTeamId());
                if (moveType == -1 || moveType != baseType)
                {
                    float speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff((BaseType)baseType, PlanetType.Undefined);
                    if (speed > upperSpeed || moveType == -1)
                    {
                        moveType = baseType;
                        upperSpeed = speed;
                    }
                }
            }
            // When no listed fleet is active, the server's fleet list for this button is used
            // instead, and the smallest factor among its base types is kept.
            if (moveType == -1)
            {
                //所有舰队已出发，返回情况
                //服务器此处采用的预行进时间--所有航行比例之和的平均值--即:派遣中所有派遣舰队的汇总时长
                List<P_PlanetContendTeam> fleetInfos = Singleton<PlanetContendBattle>.Instance.GetContendFleets(btn.BaseId, btn.BtnSeq);
                for (int i = 0; i < fleetInfos.Count; i++)
                {
                    int tempTeamId = fleetInfos[i].team_id;

                    int baseType = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(tempTeamId);
                    if (moveType == -1 || moveType != baseType)
                    {
                        float speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff((BaseType)baseType, PlanetType.Undefined);
                        if (speed < upperSpeed || moveType == -1)
                        {
                            moveType = baseType;
                            upperSpeed = speed;
                        }
                    }
                }
            }
            Vector2 pos1 = WorldPosition.PlanetId_to_WorldPos_V2(startPos);
            Vector2 pos2 = WorldPosition.PlanetId_to_WorldPos_V2(targetPos);
            float distance = 8 * (int)(Math.Abs(pos1.x - pos2.x) + Math.Abs(pos1.y - pos2.y));

            distance *= upperSpeed;

            // A start and target in different areas give 0 instead of a time.
            if (WorldPositionCul.GetAreaIndex(pos1.ToPlanetID()) != WorldPositionCul.GetAreaIndex(pos2.ToPlanetID()))
            {
                return 0;
            }
            return Mathf.CeilToInt(distance);
        }

        return 0;
    }


    /// <summary>
    ///  根据teamId查找显示时间
    /// </summary>
    public int GetPlanetContendReachTime(int teamId, int targetPos)
    {
        // Finds the team in the contend fleet list; an unknown team id gives 0.
        var fleetInfo = Singleton<PlanetContendBattle>.Instance.FleetList;
        P_PlanetContendTeam item = null;
        int moveType = -1;//基地类型
        for (int i = 0; i < fleetInfo.Count; i++)
        {
            var tempItem = fleetInfo[i];
            if (tempItem.team_id == teamId)
            {
                item = tempItem;
                break;
            }
        }
        if (item == null)
        {
            return 0;
        }

        moveType = Singleton<ShipYardInfo>.Instance.FindCurrentBaseTypeByTeamId(teamId);
        int baseId = Singleton<PlanetContendBattle>.Instance.GetBasePosByTeamId(teamId);
        Vector2 pos1 = WorldPosition.PlanetId_to_WorldPos_V2(baseId);
        Vector2 pos2 = WorldPosition.PlanetId_to_WorldPos_V2(targetPos);
        float distance = 8 * (int)(Math.Abs(pos1.x - pos2.x) + Math.Abs(pos1.y - pos2.y));
        float speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff((BaseType)moveType, PlanetType.Undefined);
        distance *= speed;

        // As with the button version, a base in another area than the target gives 0.
        if (WorldPositionCul.GetAreaIndex(baseId) != WorldPositionCul.GetAreaIndex(targetPos))
        {
            return 0;
        }
        return Mathf.CeilToInt(distance);
    }

    public static int GetReachTime(int pid1, int pid2, PlanetType landtype)
    {
        var moonPlanetID = Uinfo.Instance.Moon.GetMoonPlanetID(BaseType.DeadStar);
        // Starting from the DeadStar base toward an area with a wormhole, the distance is measured
        // from the wormhole instead.
        if (moonPlanetID == pid1 && Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(pid2, 1))//是否有虫洞
        {
            var wormHolePlanetId = Singleton<WormHoleInfo>.Instance.GetWormHolePlanetId(pid2);
            return GetReachTime(WorldPosition.PlanetId_to_WorldPos_V2(wormHolePlanetId), WorldPosition.PlanetId_to_WorldPos_V2(pid2), landtype);
        }
        else
        {
            return GetReachTime(WorldPosition.PlanetId_to_WorldPos_V2(pid1), WorldPosition.PlanetId_to_WorldPos_V2(pid2), landtype);
        }
    }

    public static int GetReachTime(Vector2 pos1, Vector2 pos2, PlanetType landtype)
    {
        // The distance is 8 times the truncated sum of the x and y gaps; it is then multiplied by
        // the buff factor of the start base, or of the DeadStar when the start is a wormhole.
        float distance = 8 * (int)(Math.Abs(pos1.x - pos2.x) + Math.Abs(pos1.y - pos2.y));
        float speed;
        if(Singleton<WormHoleInfo>.Instance.CheckIsWormHolePid(pos1.ToPlanetID()))
        {
            speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff(BaseType.DeadStar, landtype);
        }
        else
        {
            speed = MainContext.GetModule<BuffInfo>().GetFleetReachTimeBuff(GetBaseTypeByPos(pos1.x, pos1.y), landtype);
        }
        distance = distance * speed;
        // Crossing into another area adds 300. Example: a gap of (3, 4) with factor 1 gives 56 in
        // the same area and 356 across areas.
        if (WorldPositionCul.GetAreaIndex(pos1.ToPlanetID()) != WorldPositionCul.GetAreaIndex(pos2.ToPlanetID()))
        {
            distance += 300;
        }
        return Mathf.CeilToInt(distance);
    }

    /// <summary>
    /// Identifies which of the player's bases sits at a position; any position that is neither the
    /// castle nor a moon base is treated as the main base.
    /// </summary>
    static BaseType GetBaseTypeByPos(float posX, float posY)
    {
        int planetId = new Vector2(posX, posY).ToPlanetID();
        if (planetId == Uinfo.Instance.Player.Info.castle_id)//主城
        {
            return BaseType.MainBase;
        }
        else
        {
            //卫星基地
            BaseType moonType = Singleton<MoonsInSpace>.Instance.PlanetIDtoBaseType(planetId);
            if (moonType != BaseType.Undefined)
            {
                return moonType;
            }
            return BaseType.MainBase;
        }
    }

    /// <summary>
    /// Switches to the World scene and sets the camera target, then invokes the callback straight
    /// away.
    /// </summary>
    public static void GotoLocation(int _planetID,Action a=null)
    {
        _GameSceneManager.Instance.SwitchScene("World");
        WorldTrigger.Inst.SetNextTargetPos( _planetID);
        if (a != null)
            a.Invoke();
    }

    /// <summary>
    /// Fortress NPCs always count as held by the country; in the centre area, every level except 21
    /// counts too, and everywhere else the answer is false.
    /// </summary>
    public static bool CheckNpcPlanetOwnedByCountry(int planetId, int land_type, int land_lv)
    {
        var npcType = PlanetTypeID.GetNpcPlanetType_Detail(land_type, land_lv);
        if (npcType== PlanetType.NPC_Fortress)
        {
            return true;
        }

        int areaIndex = WorldPositionCul.GetAreaIndex(planetId);

        if (areaIndex == WorldConfig.CENTER_AREA_INDEX)
        {
            if (land_lv != 21)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The stellar config builds the building icon path from the land type and league.
    /// </summary>
    static string GetStellarBuildingIconPath(int landType, int league)
    {
        return Cfg.Stellar.GetSBuildingIconPath(landType, league);
    }

    /// <summary>
    /// 星大世界物件图标
    /// </summary>
    static string GetStellarIconPath(int landLv, int league)
    {
        // State 2 marks the player's own league, 0 an unowned point and 3 any other league; the
        // own-league test comes first, so a player league id of 0 also matches state 2.
        int state;
        if (league == Singleton<LeagueInfo>.Instance.Info.id)
        {
            state = 2;
        }
        else if (league == 0)
        {
            state = 0;
        }
        else
        {
            state = 3;
        }

        string pathPrefix = "World/PlanetIcon/";
        // The level is clamped to 1–3, so land level 5 of the own league loads
        // "World/PlanetIcon/stellar_state2_lv3".
        landLv = Mathf.Clamp(landLv, 1, 3);
        string fileName = string.Format("stellar_state{0}_lv{1}", state, landLv);

        return pathPrefix + fileName;
    }

    //活动二期
    public static bool CheckInArea2108(int planetId)
    {
        // True when the planet's area index equals the area configured for activity 2108.
        int areaIndex = WorldPositionCul.GetAreaIndex(planetId);
        var tp = Cfg.Activity2108.WorldPos;
        return areaIndex == tp;
    }

    /// <summary>
    /// 判断当前星系是否在宇宙中间
    /// </summary>
    public static bool CheckInCenterCosmos(int planetId)
    {
        // True when the planet's area index equals the configured centre area index.
        int areaIndex = WorldPositionCul.GetAreaIndex(planetId);
        var tp = WorldConfig.CENTER_AREA_INDEX;
        return areaIndex == tp;
    }

    /// <summary>
    /// 判断目标点是否处在焦点区
    /// </summary>
    public static bool CheckInFocusArea(int planetId)
    {
        // The focus area is the part of the centre area within 15 units on each axis of planet
        // 1250250, the value GetAreaCenterPlanetId gives for area 12.
        int areaIndex = WorldPositionCul.GetAreaIndex(planetId);
        int ci = WorldConfig.CENTER_AREA_INDEX;
        if (areaIndex != ci)
        {
            return false;
        }
        var targetV2 = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        var regionCenter = WorldPosition.PlanetId_to_WorldPos_V2(1250250);
        return Math.Abs(regionCenter.x - targetV2.x) <= 15f
            && Math.Abs(regionCenter.y - targetV2.y) <= 15f;
    }
}
