/*
 * Fills one row of item slots whose children are named by two-digit index. Each slot has a
 * background, an icon with a Button, optional name and count texts, and a quality-tinted Image.
 * ShowItems parses entries like "id|count" into slots in order and hides the rest. Show2108Items
 * splits entries into merged modules and plain items, shows the part of that combined list falling
 * in one page window, then adds one fixed extra item after the last entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _PlnItemLine
{
    /// <summary>
    /// transform.Find(index) must succeed for every slot from 1 to len, since its gameObject is
    /// read directly.
    /// </summary>
    public _PlnItemLine(Transform t, int len, bool useInStageDetail = false)
    {
        transform = t;
        _itemBg = new GameObject[len];
        _itemIcon = new Image[len];
        _itemTxts = new Text[len];
        _countTxts = new Text[len];
        _itemQua = new Image[len];
        for (int i = 1; i <= len; i++)
        {
            // Two-digit names: i = 3 gives "03", i = 12 gives "12".
            string index = (i > 9 ? "" : "0") + i.ToString();
            _itemBg[i - 1] = transform.Find(index).gameObject;
            _itemIcon[i - 1] = transform.Find<Image>(index + "/Image", true);
            _itemTxts[i - 1] = transform.Find<Text>(index + "/Text", false);
            _countTxts[i - 1] = transform.Find<Text>(index + "/_txtCount", false);
            // Default mode takes the first Image anywhere under the row whose name equals the slot
            // name; stage-detail mode takes the first Image named "Qua" inside the slot. With no
            // match the entry stays null.
            if (!useInStageDetail)
            {
                foreach (Image im in transform.GetComponentsInChildren<Image>())
                {
                    if (im.name == index)
                    {
                        _itemQua[i - 1] = im;
                        break;
                    }
                }
            }
            else
            {
                foreach (Image im in _itemBg[i - 1].GetComponentsInChildren<Image>())
                {
                    if (im.name == "Qua")
                    {
                        _itemQua[i - 1] = im;
                        break;
                    }
                }
            }
        }
    }

    void SetIcon(Image _img, int _itemId)
    {
        _img.sprite = Cfg.Item.GetItemIcon(_itemId);
    }
    /// <summary>
    /// Hides every slot background; icons, texts and listeners are left as they were.
    /// </summary>
    void DoClean()
    {
        for (int i=0; i<_itemIcon.Length; i++)
        {
            _itemBg[i].gameObject.SetActive(false); 
        }
    }

    public void ShowItems(string itemStr)
    {
        // Null or empty input hides every slot.
        if (string.IsNullOrEmpty(itemStr))
        {
            DoClean();
            return;
        }
        // Entries beyond the slot count are ignored and slots beyond the entry count are hidden;
        // int.Parse throws on a non-numeric id or count, and a missing count becomes 0.
        var itemCountPairs = itemStr.Split(',');
        int itemId = 0;
        int itemCount = 0;
        for (int i = 0; i < _itemIcon.Length; i++)
        {
            if (i < itemCountPairs.Length)
            {
                var pairs = itemCountPairs[i].Split('|');
                itemId = int.Parse(pairs[0]);
                if (pairs.Length > 1)
                {
                    itemCount = int.Parse(pairs[1]);
                }
                else
                {
                    itemCount = 0;
                }
                
                var iItem = ItemForShow.Create(itemId, itemCount);
                _itemIcon[i].gameObject.SetActive(true);
                SetIcon(_itemIcon[i], itemId);

                // itemId and itemCount are declared outside the loop, so the listener needs these
                // per-slot copies or every slot would use the last entry's values.
                int localItemId = itemId;
                int localIndex = i;
                int localItemCount = itemCount;
                _itemIcon[i].GetComponent<Button>().onClick.SetListener(() => {
                    int qua = iItem.GetQua();

                    // For id 31 the count is divided by 60 with integer division before
                    // formatting, so 150 shows as 2; for id 301 it is divided by 3600, so 7200
                    // shows as 2.
                    if (localItemId == 31)
                    {
                        string title = Lang.Get("{0}分钟建造加速", localItemCount / 60);
                        string describe = Lang.Get("建筑建造加速{0}分钟", localItemCount / 60);
                        DialogManager.Show<_D_ItemTip>().OnShow(title, qua, describe, _itemIcon[localIndex].transform.position, true, null);
                    }
                    else if (localItemId == 301)
                    {
                        string title = Cfg.Item.GetItemName(localItemId);
                        string describe = Lang.Get("获得{0}小时招募士兵量", localItemCount / 3600);
                        DialogManager.Show<_D_ItemTip>().OnShow(title, qua, describe, _itemIcon[localIndex].transform.position, true, null);
                    }
                    else
                    {
                        ItemHelper.ShowTip(localItemId, localItemCount, _itemIcon[localIndex].transform);
                    }
                                           
                });
                _itemBg[i].gameObject.SetActive(true);
                if (i < _itemQua.Length)
                {
                    _itemQua[i].color = _ColorConfig.GetQuaColorHSV(iItem.GetQua());
                }
                if (i < _itemTxts.Length)
                {
                    if (_itemTxts[i] != null)
                    {
                        _itemTxts[i].text = Cfg.Item.GetItemName(itemId);
                    }
                    if (_countTxts[i] != null)
                    {
                        // A count of 0 or 1 leaves the count text empty; 5 shows "x5".
                        if (itemCount > 1)
                        {
                            _countTxts[i].text = "x" + itemCount.ToString();
                        }
                        else
                        {
                            _countTxts[i].text = "";
                        }
                    }
                }
            }
            else
            {
                _itemBg[i].gameObject.SetActive(false);
            }
        }
    }

    public void Show2108Items(string moduleStr, int line, int lineContent)
    {
        if (string.IsNullOrEmpty(moduleStr))
        {
            DoClean();
            return;
        }

        var itemCountPairs = moduleStr.Split(',').ToList();

        Dictionary<int, Dictionary<int, Act2108DropModuleMerge>> idAndQuaMerge = new Dictionary<int, Dictionary<int, Act2108DropModuleMerge>>();
        List<Act2108DropModuleMerge> mergedItems = new List<Act2108DropModuleMerge>();


        // Walks backwards so RemoveAt(i) never shifts an entry not yet visited. Entries with more
        // than three fields are modules (id|lv|qua|…) and are removed; the rest stay as plain
        // items in their original order. Every field must parse as int or this throws.
        for (int i = itemCountPairs.Count - 1; i >= 0; i--)
        {
            var pairs = itemCountPairs[i].Split('|').Select(int.Parse).ToArray();
            if (pairs.Length > 3)
            {
                int id = pairs[0];
                int lv = pairs[1];
                int qua = pairs[2];

                if (!idAndQuaMerge.ContainsKey(id))
                {
                    idAndQuaMerge.Add(id, new Dictionary<int, Act2108DropModuleMerge>());
                }

                // One merge per id and quality pair, added in first-seen order, which runs from
                // the end of the string. Example: "5|1|2|0,5|3|2|0,7|2|1|0,9|4" gives mergedItems
                // [(7,1), (5,2) with levels 1 and 3] and leaves "9|4" as the only plain item.
                if (!idAndQuaMerge[id].ContainsKey(qua))
                {
                    Act2108DropModuleMerge merge = new Act2108DropModuleMerge();
                    merge.id = id;
                    merge.qua = qua;
                    idAndQuaMerge[id].Add(qua, merge);
                    mergedItems.Add(merge);
                }

                idAndQuaMerge[id][qua].AddLv(lv);
                itemCountPairs.RemoveAt(i);
            }
        }

        int begin = line * lineContent;
        int end = (line + 1) * lineContent;

        for (int m=begin; m < end; m++)
        {
            if (m < mergedItems.Count)
            {
                Act2108DropModuleMerge merge = mergedItems[m];
                int id = merge.id;
                int qua = merge.qua;
                // Modules always count as 1, so their count text is always empty.
                int count = 1;

                int[] lvMinToMax = merge.GetMinAndMaxLv();

                int localIndex = m - begin;

                _itemIcon[localIndex].gameObject.SetActive(true);
                _itemIcon[localIndex].sprite = Cfg.Activity2108.GetModuleIcon(id, lvMinToMax[0], qua);
                Button btn = _itemIcon[localIndex].GetComponent<Button>();

                btn.onClick.SetListener(() => {
                    string title = Cfg.Item.GetItemName(id);
                    // The tip shows one level such as "3" or a range such as "1-3".
                    string lvStr = lvMinToMax[0] == lvMinToMax[1] ? lvMinToMax[0].ToString() : string.Format("{0}-{1}", lvMinToMax[0], lvMinToMax[1]);

                    string describe = Lang.Get("可随机获得{0}星{1}", lvStr, title);

                    DialogManager.Show<_D_ItemTip>().OnShow(title, qua, describe, btn.transform.position, true, null);
                });
                _itemBg[localIndex].gameObject.SetActive(true);
                if (localIndex < _itemQua.Length)
                {
                    _itemQua[localIndex].color = _ColorConfig.GetQuaColorHSV(qua);
                }
                if (localIndex < _itemTxts.Length)
                {
                    if (_itemTxts[localIndex] != null)
                    {
                        _itemTxts[localIndex].text = Cfg.Item.GetItemName(id);
                    }
                    if (_countTxts[localIndex] != null)
                    {
                        if (count > 1)
                        {
                            _countTxts[localIndex].text = "x" + count.ToString();
                        }
                        else
                        {
                            _countTxts[localIndex].text = "";
                        }
                    }
                }
                continue;
            }

            m -= begin;
            if (m + begin < mergedItems.Count + itemCountPairs.Count)
            {
                var pairs = itemCountPairs[m + begin - mergedItems.Count].Split('|').Select(int.Parse).ToArray();
                if (pairs.Length <= 3)
                {
                    int itemId = pairs[0];
                    int itemCount = pairs.Length > 1 ? pairs[1] : 0;

                    SetIcon(_itemIcon[m], itemId);
                    int localIndex = m;
                    _itemIcon[m].GetComponent<Button>().onClick.SetListener(() => {
                        ItemHelper.ShowTip(itemId, 0, _itemIcon[localIndex].transform);
                    });

                    _itemBg[m].gameObject.SetActive(true);
                    _itemQua[m].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));

                    if (_itemTxts[m] != null)
                    {
                        _itemTxts[m].text = Cfg.Item.GetItemName(itemId);
                    }
                    if (_countTxts[m] != null)
                    {
                        if (itemCount > 1)
                        {
                            _countTxts[m].text = "x" + itemCount.ToString();
                        }
                        else
                        {
                            _countTxts[m].text = string.Empty;
                        }
                    }
                }
            }
            else
            {
                _itemBg[m].gameObject.SetActive(false);
            }

            m += begin;
        }

        int index = mergedItems.Count + itemCountPairs.Count;
        if (index >= line * lineContent && index - (line * lineContent) < _itemIcon.Length)
        {
            int localIndex = index - (line * lineContent);
            int itemId = 18;
            SetIcon(_itemIcon[localIndex], itemId);
            _itemIcon[localIndex].GetComponent<Button>().onClick.SetListener(() => {
                ItemHelper.ShowTip(itemId, 0, _itemIcon[localIndex].transform);
            });

            _itemBg[localIndex].gameObject.SetActive(true);
            _itemQua[localIndex].color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));

            if (_itemTxts[localIndex] != null)
            {
                _itemTxts[localIndex].text = Cfg.Item.GetItemName(itemId);
            }
            if (_countTxts[localIndex] != null)
            {
                _countTxts[localIndex].text = string.Empty;
            }
        }
    }

    GameObject[] _itemBg;
    Image[] _itemIcon;
    Image[] _itemQua;
    Text[] _itemTxts;
    Text[] _countTxts;
    Transform transform;
}

/// <summary>
/// Collects the distinct levels seen for one module id and quality so a tip can show their range.
/// </summary>
public class Act2108DropModuleMerge
{
    public int id;
    public int qua;
    const int _maxLv = 5;
    public void AddLv(int lv)
    {
        // Duplicate levels are ignored.
        if (!lvSet.Contains(lv))
        {
            lvSet.Add(lv);
        }
    }
    /// <summary>
    /// Scans levels 0 to _maxLv (5) and ignores levels outside that range. {1, 3} gives {1, 3}, {2}
    /// gives {2, 2}, and an empty set gives {5, 0}.
    /// </summary>
    public int[] GetMinAndMaxLv()
    {
        int[] vs = new int[] { _maxLv, 0 };

        for (int i = 0; i <= _maxLv; i++)
        {
            if (lvSet.Contains(i))
            {
                if (i < vs[0])
                {
                    vs[0] = i;
                }
                if (i > vs[1])
                {
                    vs[1] = i;
                }
            }
        }
        return vs;
    }
    public HashSet<int> lvSet = new HashSet<int>();
}
