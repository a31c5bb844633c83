/*
 * Dialog for choosing a battle server, which the player browses in tabs. Each fetch through
 * ServerList.Get, whether on show or on the RefreshServerList event, sorts the servers into three
 * per-tab lists. Overseas builds sort them by region group; other builds split them into
 * Recommended and All. The selected tab is rendered with servers that have a uid listed first. A
 * click may first show an account-binding warning in overseas builds. SwitchServer then closes the
 * dialog, passes the pick to the caller's callback once, and during gameplay logs out so the game
 * can reconnect to a different server.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _D_ServerList : Dialog
{
    /// <summary>
    /// Set by OnShow or, for in-game use, from User.BattleServer.
    /// </summary>
    BattleServerInfo _currentBattleServerInfo;

    /// <summary>
    /// Caller's selection callback. SwitchServer invokes it once and clears it; OnShowInGame nulls
    /// it so in-game picks go only through the logout path.
    /// </summary>
    Action<BattleServerInfo> _onClickServer;

    Button _closeBtn;

    ListView _serverList;

    Button[] _tabBtns;

    GameObject _emptyTip;

    /// <summary>
    /// True when no listed server has a non-zero uid. It is recomputed on every fetch and read by
    /// OnClickServerListItem to skip the bind warning outside gameplay.
    /// </summary>
    bool isNewAccount = false;

    /// <summary>
    /// One list per tab, indexed like _tabBtns; ShowServerList clears and refills them, and
    /// non-overseas builds fill only indices 0 and 1.
    /// </summary>
    List<List<BattleServerInfo>> lists = new List<List<BattleServerInfo>>
    {
        new List<BattleServerInfo>(),
        new List<BattleServerInfo>(),
        new List<BattleServerInfo>()
    };


    /// <summary>
    /// Compared in OnSelectTab to skip reselecting the same tab; OnClose sets it back to -1, which
    /// matches no tab index.
    /// </summary>
    int _tabIndex = -1;

    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.Delay;
        }
    }

    /// <summary>
    /// Resolves child widgets by path; each tab button's listener passes its own fixed index 0, 1
    /// or 2 to OnSelectTab.
    /// </summary>
    protected override void InitRef()
    {
        _closeBtn = transform.Find<Button>("CloseButton", true);
        _serverList = ListView.Create<ServerListItem>(transform.Find("Main/Scroll View"));
        _tabBtns = new Button[]
        {
            transform.FindButton("Main/Buttons/_btn1", true),
            transform.FindButton("Main/Buttons/_btn2", true),
            transform.FindButton("Main/Buttons/_btn3", true),
        };

        _tabBtns[0].onClick.AddListener(() =>
        {
            OnSelectTab(0);
        });

        _tabBtns[1].onClick.AddListener(() =>
        {
            OnSelectTab(1);
        });

        _tabBtns[2].onClick.AddListener(() =>
        {
            OnSelectTab(2);
        });

        _emptyTip = transform.Find("Main/tip").gameObject;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    /// <summary>
    /// While the dialog exists, the RefreshServerList event reruns the fetch; tab labels are set
    /// once here.
    /// </summary>
    protected override void OnCreate()
    {
        AddEvent(MainEventCenter.Instance.RefreshServerList, RefreshServerList);

        _closeBtn.onClick.AddListener(Close);

        InitTabButtons();
    }

    /// <summary>
    /// Overseas builds label three tabs Asia, Europe and Global; other builds show Recommended and
    /// All and hide the third button, so lists[2] is never displayed there.
    /// </summary>
    private void InitTabButtons()
    {
        if (PlatformWrap.IsOversea())
        {
            _tabBtns[0].GetComponentInChildren<Text>().text = Lang.Get("亚服");
            _tabBtns[0].gameObject.SetActive(true);
            _tabBtns[1].GetComponentInChildren<Text>().text = Lang.Get("欧服");
            _tabBtns[1].gameObject.SetActive(true);
            _tabBtns[2].GetComponentInChildren<Text>().text = Lang.Get("全球服");
            _tabBtns[2].gameObject.SetActive(true);
        }
        else
        {
            _tabBtns[0].GetComponentInChildren<Text>().text = Lang.Get("推荐");
            _tabBtns[0].gameObject.SetActive(true);
            _tabBtns[1].GetComponentInChildren<Text>().text = Lang.Get("全部");
            _tabBtns[1].gameObject.SetActive(true);
            _tabBtns[2].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Renders the tab's list first, then restyles every button: the chosen one gets the btn_345
    /// sprite and white text, the others btn_344 and a light blue text tint.
    /// </summary>
    void OnSelectTab(int index)
    {
        if (_tabIndex == index)
        {
            return;
        }

        ShowTabServerList(lists[index]);

        for (int i = 0; i < _tabBtns.Length; i++)
        {
            var btn = _tabBtns[i];
            var text = _tabBtns[i].GetComponentInChildren<Text>();
            Sprite img = null;
            if (i == index)
            {
                img = JDResources.Load<Sprite>("Button/btn_345");
                text.color = Color.white;
            }
            else
            {
                img = JDResources.Load<Sprite>("Button/btn_344");
                text.color = new Color(0.49411765f, 0.8980392f, 1f);
            }
            btn.image.sprite = img;
        }

        // A vertical normalized position of 1 scrolls the freshly built list back to its top.
        _serverList.ScrollRect.verticalNormalizedPosition = 1;
    }

    public void OnShow(BattleServerInfo curBattleServerInfo, Action<BattleServerInfo> onClick)
    {
        _currentBattleServerInfo = curBattleServerInfo;
        _onClickServer = onClick;

        RefreshServerList();
    }

    public void OnShowInGame()
    {
        _onClickServer = null;
        _currentBattleServerInfo = User.BattleServer;

        RefreshServerList();
    }

    /// <summary>
    /// The callback checks IsShowing, so a list delivered when the dialog is not showing is dropped
    /// instead of rebuilding hidden widgets.
    /// </summary>
    void RefreshServerList()
    {
        ServerList.Get(delegate (P_ServerList1 serverListInfo)
        {
            if (IsShowing)
            {
                ShowServerList(serverListInfo);
            }
        });
    }

    void ShowServerList(P_ServerList1 serverListInfo)
    {
        // Example: uids [0, 0, 0] or an empty array give true; any non-zero uid gives false.
        isNewAccount = CheckUpServerList(serverListInfo.battle_serverlist);

        // Clearing first keeps a refetch from appending duplicates to the previous fill.
        for (int i = 0; i < lists.Count; i++)
        {
            lists[i].Clear();
        }

        if (PlatformWrap.IsOversea())
        {
            //海外版新规,显示三个区的所有服务器,默认选中玩家当前所在列表
            for (int i = 0; i < serverListInfo.battle_serverlist.Length; i++)
            {
                int serverGroup = serverListInfo.battle_serverlist[i].server_group;
                // Each server goes to the tab for its server_group, and unknown groups land in tab
                // 0.
                int group = ServerGroupToIndex(serverGroup);
                lists[group].Add(serverListInfo.battle_serverlist[i]);
            }

            _emptyTip.SetActive(lists.Count == 0);

            int pGroup;
            // The player's own group arrives as a string; when it does not parse as an int, tab 0
            // is selected.
            if (int.TryParse(serverListInfo.server_group, out pGroup))
            {
                OnSelectTab(ServerGroupToIndex(pGroup));
            }
            else
            {
                OnSelectTab(0);
            }
        }
        else
        {
            //非海外版原本逻辑
            if (isNewAccount)
            {
                for (int i = 0; i < serverListInfo.battle_serverlist.Length; i++)
                {
                    BattleServerInfo info = serverListInfo.battle_serverlist[i];
                    // New account: Recommended gets servers whose state equals 5 plus the login
                    // server, matched by login_sid against the numeric index; All gets every
                    // server. Convert.ToInt32 throws if index is not numeric.
                    if (info.state == 5 || serverListInfo.login_sid == Convert.ToInt32(info.index))
                    {
                        lists[0].Add(info);
                    }

                    lists[1].Add(info);
                }
            }
            else
            {
                for (int i = 0; i < serverListInfo.battle_serverlist.Length; i++)
                {
                    BattleServerInfo info = serverListInfo.battle_serverlist[i];
                    // Existing account: Recommended gets servers where uid is above zero plus the
                    // login server; All still gets every server.
                    if (info.uid > 0 || serverListInfo.login_sid == Convert.ToInt32(info.index))
                    {
                        lists[0].Add(info);
                    }

                    lists[1].Add(info);
                }
            }

            OnSelectTab(0);
        }
    }


    /// <summary>
    /// Returns true for an empty array; the first non-zero uid returns false immediately.
    /// </summary>
    bool CheckUpServerList(BattleServerInfo[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].uid != 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 服务器分组 1-亚洲 2-欧洲 3-全球 转换成列表Index 0-亚洲 1-欧洲 2-全球
    /// </summary>
    int ServerGroupToIndex(int serverGroup)
    {
        // Example: group 2 gives index 1, while group 0 or 4 fall to the default and give 0.
        switch(serverGroup)
        {
            case 1: return 0;
            case 2: return 1;
            case 3: return 2;
            default: return 0;
        }
    }

    /// <summary>
    /// Rebuilds the view from a reversed copy in two passes: first servers with a non-zero uid,
    /// then the rest, each keeping reversed order. Example: [A(uid 0), B(uid 3), C(uid 0)] reverses
    /// to [C, B, A] and displays B, C, A.
    /// </summary>
    void ShowTabServerList(List<BattleServerInfo> serverInfos)
    {
        _serverList.Clear();

        var sortlist = SortServerList(serverInfos);

        int len = sortlist.Length;
        for (int j = 0; j < len; j++)
        {
            BattleServerInfo info = sortlist[j];
            if (info.uid != 0)
            {
                _serverList.AddItem<ServerListItem>().Refresh(cuh, info, OnClickServerListItem);
            }
        }

        for (int j = 0; j < len; j++)
        {
            BattleServerInfo info = sortlist[j];
            if (info.uid == 0)
            {
                _serverList.AddItem<ServerListItem>().Refresh(cuh, info, OnClickServerListItem);
            }
        }

        // The empty tip follows the selected tab's list, so it is decided here, after
        // ShowServerList's own toggle.
        _emptyTip.gameObject.SetActive(serverInfos.Count == 0);
    }

    /// <summary>
    /// Builds a new array in reverse order and leaves the input list untouched; an empty list
    /// yields an empty array.
    /// </summary>
    BattleServerInfo[] SortServerList(List<BattleServerInfo> list)
    {
        BattleServerInfo[] reversed = new BattleServerInfo[list.Count];
        int i = 0;
        for (int j = list.Count - 1; j >= 0; j--)
        {
            reversed[i] = list[j];

            i++;
        }
        return reversed;
    }


    /// <summary>
    /// Non-overseas builds switch at once. Overseas builds outside gameplay switch at once for new
    /// accounts or players with a login channel; otherwise a yes/no warning suggests binding first,
    /// and only Continue switches. During gameplay the warning's No button also opens the account
    /// dialog.
    /// </summary>
    public void OnClickServerListItem(BattleServerInfo battleServerInfo)
    {
        if (!PlatformWrap.IsOversea())
        {
            SwitchServer(battleServerInfo);
            return;
        }

        if (Game.Instance.CurrentGameState != GameState.Play)
        {
            if (isNewAccount)
            {
                SwitchServer(battleServerInfo);
                return;
            }

            if (String.IsNullOrEmpty(User.login_channel))
            {
                var bindAlert = Alert.YesNo(Lang.Get("强烈建议您在切换服务器前先绑定当前角色，以避免角色丢失"));
                bindAlert.SetYesButonText(Lang.Get("继续"));
                bindAlert.SetYesCallback(delegate ()
                {
                    bindAlert.Close();
                    SwitchServer(battleServerInfo);
                });
            }
            else
            {
                SwitchServer(battleServerInfo);
            }

            return;
        }

        if (String.IsNullOrEmpty(User.login_channel))
        {
            var bindAlert = Alert.YesNo(Lang.Get("强烈建议您在切换服务器前先绑定当前角色，以避免角色丢失"));
            bindAlert.SetYesButonText(Lang.Get("继续"));
            bindAlert.SetNoButonText(Lang.Get("前往绑定"));
            bindAlert.SetYesCallback(delegate ()
            {
                bindAlert.Close();
                SwitchServer(battleServerInfo);
            });
            bindAlert.SetNoCallback(delegate ()
            {
                DialogManager.Show<_D_Account>().OnShow();
            });
        }
        else
        {
            SwitchServer(battleServerInfo);
        }
    }

    /// <summary>
    /// Closes first, then hands the pick to the stored callback. Only during gameplay and for a
    /// different server index does it set AutoEntryGame and ReloginServer before calling Logout;
    /// picking the current server just closes.
    /// </summary>
    void SwitchServer(BattleServerInfo battleServerInfo)
    {
        Close();

        if (_onClickServer != null)
        {
            _onClickServer(battleServerInfo);
            _onClickServer = null;
        }

        //游戏中选择的服务器列表
        if (Game.Instance.CurrentGameState == GameState.Play
            && battleServerInfo.index != User.BattleServer.index)
        {
            User.AutoEntryGame = true;
            User.ReloginServer = battleServerInfo;
            Game.Instance.Logout();
        }
    }

    protected override void OnClose()
    {
        _tabIndex = -1;
    }
}
