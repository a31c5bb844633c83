/*
 * Shows the ship collection page filtered by a tab: index 0 is "All" and 1 to 5 select a ship
 * type. Each refresh sorts configured player ships into six buckets. Ships with a special tag go
 * to bucket 5. Other ships go to bucket quality minus 2, and ships below quality 3 or without an
 * item id are dropped. The non-empty buckets are then added to the list from index 5 down to 1,
 * one list item per bucket. Switching tabs restyles all six buttons before refreshing.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipCollectTab : TabViewBase
{
     [Tooltip("按钮列表")]
    private Button[] _btnList;
     [Tooltip("按钮状态图片")]
    private Sprite[] _spriteBtnState;
     [Tooltip("按钮普通图标")]
    private Sprite[] _iconNormalTabBtns;
     [Tooltip("按钮高亮图标")]
    private Sprite[] _iconHighLightTabBtns;
    /// <summary>
    /// Bucket 5 holds special-tag ships, and buckets 1 to 4 hold qualities 3 to 6. Bucket 0 is
    /// never filled or shown.
    /// </summary>
    private System.Collections.Generic.List<cfg_battle_ship>[] _pShipInfos;
     [Tooltip("菜单按钮文字颜色")]
    private Color[] _colorMenu;

    private ListView _listView;

    /// <summary>
    /// Starts at 0, so the page first shows the "All" filter.
    /// </summary>
    private int TabNum;

    public override void Awake()
    {
        base.Awake();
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
        // The "All" button has no type icon, so slot 0 stays null in both icon arrays and is
        // skipped when styling.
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

        _colorMenu = new Color[2];
        _colorMenu[0] = Color.white;
        _colorMenu[1] = new Color(0x43 / 255f, 0xe1 / 255f, 0xee / 255f, 255f / 255f);

        _pShipInfos = new System.Collections.Generic.List<cfg_battle_ship>[6];

        var _rectView = transform.Find<Transform>("Scroll View");
        _listView = ListView.Create<_ShipCollectItem>(_rectView);
    }

    public override void OnCreate()
    {
        base.OnCreate();
        for (var i = 0; i < _btnList.Length; i++)
        {
            var _btn = _btnList[i];
            // The index is copied into a local so each button's listener keeps its own value
            // rather than the loop variable.
            var tab = i;
            _btn.onClick.AddListener(()=>{
                                           SwitchTab(tab);
            });
        }
    }

    public override void OnShow()
    {
        // Shows the list for the current tab without restyling the buttons.
        RefreshItems(TabNum);
    }

    public void SwitchTab(int tab)
    {
        // Clicking the active tab again does nothing.
        if (tab == TabNum)
        {
            return;
        }
        TabNum = tab;
        var _tabView = _btnList[TabNum];
        // The loop sets oldTab to the index of the button for the new TabNum, so RefreshItems
        // receives the newly chosen tab.
        int oldTab = 0;
        for (var i = 0; i < _btnList.Length; i++)
        {
            if (_tabView == _btnList[i])
            {
                oldTab = i;
                _tabView.GetComponent<Image>().sprite = _spriteBtnState[0];
                _tabView.transform.Find("Text").GetComponent<Text>().color = _colorMenu[0];
                // Button 0 has no type icon to swap.
                if (i != 0)
                {
                    _tabView.transform.Find("Image").GetComponent<Image>().sprite = _iconHighLightTabBtns[i];
                }
            }
            else
            {
                _btnList[i].GetComponent<Image>().sprite = _spriteBtnState[1];
                _btnList[i].transform.Find("Text").GetComponent<Text>().color = _colorMenu[1];
                if (i != 0)
                {
                    _btnList[i].transform.Find("Image").GetComponent<Image>().sprite = _iconNormalTabBtns[i];
                }
            }
        }
        RefreshItems(oldTab);
    }

    private void RefreshItems(int tab)
    {
        _listView.Clear();
        // All six buckets are recreated on every refresh, so earlier results never carry over.
        for (var i = 0; i < _pShipInfos.Length; i++)
        {
            _pShipInfos[i] = new System.Collections.Generic.List<cfg_battle_ship>();
        }

        foreach (var info in Cfg.Ship.PlayerData)
        {
            var _cfg = info.Value;
            if (_cfg.itemid <= 0)
            {
                continue;
            }
            // Special-tag ships skip the ownership and quality checks. They are filtered only by
            // type when a type tab is active.
            if (_cfg.special_tag > 0)
            {
                if (tab == 0)
                {
                    _pShipInfos[5].Add(_cfg);
                }
                else
                {
                    if (_cfg.type == tab)
                    {
                        _pShipInfos[5].Add(_cfg);
                    }
                }
                continue;
            }
            var shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_cfg.ship_id);
            var shipColor = _cfg.qua;
            var strList = _cfg.get_ways.Split(',');
            // A ship that is not in the shipyard is hidden when its get_ways holds exactly one
            // entry equal to 0 or 70. Each entry must parse as an integer.
            if (shipInfo == null && strList.Length == 1 && (int.Parse(strList[0]) == 0 || int.Parse(strList[0]) == 70))
            {
                continue;
            }
            if (_cfg.qua < 3)
            {
                continue;
            }
            if (tab == 0)
            {
                // The bucket index is quality minus 2. For example, quality 4 goes to bucket 2 and
                // quality 6 goes to bucket 4.
                _pShipInfos[shipColor - 2].Add(_cfg);
            }
            else
            {
                 if (_cfg.type == tab)
                 {
                     _pShipInfos[shipColor - 2].Add(_cfg);
                 }
            }
        }

        // The loop walks down from bucket 5 and stops before 0, so special ships come first, then
        // qualities from high to low.
        for (var i = _pShipInfos.Length - 1; i > 0; i--)
        {
            if (_pShipInfos[i].Count > 0)
            {
                var item = _listView.AddItem<_ShipCollectItem>();
                // The special bucket is passed quality 0. Every other bucket passes the quality of
                // its first ship.
                item.OnShow(i == _pShipInfos.Length - 1 ? 0 : _pShipInfos[i][0].qua, _pShipInfos[i]);
            }
        }

        // A vertical normalized position of 1 scrolls the list back to the top after each rebuild.
        _listView.ScrollRect.verticalNormalizedPosition = 1;
    }

    public override void OnClose()
    {
        // Closing the page empties the list. OnShow rebuilds it from the stored TabNum.
        _listView.Clear();
    }
}
