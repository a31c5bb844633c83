/*
 * Shows a planet's harvest panel: the items a harvest yields, rare outputs, the timing texts, and
 * a harvest button that sends the harvest request. OnShow stores the planet, parameters and build
 * info, then builds tips, reward lists and time texts from them, so every other method relies on
 * OnShow having run first. A per-second TimeManager event calls RefreshCountDown, which redraws
 * the time texts only while _isShowing is set. Harvest runs level and area checks, asks for
 * confirmation, calls the server, applies the returned drop and cost to the bag, and runs the
 * close callback. _PlanetHarvestItem draws one row of either list.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _Planet_Harvest_After5Season : JDBehaviour
{
    /// <summary>
    /// Supplied by OnShow and run after a successful harvest; may be null.
    /// </summary>
    private System.Action _closeCallBack;

    private Text _countDown;

    private Text _text_timeDesc; //  征收时间

    private Text _text_timeToHarvest; // text_timeToHarvest

    private Text _text_dailyReward;

    /// <summary>
    /// Main list: base drops, then the level 25 max, extra and build-level outputs, all
    /// de-duplicated by item id.
    /// </summary>
    private ListView _harvestItems;

    private Button _btnH2; //征收2

    private Text _text_needItem;

    private Text _text_desc;

    private Button _btnHarvestTip;
    
    /// <summary>
    /// Rare-output list, filled from config keyed only by planet id.
    /// </summary>
    private ListView _limitItems;

    private Slider _sliderGetLimitGoods;
    private Button _btnNano;
    public override void Awake()
    {
        // Child paths must match the prefab; a missing node leaves the field null and the first
        // later use throws.
        var trans = transform;
        _btnH2 = trans.FindButton("Button/mod2/_btnH2");
        _text_needItem = trans.FindText("Button/_text_needItem");
        _text_desc = trans.FindText("Button/mod3/_text_desc");
        _countDown = trans.Find<JDText>("Button/mod3/CountDown");

        _text_timeDesc = trans.FindText("Mid/Text_ProduceTime/_text_timeDesc");
        _text_timeToHarvest = trans.FindText("Mid/Text_ProduceTime/_text_timeToHarvest");
        _text_dailyReward = transform.Find<JDText>("Mid/Text_ProduceTime/Text_DailyReward");
        _harvestItems = ListView.Create<_PlanetHarvestItem>(transform.Find("Mid/Icon_01/Scroll View"));
        _limitItems = ListView.Create<_PlanetHarvestItem>(transform.Find("Mid/Icon_02/Scroll View"));
        _btnHarvestTip = transform.Find<Button>("Mid/ButtonTips");
        _sliderGetLimitGoods = transform.Find<Slider>("Mid/Slider_02/Slider");
        _btnNano = transform.Find<Button>("Mid/Slider_02/IconNano");

        // Created once here and cleared on each ShowRewardItem call, so the lists are reused
        // across shows.
        dropItems = new List<P_Item>();
        dropItems_max = new List<P_Item>();
        dropItems_extra = new List<P_Item>();
        _commonDropKeys = new List<int>();

        _btnH2.onClick.AddListener(Harvest);
        // Subscribed for the object's lifetime; OnDestroy removes it, and RefreshCountDown ignores
        // ticks while the panel is hidden.
        TimeManager.Instance.TimePassSecond += RefreshCountDown;
        _btnNano.onClick.AddListener((() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(410000,(int)Singleton<BagInfo>.Instance.GetItemCount(410000),_btnNano.transform.position);
        }));
        _btnHarvestTip.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>()
                .OnShow(HelpType.StarHarvestTips, _btnHarvestTip.transform.position, Direction.RightDown, 350);
        });
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= RefreshCountDown;
    }

    /// <summary>
    /// Bag count of item 410000 at which rare outputs are marked as certain, and the divisor for
    /// the slider fill.
    /// </summary>
    private readonly int NanoMaxCount = 10;
    
    List<P_Item> dropItems;
    List<P_Item> dropItems_max;
    List<P_Item> dropItems_extra;
    /// <summary>
    /// Ids already placed in _harvestItems, so the later sources never add the same id twice.
    /// </summary>
    List<int> _commonDropKeys;
    /// <summary>
    /// Each drop string must be comma-separated "id|count" pairs; int.Parse throws on an empty or
    /// malformed entry, so an empty drop fails. maxdrop and extraDrop are parsed only when
    /// non-empty. Needs _planetInfo and _buildInfo set by OnShow.
    /// </summary>
    public void ShowRewardItem(string drop, string maxdrop, string extraDrop)
    {
        dropItems.Clear();
        dropItems_max.Clear();
        dropItems_extra.Clear();
        _commonDropKeys.Clear();

        // Base drops are not de-duplicated among themselves; every pair becomes a row, and every
        // id is recorded for the later checks.
        foreach (var perGood in drop.Split(','))
        {
            var id = int.Parse(perGood.Split('|')[0]);
            var count = int.Parse(perGood.Split('|')[1]);
            dropItems.Add(new P_Item(id, count));
            _commonDropKeys.Add(id);
        }

        // Counts are shown only when the planet's detail type is NPC_Huang.
        var isPlayerPlanet = _planetInfo.GetNpcDetailType() == PlanetType.NPC_Huang;
        _harvestItems.Clear();
        for (var i = 0; i < dropItems.Count; ++i)
        {
            var item = dropItems[i];
            // Passed as SetItem's mustGet argument, so only item 60001 shows the corner marker.
            var isMaxArmy = item.id == 60001;
            var listItem = _harvestItems.AddItem<_PlanetHarvestItem>();
            listItem.SetItem(item, isMaxArmy);
            listItem.SetItemCountVisible(isPlayerPlanet);
        }

        // Max drops appear only on a level 25 planet with state > 0 while the bag holds the item
        // GetItemidByCastleLv(25) maps to (10058).
        if (_planetInfo.land_lv == 25 && _planetInfo.state > 0 && !string.IsNullOrEmpty(maxdrop) && Singleton<BagInfo>.Instance.GetItemCount(GetItemidByCastleLv(_planetInfo.land_lv)) > 0)
        {
            foreach (var perGood in maxdrop.Split(','))
            {
                var id = int.Parse(perGood.Split('|')[0]);
                var count = int.Parse(perGood.Split('|')[1]);
                if (!_commonDropKeys.Contains(id))
                {
                    dropItems_max.Add(new P_Item(id, count));
                    _commonDropKeys.Add(id);
                }
            }

            for (var i = 0; i < dropItems_max.Count; ++i)
            {
                var item = dropItems_max[i];
                var isMaxArmy = item.id == 60001;
                var listItem = _harvestItems.AddItem<_PlanetHarvestItem>();
                listItem.SetItem(item, isMaxArmy);
                listItem.SetItemCountVisible(isPlayerPlanet);
            }
        }
        // Same gate as above but without the bag check.
        if (_planetInfo.land_lv == 25 && _planetInfo.state > 0 && !string.IsNullOrEmpty(extraDrop))
        {
            foreach (var perGood in extraDrop.Split(','))
            {
                var id = int.Parse(perGood.Split('|')[0]);
                var count = int.Parse(perGood.Split('|')[1]);
                if (!_commonDropKeys.Contains(id))
                {
                    dropItems_extra.Add(new P_Item(id, count));
                    _commonDropKeys.Add(id);
                }
            }

            for (var i = 0; i < dropItems_extra.Count; ++i)
            {
                var item = dropItems_extra[i];
                var isMaxArmy = item.id == 60001;
                var listItem = _harvestItems.AddItem<_PlanetHarvestItem>();
                listItem.SetItem(item, isMaxArmy);
                listItem.SetItemCountVisible(isPlayerPlanet);
            }
        }

        // Build-level outputs pass item.extra as the required build level, so SetItem shows the
        // lock badge when that exceeds _buildInfo.level.
        if (_planetInfo.land_lv == 25 && _planetInfo.state > 0)
        {
            var limitOutput = Cfg.DataNpcCastleOutput.GetBuildLvLimitOutput(_planetInfo.planet_id, _buildInfo.level, dropItems);
            for (var i = 0; i < limitOutput.Count; ++i)
            {
                var item = limitOutput[i];
                if (!_commonDropKeys.Contains(item.id))
                {
                    _commonDropKeys.Add(item.id);
                    var isMaxArmy = item.id == 60001;
                    var listItem = _harvestItems.AddItem<_PlanetHarvestItem>();
                    listItem.SetItem(item, isMaxArmy, item.extra, _buildInfo.level);
                    listItem.SetItemCountVisible(isPlayerPlanet);
                }
            }

            // Uses the map step from WorldInfo and the parsed extra drop to pick extra outputs for
            // the current build level.
            var limitExtraOutput = Cfg.DataNpcCastleOutput.GetBuildLvLimitExtraOutput(_buildInfo.level,
                WorldInfo.Inst.GetMapStepAfterSeason(), GlobalUtils.ParseItem(extraDrop).ToList());
            for (var i = 0; i < limitExtraOutput.Count; ++i)
            {
                var item = limitExtraOutput[i];
                if (!_commonDropKeys.Contains(item.id))
                {
                    _commonDropKeys.Add(item.id);
                    var isMaxArmy = item.id == 60001;
                    var listItem = _harvestItems.AddItem<_PlanetHarvestItem>();
                    listItem.SetItem(item, isMaxArmy, item.extra, _buildInfo.level);
                    listItem.SetItemCountVisible(isPlayerPlanet);
                }
            }
        }

        // The rare list is rebuilt even when the config returns null, leaving it empty in that
        // case.
        _limitItems.Clear();
        var sp = Cfg.DataNpcCastleOutput.GetRareOutput(_planetInfo.planet_id);
        if (sp != null)
        {
            for (int i = 0; i < sp.Count; i++)
            {
                var item = sp[i];
                // For example, 10 or more of item 410000 marks every rare row as certain; 9 marks
                // none.
                var mustGet = Singleton<BagInfo>.Instance.GetItemCount(410000) >= NanoMaxCount;
                var listItem = _limitItems.AddItem<_PlanetHarvestItem>();
                listItem.SetItem(item, mustGet, item.extra, _buildInfo.level);
                listItem.SetItemCountVisible(isPlayerPlanet);
            }
        }
    }

    /// <summary>
    /// Only levels 1 and 11 have a tip; every other level returns false with a null tip.
    /// </summary>
    private bool TryGetExtraTip(int land_lv, out string extraTip)
    {
        if (land_lv == 1)
        {
            extraTip = Lang.Get("攻下6级星可升级到2级，可产出绿色图纸");
            return true;
        }
        if (land_lv == 11)
        {
            extraTip = Lang.Get("攻下16级星可升级到12级，可产出金色图纸");
            return true;
        }

        extraTip = null;
        return false;
    }
    /// <summary>
    /// Only info.state is read from the argument; the type and level come from _planetInfo.
    /// </summary>
    private void SetTipText(P_WorldUnitInfo info)
    {
        PlanetType detailType =
            PlanetTypeID.GetNpcPlanetType_Detail(_planetInfo.land_type, _planetInfo.land_lv);

        if (detailType == PlanetType.NPC_Du)
        {
            // NPC_Du: collection at 13:00 and 21:00 daily; NPC_Huang: at 21:00; any other type
            // shows the configured interval in hours.
            _text_dailyReward.text = Lang.Get("每天13点和21点可收取本星球物资");
        }
        else if (detailType == PlanetType.NPC_Huang)
        {
            _text_dailyReward.text = Lang.Get("每天21点可收取本星球物资");
        }
        else
        {
            _text_dailyReward.text = Lang.Get("每间隔{0}小时本星球产出一次物资", Cfg.Wild.GetHarvestInterval(_planetInfo.land_type, _planetInfo.land_lv));
        }
        
        // The upgrade tip is appended on a new line only for an occupied planet (state > 0).
        if (info.state > 0)
        {
            if (TryGetExtraTip(_planetInfo.land_lv, out string extraTip))
            {
                _text_dailyReward.text += string.Format("\n{0}", extraTip);
            }
        }
    }

    private P_WorldUnitInfo _planetInfo;
    private P_NpcPlanetParams _planetParams;
    private P_getUserCastleBuildInfo _buildInfo;
    /// <summary>
    /// Order matters: the fields must be set before SetTipText and ShowRewardItem read them, and
    /// ClearTimeTexts must run before SetTimeText decides which time texts to show.
    /// </summary>
    public void OnShow(P_WorldUnitInfo planetInfo, P_NpcPlanetParams planetParams, P_getUserCastleBuildInfo buildInfo,  System.Action close = null)
    {
        _isShowing = true;
        gameObject.SetActive(true);
        _planetInfo = planetInfo;
        _planetParams = planetParams;
        _buildInfo = buildInfo;

        _closeCallBack = close;
        // Cached so the per-second redraw can count down to production completion.
        _prdcReadyTs = _planetParams.ready_ts;

        _text_needItem.text = string.Format(Lang.Get("征收消耗: {0}"), WorldUtils.ItemStrToDesc(_planetParams.need_item));
        SetTipText(_planetInfo);
        ShowRewardItem(planetParams.drop, planetParams.max_drop, planetParams.extra_drop);
        ClearTimeTexts();
        _countDown.gameObject.SetActive(false);
        _text_desc.gameObject.SetActive(false);

        // The harvest button and countdown are only possible when the planet's state equals the
        // player's own ustate; otherwise the owner's league name is shown instead.
        if (planetInfo.state == Uinfo.Instance.Player.Info.ustate)
        {
            // Seconds since gain_castle_ts; e.g. gained at 1000 and now 1003 gives 3, so the
            // countdown shows and the button stays hidden until 5.
            var subTime = (int)(TimeManager.ServerTimestamp - _planetParams.gain_castle_ts);

            if (planetParams.IsInCollectPeriod() &&
                subTime < 5)
            {
                _countDown.gameObject.SetActive(true);
                RefreshCountDown(TimeManager.ServerTimestamp);
            }
            _btnH2.gameObject.SetActive(planetParams.IsInCollectPeriod() && subTime >= 5);
        }
        else
        {
            _btnH2.gameObject.SetActive(false);
            _text_desc.gameObject.SetActive(true);
            _text_desc.text = string.Format(Lang.Get("{0}占领，无法征收"),
                Singleton<ServerLeagueList>.Instance.GetLeagueName(_planetInfo.state));
        }

        // Production timing is shown only for a conquered planet (cqr_uid > 0) held by the
        // player's own state; SetTimeText below may override the button visibility set above.
        if (planetParams.cqr_uid > 0 && planetInfo.state == Uinfo.Instance.Player.Info.ustate)
        {
            _showProduce = true;
        }
        else
        {
            _showProduce = false;
        }

        SetTimeText();
        
        // Fill is the bag count of item 410000 over NanoMaxCount; e.g. 4 gives 0.4.
        _sliderGetLimitGoods.normalizedValue = (float)Singleton<BagInfo>.Instance.GetItemCount(410000) / NanoMaxCount;

        _btnHarvestTip.gameObject.SetActive(Cfg.IconOpen.IsGildingMapStepEnough() && _planetParams.land_lv >= 25);
    }

    bool _showProduce = false;
    private bool _isShowing = false;

    long _prdcReadyTs = 0;
    /// <summary>
    /// The timestamp argument is unused; SetTimeText reads the server time itself.
    /// </summary>
    private void RefreshCountDown(long timeStamp)
    {
        if (!_isShowing)
        {
            return;
        }
        SetTimeText();
    }

    public void OnClose()
    {
        _isShowing = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks run in order: player level at least 45, same area as the planet, enough uface for the
    /// (possibly doubled) cost, then a yes/no alert whose yes callback sends the request.
    /// </summary>
    private void Harvest()
    {
        if (Uinfo.Instance.Player.Info.ulevel < 45)
        {
            Alert.Ok(Lang.Get("指挥官先磨砺至45级,再来征收装备图纸吧"), null);
            return;
        }
        var pPos = WorldPosition.GetPlayerAreaIndex();
        var p2Pos = WorldPosition.GetAreaIndex(_planetInfo.getPos());
        if (pPos != p2Pos)
        {
            MessageManager.Show(Lang.Get("抱歉指挥官，不可跨区域收取图纸"));
            return;
        }

        // The cost comes from config for the planet level; zero or less skips item 18 in the
        // message.
        int goldcount = Cfg.DataNpcCastleOutput.GetCastleCrystalData(_planetParams.land_lv).collect_need_face;
        var message = string.Empty;
        if (goldcount > 0)
        {
            var itemid = GetItemidByCastleLv(_planetParams.land_lv);
            // Level 3–4 maps to item 0, so the double option never applies there; e.g. level 7
            // maps to 10053, and holding one doubles a cost of 50 to 100.
            if (itemid != 0 && Uinfo.Instance.Bag.GetItemCount(itemid) > 0)
            {
                goldcount *= 2;
                message = string.Format(
                    Lang.Get("是否使用 {0}x{1} 征收本次产出的物资？\n双倍征收，消耗 {2}x{3}{4}"),
                    "<Color=" + _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(18)) + ">" + Cfg.Item.GetItemName(18) + "</Color>", 
                    GLobal.NumFormat(goldcount),
                    "<Color=" + _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(itemid)) + ">" + Cfg.Item.GetItemName(itemid) + "</Color>",
                    1,
                    Cfg.IconOpen.IsGildingMapStepEnough() && _planetParams.land_lv >= 25 ? Lang.Get("\n元素矿石不受强征令影响，只产出一份") : string.Empty);
            }
            else
            {
                message = string.Format(Lang.Get("是否使用 <Color={2}>{0}</Color>x{1} 征收本次产出的物资？"),
                    Cfg.Item.GetItemName(18), GLobal.NumFormat(goldcount),
                    _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(18)));
            }
        }
        else
        {
            message = Lang.Get("是否征收本次产出的物资？");
        }

        // Compared after any doubling; if short, a jump dialog opens and no request is sent.
        if (goldcount > Uinfo.Instance.Player.Info.uface)
        {
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Exploit);
            return;
        }

        // The alert closes right after the request is sent; the result is handled in the RPC
        // callbacks.
        var alert2 = Alert.YesNo(message);
        alert2.SetYesCallback(() =>
        {
            Rpc.SendWithTouchBlocking<P_GainCqrCastle>("gainCqrCastle", Json.ToJsonString(new object[]
            {
                _planetInfo.planet_id
            }), data =>
            {
                // The returned cost is searched for item 410000, whose count is passed to the
                // reward dialog; 0 if absent.
                P_Item[] costs = GlobalUtils.ParseItem(data.cost);
                int gold = 0;
                for (int i = 0; i < costs.Length; i++)
                {
                    if (costs[i].id == 410000)
                    {
                        gold = costs[i].count;
                        break;
                    }
                }
                DialogManager.Show<_D_ShowRewards>().OnShowCollection(data.drop, gold);
                // Drop and cost are both applied via ItemHelper.AddItem, the drop with the extra
                // true flag.
                ItemHelper.AddItem(data.drop, true);
                ItemHelper.AddItem(data.cost);
                _btnH2.gameObject.SetActive(false);
                _countDown.gameObject.SetActive(false);
                RefreshCountDown(TimeManager.ServerTimestamp);
                _closeCallBack?.Invoke();
            }, errorMsg =>
            {
                Alert.Ok(errorMsg, null);
            });
            alert2.Close();
        });
    }

    /// <summary>
    /// Decides which of the countdown, button and time texts are visible, and is called on show and
    /// every second. crystal_status other than 1 means producing; 1 means ready, with a 5 second
    /// cooldown from gain_castle_ts.
    /// </summary>
    private void SetTimeText()
    {
        //征收逻辑
        if (_showProduce)
        {
            _text_timeDesc.gameObject.SetActive(false);

            if (_planetParams.crystal_status != 1)
            {
                _countDown.text = string.Format(Lang.Get("<color={1}>天体生产中</color> <color={2}>{0}</color>"), WorldUtils.getLastTime_HMS(_prdcReadyTs), "#99FFFFFF", "#00FF33FF");
                _countDown.gameObject.SetActive(true);
                _text_timeToHarvest.gameObject.SetActive(false);
                _text_dailyReward.gameObject.SetActive(true);
                _btnH2.gameObject.SetActive(false);
            }
            else
            {
                // E.g. gain_castle_ts 1000 at time 1004 gives 1, so the cooldown text shows; at
                // 1006 it is -1 and the button appears. At exactly 0 the cooldown text still
                // shows.
                int lastTime = (int)(_planetParams.gain_castle_ts + 5 - TimeManager.ServerTimestamp);
                if (lastTime < 0)
                {
                    _countDown.gameObject.SetActive(false);
                    _btnH2.gameObject.SetActive(true);
                    _text_timeToHarvest.gameObject.SetActive(true);
                    _text_dailyReward.gameObject.SetActive(false);
                }
                else
                {
                    _countDown.gameObject.SetActive(true);
                    _btnH2.gameObject.SetActive(false);
                    _countDown.text = Lang.Get("征收冷却中：{0}", TimeParse.Seconds2Countdown(lastTime, true));
                    _text_timeToHarvest.gameObject.SetActive(false);
                    _text_dailyReward.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            _text_timeDesc.gameObject.SetActive(true);
            _text_timeToHarvest.gameObject.SetActive(false);
            _text_dailyReward.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all four time texts so SetTimeText starts from a known state.
    /// </summary>
    private void ClearTimeTexts()
    {
        _countDown.gameObject.SetActive(false);
        _text_timeDesc.gameObject.SetActive(false);
        _text_timeToHarvest.gameObject.SetActive(false);
        _text_dailyReward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps planet level ranges to an item id; 0 means no item for levels 3–4, and levels above 25
    /// use 10059. E.g. level 13 gives 10050.
    /// </summary>
    public int GetItemidByCastleLv(int land_lv)
    {
        if (land_lv <= 2) return 10051;
        if (land_lv <= 4) return 0;
        if (land_lv <= 6) return 10052;
        if (land_lv <= 9) return 10053;
        if (land_lv <= 12) return 10054;
        if (land_lv <= 14) return 10050;
        if (land_lv <= 16) return 10055;
        if (land_lv <= 19) return 10056;
        if (land_lv <= 21) return 10057;
        if (land_lv <= 25) return 10058;
        return 10059;
    }
}
/// <summary>
/// One reward row: icon, quality colour, name, count, certain-corner, extra marker and build-level
/// lock badge, plus a detail button.
/// </summary>
internal class _PlanetHarvestItem : ListItem
{
    private Image _icon;
    private Image _iconQua;
    private JDText _textName;
    private JDText _textCount;
    private GameObject _objMustCorner;
    private GameObject _objExtraTip;
    private GameObject _objBuildLvLimit;
    private JDText _textBuildLvLimit;
    private Button _btnDetail;
    private P_Item _itemInfo;
    public override void OnCreate()
    {
        _icon = transform.Find<Image>("item");
        _iconQua = transform.Find<Image>("item/qua");
        _textName = transform.Find<JDText>("itemName");
        _textCount = transform.Find<JDText>("_txtCount");
        _objMustCorner = transform.Find<GameObject>("corner");
        _objBuildLvLimit = transform.Find<GameObject>("BuildLvLimit");
        _textBuildLvLimit = transform.Find<JDText>("BuildLvLimit/Text");
        _btnDetail = transform.Find<Button>("ButtonDetail");
        _objExtraTip = transform.Find<GameObject>("extra");

        // Reads _itemInfo at click time, so it reflects the last SetItem call.
        UguiExtension.SetListener(_btnDetail.onClick, (() =>
        {
            if (Cfg.ItemUse.ContainsKey(_itemInfo.id))
            {
                // Ids 49501–49512 show a fixed line saying one blueprint from the list may be
                // obtained at random when harvesting, instead of the item's own description.
                if (_itemInfo.id >= 49501 && _itemInfo.id <= 49512)
                {
                    DialogManager.Show<_D_ShowRewards>().ShowCustonRewards(Cfg.ItemUse.GetItemRewardList(_itemInfo.id),
                        Cfg.Item.GetItemName(_itemInfo.id), Lang.Get("征收时一定概率随机获取以下图纸中的一个"), Lang.Get("确定"));
                    return;
                }
                DialogManager.Show<_D_ShowRewards>().ShowCustonRewards(Cfg.ItemUse.GetItemRewardList(_itemInfo.id),
                    Cfg.Item.GetItemName(_itemInfo.id), Cfg.Item.GetItemDesc(_itemInfo.id), Lang.Get("确定"));
            }
            else
            {
                DialogManager.Show<_D_ItemTip>().OnShow(_itemInfo.id, _itemInfo.count, _btnDetail.transform.position);
            }
        }));
    }

    /// <summary>
    /// Sets every visual part, including hiding the extra marker, so a row shows only the given
    /// item. With the defaults 0 and 0 the lock badge is hidden; e.g. needBuildLv 3 with buildLv 2
    /// shows "Lv.3".
    /// </summary>
    public void SetItem(P_Item itemInfo, bool mustGet = false, int needBuildLv = 0, int buildLv = 0)
    {
        _itemInfo = itemInfo;
        gameObject.SetActive(true);
        _textName.text = Cfg.Item.GetItemName(itemInfo.id);
        _icon.sprite = Cfg.Item.GetItemIcon(itemInfo.id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemInfo.id));
        _objExtraTip.gameObject.SetActive(false);
        _textCount.text = string.Format("x{0}",itemInfo.count);
        _objMustCorner.SetActive(mustGet);
        _objBuildLvLimit.SetActive(needBuildLv > buildLv);
        if (_objBuildLvLimit.activeSelf)
        {
            _textBuildLvLimit.text = Lang.Get("建设等级\nLv.{0}", needBuildLv);
        }
        // The detail button is shown only for items that have an ItemUse entry.
        _btnDetail.gameObject.SetActive(Cfg.ItemUse.ContainsKey(_itemInfo.id));
    }

    /// <summary>
    /// Build-level arguments fall back to 0, so the lock badge is hidden; the extra marker is
    /// turned on after SetItem hides it.
    /// </summary>
    public void SetExtraItem(P_Item item, bool mustGet = false)
    {
        SetItem(item, mustGet: mustGet);
        _objExtraTip.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called after SetItem, because SetItem does not touch the count text's visibility.
    /// </summary>
    public void SetItemCountVisible(bool visible)
    {
        _textCount.gameObject.SetActive(visible);
    }
}
