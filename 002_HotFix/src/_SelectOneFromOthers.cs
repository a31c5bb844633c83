/*
 * Keeps a fixed set of eighteen language rows, with one row highlighted at a time. InitSelections
 * puts the given codes and names into rows in dictionary order and hides the spare rows. Clicking
 * a row calls OnItemSelect, which highlights that row and passes its index and code to the
 * callback set by OnSelect.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class _SelectOneFromOthers
{
    /// <summary>
    /// Starts as a no-op, so the selection made in the constructor, before any OnSelect call, has
    /// something to call.
    /// </summary>
    Action<int, string> _onSelect = (index, desc) =>
      {
      };
    _SelectItem[] _selectionItems;
    private Transform transform;

    public _SelectOneFromOthers(Transform trs)
    {
        transform = trs;
        _selectionItems = new _SelectItem[]
        {
            new _SelectItem(transform.Find("Chinese")),
            new _SelectItem(transform.Find("English")),
            new _SelectItem(transform.Find("ChineseTraditional")),
            new _SelectItem(transform.Find("Japanese")),
            new _SelectItem(transform.Find("Korean")),
            new _SelectItem(transform.Find("Vietnamese")),
            new _SelectItem(transform.Find("Thai")),
            new _SelectItem(transform.Find("Malaysian")),
            new _SelectItem(transform.Find("Indonesia")),
            new _SelectItem(transform.Find("Russian")),
            new _SelectItem(transform.Find("German")),
            new _SelectItem(transform.Find("French")),
            new _SelectItem(transform.Find("Spanish")),
            new _SelectItem(transform.Find("Portuguese")),
            new _SelectItem(transform.Find("Italian")),
            new _SelectItem(transform.Find("Arabic")),
            new _SelectItem(transform.Find("Turkish")),
            new _SelectItem(transform.Find("Polish")),
        };

        foreach (var item in _selectionItems)
        {
            item.Init(this);
        }

        if (_selectionItems.Length > 0)
        {
            // Highlights the first row at creation, which fires only the no-op default callback.
            OnItemSelect(_selectionItems[0]);
        }
    }

    public void OnSelect(Action<int, string> _action)
    {
        _onSelect = _action;
    }

    public void InitSelections(Dictionary<string, string> langs, string curCode)
    {
        int _count = langs.Keys.Count;
        string[] codes = new string[_count];
        int i = 0;
        foreach (var code in langs.Keys)
        {
            codes[i] = code;
            i++;
        }
        for (int j = 0; j < _selectionItems.Length; j++)
        {
            // For {"en":"English","fr":"French"}, rows 0 and 1 get en and fr, and rows 2 to 17 are
            // hidden.
            if (j < _count)
            {
                _selectionItems[j].SetInfo(j, codes[j], langs[codes[j]]);
            }
            else
            {
                _selectionItems[j].SetVisible(false);
            }
        }
        foreach (var item in _selectionItems)
        {
            // Only visible rows are updated. If curCode matches no code, no visible row stays
            // highlighted, and InitSelections never calls the callback.
            if (item._game.activeSelf)
            {
                item.SetSelected(item.GetCode() == curCode);
            }
        }
    }

    public void OnItemSelect(_SelectItem _item)
    {

        foreach (var item in _selectionItems)
        {
            item.SetSelected(false);
        }
        _item.SetSelected(true);
        // The second argument is the row's code, not its description.
        _onSelect(_item.GetIndex(), _item.GetCode());
    }
}
