using System;
using System.Collections.Generic;

/// <summary>
/// 按系统Id(SpId)管理一组标签，同一时刻最多一个被选中。
/// 每次点击都会触发 OnTabSwitch(旧SpId, 新SpId)，即使点的是当前标签；没有选中时 SpId 为 -1
/// </summary>
public class TabHelperBase<T> where T : class, ITab
{
    protected readonly List<T> _tabs = new List<T>();
    private int _currentSpId = -1;

    public event Action<int, int> OnTabSwitch;

    public List<T> GetTabList()
    {
        return _tabs;
    }

    public int GetCurrentSpId()
    {
        return _currentSpId;
    }

    /// <summary>
    /// 只清掉当前Id，不改变标签的显示
    /// </summary>
    public void ClearCurrentSpId()
    {
        _currentSpId = -1;
    }

    public T AddTab(T tab, int spId)
    {
        tab.SpId = spId;
        tab.Index = _tabs.Count;
        _tabs.Add(tab);
        RefreshTab(tab);
        return tab;
    }

    public void Remove(T tab)
    {
        _tabs.Remove(tab);
    }

    /// <summary>
    /// 按当前Id重新设置标签的选中状态
    /// </summary>
    public void RefreshTab(T tab)
    {
        if (tab.SpId == _currentSpId)
        {
            tab.Select();
        }
        else
        {
            tab.Unselect();
        }
    }

    /// <summary>
    /// quiet 为 false 时找不到会输出警告
    /// </summary>
    public T GetTabBySpId(int spId, bool quiet = false)
    {
        T tab = _tabs.Find(t => t.SpId == spId);
        if (!quiet)
        {
            OutputCallStack.IsNotNull(tab, "no tab with SpId {0}", spId);
        }
        return tab;
    }

    public T GetCurrentTab(bool quiet = false)
    {
        return GetTabBySpId(_currentSpId, quiet);
    }

    /// <summary>
    /// 不可选中的标签不响应点击
    /// </summary>
    public void Click(T tab)
    {
        if (tab.CanBeSelect())
        {
            ForceClick(tab);
        }
    }

    public void ClickBySpId(int spId)
    {
        Click(GetTabBySpId(spId));
    }

    /// <summary>
    /// 不检查 CanBeSelect 直接选中
    /// </summary>
    public void ForceClick(int spId)
    {
        T tab = GetTabBySpId(spId, true);
        if (tab == null)
        {
            // No tab yet (a list adds its tabs as it fills): the id is selected, the tab added for it shows so.
            int oldSpId = _currentSpId;
            _currentSpId = spId;
            if (OnTabSwitch != null)
            {
                OnTabSwitch(oldSpId, _currentSpId);
            }
            return;
        }
        ForceClick(tab);
    }

    private void ForceClick(T tab)
    {
        int oldSpId = _currentSpId;
        T old = GetCurrentTab(true);
        if (old != null)
        {
            old.Unselect();
        }
        _currentSpId = tab.SpId;
        tab.Select();
        tab.Click();
        if (OnTabSwitch != null)
        {
            OnTabSwitch(oldSpId, _currentSpId);
        }
    }

    /// <summary>
    /// 取消当前选中
    /// </summary>
    public void Close()
    {
        T tab = GetCurrentTab(true);
        if (tab != null)
        {
            tab.Unselect();
        }
        _currentSpId = -1;
    }
}

/// <summary>
/// 管理任意 ITab 的标签组
/// </summary>
public class TabHelper : TabHelperBase<ITab>
{
}
