/*
 * Keeps a group of tab buttons on top of TabHelperBase. AddTab takes a button from TabBtnPool,
 * shows it as the last sibling and registers it, and RegistTabBtn makes a click on it select it
 * through Click. Clear puts every tab back into the pool, so later AddTab calls can hand the same
 * objects out again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 标签按钮组：按钮从模板克隆(回收后复用)或由 RegistTabBtn 登记现成的，点击按钮即选中该标签。
/// 加完按钮后调用 Finish 选中一个
/// </summary>
public class TabBtnHelper : TabHelperBase<TabBtnBase>
{
    private readonly TabBtnPool _pool;
    private readonly HashSet<TabBtnBase> _listened = new HashSet<TabBtnBase>();

    public TabBtnHelper()
    {
    }

    public TabBtnHelper(RectTransform root, GameObject model)
    {
        _pool = new TabBtnPool(root, model);
    }

    public void RegisterModel<T>(GameObject model) where T : TabBtnBase
    {
        _pool.RegisterModel<T>(model);
    }

    public T AddTab<T>(int spId) where T : TabBtnBase
    {
        T tab = _pool.Get<T>(spId);
        tab.gameObject.SetActive(true);
        tab.transform.SetAsLastSibling();
        RegistTabBtn(tab, spId);
        return tab;
    }

    public void RegistTabBtn(TabBtnBase tab, int spId)
    {
        // A pooled button keeps its listener, so each one is wired once.
        if (_listened.Add(tab))
        {
            tab.GetButton().onClick.AddListener(() => Click(tab));
        }
        AddTab(tab, spId);
    }

    /// <summary>
    /// 按钮全部回收，当前Id保留
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < _tabs.Count; i++)
        {
            _pool.Put(_tabs[i]);
        }
        _tabs.Clear();
    }

    /// <summary>
    /// 选中 spId 的标签；没有时选中当前标签，再没有时选中第一个
    /// </summary>
    public void Finish(int spId = -1)
    {
        // With the default -1 the current tab is chosen, unless a tab was registered under -1. An
        // empty group clicks nothing.
        TabBtnBase tab = GetTabBySpId(spId, true) ?? GetCurrentTab(true);
        if (tab == null && _tabs.Count > 0)
        {
            tab = _tabs[0];
        }
        if (tab != null)
        {
            Click(tab);
        }
    }

    /// <summary>
    /// 结束添加但不选中任何标签
    /// </summary>
    public void FinishWithClickNone()
    {
        // Each tab is refreshed after the current id is cleared, so every tab redraws with no
        // current id.
        ClearCurrentSpId();
        for (int i = 0; i < _tabs.Count; i++)
        {
            RefreshTab(_tabs[i]);
        }
    }
}
