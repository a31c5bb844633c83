/*
 * Wraps a ListView made on the scroll view's content and keeps its row count equal to the
 * requested count, removing rows from the end or adding rows of type T, then refills every row
 * through the callback. SetBeginAndRefresh resets the scroll position first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按数量刷新的列表：Refresh(count) 让列表正好有 count 行(多的回收，少的复用池中的行或克隆模板)，
/// 再用 refreshItem(行, 下标) 逐行填充
/// </summary>
public class ListReuse<T> where T : ListItem
{
    protected ListView _listView;
    protected ScrollRect _scrollRect;
    protected ScrollDirectionEnum _direction = ScrollDirectionEnum.Vertical;
    private Action<ListItem, int> _refreshItem;

    public static ListReuse<T> Create(Transform scrollView, Action<ListItem, int> refreshItem)
    {
        var list = new ListReuse<T>();
        list.Init(scrollView, refreshItem);
        return list;
    }

    protected void Init(Transform scrollView, Action<ListItem, int> refreshItem)
    {
        _scrollRect = scrollView.GetComponent<ScrollRect>();
        _listView = ListView.Create<T>(scrollView);
        _refreshItem = refreshItem;
    }

    public virtual void Refresh(int count)
    {
        // Rows go from the end, so the first count rows keep their objects; example: 5 rows down
        // to 3 drops rows 3 and 4.
        while (_listView.ItemCount > count)
        {
            _listView.RemoveEnd();
        }
        while (_listView.ItemCount < count)
        {
            _listView.AddItem<T>();
        }
        for (int i = 0; i < count; i++)
        {
            _refreshItem(_listView._listItems[i], i);
        }
    }

    /// <summary>
    /// 滚回列表开头再刷新
    /// </summary>
    public void SetBeginAndRefresh(int count)
    {
        if (_direction == ScrollDirectionEnum.Vertical)
        {
            // Vertical 1 is the top and horizontal 0 the left, both the list's start in
            // ScrollRect's normalized positions.
            _scrollRect.verticalNormalizedPosition = 1;
        }
        else
        {
            _scrollRect.horizontalNormalizedPosition = 0;
        }
        Refresh(count);
    }
}
