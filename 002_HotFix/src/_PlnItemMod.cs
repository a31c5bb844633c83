/*
 * Spreads a comma-separated production string across its child rows, each a _PlnItemLine with
 * _itemCount slots built by Init, which must run before ShowProduction. Normal mode cuts the
 * entries into chunks of _itemCount, one chunk per row, and drops entries beyond the last row.
 * Module mode hands the whole string to every row, with that row's index for paging.
 */
using System;
using UnityEngine;

public class _PlnItemMod : JDBehaviour
{
    void CleanAll()
    {
        for (int i=0; i < _itemLines.Length; i++)
        {
            _itemLines[i].ShowItems("");
        }
    }
    public void ShowProduction(string _str_production, int specialType = 0)
    {
        _isInit = true;
        CleanAll();
        string strProduction = "";
        int boardCount = 0;
        int tmpCount = 0;
        int line = 0;
        if (specialType == (int)Act2108SpecialIndividual.Act2108_Module)
        {
            for (tmpCount = 0; tmpCount < _itemLines.Length; tmpCount++)
            {
                _itemLines[line].Show2108Items(_str_production, line, _itemCount);
                line++;
            }
            return;
        }

        // Example with _itemCount 2: "a,b,c,d,e" fills three rows with "a,b", "c,d" and "e". An
        // empty string yields one empty entry, which hides the first row.
        var prs = _str_production.Split(',');
        foreach (var pr in prs)
        {
            boardCount++;
            tmpCount++;
            if (string.IsNullOrEmpty(strProduction))
            {
                strProduction = pr;
            }
            else
            {
                strProduction = strProduction + "," + pr;
            }

            if (boardCount == prs.Length || tmpCount >= _itemCount)
            {
                if (line < _itemLines.Length)
                {
                    _itemLines[line].ShowItems(strProduction);
                    tmpCount = 0;
                    strProduction = "";
                    line++;
                }
            }
        }
    }

    public void Init(int len)
    {
        _itemLines = new _PlnItemLine[transform.childCount];
        _itemCount = len;
        for (int i = 0, l = _itemLines.Length; i < l; i++)
        {
            _itemLines[i] = new _PlnItemLine(transform.GetChild(i), len);
        }
        // _isInit is set only by ShowProduction, so fresh rows are cleared only if nothing has
        // been shown yet.
        if (!_isInit)
        {
            CleanAll();
        }
    }

    _PlnItemLine[] _itemLines;
    int _itemCount;
    bool _isInit = false;
}
