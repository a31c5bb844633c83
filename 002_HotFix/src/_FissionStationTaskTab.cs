/*
 * Shows the installation room's mission tab: room level and stars, the bag count of item 70010,
 * and the mission list. Once no mission has get_reward equal to 0, it switches to a level-up
 * prompt. Awake collects widgets; OnCreate wires buttons and event listeners and builds the shared
 * card panel; OnShow rebuilds everything from the station singleton. Station and mission update
 * events call OnShow only while _D_FissionStation is shown, and each OnShow hides the card panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _FissionStationTaskTab : TabViewBase
{
    private Text _txtLv;

    /// <summary>
    /// Six level stars in the header; the Now and Next arrays below use the same six-slot layout
    /// for the banner.
    /// </summary>
    private GameObject[] _objShopStars;

    private Button _btnTip;

    private Text _txtCoin;

    private GameObject[] _objShopStarsNow;

    private GameObject[] _objShopStarsNext;

    private Button _btnShopLvUp;

    private JDText _textShopLvUp;

    private ListView _listView;

    private GameObject _objLvUpTips;

    /// <summary>
    /// Card panel built from the Tips child in OnCreate. It is hidden right away and again on every
    /// OnShow.
    /// </summary>
    public _FissionStationCardPanel Panel;

    /// <summary>
    /// Shop info taken at each OnShow; SetBaseInfo reads it, so it depends on OnShow having set it.
    /// </summary>
    private P_FissionStationShopInfo _info;

    public override void Awake()
    {
        _txtLv = transform.Find<JDText>("Tip/Text");
        _objShopStars = new GameObject[6]
        {
            transform.Find("Tip/Text/Star1/Image1").gameObject,
            transform.Find("Tip/Text/Star1/Image2").gameObject,
            transform.Find("Tip/Text/Star1/Image3").gameObject,
            transform.Find("Tip/Text/Star1/Image4").gameObject,
            transform.Find("Tip/Text/Star1/Image5").gameObject,
            transform.Find("Tip/Text/Star1/Image6").gameObject
        };
        _objShopStarsNow = new GameObject[6]
        {
            transform.Find("Banner/ShopLvNow/Scroll View/Viewport/Content/ListItemModel1").gameObject,
            transform.Find("Banner/ShopLvNow/Scroll View/Viewport/Content/ListItemModel2").gameObject,
            transform.Find("Banner/ShopLvNow/Scroll View/Viewport/Content/ListItemModel3").gameObject,
            transform.Find("Banner/ShopLvNow/Scroll View/Viewport/Content/ListItemModel4").gameObject,
            transform.Find("Banner/ShopLvNow/Scroll View/Viewport/Content/ListItemModel5").gameObject,
            transform.Find("Banner/ShopLvNow/Scroll View/Viewport/Content/ListItemModel6").gameObject
        };
        _objShopStarsNext = new GameObject[6]
        {
            transform.Find("Banner/ShopLvNext/Scroll View/Viewport/Content/ListItemModel1").gameObject,
            transform.Find("Banner/ShopLvNext/Scroll View/Viewport/Content/ListItemModel2").gameObject,
            transform.Find("Banner/ShopLvNext/Scroll View/Viewport/Content/ListItemModel3").gameObject,
            transform.Find("Banner/ShopLvNext/Scroll View/Viewport/Content/ListItemModel4").gameObject,
            transform.Find("Banner/ShopLvNext/Scroll View/Viewport/Content/ListItemModel5").gameObject,
            transform.Find("Banner/ShopLvNext/Scroll View/Viewport/Content/ListItemModel6").gameObject
        };
        _btnTip = transform.Find<Button>("Tip/ButtonTip");
        _txtCoin = transform.Find<JDText>("Tip/TextCount");
        Transform root = transform.Find("Scroll View");
        _listView = ListView.Create<_FissionMissionItem>(root);
        _objLvUpTips = transform.Find("LvUpTips").gameObject;
        _btnShopLvUp = transform.Find<Button>("LvUpTips/Btn");
        _textShopLvUp = transform.Find<JDText>("LvUpTips/Image/Text");
    }

    public override void OnCreate()
    {
        _btnTip.onClick.AddListener(delegate
        {
            Alert.Ok(Lang.Get("空间币获得途径\n·【空间币】低于20枚时，每小时增长1枚\n·累积消耗200K士兵，获得1枚【空间币】\n·每日最多通过战斗获取200枚空间币，每日12时计数清零·每拆除一个装置，返回1枚空间币"));
        });
        _btnShopLvUp.onClick.AddListener(delegate
        {
            Singleton<FissionSpaceStationInfo>.Instance.FissionShopLvUp();
        });
        // A coin refresh only rewrites the count text and does not rebuild the list.
        EventCenter.Instance.SpaceCoinRefresh.AddListener(delegate
        {
            SetCoin();
        });
        EventCenter.Instance.FissionSpaceStationUpdate.AddListener(delegate
        {
            if (DialogManager.IsDialogShown<_D_FissionStation>())
            {
                OnShow();
            }
        });
        EventCenter.Instance.FissionStationMissionUpdate.AddListener(delegate
        {
            if (DialogManager.IsDialogShown<_D_FissionStation>())
            {
                OnShow();
            }
        });
        // The panel is created here rather than in Awake, and it is hidden immediately so it
        // starts closed.
        Panel = new _FissionStationCardPanel(transform.Find("Tips"));
        Panel.Hide();
    }

    public override void OnShow()
    {
        _info = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.shop_info;
        SetBaseInfo();
        SetCoin();
        _listView.Clear();
        List<P_FissionStationMission> missions = Singleton<FissionSpaceStationInfo>.Instance.Missions;
        // Every mission is still added to the list; this flag only records whether any has
        // get_reward equal to 0.
        bool hasUnfinished = false;
        for (int i = 0; i < missions.Count; i++)
        {
            P_FissionStationMission p_FissionStationMission = missions[i];
            if (p_FissionStationMission.get_reward == 0)
            {
                hasUnfinished = true;
            }
            _listView.AddItem<_FissionMissionItem>().Refresh(p_FissionStationMission);
        }
        // When nothing is left, the list is hidden and the level-up tip is shown. The button is
        // hidden only when the level equals MaxShopLv exactly.
        if (!hasUnfinished)
        {
            _objLvUpTips.SetActive(value: true);
            _listView.ScrollRect.gameObject.SetActive(value: false);
            if (_info.shop_level == Cfg.FissionShop.MaxShopLv)
            {
                _textShopLvUp.text = Lang.Get("安装室等级已满");
                _btnShopLvUp.gameObject.SetActive(value: false);
            }
            else
            {
                _textShopLvUp.text = Lang.Get("空间站任务已全部达成，安装室可提升一级");
                _btnShopLvUp.gameObject.SetActive(value: true);
            }
        }
        else
        {
            _objLvUpTips.SetActive(value: false);
            _listView.ScrollRect.gameObject.SetActive(value: true);
        }
        Panel.Hide();
    }

    public void SetBaseInfo()
    {
        SetLvStar(_info.shop_level);
        // Level 1 shows the plain room name; any other level adds "Lv.N".
        _txtLv.text = ((_info.shop_level == 1) ? Lang.Get("安装室") : Lang.Get("安装室 Lv.{0}", _info.shop_level));
    }

    /// <summary>
    /// The header and the Now row light the first lv slots, and the Next row previews lv + 1. With
    /// lv 2, slots 0 and 1 are on, and Next shows 0 to 2. The loop runs over _objShopStars.Length,
    /// so the Now and Next arrays need at least that many entries.
    /// </summary>
    private void SetLvStar(int lv)
    {
        for (int i = 0; i < _objShopStars.Length; i++)
        {
            _objShopStars[i].SetActive(i < lv);
            _objShopStarsNow[i].SetActive(i < lv);
            _objShopStarsNext[i].SetActive(i < lv + 1);
        }
    }

    public void SetCoin()
    {
        // Reads the same bag item 70010 that the card panel checks before installing.
        long itemCount = Singleton<BagInfo>.Instance.GetItemCount(70010);
        _txtCoin.text = Lang.Get("空间币数量:{0}", itemCount);
    }
}
