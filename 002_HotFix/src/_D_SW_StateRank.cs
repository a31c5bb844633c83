/*
 * Shows the season's state ranking in a scrolling list that loads pages of 15 rows on demand and
 * keeps at most three pages at once. Scrolling past the bottom or the top calls OnBottom or OnTop.
 * These request the next or previous page from ServerStateList and adjust the loaded window from
 * _loadedMinPage to _loadedMaxPage. A separate row, built from the my-rank template, shows the
 * player's own state and jumps the list to that page when clicked. Clicking any row opens the
 * state detail dialog, and a state-update event reloads the list from page 1 while the dialog is
 * visible in rank-list mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_SW_StateRank : Dialog
{
    /// <summary>
    /// Live reference to the loop list's items, used by Reset to restore each row's background.
    /// </summary>
    List<ListItem> _rankList;
    // 列表所在content和模板item
    private Transform _listContent;

    private ObjectGroup _item0;

    private StateRankItem _myRank;

    private Sprite _bgDefault;
    private Sprite _bgMine;

    private Button _btnConfirm;

    private Button _btnChangeState;
    private Text _txtChangeStateDesc;
    private P_getSeasonMatchList _chosenServerState;

    private LoopListView _loopList;
    /// <summary>
    /// First and last page currently in the list; ClearPage resets both to 1.
    /// </summary>
    private int _loadedMinPage = 1;
    private int _loadedMaxPage = 1;
    /// <summary>
    /// Together with 15 rows per page (ServerStateList.FindItemsByPage), this caps the list at 3 × 15 = 45 rows.
    /// </summary>
    private readonly int _listMaxExistPage = 3;
    private readonly int _maxItemCountPerPage = 15;
    private int _rankItemHeight = 0;

    enum FunctionType
    {
        RankList,
        ChangeState,
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listContent = cuh.Get<Transform>("Content");
        _item0 = cuh.Get<ObjectGroup>("ListItemModel_default");
        _bgDefault = cuh.Get<Image>("ListItemModel_default").sprite;
        _bgMine = cuh.Get<Image>("ListItemModel_myrank").sprite;
        _item0.gameObject.SetActive(false);

        _btnConfirm = cuh.Get<Button>("_BtnConfirm");
        _btnChangeState = cuh.Get<Button>("_BtnChangeState");
        _txtChangeStateDesc = cuh.Get<Text>("_txtChangeStateDesc");

        _btnConfirm.onClick.AddListener(Close);
        _btnChangeState.onClick.AddListener(() =>
        {
        });

        // Registered once in InitRef; it reloads from page 1 only while the dialog is showing in
        // rank-list mode.
        EventCenter.Instance.UpdateStateIno.AddListener(() =>
        {
            if (IsShowing && _functionType == FunctionType.RankList)
            {
                ClearPage();
                OnShow();
            }
        });
    }

    protected override void OnCreate()
    {
        // The my-rank template serves as the player's own row and also supplies the row height
        // used as the list's default offset.
        RectTransform previewItem = cuh.Get<RectTransform>("ListItemModel_myrank");
        _rankItemHeight = (int)previewItem.rect.height;
        _myRank = previewItem.gameObject.AddBehaviour<StateRankItem>();
        _myRank.ItemModelType = typeof(StateRankItem).FullName;
        // Called directly so that the row's child components are cached before SetStateInfo uses
        // them.
        _myRank.OnCreate();
        _loopList = new LoopListView(this);
        _loopList.MinBorderDistance = 20;
        // Caps the list at 3 × 15 = 45 rows, matching the three-page window.
        _loopList.MaxAddedListNum = _listMaxExistPage * _maxItemCountPerPage;
        _loopList.AddPrevious = OnTop;
        _loopList.AddAfter = OnBottom;
        var listView = _loopList.ListViewStart<StateRankItem>(cuh.Get<Transform>("ScrollView"));
        _rankList = listView._listItems;
        _loopList.CloseMoveSwitch();
        _loopList.SetDefaultOffset(_rankItemHeight);
    }

    private FunctionType _functionType;

    // 链表下拉
    private void OnBottom()
    {
        RefreshList(_loadedMaxPage + 1);
    }

    // 链表上拉
    private void OnTop()
    {
        RefreshList(_loadedMinPage - 1, false);
    }

    /// <summary>
    /// Hides the own-rank row and gives every existing row the default background; entries that are
    /// not StateRankItem are skipped.
    /// </summary>
    public void Reset()
    {
        _txtChangeStateDesc.text = Lang.Get("当前所在服务器");
        _myRank.gameObject.SetActive(false);
        for (int i = 0; i < _rankList.Count; i++)
        {
            StateRankItem item = _rankList[i] as StateRankItem;
            if (item != null)
            {
                item.SetBG(_bgDefault);
            }
        }
    }

    public void OnShow()
    {
        Reset();
        _functionType = FunctionType.RankList;
        _btnConfirm.gameObject.SetActive(true);
        _btnChangeState.gameObject.SetActive(false);
        // Always begins by loading page 1 and appending it at the bottom.
        RefreshList(1);
    }

    protected override void OnClose()
    {
        ClearPage();
    }

    public void ClearPage()
    {
        // Besides emptying the rows and resetting the window, this asks ServerStateList to clear
        // its cached league ranks.
        _loadedMinPage = _loadedMaxPage = 1;
        _loopList.Clear();
        Singleton<ServerStateList>.Instance.ClearLeagueRankCache();
    }

    /// <summary>
    /// addToBottom picks the end of the list that rows are added to; jumpToPage clears the list
    /// first and makes page the only loaded page.
    /// </summary>
    void RefreshList(int page, bool addToBottom = true, bool jumpToPage = false)
    {
        // Scrolling is switched off for the request, and a null or empty reply switches it back on
        // below.
        _loopList.CloseMoveSwitch();
        Singleton<ServerStateList>.Instance.GetSeasonLeagueRankList(page, (data) =>
        {
            if ((data != null) && (data.Count > 0))
            {
                if (jumpToPage)
                {
                    _loopList.Clear();
                }
                if (addToBottom)
                {
                    // Ascending by rank for rows appended at the bottom.
                    data.Sort((a, b) => a.rank > b.rank ? 1 : -1);

                    if (jumpToPage)
                    {
                        _loadedMinPage = _loadedMaxPage = page;
                    }
                    else
                    {
                        if (this._loadedMaxPage < page)
                            _loadedMaxPage = page;

                        // Keeps the window at most _listMaxExistPage pages wide. Example: min 1
                        // with max 4 moves min to 2.
                        if (_loadedMaxPage - _loadedMinPage + 1 > _listMaxExistPage)
                            _loadedMinPage = this._loadedMaxPage - this._listMaxExistPage + 1;
                    }
                }
                else
                {
                    // Descending by rank for rows added at the top, so the highest rank number is
                    // added first.
                    data.Sort((a, b) => a.rank <= b.rank ? 1 : -1);

                    if (jumpToPage)
                    {
                        _loadedMinPage = _loadedMaxPage = page;
                    }
                    else
                    {
                        if (this._loadedMinPage > page)
                            _loadedMinPage = page;

                        // Same width limit from the top. Example: min 1 with max 4 moves max to 3.
                        if (_loadedMaxPage - _loadedMinPage + 1 > _listMaxExistPage)
                            _loadedMaxPage = this._loadedMinPage + this._listMaxExistPage - 1;
                    }
                }
                for (int i = 0; i < data.Count; i++)
                {
                    P_getSeasonMatchList stateInfo = data[i];
                    var item = _loopList.AddNewLine<StateRankItem>(addToBottom);
                    item.SetStateInfo(stateInfo, ClickItem);
                }
                _loopList.AddDeleteLineEnd();
                // After every non-empty page the own-rank row is refreshed from
                // ServerStateList.SelfStateRank, and it is hidden when that value is null.
                P_getSeasonMatchList selfStateRankInfo = Singleton<ServerStateList>.Instance.SelfStateRank;
                if (selfStateRankInfo == null)
                {
                    _myRank.SetVisible(false);
                }
                else
                {
                    _myRank.SetVisible(true);
                    _myRank.SetStateInfo(selfStateRankInfo, (item) =>
                    {
                        // Page of the player's own rank. Example: rank 31 gives (31 - 1) / 15 + 1 = 3,
                        // so the list jumps to page 3.
                        int p = (selfStateRankInfo.rank - 1) / _maxItemCountPerPage + 1;
                        RefreshList(p, true, true);
                    });
                }
            }
            else
            {
                _loopList.OpenMoveSwitch();
            }
        });
    }

    bool IsMyState(P_getSeasonMatchList info)
    {
        JDDebug.Dump(info, string.Format("IsMyState {0} {1}", int.Parse(User.BattleServer.index), Singleton<PlayerInfo>.Instance.Info.ustate));
        return info.group_battle_sid == Singleton<ServerStateList>.Instance.SeasonInfo.group_battle_sid
            && info.state == Singleton<PlayerInfo>.Instance.Info.ustate;
    }

    /// <summary>
    /// 点击列表项
    /// </summary>
    /// <param name="targetItem"></param>
    void ClickItem(StateRankItem targetItem)
    {
        // Passes the row's own group battle sid, so the detail dialog offers editing only for the
        // player's league within the current season's group.
        DialogManager.Show<_D_SW_StateDetailInfo>().OnShow(targetItem.serverStateInfo, targetItem.serverStateInfo.group_battle_sid);
    }
}

/// <summary>
/// One ranking row. OnCreate caches its texts, background, flag and button, and SetStateInfo fills
/// them and binds a click that passes the row itself to the callback.
/// </summary>
internal class StateRankItem : ListItem
{
    public string ItemModelType; // full name of the item class this row was made as
    string[] stateFlagParams;

    private P_getSeasonMatchList _serverStateInfo;
    private GameObject _gameObject;
    private Text _index;
    private Text _server;
    private Text _name;
    private Text _boss;

    private _StateFlag _flag;
    private Image _bg;
    private Button _button;

    public void SetBG(Sprite bg)
    {
        _bg.sprite = bg;
    }

    public void SetStateInfo(P_getSeasonMatchList info, Action<StateRankItem> callback)
    {
        _serverStateInfo = info;
        gameObject.SetActive(true);
        _name.text = info.name;
        _flag.SetUnion(info.icon);
        _index.text = info.rank.ToString();
        _boss.text = info.commander_name;
        // The zone label is a localized format string filled with the group battle sid.
        _server.text = Lang.Get("第{0}战区", info.group_battle_sid);
        _button.onClick.SetListener(() =>
        {
            callback(this);
        });
    }

    public P_getSeasonMatchList serverStateInfo
    {
        get { return _serverStateInfo; }
    }

    public override void OnCreate()
    {
        _index = transform.Find<Text>("_index", true);
        _server = transform.Find<Text>("_server", true);
        _name = transform.Find<Text>("_name", true);
        _boss = transform.Find<Text>("_boss", true);
        _bg = gameObject.GetComponent<Image>();
        _flag = new _StateFlag(transform.Find<RectTransform>("_flag", true));
        _button = gameObject.GetComponent<Button>();
    }
}
