/*
 * A popup that offers up to four items for one action: building queue time, a base shield, base
 * relocation, fleet recall, fleet speed-up or activity action points. OnShow picks a fixed item
 * list and the header texts for the given PropType. RefreshUI then packs the items that pass
 * CheckFreeItem into the slots and wires each button to SetButton. SetButton acts on the current
 * type. Queue time, shields and action points are used or bought here, while relocation, recall
 * and speed-up go through DoCallback2, which hands the use-or-buy choice and price to the caller's
 * callback. A per-second tick keeps the countdown text current, and the _onFresh flag limits
 * expiry refresh requests until Close resets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#region

using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#endregion

/// <summary>
/// Widgets are resolved by name in InitRef. Callers set the planet, fleet action or heed-call flag
/// through the chainable setters before calling one of the show methods.
/// </summary>
public class _D_BuyProp : Dialog
{
    /// <summary>
    /// Number of item slots. It sizes both the slot array and the saved slot positions, so no list
    /// shown here may have more visible entries than this.
    /// </summary>
    private static int ITEM_COUNT = 4;//最大支持四个消耗道具

    /// <summary>
    /// Items offered to recall a fleet. Each needs one unit, and DoCallback2 compares that count
    /// with the bag.
    /// </summary>
    private readonly P_Item[] _fleetRecallList = new[]
                                                     {
                                                         new P_Item(12001, 1),
                                                         new P_Item(11005, 1),
                                                         new P_Item(11006, 1),
                                                     };

    /// <summary>
    /// Items offered to speed up a fleet, handled the same way as the recall list.
    /// </summary>
    private readonly P_Item[] _fleetTransitionList = new[]
                                                         {
                                                             new P_Item(12002, 1),
                                                             new P_Item(11003, 1),
                                                             new P_Item(11004, 1),
                                                         };

    /// <summary>
    /// Shield items. BuyProtection reads the hours for a click from _protectionHoursList at the
    /// same position.
    /// </summary>
    private readonly P_Item[] _protectionList = new[]
                                                  {
                                                      new P_Item (11007, 1),
                                                      new P_Item(11008, 1),
                                                  };

    /// <summary>
    /// Hours reported after a shield purchase, chosen by clicked slot: slot 0 gives 8, slot 1 gives
    /// 24.
    /// </summary>
    private readonly int[] _protectionHoursList = new[] { 8, 24 };

    /// <summary>
    /// Default relocation list. OnShow rewrites the count of its 11000 entry on every show, and the
    /// rewritten value stays in this instance's array until the next rewrite.
    /// </summary>
    private readonly P_Item[] _baseList = new[]
                           {
                               new P_Item(11000, 1),
                               new P_Item(11001, 1),
                               new P_Item(11002, 1),
                           };

    /// <summary>
    /// Relocation list used for BaseMigration only when the bag holds item 12004.
    /// </summary>
    private readonly P_Item[] _baseListAdv = new[]
                                  {
                                      new P_Item(12004, 1),
                                      new P_Item(11000, 1),
                                      new P_Item(11001, 1),
                                      new P_Item(11002, 1),
                                  };

    /// <summary>
    /// List for BaseMoveToStellar. Its single count is reset to 5 when no hostile fleet exists and
    /// raised from fleet threat otherwise.
    /// </summary>
    private readonly P_Item[] _baseToStellarList = new[]
                           {
                               new P_Item(11000, 5),
                           };


    /// <summary>
    /// Building queue items, paired by slot with _buildingTeamDayList.
    /// </summary>
    private readonly P_Item[] _buildingTeamList = new[]
                               {
                                    new P_Item(15001, 1),
                                    new P_Item(15002, 1),
                               };

    /// <summary>
    /// Days reported after a queue purchase: slot 0 gives 1 day, slot 1 gives 7.
    /// </summary>
    private readonly int[] _buildingTeamDayList = new[] { 1, 7 };

    /// <summary>
    /// Action point options. The entry with count 0 reaches BuyActAF's gift-dialog branch instead
    /// of the gold purchase, and CheckFreeItem shows it only while a Gemini gift exists.
    /// </summary>
    private readonly P_Item[] _actAfList = new[]
                               {
                                    new P_Item(70038, 5),
                                    new P_Item(18002, 1),
                                    new P_Item(70038, 0,1),
                               };

    private Text _titleText;
    private Text _nameText;
    private Text _timeText;
    private Text _tipText1;
    private Text _tipText2;
    private Image _buildIcon;
    private Image _fleetCallback;
    private Image _fleetWarp;
    private Image _planetDefense;
    private Image _baseWarp;
    private Image _AF;
    private Image _ActAF;

    /// <summary>
    /// List chosen by the last OnShow, which RefreshUI reads to fill the slots.
    /// </summary>
    private P_Item[] _itemDataList; 
    private int _gold;
    private string _day;
    private PropType _type;
    /// <summary>
    /// Plain completion callback, run after building queue or shield purchases. OnShow_2 passes
    /// null for it, and Close clears it.
    /// </summary>
    private Action _callback;
    /// <summary>
    /// Receives the chosen item, whether it is used or bought, and the gold price. The price is -1
    /// when owned items cover the need.
    /// </summary>
    private Action<P_Item, SelectUseItem, int> _callback2;
    private int _tipIndex;
    /// <summary>
    /// Starting local position of each slot, taken once in InitRef so SetTipShow can shift the
    /// slots and put them back.
    /// </summary>
    private Vector3[] _itemLocalPosition;
    private Transform _listFrame;
    private GetResourcesItem[] _itemList;
    /// <summary>
    /// Warning panel shown under the relocation cost when the base is under attack.
    /// </summary>
    private Transform _tip_underattack;
    private int _needAF;
    private bool _baseWarp_HeedCall; //迁移是不是带入了敌人来袭，到达基地有军舰

    /// <summary>
    /// Target planet id from SetPlanet. It feeds the relocation name text and the activity-area
    /// check in RefreshUI.
    /// </summary>
    private int _baseNewPos;
    /// <summary>
    /// Fleet action from SetFleetAction. It must be set before FleetRecall or FleetTransition is
    /// shown, because both read it at once.
    /// </summary>
    private P_FleetAction_common _fleetAction;

    /// <summary>
    /// Set only by OnShowBaseShield. The Protection branch reads _paramPlanetInfo, so shields are
    /// opened through that method.
    /// </summary>
    private BaseType _paramBaseType;
    private long _paramProtectTs;
    private P_WorldUnitInfo _paramPlanetInfo;

    /// <summary>
    /// Set true once a fresh server timestamp arrives, which stops further expiry refresh requests.
    /// Close resets it.
    /// </summary>
    private bool _onFresh;
      

    /// <summary>
    /// Looks up the text and icon widgets by name, then wraps the four slot objects named
    /// "_itemList0" to "_itemList3" and records where each one sits.
    /// </summary>
    protected override void InitRef()
    {
        _titleText = cuh.Get<Text>("_titleText");
        _nameText = cuh.Get<Text>("_nameText");
        _timeText = cuh.Get<Text>("_timeText");
        _tipText1 = cuh.Get<Text>("_tipText1");
        _tipText2 = cuh.Get<Text>("_tipText2");
        _buildIcon = cuh.Get<Image>("_buildIcon");
        _fleetCallback = cuh.Get<Image>("_fleetCallback");
        _fleetWarp = cuh.Get<Image>("_fleetWarp");
        _planetDefense = cuh.Get<Image>("_planetDefense");
        _baseWarp = cuh.Get<Image>("_baseWarp");
        _AF = cuh.Get<Image>("_AF");
        _ActAF = cuh.Get<Image>("_ActAF");


        // The lookup key must match the scene object's name exactly as written here.
        _tip_underattack = cuh.Get<Transform>("Tip_underattak");

        _itemList = new GetResourcesItem[ITEM_COUNT];
        _itemLocalPosition = new Vector3[ITEM_COUNT];
        for (int i = 0; i < ITEM_COUNT; ++i)
        {
            _itemList[i] = new GetResourcesItem();
            _itemList[i].InitUI(cuh.Get<ObjectGroup>("_itemList" + i));
            // Saved once here, because SetTipShow later moves the slots and needs these values to
            // restore them.
            _itemLocalPosition[i] = _itemList[i].gameObject.transform.localPosition;
        }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        InitListener();
    }

    /// <summary>
    /// Subscribes once on creation: a per-second tick for countdowns, and item changes that rebuild
    /// the slots from the current list.
    /// </summary>
    private void InitListener()
    {
        TimeManager.Instance.TimePassSecond += OnTimePass;
        EventCenter.Instance.UpdatePlayerItem.AddListener(RefreshUI);
    }

    /// <summary>
    /// Ticks are ignored while the dialog is hidden. Only these four types have live text; recall
    /// and relocation keep the text set at show time.
    /// </summary>
    private void OnTimePass(long curTime)
    {
        if (!IsShowing)
            return;
        switch (_type)
        {
            case PropType.Building:
                UpdateBuildingProgress();
                break;
            case PropType.FleetTransition:
                UpdateActionReachTime();
                break;
            case PropType.Protection:
                UpdateBaseProtectProgress();
                break;
            case PropType.ActAF:
                UpdataActAF();
                break;
        }
    }

    /// <summary>
    /// Stores the item-choice callback, then shows with no plain callback. Relocation, recall and
    /// speed-up report through _callback2 in DoCallback2, so they are opened this way.
    /// </summary>
    public void OnShow_2(PropType type, Action<P_Item, SelectUseItem, int> callback = null)
    {
        _callback2 = callback;
        OnShow(type, null);
    }

    /// <summary>
    /// Returns this so setters can be chained before a show call.
    /// </summary>
    public _D_BuyProp SetPlanet(int _planetId)
    {
        _baseNewPos = _planetId;
        return this;
    }

    public _D_BuyProp SetFleetAction(P_FleetAction_common _action)
    {
        _fleetAction = _action;
        return this;
    }

    /// <summary>
    /// Hides every slot and type icon and blanks the three header texts to a single space, so no
    /// state from the last type shows through.
    /// </summary>
    private void CleanUI()
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }
        _buildIcon.gameObject.SetActive(false);
        _fleetCallback.gameObject.SetActive(false);
        _fleetWarp.gameObject.SetActive(false);
        _planetDefense.gameObject.SetActive(false);
        _baseWarp.gameObject.SetActive(false);
        _AF.gameObject.SetActive(false);
        _ActAF.gameObject.SetActive(false);
        _titleText.text = " ";
        _nameText.text = " ";
        _timeText.text = " ";
    }

    /// <summary>
    /// Shown, the warning goes 90 units below slot index-1 and every slot from index on moves down
    /// 40 to make room. For index 2, the tip sits under slot 1 and slots 2 and 3 drop by 40.
    /// Hidden, all slots go back to their saved positions. Max clamps index 0 to slot 0.
    /// </summary>
    private void SetTipShow(bool _show, int index)
    {
        _tip_underattack.gameObject.SetActive(_show);
        _tip_underattack.localPosition = _itemLocalPosition[Mathf.Max(0, index - 1)] + new Vector3(0, -90, 0);
        Vector3 addpos = new Vector3(0f, (_show) ? -40f : 0f, 0f);
        if (_show)
        {
            for (int i = index; i < _itemList.Length; i++)
            {
                _itemList[i].gameObject.transform.localPosition = _itemLocalPosition[i] + addpos;
            }
        }
        else
        {
            for (int i = 0; i < _itemList.Length; i++)
            {
                _itemList[i].gameObject.transform.localPosition = _itemLocalPosition[i];
            }
        }
    }

    /// <summary>
    /// Stores the base type, protection timestamp and planet before OnShow, because the Protection
    /// branch and the countdown read these fields.
    /// </summary>
    public void OnShowBaseShield(P_WorldUnitInfo planetInfo, Action callback = null)
    {
        _paramBaseType = GameRules.PlanetTypetoBaseType(planetInfo.GetPlanetType());
        _paramProtectTs = planetInfo.longProtectTime;
        _paramPlanetInfo = planetInfo;
        OnShow(PropType.Protection, callback);
    }

    /// <summary>
    /// Resets the warning layout and clears the UI first, so each show starts from saved positions.
    /// Then it picks the list and texts for the type, makes sure the time text is active, and fills
    /// the slots.
    /// </summary>
    public void OnShow(PropType type, Action callback = null)
    {
        SetTipShow(false, 0);
        _type = type;
        _callback = callback;

        CleanUI();
        switch (type)
        {
            case PropType.Building:
                _itemDataList = _buildingTeamList;
                _titleText.text = Lang.Get("商用建造队列");
                _nameText.text = Lang.Get("购买商用建造队列");
                _buildIcon.gameObject.SetActive(true);
                break;
            case PropType.BaseMigration:
            case PropType.BaseMoveToStellar:

                // The default is replaced below: by the advanced list for migration when 12004 is
                // owned, and always for the stellar move.
                _itemDataList = _baseList;
                if (type == PropType.BaseMigration)
                {
                    if (Uinfo.Instance.Bag.GetItemCount(12004) > 0)
                    {
                        _itemDataList = _baseListAdv;
                    }
                }
                else
                {
                    _itemDataList = _baseToStellarList;
                }

                //更新每个选项的消耗数量
                for (int i = 0; i < _itemDataList.Length; ++i)
                {
                    // Only the 11000 entry's count is recalculated, and each branch breaks out of
                    // the loop once it is set.
                    if (_itemDataList[i].id == 11000)
                    {
                        // Hostile fleets, not counting rebels. None means no attack surcharge
                        // applies.
                        List<P_FleetAction_common> flees = Singleton<WorldFleetInfo>.Instance.GetHostileFleesInfo_NotRebel();

                        // With no threat the cost is the base amount: 5 for the stellar move, 1
                        // for migration.
                        if (flees.Count == 0)
                        {
                            if (_type == PropType.BaseMoveToStellar)
                            {
                                _itemDataList[i].count = 5;
                                break;
                            }

                            _itemDataList[i].count = 1;
                            break;
                        }

                        // The attack surcharge is skipped when SetHeedCall was used for this show.
                        if (!_baseWarp_HeedCall)
                        {
                            // count becomes the highest atk_base_type among fleets aiming at the
                            // main base, the DeadStar moon or the running activity base. With two
                            // fleets on the base of types 1 and 2, count is 2, so 10 items are
                            // needed and the tip says 10. If no fleet aims at these, count stays 0
                            // and the cost falls back to 1.
                            int count = 0;
                            int baseid = Singleton<PlayerInfo>.Instance.Info.castle_id;
                            // Stays 0 when no DeadStar moon is listed, as actbaseid does when the
                            // activity is not running.
                            int moonid = 0;
                            if (Singleton<MoonsInSpace>.Instance.MoonList != null && Singleton<MoonsInSpace>.Instance.MoonList.ContainsKey(BaseType.DeadStar))
                            {
                                moonid = Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar];
                            }
                            int actbaseid = 0;
                            if (ActInfo_2108.Instance != null && ActInfo_2108.Instance.IsDuration() && ActInfo_2108.Instance.BaseInfo != null)
                            {
                                actbaseid = ActInfo_2108.Instance.BaseInfo.castle_id;
                            }
                            for (int j = 0; j < flees.Count; ++j)
                            {
                                int aimpos = flees[j].aim_pos;
                                if (aimpos == baseid || aimpos == moonid || aimpos == actbaseid)
                                {
                                    count = Mathf.Max(count, (int)flees[j].atk_base_type);
                                }
                            }

                            _itemDataList[i].count = Mathf.Max(1, count * 5);
                            _tipText1.text = _tipText2.text = string.Format(Lang.Get("基地被攻击期间迁移消耗低级迁移基地x{0}"), count * 5);
                            // Places the warning under this entry and pushes the later slots down.
                            SetTipShow(true, i + 1);
                        }
                        else
                        {
                            _itemDataList[i].count = 1;
                        }
                        break;
                    }
                }
                _baseWarp.gameObject.SetActive(true);
                _titleText.text = Lang.Get("迁移基地");
                // Area name of the target followed by its position string.
                _nameText.text = Cfg.CastleName.GetAreaName(WorldPositionCul.GetAreaIndex(_baseNewPos)) + WorldPositionCul.PlanetId_to_WorldPos_String(_baseNewPos);
                break;
            case PropType.FleetRecall:
                _itemDataList = _fleetRecallList;
                _fleetCallback.gameObject.SetActive(true);
                _titleText.text = Lang.Get("召回舰队");
                // Needs _fleetAction; the name arrives later from an async map query.
                SetActionReachTime();
                break;
            case PropType.FleetTransition:
                _itemDataList = _fleetTransitionList;
                _titleText.text = Lang.Get("航行加速");
                _fleetWarp.gameObject.SetActive(true);
                SetActionReachTime();
                break;
            case PropType.Protection:
                _itemDataList = _protectionList;
                _titleText.text = Lang.Get("激活护盾");
                // Own star fields show planet_name, and all other base types show planet_name2.
                if (_paramBaseType == BaseType.MyStarField)
                {
                    _nameText.text = "<color=#84FFDEFF>" + _paramPlanetInfo.planet_name + "</color>";
                }
                else
                {
                    _nameText.text = "<color=#84FFDEFF>" + _paramPlanetInfo.planet_name2 + "</color>";
                }
                _planetDefense.gameObject.SetActive(true);

                // For the player's own star field, the current shield expiry is fetched and stored
                // on the player. The reply sets _onFresh so the countdown does not ask again at
                // zero.
                if (_paramBaseType == BaseType.MyStarField)
                {
                    Rpc.SendWithTouchBlocking<int>("getCastleProtectTs", null, data =>
                    {
                        _onFresh = true;
                        Uinfo.Instance.Player.Info.protect_ts = data;
                    }, null);
                }
                else
                {
                    _onFresh = true;
                }

                // The first text uses the passed timestamp. Later ticks switch to the player's
                // protect_ts when the planet is the player's castle.
                SetBaseProTime();
                break;
            case PropType.ActAF:
                _itemDataList = _actAfList;
                _titleText.text = Lang.Get("活动行动力");
                _nameText.text = Lang.Get("购买活动行动力");
                _ActAF.gameObject.SetActive(true);
                UpdataActAF();
                break;
        }

        if (_timeText.IsActive() == false)
        {
            _timeText.gameObject.SetActive(true);
        }
        RefreshUI();
    }

    /// <summary>
    /// Sets up one slot. The third argument varies by item: 0 for ids 13 and 18001, a gold total
    /// for a paid 70038 (shop price times count, for example 5 times the price), a gift index for
    /// the gift entry, and -1 for all other ids. The gift entry is set up only when the index is
    /// non-negative, and 18002 only when the bag holds one.
    /// </summary>
    private void SetItemInfo(P_Item itemInfo, GetResourcesItem item)
    {
        if (itemInfo.id == 13)
        {
            item.Init(itemInfo.id, itemInfo.count, 0, "");
        }
        else if (itemInfo.id == 18001)
        {
            item.Init(itemInfo.id, itemInfo.count, 0, "");
        }
        else if(itemInfo.id == 70038)
        {
            if(itemInfo.extra <= 0)
            {
                item.Init(itemInfo.id, itemInfo.count, Cfg.ShopItem.GetItemGoldPrice(70038) * itemInfo.count, null);
            }
            else
            {
                int index = Singleton<GiftManager>.Instance.GetGiftIndexByType(GiftType.Gemini);
                if (index >= 0)
                {
                    item.Init(itemInfo.id, 0, index, Lang.Get("活动行动力礼包包括了活动体力与其他实用道具"));
                }
            }
        }
        else if (itemInfo.id == 18002)
        {
            if (Singleton<BagInfo>.Instance.GetItemCount(18002) > 0)
            {
                item.Init(itemInfo.id, itemInfo.count, 0, null);
            }
        }
        else
        {
            item.Init(itemInfo.id, itemInfo.count, -1, null);
        }
    }

    /// <summary>
    /// Decides whether an entry gets a slot. Entries are hidden in three cases: an unowned
    /// privilege item, an unowned 18002, and the gift entry when no Gemini gift exists. Everything
    /// else shows, owned or not.
    /// </summary>
    private bool CheckFreeItem(P_Item itemInfo)
    {
        long count = Uinfo.Instance.Bag.GetItemCount(itemInfo.id);

        if(count <= 0 && Cfg.Item.CheckPrivilege(itemInfo.id))
        {
            return false;
        }

        if (itemInfo.id == 18002 && count <= 0) return false;
        if (itemInfo.id == 70038)//offer list activity ,must buy item
        {
            if(itemInfo.extra > 0)
            {
                return Singleton<GiftManager>.Instance.IsGiftTypeExist(GiftType.Gemini);
            }
        }
        return true;
    }

    /// <summary>
    /// Hides all slots, then packs the visible entries from slot 0 on. A slot's position can
    /// therefore differ from the entry's index in the list. The lists here have at most four
    /// entries, matching the slot count.
    /// </summary>
    private void RefreshUI()
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }

        int index = 0;
        for (int i = 0; i < _itemDataList.Length; i++)
        {
            if (CheckFreeItem(_itemDataList[i]))
            {
                SetItemInfo(_itemDataList[i], _itemList[index]);
                if(_type == PropType.BaseMigration && WorldUtils.CheckInArea2108(_baseNewPos))
                {//只有云图上迁移才显示
                    if (_itemDataList[i].id == 11001)
                        _itemList[index].ShowLimitMask();
                }
                _itemList[index].gameObject.SetActive(true);
                // Copies taken each iteration, so every button's closure keeps its own slot index
                // and item instead of sharing the loop variable.
                int _id = index;
                P_Item itemInfo = _itemDataList[i];
                _itemList[_id]._btn.onClick.SetListener(() => { SetButton(_id, itemInfo); });
                index = index + 1;
            }
        }
    }

    /// <summary>
    /// Plays the click sound, then acts by type. Building and Protection get the slot index, which
    /// picks days or hours; the other types get the item itself.
    /// </summary>
    private void SetButton(int index, P_Item itemInfo)
    {
        Game.Instance.AudioManager.PlaySound(AudioType.UI, 9, 1f, 0f, 0f, 1f, true);
        switch (_type)
        {
            case PropType.Building:
                {
                    BuyBuildingTeam(index, itemInfo.id);
                    break;
                }
            case PropType.Protection:
                {
                    BuyProtection(index, itemInfo.id);
                    break;
                }
            case PropType.BaseMigration:
                {
                    BuyBaseMigration(itemInfo);
                    break;
                }
            case PropType.BaseMoveToStellar:
                {
                    BuyBaseMigration(itemInfo);
                    break;
                }
            case PropType.FleetRecall:
                {
                    BuyFleetCallback(itemInfo);
                    break;
                }
            case PropType.FleetTransition:
                {
                    BuyFleetWarp(itemInfo);
                    break;
                }
            case PropType.ActAF:
                {
                    BuyActAF(itemInfo);
                    break;
                }
        }
    }

    /// <summary>
    /// Stops any running tween on the countdown text, scales it to 1.5 over 0.2 s, then back to 1
    /// over 0.3 s as purchase feedback.
    /// </summary>
    private void DoEffectAddNum()
    {
        _timeText.transform.DOPause();
        _timeText.transform.DOScale(new Vector3(1.5f, 1.5f, 0f), 0.2f).OnComplete(() =>
            {
                _timeText.transform.DOScale(new Vector3(1f, 1f, 0), 0.3f);
            });
    }

    /// <summary>
    /// Time left is expiry minus server time, clamped at 0. At zero a queue refresh is requested,
    /// and once it completes _onFresh stops further requests until Close.
    /// </summary>
    private void UpdateBuildingProgress()
    {
        long leftTime = Singleton<BuildingTeamInfo>.Instance.build_team_ts - TimeManager.ServerTimestamp;
        leftTime = (long)Mathf.Max(0f, leftTime);
        _timeText.text = GLobal.TimeFormat(leftTime, false, true);

        if (leftTime == 0 && !_onFresh)
        {
            Singleton<BuildingTeamInfo>.Instance.Refresh(() =>
            {
                _onFresh = true;
            });
        }
    }

    /// <summary>
    /// For the player's own castle, reads the player's protect_ts, which the server fetch and
    /// purchases update. Any other planet uses the timestamp passed to OnShowBaseShield.
    /// </summary>
    private void UpdateBaseProtectProgress()
    {
        long protectTs = _paramPlanetInfo.planet_id == Uinfo.Instance.Player.Info.castle_id ? Uinfo.Instance.Player.Info.protect_ts : _paramProtectTs;
        long leftTime = protectTs - TimeManager.ServerTimestamp;
        leftTime = (long)Mathf.Max(0f, leftTime);
        _timeText.text = GLobal.TimeFormat(leftTime, false, true);

        if (leftTime == 0 && !_onFresh)
        {
            Rpc.SendWithTouchBlocking<int>("getCastleProtectTs", null, data =>
            {
                _onFresh = true;
                Uinfo.Instance.Player.Info.protect_ts = data;
            }, null);
        }
    }

    /// <summary>
    /// Sets the countdown now, and fills the action name when the async map lookup at the fleet's
    /// end position returns at least one result.
    /// </summary>
    private void SetActionReachTime()
    {
        WorldNetwork.Inst.getLocalMapByPos(Vector2Extension.ToPlanetID(_fleetAction.GetEndPos()), false, (A1, A2) =>
        {
            if (A1.Count > 0)
            {
                _nameText.text = Singleton<WorldFleetInfo>.Instance.GetActionName(_fleetAction, A1[0]);
            }
        });

        long leftTime = _fleetAction.GetEndTs() - TimeManager.ServerTimestamp;
        leftTime = (long)Mathf.Max(0f, leftTime);
        _timeText.text = GLobal.TimeFormat(leftTime, false, true);
    }

    /// <summary>
    /// Shows the activity's current action points against the configured maximum.
    /// </summary>
    private void UpdataActAF()
    {
        int actTi = ActInfo_2081.Instance.Info.act_tili;
        int maxAct = Cfg.Activity2081.MAX_ACT_TILI;
        _timeText.text = Lang.Get("拥有数量: {0}/{1}", actTi, Cfg.Activity2081.MAX_ACT_TILI);
    }

    private void UpdateActionReachTime()
    {
        long leftTime = _fleetAction.GetEndTs() - TimeManager.ServerTimestamp;
        leftTime = (long)Mathf.Max(0f, leftTime);
        _timeText.text = GLobal.TimeFormat(leftTime, false, true);
    }

    private void SetBaseProTime()
    {
        long leftTime = _paramProtectTs - TimeManager.ServerTimestamp;
        leftTime = (long)Mathf.Max(0f, leftTime);
        _timeText.text = GLobal.TimeFormat(leftTime, false, true);
    }


    /// <summary>
    /// When the bag covers the need, it reports USE with price -1 and closes. Otherwise it reports
    /// BUY for the shortfall: needing 10 with 3 owned gives 7, priced at 7 times the shop price.
    /// The opcode is the prompt key. When that prompt is off, the purchase goes ahead after only
    /// the affordability check; when it is on, a confirmation comes first and the prompt choice is
    /// saved. If the gold check fails, the dialog stays open.
    /// </summary>
    private void DoCallback2(P_Item itemInfo, int opcode)
    {
        SelectUseItem use;
        int price = 0;
        long count = Uinfo.Instance.Bag.GetItemCount(itemInfo.id);
        if (count >= itemInfo.count)
        {
            use = SelectUseItem.USE;
            _callback2(itemInfo, use, -1);
            Close();
        }
        else
        {
            use = SelectUseItem.BUY;
            int needCount = (int)(itemInfo.count - count);
            price = Cfg.ShopItem.GetItemGoldPrice(itemInfo.id) * needCount;
            bool hasPrompt = Uinfo.Instance.Prompt.GetValue(opcode);
            if (!hasPrompt)
            {
                if (ItemHelper.IsCountEnough(10, price))
                {
                    _callback2(itemInfo, use, price);
                    Close();
                }
            }
            else
            {
                var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×{2}吗？"), price, Cfg.Item.GetItemName(itemInfo.id), needCount), price, hasPrompt);
                d.SetYesCallbackWithPrompt(() =>
                {
                    d.Close();
                    Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                    if (ItemHelper.IsCountEnough(10, price))
                    {
                        _callback2(itemInfo, use, price);
                        Close();
                    }
                });
            }
        }
    }

    /// <summary>
    /// While activity 2111 is in its player-select phase, items 11000 and 11001 first show a
    /// warning, and continue only when the player confirms.
    /// </summary>
    private void BuyBaseMigration(P_Item itemInfo)
    {
        if (ActInfo_2111.Instance != null && ActInfo_2111.Instance.IsInSelectPlayer())
        {
            if (itemInfo.id == 11001 || itemInfo.id==11000)
            {
                _AlertYesNo alert = null;
                alert = Alert.YesNo(Lang.Get("电磁风暴即将来临，指挥官现在无法将基地迁移到中心宇宙之外的地图。是否还要继续迁移?"), null);
                alert.SetYesCallback(() => { alert.Close(); DoCallback2(itemInfo, 25); });
                return;
            }
        }
        DoCallback2(itemInfo, 25);
    }

    private void BuyFleetCallback(P_Item itemInfo)
    {
        DoCallback2(itemInfo, 4);
    }

    private void BuyFleetWarp(P_Item itemInfo)
    {
        DoCallback2(itemInfo, 5);
    }

    /// <summary>
    /// The slot index picks the days reported. An owned item is used directly and the slots
    /// refresh. Otherwise gold buys one, either after a confirmation when prompt 9 is set, or right
    /// away after the affordability check.
    /// </summary>
    private void BuyBuildingTeam(int index, int itemId)
    {
        long count = Uinfo.Instance.Bag.GetItemCount(itemId);
        int days = _buildingTeamDayList[index];
        int price = Cfg.ShopItem.GetItemGoldPrice(itemId);
        if (count > 0)
        {
            ItemHelper.UseItem(itemId, 1, data =>
                {
                    MessageManager.Show(Lang.Get("增加{0}天商用建造队时间"), days);
                    RefreshUI();
                    DoEffectAddNum();
                    Game.Instance.AudioManager.PlaySound(AudioType.Effect, 26, 1f, 0f, 0f, 1f, true);
                    if (_callback != null)
                        _callback();
                });
        }
        else
        {
            if (!Uinfo.Instance.Prompt.GetValue(9))
            {
                if (ItemHelper.IsCountEnough(10, price))
                {
                    Singleton<BuildingTeamInfo>.Instance.BuyBusinessTeam(itemId, () =>
                        {
                            MessageManager.Show(Lang.Get("增加{0}天商用建造队时间"), days);
                            DoEffectAddNum();
                            Game.Instance.AudioManager.PlaySound(AudioType.Effect, 26, 1f, 0f, 0f, 1f, true);
                            if (_callback != null)
                                _callback();
                        }
                    );
                }
            }
            else
            {
                int opcode = 9;
                bool hasPrompt = Uinfo.Instance.Prompt.GetValue(opcode);
                var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×1吗？"), price, Cfg.Item.GetItemName(itemId)), price, hasPrompt);
                d.SetYesCallbackWithPrompt(() =>
                    {
                        // The prompt choice is saved before the gold check, so it sticks even when
                        // the purchase is refused.
                        Uinfo.Instance.Prompt.SetPrompt(opcode, d.setPrompt);
                        if (ItemHelper.IsCountEnough(10, price))
                        {
                            d.Close();
                            Singleton<BuildingTeamInfo>.Instance.BuyBusinessTeam(itemId, () =>
                                {
                                    MessageManager.Show(Lang.Get("增加{0}天商用建造队时间"), days);
                                    DoEffectAddNum();
                                    Game.Instance.AudioManager.PlaySound(AudioType.Effect, 26, 1f, 0f, 0f, 1f, true);
                                    if (_callback != null)
                                        _callback();
                                }
                            );
                        }
                        else
                        {
                            d.Close();
                        }
                    }
                );
            }
        }
    }

    /// <summary>
    /// A 70038 entry with a count buys that many for gold, with or without a confirmation depending
    /// on prompt 57. The count-0 entry opens the Gemini gift dialog instead. 18002 opens the bag's
    /// use dialog.
    /// </summary>
    private void BuyActAF(P_Item itemInfo)
    {
        if(itemInfo.id == 70038)
        {
            if (itemInfo.count > 0)
            {
                int opCode = 57;
                bool hasPrompt = Uinfo.Instance.Prompt.GetValue(opCode);
                int price = Cfg.ShopItem.GetItemGoldPrice(70038) * itemInfo.count;
                if (!hasPrompt)
                {
                    if (ItemHelper.IsCountEnough(10, price))
                    {
                        Singleton<PlayerInfo>.Instance.BuyItem(itemInfo.id, itemInfo.count, null);
                    }
                }
                else
                {
                    var d = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×{2}吗？"), price, Cfg.Item.GetItemName(itemInfo.id), itemInfo.count), price, hasPrompt);
                    d.SetYesCallbackWithPrompt(() =>
                    {
                        d.Close();
                        Uinfo.Instance.Prompt.SetPrompt(opCode, d.setPrompt);
                        if (ItemHelper.IsCountEnough(10, price))
                        {
                            Singleton<PlayerInfo>.Instance.BuyItem(itemInfo.id, itemInfo.count, null);
                        }
                    });
                }
            }
            else if(Singleton<GiftManager>.Instance.IsGiftTypeExist(GiftType.Gemini))
            {
                DialogManager.Show<_D_Gift>().OnShowByType(GiftType.Gemini);
            }
        }
        else if (itemInfo.id == 18002)
        {
            DialogManager.Show<_D_BagUseItem>().Show(18002, -1, null);
        }
    }

    /// <summary>
    /// An owned shield item is used at once. Otherwise a gold purchase always asks for confirmation
    /// first, with extra wording when the moon is open. The server reply sets the new protect_ts
    /// and removes the spent gold locally.
    /// </summary>
    private void BuyProtection(int index, int itemId)
    {
        long count = Uinfo.Instance.Bag.GetItemCount(itemId);
        int hours = _protectionHoursList[index];
        int price = Cfg.ShopItem.GetItemGoldPrice(itemId);
        if (count > 0)
        {
            ItemHelper.UseItem(itemId, 1, getitems =>
                {
                    RefreshUI();
                    DoEffectAddNum();
                    MessageManager.Show(string.Format(Lang.Get("增加{0}小时基地保护"), hours));
                    if (_callback != null)
                        _callback();
                }, false
            );
            return;
        }
        string text;
        if(Singleton<WreckageInfo>.Instance.IsMoonOpen())
        {
            text = Lang.Get("确定花费{0}氪晶购买{1}×1吗？,开启{1}会使您分基地的部分建筑失效", price, Cfg.Item.GetItemName(itemId));
        }else
        {
            text = Lang.Get("确定花费{0}氪晶购买{1}×1吗？", price, Cfg.Item.GetItemName(itemId));
        }
        var d = Alert.YesNo(text, null);
        d.SetYesCallback(() =>
        {
            if (ItemHelper.IsCountEnough(10, price))
            {
                d.Close();
                Rpc.SendWithTouchBlocking<P_LockCastItem>("doLockCastleByGold", Json.ToJsonString(new object[] { itemId }), lockInfo =>
                {
                    Uinfo.Instance.Player.Info.protect_ts = lockInfo.protect_ts;
                    // The local _itemList shadows the slot array field inside this lambda. The
                    // first parsed cost item's count is the gold removed, so the reply needs at
                    // least one cost item.
                    P_Item[] _itemList = GlobalUtils.ParseItem(lockInfo.cost_items);
                    Uinfo.Instance.Player.AddGold(-_itemList[0].count);
                    MessageManager.Show(string.Format(Lang.Get("增加{0}小时基地保护"), hours));
                    RefreshUI();
                    DoEffectAddNum();
                    if (_callback != null)
                        _callback();
                }, null);
            }
            else
            {
                d.Close();
            }
        });
    }

    /// <summary>
    /// Resets only the plain callback, the refresh guard and the heed-call flag, so the next show
    /// recalculates costs and refreshes again.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _callback = null;
        _onFresh = false;
        _baseWarp_HeedCall = false;
    }

    /// <summary>
    /// Makes the next relocation skip the attack surcharge and charge 1; Close turns this off
    /// again.
    /// </summary>
    public _D_BuyProp SetHeedCall()
    {
        _baseWarp_HeedCall = true;
        return this;
    }
}

/// <summary>
/// List item holding one text field, with nothing set up on creation.
/// </summary>
internal class TipItem : ListItem
{
    private Text _text;

    public override void OnCreate()
    {
    }
}
