/*
 * Drives a full-screen rank dialog with three tabs: universe, galaxy and league ranks. Each tab
 * has its own ListView, and one LoopListView is pointed at whichever tab is current. OnShow
 * reloads WorldRankInfo, fills page 1 of every tab, then selects tab 0 and opens movement. OnTop
 * and OnBottom are registered as the LoopListView's AddPrevious and AddAfter hooks; they fetch the
 * page before or after the loaded ones and pass it to RefreshList, while _tabMinPage and
 * _tabMaxPage track the loaded page window per tab. The ITabViewer members let TabViewHelper show
 * and hide the tab panels and button sprites, and OnClose clears the lists and resets paging.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

internal class _D_Rank : Dialog, ITabViewer
{
    private ListView _universeList;
    private ListView _galaxyList;
    private ListView _leagueList;
    /// <summary>
    /// Scroll areas by tab index; RefreshList moves the bottom offset of entry 1 to make room for
    /// the player's own base rows.
    /// </summary>
    private RectTransform[] _listScrollRect;

    /// <summary>
    /// Rows for the player's own entry: one for tab 0, and four slots for tab 1 (base rank index 0
    /// to 3), each shown or hidden by RefreshList.
    /// </summary>
    private _UniverseRankListItem _worldMyInfoItem;
    private _UniverseRankListItem[] _localMyInfoItems;
    /// <summary>
    /// Row height in pixels, used both as the list's default offset and as the step by which the
    /// galaxy list's bottom moves for each extra base row.
    /// </summary>
    private readonly int _rankItemHeight = 78;

    private UnityEngine.UI.Button[] _tabBtns;
    private TabViewBase[] _tabs;
    private TabViewHelper _tabHelper;

    /// <summary>
    /// Shared by all three tabs; SwitchTab repoints it at the current tab's ListView, so page loads
    /// land in the list of _tabIndex.
    /// </summary>
    private LoopListView _showList;
    private int _tabIndex;
    /// <summary>
    /// Per tab, the first and last page currently loaded; both start at 1 and are reset to 1 in
    /// OnClose.
    /// </summary>
    private List<int> _tabMinPage;
    private List<int> _tabMaxPage;
    /// <summary>
    /// Index 0 is the selected tab sprite, index 1 the unselected one.
    /// </summary>
    private UnityEngine.Sprite[] _btnSprite;
    /// <summary>
    /// Bottom offset of the galaxy scroll area before any shift; zero means it has not been read
    /// yet.
    /// </summary>
    private int _galaxyListOriginBottom;

    private WorldRankInfo WorldRank => MainContext.GetModule<WorldRankInfo>();

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _listScrollRect = new RectTransform[3]
        {
            cuh.Get<RectTransform>("ScrollView_1"),
            cuh.Get<RectTransform>("ScrollView_2"),
            cuh.Get<RectTransform>("ScrollView_3")
        };
        _tabBtns = new UnityEngine.UI.Button[]
        {
            cuh.Button("Btn_Tab1"),
            cuh.Button("Btn_Tab2"),
            cuh.Button("Btn_Tab3")
        };
        _tabs = new TabViewBase[]
        {
            cuh.GetGO("Tab_01").AddBehaviour<TabViewBase>(),
            cuh.GetGO("Tab_02").AddBehaviour<TabViewBase>(),
            cuh.GetGO("Tab_03").AddBehaviour<TabViewBase>(),
        };
        _btnSprite = new[]
        {
            JDResources.Load<Sprite>("Button/btn_12"),
            JDResources.Load<Sprite>("Button/btn_13")
        };
        // Both kinds of my-info row get their component and OnCreate here, before any Refresh can
        // reach them; base rows start hidden until RefreshList finds a rank for that slot.
        _worldMyInfoItem = transform.Find("Tab_01/UserInf").gameObject.AddBehaviour<_UniverseRankListItem>();
        _worldMyInfoItem.OnCreate();

        _localMyInfoItems = new _UniverseRankListItem[4];
        for (int i = 0, len = _localMyInfoItems.Length; i < len; i++)
        {
            _localMyInfoItems[i] = transform.Find("Tab_02/UserInf/Base" + (i + 1)).gameObject.AddBehaviour<_UniverseRankListItem>();
            var temp = _localMyInfoItems[i];
            temp.gameObject.SetActive(false);
            temp.OnCreate();
        }
    }

    protected override void OnCreate()
    {
        _tabHelper = new TabViewHelper(this);
        for (int i = 0; i < 3; i++)
        {
            // A copy per pass is needed because the lambda would otherwise capture the single loop
            // variable, and every button would switch to tab 3.
            int tab = i;
            TabUnselected(tab);
            _tabBtns[i].onClick.AddListener(() => { SwitchTab(tab); });
        }

        this.helpType = HelpType.WorldRank;
        _tabMinPage = new List<int>() { 1, 1, 1 };
        _tabMaxPage = new List<int>() { 1, 1, 1 };
        _showList = new LoopListView(this);
        _showList.MinBorderDistance = 20;
        // Sets the row limit to ShowPageCount pages, e.g. 20 per page and 3 pages give 60,
        // matching the page window kept in _tabMinPage and _tabMaxPage.
        _showList.MaxAddedListNum = WorldRank.CountPerPage * WorldRank.ShowPageCount;
        // OnTop loads the page before the first loaded one, OnBottom the page after the last.
        _showList.AddPrevious = OnTop;
        _showList.AddAfter = OnBottom;

        _leagueList = _showList.ListViewStart<_LeagueRankListItem>(_listScrollRect[2]);
        _galaxyList = _showList.ListViewStart<_UniverseRankListItem>(_listScrollRect[1]);
        _universeList = _showList.ListViewStart<_UniverseRankListItem>(_listScrollRect[0]);
        // Movement stays switched off until OnShow has loaded data and selected tab 0.
        _showList.CloseMoveSwitch();
        _showList.SetDefaultOffset(_rankItemHeight, true);
    }

    public void Refresh(Action callback)
    {
        // Once the module has data, page 1 of each tab is rebuilt in turn; each RefreshList call
        // first switches the shared list to that tab, which is why a scroll reset follows each
        // call. The dialog is left on the league tab here, and OnShow switches back to tab 0 in
        // its callback.
        WorldRank.Refresh(() =>
        {
            RefreshList(1, 0);
            _showList.ListView.ScrollRect.normalizedPosition = Vector2.up;
            RefreshList(1, 1);
            _showList.ListView.ScrollRect.normalizedPosition = Vector2.up;
            RefreshList(1, 2);
            _showList.ListView.ScrollRect.normalizedPosition = Vector2.up;

            // The league tab button is visible only while LeagueInfo reports membership.
            _tabBtns[2].gameObject.SetActive(Singleton<LeagueInfo>.Instance.IsInLeague());
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Adds one page of rows for a tab and returns how many rows were added. A tabIndex of -1 means
    /// the current tab; any other tab is switched to first so its rows go into its own list.
    /// addToBottom true appends rows by ascending rank; false is the prepend path used by OnTop.
    /// </summary>
    public int RefreshList(int page, int tabIndex = -1, bool addToBottom = true)
    {
        if (tabIndex < 0)
        {
            tabIndex = _tabIndex;
        }

        if (tabIndex != _tabIndex)
        {
            SwitchTab(tabIndex);
        }

        P_BaseRankList rank;
        switch (tabIndex)
        {
            case 0:
                rank = WorldRank.UniverseRankList;
                break;
            case 1:
                rank = WorldRank.GalaxyRankList;
                break;
            case 2:
                rank = WorldRank.LeagueRankList;
                break;
            default:
                // Any index outside 0 to 2 throws before a list is touched.
                throw new AccessViolationException("can't find this tab index = " + tabIndex);
        }

        // Tabs 0 and 1 hold P_WorldRank rows; tab 2 falls through to the league rows below.
        if (tabIndex < 2)
        {
            List<P_WorldRank> pageList;
            if (addToBottom)
            {
                pageList = rank.GetPageList(page).OrderBy(item => item.rank).ToList();
            }
            else
            {
                // On the prepend path rows are taken in descending rank, the reverse of the append
                // path. The row count of the last loaded page (_tabMaxPage) decides whether the
                // whole requested page or only its first listCount rows are used.
                int listCount = rank.GetPageList(_tabMaxPage[tabIndex]).Count;
                if (listCount == WorldRank.CountPerPage)
                {
                    pageList = rank.GetPageList(page).OrderByDescending(item => item.rank).ToList();
                }
                else
                {
                    pageList = rank.GetPageList(page).GetRange(0, listCount).OrderByDescending(item => item.rank)
                        .ToList();
                }
            }

            for (int i = 0; i < pageList.Count; i++)
            {
                var item = pageList[i];
                var listItem = _showList.AddNewLine<_UniverseRankListItem>(addToBottom);
                listItem.Refresh(item, tabIndex);
            }

            _showList.AddDeleteLineEnd(null);
            switch (tabIndex)
            {
                case 0:
                    // Tab 0 shows one my-rank row, taken from the list's my_rank.
                    _worldMyInfoItem.Refresh(rank.my_rank, tabIndex);
                    break;

                case 1:
                    // Each of the four base slots shows the base rank at that index, or is hidden
                    // when there is none; bases counts the shown ones.
                    var myBasesRank = rank.my_all_base_pos_rank;
                    int bases = 0;
                    for (int i = 0, len = _localMyInfoItems.Length; i < len; i++)
                    {
                        _UniverseRankListItem temp = _localMyInfoItems[i];
                        var item = myBasesRank.GetBaseRank(i);
                        if (item == null)
                        {
                            temp.gameObject.SetActive(false);
                        }
                        else
                        {
                            temp.gameObject.SetActive(true);
                            temp.Refresh(item, tabIndex);
                            bases++;
                        }
                    }

                    // The galaxy area's bottom rises one row height for each shown base past the
                    // first. With 3 bases it sits 2 × 78 = 156 above the original bottom; with 1
                    // base it stays at the original.
                    _listScrollRect[1].offsetMin = new Vector2(_listScrollRect[1].offsetMin.x,
                        _galaxyListOriginBottom + (bases - 1) * _rankItemHeight);
                    break;
            }

            // Number of rows added for tabs 0 and 1.
            return pageList.Count;
        }

        // The league path mirrors the one above with P_SimpleLeagueInfo rows and no my-info rows.
        List<P_SimpleLeagueInfo> pageLeagueList;
        if (addToBottom)
        {
            pageLeagueList = rank.GetLeaguePageList(page).OrderBy(item => item.rank).ToList();
        }
        else
        {
            int listCount = rank.GetLeaguePageList(_tabMaxPage[tabIndex]).Count;
            if (listCount == WorldRank.CountPerPage)
            {
                // League rows are ordered by rank here, as on the append path.
                pageLeagueList = rank.GetLeaguePageList(page).OrderByDescending(item => item.rank).ToList();
            }
            else
            {
                pageLeagueList = rank.GetLeaguePageList(page).GetRange(0, listCount)
                    .OrderByDescending(item => item.rank).ToList();
            }
        }

        for (int i = 0; i < pageLeagueList.Count; i++)
        {
            var item = pageLeagueList[i];
            var listItem = _showList.AddNewLine<_LeagueRankListItem>(addToBottom);
            listItem.Refresh(item);
        }

        _showList.AddDeleteLineEnd(null);
        return pageLeagueList.Count;
    }

    public void OnShow()
    {
        // Read on the first show, before RefreshList shifts it, so later shifts start from the
        // unshifted bottom.
        if (_galaxyListOriginBottom == 0)
        {
            _galaxyListOriginBottom = (int)_listScrollRect[1].offsetMin.y;
        }

        Refresh(() =>
        {
            // Tab 0 is selected and movement opened only after all three tabs have been filled.
            SwitchTab(0);
            _showList.OpenMoveSwitch();
        });
    }

    /// <summary>
    /// Loads the page after the last loaded one for the current tab. Movement is closed during the
    /// request and reopened here only when no data came back. On success the page is appended, and
    /// once the window spans more than ShowPageCount pages the first page moves up. With
    /// ShowPageCount 3, first 1 and last 3, loading page 4 gives 1 + 3 &lt;= 4, so first becomes 4
    /// − 3 + 1 = 2.
    /// </summary>
    public void OnBottom()
    {
        if (_tabIndex == 0)
        {
            _showList.CloseMoveSwitch();
            WorldRank.GetUniverseRank(_tabMaxPage[_tabIndex] + 1, (gotData) =>
            {
                if (gotData)
                {
                    // The last page advances only after data arrived, so a failed request leaves
                    // the window unchanged.
                    var page = ++_tabMaxPage[_tabIndex];
                    RefreshList(page, -1, true);
                    if (_tabMinPage[_tabIndex] + WorldRank.ShowPageCount <= _tabMaxPage[_tabIndex])
                    {
                        _tabMinPage[_tabIndex] = _tabMaxPage[_tabIndex] - WorldRank.ShowPageCount + 1;
                    }
                }
                else
                {
                    _showList.OpenMoveSwitch();
                }
            });
        }
        else if (_tabIndex == 1)
        {
            // Same steps as tab 0, using the galaxy request.
            _showList.CloseMoveSwitch();
            WorldRank.GetGalaxyRank(_tabMaxPage[_tabIndex] + 1, (gotData) =>
            {
                if (gotData)
                {
                    var page = ++_tabMaxPage[_tabIndex];
                    RefreshList(page, -1, true);
                    if (_tabMinPage[_tabIndex] + WorldRank.ShowPageCount <= _tabMaxPage[_tabIndex])
                    {
                        _tabMinPage[_tabIndex] = _tabMaxPage[_tabIndex] - WorldRank.ShowPageCount + 1;
                    }
                }
                else
                {
                    _showList.OpenMoveSwitch();
                }
            });
        }
        else if (_tabIndex == 2)
        {
            // Same steps again, using the league request.
            _showList.CloseMoveSwitch();
            WorldRank.GetLeagueRank(_tabMaxPage[_tabIndex] + 1, (gotData) =>
            {
                if (gotData)
                {
                    var page = ++_tabMaxPage[_tabIndex];
                    RefreshList(page, -1, true);
                    if (_tabMinPage[_tabIndex] + WorldRank.ShowPageCount <= _tabMaxPage[_tabIndex])
                    {
                        _tabMinPage[_tabIndex] = _tabMaxPage[_tabIndex] - WorldRank.ShowPageCount + 1;
                    }
                }
                else
                {
                    _showList.OpenMoveSwitch();
                }
            });
        }
    }

    /// <summary>
    /// Loads the page before the first loaded one; nothing is requested when the first page is
    /// already 1. On success the rows are prepended and the last page is pulled down to keep
    /// ShowPageCount pages. With ShowPageCount 3, first 2 and last 4, loading page 1 gives 1 + 3
    /// &lt;= 4, so last becomes 1 + 3 − 1 = 3.
    /// </summary>
    public void OnTop()
    {
        if (_tabIndex == 0)
        {
            if (_tabMinPage[0] > 1)
            {
                _showList.CloseMoveSwitch();
                WorldRank.GetUniverseRank(_tabMinPage[0] - 1, (gotData) =>
                {
                    if (gotData)
                    {
                        var page = --_tabMinPage[0];
                        RefreshList(page, -1, false);
                        if (_tabMinPage[0] + WorldRank.ShowPageCount <= _tabMaxPage[0])
                        {
                            _tabMaxPage[0] = _tabMinPage[0] + WorldRank.ShowPageCount - 1;
                        }
                    }
                    else
                    {
                        _showList.OpenMoveSwitch();
                    }
                });
            }
        }
        else if (_tabIndex == 1)
        {
            // Tab 1 follows the same steps as tab 0.
            if (_tabMinPage[1] > 1)
            {
                _showList.CloseMoveSwitch();
                WorldRank.GetGalaxyRank(_tabMinPage[1] - 1, (gotData) =>
                {
                    if (gotData)
                    {
                        int page = --_tabMinPage[1];
                        RefreshList(page, -1, false);
                        if (_tabMinPage[1] + WorldRank.ShowPageCount <= _tabMaxPage[1])
                        {
                            _tabMaxPage[1] = _tabMinPage[1] + WorldRank.ShowPageCount - 1;
                        }
                    }
                    else
                    {
                        _showList.OpenMoveSwitch();
                    }
                });
            }
        }
        else if (_tabIndex == 2)
        {
            // Tab 2 follows the same steps.
            if (_tabMinPage[2] > 1)
            {
                _showList.CloseMoveSwitch();
                WorldRank.GetLeagueRank(_tabMinPage[2] - 1, (gotData) =>
                {
                    if (gotData)
                    {
                        var page = --_tabMinPage[2];
                        RefreshList(page, -1, false);
                        if (_tabMinPage[2] + WorldRank.ShowPageCount <= _tabMaxPage[2])
                        {
                            _tabMaxPage[2] = _tabMinPage[2] + WorldRank.ShowPageCount - 1;
                        }
                    }
                    else
                    {
                        _showList.OpenMoveSwitch();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Sets _tabIndex first, so RefreshList and the paging hooks read the new tab; any tab other
    /// than 0 or 1 maps to the league list.
    /// </summary>
    private void SwitchTab(int tab)
    {
        _tabIndex = tab;
        _tabHelper.SwitchTab(tab);
        ListView switchView;
        switch (tab)
        {
            case 0:
                switchView = _universeList;
                break;
            case 1:
                switchView = _galaxyList;
                break;
            default:
                switchView = _leagueList;
                break;
        }

        _showList.SetListView(switchView);
    }

    /// <summary>
    /// Tab views are the prebuilt panels from InitRef; nothing is created here.
    /// </summary>
    public ITabView CreateTabView(int tabIndex)
    {
        return _tabs[tabIndex];
    }

    /// <summary>
    /// Marks the tab button selected, then activates only the panel whose transform matches this
    /// view, hiding the other two.
    /// </summary>
    public void ShowTabView(ITabView tabView)
    {
        TabSelected(tabView.TabIndex);
        var item = tabView as TabViewBase;
        if (item != null)
        {
            var scrollView = item.transform;
            if (scrollView != null)
            {
                foreach (TabViewBase temp in _tabs)
                {
                    temp.gameObject.SetActive(temp.transform == scrollView);
                }
            }
        }
    }

    /// <summary>
    /// Unselects the tab button; the panel is hidden only when the view is a TabViewBase.
    /// </summary>
    public void CloseTabView(ITabView tabView)
    {
        TabUnselected(tabView.TabIndex);
        var item = tabView as TabViewBase;
        if (item != null)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tab ids and indices are the same numbers.
    /// </summary>
    public int TabIndexToId(int tabIndex)
    {
        return tabIndex;
    }

    public int TabIdToIndex(int tabId)
    {
        return tabId;
    }

    private void TabSelected(int tabIndex)
    {
        _tabBtns[tabIndex].GetComponent<UnityEngine.UI.Image>().sprite = _btnSprite[0];
    }

    private void TabUnselected(int tabIndex)
    {
        _tabBtns[tabIndex].GetComponent<UnityEngine.UI.Image>().sprite = _btnSprite[1];
    }

    /// <summary>
    /// Clears all three lists and the module's data, and resets every tab's page window to 1–1, so
    /// the next OnShow starts again from page 1.
    /// </summary>
    protected override void OnClose()
    {
        _universeList.Clear();
        _galaxyList.Clear();
        _leagueList.Clear();

        WorldRank.Clear();
        for (int i = 0, len = _tabMinPage.Count; i < len; i++)
        {
            _tabMinPage[i] = 1;
            _tabMaxPage[i] = 1;
        }

        _showList.CloseMoveSwitch();
    }
}
