/*
 * Hosts the full-screen mall, a tabbed dialog whose seven menu buttons each open a tab view
 * through TabViewHelper. As the ITabViewer, it supplies CreateTabView to instantiate a tab prefab
 * under MallDetail and attach the matching tab behaviour. ShowTabView and CloseTabView swap the
 * menu button's background and toggle the view object. The Id_ constants double as menu positions:
 * _listIndexToTabId maps them one to one, and RefreshRemind, RefreshTabBtns and IsInDailyRewardTab
 * use the ids directly as indices. OnShow refreshes red dots and tab visibility before switching,
 * then sets the server-war, war-shop and friend entries.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_Mall : Dialog, ITabViewer
{
    /// <summary>
    /// Tab ids. Each equals the position of its button in _menus and its entry in
    /// _listIndexToTabId, and the direct array indexing elsewhere relies on this.
    /// </summary>
    public static int Id_Shop = 0;
    public static int Id_DailyReward = 1;
    public static int Id_StateShop = 2;
    public static int Id_ActKr = 3;
    public static int Id_ServerWarShop = 4;
    public static int Id_Friend = 5;
    public static int Id_WarShop = 6;

    Transform _mallPanel;
    GameObject[] _menus;
    GameObject[] _remind;

    /// <summary>
    /// Maps a menu position to its tab id; the order is currently the identity 0 to 6.
    /// </summary>
    List<int> _listIndexToTabId;

    TabViewHelper tabHelper;

    /// <summary>
    /// Needs _menus from InitRef, and resets every menu button to its unselected background.
    /// </summary>
    void InitMenuOrder()
    {
        _listIndexToTabId = new List<int>()
        {
            Id_Shop,
            Id_DailyReward,
            Id_StateShop,
            Id_ActKr,
            Id_ServerWarShop,
            Id_Friend,
            Id_WarShop,
        };
        for (int i = 0; i < _listIndexToTabId.Count; i++)
        {
            MenuUnselected(i);
        }
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _mallPanel = cuh.Transform("MallDetail");
        _menus = new GameObject[]
        {
            cuh["Btn_Menu1"],
            cuh["Btn_Menu2"],
            cuh["Btn_Menu3"],
            cuh["Btn_Menu4"],
            cuh["Btn_Menu5"],
            cuh["Btn_Menu6"],
            cuh["Btn_Menu7"],
        };
        // Extra handles on the fifth to seventh buttons, so that OnShow can toggle their
        // visibility by feature state.
        _serverWarShopEnter = cuh["Btn_Menu5"];
        _friendEnter = cuh["Btn_Menu6"];
        _warShopEnter = cuh["Btn_Menu7"];

        // Each menu button needs a child named Remind: Find returns null otherwise, and reading
        // .gameObject would then throw.
        _remind = new GameObject[]
        {
            _menus[0].transform.Find("Remind").gameObject,
            _menus[1].transform.Find("Remind").gameObject,
            _menus[2].transform.Find("Remind").gameObject,
            _menus[3].transform.Find("Remind").gameObject,
            _menus[4].transform.Find("Remind").gameObject,
            _menus[5].transform.Find("Remind").gameObject,
            _menus[6].transform.Find("Remind").gameObject,
        };
    }

    protected override void OnCreate()
    {
        // The helper is created before the listeners because the RemainActKr handler reads its
        // CurrentTabIndex.
        tabHelper = new TabViewHelper(this);

        InitMenuOrder();

        for (int i = 0; i < _menus.Length; i++)
        {
            // Copies the loop variable so that each listener captures its own index rather than
            // the shared loop counter.
            int index = i;
            _menus[i].GetComponent<Button>().onClick.AddListener(() => OnClickTab(index));
        }

        EventCenter.Instance.UpdateDailyRewardInfo.AddListener(RefreshRemind);
        // When the ActKr state changes while that tab is open and its invest page is no longer
        // shown, the dialog falls back to the shop tab through OnShow(0, 0).
        EventCenter.Instance.RemainActKr.AddListener(() =>
        {
            RefreshRemind();
            RefreshTabBtns();
            if (tabHelper.CurrentTabIndex == Id_ActKr && !Singleton<RemainActKrInfo>.Instance.ShowInvestPage())
            {
                OnShow(0, 0);
            }
        });
        EventCenter.Instance.BuyShopItem.AddListener(RefreshRemind);
        EventCenter.Instance.UpdateVipShop.AddListener(RefreshRemind);
    }

    void OnClickTab(int tabIndex)
    {
        Game.Instance.AudioManager.PlaySoundOfNormalBtn();
        tabHelper.SwitchTab(tabIndex).OnShow();
    }

    private GameObject _serverWarShopEnter;
    private GameObject _friendEnter;
    private GameObject _warShopEnter;

    /// <summary>
    /// tabId defaults to -1, which is not in the map and so opens the shop tab. Only the shop tab
    /// receives itemId, through a cast to _MallShopTab.
    /// </summary>
    public void OnShow(int tabId = -1, int itemId = 0)
    {
        RefreshRemind();
        RefreshTabBtns();

        // Contains guards TabIdToIndex, which throws for unknown ids.
        int tabIndex = _listIndexToTabId.Contains(tabId) ? TabIdToIndex(tabId) : -1;
        if (tabIndex >= 0)
        {
            if (tabId == 0)
            {
                ((_MallShopTab)tabHelper.SwitchTab(tabIndex)).OnShow(itemId);
            }
            else
            {
                tabHelper.SwitchTab(tabIndex).OnShow();
            }
        }
        else
        {
            tabHelper.SwitchTab(0).OnShow();
        }

        // The server-war shop needs an active season and player level 90 or more, and the war shop
        // needs its open flag above zero. The friend entry is always hidden here.
        _serverWarShopEnter.SetActive(Singleton<ServerStateList>.Instance.SeasonActive && Singleton<PlayerInfo>.Instance.Info.ulevel >= 90);
        _warShopEnter.SetActive(Singleton<WarShopInfo>.Instance.ShopInfo.open > 0);
        _friendEnter.SetActive(false);
    }

    void RefreshTabBtns()
    {
        // Hides the ActKr menu button whenever its invest page is not shown.
        _menus[Id_ActKr].SetActive(Singleton<RemainActKrInfo>.Instance.ShowInvestPage());
    }

    protected override void OnClose()
    {
        tabHelper.CloseCurrentTab();
    }

    private void MenuSelected(int tabIndex)
    {
        GameObject go = _menus[tabIndex];
        Transform bg = go.transform.Find("Bg");
        Transform bg1 = go.transform.Find("SelectBg");
        bg.gameObject.SetActive(false);
        bg1.gameObject.SetActive(true);

    }

    private void MenuUnselected(int tabIndex)
    {
        GameObject go = _menus[tabIndex];
        Transform bg = go.transform.Find("Bg");
        Transform bg1 = go.transform.Find("SelectBg");
        bg.gameObject.SetActive(true);
        bg1.gameObject.SetActive(false);
    }

    /// <summary>
    /// The prefab name comes from the position: 4, 5 and 6 have fixed names, and the others use a
    /// three-digit number one above the index, so 0 gives _Mall_001 and 3 gives _Mall_004.
    /// </summary>
    public ITabView CreateTabView(int tabIndex)
    {
        string prefabName;
        switch (tabIndex)
        {
            case 4:
                prefabName = "_Mall_ServerWar";
                break;
            case 5:
                prefabName = "_Mall_Friend";
                break;
            case 6:
                prefabName = "_Mall_005";
                break;
            default:
                prefabName = string.Format("_Mall_{0:D3}", tabIndex + 1);
                break;
        }
        GameObject go = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>(prefabName), _mallPanel);
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        // Anchors sit at the parent's bottom-left with a centred pivot. Placing the centre at
        // (265, 521), about half of 532 by 1042, makes the view span that rectangle from the
        // corner.
        rectTransform.sizeDelta = new Vector2(532, 1042);
        rectTransform.anchorMax = Vector2.zero;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        rectTransform.localScale = Vector3.one;
        rectTransform.anchoredPosition = new Vector3(265f, 521f, 0f);
        go.SetActive(true);
        go.name = prefabName;

        // The behaviour is chosen by tab id and attached to the child found by the instance's
        // name; ids outside 0 to 6 fall back to the shop tab behaviour.
        switch (_listIndexToTabId[tabIndex])
        {
            case 0:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_MallShopTab>();
            case 1:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_MallDailyRewardTab>();
            case 2:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_MallStateShop>();
            case 3:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_MallActKrTab>();
            case 4:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_MallShopTab_ServerWar>();
            case 5:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_Mall_Friend>();
            case 6:
                return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_Mall_War>();
        }

        return _mallPanel.Find(prefabName).gameObject.AddBehaviour<_MallShopTab>();
    }

    public void ShowTabView(ITabView tabView)
    {
        // Selects the tab's menu button and activates its object when the view derives from
        // TabViewBase; CloseTabView does the reverse.
        MenuSelected(tabView.TabIndex);
        TabViewBase view = tabView as TabViewBase;
        if (view != null) view.gameObject.SetActive(true);
    }

    public void CloseTabView(ITabView tabView)
    {
        MenuUnselected(tabView.TabIndex);
        TabViewBase view = tabView as TabViewBase;
        if (view != null) view.gameObject.SetActive(false);
    }

    public int TabIndexToId(int tabIndex)
    {
        return _listIndexToTabId[tabIndex];
    }

    public int TabIdToIndex(int tabId)
    {
        for (int i = 0; i < _listIndexToTabId.Count; i++)
        {
            if (_listIndexToTabId[i] == tabId) return i;
        }
        throw new Exception("can't find tabIndex tabId = " + tabId);
    }

    /// <summary>
    /// Only the daily reward, ActKr, shop and state shop dots are driven here; the server-war,
    /// friend and war-shop Remind objects are not touched.
    /// </summary>
    public void RefreshRemind()
    {
        _remind[Id_DailyReward].SetActive(Singleton<DailyRewardInfo>.Instance.IsAvaliable());
        _remind[Id_ActKr].SetActive(Singleton<RemainActKrInfo>.Instance.IsRedPoint());
        _remind[Id_Shop].SetActive(Singleton<VipShopInfo>.Instance.HasFreeItem());
        _remind[Id_StateShop].SetActive(Singleton<StateHelpStopInfo>.Instance.HaveRedPointToShow());
    }

    /// <summary>
    /// Compares a tab index with a tab id, which holds because the two coincide in
    /// _listIndexToTabId.
    /// </summary>
    public bool IsInDailyRewardTab()
    {
        return tabHelper.CurrentTabIndex == Id_DailyReward;
    }
}
