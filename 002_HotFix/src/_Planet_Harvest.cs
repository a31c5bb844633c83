/*
 * Drives the planet harvest panel. OnShow stores the planet and its parameters, fills the tip text
 * and up to twelve reward slots from the drop strings, and decides whether the harvest button, a
 * countdown or an occupation notice shows. A per-second TimeManager event calls RefreshCountDown,
 * which re-runs SetTimeText only while _isShowing is set between OnShow and OnClose. The harvest
 * button runs Harvest, which checks level, area and currency, asks for confirmation, then sends
 * gainCqrCastle and applies the returned drop and cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Planet_Harvest : JDBehaviour {
    private System.Action _closeCallBack;
    private Text _countDown;

    private Text _text_timeDesc;
    private Text _text_timeToHarvest;
    private Text _text_dailyReward;
    /// <summary>
    /// True only when the planet has a conqueror (cqr_uid &gt; 0) and its state equals the player's
    /// ustate; it picks which branch SetTimeText takes.
    /// </summary>
    private bool _showProduce;
    /// <summary>
    /// Server timestamp copied from ready_ts in OnShow; SetTimeText counts down to it while
    /// production is running.
    /// </summary>
    private long _prdcReadyTs;

    /// <summary>
    /// Twelve slots in row order, ItemLine1/01 through ItemLine3/04; ShowRewardItem fills them by
    /// index, so this order is the display order.
    /// </summary>
    private List<_HarvsetItem> _harvestItems;

    private Button _btnH2;
    private Text _text_needItem;
    private Text _text_desc;

    private JDText _textNanoCount;
    private Button _btnNano;
    private Button _btnHarvestTip;

    private P_WorldUnitInfo _planetInfo;
    private P_NpcPlanetParams _planetParams;
    /// <summary>
    /// Rebuilt on every ShowRewardItem call; _commonDropKeys collects each item id already placed
    /// so later max and extra drops skip duplicates.
    /// </summary>
    List<P_Item> dropItems;
    List<P_Item> dropItems_max;
    List<P_Item> dropItems_extra;
    List<int> _commonDropKeys;

 
    /// <summary>
    /// Resolves every child by its path once, so renaming a node in the prefab breaks these
    /// lookups.
    /// </summary>
    public override void Awake() {
        Transform trans = transform;

        this._btnH2 = trans.FindButton("mod2/_btnH2");
        this._text_needItem = trans.FindText("_text_needItem");
        this._text_desc = trans.FindText("mod3/_text_desc");

        _countDown = trans.Find<JDText>("mod3/CountDown", true);
        _text_timeDesc = trans.FindText("Item/Text_ProduceTime/_text_timeDesc");
        _text_timeToHarvest = trans.FindText("Item/Text_ProduceTime/_text_timeToHarvest");
        _text_dailyReward = transform.Find<JDText>("Item/Text_ProduceTime/Text_DailyReward", true);

        _harvestItems = new List<_HarvsetItem>();
        Transform itemsContainer = transform.Find("Item/_itemLineMod");
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine1/01", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine1/02", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine1/03", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine1/04", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine2/01", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine2/02", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine2/03", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine2/04", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine3/01", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine3/02", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine3/03", true)));
        _harvestItems.Add(new _HarvsetItem(itemsContainer.Find<Transform>("ItemLine3/04", true)));

        _textNanoCount = transform.Find<JDText>("NanoSeparator/Text", true);
        _btnNano = transform.Find<Button>("NanoSeparator/Button", true);
        _btnHarvestTip = transform.Find<Button>("Item/ButtonTips", true);

        dropItems = new List<P_Item>();
        dropItems_max = new List<P_Item>();
        dropItems_extra= new List<P_Item>();
        _commonDropKeys = new List<int>();

        _btnH2.onClick.AddListener(Harvest);

        // This subscription must be matched by the removal in OnDestroy, or the event keeps
        // calling into a destroyed panel.
        TimeManager.Instance.TimePassSecond += this.RefreshCountDown;

        // Opens the item acquisition dialog for item 410000, the same id whose bag count
        // _textNanoCount shows.
        _btnNano.onClick.AddListener(delegate {
            var d = DialogManager.Show<_D_GetEquipItem>();
            d.OnShow(410000, 50);
        });

        _btnHarvestTip.onClick.AddListener(delegate {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(HelpType.StarHarvestTips, _btnHarvestTip.transform.position, Direction.RightDown, 350);
        });
    }

    public override void OnDestroy() {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= this.RefreshCountDown;
    }

    /// <summary>
    /// Parses comma-separated id|count entries; for example "1001|5,1002|3" gives two P_Item
    /// values. Normal drops fill slots from index 0, then max and extra drops continue after them
    /// as extra items. A null string, an empty entry or an entry without a count throws from Split,
    /// the index or int.Parse.
    /// </summary>
    public void ShowRewardItem(string drop, string maxdrop, string extraDrop) {
        // Every slot is hidden first, so slots not assigned below stay hidden.
        for (int i = 0; i < _harvestItems.Count; i++) {
            _harvestItems[i].gameObject.SetActive(false);
        }
        dropItems.Clear();
        dropItems_max.Clear();
        dropItems_extra.Clear();
        _commonDropKeys.Clear();

        foreach (var item in drop.Split(',')) {
            int itemId = int.Parse(item.Split('|')[0]);
            int count = int.Parse(item.Split('|')[1]);
            dropItems.Add(new P_Item(itemId, count));
            _commonDropKeys.Add(itemId);
        }

        // Normal drops past the twelfth slot are not shown; index then marks the first free slot,
        // e.g. 3 drops give index 3 and max drops start at slot 3.
        int index = Mathf.Min(_harvestItems.Count, dropItems.Count);
        for (int i = 0; i < index; i++) {
            _harvestItems[i].SetItem(dropItems[i]);
        }

        // Max drops need a level-25 planet with state > 0, a non-empty max_drop and at least one
        // of the item GetItemidByCastleLv returns for that level in the bag.
        if (_planetInfo.land_lv == 25 && _planetInfo.state > 0 && !string.IsNullOrEmpty(maxdrop) && Singleton<BagInfo>.Instance.GetItemCount(GetItemidByCastleLv(_planetInfo.land_lv)) > 0) {
            foreach (var item in maxdrop.Split(',')) {
                int itemId = int.Parse(item.Split('|')[0]);
                int count = int.Parse(item.Split('|')[1]);
                // An id already in the normal drop is skipped, so it shows once, with the normal
                // count.
                if (!_commonDropKeys.Contains(itemId)) {
                    dropItems_max.Add(new P_Item(itemId, count));
                    _commonDropKeys.Add(itemId);
                }
            }

            for (int i = 0; i < dropItems_max.Count; i++) {
                // Entries that would go past the last slot are skipped rather than wrapped.
                if (i + index < _harvestItems.Count) {
                    _harvestItems[i + index].SetExtraItem(dropItems_max[i]);
                }
            }
            // index grows by every max drop, even those that did not fit; e.g. index 3 plus 2 max
            // drops makes extra drops start at slot 5.
            index += dropItems_max.Count;
        }

        // Extra drops share the level and state check but not the bag check, so they can show even
        // when max drops do not.
        if (_planetInfo.land_lv == 25 && _planetInfo.state > 0 && !string.IsNullOrEmpty(extraDrop)) {

            foreach (var item in extraDrop.Split(',')) {
                int itemId = int.Parse(item.Split('|')[0]);
                int count = int.Parse(item.Split('|')[1]);
                if (!_commonDropKeys.Contains(itemId)) {
                    dropItems_extra.Add(new P_Item(itemId, count));
                    _commonDropKeys.Add(itemId);
                }
            }

            for (int i=0;i<dropItems_extra.Count;i++) {
                if (i + index < _harvestItems.Count) {
                    _harvestItems[i + index].SetExtraItem(dropItems_extra[i]);
                }
            }
        }
    }


    /// <summary>
    /// Gives a localized hint only for land levels 1 and 11; any other level yields null and false.
    /// </summary>
    private bool TryGetExtraTip(int land_lv, out string extraTip){
        if (land_lv == 1) {
            extraTip = Lang.Get("攻下6级星可升级到2级，可产出绿色图纸");
            return true;
        } else if(land_lv==11){
            extraTip = Lang.Get("攻下16级星可升级到12级，可产出金色图纸");
            return true;
        }

        extraTip = null;
        return false;
    }

    /// <summary>
    /// Reads land type and level from _planetInfo, which OnShow sets before calling this, and uses
    /// info.state only to decide whether to append the extra hint.
    /// </summary>
    void SetTipText(P_WorldUnitInfo info) {
        PlanetType planetType = PlanetTypeID.GetNpcPlanetType_Detail(_planetInfo.land_type, _planetInfo.land_lv);
        if (planetType == PlanetType.NPC_Du) {
            _text_dailyReward.text = Lang.Get("每天13点和21点可收取本星球物资");
        } else if (planetType == PlanetType.NPC_Huang) {
            _text_dailyReward.text = Lang.Get("每天21点可收取本星球物资");
        } else {
            // Other planet types show the harvest interval in hours, taken from the wild config
            // for this land type and level.
            _text_dailyReward.text = Lang.Get("每间隔{0}小时本星球产出一次物资", Cfg.Wild.GetHarvestInterval(_planetInfo.land_type, _planetInfo.land_lv));
        }

        string extraTip;
        if (info.state > 0 && TryGetExtraTip(_planetInfo.land_lv, out extraTip)) {
            _text_dailyReward.text += string.Format("\n{0}", extraTip);
        }
    }


    /// <summary>
    /// _planetInfo and _planetParams must be stored before SetTipText, ShowRewardItem and
    /// SetTimeText read them, and _isShowing is set first so per-second refreshes update the panel.
    /// </summary>
    public void OnShow(P_WorldUnitInfo planetInfo, P_NpcPlanetParams planetParams, System.Action close = null) {
        _isShowing = true;
        gameObject.SetActive(true);
        _planetInfo = planetInfo;
        _planetParams = planetParams;
        _closeCallBack = close;

        // Slot item counts are visible only for the NPC_Huang detailed type.
        bool showItemCount = _planetInfo.GetNpcDetailType() == PlanetType.NPC_Huang;
        for (int i = 0; i < _harvestItems.Count; i++) {
            _harvestItems[i].SetItemCountVisible(showItemCount);
        }

        _prdcReadyTs = _planetParams.ready_ts;
        _text_needItem.text = string.Format(Lang.Get("征收消耗: {0}"), WorldUtils.ItemStrToDesc(_planetParams.need_item));

        SetTipText(_planetInfo);
        ShowRewardItem(planetParams.drop, planetParams.max_drop, planetParams.extra_drop);

        // All time texts, the countdown and the notice are hidden so the branches below switch on
        // only what applies.
        ClearTimeTexts();
        _countDown.gameObject.SetActive(false);
        _text_desc.gameObject.SetActive(false);

        // Only a planet whose state matches the player's ustate can be harvested; otherwise the
        // button is hidden and the occupying league's name is shown.
        if (planetInfo.state == Uinfo.Instance.Player.Info.ustate) {
            // Seconds since gain_castle_ts; inside the collection period the first 5 seconds show
            // the countdown instead of the button, e.g. gain at 1000 and now 1003 gives 3, so the
            // button stays hidden.
            int gain_castle_CD = (int)(TimeManager.ServerTimestamp - _planetParams.gain_castle_ts);
            if (planetParams.IsInCollectPeriod() && gain_castle_CD < 5) {
                _countDown.gameObject.SetActive(true);
                RefreshCountDown(TimeManager.ServerTimestamp);
            }
            _btnH2.gameObject.SetActive(planetParams.IsInCollectPeriod() && gain_castle_CD >= 5);
        }else{
            _btnH2.gameObject.SetActive(false);
            _text_desc.gameObject.SetActive(true);
            _text_desc.text = string.Format(Lang.Get("{0}占领，无法征收"), Singleton<ServerLeagueList>.Instance.GetLeagueName(_planetInfo.state));
        }
       


        if (planetParams.cqr_uid > 0 && planetInfo.state == Uinfo.Instance.Player.Info.ustate) {
            _showProduce = true;
        } else {
            _showProduce = false;
        }
        // Runs after the visibility set above and can override the button and countdown state.
        SetTimeText();

        // The ore counter and the help tip both require the gilding map step and land level 25 or
        // above.
        if (Cfg.IconOpen.IsGildingMapStepEnough() && _planetParams.land_lv >= 25) {
            _textNanoCount.transform.parent.gameObject.SetActive(true);
            _textNanoCount.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(410000));
        } else {
            _textNanoCount.transform.parent.gameObject.SetActive(false);
        }
        _btnHarvestTip.gameObject.SetActive(Cfg.IconOpen.IsGildingMapStepEnough() && _planetParams.land_lv >= 25);
    }

    /// <summary>
    /// Gate for the per-second timer callback, which stays subscribed while the panel is closed.
    /// </summary>
    private bool _isShowing;
    void RefreshCountDown(long timeStamp) {
        if (!_isShowing) {
            return;
        }
        SetTimeText();
    }

    public void OnClose() {
        _isShowing = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks run in order: player level 45, same world area as the planet, then cost against
    /// uface; the confirmation shows only after all pass.
    /// </summary>
    private void Harvest() {
        if (Uinfo.Instance.Player.Info.ulevel < 45) {
            Alert.Ok(Lang.Get("指挥官先磨砺至45级,再来征收装备图纸吧"));
            return;
        }
        if (WorldPosition.GetPlayerAreaIndex() != WorldPosition.GetAreaIndex(_planetInfo.getPos())) {
            MessageManager.Show(Lang.Get("抱歉指挥官，不可跨区域收取图纸"));
            return;
        }
        // Base cost from the crystal output config for this land level; 0 uses the plain
        // confirmation text.
        int cost = Cfg.DataNpcCastleOutput.GetCastleCrystalData(_planetParams.land_lv).collect_need_face;
        string tip = string.Empty;
        if (cost > 0) {
            int itemId = GetItemidByCastleLv(_planetParams.land_lv);
            // GetItemidByCastleLv returns 0 for some levels, which means no bonus item; holding
            // the bonus item doubles the cost, e.g. 100 becomes 200, and the text names one of it
            // as consumed.
            if (itemId != 0 && Uinfo.Instance.Bag.GetItemCount(itemId) > 0) {
                cost *= 2;

                tip = string.Format(Lang.Get(
                    "是否使用 {0}x{1} 征收本次产出的物资？\n双倍征收，消耗 {2}x{3}{4}"),
                    string.Format("<Color={0}>{1}</Color>", _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(18)), Cfg.Item.GetItemName(18)),
                    GLobal.NumFormat(cost),
                    string.Format("<Color={0}>{1}</Color>", _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(itemId)), Cfg.Item.GetItemName(itemId)),
                    1,
                    Cfg.IconOpen.IsGildingMapStepEnough() && _planetParams.land_lv >= 25 ? Lang.Get("\n元素矿石不受强征令影响，只产出一份") : string.Empty);
            } else {
                tip = string.Format(Lang.Get(
                    "是否使用 <Color={2}>{0}</Color>x{1} 征收本次产出的物资？"),
                    Cfg.Item.GetItemName(18),
                    GLobal.NumFormat(cost),
                    _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(18)));
            }
        } else {
            tip = Lang.Get("是否征收本次产出的物资？");
        }

        // Compared with the possibly doubled cost, so holding the bonus item can turn an
        // affordable harvest into a jump to the Exploit dialog.
        if (cost > Uinfo.Instance.Player.Info.uface)
        {
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Exploit);
            return;
        }

        _AlertYesNo tmp = Alert.YesNo(tip);
        tmp.SetYesCallback(delegate {
            // On success the reward dialog gets the drop plus the count of item 410000 in the
            // returned cost, or 0 if absent; then the drop is added, the cost applied with the
            // false flag, the button and countdown hidden, the time texts refreshed and the close
            // callback invoked.
            Rpc.SendWithTouchBlocking("gainCqrCastle", Json.ToJsonString(_planetInfo.planet_id), (P_GainCqrCastle data) => {
                P_Item[] costItems = GlobalUtils.ParseItem(data.cost);
                int reduce_nano_ore_presentation=0;
                for (int i = 0; i < costItems.Length; i++) {
                    if (costItems[i].id == 410000) {
                        reduce_nano_ore_presentation = costItems[i].count;
                        break;
                    }
                }
                DialogManager.Show<_D_ShowRewards>().OnShowCollection(data.drop, reduce_nano_ore_presentation);
                ItemHelper.AddItem(data.drop);
                ItemHelper.AddItem(data.cost, false);
                _btnH2.gameObject.SetActive(false);
                _countDown.gameObject.SetActive(false);
                RefreshCountDown(TimeManager.ServerTimestamp);
                _closeCallBack?.Invoke();
            }, (string errorMsg) => {
                Alert.Ok(errorMsg);
            });
            // Closes the confirmation right after sending, without waiting for the reply.
            tmp.Close();
        });
    }

    /// <summary>
    /// When producing, crystal_status other than 1 shows a countdown to _prdcReadyTs; status 1
    /// shows a cooldown for 5 seconds after gain_castle_ts, then the button. When not producing,
    /// only the time description shows.
    /// </summary>
    private void SetTimeText() {
        if (_showProduce) {
            _text_timeDesc.gameObject.SetActive(false);
            if(_planetParams.crystal_status!=1){
                _countDown.text = string.Format(Lang.Get("<color={1}>天体生产中</color> <color={2}>{0}</color>"), WorldUtils.getLastTime_HMS(_prdcReadyTs),"#99FFFFFF","#00FF33FF");
                _countDown.gameObject.SetActive(true);
                _text_timeToHarvest.gameObject.SetActive(false);
                _text_dailyReward.gameObject.SetActive(true);
                _btnH2.gameObject.SetActive(false);
            }else{
                // Remaining cooldown seconds; with gain at 1000, now 1003 gives 2 and the cooldown
                // shows, while now 1006 gives -1 and the button appears; exactly 0 still shows the
                // cooldown.
                int gain_castle_CD = (int)(_planetParams.gain_castle_ts+5 - TimeManager.ServerTimestamp);  
                if (gain_castle_CD < 0) {
                    _countDown.gameObject.SetActive(false);
                    _btnH2.gameObject.SetActive(true);
                    _text_timeToHarvest.gameObject.SetActive(true);
                    _text_dailyReward.gameObject.SetActive(false);
                } else {
                    _countDown.gameObject.SetActive(true);
                    _btnH2.gameObject.SetActive(false);
                    _countDown.text = Lang.Get("征收冷却中：{0}", TimeParse.Seconds2Countdown(gain_castle_CD, true));
                    _text_timeToHarvest.gameObject.SetActive(false);
                    _text_dailyReward.gameObject.SetActive(true);
                } 
            }
        } else{
            _text_timeDesc.gameObject.SetActive(true);
            _text_timeToHarvest.gameObject.SetActive(false);
            _text_dailyReward.gameObject.SetActive(false);
        }
    }

    private void ClearTimeTexts() {
        _countDown.gameObject.SetActive(false);
        _text_timeDesc.gameObject.SetActive(false);
        _text_timeToHarvest.gameObject.SetActive(false);
        _text_dailyReward.gameObject.SetActive(false);
    }


    /// <summary>
    /// Maps land level to an item id by inclusive upper bounds, e.g. level 5 falls in 5–6 and gives
    /// 10052; levels 3–4 return 0 and any level above 25 gets the last id.
    /// </summary>
    public int GetItemidByCastleLv(int land_lv) {
        if (land_lv <= 2) {
            return 10051;
        } else if (land_lv <= 4) {
            return 0;
        } else if (land_lv <= 6) {
            return 10052;
        } else if (land_lv <= 9) {
            return 10053;
        } else if (land_lv <= 12) {
            return 10054;
        } else if (land_lv <= 14) {
            return 10050;
        } else if (land_lv <= 16) {
            return 10055;
        } else if (land_lv <= 19) {
            return 10056;
        } else if (land_lv <= 21) {
            return 10057;
        } else if (land_lv <= 25) {
            return 10058;
        } else {
            return 10059;
        }
    }
}
