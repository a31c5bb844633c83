/*
 * Shows harvest information for a planet in one of three layouts: a tabbed main layout with
 * harvest and shop tabs, a black-hole layout, or a black-hole layout for after the season. InitRef
 * attaches harvest, shop and after-season behaviours to child panels. It also saves the two tab
 * buttons' starting sprites and text colours, so SwitchTab can swap them later. OnShow picks the
 * black-hole layouts for NPC_Huang planets in the center area and the main layout for all others.
 * Each path asks WorldInfo for the castle build info asynchronously and stores it in _buildInfo,
 * which the after-season panels and the shop use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class _D_Top_Planet_Harvest : Dialog
{
    GameObject _objMain;
    _Planet_Harvest _harvest;
    _Planet_Harvest_Shop _shop;
    Button _closeBtn;
    Button[] _tabBtns;
    JDText[] _tabBtnTexts;
    Sprite[] _tabBtnSprite;
    Color[] _tabBtnTextColor;

    GameObject _objMainBlackHole;
    Button _closeBtn2;
    _Planet_Harvest _harvestBH;

    _Planet_Harvest_After5Season _harvestAfter5;
    _Planet_Harvest_After5Season _harvestBHAfter5;
    GameObject _objMainBlackHoleAfter5;
    Button _closeBtn3;

    P_WorldUnitInfo _planetInfo;
    P_NpcPlanetParams _planetParams;

    P_getUserCastleBuildInfo _buildInfo;

    protected override void InitRef()
    {
        _harvest = transform.Find("Main/Inf_01").gameObject.AddBehaviour<_Planet_Harvest>();
        _shop = transform.Find("Main/Inf_02").gameObject.AddBehaviour<_Planet_Harvest_Shop>();
        _closeBtn = transform.Find<Button>("Main/BtnClose");
        _tabBtns = new Button[]
        {
            transform.Find<Button>("Main/TabBtn1"),
            transform.Find<Button>("Main/TabBtn2"),
        };
        _tabBtnTexts = new JDText[]
        {
            transform.Find<JDText>("Main/TabBtn1/Text"),
            transform.Find<JDText>("Main/TabBtn2/Text"),
        };
        // Index 0 holds TabBtn1's starting look and index 1 holds TabBtn2's, so the selected tab
        // always takes entry 0. For example, SwitchTab(1) gives TabBtn1 sprite [1] and TabBtn2
        // sprite [0].
        _tabBtnSprite = new Sprite[]
        {
            _tabBtns[0].image.sprite,
            _tabBtns[1].image.sprite,
        };
        _tabBtnTextColor = new Color[]
        {
            _tabBtnTexts[0].color,
            _tabBtnTexts[1].color,
        };

        _objMain = transform.Find("Main").gameObject;
        _objMainBlackHole = transform.Find("Main_BlackHole").gameObject;
        _closeBtn2 = transform.Find<Button>("Main_BlackHole/BtnClose");
        _harvestBH = _objMainBlackHole.AddBehaviour<_Planet_Harvest>();

        _objMainBlackHoleAfter5 = transform.Find("Main_BlackHole_After5").gameObject;
        _closeBtn3 = transform.Find<Button>("Main_BlackHole_After5/BtnClose");
        _harvestBHAfter5 = _objMainBlackHoleAfter5.transform.Find("Inf_01").gameObject.AddBehaviour<_Planet_Harvest_After5Season>();

        // This after-season panel sits inside the main layout, as Inf_03. It is separate from the
        // one under Main_BlackHole_After5.
        _harvestAfter5 = transform.Find("Main/Inf_03").gameObject.AddBehaviour<_Planet_Harvest_After5Season>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _closeBtn.onClick.AddListener(Close);
        _closeBtn2.onClick.AddListener(Close);
        _closeBtn3.onClick.AddListener(Close);
        _tabBtns[0].onClick.AddListener(() => { SwitchTab(0); });
        _tabBtns[1].onClick.AddListener(() => { SwitchTab(1); });
    }

    public void OnShow(P_WorldUnitInfo planetInfo, P_NpcPlanetParams planetParams)
    {
        _planetInfo = planetInfo;
        _planetParams = planetParams;

        if (PlanetTypeID.GetNpcPlanetType_Detail(_planetInfo.land_type, _planetInfo.land_lv) == PlanetType.NPC_Huang
            && WorldPositionCul.GetAreaIndex(_planetInfo.planet_id) == WorldConfig.CENTER_AREA_INDEX)
        {
            _objMain.SetActive(false);

            // A map step below 150 shows the regular black-hole layout, and 150 or more shows the
            // after-season one. Only the frames are toggled here; their content is filled once the
            // build info arrives.
            if (WorldInfo.Inst.GetMapStepAfterSeason() < 150)
            {
                _objMainBlackHole.SetActive(true);
                _objMainBlackHoleAfter5.SetActive(false);
            }
            else
            {
                _objMainBlackHoleAfter5.SetActive(true);
                _objMainBlackHole.SetActive(false);
            }

            WorldInfo.Inst.GetUserCastleBuildInfo(planetInfo.planet_id, data =>
            {
                _buildInfo = data;
                // The step is tested again inside the callback because the after-season panel
                // needs _buildInfo, which exists only once the response arrives.
                if (WorldInfo.Inst.GetMapStepAfterSeason() < 150)
                    _harvestBH.OnShow(_planetInfo, _planetParams, Close);
                else
                    _harvestBHAfter5.OnShow(_planetInfo, _planetParams, _buildInfo, Close);
            });

            // Returning here keeps the main layout hidden and skips the tab setup.
            return;
        }

        _objMain.SetActive(true);
        _objMainBlackHole.SetActive(false);
        _objMainBlackHoleAfter5.SetActive(false);

        // The main path does not wait for this response. SwitchTab(0) runs at once, and the shop
        // tab later receives whatever _buildInfo holds when it is clicked.
        WorldInfo.Inst.GetUserCastleBuildInfo(planetInfo.planet_id, data =>
        {
            _buildInfo = data;
        });

        SwitchTab(0);
    }

    /// <summary>
    /// Any index above 1 is ignored. Tab 0 shows either the regular harvest panel or the
    /// after-season panel, and tab 1 shows the shop. Each branch closes the panels it does not
    /// show.
    /// </summary>
    void SwitchTab(int index = 0)
    {
        if (index > 1) return;
        _tabBtns[0].image.sprite = _tabBtnSprite[index];
        _tabBtns[1].image.sprite = _tabBtnSprite[1 - index];
        _tabBtnTexts[0].color = _tabBtnTextColor[index];
        _tabBtnTexts[1].color = _tabBtnTextColor[1 - index];

        if (index == 0)
        {
            // && binds tighter than ||, so the regular panel is used unless the step is 150 or
            // more and land_type is 1301 or 1201. For example, step 200 with land_type 1201 takes
            // the else branch, while step 200 with land_type 1101 stays regular.
            if (WorldInfo.Inst.GetMapStepAfterSeason() < 150
                || _planetInfo.land_type != 1301 && _planetInfo.land_type != 1201)
            {
                _harvest.OnShow(_planetInfo, _planetParams, Close);
                _harvestAfter5.OnClose();
            }
            else
            {
                // Both harvest panels are closed before the request, so neither is visible while
                // the build info is loading.
                _harvestAfter5.OnClose();
                _harvest.OnClose();
                WorldInfo.Inst.GetUserCastleBuildInfo(_planetInfo.planet_id, data =>
                {
                    _buildInfo = data;
                    _harvestAfter5.OnShow(_planetInfo, _planetParams, _buildInfo, Close);
                });
            }
            _shop.OnClose();
        }
        else
        {
            _shop.OnShow(_planetInfo, _planetParams, _buildInfo);
            _harvest.OnClose();
            _harvestAfter5.OnClose();
        }
    }
}
