/*
 * Hosts two preview tabs, sect enhancement and gilding, and switches between them through a
 * TabViewHelper. The tab views and buttons are stored in two parallel lists in registration order,
 * and that order doubles as tab index and tab id. The helper calls back into CreateTabView,
 * ShowTabView and CloseTabView to look up a view, activate or hide it, and swap the button's
 * sprite and text colour. Showing the panel always opens tab 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipEnhancePreview : TabViewBase, ITabViewer
{
    private TabViewHelper _tabHelper;
    private _ShipEquipEnhancePreviewTab1 _tab1;
    private _ShipEquipEnhancePreviewTab2 _tab2;

    /// <summary>
    /// These two lists and tabCount stay in step, so a tab's index matches both its view and its
    /// button.
    /// </summary>
    protected List<TabViewBase> _tabViews = new List<TabViewBase>();
    protected List<Button> _tabBtns = new List<Button>();
    protected int tabCount;

    public override void Awake()
    {
        base.Awake();
        _tab1 = transform.Find<GameObject>("Main_01").AddBehaviour<_ShipEquipEnhancePreviewTab1>();
        _tab2 = transform.Find<GameObject>("Main_02").AddBehaviour<_ShipEquipEnhancePreviewTab2>();
    }

    public override void OnCreate()
    {
        base.OnCreate();

        var rootMnu = transform.Find<RectTransform>("Menu");
        RegisterTab(_tab1, rootMnu.Find<Button>("TabBtn1"));
        RegisterTab(_tab2, rootMnu.Find<Button>("TabBtn2"));
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        // RegisterTab calls _tabHelper.ResetTab, so the helper must exist before OnCreate
        // registers the tabs.
        _tabHelper = new TabViewHelper(this);
        _tabHelper.OnTabSwitch += OnTabSwitch;
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        _tabHelper.OnTabSwitch -= OnTabSwitch;
    }

    public override void OnShow()
    {
        SwitchTab(0);
    }

    public void SwitchTab(int tabIndex)
    {
        // The helper returns the view it switched to, and that view is then shown.
        _tabHelper.SwitchTab(tabIndex).OnShow();
    }

    protected void RegisterTab(TabViewBase tab, Button tabBtn)
    {
        _tabViews.Add(tab);
        _tabBtns.Add(tabBtn);
        // The current count is copied so each button's listener switches to its own tab index.
        int index = tabCount;
        tabBtn.onClick.AddListener(() => SwitchTab(index));
        tabCount++;

        _tabHelper.ResetTab(tab);
    }

    // Switch Tab
    protected void OnTabSwitch(int oldTabIndex, int newTabIndex)
    {
    }

    /// <summary>
    /// The tab index is used directly as a position in _tabViews.
    /// </summary>
    public ITabView CreateTabView(int tabIndex)
    {
        return _tabViews[tabIndex];
    }

    public void ShowTabView(ITabView tabView)
    {
        int index = tabView.TabIndex;
        _tabBtns[index].image.sprite = GetSelectSprite();
        _tabBtns[index].GetComponentInChildren<Text>().color = Color.white;
        TabViewBase tabBehaviour = tabView as TabViewBase;
        if (tabBehaviour != null)
        {
            tabBehaviour.gameObject.SetActive(true);
        }
    }

    public Sprite GetSelectSprite()
    {
        return JDResources.Load<Sprite>("Button/btn_451");
    }

    public Sprite GetUnSelectSprite()
    {
        return JDResources.Load<Sprite>("Button/btn_452");
    }

    public void CloseTabView(ITabView tabView)
    {
        int index = tabView.TabIndex;
        _tabBtns[index].image.sprite = GetUnSelectSprite();
        // Unselected tabs use this light blue text colour, and the selected tab uses white.
        _tabBtns[index].GetComponentInChildren<Text>().color = new Color(0x7e / 255f, 0xe5 / 255f, 0xff / 255f);
        TabViewBase tabBehaviour = tabView as TabViewBase;
        if (tabBehaviour != null)
        {
            tabBehaviour.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ids and indices are identical, so both conversions return their input.
    /// </summary>
    public int TabIndexToId(int tabIndex)
    {
        return tabIndex;
    }

    public int TabIdToIndex(int tabId)
    {
        return tabId;
    }
}
