/*
 * Manages rows as ListItem behaviours added to clones of a template under a content transform. A
 * row is made from the template registered for its type or from the default one, gets OnCreate
 * once, and gets OnAddToList each time it enters the list. Removal calls OnRemoveFromList and then
 * destroys the row or hides it in a stack per type. _listItems holds the visible order, and every
 * insert keeps the sibling order in step with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 列表：按模板克隆行到 content 下。移除的行隐藏后按类型放回池中，
/// 下次 AddItem 同类型时复用，不再克隆
/// </summary>
public class ListView
{
    public ScrollRect ScrollRect { get; private set; }

    private Transform _content;

    /// <summary>
    /// 默认模板，以及 AddItemModel 为某类型登记的模板
    /// </summary>
    private GameObject _defaultModel;
    private readonly Dictionary<Type, GameObject> _models = new Dictionary<Type, GameObject>();
    private readonly Dictionary<Type, Stack<ListItem>> _pool = new Dictionary<Type, Stack<ListItem>>();

    /// <summary>
    /// 当前在列表中的行，按显示顺序
    /// </summary>
    public List<ListItem> _listItems = new List<ListItem>();

    public int ItemCount
    {
        get { return _listItems.Count; }
    }

    /// <summary>
    /// scrollView 为带 ScrollRect 的节点，模板为 content 的第一个子节点
    /// </summary>
    public static ListView Create<T>(Transform scrollView) where T : ListItem
    {
        ScrollRect scrollRect = scrollView.GetComponent<ScrollRect>();
        return Create<T>(scrollRect, ContentOf(scrollRect), null);
    }

    /// <summary>
    /// ScrollRect 的 content；没有设置时取 Viewport/Content
    /// </summary>
    public static RectTransform ContentOf(ScrollRect scrollRect)
    {
        return scrollRect.content != null ? scrollRect.content : scrollRect.transform.Find<RectTransform>("Viewport/Content");
    }

    public static ListView Create<T>(Transform content, GameObject model) where T : ListItem
    {
        return Create<T>(null, content, model);
    }

    /// <summary>
    /// model 为空时用 content 的第一个子节点作模板；模板本身被隐藏
    /// </summary>
    public static ListView Create<T>(ScrollRect scrollRect, Transform content, GameObject model = null) where T : ListItem
    {
        if (model == null)
        {
            // A blank content (no first child) answers Find with its own placeholder child.
            model = (content.childCount > 0 ? content.GetChild(0) : content.Find(typeof(T).Name)).gameObject;
        }
        ListView listView = new ListView();
        listView.ScrollRect = scrollRect;
        listView._content = content;
        listView._defaultModel = model;
        // Clones of the hidden template start inactive, which is why InsertItem_Index activates
        // each one right after Instantiate.
        model.SetActive(false);
        return listView;
    }

    /// <summary>
    /// 为类型 T 登记单独的模板
    /// </summary>
    public void AddItemModel<T>(GameObject model) where T : ListItem
    {
        // A later call for the same type replaces the template; rows already made keep theirs.
        _models[typeof(T)] = model;
        model.SetActive(false);
    }

    public T AddItem<T>() where T : ListItem
    {
        return InsertItem_Index<T>(_listItems.Count);
    }

    /// <summary>
    /// index 小于 0 时插到最前面
    /// </summary>
    public T InsertItem<T>(int index) where T : ListItem
    {
        // Only negative indices are clamped; above ItemCount, List.Insert in InsertItem_Index
        // throws ArgumentOutOfRangeException.
        return InsertItem_Index<T>(index < 0 ? 0 : index);
    }

    public T InsertItem_Index<T>(int index) where T : ListItem
    {
        // Pooled rows are keyed by exact runtime type, so a pooled subclass row is never handed
        // out for its base type.
        T item = GetFromPool<T>();
        if (item == null)
        {
            GameObject model;
            if (!_models.TryGetValue(typeof(T), out model))
            {
                model = _defaultModel;
            }
            GameObject go = UnityEngine.Object.Instantiate(model, _content);
            go.SetActive(true);
            // OnCreate runs once per object; a reused row skips it and only gets OnAddToList.
            item = go.AddBehaviour<T>();
            item.ListView = this;
            item.OnCreate();
        }
        else
        {
            item.gameObject.SetActive(true);
        }
        // Sibling order follows list order: the new row goes just before the row now at index.
        if (index < _listItems.Count)
        {
            int sibling = _listItems[index].transform.GetSiblingIndex();
            // Taking the row out from before the target shifts the target down one, hence sibling
            // - 1. Example: new row at sibling 7 and target at 3 gives 3; new row at 1 and target
            // at 3 gives 2, just before the target.
            item.transform.SetSiblingIndex(item.transform.GetSiblingIndex() < sibling ? sibling - 1 : sibling);
        }
        else
        {
            item.transform.SetAsLastSibling();
        }
        _listItems.Insert(index, item);
        item.OnAddToList();
        return item;
    }

    private T GetFromPool<T>() where T : ListItem
    {
        Stack<ListItem> stack;
        if (_pool.TryGetValue(typeof(T), out stack) && stack.Count > 0)
        {
            return (T)stack.Pop();
        }
        return null;
    }

    /// <summary>
    /// 移除一行；destroy 为 true 时销毁它，否则隐藏后放回池中复用
    /// </summary>
    public void RemoveItem(ListItem item, bool destroy = false)
    {
        // Removing a row that is not in the list does nothing, so a double removal neither calls
        // OnRemoveFromList twice nor pools the row twice.
        if (!_listItems.Remove(item))
        {
            return;
        }
        item.OnRemoveFromList();
        if (destroy)
        {
            JDBehaviour.Destroy(item.gameObject);
            return;
        }
        item.gameObject.SetActive(false);
        Stack<ListItem> stack;
        // The key is the runtime type, which matches typeof(T) in GetFromPool only when T is
        // exactly that type.
        if (!_pool.TryGetValue(item.GetType(), out stack))
        {
            stack = new Stack<ListItem>();
            _pool.Add(item.GetType(), stack);
        }
        stack.Push(item);
    }

    public void RemoveItemAt(int index)
    {
        RemoveItem(_listItems[index]);
    }

    public void RemoveBegin()
    {
        RemoveItemAt(0);
    }

    public void RemoveEnd()
    {
        // On an empty list RemoveEnd and RemoveBegin index out of range and throw.
        RemoveItemAt(_listItems.Count - 1);
    }

    /// <summary>
    /// 移除全部行(回收到池中)
    /// </summary>
    public void Clear()
    {
        // Walks backward so each removal does not shift the rows still to visit; rows go to the
        // pool and are never destroyed.
        for (int i = _listItems.Count - 1; i >= 0; i--)
        {
            RemoveItem(_listItems[i]);
        }
    }

    public void RemoveAllItems()
    {
        Clear();
    }
}
