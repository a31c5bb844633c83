/*
 * Shows the state of a station on a world unit: its name, coordinate, travel time, a
 * status-dependent description, a ten-slot reward grid, an action button and a countdown line.
 * OnShow fills the header, clears the variable parts, then calls RefreshStatus with either a
 * supplied P_MStation or one fetched from SeasonBattle. RefreshStatus chooses the texts, rewards
 * and button action by status and immediately runs TimePass. TimePass is also registered in
 * OnCreate, so it keeps the countdown and the button visibility current. A world-unit change for
 * the shown planet reruns OnShow, or closes the dialog when the new info is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class _D_MStationPanel : Dialog
{
    private Text _name;
    private JDText _pos;
    private Text _time;
    private Text _view1Desc;
    private Text _tag;
    private Text _view2Desc;
    private ListView _list;
    private Button _btn;
    private Text _btnText;
    private Text _startTs;

    /// <summary>
    /// _planetInfo is set by OnShow and _info by RefreshStatus; TimePass does nothing until _info
    /// exists.
    /// </summary>
    private P_WorldUnitInfo _planetInfo;
    private P_MStation _info;

    protected override void InitRef()
    {
        _name = this.Find<Text>("Main/View1/Text_name");
        _pos = this.Find<JDText>("Main/View1/Text_pos");
        _time = this.Find<Text>("Main/View1/Text_time");
        _view1Desc = this.Find<Text>("Main/View1/Text_battleDesc");
        _tag = this.Find<Text>("Main/View2/Text_infoTag");
        _view2Desc = this.Find<Text>("Main/View2/Text_desc");
        var content = this.Find<RectTransform>("Main/View2/Content");
        var item = content.GetChild(0).gameObject;
        // The first child of Content is the template for every reward slot.
        _list = ListView.Create<RewardItem>(content, item);
        _btn = this.Find<Button>("Main/Btn_reinforce");
        _btnText = this.Find<Text>("Main/Btn_reinforce/Text");
        _startTs = this.Find<Text>("Main/Text_ts");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
        this.AddEvent<int, P_WorldUnitInfo>(EventCenter.Instance.WorldUnitInfoChange, (planetId, info) =>
        {
            if (IsShowing == false)
            {
                return;
            }
            if (planetId != _planetInfo.planet_id)
            {
                return;
            }

            if (info == null)
            {
                Close();
                return;
            }

            // Calls OnShow without station info, so the status is fetched again.
            OnShow(info);
        });
        AddTimePassSecondEvent(TimePass);
        
        // The coordinate text's hyperlink handler is set once here, not on each show.
        SetCoordToTalk();
    }

    /// <summary>
    /// msInfo lets a caller that already holds the station data skip the request.
    /// </summary>
    public void OnShow(P_WorldUnitInfo planetInfo, P_MStation msInfo = null)
    {
        _planetInfo = planetInfo;
        _name.text = planetInfo.planet_name2;
        _pos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        // Shortest reach time from the player's bases, using the battle type derived from the
        // planet type. Zero or a negative value puts a fixed text in place of the time.
        int reat = WorldUtils.Inst.GetShortestBaseReachTime(_planetInfo.planet_id, _planetInfo.GetPlanetType(),
            GameRules.PlanetTypeToBattleType(_planetInfo.GetPlanetType()));
        if (reat > 0)
        {
            _time.text = string.Format(Lang.Get("航行时间: {0}"), WorldUtils.CountTime(reat));
        }
        else
        {
            _time.text = Lang.Get("无舰队可达");
        }
        ClearView();
        if (msInfo == null)
        {
            Singleton<SeasonBattle>.Instance.GetMStationInfo(_planetInfo.planet_id, RefreshStatus);
        }
        else
        {
            RefreshStatus(msInfo);
        }
    }

    /// <summary>
    /// Resets every status-dependent element and hides the button, so any status branch that never
    /// turns the button on leaves it hidden.
    /// </summary>
    private void ClearView()
    {
        _startTs.text = string.Empty;
        _view1Desc.text = string.Empty;
        _list.Clear();
        _view2Desc.text = string.Empty;
        _tag.text = string.Empty;
        _btn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Statuses are handled in pairs (0/1, 2/3, 4/5), with 6 on its own. Any other value leaves the
    /// cleared view with only the countdown refresh.
    /// </summary>
    private void RefreshStatus(P_MStation info)
    {
        _info = info;
        switch (info.status)
        {
            case 0:
            case 1:
                _view1Desc.text = string.Empty;
                _tag.text = Lang.Get("攻打奖励");
                _view2Desc.text = string.Empty;
                ShowReward(info);
                _btn.gameObject.SetActive(false);
                break;
            // The button gets the declare-war action here but stays hidden; TimePass shows it once
            // the attack cooldown has run out.
            case 2:
            case 3:
                _view1Desc.text = Lang.Get("战斗信息：每次战斗有仅有20秒的攻击时间，对监测站舰队造成更多伤害可以获得更好的奖励");
                _tag.text = Lang.Get("掉落物品");
                _view2Desc.text = string.Empty;
                ShowReward(info);
                _btnText.text = Lang.Get("宣战");
                _btn.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_FleetAction_base>().OnAtkMStation(_planetInfo);
                    Close();
                });
                break;
            case 4:
            case 5:
                _view1Desc.text = string.Empty;
                _tag.text = Lang.Get("天体信息");
                _view2Desc.text = Lang.Get("监测站稳定度：{0}%,\n休眠状态，待稳定度达到100%后再度开放", info.stable);
                _btn.gameObject.SetActive(false);
                break;
            // Status 6 is the only branch that turns the button on here, bound to opening the
            // garrison dialog.
            case 6:
                _startTs.text = string.Empty;
                _view1Desc.text = Lang.Get("稳定度降低至50%以下监测站进入休眠");
                _tag.text = Lang.Get("天体信息");
                _view2Desc.text = Lang.Get("监测站稳定度：{0}%,监测站会受到5轮海盗进攻，前来驻防，驻防者每轮防守成功后可获得随机装置且携带稀有装置的残余装置仓会出现，失败会大幅降低稳定度", info.stable);
                _btn.gameObject.SetActive(true);
                _btnText.text = Lang.Get("驻防");
                _btn.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_MStationGarrison>().OnShow(_planetInfo);
                    Close();
                });
                break;
        }

        // Runs the countdown once at the current server time so the line is filled without waiting
        // for the next tick.
        TimePass(TimeManager.ServerTimestamp);
    }

    /// <summary>
    /// There are always ten slots: 4 parsed items give 4 filled slots and 6 empty ones, and items
    /// past the tenth are dropped. An empty drop string throws, with the station data as JSON in
    /// the message.
    /// </summary>
    private void ShowReward(P_MStation info)
    {
        _list.Clear();
        if (string.IsNullOrEmpty(info.drop))
        {
            throw new Exception("getBHMonitorInfo -> drop is null" + LitJson.JsonMapper.ToJson(info));
        }    
        P_Item[] items = GlobalUtils.ParseItem(info.drop);
        for (int i = 0; i < 10; i++)
        {
            if (i < items.Length)
            {
                _list.AddItem<RewardItem>().Refresh(items[i]);
            }
            else
            {
                _list.AddItem<RewardItem>().SetEmpty();
            }
        }
    }

    private void TimePass(long nowTs)
    {
        if (IsShowing == false)
        {
            return;
        }

        if (_info == null)
        {
            return;
        }
        switch (_info.status)
        {
            case 0:
            case 1:
                // Statuses 0 and 1 count down the unit's protect time rather than a station field.
                long t = _planetInfo.longProtectTime;
                _startTs.text = Lang.Get("{0}后监测站开放", WorldUtils.getLastTime_DHMS(t));
                break;
            case 2:
            case 3:
                // Remaining cooldown in seconds. With next_atk_cd 1000 and now 970 it is 30, shown
                // as a cooldown with the button hidden. With now 1005 it is -5, which clears the
                // text and shows the button. At exactly 0 the cooldown text still shows.
                int leaveTs = _info.next_atk_cd - (int)nowTs;
                if (leaveTs < 0)
                {
                    _startTs.text = string.Empty;
                    _btn.gameObject.SetActive(true);
                    return;
                }
                _startTs.text = Lang.Get("战斗冷却中 {0}", GLobal.TimeFormat(leaveTs));
                _btn.gameObject.SetActive(false);
                break;
            case 4:
                _startTs.text = Lang.Get("等待黑洞开启");
                break;
            case 5:
                // Status 5 counts down to the station's sleep end. Status 6 has no case, so its
                // line stays as RefreshStatus left it.
                int t2 = _info.SleepEndTs();
                _startTs.text = Lang.Get("{0}后监测站开放", WorldUtils.getLastTime_DHMS(t2));
                break;
        }
    }

    private void SetCoordToTalk()
    {
        _pos.SetHyperlinkCallback((text, url) =>
        {
            // The link url is split on '|', and its fourth and fifth fields are parsed as the x
            // and y of the coordinate passed to the talk dialog. A url with fewer fields or
            // non-integer values there throws.
            var splits = url.Split('|');
            var coord = new Vector2(int.Parse(splits[3]), int.Parse(splits[4]));
            DialogManager.Show<_D_Talk>().OnShowWithCoord(coord);
        });
    }
    
    /// <summary>
    /// Reward slot with a "Free" placeholder and a "Busy" filled view; after Refresh or SetEmpty
    /// exactly one of them is active.
    /// </summary>
    private class RewardItem : ListItem
    {
        private GameObject _free;
        private Image _qua;
        private Image _icon;
        private Button _detail;
        public override void OnCreate()
        {
            _free = transform.Find("Free").gameObject;
            _qua = transform.Find<Image>("Busy");
            _icon = transform.Find<Image>("Busy/Img_icon");
            // The icon image and the detail button are on the same object.
            _detail = transform.Find<Button>("Busy/Img_icon");
        }

        public void Refresh(P_Item item)
        {
            _free.SetActive(false);
            _qua.gameObject.SetActive(true);
            
            var itemForShow = ItemForShow.Create(item.id, item.count, -1);
            _qua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());
            _icon.sprite = itemForShow.GetIcon();
            // SetListener replaces the earlier handler, so a reused slot opens the tip for its
            // current item only.
            _detail.onClick.SetListener(() =>
            {
                ItemHelper.ShowTip(item.id, item.count, _detail.transform);
            });
        }

        public void SetEmpty()
        {
            _free.SetActive(true);
            _qua.gameObject.SetActive(false);
        }
    }
}
