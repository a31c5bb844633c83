/*
 * Two list-row views for the remains panels. RemainsEffItem shows one active-effect slot from one
 * of three sources (a remains buff, a result item or a wormhole) or an empty slot. It keeps only
 * the latest source in _info or _item, so SetTs can turn a server timestamp into a countdown and
 * ask _D_RemainsOverView to refresh once the time runs out. The nested RemainsUseItem shows a bag
 * item, a remain or the wormhole item; each Refresh variant fills the row and then lets
 * SetBtnState choose the button colour, label and layout. OnCreate must run before any Refresh
 * because it resolves every child node, and the static PreShowBtn keeps at most one jump-get popup
 * open across rows.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class RemainsEffItem : ListItem
{
    /// <summary>
    /// _info and _item are never both set after a Refresh call; whichever is non-null decides which
    /// branch SetTs takes.
    /// </summary>
    Image _icon;
    Image _qua;
    GameObject _obj;
    Text _time;
    Button _btn;
    P_RemainsBuff _info;
    ResultItem _item;

    /// <summary>
    /// _free and _busy are switched as a pair, so the slot always shows either the empty look or
    /// the filled look.
    /// </summary>
    GameObject _free;
    GameObject _busy;

    /// <summary>
    /// Child lookups rely on the prefab's hierarchy paths; every later method assumes these fields
    /// are already set.
    /// </summary>
    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Img_busy/Img_icon", true);
        _qua = transform.Find<Image>("Img_busy/Img_qua", true);
        _obj = transform.Find("Img_busy/Img_bg").gameObject;
        _time = transform.Find<Text>("Img_busy/Img_bg/Text_time", true);
        _btn = transform.Find<Button>("Img_busy", true);
        _busy = transform.Find("Img_busy").gameObject;
        _free = transform.Find("Img_free").gameObject;
    }

    /// <summary>
    /// Shows a remains buff; it clears _item so that SetTs reads only this buff's end_ts.
    /// </summary>
    public void Refresh(P_RemainsBuff info)
    {
        _info = info;
        _item = null;

        // Quality 4 is kept when releaser_mtid is -1; otherwise the quality comes from the
        // releaser's config.
        int qua = 4;
        if (info.releaser_mtid != -1)
        {
            qua = Cfg.Remains.GetQuaByMtid(info.releaser_mtid);
        }

        _icon.sprite = Cfg.Remains.GetBuffIcon(info.buff_id);
        _qua.color = _ColorConfig.GetQuaColorHSV(qua);

        _obj.SetActive(false);
        // The closure captures the parameter info and the local qua rather than the fields, so the
        // tip shows the data from this call even after a later Refresh.
        _btn.onClick.SetListener(delegate
        {
            cfg_remain_buff buff = Cfg.Remains.GetBuffData(info.buff_id);
            var typeDesc = Singleton<RemainsEffInfo>.Instance.GetRemainBuffDesc(info);
            DialogManager.Show<_D_ItemTip>().OnShow(buff.name, qua, typeDesc, transform.position);
        });
        // end_ts of -1 marks a buff with no expiry; its timer stays hidden and SetTs skips it.
        _obj.SetActive(_info.end_ts != -1);
        // Fills the time text at once instead of waiting for the next tick.
        SetTs(TimeManager.ServerTimestamp);

        _free.SetActive(false);
        _busy.SetActive(true);
    }

    /// <summary>
    /// Shows a result item; unlike the buff path there is no -1 sentinel, and the timer shows only
    /// when end_ts is still in the future.
    /// </summary>
    public void Refresh(ResultItem item)
    {
        _item = item;
        _info = null;

        // Builds a display item with count 1 just to read its icon and quality.
        ItemForShow itemForShow = ItemForShow.Create(item.itemid, 1, -1);
        _icon.sprite = itemForShow.GetIcon();
        _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());

        _obj.SetActive(false);
        _btn.onClick.SetListener(delegate
        {
            DialogManager.Show<_D_ItemTip>().OnShow(item.itemid, 1, transform.position);
        });
        _obj.SetActive(_item.end_ts > TimeManager.ServerTimestamp);
        SetTs(TimeManager.ServerTimestamp);

        _free.SetActive(false);
        _busy.SetActive(true);
    }

    /// <summary>
    /// Clearing both sources makes SetTs a no-op for an empty slot.
    /// </summary>
    public void RefreshNone()
    {
        _info = null;
        _item = null;

        _free.SetActive(true);
        _busy.SetActive(false);
    }

    /// <summary>
    /// Writes the remaining time for the current source. Example: end_ts 1000 at ts 940 gives 60
    /// formatted seconds; at ts 1000 or later it asks the overview dialog to refresh its effect
    /// items and leaves the text unchanged.
    /// </summary>
    public void SetTs(long ts)
    {
        if (_info != null && _info.end_ts != -1)
        {
            long time = _info.end_ts - ts;
            if (time <= 0)
            {
                DialogManager.GetInstanceOfDialog<_D_RemainsOverView>().RefrshEffItem();
                return;
            }
            _time.text = GLobal.TimeFormat(time, true, true);
        }
        else if (_item != null)
        {
            long time = _item.end_ts - ts;
            if (time <= 0)
            {
                DialogManager.GetInstanceOfDialog<_D_RemainsOverView>().RefrshEffItem();
                return;
            }
            _time.text = GLobal.TimeFormat(time, true, true);
        }
    }

    /// <summary>
    /// Wraps the wormhole's end_ts in a new ResultItem so that SetTs's item branch drives its
    /// countdown; the timestamp is narrowed to int on the way.
    /// </summary>
    public void RefreshWormHole(WormHoleUseItemInfo info)
    {
        long time = info.end_ts;
        _item = new ResultItem()
        {
            end_ts = (int)time,
        };
        _info = null;
        _icon.sprite = JDResources.Load<Sprite>("Item/20650");
        // The wormhole slot always uses the quality-0 colour.
        _qua.color = _ColorConfig.GetQuaColorHSV(0);
        _obj.SetActive(false);
        _btn.onClick.SetListener(delegate
        {
            // The coordinate text is built from castle_id only when the tip is opened.
            string pos = WorldPositionCul.PlanetId_to_WorldPos_String(info.castle_id);
            DialogManager.Show<_D_ItemTip>().OnShow(string.Format(Lang.Get("虫洞") + "{0}", pos),
                0,
                Lang.Get("连接两个不同时空的狭窄隧道，死星舰队可从虫洞出发攻击虫洞所在区域的单位。"),
                transform.position);
        });
        _obj.SetActive(time > TimeManager.ServerTimestamp);
        SetTs(TimeManager.ServerTimestamp);

        _free.SetActive(false);
        _busy.SetActive(true);
    }

    /// <summary>
    /// One row of the usable-items list; which Refresh was called last (or RefreshWormHole) decides
    /// what the use button does.
    /// </summary>
    public class RemainsUseItem : ListItem
    {
        Image _qua;
        Image _icon;
        Image _sign;
        Text _name;
        Text _desc;
        Text _countText;
        Button _btnUse;

        /// <summary>
        /// _jumpGet sits inside the _jumpGetObj popup, which the icon button (_goGet) toggles.
        /// </summary>
        Button _jumpGet;
        public GameObject _jumpGetObj;
        Text _jumpText;
        Button _goGet;

        P_Remain _remainInfo;
        int _itemId;
        int _count;

        Text _btnText;
        GameObject _tagActive;
        GameObject _tagCd;

        GameObject _timeObj;
        Text _time;

        /// <summary>
        /// _content is the list container passed into Refresh, kept so the asynchronous description
        /// path can rebuild its layout.
        /// </summary>
        RectTransform _rect;
        RectTransform _content;
        /// <summary>
        /// Collapsed row height; a description taller than _descHeight makes the row grow through
        /// Expand.
        /// </summary>
        private int _minHeight = 160;
        private int _descHeight = 84;
        /// <summary>
        /// Shared by every row: the one whose jump-get popup is currently open.
        /// </summary>
        public static RemainsUseItem PreShowBtn;

        /// <summary>
        /// The listeners are added once here and read the fields only when clicked, so they always
        /// act on the latest Refresh.
        /// </summary>
        public override void OnCreate()
        {
            _rect = transform.GetComponent<RectTransform>();
            _icon = transform.Find<Image>("Icon/Img_icon", true);
            _sign = transform.Find<Image>("Icon/Img_sign", true);
            _goGet = transform.Find<Button>("Icon", true);
            _jumpGet = transform.Find<Button>("Img_getBg/Btn_jumpGet", true);
            _jumpGetObj = transform.Find("Img_getBg").gameObject;
            _jumpText = transform.Find<Text>("Img_getBg/Btn_jumpGet/Text_jumpGet", true);
            _qua = transform.Find<Image>("Icon/Img_qua", true);
            _countText = transform.Find<Text>("Icon/Text_count", true);
            _name = transform.Find<Text>("Text_name", true);
            _desc = transform.Find<Text>("Text_desc", true);
            _btnUse = transform.Find<Button>("Btn_use", true);
            _btnText = transform.Find<Text>("Btn_use/Text_use", true);
            _tagActive = transform.Find("Tag_1").gameObject;
            _tagCd = transform.Find("Tag_2").gameObject;
            _timeObj = transform.Find("Img_bg").gameObject;
            _time = transform.Find<Text>("Img_bg/Text_time", true);
            _wormHoleCanUseCount = UguiExtension.FindText(transform, "WormHoleCanUseCount");
            _wormHoleCountDowm = UguiExtension.FindText(transform, "WormHoleCountDown");
            _wormHoleCountDowm.gameObject.SetActive(false);
            _wormHoleCanUseCount.gameObject.SetActive(false);
            // The order of checks matters: the wormhole mode wins, then plain bag items (no
            // _remainInfo), then cumulative remains, and only then the remain effect itself.
            _btnUse.onClick.AddListener(delegate
            {
                if (_isWormHole)
                {
                    DialogManager.Show<_D_UniverseMap>().OnShow(UseWormHoleCallBack, WorldConfig.CENTER_AREA_INDEX, true);
                    return;
                }

                if (_remainInfo == null)
                {

                    if (_itemId == 11007) //免轰炸 战争期间不能开启
                    {
                        // During ActInfo_2087 step 2 a confirmation comes first; on yes it follows
                        // the normal path (use from the bag if owned, otherwise open the mall).
                        if (ActInfo_2087.Instance != null && ActInfo_2087.Instance.Step == 2)
                        {
                            _AlertYesNo alert = Alert.YesNo(Lang.Get("黑洞争夺战期间内，若基地迁移进焦点区，受到黑洞磁场影响，基地护盾将失效。是否还要开启免战护盾？"));
                            alert.SetYesCallback(delegate
                            {
                                alert.Close();

                                if (_count > 0)
                                {
                                    DialogManager.Show<_D_BagUseItem>().Show(_itemId);
                                }
                                else
                                {
                                    DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop, _itemId);
                                }
                            });
                            return;
                        }
                        else if (ActInfo_2117.Instance != null)
                        {
                            int planetId = Singleton<PlayerInfo>.Instance.Info.castle_id;
                            int moonId = Singleton<MoonsInSpace>.Instance.GetMoonPlanetID(BaseType.DeadStar);
                            if (ActInfo_2117.Instance.IsInAttackList(planetId) ||
                                ActInfo_2117.Instance.IsInAttackList(moonId))
                            {
                                _AlertYesNo alert = Alert.YesNo(Lang.Get("当前战况紧急，指挥官若开启免战护盾，会被视为避战，不会获得抵御腐蚀卫队的奖励。\n是否要开启？"));
                                alert.SetYesCallback(delegate
                               {
                                   alert.Close();
                                   DialogManager.Show<_D_BagUseItem>().Show(_itemId);
                               });
                                return;
                            }
                        }
                    }

                    // A count of 0 sends the player to the shop with this item preselected instead
                    // of the use dialog.
                    if (_count > 0)
                    {
                        DialogManager.Show<_D_BagUseItem>().Show(_itemId);
                    }
                    else
                    {
                        DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop, _itemId);
                    }
                    return;
                }

                // Cumulative remains claim stored rewards instead of triggering an effect.
                if (Cfg.Remains.IsCumulativeRemain(_remainInfo.mtid, _remainInfo.lv))
                {
                    SetCumulativeNote();
                    return;
                }
                // When the effect completes, the row redraws itself with the same content; for
                // mtid 30031 the overview dialog also plays an animation from the button's
                // position if it is showing.
                Singleton<RemainsEffInfo>.Instance.DoRemainEffect1(_remainInfo, -1, delegate
                {
                    Refresh(_remainInfo, _content);
                    if (_remainInfo.mtid == 30031)
                    {
                        _D_RemainsOverView dialog = DialogManager.GetInstanceOfDialog<_D_RemainsOverView>();
                        if (dialog != null && dialog.IsShowing)
                        {
                            dialog.DoAnimation(_btnUse.transform.position);
                        }
                    }
                });
            });
            // The icon works as a toggle: a second click closes an open popup. A type of -1 shows
            // a message instead; type 2 with the draw closed still opens the popup but with a
            // different label.
            _goGet.onClick.AddListener(delegate
            {
                if (_remainInfo != null)
                {
                    if (_jumpGetObj.activeSelf)
                    {
                        HideRemainJumpGetBtn();
                        return;
                    }

                    int type = Singleton<RemainShopInfo>.Instance.GetRemainByShopOrDraw(_remainInfo.mtid, true);
                    if (type == -1)
                    {
                        MessageManager.Show(Lang.Get("暂时无法获取"));
                        return;
                    }

                    ShowRemainJumpGetBtn();
                    if (type == 2 && !Singleton<RemainShopInfo>.Instance.IsDrawOpen())
                    {
                        _jumpText.text = Lang.Get("暂未出售");
                    }
                    else
                    {
                        _jumpText.text = Lang.Get("前往获取");
                    }
                }
            });
            // Type 1 opens the shop and type 2 opens the draw, but only while the draw is open;
            // any other type does nothing.
            _jumpGet.onClick.AddListener(delegate
            {
                if (_remainInfo != null)
                {
                    int type = Singleton<RemainShopInfo>.Instance.GetRemainByShopOrDraw(_remainInfo.mtid, true);
                    if (type == 1)
                    {
                        DialogManager.Show<_D_RemainsShop>().OnShow();
                    }
                    else if (type == 2)
                    {
                        if (Singleton<RemainShopInfo>.Instance.IsDrawOpen())
                        {
                            DialogManager.Show<_D_RemainsDraw>().OnShow();
                        }
                    }
                }
            });
        }

        Text _wormHoleCanUseCount;
        Text _wormHoleCountDowm;
        /// <summary>
        /// Set by RefreshWormHole and cleared only in OnRemoveFromList; while true, both the use
        /// button and SetBtnState ignore the other data fields.
        /// </summary>
        private bool _isWormHole = false;
        /// <summary>
        /// Gets the area chosen on the universe map. The centre area, an area with a movable
        /// wormhole or the area holding the player's DeadStar moon each get a refusal text;
        /// otherwise tag becomes 1, and only then does Yes create a wormhole.
        /// </summary>
        private void UseWormHoleCallBack(int areaIndex)
        {
            _D_UniverseMap dia = DialogManager.GetInstanceOfDialog<_D_UniverseMap>();
            int tag = 0;
            string desc = string.Empty;

            if (areaIndex == WorldConfig.CENTER_AREA_INDEX)
            {
                desc = Lang.Get("中心宇宙无法生成虫洞");
            }
            else if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(areaIndex, (int)EWormHoleType.Move) ||
                     WorldPositionCul.GetAreaIndex(Uinfo.Instance.Moon.GetMoonPlanetID(BaseType.DeadStar)) == areaIndex)
            {
                // 目标区域存在死星 或 虫洞
                desc = Lang.Get("所选区域已存在死星或虫洞");
            }
            else
            {
                tag = 1;
                desc = Lang.Get("确认选择<Color=#84FFDE>[{0}]</Color>生成虫洞?", Cfg.CastleName.GetAreaName(areaIndex));
            }

            var alert = Alert.YesNo(desc);
            alert.SetYesCallback(delegate
            {
                if (tag != 1)
                {
                    return;
                }
                Singleton<WormHoleInfo>.Instance.CreateOneWormHole(areaIndex);
            });
            // Any button on the alert unfreezes clicks on the map dialog fetched at the start of
            // this callback, and closes the alert.
            alert.SetButtonClickCallback(() =>
            {
                dia.FreezeMouseClick = false;
                alert.Close();
            });
        }

        public P_Remain GetRemainInfo()
        {
            return _remainInfo;
        }

        /// <summary>
        /// Grows the row to fit the text. Example: a preferred height of 120 gives a row of 196 and
        /// a description of 121.
        /// </summary>
        void Expand()
        {
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _desc.preferredHeight + 76);
            _desc.rectTransform.sizeDelta = new Vector2(_desc.rectTransform.sizeDelta.x, _desc.preferredHeight + 1);
        }

        /// <summary>
        /// Restores the fixed sizes 160 and 84 so that a recycled row does not keep an earlier
        /// expanded height.
        /// </summary>
        void NormalSize()
        {
            _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, _minHeight);
            _desc.rectTransform.sizeDelta = new Vector2(_desc.rectTransform.sizeDelta.x, _descHeight);
        }

        /// <summary>
        /// Fetches the stored reward text asynchronously; an empty string or one without '|' means
        /// nothing has accumulated yet.
        /// </summary>
        void SetCumulativeNote()
        {
            Singleton<RemainsEffInfo>.Instance.GetCumulativeRewardInfo(_remainInfo, delegate (string reward)
            {
                if (string.IsNullOrEmpty(reward) || !reward.Contains("|"))
                {
                    Alert.Ok(Lang.Get("暂未累积到奖励"));
                    return;
                }
                // Only the first parsed item appears in the prompt, though the claim on Yes covers
                // the whole remain.
                P_Item[] items = GlobalUtils.ParseItem(reward);

                _AlertYesNo alert = Alert.YesNo(string.Format(Lang.Get("已累计奖励<color={0}>{1} * {2}</color>"), _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(items[0].id)),
                    Cfg.Item.GetItemName(items[0].id), GLobal.NumFormat(items[0].count)));
                alert.SetYesButonText(Lang.Get("领取"));
                alert.SetYesCallback(delegate
                {
                    alert.Close();
                    Singleton<RemainsEffInfo>.Instance.GetRemainReward(_remainInfo, null);
                });
            });
        }

        /// <summary>
        /// Shows a plain bag item. Clearing _remainInfo routes the use button and SetBtnState to
        /// the item path, and the row is sized before the button state is set.
        /// </summary>
        public void Refresh(int id, int count)
        {
            _itemId = id;
            _count = count;
            _remainInfo = null;

            ItemForShow itemForShow = ItemForShow.Create(id, count, -1);
            _name.text = itemForShow.GetName();
            _desc.text = itemForShow.GetDesc();
            _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
            _icon.sprite = itemForShow.GetIcon();
            _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
            _sign.gameObject.SetActive(false);

            HideRemainJumpGetBtn();

            _countText.gameObject.SetActive(true);
            _countText.text = "x" + GLobal.NumFormat(count);

            if (_desc.preferredHeight > _descHeight)
            {
                Expand();
            }
            else
            {
                NormalSize();
            }
            SetBtnState(TimeManager.ServerTimestamp);
        }

        /// <summary>
        /// Shows a remain. mtid 30057 omits the level prefix, and mtid 30021 fills its description
        /// asynchronously from the planet nearest the DeadStar moon; every other remain is sized
        /// right away.
        /// </summary>
        public void Refresh(P_Remain info, RectTransform content)
        {
            _remainInfo = info;
            _content = content;
            ItemForShow itemForShow = ItemForShow.Create(600, info.mtid, info.lv);
            if (info.mtid == 30057)
            {
                _name.text = string.Format(Lang.Get("{0}"), itemForShow.GetName());
            }
            else
            {
                _name.text = string.Format(Lang.Get("Lv.{0} {1}"), info.lv, itemForShow.GetName());
            }
            _name.color = _ColorConfig.GetQuaColor(itemForShow.GetQua());

            if (info.mtid == 30021)
            {
                int mPlanetID = Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar];

                Singleton<RemainsEffInfo>.Instance.GetNearstPlanet(mPlanetID, delegate (int nearestId)
                {
                    // Unity's overloaded null check also catches a destroyed Text, so a row torn
                    // down before the reply arrives is skipped.
                    if (_desc == null)
                    {
                        return;
                    }

                    // A nearestId of -1 means no nearest planet was found, so the generic
                    // description is used.
                    if (nearestId == -1)
                    {
                        _desc.text = itemForShow.GetDesc();
                    }
                    else
                    {
                        Vector2 pos = GLobal.GetCoordByCastleId(nearestId);
                        int x = (int)(pos.x);
                        int y = (int)(pos.y);

                        cfg_npc_castle_name castleName = Cfg.CastleName.GetData(x, y);
                        // A castle level of 25 or more picks the second description variant, and
                        // the planet name is appended either way.
                        if (castleName.castle_level >= 25)
                        {
                            _desc.text = Cfg.Remains.GetDesc2(info.mtid, info.lv);
                        }
                        else
                        {
                            _desc.text = Cfg.Remains.GetDesc(info.mtid, info.lv);
                        }

                        _desc.text += string.Format(Lang.Get("(当前为<color=#FFCC00FF>{0}</color>)"), castleName.planet_name);
                    }

                    if (_desc.preferredHeight > _descHeight)
                    {
                        Expand();
                    }
                    else
                    {
                        NormalSize();
                    }

                    // The row's height changes after the list has already been laid out, so the
                    // content must be rebuilt immediately.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
                });
            }
            else
            {
                _desc.text = itemForShow.GetDesc();
                if (_desc.preferredHeight > _descHeight)
                {
                    Expand();
                }
                else
                {
                    NormalSize();
                }
            }
            _icon.sprite = itemForShow.GetIcon();
            _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
            // The sign icon is shown only for remains; the bag-item and wormhole paths hide it.
            _sign.gameObject.SetActive(true);
            HideRemainJumpGetBtn();

            _countText.gameObject.SetActive(false);
            SetBtnState(TimeManager.ServerTimestamp);
        }
        /// <summary>
        /// Shows the wormhole item from fixed item config 11010. The button is enabled only when
        /// uses remain, and the cooldown tag and countdown text appear together.
        /// </summary>
        public void RefreshWormHole()
        {
            _isWormHole = true;
            _remainInfo = null;
            _jumpGetObj.SetActive(false);
            _timeObj.SetActive(false);
            _btnUse.gameObject.SetActive(true);
            bool canUse = Singleton<WormHoleInfo>.Instance.CheckCanUseWormHoleItem();
            _btnUse.interactable = canUse;
            string desc = canUse ? Lang.Get("使用") : Lang.Get("使用次数不足");
            // The label is found through GetComponentInChildren here; OnRemoveFromList resets it
            // to the default.
            _btnUse.transform.GetComponentInChildren<Text>().text = desc;
            bool hasCold = Singleton<WormHoleInfo>.Instance.CheckHasInCold();
            _tagCd.SetActive(hasCold);
            _sign.gameObject.SetActive(false);
            _countText.gameObject.SetActive(false);
            _icon.sprite = Cfg.Item.GetItemIcon(11010);
            _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(11010));
            _name.text = Cfg.Item.GetItemName(11010);
            _desc.text = Cfg.Item.GetItemDesc(11010);
            _wormHoleCanUseCount.gameObject.SetActive(true);
            int canUseCount = Singleton<WormHoleInfo>.Instance.GetCanUseCount();
            _wormHoleCanUseCount.text = Lang.Get("可使用次数：{0}", canUseCount);
            _wormHoleCountDowm.gameObject.SetActive(hasCold);
            if (_desc.preferredHeight > _descHeight)
            {
                Expand();
            }
            else
            {
                NormalSize();
            }
            RefreshWormholeCountDown(TimeManager.ServerTimestamp);
        }

        /// <summary>
        /// Resets the widgets and the flag used only by the wormhole mode, so that a recycled row
        /// starts in the normal mode.
        /// </summary>
        public override void OnRemoveFromList()
        {
            _wormHoleCountDowm.gameObject.SetActive(false);
            _wormHoleCanUseCount.gameObject.SetActive(false);
            _btnUse.GetComponentInChildren<Text>().text = Lang.Get("使用");
            _isWormHole = false;
        }
        /// <summary>
        /// Negative time is clamped. Example: an end of 500 at ts 530 shows 0.
        /// </summary>
        private void RefreshWormholeCountDown(long ts)
        {
            {
                long countdown = Singleton<WormHoleInfo>.Instance.GetEndTs() - ts;
                _wormHoleCountDowm.text = TimeParse.Seconds2Countdown((int)(countdown < 0 ? 0 : countdown), true);
            }
        }

        /// <summary>
        /// Called with the server time from each Refresh. The wormhole mode only updates its
        /// countdown; bag items get their label and colour from the owned count; remains get
        /// colour, label and layout in that order.
        /// </summary>
        public void SetBtnState(long ts)
        {
            if (_isWormHole)
            {
                RefreshWormholeCountDown(ts);
                return;
            }

            if (_remainInfo == null)
            {
                if (_count > 0)
                {
                    _btnText.text = Lang.Get("使用");
                    _btnUse.image.color = _ColorConfig.ButtonGolden;
                }
                else
                {
                    _btnText.text = Lang.Get("前往购买");
                    _btnUse.image.color = _ColorConfig.ButtonPurple;
                }

                // The button is disabled while the base is in the focus area during ActInfo_2087
                // step 2, even though its label and colour are still set above.
                if (_itemId == 11007 &&
                    WorldUtils.CheckInFocusArea(Singleton<PlayerInfo>.Instance.Info.castle_id) &&
                    ActInfo_2087.Instance != null && ActInfo_2087.Instance.Step == 2)
                {
                    _btnUse.interactable = false;
                }
                else
                {
                    _btnUse.interactable = true;
                }

                SetBtnIdle();
                return;
            }

            cfg_remain_tactic data = Cfg.Remains.GetData(_remainInfo.mtid, _remainInfo.lv);

            // Gray and disabled when BtnCanClick fails; golden when the config names a use_item;
            // green otherwise.
            if (!BtnCanClick())
            {
                _btnUse.image.color = _ColorConfig.ButtonGray;
                _btnUse.interactable = false;
            }
            else if (!string.IsNullOrEmpty(data.use_item))
            {
                _btnUse.image.color = _ColorConfig.ButtonGolden;
                _btnUse.interactable = true;
            }
            else
            {
                _btnUse.image.color = _ColorConfig.ButtonGreen;
                _btnUse.interactable = true;
            }

            // The label for mtid 30014 follows the same two shield checks as
            // AddYardShieldCanClick.
            if (_remainInfo.mtid == 30014)
            {
                if (Singleton<ShipYardShieldInfo>.Instance.IsYardShieldOpen(3008) == false)
                {
                    _btnText.text = Lang.Get("军港未开放");
                }
                else
                {
                    if (Singleton<ShipYardShieldInfo>.Instance.CanRepair(3008) == false)
                    {
                        _btnText.text = Lang.Get("军港护盾已满");
                    }
                    else
                    {
                        _btnText.text = Lang.Get("使用");
                    }
                }
            }
            else if (_remainInfo.mtid == 30010 && Singleton<DailyRewardInfo>.Instance.IsFull())
            {
                _btnText.text = Lang.Get("星际宝箱已满");
            }
            else if (Cfg.Remains.IsCumulativeRemain(_remainInfo.mtid, _remainInfo.lv))
            {
                _btnText.text = Lang.Get("获取");
            }
            else
            {
                _btnText.text = Lang.Get("使用");
            }

            // Cooldown takes priority over use type. Example: next_use_time 1300 at ts 1000 shows
            // 300 formatted seconds and hides the button; use types 8, 4, 9 and 5 hide the button
            // without a timer.
            int UseType = Cfg.Remains.GetRemainsUse(_remainInfo.mtid, _remainInfo.lv);
            if (_remainInfo.next_use_time > ts)
            {
                long time = _remainInfo.next_use_time - ts;
                _time.text = GLobal.TimeFormat(time, true, true);

                SetBtnCd();
            }
            else if (UseType == 8 || UseType == 4 ||
                     UseType == 9 || UseType == 5)
            {
                SetBtnHide();
            }
            else
            {
                SetBtnIdle();
            }
        }

        /// <summary>
        /// Returns false only for the three listed mtids when their target cannot take more; every
        /// other remain can be clicked.
        /// </summary>
        bool BtnCanClick()
        {
            if (_remainInfo.mtid == 30014 && AddYardShieldCanClick() == false)
            {
                return false;
            }

            if (_remainInfo.mtid == 30010 && Singleton<DailyRewardInfo>.Instance.IsFull())
            {
                return false;
            }

            if (_remainInfo.mtid == 30013 && Singleton<CaptainInfo>.Instance.IsFreeTrainCountMax)
            {
                return false;
            }

            return true;
        }

        bool AddYardShieldCanClick()
        {
            bool check1 = Singleton<ShipYardShieldInfo>.Instance.IsYardShieldOpen(3008);
            bool check2 = Singleton<ShipYardShieldInfo>.Instance.CanRepair(3008);

            return check1 && check2;
        }

        /// <summary>
        /// Cooldown layout: the timer and the cooldown tag replace the button.
        /// </summary>
        void SetBtnCd()
        {
            _timeObj.SetActive(true);
            _btnUse.gameObject.SetActive(false);
            _tagActive.SetActive(false);
            _tagCd.SetActive(true);
            _time.color = new Color(0, 1, 56f / 255f);
        }

        void SetBtnHide()
        {
            _timeObj.SetActive(false);
            _btnUse.gameObject.SetActive(false);
            _tagActive.SetActive(false);
            _tagCd.SetActive(false);
        }

        void SetBtnIdle()
        {
            _timeObj.SetActive(false);
            _btnUse.gameObject.SetActive(true);
            _tagActive.SetActive(false);
            _tagCd.SetActive(false);
        }

        /// <summary>
        /// Closes the popup on the previously recorded row before recording this one, so at most
        /// one popup stays open.
        /// </summary>
        public void ShowRemainJumpGetBtn()
        {
            if (PreShowBtn != null)
            {
                PreShowBtn.HideRemainJumpGetBtn();
            }
            PreShowBtn = this;
            _jumpGetObj.SetActive(true);
        }

        /// <summary>
        /// Does not clear PreShowBtn; a later Show simply hides this row again.
        /// </summary>
        public void HideRemainJumpGetBtn()
        {
            _jumpGetObj.SetActive(false);
        }
    }
}
