/*
 * Provides tab support for UI screens: base classes for tab buttons and tab views, a per-type pool
 * of button objects, and a helper that switches between lazily created tab views. TabViewHelper
 * asks its ITabViewer to create, show and close views, caches each view by tab index, and calls
 * the view's OnCreate, OnShow and OnClose hooks around those calls. TabBtnPool clones button
 * objects under a root transform, from a registered model or a default one, and recycles them
 * through Put and Get. A tab index of -1 means no tab is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public abstract class TabViewBase2 : JDBehaviour, ITab {
    public int SpId { get; set; }

    public int Index { get; set; }

    public bool IsSelected { get; private set; }

    public virtual void Select()
    {
        // Selection is shown by activating the object; Unselect hides it by deactivating the
        // object.
        this.transform.gameObject.SetActive(true);
        IsSelected = true;
    }

    public virtual void Unselect()
    {
        this.transform.gameObject.SetActive(false);
        IsSelected = false;
    }

    public void Click() { }

    public bool CanBeSelect() {
        return true;
    }
}

public abstract class TabBtnBase: JDBehaviour, ITab
{
    public int SpId { get; set; }

    public int Index { get; set; }

    public virtual void Create() {
    }

    public virtual void Select() { }

    public virtual void Unselect() { }

    /// <summary>
    /// Looks up a Button on the same object and gives null if there is none.
    /// </summary>
    public virtual Button GetButton() {
        return transform.GetComponent<Button>();
    }

    public void Click() { }

    public virtual bool CanBeSelect() {
        return true;
    }
}

public class TabBtnPool
{
    private GameObject _defaultModel;

    private Dictionary<Type, GameObject> _modelDic;

    private RectTransform _root;

    private Dictionary<Type, Stack<ITab>> _tabPoolDic = new Dictionary<Type, Stack<ITab>>();

    public TabBtnPool(RectTransform root, GameObject model) {
        _root = root;
        _defaultModel = model;
        // The model is deactivated so that every clone of it also starts inactive.
        _defaultModel.SetActive(false);
        _modelDic = new Dictionary<Type, GameObject>();
    }

    private T Create<T>() where T : TabBtnBase
    {
        var type = typeof(T);
        GameObject model;
        _modelDic.TryGetValue(type, out model);
        GameObject go;
        if (model != null) {
            // A model registered through RegisterModel takes priority over the default model for
            // its type.
            go = (GameObject)GameObject.Instantiate(model, _root);
        } else {
            go = (GameObject)GameObject.Instantiate(_defaultModel, _root);
        }
        
        return go.AddBehaviour<T>();
    }

    public void Put(ITab tab)
    {
        ((JDBehaviour)tab).transform.gameObject.SetActive(false);
        // Pools are keyed by the runtime type, so an instance only comes back from Get when called
        // with that exact type argument.
        var type = tab.GetType();
        if (!_tabPoolDic.ContainsKey(type))
        {
            _tabPoolDic[type] = new Stack<ITab>();
        }
        _tabPoolDic[type].Push(tab);
    }

    public T Get<T>(int spId) where T: TabBtnBase {
        T ret = default(T);
        var type = typeof(T);
        Stack<ITab> cachePool;
        _tabPoolDic.TryGetValue(type, out cachePool);
        if (cachePool != null && cachePool.Count > 0) {
            // Pooled instances come back still inactive, as Put left them; Get never activates an
            // object.
            ret = (T)cachePool.Pop();
        }
        if (ret == null) {
            ret = Create<T>();
            // Create runs only for newly cloned instances, not for ones taken from the pool.
            ret.Create();
        }
        return ret;
    }

    public void RegisterModel<T>(GameObject model) where T:TabBtnBase
    {
        var type = typeof(T);
        // The first model registered for a type is kept, and later calls for the same type are
        // ignored.
        if (!_modelDic.ContainsKey(type))
        {
            _modelDic.Add(type, model);
            model.SetActive(false);
        }
    }
}

public class TabViewBase : JDBehaviour, ITabView
{
    public int TabId { get; set; }

    public int TabIndex { get; set; }

    protected bool IsCreated;

    public virtual void OnCreate()
    {
        IsCreated = true;
        // A subclass that overrides OnCreate needs to call this base so that OnDestroy later
        // clears the listeners.
        InitEventListener();
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnClose()
    {
    }

    public virtual void InitEventListener() { }

    public virtual void ClearEventListener() { }

    public override void OnDestroy() {
        base.OnDestroy();
        // Listeners are cleared only for views that were created, and at most once.
        if (IsCreated) {
            IsCreated = false;
            ClearEventListener();
        }
    }
}

public class TabViewHelper
{
    private ITabViewer Viewer;

    public Action<int, int> OnTabSwitch { get; set; }

    /// <summary>
    /// <para>切换tab之前调用，参数为 int curTabIndex, int toNextTabIndex</para>
    /// </summary>
    public Func<int, int, bool> BeforeSwitchTab;

    /// <summary>
    /// Starts at -1, so the first SwitchTab always goes ahead and reports -1 as the previous index.
    /// </summary>
    private int _curTabIndex = -1;
    public int CurrentTabIndex {
        get {
            return _curTabIndex;
        }
        private set {
            _curTabIndex = value;
        }
    }

    /// <summary>
    /// Keyed by tab index. A view is added the first time its index is shown, and this class never
    /// removes entries.
    /// </summary>
    public Dictionary<int, ITabView> TabViews = new Dictionary<int, ITabView>();

    public TabViewHelper(ITabViewer viewer) {
        Viewer = viewer;
    }

    public ITabView SwitchTab(int tabIndex) {
        // Switching to the current tab returns its view without calling BeforeSwitchTab or
        // OnTabSwitch.
        if (tabIndex == CurrentTabIndex) {
            return FindTabViewWithIndex(tabIndex);
        }
        var canSwitch = true;
        if (BeforeSwitchTab != null) {
            canSwitch = BeforeSwitchTab(CurrentTabIndex, tabIndex);
        }
        if (!canSwitch) {
            // A veto leaves the current tab open and returns null.
            return null;
        }
        var lastTabIndex = CurrentTabIndex;
        // Closing first sets the index to -1. A negative tabIndex then shows nothing, so
        // SwitchTab(-1) closes the current tab and returns null.
        CloseCurrentTab();
        CurrentTabIndex = tabIndex;
        ShowCurrentTab();
        if (OnTabSwitch != null) {
            OnTabSwitch(lastTabIndex, CurrentTabIndex);
        }
        return this.FindTabViewWithIndex(CurrentTabIndex);
    }

    private ITabView CreateTab() {
        var v = Viewer.CreateTabView(CurrentTabIndex);
        v.TabId = Viewer.TabIndexToId(CurrentTabIndex);
        v.TabIndex = CurrentTabIndex;
        // Only called when no view exists for the index, so Add never meets a duplicate key.
        TabViews.Add(CurrentTabIndex, v);
        v.OnCreate();
        return v;
    }

    public void ShowCurrentTab() {
        if (CurrentTabIndex >= 0) {
            var currentTabView = FindTabViewWithIndex(CurrentTabIndex);
            if (currentTabView == null) {
                currentTabView = CreateTab();
            }
            // The viewer shows the view before the view's OnShow hook runs.
            Viewer.ShowTabView(currentTabView);
            currentTabView.OnShow();
        }
    }

    public void CloseCurrentTab() {
        if (CurrentTabIndex >= 0) {
            var currentTabView = FindTabViewWithIndex(CurrentTabIndex);
            if (currentTabView != null) {
                // The viewer hides the view before the view's OnClose hook runs.
                Viewer.CloseTabView(currentTabView);
                currentTabView.OnClose();
            }
            CurrentTabIndex = -1;
        }
    }

    public ITabView FindTabViewWithIndex(int tabIndex) {
        ITabView viewer;
        this.TabViews.TryGetValue(tabIndex, out viewer);
        return viewer;
    }

    public ITabView FindTabViewWithId(int tabId) {
        // Scans every cached view and returns the first one with that id, or null if none matches.
        foreach (var keyToVale in TabViews) {
            if (keyToVale.Value.TabId == tabId) {
                return keyToVale.Value;
            }
        }
        return null;
    }

    public void ResetTab(ITabView tab) {
        // Only hides the view; the current index and the cache stay unchanged.
        Viewer.CloseTabView(tab);
    }

    /// <summary>
    /// 这个方法：关闭当前tab但是设置index为未选中，确保下次还能切到当前tab
    /// </summary>
    public void SetTabCanSwitch() {
        var currentTabView = FindTabViewWithIndex(CurrentTabIndex);
        if (currentTabView != null) {
            // Unlike CloseCurrentTab, this does not call OnClose.
            Viewer.CloseTabView(currentTabView);
        }
        CurrentTabIndex = -1;
    }
}
