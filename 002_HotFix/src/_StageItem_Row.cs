/*
 * Lays out one row of stage items, keyed by column, inside a scrolling stage list. Items are
 * created from a shared "StageItem" template, or reused from uninitialised items already in the
 * row. Columns given real data are recorded in _activeRebel. Clear walks those active columns,
 * clears each item and returns the smallest or largest mid among them. It also resets RowId to 0,
 * so the next Init fills the row's columns with empty items again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

class _StageItem_Row:ListItem
{
    /// <summary>
    /// Columns that received data through SetStageItem, consumed and emptied by
    /// GetActiveMidAndClear.
    /// </summary>
    private readonly List<int> _activeRebel = new List<int>();
    private Dictionary<int, _Stages_StageItem> _items;
    private GameObject _stageItem;

    private readonly Vector2 _itemOriginPos = new Vector2(-290, -92);
    private readonly Vector2 _titleOriginPos = new Vector2(160, -170);

    private Text _textChapter;
    private readonly int WidthInterval = 145;
    private RectTransform rectTransform;

    public readonly Vector2 normalSize = new Vector2(750, 184);
    public readonly Vector2 bigSize = new Vector2(750, 430);
    /// <summary>
    /// 0 means the row is cleared and unassigned. Init only pre-fills empty items while it is 0.
    /// </summary>
    public int RowId { get; private set; }

    public _StageItem_Row Init(int row)
    {
        transform.gameObject.SetActive(true);
        
        // The values in RebelRows are passed as column numbers, and data is null, so each listed
        // column gets an empty item.
        if (RowId == 0 && Cfg.Rebel.RebelRows.ContainsKey(row))
        {
            foreach (var mid in Cfg.Rebel.RebelRows[row])
            {
                SetStageItem(mid, null);
            }
        }

        RowId = row;
        return this;
    }

    public _Stages_StageItem GetStageItem(int column) => _items.ContainsKey(column) ? _items[column] : null;
    public List<_Stages_StageItem> GetStageItems() => _items == null ? new List<_Stages_StageItem>() : _items.Values.ToList();

    public void SetStageItem(int column, cfg_rebel_dungeon data, P_Rebel_state state = null)
    {
        if (!_items.ContainsKey(column)) GetOrCreateItem(column);

        // A missing data or state empties the item and does not mark the column active.
        if (data == null || state == null)
        {
            _items[column].SetEmpty();
            return;
        }

        if (!_activeRebel.Contains(column) || !_items[column].Inited) _activeRebel.Add(column);

        _items[column].SetInfo(data, state);
    }

    /// <summary>
    /// Moves the first uninitialised item found to the new column key. If none is found, it
    /// instantiates the template under this row. Either way it positions the item by column: column
    /// 1 sits at x -290, and column 3 at -290 + 2*145 = 0.
    /// </summary>
    private void GetOrCreateItem(int column)
    {
        int key = 0;
        _Stages_StageItem val = null;

        foreach (var item in _items)
        {
            if (!item.Value.Inited)
            {
                key = item.Key;
                val = item.Value;
                break;
            }
        }

        if (val != null)
        {
            _items.Remove(key);
            _items.Add(column, val);
        }
        else
        {
            val = new _Stages_StageItem();
            var go = UnityEngine.Object.Instantiate(_stageItem, transform);
            val.OnCreate(go.transform);
            _items.Add(column, val);
        }

        val.transform.localPosition = _itemOriginPos + Vector2.right * WidthInterval * (column - 1);
    }

    public void UpdateUI()
    {
        foreach (var kvp in _items)
        {
            if (kvp.Value.Inited) kvp.Value.RefreshUI();
        }
    }

    public int Clear(bool returnMax = false)
    {
        var midId = GetActiveMidAndClear(returnMax);

        RowId = 0;

        return midId;
    }

    private int GetActiveMidAndClear(bool returnMax)
    {
        // Starting values are 10000 when seeking the minimum and 0 when seeking the maximum. If no
        // column is active, these start values are returned unchanged.
        int midId = returnMax ? 0 : 10000;

        for (int i = 0; i < _activeRebel.Count; i++)
        {
            var item = _items[_activeRebel[i]];

            if (item != null)
            {
                if (returnMax && item._info.mid > midId)
                    midId = item._info.mid;
                else if (!returnMax && item._info.mid < midId)
                    midId = item._info.mid;

                item.SetClear();
            }
        }

        _activeRebel.Clear();

        return midId;
    }

    public override void OnCreate()
    {
        // Expects the "StageItem" template four levels up the hierarchy. _items must exist before
        // Init or SetStageItem is called.
        Transform root = transform.parent.parent.parent.parent;
        _stageItem = root.Find<Transform>("StageItem").gameObject;
        _items = new Dictionary<int, _Stages_StageItem>();
        rectTransform = transform.GetComponent<RectTransform>();
    }

    private T Find<T>(string path) where T : UnityEngine.Object { return transform.Find<T>(path); }
}
