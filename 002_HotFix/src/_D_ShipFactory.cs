/*
 * Drives a full-screen tabbed shipyard dialog. Its tab buttons are rebuilt from player level, the
 * building's base type and the shop, special-ship and entrust data, and each tab's view is created
 * only when that tab is first selected. OnShow stores the building position; Refresh then rebuilds
 * the buttons through SetTabs and updates their red dots through RefreshRemind; clicking the
 * requested button makes TabBtnHelper call SwitchTab. SwitchTab maps the id to a view,
 * instantiates each prefab view once, caches it in a field and stores the id in static state that
 * the static helpers read. BtnItem is the tab button, with a label, a red dot and a countdown to
 * an end timestamp.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_ShipFactory : Dialog
{
    public int _curBuildingPos = 7;    // 记录当前是基础船厂还是死星那个商店
    public _ShipFactoryTab0 _tab0;
    GameObject _view0;
    TabBtnHelper _tabBtns;
    /// <summary>
    /// Static, so every instance shares one view set, and the per-second tick in OnCreate reads its
    /// current id.
    /// </summary>
    static TabHelper _tabViews;
    GameObject _view;
    _ShipFactoryTab1 _tab1;
    Transform _tabViewContent;
    _LuckDrawTab _tab2;
    _LuckDrawTab2 _tab4;
    _PreLuckDrawTab _tab3;
    _Mall_Entrust _tab5;

    /// <summary>
    /// These tab ids share one id space with the special-ship ids that HandleCustomShips adds as
    /// tabs. RefreshRemind treats any other id as a special ship, and SwitchTab checks
    /// GLobal.IsShip before it checks these constants.
    /// </summary>
    public const int DrawShipTabSpId1 = 1240;
    public const int DrawShipTabSpId2 = 1241;
    public const int DrawShipTabSpId = 1234;
    public const int ShipPartTabSpId = 1235;
    public const int LuckDrawTabSpId = 1236;
    public const int LuckDrawTabSpId2 = 1237;
    public const int PreLuckDrawTabSpId = 1239;
    public const int MallEntrust = 12341;

    /// <summary>
    /// Set only in SwitchTab and read by the static GetCurrentPosInDeadStar and GetCurrentSpId, so
    /// callers can query the selected tab without an instance.
    /// </summary>
    static int _currentSpId;

    protected override void InitRef()
    {
        _view0 = transform.Find("ContentPanel/ShipDetail/ShipFactory0").gameObject;
        _tabViewContent = transform.Find("ContentPanel/ShipDetail");
        _tab0 = _view0.AddBehaviour<_ShipFactoryTab0>();
        _tab0.gameObject.SetActive(true);
        RectTransform _tabBtnContent = transform.Find<RectTransform>("ContentPanel/Scroll View/Viewport/content");
        // The first child of the button content is hidden before it is handed to TabBtnHelper, so
        // it never shows as a tab.
        var child = _tabBtnContent.GetChild(0).gameObject;
        child.SetActive(false);
        _tabBtns = new TabBtnHelper(_tabBtnContent, child);
        // _tabViews is static, so this replaces the view set held by any earlier instance.
        _tabViews = new TabHelper();
        
        _view = transform.Find("ContentPanel/ShipDetail/ShipFactory").gameObject;
        // Stays hidden here; SwitchTab adds a new _ShipFactoryTab behaviour to this object for
        // each ship id selected.
        _view.SetActive(false);
    }

    public override bool IsFullScreen() { return (true); }

    protected override void OnCreate()
    {
        if (!GlobalUtils._blockHelp.Contains(27))
        {
            this.helpType = HelpType.ShipFactory;
        }

        // Resets to 7, the same value CurBuildingPos returns when no instance exists.
        _curBuildingPos = 7;

        // Like most listeners below, this always refreshes red dots but rebuilds the tabs only
        // while this dialog is topmost, so no rebuild happens beneath another dialog.
        EventCenter.Instance.ShipShopUpdate.AddListener(() =>
        {
            RefreshRemind();
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
            }
        });

        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            int lv = Singleton<PlayerInfo>.Instance.Info.ulevel;
            RefreshRemind();
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
            }
        });

        EventCenter.Instance.ShipSpecialUpdate.AddListener(() =>
        {
            RefreshRemind();
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
            }
        });

        EventCenter.Instance.ShipSpecialOneUpdate.AddListener(() =>
        {
            RefreshRemind();
        });

        EventCenter.Instance.ShipPartShopUpdate.AddListener(() =>
        {
            // _tab1 is non-null here because SwitchTab created it when the part tab was selected.
            if (IsShowing && _tabBtns.GetCurrentSpId() == ShipPartTabSpId)
            {
                _tab1.Refresh();
            }
        });

        EventCenter.Instance.LuckDrawUpdate.AddListener(() =>
        {
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
                // The view fields stay null until their tab is first selected, and each view is
                // refreshed only while its tab is still eligible under the same checks SetTabs
                // uses.
                if (_tab2 != null)
                {
                    if(Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service) != null)
                        _tabViews.RefreshTab(_tab2);
                }
                if (_tab4 != null)
                {
                    if (Singleton<LuckDrawInfo>.Instance.IsExtraEntrustOpen())
                        _tabViews.RefreshTab(_tab4);
                }
            }
        });

        EventCenter.Instance.PreLuckDrawUpdate.AddListener(() =>
        {
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
                if (_tab3 != null)
                {
                    P_PreLuckDraw preLuckDraw = Singleton<PreLuckDrawInfo>.Instance.PreLuckDraw;
                    if (preLuckDraw != null)
                    {
                        // Pushes the latest pre-draw data into the view before it is refreshed,
                        // matching what AddPreLuckDrawTab does when the view is first created.
                        _tab3.SetData(preLuckDraw);
                        _tabViews.RefreshTab(_tab3);
                    }
                }
            }
        });

        EventCenter.Instance.EntrustShopUpdate.AddListener(() =>
        {
            RefreshRemind();
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
            }
        });

        EventCenter.Instance.LuckDrawRemind.AddListener(() => { this.RefreshRemind(); });

        this.AddEvent(EventCenter.Instance.DrawShipRedPointChg, () =>
        {
            // Unlike the other handlers, this one returns at once when the dialog is not showing.
            if (!IsShowing) return;
            var top = DialogManager.GetTopDialog();
            if (top != null && top.Name == Name)
            {
                Refresh();
                RefreshRemind();
            }
        });

        TimeManager.Instance.TimePassSecond += ts =>
        {
            if (GLobal.IsShip(_tabViews.GetCurrentSpId()))
            {
                // The `as` cast yields null for non-ship views, so only ship views receive the
                // per-second tick.
                _ShipFactoryTab tab = _tabViews.GetCurrentTab(false) as _ShipFactoryTab;
                if (tab != null)
                {
                    tab.UpdateTime(ts);
                }
            }
        };

        // Subscribed last, after all view and event wiring, so every tab click goes through
        // SwitchTab.
        _tabBtns.OnTabSwitch += SwitchTab;


    }

    public static int CurBuildingPos
    {
        get
        {
            // Returns 7 when the dialog has no instance.
            var f = DialogManager.GetInstanceOfDialog<_D_ShipFactory>();
            if (f != null)
            {
                return f.GetBuildingPos();
            }
            return 7;
        }
    }

    public int GetBuildingPos()
    {
        return this._curBuildingPos;
    }

    public void OnShow(int pos, int tab = 0)
    {
        // Set before Refresh because SetTabs and RefreshRemind read GetBuildingPos to choose which
        // tabs and red dots to show.
        _curBuildingPos = pos;

        Refresh();
        // If no rebuilt button has the requested id, nothing is clicked here.
        var currTab = _tabBtns.GetTabBySpId(tab, true);
        if (currTab != null)
        {
            _tabBtns.Click(currTab);
        }

        Singleton<LuckDrawInfo>.Instance.CheckActiveAuto();
    }

    public void OnShow()
    {        
        // Reopens on the stored position with tab id 0.
        OnShow(this.GetBuildingPos(), 0);
    }

    public void Refresh()
    {
        SetTabs();
        RefreshRemind();
    }

    public override void Reshow()
    {
        base.Reshow();
        Refresh();
    }

    /// <summary>
    /// Rebuilds every button in a fixed order: build, part shop, the two extra build tabs for
    /// DeadStar, special ships, then the entrust tabs. Button order follows this add order.
    /// Example: a Normal base at level 40 with part level 0 and no entrusts gets the build tab plus
    /// that position's special-ship tabs only.
    /// </summary>
    void SetTabs()
    {
        _tabViews.ClearCurrentSpId();
        _tabBtns.Clear();
        _tabBtns.AddTab<BtnItem>(DrawShipTabSpId).Refresh(Lang.Get("造舰")).SetHideTs(true);

        var baseType = Cfg.Building.GetBaseTypeByPos(GetBuildingPos());
        if (baseType == BaseType.Normal)
        {
            // Example: level 45 shows the part shop; level 44 shows it only if the part level is
            // above 0.
            if (Singleton<PlayerInfo>.Instance.Info.ulevel >= 45 || Singleton<ShipPartShopInfo>.Instance.GetShipPartsLv() > 0)
            { 
                _tabBtns.AddTab<BtnItem>(ShipPartTabSpId).Refresh(Lang.Get("零件商店")).SetHideTs(true);
            }
        }

        if (baseType == BaseType.DeadStar)
        {
            // DrawShipTabSpId2 pairs with position 2007 and DrawShipTabSpId1 with 1007.
            // GetCurrentPosInDeadStar and RefreshRemind repeat this pairing, so all three must
            // change together.
            if (Uinfo.Instance.ShipShop.InfoByPos(2007).Count > 0)
            {
                _tabBtns.AddTab<BtnItem>(DrawShipTabSpId2).Refresh(Lang.Get("造舰·二")).SetHideTs(true);
            }

            if (Uinfo.Instance.ShipShop.InfoByPos(1007).Count > 0)
            {
                _tabBtns.AddTab<BtnItem>(DrawShipTabSpId1).Refresh(Lang.Get("造舰·三")).SetHideTs(true);
            }

            // In a DeadStar base, special ships of 2007 and 1007 are listed before those of the
            // current position.
            HandleCustomShips(2007);
            HandleCustomShips(1007);
        }

        HandleCustomShips(GetBuildingPos());

        // All entrust-related tabs appear only in a Normal base.
        if (Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service) != null && baseType == BaseType.Normal)
        {
            _tabBtns.AddTab<BtnItem>(LuckDrawTabSpId).Refresh(Lang.Get("委托")).SetHideTs(true);
        }
        if (Singleton<LuckDrawInfo>.Instance.IsExtraEntrustOpen() && baseType == BaseType.Normal)
        {
            _tabBtns.AddTab<BtnItem>(LuckDrawTabSpId2).Refresh(Lang.Get("额外委托")).SetHideTs(true);
        }
        if (Singleton<PreLuckDrawInfo>.Instance.PreLuckDraw != null && baseType == BaseType.Normal)
        {
            // This label is the pre-draw's own Name, not a Lang.Get key.
            _tabBtns.AddTab<BtnItem>(PreLuckDrawTabSpId).Refresh(Singleton<PreLuckDrawInfo>.Instance.PreLuckDraw.Name).SetHideTs(true);
        }

        if (Singleton<LuckDrawInfo>.Instance.EntrustList.Count > 0 && baseType == BaseType.Normal)
        {
            _tabBtns.AddTab<BtnItem>(MallEntrust).Refresh(Lang.Get("委托商店")).SetHideTs(true);
        }


        _tabBtns.Finish(-1);
    }

    /// <summary>
    /// Turns each special ship at the position into a tab whose id is the ship id, labelled in its
    /// quality colour, with a countdown to end_ts. The countdown is hidden once the ship is
    /// unlocked or while the player is below the level that Cfg.ShipUnlock requires; example:
    /// needLv 30 at level 25 hides it.
    /// </summary>
    private void HandleCustomShips(int buildingPos)
    {
        P_SpecialListUnlock customShipInfo = Uinfo.Instance.SpecialShip.InfoByPos(buildingPos);
        for (int i = 0; i < customShipInfo.special_ships.Count; i++)
        {
            P_SpecialUnlock temp = customShipInfo.special_ships[i];
            int shipId = temp.ship_id;
            cfg_ship_base shipBaseData = Cfg.Ship.GetShipBaseData(shipId);
            string txt = string.Format("<color={0}>{1}</color>", _ColorConfig.GetQuaColorText(shipBaseData.qua), shipBaseData.name);
            BtnItem item = _tabBtns.AddTab<BtnItem>(shipId).Refresh(txt);
            item.SetEndTs(temp.end_ts);
            bool unlockInfo = Uinfo.Instance.SpecialShip.HasUnlockedShip(temp);
            int needLv = Cfg.ShipUnlock.GetShipUnlock(temp.ship_id, temp.display_id).user_lv;
            item.SetHideTs(unlockInfo || Singleton<PlayerInfo>.Instance.Info.ulevel < needLv);
        }
    }

    /// <summary>
    /// Only when CurBuildingPos is 3007 does the selected tab change the answer. Example: with
    /// DrawShipTabSpId1 selected it returns 1007, with DrawShipTabSpId2 it returns 2007, and with
    /// any other tab it returns 3007.
    /// </summary>
    public static int GetCurrentPosInDeadStar()
    {
        if (CurBuildingPos == 3007)
        {
            if (_currentSpId == DrawShipTabSpId1)
            {
                return 1007;
            }
            if (_currentSpId == DrawShipTabSpId2)
            {
                return 2007;
            }
            return CurBuildingPos;
        }
        else
        {
            return CurBuildingPos;
        }
    }

    public static int GetCurrentSpId()
    {
        return _currentSpId;
    }

    /// <summary>
    /// Walks the current buttons. Build tabs take their red dot from ShipShop.HaveRedPoint for
    /// their position, and entrust tabs from their entrust's IsRemind. The pre-draw and
    /// entrust-shop tabs are left untouched. Every other id is looked up as a special ship of the
    /// current base type.
    /// </summary>
    void RefreshRemind()
    {
        List<TabBtnBase> tablist = _tabBtns.GetTabList();
        for (int i = 0; i < tablist.Count; i++)
        {
            int spid = tablist[i].SpId;
            if (spid == DrawShipTabSpId || spid == DrawShipTabSpId1 || spid == DrawShipTabSpId2)
            {
                // One of the three branches below always sets pos, since the enclosing test admits
                // only these three ids.
                int pos = 0;
                if (spid == DrawShipTabSpId)
                {
                    pos = GetBuildingPos();
                }
                else if (spid == DrawShipTabSpId1)
                {
                    pos = 1007;
                }
                else if (spid == DrawShipTabSpId2)
                {
                    pos = 2007;
                }
                bool isRemind = Uinfo.Instance.ShipShop.HaveRedPoint(pos);
                (tablist[i] as BtnItem).RefreshRemind(isRemind);
            }
            else
            {
                if ((tablist[i] as BtnItem).SpId == LuckDrawTabSpId)
                {
                    P_Entrust p_Entrust = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Service);
                    if (p_Entrust != null)
                    {
                        (tablist[i] as BtnItem).RefreshRemind(p_Entrust.IsRemind);
                    }
                    else
                    {
                        (tablist[i] as BtnItem).RefreshRemind(false);
                    }
                }
                else if ((tablist[i] as BtnItem).SpId == LuckDrawTabSpId2)
                {
                    P_Entrust p_Entrust = Singleton<LuckDrawInfo>.Instance.GetEntrustByType(EntrustType.Extra);
                    if (p_Entrust != null)
                    {
                        (tablist[i] as BtnItem).RefreshRemind(p_Entrust.IsRemind);
                    }
                    else
                    {
                        (tablist[i] as BtnItem).RefreshRemind(false);
                    }
                }
                else if ((tablist[i] as BtnItem).SpId == PreLuckDrawTabSpId)
                {
                }
                else if ((tablist[i] as BtnItem).SpId == MallEntrust)
                {
                    // 这里不需要红点
                }
                else
                {
                    BaseType type = Cfg.Building.GetBaseTypeByPos(GetBuildingPos());
                    P_SpecialUnlock temp = Uinfo.Instance.SpecialShip.GetInfo(tablist[i].SpId, type);
                    // When the ship is no longer listed, its tab stays but loses its dot and
                    // countdown.
                    if (temp == null)
                    {
                        (tablist[i] as BtnItem).RefreshRemind(false);
                        (tablist[i] as BtnItem).SetHideTs(true);
                        (tablist[i] as BtnItem).SetEndTs(0);
                    }
                    else
                    {
                        bool unlockInfo = Uinfo.Instance.SpecialShip.HasUnlockedShip(temp);
                        int needLv = Cfg.ShipUnlock.GetShipUnlock(temp.ship_id, temp.display_id).user_lv;
                        // Example: needLv 50 at level 50 passes, so a free draw shows the red dot
                        // and the countdown shows unless the ship is unlocked.
                        bool isEnough = Singleton<PlayerInfo>.Instance.Info.ulevel >= needLv;
                        (tablist[i] as BtnItem).RefreshRemind(temp.free_draw && isEnough);
                        (tablist[i] as BtnItem).SetHideTs(unlockInfo || !isEnough);
                        (tablist[i] as BtnItem).SetEndTs(temp.end_ts);
                    }
                }
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        _tabViews.Close();
        Uinfo.Instance.SpecialShip.RemoveUnlockedInfo();
    }

    /// <summary>
    /// Registers a view the first time an id is selected; later selections reuse it. Ship ids each
    /// get a new _ShipFactoryTab on the shared _view, the named ids load their prefab views, and
    /// any other id maps to _tab0.
    /// </summary>
    private void SwitchTab(int oldId, int newId)
    {
        if (_tabViews.GetTabBySpId(newId, true) == null)
        {
            if (GLobal.IsShip(newId))
            {
                _tabViews.AddTab(_view.AddBehaviour<_ShipFactoryTab>(), newId);
            }
            else if (newId == ShipPartTabSpId)
            {
                AddShipPart(newId);
            }
            else if (newId == LuckDrawTabSpId || newId == LuckDrawTabSpId2)
            {
                AddLuckDrawTab(newId);
            }
            else if (newId == PreLuckDrawTabSpId)
            {
                AddPreLuckDrawTab(newId);
            }
            else if (newId == MallEntrust)
            {
                AddEntrustShopTab(newId);
            }
            else
            {
                _tabViews.AddTab(_tab0, newId);
            }
        }

        // Set before ClickBySpId, so anything that reads GetCurrentSpId or GetCurrentPosInDeadStar
        // while the view activates already gets the new id.
        _currentSpId = newId;
        _tabViews.ClickBySpId(newId);

        var top = DialogManager.GetTopDialog();
        if (top != null && top.Name == Name)
        {
            // The click sound plays only while this dialog is topmost.
            AudioManager.Instace.PlaySound(AudioType.Sound, 9);
        }
    }

    void AddShipPart(int newId)
    {
        if (_tab1 == null)
        {
            // Instantiated once per dialog and reused on later rebuilds, since SetTabs clears only
            // the registrations.
            _tab1 = LoadTabGo("ShipPartTab").AddBehaviour<_ShipFactoryTab1>();
        }

        _tabViews.AddTab(_tab1, newId);
    }

    void AddLuckDrawTab(int newId)
    {
        if (newId == LuckDrawTabSpId)
        {
            if (_tab2 == null)
            {
                _tab2 = LoadTabGo("LuckDrawTab").AddBehaviour<_LuckDrawTab>();
            }
            _tabViews.AddTab(_tab2, newId);
        }
        else if (newId == LuckDrawTabSpId2)
        {
            if (_tab4 == null)
            {
                _tab4 = LoadTabGo("LuckDrawTab2").AddBehaviour<_LuckDrawTab2>();
            }
            _tabViews.AddTab(_tab4, newId);
        }
    }
    void AddPreLuckDrawTab(int newId)
    {
        if (newId == PreLuckDrawTabSpId)
        {
            if (_tab3 == null)
            {
                // Loads the same prefab as _tab2 but with a different behaviour, so each view gets
                // its own instance.
                _tab3 = LoadTabGo("LuckDrawTab").AddBehaviour<_PreLuckDrawTab>();
            }
            // Data is pushed every time the tab is registered, not only when the view is created.
            _tab3.SetData(Singleton<PreLuckDrawInfo>.Instance.PreLuckDraw);
            _tabViews.AddTab(_tab3, newId);
        }
    }
    void AddEntrustShopTab(int newId)
    {
        if (newId == MallEntrust)
        {
            if (_tab5 == null)
            {
                _tab5 = LoadTabGo("_Mall_Entrust").AddBehaviour<_Mall_Entrust>();
            }
            _tabViews.AddTab(_tab5, newId);
        }
    }

    /// <summary>
    /// Instantiates a prefab under ShipDetail at a fixed 532 by 1042 size, anchored and pivoted at
    /// top centre. The zero anchored position aligns its top edge with the parent's top.
    /// </summary>
    GameObject LoadTabGo(string name)
    {
        GameObject tabGo = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>(name), _tabViewContent);
        RectTransform rectTransform = tabGo.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(532, 1042);
        rectTransform.anchorMax = new Vector2(0.5f, 1);
        rectTransform.anchorMin = new Vector2(0.5f, 1);
        rectTransform.pivot = new Vector2(0.5f, 1);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition = Vector3.zero;
        tabGo.SetActive(true);
        return tabGo;
    }
}

/// <summary>
/// Tab button, with a label, a red dot and an optional countdown to end_ts.
/// </summary>
public class BtnItem : TabBtnBase
{
    public Button _btn;
    Text _text, _time;
    public GameObject _remind;
    int end_ts;
    bool _hideTs;

    public override void Awake()
    {
        _text = transform.Find<Text>("Text");
        _time = transform.Find<Text>("Text_time");
        _btn = transform.GetComponent<Button>();
        _remind = transform.Find("Remind").gameObject;
        // Each button updates its own countdown every second, but only while the _D_ShipFactory
        // dialog is shown.
        TimeManager.Instance.TimePassSecond += ts =>
        {
            if (DialogManager.IsDialogShown("_D_ShipFactory"))
            {
                this.UpdateTime(TimeManager.ServerTimestamp);
            }
        };
    }

    public BtnItem Refresh(string text)
    {
        _text.text = text;
        return this;
    }

    /// <summary>
    /// Switches the countdown text on, then UpdateTime may switch it off again at once if end_ts
    /// has passed or _hideTs is set.
    /// </summary>
    public void SetEndTs(int endts)
    {
        end_ts = endts;
        _time.gameObject.SetActive(true);
        this.UpdateTime(TimeManager.ServerTimestamp);
    }

    public void SetHideTs(bool hide)
    {
        _hideTs = hide;
    }

    /// <summary>
    /// UpdateTime never reactivates the text; only SetEndTs does. Example: end_ts 1000 at ts 940
    /// formats 60; at ts 1000 it shows 0; after that it hides.
    /// </summary>
    void UpdateTime(long ts)
    {
        if (end_ts < ts || _hideTs)
        {
            _time.gameObject.SetActive(false);
            return;
        }

        long delta = Mathf.Max(0, (int)(end_ts - ts));
        _time.text = GLobal.TimeFormat(delta, true, true);
    }
    public void RefreshRemind(bool remind)
    {
        _remind.SetActive(remind);
    }

    public override void Select()
    {
        transform.GetComponentInChildren<Text>().color = Color.white;
        transform.GetComponent<Button>().image.sprite = JDResources.Load<Sprite>("Button/btn_83");
    }

    public override void Unselect()
    {
        transform.GetComponentInChildren<Text>().color = new UnityEngine.Color(0x7E / 255f, 0xE5 / 255f, 0xFF / 255f);
        transform.GetComponent<Button>().image.sprite = JDResources.Load<Sprite>("Button/btn_82");
    }
}
