/*
 * Lets the player choose up to six fleet chips and returns them through a callback. The public
 * OnShow keeps chips that are not dog food, are not already listed in ids, and belong to no team.
 * The private OnShow sorts that list, applies the quality filter and resets paging. The loop list
 * holds a window of at most three pages of ten items. OnTop and OnBottom move that window, and
 * RefreshList rebuilds it while keeping a shared item at the same screen height. OnSelect toggles
 * chips in _selectList, splitting stacked chips into single copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class _D_Top_SelectBreakChip : Dialog
{
    private JDText _textTitle;
    private JDText _textDesc;
    private Button _btnOk;
    // 芯片排序
    private Button _btnSort;
    private JDText _textSort;
    // 芯片筛选 
    private Button _btnScreenQua;
    private JDText _textScreenQua;
    
    /// <summary>
    /// With 10 items per page and at most 3 pages, the loop list keeps no more than 30 lines.
    /// </summary>
    int _pageItemCount = 10;
    int _maxPageCount = 3;

    /// <summary>
    /// Inclusive page indices; start 0 and end 0 means only the first page is loaded.
    /// </summary>
    private int[] _pageArea = new int[2]; // 起始页  结束页
    private float _itemSpacing = 10;
    LoopListView _loopList;

    private System.Action<List<P_FleetChipInfo>> _selectCallback;
    private int _maxChoice;
    private int _sortType;
    private int _showQua;
    private int _teamId;
    private List<P_FleetChipInfo> _selectList = new List<P_FleetChipInfo>();
    private List<P_FleetChipInfo> _listChips;
    private List<P_FleetChipInfo> _listShowChips;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnOk = transform.Find<Button>("Main/Btn_ok");
        _textTitle = transform.Find<JDText>("Main/Bg/Text_Title");
        _textDesc = transform.Find<JDText>("Main/Bg/Text");
        _btnSort = transform.Find<Button>("Main/Bg/Choose1/BtnSort");
        _textSort = transform.Find<JDText>("Main/Bg/Choose1/Text");
        _btnScreenQua = transform.Find<Button>("Main/Bg/Choose2/BtnSort");
        _textScreenQua = transform.Find<JDText>("Main/Bg/Choose2/Text");
        _loopList = new LoopListView(this);
        _loopList.MaxAddedListNum = _pageItemCount * _maxPageCount;
        // Hooked to OnTop and OnBottom, which widen the page window upward or downward.
        _loopList.AddPrevious = OnTop;
        _loopList.AddAfter = OnBottom;
        _loopList.ListViewStart<_SelectChipItem>(transform.Find("Main/Main/ScrollView"));
    }

    protected override void OnCreate()
    {
        _btnOk.onClick.AddListener(OnSelectOk);
        _btnSort.onClick.AddListener(() =>
        {
            // Toggles between 0 (suit sort) and 1 (level sort). Re-running OnShow with the current
            // list re-sorts it and rebuilds the view.
            _sortType = _sortType == 0 ? 1 : 0;
            OnShow(_listChips, _selectCallback);
        });
        _btnScreenQua.onClick.AddListener(() =>
        {
            // Cycles the filter 0 → 6 → 5 → 4 → 3 → 0, where 0 means all qualities.
            _showQua = _showQua == 3 ? 0 : (_showQua == 0 ? 6 : _showQua - 1);
            OnShow(_listChips, _selectCallback);
        });
    }

    // 界面加载
    public void OnShow(List<int>ids, System.Action<List<P_FleetChipInfo>> callback)
    {
        _maxChoice = 6;
        _textTitle.text = Lang.Get("选择芯片");
        _textDesc.text = Lang.Get("请从以下列表中选择");
        var data = Singleton<FleetChipInfo>.Instance;
        var list = data.ChipInfoList;
        List<P_FleetChipInfo> chipList = new List<P_FleetChipInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            var info = list[i];
            var cfg = Cfg.FleetChip.GetChipData(info.chip_id);
            // 不显示狗粮芯片 、不显示已经添加的芯片
            if (!info.isDogFood && !ids.Contains(cfg.id) && info.team_id == 0)
            {
                chipList.Add(info);
            }
        }
        OnShow(chipList, callback);
    }

    // 界面加载
    private void OnShow(List<P_FleetChipInfo> chipList, Action<List<P_FleetChipInfo>> callback)
    {
        _selectCallback = callback;
        _loopList.Clear();
        // The list passed in is kept and sorted in place, so later sort and filter clicks work on
        // this same list.
        _listChips = chipList;
        _textSort.text = _sortType == 0 ? Lang.Get("类型排序") : Lang.Get("等级排序");
        // Sorts descending by suit_id (sort 0) or level (sort 1), then by quality, then by count.
        // For example, under level sort lv 5 comes before lv 3, and with equal levels quality 5
        // comes before quality 4.
        _listChips.Sort((a, b) =>
        {
            var acfg = Cfg.FleetChip.GetChipData(a.chip_id);
            var bcfg = Cfg.FleetChip.GetChipData(b.chip_id);
            if (_sortType == 0)
            {
                if (acfg.suit_id != bcfg.suit_id)
                {
                    return bcfg.suit_id.CompareTo(acfg.suit_id);
                }
            }
            else if (_sortType == 1)
            {
                if (a.lv != b.lv)
                {
                    return b.lv.CompareTo(a.lv);
                }
            }
            // 品质
            if (acfg.quality != bcfg.quality)
            {
                return bcfg.quality.CompareTo(acfg.quality);
            }
            // 数量
            if (a.num != b.num)
            {
                return b.num.CompareTo(a.num);
            }
            return 0;
            
        });
             
        _textScreenQua.text = _showQua == 0 ? Lang.Get("品质筛选") : Lang.Get("{0}品质", Constans.MatColorName[_showQua]);
        if (_listShowChips == null)
        {
            _listShowChips = new List<P_FleetChipInfo>();
        }
        _listShowChips.Clear();
        for (int i = 0; i < _listChips.Count; i++)
        {
            var info = _listChips[i];
            var cfg = Cfg.FleetChip.GetChipData(info.chip_id);
            // 不显示狗粮芯片
            if (cfg.is_dog_food == 0)
            {
                // With filter 0 every non-dog-food chip is shown; otherwise only chips whose
                // quality equals the filter.
                if ((cfg.quality == _showQua && _showQua > 0) || _showQua == 0)
                {
                    _listShowChips.Add(info);
                }
            }
        }
        // Each rebuild restarts at page 0, so RefreshList loads only the first ten visible chips.
        _pageArea[0] = 0;
        _pageArea[1] = 0;
        RefreshList(_pageArea[0], _pageArea[1]);
    }

    void OnSelect(P_FleetChipInfo info)
    {
        // 选中是不是可堆叠的
        P_FleetChipInfo chipInfo;
        bool isCopy = false;
        bool canMove = false;
        var cfg = Cfg.FleetChip.GetChipData(info.chip_id);
        
        // A stack with num 3 becomes an original with num 2 plus a separate copy, which is added
        // to _listChips and is the object that gets selected.
        if (info.num <= 1)
        {
            chipInfo = info;
        }
        else
        {
            isCopy = true;
            chipInfo = info.Copy();
            _listChips.Add(chipInfo);
            info.num--;
        }
        // Deselect: the first selected entry with the same id and positive num is removed. If none
        // exists, the chip itself is removed and canMove marks it for merging back into its stack.
        if (_selectList.Contains(chipInfo))
        {
            bool remove = false;
            for (int i = 0; i < _selectList.Count; i++)
            {
                if (_selectList[i].id == chipInfo.id && _selectList[i].num > 0)
                {
                    remove = true;
                    _selectList.Remove(_selectList[i]);
                    break;
                }
            }
            if (!remove)
            {
                _selectList.Remove(chipInfo);
                canMove = true;
            }
        }
        else
        {
            // With a limit of one, a new pick replaces the old one; otherwise the pick is refused
            // once six are selected.
            if (_maxChoice == 1)
            {
                _selectList.Clear();
            }
            if (_selectList.Count < _maxChoice)
            {
                _selectList.Add(chipInfo);
            }
            else
            {
                Alert.Ok(Lang.Get("已达最大选择数"));
                return;
            }
        }
        _SelectChipItem srcItem = null;
        bool needDelectSrcItem = false;
        // After a split, a line for the copy is inserted under the stack line, and the stack line
        // is redrawn with its lower count. When merging back, the first line showing the emptied
        // chip is kept as srcItem. Unselected lines of the same id then gain one in count.
        for (int i = 0; i < _loopList.childCount; i++)
        {
            _SelectChipItem item = (_SelectChipItem)_loopList.ListView._listItems[i];
            
            // 展开堆叠
            if (isCopy && item.ChipInfo != null && item.ChipInfo.id == info.id && item.ChipInfo.num > 0)
            {
                var newitem = _loopList.AddNewLineAtIndex<_SelectChipItem>(i + 1);
                newitem.Refresh(chipInfo, null, _teamId, OnSelect);
                item.RefreshUi(item.ChipInfo);
            }
            else if (canMove && cfg.is_dog_food == 1)
            {
                if (item.ChipInfo != null && item.ChipInfo == chipInfo && chipInfo.num == 0 && srcItem == null)
                {
                    srcItem = item;
                    continue;
                }
                if (item.ChipInfo != null && item.ChipInfo.id == chipInfo.id && item.ChipInfo.num > 0)
                {
                    if (item.ChipInfo != chipInfo)
                    {
                        // 个数 +1 对应合并的堆叠数量 + 1
                        if (!_selectList.Contains(item.ChipInfo))
                        {
                            needDelectSrcItem = true;
                            item.ChipInfo.num++;
                        }
                        else
                        {
                            _selectList.Remove(item.ChipInfo);
                        }
                    }
                    item.RefreshUi(item.ChipInfo);
                }
            }
            // Every visited line except srcItem refreshes its selected look from _selectList.
            item.OnSelectChip(_selectList);
        }
        // The emptied line is removed only when its count went back into another stack.
        if (needDelectSrcItem && srcItem != null)
        {
            _loopList.RemoveLine(srcItem);
        }
        _loopList.AddDeleteLineEnd();
    }

    void OnSelectOk()
    {
        // At least one chip must be chosen before the callback runs.
        if (_selectList.Count <= 0)
        {
            Alert.Ok(Lang.Get("请选择一个芯片"));
            return;
        }

        if (_selectCallback != null)
        {
            // The callback receives _selectList itself.
            _selectCallback(_selectList);
        }

        Close();
    }

    void OnTop()
    {
        int startPageIndex = _pageArea[0];
        int endPageIndex = _pageArea[1];
        // Page 0 is already loaded, so there is nothing above to add.
        if (startPageIndex == 0)
        {
            return;
        }
        startPageIndex--;
        // Keeps the window at three pages. For example, a window of 1..3 moved up gives start 0;
        // the span 3 reaches the limit, so end becomes 0+3-1 = 2.
        if (endPageIndex - startPageIndex >= _maxPageCount)
        {
            endPageIndex = startPageIndex + _maxPageCount - 1;
        }
        RefreshList(startPageIndex, endPageIndex);
    }

    void OnBottom()
    {
        int startPageIndex = _pageArea[0];
        int endPageIndex = _pageArea[1];
        // Stops when the next page would start at or past the end. With 25 chips and end 2, 30 >=
        // 25 stops; with end 1, 20 < 25 allows page 2.
        if ((endPageIndex + 1) * _pageItemCount >= _listShowChips.Count)
        {
            return;
        }
        endPageIndex++;
        // For example, a window of 0..2 moved down gives end 3, and start becomes 3-3+1 = 1.
        if (endPageIndex - startPageIndex >= _maxPageCount)
        {
            startPageIndex = endPageIndex - _maxPageCount + 1;
        }
        RefreshList(startPageIndex, endPageIndex);
    }

    void RefreshList(int startPage, int endPage)
    {
        // Page range to item range: pages 1..3 give indices 10 through 39.
        int startIndex = startPage * _pageItemCount;
        int endIndex = (endPage + 1) * _pageItemCount - 1;

        Camera cam = DialogManager.GetDialogCamera();
        // Screen-to-reference height ratio; dividing screen Y values by it puts them in canvas
        // units.
        float sizeY = Screen.height / GetComponent<JDCanvasScaler>().referenceResolution.y;
        float viewPortY = cam.WorldToScreenPoint(_loopList.ListView.ScrollRect.viewport.position).y / sizeY;

        P_FleetChipInfo info = null;
        // The anchor is the first chip of the first old page that stays in the new window. Moving
        // from 0..2 to 1..3 picks page 1, so the anchor is index 10.
        for (int i = _pageArea[0]; i <= _pageArea[1]; i++)
        {
            if (i >= startPage && i <= endPage)
            {
                var index = i * _pageItemCount;
                if (_listShowChips.Count <= index)
                {
                    break;
                }
                info = _listShowChips[index];
                break;
            }
        }
        float oldSeletItemY = 0;

        if (info != null)
        {
            // Records the anchor's current screen height before the list is cleared.
            for (int i = 0; i < _loopList.ListView.ItemCount; i++)
            {
                var item = (_SelectChipItem) _loopList.ListView._listItems[i];
                if (item.ChipInfo == info)
                {
                    oldSeletItemY = cam.WorldToScreenPoint(item.transform.position).y / sizeY;
                    break;
                }
            }
        }

        _pageArea[0] = startPage;
        _pageArea[1] = endPage;
        float sizey = 0;
        _loopList.Clear();
        for (int i = startIndex; i <= endIndex; i++)
        {
            var item = AddItemByIndex(i);
            if (item != null)
            {
                // A zero height is treated as "anchor not found". The offset adds the height of
                // the lines above the anchor to its old distance from the viewport and clamps the
                // result at 0. This keeps the anchor at about the same spot on screen.
                if (item.ChipInfo == info && oldSeletItemY != 0)
                {
                    float newY = sizey + oldSeletItemY - viewPortY;
                    _loopList.SetContentOffset(Math.Max(newY, 0));
                }
                // Adds each line's height plus the 10-unit spacing, giving the content height
                // above the next line.
                sizey += item.RectTransform.sizeDelta.y + _itemSpacing;
            }
        }
        _loopList.AddDeleteLineEnd();
    }
    
    private _SelectChipItem AddItemByIndex(int i)
    {
        // Returns null past the end or for dog-food chips, so a page can hold fewer than ten
        // lines.
        if (i >= _listShowChips.Count)
        {
            return null;
        }
        var info = _listShowChips[i];
        var cfg = Cfg.FleetChip.GetChipData(info.chip_id);
        if (cfg.is_dog_food != 0)
        {
            return null;
        }
        var item = _loopList.AddNewLine<_SelectChipItem>(true);
        item.Refresh(info, _selectList, _teamId, OnSelect);
        return item;
    }

    protected override void OnClose()
    {
        // Clears the selection and list on close, so the next opening starts with nothing
        // selected.
        _selectList.Clear();
        _loopList.Clear();
    }
}
