/*
 * Lays out rows itself at a fixed height under the ScrollRect content, without a ListView. Each
 * Refresh returns every current row to a pool keyed by name, then builds rows 0 to count-1: it
 * pops a pooled object of the same name or instantiates the named model, places it at -height*i
 * and calls update. The content height becomes height*count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每行可用不同模板的竖排列表：第 i 行的模板名由 getName(i) 给出、模板由 getModel(名字) 取得，
/// 行高固定为 height。同名的行回收后复用
/// </summary>
public class ListReuse2
{
    private RectTransform _content;
    private float _height;
    private Func<int, string> _getName;
    private Action<GameObject, int> _update;
    private Func<string, GameObject> _getModel;
    private readonly List<GameObject> _rows = new List<GameObject>();
    private readonly Dictionary<string, Stack<GameObject>> _pool = new Dictionary<string, Stack<GameObject>>();

    public static ListReuse2 Create(Transform scrollView, float height, Func<int, string> getName,
        Action<GameObject, int> update, Func<string, GameObject> getModel)
    {
        var list = new ListReuse2();
        list._content = ListView.ContentOf(scrollView.GetComponent<ScrollRect>());
        list._height = height;
        list._getName = getName;
        list._update = update;
        list._getModel = getModel;
        return list;
    }

    public void Refresh(int count)
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            _rows[i].SetActive(false);
            // Rows are pooled by their GameObject name, which Refresh sets to the template name,
            // so renaming a row inside update sends it to another pool.
            Pool(_rows[i].name).Push(_rows[i]);
        }
        _rows.Clear();
        for (int i = 0; i < count; i++)
        {
            string name = _getName(i);
            var pool = Pool(name);
            GameObject row = pool.Count > 0 ? pool.Pop() : UnityEngine.Object.Instantiate(_getModel(name), _content);
            row.name = name;
            row.SetActive(true);
            ((RectTransform)row.transform).anchoredPosition = new Vector2(0, -_height * i);
            _rows.Add(row);
            _update(row, i);
        }
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, _height * count);
    }

    Stack<GameObject> Pool(string name)
    {
        Stack<GameObject> pool;
        if (!_pool.TryGetValue(name, out pool))
        {
            pool = new Stack<GameObject>();
            _pool.Add(name, pool);
        }
        return pool;
    }
}
