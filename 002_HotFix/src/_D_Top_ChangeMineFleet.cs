/*
 * Lets the player pick which ship is deployed to a mining slot. The top panel shows the slot's
 * current ship, and the list below shows idle ships that could replace it, filtered by type tab.
 * OnShow stores the slot, looks up its ship, fills the top panel and switches to tab 0. The tab
 * helper's switch event reaches OnTabSwitch, which resets the scroll and rebuilds the list through
 * SwitchTabContent and RefreshList, with TabIndex as the filter state shared with TabTypeFilter.
 * The put-off button removes the ship and closes the dialog afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ChangeMineFleet : Dialog
{
     ListView _listView;
     Text _title;
     Image      _currentShipIcon;
     Image      _currentShipIconBg;
     Image      _imgShipType;
     Text       _currentShipLvAndName;
     Text       _currentShipRobotNum;
     Text       _txtScore;
     GameObject _currentBusy;
     GameObject _currentFree;
    [SerializeField] GameObject _freePage;

    ShipTypeTabs  _shipTypeTabs;
    private Transform ItemsContent;

    private P_ShipInfo      TopShip;
    private P_ExploreShip TopMineShip;
    private int TabIndex;
    private Vector3 OriginPos;
    
    private Image _imgTeamID;
    private Text _textTeamID;

    public Button BtnPutOff;

    private Button    _closeBtn;

    protected override void InitRef()
    {
        _listView             = ListView.Create<_MineFleetSelectItem>(transform.Find("Main/Main/Busy/Main_02"));
        _title                = transform.FindText("Main/Bg/Text_Title");
        _currentShipIcon      = transform.Find<Image>("Main/TopInf_02/Icon/Icon");
        _currentShipIconBg    = transform.Find<Image>("Main/TopInf_02/Icon/Back");
        _currentShipLvAndName = transform.FindText("Main/TopInf_02/Text_Name");
        _imgShipType          = transform.Find<Image>("Main/TopInf_02/ImagesIcon/ImagesIcon");
        _currentShipRobotNum  = transform.FindText("Main/TopInf_02/Hp");
        _currentBusy          = transform.Find("Main/TopInf_02").gameObject;
        _currentFree          = transform.Find("Main/TopInf_01").gameObject;
        _freePage             = transform.Find("Main/Main/Free").gameObject;
        var content           = transform.Find<RectTransform>("Main/Main/Busy/Main_02/Viewport/Content_1");
        _txtScore             = transform.Find<JDText>("Main/TopInf_02/Icon/Text");
        // All six tabs share one content rect, so the list is cleared and rebuilt on every switch
        // instead of being kept per tab.
        _shipTypeTabs = new ShipTypeTabs(new RectTransform[] { content, content, content, content, content, content },
                                         new Button[]
                                         {
                                             transform.FindButton("Main/Menu/Scroll View/Button"),
                                             transform.FindButton("Main/Menu/Scroll View/Viewport/Content/Button01"),
                                             transform.FindButton("Main/Menu/Scroll View/Viewport/Content/Button02"),
                                             transform.FindButton("Main/Menu/Scroll View/Viewport/Content/Button03"),
                                             transform.FindButton("Main/Menu/Scroll View/Viewport/Content/Button04"),
                                             transform.FindButton("Main/Menu/Scroll View/Viewport/Content/Button05"),
                                         });
        _imgTeamID  = transform.Find<Image>("Main/TopInf_02/Image_01");
        _textTeamID = transform.Find<Text>("Main/TopInf_02/Image_01/Text");
        BtnPutOff   = transform.FindButton("Main/TopInf_02/Btn_Off");
        _closeBtn   = transform.Find<Button>("CloseButton");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _title.text      = Lang.Get("更换部署战舰");
        ItemsContent     = _listView.ScrollRect.content;
        // Captured once so that every tab switch scrolls the list back to its starting position.
        OriginPos        = ItemsContent.localPosition;
        
        _shipTypeTabs.Create(SwitchTab);
        var tabHelper = _shipTypeTabs.TabHelper;
        tabHelper.OnTabSwitch += OnTabSwitch;

        BtnPutOff.onClick.AddListener(() =>
        {
            // Both answers remove the ship. The answer only chooses the flag passed with the
            // request: 1 for yes and 0 for no. Close runs when the request completes.
            var alert = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长和雷达全部卸下？"));
            alert.SetYesCallback(() =>
            {
                Singleton<ExploreShipsInfo>.Instance.PutOffMineShip(TopMineShip, 1, Close);
                alert.Close();
            });
            alert.SetNoCallback(() =>
            {
                Singleton<ExploreShipsInfo>.Instance.PutOffMineShip(TopMineShip, 0, Close);
                alert.Close();
            });
        });

        _closeBtn.onClick.AddListener(Close);
    }

    void OnTabSwitch(int oldTab, int newTab)
    {
        // This local hides the component's own transform inside the method and refers to the list
        // content.
        var transform = ItemsContent;
        transform.gameObject.SetActive(true);
        transform.localPosition = OriginPos;
        SwitchTabContent(newTab);
        // The free page appears only when no child of the content is active after the rebuild,
        // meaning no ship qualified for this tab.
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                _freePage.SetActive(false);
                return;
            }
        }
        _freePage.SetActive(true);
    }

    public void OnShow(P_ExploreShip mineShipInfo)
    {
        JDDebug.Dump(mineShipInfo, nameof(_D_Top_ChangeMineFleet));
        TopMineShip = mineShipInfo;
        // A ship_id of 0 means the slot is empty. A null TopShip makes RefreshTop show the choose
        // prompt and makes RefreshList skip nothing.
        TopShip        = mineShipInfo.ship_id == 0 ? null : Uinfo.Instance.ShipYard.FindShip(mineShipInfo.ship_id);
        RefreshTop(TopShip);
        SwitchTab(0);
    }

    public void SwitchTab(int type)
    {
        // When the requested tab is already current, the helper is first set to allow switching
        // before SwitchTab is called, for example on a repeated OnShow that asks for tab 0 again.
        if (_shipTypeTabs.TabHelper.CurrentTabIndex == type)
        {
            _shipTypeTabs.TabHelper.SetTabCanSwitch();
        }
        _shipTypeTabs.TabHelper.SwitchTab(type)
                     .OnShow();
    }

    private void SwitchTabContent(int type)
    {
        TabIndex = type;
        RefreshList();
    }

    private void RefreshList()
    {
        _listView.Clear();
        // The list comes from a pool and goes back to it after the loop; it must not be used after
        // that release.
        List<P_ShipInfo> listFree = Singleton<ShipYardInfo>.Instance.FillIdleShipsFromPos(100, ListPool<P_ShipInfo>.Get(), TabTypeFilter);
        List<int> listTunnel = Singleton<TunnelInfo>.Instance.GetTunnelingShips();
        // Sorted by quality first, highest first, then by ship score. Two quality-4 ships scoring
        // 900 and 700 appear in that order.
        var listSortked = listFree.OrderByDescending(a => a.qua).ThenByDescending((a => Cfg.Ship.GetShipScore(a.ship_id)));
        foreach (var p in listSortked)
        {
            // The slot's current ship and any ship that is busy tunnelling are left out of the
            // candidate list.
            if (TopShip != null && p.ship_id == TopShip.ship_id)
                continue;
            if (listTunnel.Contains(p.ship_id))
                continue;
            _listView.AddItem<_MineFleetSelectItem>().Refresh(TopMineShip, p.ship_id);
        }
        ListPool<P_ShipInfo>.Release(listFree);
    }

    /// <summary>
    /// Tab 0 accepts every ship; any other tab keeps ships whose type equals the tab index, so tab
    /// 3 shows type 3.
    /// </summary>
    private bool TabTypeFilter(P_ShipInfo ship)
    {
        if (TabIndex == 0)
            return true;
        return ship.type == TabIndex;
    }

    private void RefreshTop(P_ShipInfo shipInfo)
    {
        if (shipInfo == null)
        {
            _currentBusy.SetActive(false);
            _currentFree.SetActive(true);
            _currentFree.GetComponentInChildren<Text>().text = Lang.Get("请选择您的上阵战舰");
        }
        else
        {
            _currentBusy.SetActive(true);
            _currentFree.SetActive(false);
            _currentShipRobotNum.text  = string.Format(Lang.Get("总兵力：{0}"), shipInfo.hp_max);
            // star_lv is used as an index into Constans.ReformNum, so it must fall within that
            // array.
            _currentShipLvAndName.text = string.Format(Lang.Get("Lv.{0} {1} {2}"),
                                                       shipInfo.ship_lv,
                                                       Cfg.Ship.GetShipName(shipInfo.ship_id),
                                                       Constans.ReformNum[shipInfo.star_lv]);
            _currentShipLvAndName.color = _ColorConfig.GetQuaColor(Uinfo.Instance.ShipYard.GetShipQua(shipInfo.ship_id));
            _txtScore.text              = Lang.Get("评分 {0}",Cfg.Ship.GetShipScore(shipInfo.ship_id));

            SetTeamIdImg(shipInfo);
            _currentShipIcon.sprite     = Cfg.Ship.GetShipIcon(shipInfo.ship_id);
            _currentShipIconBg.color    = _ColorConfig.GetQuaColorHSV(shipInfo.qua);
            _imgShipType.sprite         = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);
        }
    }
    
    /// <summary>
    /// A team_id of 0 means the ship belongs to no fleet team and the badge is hidden. Otherwise
    /// the badge colour comes from the quality that GameRules maps the team id to.
    /// </summary>
    private void SetTeamIdImg(P_ShipInfo info)
    {
        //判断是否有编队
        if (info.team_id == 0)
        {
            _imgTeamID.gameObject.SetActive(false);
        }
        else
        {
            //显示编队
            _imgTeamID.gameObject.SetActive(true);
            //设置编队颜色
            int quaIndex = GameRules.TeamIdToQua(info.team_id);
            _imgTeamID.color = _ColorConfig.GetQuaColorHSV(quaIndex);
            _textTeamID.text = info.GetFixedFleetName();
        }
    }
}
