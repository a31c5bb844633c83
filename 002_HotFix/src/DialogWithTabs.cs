/*
 * Implements ITabViewer for a Dialog with two parallel lists, views and buttons, both indexed by
 * registration order. SwitchTab goes through a TabViewHelper built with this dialog as its viewer.
 * The ITabViewer members here only swap button sprites and toggle the view's GameObject. Tab ids
 * and indices are the same unless a subclass overrides the mapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带页签的 Dialog：RegisterTab 按登记顺序给每个页签和按钮编号，点按钮切到该页签。
/// 页签视图在第一次显示时由 CreateTabView 交给 TabHelper，之后缓存
/// </summary>
public abstract class DialogWithTabs : Dialog, ITabViewer
{
    private readonly List<ITabView> _tabViews = new List<ITabView>();
    private readonly List<Button> _tabBtns = new List<Button>();

    public TabViewHelper TabHelper { get; private set; }

    /// <summary>
    /// Builds a new UIFinder on each access; keep it in a local when it is used repeatedly.
    /// </summary>
    protected UIFinder UIFinder
    {
        get { return new UIFinder(transform); }
    }

    /// <summary>
    /// 子类在 OnCreate 里先调用 base.OnCreate，再 RegisterTab
    /// </summary>
    protected override void OnCreate()
    {
        TabHelper = new TabViewHelper(this);
        TabHelper.OnTabSwitch = OnTabSwitch;
    }

    protected void RegisterTab(ITabView tabView, Button tabBtn)
    {
        // The captured index is the count before adding, so each button always switches to its own
        // tab.
        int index = _tabViews.Count;
        _tabViews.Add(tabView);
        _tabBtns.Add(tabBtn);
        tabBtn.onClick.AddListener(() => SwitchTab(index));
        // Every tab starts hidden with the unselected sprite until a switch shows one.
        CloseTabView(tabView);
    }

    public virtual void SwitchTab(int tabIndex)
    {
        TabHelper.SwitchTab(tabIndex);
    }

    public int GetCurrentTabIndex()
    {
        return TabHelper.CurrentTabIndex;
    }

    protected virtual void OnTabSwitch(int oldTabIndex, int newTabIndex)
    {
    }

    public virtual Sprite GetSelectSprite()
    {
        return JDResources.Load<Sprite>("Button/btn_12");
    }

    public virtual Sprite GetUnSelectSprite()
    {
        return JDResources.Load<Sprite>("Button/btn_13");
    }

    public virtual ITabView CreateTabView(int tabIndex)
    {
        return _tabViews[tabIndex];
    }

    public virtual void ShowTabView(ITabView tabView)
    {
        // The view's TabIndex picks the button here while CloseTabView uses IndexOf, so both must
        // agree with registration order; every view must derive from JDBehaviour, or the cast
        // throws.
        _tabBtns[tabView.TabIndex].image.sprite = GetSelectSprite();
        ((JDBehaviour)tabView).gameObject.SetActive(true);
    }

    public virtual void CloseTabView(ITabView tabView)
    {
        _tabBtns[_tabViews.IndexOf(tabView)].image.sprite = GetUnSelectSprite();
        ((JDBehaviour)tabView).gameObject.SetActive(false);
    }

    public virtual int TabIndexToId(int tabIndex)
    {
        return tabIndex;
    }

    public virtual int TabIdToIndex(int tabId)
    {
        return tabId;
    }
}
