/*
 * Adapts a set of content panels and matching buttons to TabViewHelper, which calls back into
 * CreateTabView, ShowTabView and CloseTabView. The constructor attaches a TabViewBase to each
 * panel and loads both button sprites. Create then builds the helper and routes each button click
 * to the caller's callback with that button's index. Tab index and tab id are the same number.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Assertions;

public class ShipTypeTabs : ITabViewer
{
    [SerializeField, Tooltip("空容器，用于页面切换时显示/隐藏,无实际意义")]
    RectTransform[] _listContents;
    TabViewBase[] _tabs;
    [SerializeField]
    Button[] _tabBtns;
    Transform transform;

    public RectTransform[] ListContents
    { get { return _listContents; } }

    [SerializeField, Tooltip("高亮按钮背景")]
    private Sprite _highlightBtnBg;
    [SerializeField, Tooltip("普通按钮背景")]
    private Sprite _normalBtnBg;
    public TabViewHelper TabHelper { get; private set; }

    public ShipTypeTabs(RectTransform[] contents, Button[] btns)
    {
        this._listContents = contents;
        // Panels and buttons are paired by position, so btns needs an entry for every tab index
        // that ShowTabView or CloseTabView receives.
        this._tabs = new TabViewBase[contents.Length];
        for (int i = 0; i < contents.Length; i++)
        {
            this._tabs[i] = contents[i].gameObject.AddBehaviour<TabViewBase>();
        }
        this._tabBtns = btns;

        // These loads replace any sprites assigned through the serialized fields.
        this._highlightBtnBg = JDResources.Load<Sprite>("Button/btn_49");
        this._normalBtnBg = JDResources.Load<Sprite>("Button/btn_48");
    }

    public virtual void Create(System.Action<int> callback)
    {
        this.TabHelper = new TabViewHelper(this);
        for (int index = 0; index < _tabBtns.Length; index++)
        {
            Button btn = _tabBtns[index];
            // A copy of the loop index is captured so that each listener reports its own button's
            // index.
            int n = index;
            btn.onClick.AddListener(delegate ()
            {
                if (callback != null)
                    callback(n);
            });
        }
    }

    public virtual ITabView CreateTabView(int tabIndex)
    {
        return _tabs[tabIndex];
    }

    public virtual void ShowTabView(ITabView tabView)
    {
        int tabId = tabView.TabIndex;
        Button view = _tabBtns[tabId];
        view.image.sprite = _highlightBtnBg;
        // Tab 0 keeps its icon. Other tabs switch to that index's ship-type icon, highlighted here
        // and normal in CloseTabView.
        if (tabId > 0)
            view.transform.Find<Image>("Image").sprite= Cfg.Ship.GetShipTypeIcon(tabId, true);

        _tabBtns[tabId].GetComponentInChildren<Text>().color = Color.white;

        var comp = tabView as Component;
        if (comp != null)
        {
            comp.gameObject.SetActive(true);
        }
        else
            (tabView as TabViewBase).transform.gameObject.SetActive(true);
    }

    public virtual void CloseTabView(ITabView tabView)
    {
        int tabId = tabView.TabIndex;
        Button view = _tabBtns[tabId];
        view.image.sprite = _normalBtnBg;
        if (tabId > 0)
            view.transform.Find<Image>("Image").sprite = Cfg.Ship.GetShipTypeIcon(tabId, false);
        
        // Colour of an unselected label: RGB 67, 225, 238 on a 0–255 scale.
        view.GetComponentInChildren<Text>().color = new Color(67f / 255, 225f / 255, 238f / 255, 1f);

        var comp = tabView as Component;
        if (comp != null)
        {
            comp.gameObject.SetActive(false);
        }
        else
            (tabView as TabViewBase).transform.gameObject.SetActive(false);
    }

    public int TabIndexToId(int tabIndex)
    {
        return tabIndex;
    }

    public int TabIdToIndex(int tabId)
    {
        return tabId;
    }
}
