/*
 * Shows a loading bar while any timed entry is listed. Show adds or refreshes an entry for an
 * index with a countdown, and Hide removes it. Update counts the entries down and hides the bar
 * once the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网路状态条(气泡顶部)
/// </summary>
public partial class _NetworkLoading : MonoBehaviour
{
    public static _NetworkLoading Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }

    [Tooltip("loading")]
    [SerializeField]
    private GameObject _content;

    internal class TimeListItem
    {
        public int Index;
        public float Time;
        public bool IsOver;
    }

    private static _NetworkLoading _instance;
    private readonly List<TimeListItem> _list = new List<TimeListItem>();

    private int _refCount = 0;

    public void Show(int index, float time)
    {

        TimeListItem item = null;

        TimeListItem tempItem;
        var count = _list.Count;
        for (var i = 0; i < count; i++)
        {
            tempItem = _list[i];
            if (tempItem.Index == index)
            {
                item = tempItem;
                break;
            }
        }

        // An index that is already listed is refreshed in place, so showing the same index twice
        // keeps one entry.
        if (item == null)
        {
            item = new TimeListItem();
            _list.Add(item);

            ++_refCount;
        }

        item.Index = index;
        item.Time = time;
        item.IsOver = false;

        _content.SetActive(true);
    }

    public void Hide(int index)
    {
        TimeListItem item;
        var count = _list.Count;
        for (var i = 0; i < count; i++)
        {
            item = _list[i];
            if (item.Index == index)
            {
                // Removes only the first entry with this index; Update hides the bar itself on the
                // next frame once none remain.
                _list.RemoveAt(i);

                break;
            }
        }
    }

    public void Clear()
    {
        _list.Clear();
        _refCount = 0;
        _content.SetActive(false);
    }

    void Update()
    {
        var count = _list.Count;
        if (count < 1)
        {
            _content.SetActive(false);
            return;
        }

        //Timing
        TimeListItem item;
        // Walks backward so removing the current entry does not shift the entries still to visit.
        for (var i = count - 1; i >= 0; i--)
        {
            item = _list[i];
            if (!item.IsOver)
            {
                item.Time -= Time.deltaTime;
                if (item.Time <= 0)
                {
                    // timeout hide
                    item.IsOver = true;

                    // A timed-out reconnect entry stays listed, keeping the bar up until Hide is
                    // called for it. Other entries are removed, so one shown with time 2
                    // disappears about two seconds later.
                    if ( item.Index != Constant.NetworkLoadingIndex_Reconnect )
                    {
                        Hide(item.Index);
                    }
                }
            }
        }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void OnDestroy()
    {
        // Clears Instance even when this object was not the registered instance.
        Instance = null;
    }
}
