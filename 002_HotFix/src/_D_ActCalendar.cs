/*
 * Shows a full-screen activity dialog: a horizontally scrolling menu with two rows of activity
 * buttons, and a main area that shows one activity page at a time, where id 0 is the calendar
 * page. The menu rows are built from ActivityManager's current and future activity lists. Buttons
 * are added or refreshed by their configured row, stale ones are removed by CheckMenuItem, the
 * rows are balanced with placeholder buttons, and the shared content is stretched to the wider
 * row. Pressing a button calls SetMenuBtnFocus and then ShowActivity, which builds each page on
 * first use and caches it in _actUI, so later visits only hide and show it. The handlers
 * registered in InitEvents keep the menu in step with activity updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ids with a fixed role in the dialog: Calendar is the calendar page, reached through
/// _calendarBtn; Notice equals the literal 30000 that placeholder buttons are refreshed with.
/// </summary>
public class SpecialActId
{
    public const int Calendar = 0;
    public const int Notice = 30000;
}

/// <summary>
/// The two id-to-button maps, one per row, are the only record of real menu buttons. Placeholder
/// buttons sit in the row views but are tracked only in _listBlankMenuBtn.
/// </summary>
public class _D_ActCalendar : Dialog
{
    private Dictionary<int, _ActMenuBtn> _actMenuBtnDic1;
    private Dictionary<int, _ActMenuBtn> _actMenuBtnDic2;
    private ListView _listViewUpLine;
    private ListView _listViewDownLine;
    private ScrollRect _scrollViewMenu;
    private RectTransform _rectMenu;
    /// <summary>
    /// Holds one page per activity id for the dialog's lifetime. When another id is shown, the page
    /// is deactivated and OnClose is called, but it is not destroyed.
    /// </summary>
    private Dictionary<int, ActivityUI> _actUI = new Dictionary<int, ActivityUI>();
    private ActivityUI _curAct;

    /// <summary>
    /// -1 means no page has been shown yet, so the first ShowActivity skips closing a previous
    /// page.
    /// </summary>
    private int _curActId = -1;

    public int CurAid
    {
        get { return _curActId; }
    }

    public Button _calendarBtn;
    public GameObject _calendarTipGo;
    public GameObject _calendarFocusGo;
    private Transform _mainRoot;
    private GameObject _objBlock;
    private _Activity_Notice _actNotice;
    public Transform EffectTarget;
    private Sprite _img1;
    private Sprite _img2;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _mainRoot = transform.Find("Main");
        _objBlock = transform.Find("Block").gameObject;
        _actMenuBtnDic1 = new Dictionary<int, _ActMenuBtn>();
        _actMenuBtnDic2 = new Dictionary<int, _ActMenuBtn>();
        // Both rows live under the same scroll view content, so they scroll together horizontally.
        _listViewUpLine = ListView.Create<_ActMenuBtn>(transform.Find("Scroll View/Viewport/Menu/Line1"));
        _listViewDownLine = ListView.Create<_ActMenuBtn>(transform.Find("Scroll View/Viewport/Menu/Line2"));
        _scrollViewMenu = transform.Find<ScrollRect>("Scroll View", true);
        _rectMenu = _scrollViewMenu.content;
        _actNotice = transform.Find("Main/_Activity_Notice").gameObject.AddBehaviour<_Activity_Notice>();
        _actNotice.Hide();
        // The viewport width is read once here; JumpToActivity uses it to centre a button and to
        // clamp the scroll.
        _listViewWidth = _scrollViewMenu.GetComponent<RectTransform>().rect.width;
        EffectTarget = transform.Find("EffectTarget");
        _calendarBtn = transform.Find<Button>("BtnCalendar", true);
        _calendarTipGo = transform.Find<GameObject>("BtnCalendar/RedPoint", true);
        _calendarFocusGo = transform.Find<GameObject>("BtnCalendar/Focus", true);
        // _img1 is used for the close button on the calendar page and _img2 on every other page;
        // the swap happens at the end of ShowActivity.
        _img1 = JDResources.Load<Sprite>("Button/btn_188");
        _img2 = JDResources.Load<Sprite>("Button/btn_755");
    }

    /// <summary>
    /// Builds the menu and opens on the calendar page; the calendar button returns to it at any
    /// time.
    /// </summary>
    protected override void OnCreate()
    {
        RefreshMenuBtns();
        InitEvents();
        SetMenuBtnFocus(0);
        ShowActivity(0);
        _calendarBtn.onClick.SetListener(() =>
        {
            SetMenuBtnFocus(0);
            ShowActivity(0);
        });
    }

    private void InitEvents()
    {
        AddEvent(EventCenter.Instance.UpdateAllActivity, OnUpdateAllActivity);
        // The remind flag is ignored; only that activity's button is refreshed.
        AddEvent<int, bool>(EventCenter.Instance.RemindActivity, (aid, remind) => { RefreshMenuBtn(aid); });
        AddEvent<int>(EventCenter.Instance.UpdateActivityUI, RefreshMenuBtn);
    }

    /// <summary>
    /// Picks the row from Cfg.Act.GetDivide: 0 means the upper row and 1 means the lower row. Any
    /// other value, or an activity that fails ShowInCalendar, gets no button. With needSort the
    /// button is moved to the end of its row, so calling this in sorted order leaves the row in
    /// that order. RefreshMenuBtn passes false to update a single button in place.
    /// </summary>
    private void AddOrRefreshActBtn(ActivityInfo actInfo, bool needSort = true)
    {
        if (!actInfo.ShowInCalendar()) return;
        int aid = actInfo._aid;
        if (Cfg.Act.GetDivide(aid) == 0)
        {
            if (!_actMenuBtnDic1.ContainsKey(aid))
            {
                var newBtn = _listViewUpLine.AddItem<_ActMenuBtn>().Refresh(aid);
                _actMenuBtnDic1.Add(aid, newBtn);
                if (needSort) newBtn.transform.SetAsLastSibling();
                // The closure captures aid, so each button always reopens its own activity.
                newBtn.SetCallback(() =>
                {
                    SetMenuBtnFocus(aid);
                    ShowActivity(aid);
                });
            }
            else
            {
                var oldBtn = _actMenuBtnDic1[aid];
                if (needSort) oldBtn.transform.SetAsLastSibling();
                oldBtn.Update();
            }
        }
        else if (Cfg.Act.GetDivide(aid) == 1)
        {
            if (!_actMenuBtnDic2.ContainsKey(aid))
            {
                var newBtn = _listViewDownLine.AddItem<_ActMenuBtn>().Refresh(aid);
                _actMenuBtnDic2.Add(aid, newBtn);
                if (needSort) newBtn.transform.SetAsLastSibling();
                newBtn.SetCallback(() =>
                {
                    SetMenuBtnFocus(aid);
                    ShowActivity(aid);
                });
            }
            else
            {
                var oldBtn = _actMenuBtnDic2[aid];
                if (needSort) oldBtn.transform.SetAsLastSibling();
                oldBtn.Update();
            }
        }
    }

    // 这个列表用来记录占位用的菜单按钮, 两列的菜单项数目需要平衡时会补几个菜单按钮用来占位
    private List<_ActMenuBtn> _listBlankMenuBtn = new List<_ActMenuBtn>();

    /// <summary>
    /// Placeholder buttons are refreshed with 30000 and are kept only in _listBlankMenuBtn, so the
    /// id maps and CheckMenuItem never see them.
    /// </summary>
    private void AddBlankMenuBtn(int line)
    {
        _ActMenuBtn btn;
        if (line == 0)
        {
            btn = _listViewUpLine.AddItem<_ActMenuBtn>().Refresh(30000);
        }
        else
        {
            btn = _listViewDownLine.AddItem<_ActMenuBtn>().Refresh(30000);
        }

        _listBlankMenuBtn.Add(btn);
    }

    private void ClearBlankMenuBtn()
    {
        // The list does not record which row each placeholder went into, so each one is removed
        // from both views.
        for (int i = 0; i < _listBlankMenuBtn.Count; i++)
        {
            var btn = _listBlankMenuBtn[i];
            _listViewUpLine.RemoveItem(btn, false);
            _listViewDownLine.RemoveItem(btn, false);
        }

        _listBlankMenuBtn.Clear();
    }

    /// <summary>
    /// targetAid defaults to 0, the calendar page.
    /// </summary>
    public void OnShow(int targetAid = 0)
    {
        SetBlock(false);
        InitActivityShow(targetAid);
    }

    private void InitActivityShow(int aid)
    {
        // Stale buttons are dropped before the rebuild so they do not count toward row balancing.
        CheckMenuItem();
        RefreshMenuBtns();
        SetMenuBtnFocus(aid);
        ShowActivity(aid);
        // Scrolling to the target is deferred to the next frame through _Scheduler; JumpToActivity
        // then sets focus and shows the page again for the same id.
        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            JumpToActivity(aid);
        });
    }

    /// <summary>
    /// Shifts the menu content so that the button's x position lands at half the viewport width,
    /// clamped between viewportWidth minus contentWidth and 0. Example with a viewport of 800 and
    /// content of 2000: a button at x=1200 gives -1200+400 = -800, which is kept; a button at x=100
    /// gives 300, which is clamped to 0.
    /// </summary>
    public void JumpToActivity(int aid)
    {
        // The scroll is reset first, so an id without a button leaves the menu at its start.
        _scrollViewMenu.horizontalNormalizedPosition = 0;
        _ActMenuBtn targetMenuBtn = null;
        if (_actMenuBtnDic1.ContainsKey(aid))
        {
            targetMenuBtn = _actMenuBtnDic1[aid];
            float contentWidth = _listViewUpLine.ScrollRect.content.rect.width;
            RectTransform scrollRT = _scrollViewMenu.content;
            float itemX = -targetMenuBtn.transform.localPosition.x + _listViewWidth / 2;
            itemX = itemX > 0 ? 0 : itemX;
            itemX = itemX < _listViewWidth - contentWidth ? _listViewWidth - contentWidth : itemX;
            scrollRT.localPosition = new Vector3(itemX, scrollRT.localPosition.y);
        }
        else if (_actMenuBtnDic2.ContainsKey(aid))
        {
            targetMenuBtn = _actMenuBtnDic2[aid];
            float contentWidth = _listViewUpLine.ScrollRect.content.rect.width;
            RectTransform scrollRT = _scrollViewMenu.content;
            float itemX = -targetMenuBtn.transform.localPosition.x + _listViewWidth / 2;
            itemX = itemX > 0 ? 0 : itemX;
            itemX = itemX < _listViewWidth - contentWidth ? _listViewWidth - contentWidth : itemX;
            scrollRT.localPosition = new Vector3(itemX, scrollRT.localPosition.y);
        }

        // For a non-zero id with no button, only the scroll reset happens; id 0 still opens the
        // calendar page.
        if (targetMenuBtn == null && aid != 0) return;
        SetMenuBtnFocus(aid);
        ShowActivity(aid);
    }

    public void ShowActivity(int actId)
    {
        // Ids without a button are ignored, except 0. Even then the close-button sprite below is
        // still set from _curActId.
        if (_actMenuBtnDic1.ContainsKey(actId) || _actMenuBtnDic2.ContainsKey(actId) || actId == 0)
        {
            _actNotice.Hide();
            // The previous page is hidden and OnClose is called before the switch, so only one
            // page is active at a time.
            if (_curActId >= 0 && _actUI.ContainsKey(_curActId))
            {
                _actUI[_curActId].gameObject.SetActive(false);
                _actUI[_curActId].OnClose();
            }

            _curActId = actId;
            // An activity outside its run time that passes IsNoticeNormal shows the shared
            // _actNotice panel instead of its own page. The previous page has already been hidden
            // above.
            if (_curActId > 0 && !Singleton<ActivityManager>.Instance.IsActDuration(_curActId) &&
                Singleton<ActivityManager>.Instance.IsNoticeNormal(_curActId))
            {
                _actNotice.Show(_curActId);
            }
            else
            {
                // Only the first visit builds the page. The prefab path comes from the id, with
                // ranked ids sharing one prefab.
                if (!_actUI.ContainsKey(_curActId))
                {
                    GameObject prefab;
                    if (_curActId == 0)
                        prefab = JDResources.Load<GameObject>("Activity/_D_CalendarTab");
                    else if (_curActId >= 2020 && _curActId <= 2028) //西幻跨服排行榜活动
                        prefab = JDResources.Load<GameObject>("Activity/_Activity_Rank_01");
                    else if (_curActId == 2029 || _curActId == 2050) //积分赛跨服排行版
                        prefab = JDResources.Load<GameObject>("Activity/_Activity_Rank_01");
                    else
                        prefab = JDResources.Load<GameObject>(string.Format("Activity/_Activity_{0}_01", _curActId));

                    // A missing prefab leaves no cache entry, so the next visit tries to load it
                    // again and no page is shown meanwhile.
                    if (prefab != null)
                    {
                        RectTransform rt = Instantiate(prefab, _mainRoot).GetComponent<RectTransform>();
                        rt.localPosition = Vector3.zero;
                        Type actUIType;
                        // If ActivityManager returns a class name, the component type is
                        // _{name}_UI; otherwise it is _Activity_{id}_UI. For example, id 1005 with
                        // no class name loads Activity/_Activity_1005_01 and adds
                        // _Activity_1005_UI.
                        var className = ActivityManager.GetClassName(_curActId);
                        if (!string.IsNullOrEmpty(className))
                        {
                            actUIType = Type.GetType(string.Format("_{0}_UI", className));
                            _curAct = (ActivityUI) rt.gameObject.AddBehaviour(actUIType);
                            _curAct.SetAid(_curActId);
                            if (actUIType == null)
                                throw new Exception(string.Format("can't find type named _Activity_{0}_UI", className));
                        }
                        else
                        {
                            actUIType = Type.GetType(string.Format("_Activity_{0}_UI", _curActId));
                            if (actUIType == null)
                                throw new Exception(string.Format("can't find type named _Activity_{0}_UI", _curActId));
                            _curAct = (ActivityUI) rt.gameObject.AddBehaviour(actUIType);
                            _curAct.SetAid(_curActId);
                        }
                        
                        // OnCreate runs once per id, on first build; OnShow below runs on every
                        // visit.
                        _actUI.Add(_curActId, _curAct);
                        _curAct.OnCreate();
                    }
                }

                // Shows the cached page; an id whose prefab failed to load shows no page.
                if (_actUI.ContainsKey(_curActId))
                {
                    _curAct = _actUI[_curActId];
                    _curAct.gameObject.SetActive(true);
                    _curAct.OnShow();
                }

                var info = Singleton<ActivityManager>.Instance.GetActivityInfo(actId);
                // Only activities that need a daily remind trigger the server call in
                // RefreshDailyRemind.
                if (info != null && info.NeedDailyRemind())
                    RefreshDailyRemind(info);
            }
        }

        if (_curActId == 0)
            BtnClose.GetComponent<Image>().sprite = _img1;
        else
            BtnClose.GetComponent<Image>().sprite = _img2;
    }

    /// <summary>
    /// The request is sent only while IsDailyRemind is set. If the first element of the reply is 0
    /// the flag stays set, any other value clears it, and RemindMark runs in both cases.
    /// </summary>
    public void RefreshDailyRemind(ActivityInfo actInfo)
    {
        if (!actInfo.IsDailyRemind) return;
        var aid = actInfo._aid;
        Rpc.SendWithTouchBlocking("enterAct", Json.ToJsonString(new object[]
        {
            aid
        }), data =>
        {
            actInfo.IsDailyRemind = (int) data[0] == 0;
            actInfo.RemindMark();
        });
    }

    /// <summary>
    /// At most one button ends up focused, or the calendar focus for 0; an id with no button clears
    /// all focus.
    /// </summary>
    public void SetMenuBtnFocus(int aid)
    {
        foreach (var keyValuePair in _actMenuBtnDic1)
            keyValuePair.Value.SetFocus(keyValuePair.Key == aid);
        foreach (var keyValuePair in _actMenuBtnDic2)
            keyValuePair.Value.SetFocus(keyValuePair.Key == aid);
        _calendarFocusGo.SetActive(aid == 0);
    }

    /// <summary>
    /// Current activities are sorted by Cfg.Act.CompareOrder and placed first, then future
    /// activities are appended in the order they are returned, each moved to the end of its row.
    /// This does not remove stale buttons, so callers run CheckMenuItem first when ids may have
    /// disappeared.
    /// </summary>
    public void RefreshMenuBtns()
    {
        var activityList = Singleton<ActivityManager>.Instance.GetActivityList();
        activityList.Sort((a, b) => Cfg.Act.CompareOrder(a._aid, b._aid));
        var calendarActInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(SpecialActId.Calendar);
        // The calendar red point shows only when a calendar activity exists and is available.
        _calendarTipGo.SetActive(calendarActInfo != null && calendarActInfo.IsAvaliable());
        for (int i = 0; i < activityList.Count; i++)
        {
            var activityInfo = activityList[i];
            AddOrRefreshActBtn(activityInfo);
        }

        List<ActivityInfo> activityList3 = Singleton<ActivityManager>.Instance.GetFutureActivityList();
        for (int k = 0; k < activityList3.Count; k++)
        {
            var activityInfo = activityList3[k];
            AddOrRefreshActBtn(activityInfo);
        }

        ReAllotMenuBtn();
        RefreshMenuContentSize();
    }

    /// <summary>
    /// Handles three cases. If the id is not a current activity, the menu is rebuilt; stale buttons
    /// are purged first if it is not a future activity either, and the view falls back to the
    /// calendar if that page was open. If it already has a button, only that button is refreshed
    /// without reordering and the rows are rebalanced. Otherwise the menu is fully rebuilt to add
    /// its button.
    /// </summary>
    public void RefreshMenuBtn(int aid)
    {
        // The calendar has no menu button to refresh.
        if (aid == SpecialActId.Calendar) return;
        var currentActInfo = Singleton<ActivityManager>.Instance.GetActivityList().FirstOrDefault(x => x._aid == aid);
        if (currentActInfo == null)
        {
            var futureAct = Singleton<ActivityManager>.Instance.GetFutureActivityList().FirstOrDefault(x => x._aid == aid);
            if (futureAct == null) CheckMenuItem();

            RefreshMenuBtns();
            if (_curActId == aid)
            {
                SetMenuBtnFocus(SpecialActId.Calendar);
                ShowActivity(SpecialActId.Calendar);
            }

            return;
        }

        if (_actMenuBtnDic1.ContainsKey(aid) || _actMenuBtnDic2.ContainsKey(aid))
        {
            AddOrRefreshActBtn(currentActInfo, false);
            ReAllotMenuBtn();
            RefreshMenuContentSize();
        }
        else
            RefreshMenuBtns();
    }

    private void OnUpdateAllActivity()
    {
        // CheckMenuItem may already switch to the calendar if the current activity's button is
        // removed, so _curActId is read after it.
        CheckMenuItem();
        RefreshMenuBtns();
        SetMenuBtnFocus(_curActId);
        ShowActivity(_curActId);
    }

    // 用于摆放两列的菜单按钮, 如果两列的按钮数目相差大于1 就需要进行平衡
    // 如果某列的数目是单数 但另一列是双数 还需要再补一个菜单按钮
    private void ReAllotMenuBtn()
    {
        // Placeholders are cleared first so the counts below include real buttons only.
        ClearBlankMenuBtn();
        var contentUp = _listViewUpLine.ScrollRect.content;
        var contentDwn = _listViewDownLine.ScrollRect.content;

        int upChildCount = GetActiveChildCount(contentUp);
        int dwnChildCount = GetActiveChildCount(contentDwn);

        // With at most three buttons in each row, each row is padded to three. Otherwise the last
        // half of the difference moves over, each appended to the other row. Example: up 9, down 4
        // gives moveNum 2, so the active children at index 7 (twice) move, leaving 7 and 6, and
        // one placeholder makes it 7 and 7.
        if (upChildCount <= 3 && dwnChildCount <= 3)
        {
            for (var i = 0; i < 3 - upChildCount; i++)
                AddBlankMenuBtn(0);
            for (var i = 0; i < 3 - dwnChildCount; i++)
                AddBlankMenuBtn(1);
        }
        else
        {
            if (upChildCount > dwnChildCount)
            {
                int moveNum = (upChildCount - dwnChildCount) / 2;
                for (int i = 0; i < moveNum; i++)
                {
                    var temp = GetActiveChild(contentUp, upChildCount - moveNum);
                    temp.SetParent(contentDwn);
                }

                // After the move the difference is 0 or 1, so a placeholder is added exactly when
                // the original difference was odd.
                if ((GetActiveChildCount(contentUp) - GetActiveChildCount(contentDwn)) % 2 > 0)
                    AddBlankMenuBtn(1);
            }
            else if (upChildCount < dwnChildCount)
            {
                int moveNum = (dwnChildCount - upChildCount) / 2;
                for (int i = 0; i < moveNum; i++)
                {
                    var temp = GetActiveChild(contentDwn, dwnChildCount - moveNum);
                    temp.SetParent(contentUp);
                }

                if ((GetActiveChildCount(contentDwn) - GetActiveChildCount(contentUp)) % 2 > 0)
                    AddBlankMenuBtn(0);
            }
        }
    }

    // 用于拉伸菜单按钮的父物体大小
    private void RefreshMenuContentSize()
    {
        // Layouts are rebuilt immediately so the widths read below include this frame's button
        // changes.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_listViewUpLine.ScrollRect.content);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_listViewDownLine.ScrollRect.content);
        float widthUp = _listViewUpLine.ScrollRect.content.rect.width;
        float widthDwn = _listViewDownLine.ScrollRect.content.rect.width;
        widthUp = widthUp > widthDwn ? widthUp : widthDwn;
        // The shared content takes the wider row's width and keeps its height.
        _rectMenu.sizeDelta = new Vector2(widthUp, _rectMenu.sizeDelta.y);
    }


    // 检查菜单里面多余的菜单按钮, 并删除 主要是处理不在活动列表中的活动菜单按钮
    private void CheckMenuItem()
    {
        List<ActivityInfo> actList = new List<ActivityInfo>();
        actList.AddRange(Singleton<ActivityManager>.Instance.GetActivityList());
        actList.AddRange(Singleton<ActivityManager>.Instance.GetFutureActivityList());

        // The keys are copied because the dictionary is modified inside the loop.
        List<int> keys1 = _actMenuBtnDic1.Keys.ToList();
        for (int i = 0; i < keys1.Count; i++)
        {
            int aid = keys1[i];
            // In the upper row, ids 0 and 30000 are never removed here.
            if (aid == 0 || aid == 30000) continue;
            if (actList.FirstOrDefault(x => x._aid == aid) == null)
            {
                var btn = _actMenuBtnDic1[aid];
                _actMenuBtnDic1.Remove(aid);
                _listViewUpLine.RemoveItem(btn, true);

                // If the removed button's page was open, the view falls back to the calendar.
                if (aid == _curActId)
                {
                    SetMenuBtnFocus(SpecialActId.Calendar);
                    ShowActivity(SpecialActId.Calendar);
                }
            }
        }

        List<int> keys2 = _actMenuBtnDic2.Keys.ToList();
        for (int i = 0; i < keys2.Count; i++)
        {
            int aid = keys2[i];
            if (actList.FirstOrDefault(x => x._aid == aid) == null)
            {
                var btn = _actMenuBtnDic2[aid];
                _actMenuBtnDic2.Remove(aid);
                _listViewDownLine.RemoveItem(btn, true);

                if (aid == _curActId)
                {
                    SetMenuBtnFocus(SpecialActId.Calendar);
                    ShowActivity(SpecialActId.Calendar);
                }
            }
        }
    }

    public void SetBlock(bool block)
    {
        _objBlock.SetActive(block);
    }

    /// <summary>
    /// Only children active in their own right are counted; inactive ones still parented here are
    /// ignored.
    /// </summary>
    private int GetActiveChildCount(Transform t)
    {
        int result = 0;
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                result++;
        return result;
    }

    /// <summary>
    /// index counts active children only; the result is null when there are not that many.
    /// </summary>
    private Transform GetActiveChild(Transform t, int index)
    {
        int result = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf)
            {
                if (result == index) return c;
                result++;
            }
        }

        return null;
    }

    float _listViewWidth;

    /// <summary>
    /// On the calendar page this closes the dialog. On any other page it asks the page's TryClose
    /// and, if that agrees, returns to the calendar instead of closing.
    /// </summary>
    public override void Close()
    {
        if (_curActId == SpecialActId.Calendar)
        {
            base.Close();
            return;
        }

        if (_curAct.TryClose())
        {
            SetMenuBtnFocus(SpecialActId.Calendar);
            ShowActivity(SpecialActId.Calendar);
        }
    }
}
