/*
 * Shows a full-screen overview of active effects and usable items for two planet types, one per
 * tab: tab 0 maps to DeadStar and tab 1 to Player. Every tab switch rebuilds two lists.
 * RefreshView1 fills the upper effect list, resizes both scroll areas and pads the list with empty
 * rows. RefreshView2 fills the lower list with usable items or sorted remains, or shows an
 * empty-state tip. Event and per-second timer listeners refresh the energy count, the lists and
 * the countdowns while the dialog is showing, and Update hides an open jump button when a click
 * lands elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using DG.Tweening;

public class _D_RemainsOverView : DialogWithTabs
{
    /// <summary>
    /// Holds two buttons, found as Btn_00 and Btn_01; their array index is the tab index.
    /// </summary>
    Button[] _tabBtns;
    _OpenlistEffect _openlistEffects;
    RectTransform _content2;
    ListView _list1, _list2;
    ScrollRect _scrollRect1,_scrollRect2;
    GameObject _none;
    Text _tip;
    Text _energyCoreNum;
    Image _energyCoreIcon;
    Canvas canvas;
    GameObject _jumpGetObj;

    RectTransform _rect1, _rect2;

    GameObject _trail;

    /// <summary>
    /// Each row is {anchored y of the upper list, height of the upper list, top offset of the lower
    /// list}. Row 0 is used for no effects, row 1 for 1 to 6 effects, and row 2 for more than 6.
    /// </summary>
    int[][] _selfAdaptionData;

    protected override void InitRef()
    {
        _scrollRect1 = this.Find<ScrollRect>("Tab_1/Inf");
        _scrollRect2 = this.Find<ScrollRect>("Tab_1/List");
        _rect1 = transform.Find<RectTransform>("Tab_1/Inf");
        _rect2 = transform.Find<RectTransform>("Tab_1/List");
        RectTransform scrollRect1Content = this.Find<RectTransform>("Tab_1/Inf/Viewport/Content");
        _content2 = this.Find<RectTransform>("Tab_1/List/Viewport/Content");
        _none = Find("Tab_1/List/Obj_none").gameObject;
        _tip = this.Find<Text>("Tab_1/List/Obj_none/Text_tip");
        _openlistEffects = new _OpenlistEffect(_content2, 0.04f);
        _list1 = ListView.Create<RemainsEffItem>(_scrollRect1, scrollRect1Content, scrollRect1Content.GetChild(0).gameObject);
        _list2 = ListView.Create<RemainsEffItem.RemainsUseItem>(_scrollRect2.transform);
        _energyCoreNum = this.Find<Text>("Title_Main/Btn_energy/Text_num");
        _energyCoreIcon = this.Find<Image>("Title_Main/Btn_energy/Img_icon");
        _trail = Find("Title_Main/pfb_icon_413_trail").gameObject;
        _trail.SetActive(false);
        _tabBtns = new Button[2];
        for (int i = 0; i < 2; ++i)
        {
            _tabBtns[i] = this.Find<Button>("Btn_Tap/Btn_0" + i);
        }

        _selfAdaptionData = new [] 
        { 
            new [] {  0,    0, -4}, 
            new [] {-79,  146,-152}, 
            new [] {-138, 264,-270} 
        };
        // The listeners on TimePassSecond, RefreshWormHoleCard and RefreshWormHole
        // are added directly rather than through AddEvent; each checks IsShowing before touching
        // the view.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () =>
        {
            // The energy count updates even while the dialog is hidden. The lower list is rebuilt
            // only on the Player tab, because only that tab lists bag item counts.
            RefreshEnergyNum();
            if (IsShowing && GetPlanetTypeByTab(TabHelper.CurrentTabIndex) == PlanetType.Player)
                RefreshView2(TabHelper.CurrentTabIndex);

        });
        AddEvent(EventCenter.Instance.ProtectTimeChange, () =>
        {
            if (IsShowing)
                RefreshView1(TabHelper.CurrentTabIndex);
        });
        AddEvent(EventCenter.Instance.WorldBuffUpdate, () =>
        {
            if (IsShowing)
                RefreshView1(TabHelper.CurrentTabIndex);
        });
        AddEvent(EventCenter.Instance.RemainsBuffChange, () =>
            {
                if (IsShowing)
                    RefreshView1(TabHelper.CurrentTabIndex);
            });
        // actionId 1 targets the DeadStar moon unit. actionId 29 takes the first int of the JSON
        // array in param_json, so "[123]" targets unit 123; missing or empty JSON, or an empty
        // array, ends the handler. Only the 29 path calls SkipWorldEnter before switching to the
        // World scene.
        AddEvent<int,P_UseRemain>(EventCenter.Instance.RemainsUse, (actionId,data) =>
        {
            if(IsShowing && actionId == 1)
            {
                int targetUnitId = Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar];
                WorldTrigger.Inst.SetNextTargetPos(targetUnitId);
                DialogManager.CloseAllDialog();
                if (_GameSceneManager.Instance.CurrentScene.Name != "World")
                {
                    _GameSceneManager.Instance.SwitchScene("World");
                }
            }
            if(IsShowing && actionId == 29)
            {
                if(string.IsNullOrEmpty(data.param_json)){
                    return;
                }
                List<int> param = JsonMapper.ToObject<List<int>>(data.param_json);
                if (param.Count == 0)
                    return;
                WorldTrigger.Inst.SetNextTargetPos(param[0]);
                DialogManager.CloseAllDialog();
                if (_GameSceneManager.Instance.CurrentScene.Name != "World")
                {
                    WorldTrigger.Inst.SkipWorldEnter();
                    _GameSceneManager.Instance.SwitchScene("World");
                }
            }
        });
        // A ship-monster refresh updates only the rows whose remain mtid is 30014, without
        // rebuilding the list.
        AddEvent(EventCenter.Instance.ShipMonstRefresh, RefreshAddShipYardRemain);

        TimeManager.Instance.TimePassSecond += ts =>
        {
            if (IsShowing)
                RefreshTs(ts);
        };
        EventCenter.Instance.RefreshWormHoleCard.AddListener(id =>
        {
            if (IsShowing && GetPlanetTypeByTab(TabHelper.CurrentTabIndex) == PlanetType.DeadStar)
                RefreshView2(TabHelper.CurrentTabIndex);
        });
        EventCenter.Instance.RefreshWormHole.AddListener(() =>
        {
            if (IsShowing)
                RefreshView1(TabHelper.CurrentTabIndex);
        });
    }

    void RefreshAddShipYardRemain()
    {
        List<ListItem> list = _list2._listItems;
        for (int i = 0; i < list.Count; ++i)
        {
            // The cast holds because RefreshView2 adds only RemainsUseItem rows to _list2.
            RemainsEffItem.RemainsUseItem item = (RemainsEffItem.RemainsUseItem)list[i];
            P_Remain info = item.GetRemainInfo();
            if (info != null && info.mtid == 30014)
            {
                item.Refresh(info, _content2);
            }
        }
    }

    void RefreshTs(long ts)
    {
        // Passes the current timestamp to every row each second: effect rows update their
        // countdowns and use rows update their button state.
        List<ListItem> list = _list1._listItems;
        for (int i = 0; i < list.Count; ++i)
        {
            ((RemainsEffItem)list[i]).SetTs(ts);
        }
        list = _list2._listItems;
        for (int i = 0; i < list.Count; ++i)
        {
            ((RemainsEffItem.RemainsUseItem)list[i]).SetBtnState(ts);
        }
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        for (int i = 0; i < _tabBtns.Length; ++i)
        {
            // Both tabs register a TabViewBase on the same content object, so the tabs differ only
            // by index; OnTabSwitch rebuilds the lists.
            RegisterTab(_content2.gameObject.AddBehaviour<TabViewBase>(), _tabBtns[i]);
        }
        canvas = transform.GetComponent<Canvas>();
        // Clears the static row that Update reads, so a new dialog starts with no jump button
        // marked as shown.
        RemainsEffItem.RemainsUseItem.PreShowBtn = null;
    }

    protected override void OnTabSwitch(int oldTabIndex, int newTabIndex)
    {
        // In Unity, a normalized position of 1 is the top, so both lists reset to the top on every
        // switch.
        _scrollRect2.verticalNormalizedPosition = 1;
        _scrollRect1.verticalNormalizedPosition = 1;
        _openlistEffects.StartEff();
        RefreshView2(newTabIndex,true);
        RefreshView1(newTabIndex);
    }

    public void OnShow(int tab = 0)
    {
        SetBtnTabActive();
        RefreshEnergyNum();

        if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(3051))
            tab = 1;
        SwitchTab(tab);
    }

    void RefreshEnergyNum()
    {
        // _energyCoreIcon next to this number is where DoAnimation's trail ends.
        _energyCoreNum.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(50011));
    }

    public void RefrshEffItem()
    {
        RefreshView1(TabHelper.CurrentTabIndex);
    }

    void RefreshView1(int tab)
    {
        _list1.Clear();
        PlanetType basetype = GetPlanetTypeByTab(tab);
        if (basetype == PlanetType.DeadStar)
        {
            foreach (WormHoleUseItemInfo data in Singleton<WormHoleInfo>.Instance.WormHoleList)
            {
                // Wormhole entries stay while end_ts is at or after now; world and server buffs
                // need end_ts strictly after now.
                if(data.end_ts >= TimeManager.ServerTimestamp)
                {
                    _list1.AddItem<RemainsEffItem>().RefreshWormHole(data);
                }
            }
        }
        List<P_RemainsBuff> list = Singleton<RemainsEffInfo>.Instance.GetBuffByPlanetType(basetype);
        // cout counts only config buffs and world buffs; wormhole, server-buff and protection rows
        // are not counted. The padding loop at the end starts from cout. Example: 3 buffs, 2 world
        // buffs and 1 protection row give cout 5 and 6 rows, then 7 empty rows are added, for 13
        // rows in all.
        int cout = 0;
        for (; cout < list.Count; ++cout)
        {
            _list1.AddItem<RemainsEffItem>().Refresh(list[cout]);
        }
        if (basetype == PlanetType.Player)
        {
            var worldBuffs = Singleton<WorldBuffInfo>.Instance.BuffList;
            for (int i = 0; i < worldBuffs.Count; i++)
            {
                if (worldBuffs[i].end_ts > TimeManager.ServerTimestamp)
                {
                    cout++;
                    _list1.AddItem<RemainsEffItem>().Refresh(worldBuffs[i]);
                }
            }
            foreach (var buffInfo in Singleton<ServerBuffInfo>.Instance.GetAllBuff().Values)
            {
                if (buffInfo.end_ts > TimeManager.ServerTimestamp)
                {
                    _list1.AddItem<RemainsEffItem>().Refresh(new ResultItem()
                    {
                        itemid = buffInfo.itemid,
                        end_ts = buffInfo.end_ts
                    });
                }
            }
        }

        // ts holds the player's protection time on the Player tab, or the DeadStar long protection
        // time on tab 0. ts1 is set only on the Player tab, so it stays 0 elsewhere.
        long ts = 0,ts1 = 0;
        if (basetype == PlanetType.Player)
        {
            ts = Singleton<PlayerInfo>.Instance.Info.protect_ts;    //玩家保护时间
            ts1 = Singleton<PlayerInfo>.Instance.Info.dj_protect_ts;    //定居保护
        }
        else if (basetype == PlanetType.DeadStar && Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar] > 0)
        {
            P_WorldUnitInfo info = Singleton<MoonsInSpace>.Instance.GetMoonDetailInfo(BaseType.DeadStar);
            if(info != null)
                ts = info.longProtectTime;    //死星长保护
        }

        // A protection row is added only when its end time is still ahead of the server time; the
        // end time is cast to int for ResultItem.
        if (ts - TimeManager.ServerTimestamp > 0)
        {
            _list1.AddItem<RemainsEffItem>().Refresh(new ResultItem()
            {
                itemid = 16,
                end_ts = (int)ts
            });
        }
        if (ts1 - TimeManager.ServerTimestamp > 0)
        {
            _list1.AddItem<RemainsEffItem>().Refresh(new ResultItem()
            {
                itemid = 47,
                end_ts = (int)ts1});
        }
        // The layout is chosen from the row count before padding, so empty rows never change it.
        RefreshSelfAdaption(_list1._listItems.Count);
        for (; cout < 12; cout++)
        {
            _list1.AddItem<RemainsEffItem>().RefreshNone();
        }
    }
    
    void RefreshSelfAdaption(int itemCount)
    {
        // The flag is assigned to ScrollRect.vertical. Zero rows and more than 6 rows enable
        // vertical scrolling, while 1 to 6 rows disable it.
        if (itemCount == 0)
        {
            SelfAdaption(_selfAdaptionData[0], true);
        }
        else
        {
            if (itemCount > 6)
            {
                SelfAdaption(_selfAdaptionData[2], true);
            }
            else
            {
                SelfAdaption(_selfAdaptionData[1], false);
            }
        }
    }

    void SelfAdaption(int[] data,bool isLockDrag)
    {
        // With 8 rows, row 2 sets the upper list's y to -138 and its height to 264, and the lower
        // list's top offset to -270. The lower list's bottom offset is always 4.
        _rect1.anchoredPosition = new Vector2(0, data[0]);
        _rect1.sizeDelta = new Vector2(_rect1.sizeDelta.x, data[1]);
        _rect2.offsetMax = new Vector2(_rect2.offsetMax.x, data[2]);
        _rect2.offsetMin = new Vector2(_rect2.offsetMin.x, 4);
        _scrollRect1.vertical = isLockDrag;
    }

    void RefreshView2(int tab,bool showEffect = false)
    {
        // Indexes 2 and 3 pass this check, but GetPlanetTypeByTab accepts only 0 and 1.
        if (tab < 0 || tab > 3)
        {
            throw new Exception("index should in [0,3]");
        }
        PlanetType pt = GetPlanetTypeByTab(tab);
        _list2.Clear();
        if (pt == PlanetType.Player)
        {
            // The Player tab adds one row per configured buff item with a positive bag count, in
            // config order.
            List<int> list = Cfg.Item.BuffList;
            for (int i = 0; i < list.Count; ++i)
            {
                int count = (int)Uinfo.Instance.Bag.GetItemCount(list[i]);
                if (count > 0)
                {
                    _list2.AddItem<RemainsEffItem.RemainsUseItem>().Refresh(list[i], count);
                }
            }
        }
        else
        {
            if (Singleton<WormHoleInfo>.Instance.WormHoleList.Count > 0)
            {
                // On tab 0, the wormhole row goes first whenever any wormhole exists, ahead of the
                // sorted remains.
                _list2.AddItem<RemainsEffItem.RemainsUseItem>().RefreshWormHole();
            }
            List<P_Remain> list = Singleton<RemainsInfo>.Instance.GetRemainsInStrategy();
            // The sort is ascending on three keys. Remains with no pending use time (Priority1 0)
            // come first, then the soonest next_use_time, then config priority, then mtid.
            // Example: a remain with no pending time sorts before one usable at now+60.
            list.Sort((P_Remain a,P_Remain b)=>
            {
                int m = Priority1(a);
                int n = Priority1(b);
                if(m != n)
                {
                    return m - n;   //选择含有时间信息的物品
                }
                m = Priority2(a);
                n = Priority2(b);
                if (m != n)
                {
                    return m - n;
                }
                return a.mtid - b.mtid;
            });
            for (int i = 0; i < list.Count; ++i)
            {
                _list2.AddItem<RemainsEffItem.RemainsUseItem>().Refresh(list[i],_content2);
            }
        }
        if(_list2._listItems.Count == 0)
        {
            _none.SetActive(true);
            string str;
            // Tab 1 gets the item message. Any other tab gets a message naming item 600.
            if (tab == 1)
            {
                str = Lang.Get("暂无物品可使用");
            }
            else
            {
                str = string.Format(Lang.Get ("暂无{0}可激活"),Cfg.Item.GetItemName(600));
            }
            _tip.text = str;
        }
        else
        {
            _none.SetActive(false);
        }
        if (showEffect)
            _openlistEffects.StartEff();
    }

    public int Priority1(P_Remain remain){
        long now = TimeManager.ServerTimestamp;
        // Returns the pending next_use_time while it is in the future, and 0 once it has passed.
        if(remain.next_use_time > now){
            return remain.next_use_time;
        }
        return 0;
    }

    public int Priority2(P_Remain remain){
        // The priority comes from the remain type that the config maps to this mtid.
        int type = Cfg.Remains.GetTypeByMtid (remain.mtid);
        return Cfg.Remains.GetDataByType (type).priority;
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    public override void Update()
    {
        // On each left click, casts a ray from the canvas camera through the pointer, up to 1000
        // units, against the UI layer only. The shown jump button is hidden when the ray hits
        // nothing, or hits something other than that row's jump object.
        if (Input.GetMouseButtonDown(0))
        {
            Ray r = canvas.worldCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            LayerMask mask = 1 << LayerMask.NameToLayer("UI");
            RemainsEffItem.RemainsUseItem remainsItem = RemainsEffItem.RemainsUseItem.PreShowBtn;
            if (!Physics.Raycast(r, out hitInfo, 1000, mask.value))
            {
                if(remainsItem != null)
                {
                    remainsItem.HideRemainJumpGetBtn();
                }
            }
            else if (remainsItem != null)
            {
                if (hitInfo.collider.gameObject != remainsItem._jumpGetObj)
                {
                    remainsItem.HideRemainJumpGetBtn();
                }
            }
        }
    }

    PlanetType GetPlanetTypeByTab(int tab)
    {
        switch (tab)
        {
            case 0:
                return PlanetType.DeadStar;
            case 1:
                return PlanetType.Player;
            default:
                throw new Exception("no basetype for tab=" + tab.ToString());
        }
    }

    void SetBtnTabActive()
    {
        bool isShipyardActive = Singleton<BuildingInfo>.Instance.IsBuildingActive(3051);
        _tabBtns[0].gameObject.SetActive(isShipyardActive);
    }

    public void DoAnimation(Vector3 from)
    {
        // Moves the trail from the given world position to the energy icon over 0.7 seconds with
        // OutCubic easing, then hides it.
        _trail.transform.position = from;
        _trail.SetActive(true);
        _trail.transform.DOMove(_energyCoreIcon.transform.position, 0.7f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                _trail.SetActive(false);
            });
    }

    protected override void OnClose()
    {
        base.OnClose();
        // The current tab is closed after the base close logic runs.
        TabHelper.CloseCurrentTab();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
