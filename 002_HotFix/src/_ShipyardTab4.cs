/*
 * Lists the ships at the current base in the shipyard dialog, filtered by a type tab. Awake builds
 * six tab buttons (index 0 shows all types, indices 1–5 filter by ship type), loads their sprites,
 * creates a recycling list that binds rows through RefreshIndex, and subscribes many ship and
 * resource events to redraw the current tab. Refresh checks that the dialog is shown, updates the
 * fleet counts at the bottom, and rebuilds _shipsInfo in three groups: ships in each team, then
 * mine-mother or shield ships, then idle ships, each group sorted on its own. It then passes the
 * new count to the list and shows the empty page when nothing matched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _ShipyardTab4 : TabViewBase
{
    [Tooltip("战舰列表")]
    private List<P_ShipInfo> _shipsInfo;
    /// <summary>
    /// The list reuses _ShipyardItemIdle rows and asks RefreshIndex to bind a row index to an entry
    /// of _shipsInfo, so that list must already be rebuilt when the count is passed in.
    /// </summary>
    ListReuse3<_ShipyardItemIdle> _loopList;

    [Tooltip("按钮列表")]
    private Button[] _btnList;
    [Tooltip("按钮状态图片")]
    private Sprite[] _spriteBtnState;
    [Tooltip("按钮普通图标")]
    private Sprite[] _iconNormalTabBtns;
    [Tooltip("按钮高亮图标")]
    private Sprite[] _iconHighLightTabBtns;
    [Tooltip("空闲提示")]
    private GameObject _FreePage;
    [Tooltip("解锁舰队")]
    private Text _textUnlockNum;
    [Tooltip("上阵数量")]
    private Text _textUpNum;

    [Tooltip("菜单按钮文字颜色")]
    private Color[] _colorMenu;

    /// <summary>
    /// The selected tab, which doubles as the type filter. 0 means all types, and most event
    /// handlers redraw with it.
    /// </summary>
    private int TabNum = 0;
    public static _ShipyardTab4 _instance;
    private BaseType _baseType;

    public override void Awake()
    {
        base.Awake();
        _instance = this;

        _shipsInfo = new List<P_ShipInfo>();

        // Each button's array index is its tab number and the type value SwitchTab filters by.
        _btnList = new Button[6];
        _btnList[0] = transform.FindButton("ButtonAll");
        _btnList[1] = transform.FindButton("Menu/Scroll View/Viewport/Content/Button1");
        _btnList[2] = transform.FindButton("Menu/Scroll View/Viewport/Content/Button2");
        _btnList[3] = transform.FindButton("Menu/Scroll View/Viewport/Content/Button3");
        _btnList[4] = transform.FindButton("Menu/Scroll View/Viewport/Content/Button4");
        _btnList[5] = transform.FindButton("Menu/Scroll View/Viewport/Content/Button5");

        _spriteBtnState = new Sprite[2];
        _spriteBtnState[0] = JDResources.Load<Sprite>("Button/btn_49");
        _spriteBtnState[1] = JDResources.Load<Sprite>("Button/btn_48");

        _iconNormalTabBtns = new Sprite[6];
        // The "all" tab has no type icon, so SwitchTab never sets an icon for index 0.
        _iconNormalTabBtns[0] = null;
        _iconNormalTabBtns[1] = JDResources.Load<Sprite>("ShipTypeIcons/1_0_0");
        _iconNormalTabBtns[2] = JDResources.Load<Sprite>("ShipTypeIcons/2_0_0");
        _iconNormalTabBtns[3] = JDResources.Load<Sprite>("ShipTypeIcons/3_0_0");
        _iconNormalTabBtns[4] = JDResources.Load<Sprite>("ShipTypeIcons/4_0_0");
        _iconNormalTabBtns[5] = JDResources.Load<Sprite>("ShipTypeIcons/5_0_0");

        _iconHighLightTabBtns = new Sprite[6];
        _iconHighLightTabBtns[0] = null;
        _iconHighLightTabBtns[1] = JDResources.Load<Sprite>("ShipTypeIcons/1_0_1");
        _iconHighLightTabBtns[2] = JDResources.Load<Sprite>("ShipTypeIcons/2_0_1");
        _iconHighLightTabBtns[3] = JDResources.Load<Sprite>("ShipTypeIcons/3_0_1");
        _iconHighLightTabBtns[4] = JDResources.Load<Sprite>("ShipTypeIcons/4_0_1");
        _iconHighLightTabBtns[5] = JDResources.Load<Sprite>("ShipTypeIcons/5_0_1");

        _FreePage = transform.Find("Free_page").gameObject;
        _textUnlockNum = transform.Find<Text>("ButtomText/TextTeam");
        _textUpNum = transform.Find<Text>("ButtomText/TextNum");

        _colorMenu = new Color[2];
        _colorMenu[0] = Color.white;
        _colorMenu[1] = new Color(67 / 255f, 225 / 255f, 238 / 255f);


        Transform scrollView = transform.Find("Scroll View");
        _loopList = ListReuse3<_ShipyardItemIdle>.Create(scrollView, RefreshIndex, ScrollDirectionEnum.Vertical, 15, 0.3f, new RectOffset(21, 0, 35, 20));

        for (int i = 0; i < _btnList.Length; i++)
        {
            Button btn = _btnList[i];
            // Copying i into a local gives each lambda its own tab value instead of the loop
            // variable's final value.
            int tab = i;
            btn.onClick.AddListener(() =>
            {
                SwitchTab(tab);
            });
        }


        EventCenter.Instance.ChangeFleetAtk.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.ShipLvChanged.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.ShipStarLvChanged.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.ShipEquipUpdata.AddListener((slot) =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.ShipAttributeChanged.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.ShipQuaChanged.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.UpdateResInfo.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            Refresh(TabNum);
        });
        EventCenter.Instance.SceneSwitch.AddListener((from, to) =>
        {
            // This handler calls Refresh with its default type 0, so after a scene switch the list
            // shows all types even if TabNum and the button highlight point to another tab.
            Refresh();
        });
        EventCenter.Instance.ShipReformDone.AddListener((shipId) =>
        {
            Refresh(TabNum);
        });
    }

    private void RefreshIndex(ListItem item, int index)
    {
        ((_ShipyardItemIdle)item).Refresh(_shipsInfo[index]);
    }

    private void Refresh(int type = 0)
    {
        // When the dialog is closed, the list and texts keep their previous contents.
        if (!DialogManager.IsDialogShown("_D_Shipyard"))
            return;
        int currentBasePos = _GameSceneManager.Instance.GetCurrentBasePos();
        RefreshBottomText(currentBasePos);
        RefreshShipsInfo(type, currentBasePos);

        // The count goes to the list only after _shipsInfo is rebuilt, so rows bind to the new
        // entries.
        _loopList.Refresh(_shipsInfo.Count);
        _FreePage.SetActive(_shipsInfo.Count == 0);
    }

    private void RefreshShipsInfo(int type,int fleetPos)
    {
        //当前位置的舰队信息
        _shipsInfo.Clear();
        // Teams are added in the order this call returns them, so one team's ships stay together
        // ahead of the next team's.
        List<P_ShipTeamInfo> shipTeamInfos = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(fleetPos);

        // The pooled buffer is cleared after each group so groups never mix, and it goes back to
        // the pool once the three groups are done.
        List<P_ShipInfo> shipBuffer = ListPool<P_ShipInfo>.Get();

        //主力舰队中的战舰
        for (int i = 0; i < shipTeamInfos.Count; i++)
        {
            int teamId = shipTeamInfos[i].team_id;
            // Type 0 lets every ship through; any other value keeps only ships of that type.
            Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(teamId, shipBuffer, (ship => (type == 0 || ship.type == type)));

            if (shipBuffer.Count > 0)
            {
                // Sorting each group separately keeps the group order (teams, then mine or shield
                // ships, then idle ships) while ordering ships inside a group.
                shipBuffer.Sort(ShipSortCompare);
                _shipsInfo.AddRange(shipBuffer);
                shipBuffer.Clear();
            }
        }

        //矿母战舰或护盾战舰
        Singleton<ShipYardInfo>.Instance.FillMineOrShieldShipsFromPos(fleetPos, shipBuffer, (ship => (type == 0 || ship.type == type)));
        if (shipBuffer.Count > 0)
        {
            shipBuffer.Sort(ShipSortCompare);
            _shipsInfo.AddRange(shipBuffer);
            shipBuffer.Clear();
        }

        //空闲战舰
        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromPos(fleetPos, shipBuffer, (ship => (type == 0 || ship.type == type)));
        if (shipBuffer.Count > 0)
        {
            shipBuffer.Sort(ShipSortCompare);
            _shipsInfo.AddRange(shipBuffer);
            shipBuffer.Clear();
        }

        ListPool<P_ShipInfo>.Release(shipBuffer);

    }

    private void RefreshBottomText(int fleetPos)
    {
        _baseType = _GameSceneManager.Instance.GetCurrentBaseType();

        int unlockNum = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(_baseType);
        _textUnlockNum.text = string.Format(Lang.Get("已解锁舰队数量：{0}"),unlockNum);

        // Capacity is slots per fleet times unlocked fleets; for example, 5 slots and 3 fleets
        // give 15.
        int upNum = Singleton<ShipYardInfo>.Instance.MaxShipSlots * unlockNum;
        // The first number counts main-force ships at the given position, regardless of the
        // selected type filter.
        _textUpNum.text = string.Format(Lang.Get("当前上阵战舰数量：{0}/{1}"), Singleton<ShipYardInfo>.Instance.GetMainForceShipsByPos(fleetPos).Count, upNum);
    }

    private int ShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
        // Each comparison subtracts a from b, so the sort is descending: by team_id, then quality,
        // then configured score, then ship_id.
        if (a.team_id != b.team_id)
            return b.team_id - a.team_id;
        if (a.qua != b.qua)
            return b.qua - a.qua;
        int score1 = Cfg.Ship.GetShipScore(a.ship_id);
        int score2 = Cfg.Ship.GetShipScore(b.ship_id);
        if (score1 != score2)
            return score2 - score1;
        return b.ship_id - a.ship_id;
    }

    public void SwitchTab(int tab)
    {
        // Clicking the tab that is already selected does nothing. Before any switch TabNum is 0,
        // so the "all" tab's first redraw comes from OnShow.
        if (tab == TabNum)
        {
            return;
        }
        TabNum = tab;
        Button btn = _btnList[TabNum];
        int showType = 0;
        for (int i = 0; i < _btnList.Length; i++)
        {
            // Only the clicked button gets the first state sprite, its highlight icon and white
            // text. Every other button gets the second sprite, its normal icon and the cyan text
            // color.
            if ((UnityEngine.Object)btn == (UnityEngine.Object)_btnList[i])
            {
                showType = i;
                btn.GetComponent<Image>().sprite = _spriteBtnState[0];
                if (i != 0)
                {
                    btn.transform.Find("Image").GetComponent<Image>().sprite = _iconHighLightTabBtns[i];
                }
                btn.transform.Find("Text").GetComponent<Text>().color = _colorMenu[0];
            }
            else
            {
                _btnList[i].GetComponent<Image>().sprite = _spriteBtnState[1];
                if (i != 0)
                {
                    _btnList[i].transform.Find("Image").GetComponent<Image>().sprite = _iconNormalTabBtns[i];
                }
                _btnList[i].transform.Find("Text").GetComponent<Text>().color = _colorMenu[1];
            }
        }
        // showType equals the tab index, so the filter matches the highlighted button.
        Refresh(showType);
    }

    public override void OnShow()
    {
        // Redraws with the tab that was selected when the view was last used.
        Refresh(TabNum);
    }
}
