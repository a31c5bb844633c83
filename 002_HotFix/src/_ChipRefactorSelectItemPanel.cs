/*
 * Builds the chip list shared by both tabs of the chip dialog and tracks which chip in it is
 * selected. Awake wires four triggers: the chip-select event toggles the selection, the
 * chip-update event re-reads the selected chip, the sort button flips the ordering, and the filter
 * button opens a tag picker. Each of these goes through RefreshSelectList. It rebuilds _selectList
 * from the chip store, refills the list view, and then invokes the callback given to OnShow so the
 * owning tab redraws. OnShow sets the filtering mode and clears the selection each time a tab
 * takes over the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 芯片变构界面的选择列表
/// </summary>
public class _ChipRefactorSelectItemPanel : JDBehaviour
{
    /// <summary>
    /// List view whose items are _changeChipSelectItem; RefreshSelectList clears it and rebuilds
    /// every item on each refresh.
    /// </summary>
    ListView _listSelectChips;

    /// <summary>
    /// 选中的芯片
    /// </summary>
    public P_FleetChipInfo SelectChip { get; private set; }

    /// <summary>
    /// 排序图标按钮
    /// </summary>
    Button _btnSort;

    /// <summary>
    /// 筛选图标按钮
    /// </summary>
    Button _btnScreen;

    Text _textScreen;

    Text _textSort;

    /// <summary>
    /// 当前列表筛选
    /// </summary>
    List<P_FleetChipInfo> _selectList = new List<P_FleetChipInfo>();
    /// <summary>
    /// Set by OnShow. Reform keeps only chips with a captain; Refactor keeps only chips that have a
    /// refactor target in config.
    /// </summary>
    _ChipChangeItemState _status;
    /// <summary>
    /// Run at the end of every refresh, after SelectChip and the list are up to date; the tabs pass
    /// their own redraw method here.
    /// </summary>
    Action _selectCallback;

    /// <summary>
    /// 0类型排序，1等级排序
    /// </summary>
    int _sortType = 0;
    /// <summary>
    /// 筛选类型， 以NameTag为准
    /// </summary>
    string _screenTag = string.Empty;

    public override void Awake()
    {
        _listSelectChips = ListView.Create<_changeChipSelectItem>(transform.Find("Scroll View"));

        _btnSort = transform.Find<Button>("ButtonSort/BtnSort");
        _btnScreen = transform.Find<Button>("ButtonSort/BtnScreen");

        _textScreen = transform.Find<Text>("ButtonSort/BtnScreen/Text");

        _textSort = transform.Find<Text>("ButtonSort/BtnSort/Text");

        // Toggle rule: a different chip becomes selected, and the already-selected chip clears the
        // selection. A null broadcast always ends with no selection, since both branches then
        // assign null.
        EventCenter.Instance.ChipChangeItemSelect.AddListener((P_FleetChipInfo data) =>
        {
            if (SelectChip == null || SelectChip != data)
            {
                SelectChip = data;
            }
            else
            {
                SelectChip = null;
            }
            RefreshSelectList();
        });

        // Runs only while _D_ChipRefactor is shown and a chip is selected. It swaps the held chip
        // object for the current one looked up by id, so the tab does not draw stale level or
        // captain data.
        EventCenter.Instance.FleetChipUpdate.AddListener(() =>
        {
            if (DialogManager.IsDialogShown<_D_ChipRefactor>())
            {
                if(SelectChip != null)
                {
                    SelectChip = Singleton<FleetChipInfo>.Instance.FindChipInfo(SelectChip.id);
                    RefreshSelectList();
                }
            }
        });

        _btnSort.onClick.AddListener(() =>
        {
            // Flips between 0 and 1; the label text is updated inside RefreshSelectList.
            _sortType = _sortType == 0 ? 1 : 0;
            RefreshSelectList();
        });

        _btnScreen.onClick.AddListener(() =>
        {
            // The picker receives the current tag and hands back the new one. An empty tag means
            // no filter, and the button then shows the default label.
            DialogManager.Show<_D_Top_ScreenChip>().OnShow(_screenTag, (string tag) =>
            {
                _screenTag = tag;
                RefreshSelectList();
            });
        });
    }

    /// <summary>
    /// Clearing SelectChip here means each tab switch starts with nothing selected. Because the
    /// refresh fires the new callback at once, the tab draws its empty state immediately.
    /// </summary>
    public void OnShow(_ChipChangeItemState status = _ChipChangeItemState.Reform, Action selectCallback = null)
    {
        _status = status;
        SelectChip = null;
        _selectCallback = selectCallback;
        RefreshSelectList();

    }

    void RefreshSelectList()
    {
        List<P_FleetChipInfo> chips = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        _selectList.Clear();

        _textScreen.text = string.IsNullOrEmpty(_screenTag) ? Lang.Get("筛选") : _screenTag;

        for (int i = 0; i < chips.Count; i++)
        {
            P_FleetChipInfo chipInfo = chips[i];
            cfg_team_chip cfg = Cfg.FleetChip.GetChipData(chipInfo.chip_id);
            // Only chips with is_dog_food <= 0 and quality >= 5 qualify, in either mode. For
            // example, a quality 4 chip is never listed.
            if (cfg.is_dog_food <= 0 && cfg.quality >= 5)
            {
                //可置换舰长或者可修改的
                if (_status == _ChipChangeItemState.Reform && chipInfo.captain_id == 0)
                {
                    continue;
                }
                else if (_status == _ChipChangeItemState.Refactor && Cfg.FleetChip.GetChipRefactorAfterChange(chipInfo.chip_id) == null)
                {
                    continue;
                }

                // With a tag set, a chip is kept only if its config name tag equals the tag
                // exactly.
                if (string.IsNullOrEmpty(_screenTag))
                {
                    _selectList.Add(chipInfo);
                }
                else
                {
                    if (Cfg.FleetChip.GetNameTag(chipInfo.chip_id) == _screenTag)
                    {
                        _selectList.Add(chipInfo);
                    }
                }
            }
        }

     

        _textSort.text = _sortType == 0 ? Lang.Get("类型排序") : Lang.Get("等级排序");

        // All keys sort in descending order. The first key is suit_id for sort type 0 or lv for
        // type 1, then quality, then num. Example: two chips with the same suit and qualities 6
        // and 5 put the quality 6 chip first. Full ties return 0, and List.Sort is not stable, so
        // tied chips may swap between refreshes.
        _selectList.Sort((P_FleetChipInfo a, P_FleetChipInfo b) =>
        {
            cfg_team_chip sortA = Cfg.FleetChip.GetChipData(a.chip_id);
            cfg_team_chip sortB = Cfg.FleetChip.GetChipData(b.chip_id);

            if (_sortType == 0)
            {
                if (sortA.suit_id != sortB.suit_id)
                {
                    return sortB.suit_id.CompareTo(sortA.suit_id);
                }
            }
            else
            {
                if (a.lv != b.lv)
                {
                    return b.lv.CompareTo(a.lv);
                }
            }

            if (sortA.quality != sortB.quality)
            {
                return sortB.quality.CompareTo(sortA.quality);
            }

            if (a.num != b.num)
            {
                return b.num.CompareTo(a.num);
            }
            return 0;

        });

        // Each item gets both its chip and the current selection, so it can draw its own
        // highlight.
        _listSelectChips.Clear();
        for (int i = 0; i < _selectList.Count; i++)
        {
            _listSelectChips.AddItem<_changeChipSelectItem>()
                        .Refresh(_selectList[i], SelectChip);
        }

        _selectCallback?.Invoke();
    }
}
