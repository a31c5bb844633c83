/*
 * Full-screen dialog for choosing the fleet chip in one of a team's three slots, together with the
 * detail panel class it uses for the equipped and the selected chip. OnShow takes a team id and a
 * one-based slot, makes the chip now in that slot the selection, then refreshes in order the slot
 * icons, the detail and compare panels, and the bag list of chips for that slot filtered by screen
 * tag and sorted by type or level. Clicking a slot or list item changes the selection and reruns
 * those refreshes; equip and unload go through FleetChipInfo, and its FleetChipUpdate event
 * re-fetches the selection and refreshes everything while the dialog is showing. The slot is
 * always read as _chipSlotList[_selectSlot - 1], so it must be 1 to 3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws one chip's icon, quality tint, name, level, captain requirement and attribute text, and
/// keeps the chip for ChipInfo.
/// </summary>
public class _SelectChipDetail : JDBehaviour
{
    private Image _imgIcon;
    private Image _imgQua;
    private JDText _textName;
    private JDText _textDesc;
    private JDText _textLv;
    private JDText _textCaptain;
    private RectTransform _rectTransform;
    private P_FleetChipInfo _chipInfo;
    private int _teamId;
    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("Icon/Img_icon");
        _imgQua = transform.Find<Image>("Icon/Img_qua");
        _textName = transform.Find<JDText>("Text_name");
        _textDesc = transform.Find<JDText>("Scroll View/Viewport/text");
        _textLv = transform.Find<JDText>("Icon/TextLv");
        _rectTransform = transform.GetComponent<RectTransform>();
        _textCaptain = transform.Find<JDText>("Text_Captain");
    }

    public P_FleetChipInfo ChipInfo
    {
        get => _chipInfo;
    }

    public void Refresh(P_FleetChipInfo chipInfo, int teamId)
    {
        _teamId = teamId;
        RefreshUi(chipInfo);
    }

    public void RefreshUi(P_FleetChipInfo chipInfo)
    {
        _chipInfo = chipInfo;
        _imgIcon.sprite = Cfg.FleetChip.GetChipIcon(chipInfo.chip_id);
        _textName.text = Cfg.FleetChip.GetChipName(chipInfo.chip_id, chipInfo.lv, true);
        // Config quality drives both the frame tint (HSV variant) and the name color.
        int strengLv = Cfg.FleetChip.GetQuality(chipInfo.chip_id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(strengLv);
        _textName.color = _ColorConfig.GetQuaColor(strengLv);
        // Level shows with a plus sign, e.g. lv 5 reads "+5".
        _textLv.text = string.Format("+{0}", chipInfo.lv);
        _textCaptain.text =  Cfg.FleetChip.GetNeedCaptainDesc(chipInfo.captain_id);
        _textDesc.text = Singleton<FleetChipInfo>.Instance.GetChipAttriText(chipInfo, 0, true);
    }
    
    public void RefreshBlank()
    {
        Clear();
    }

    /// <summary>
    /// Only drops the stored chip; the widgets keep what they last showed.
    /// </summary>
    public void Clear()
    {
        _chipInfo = null;
    }
}

public class _D_SelectFleetChip : Dialog
{
    private Button _btnChipTips;
    private List<_FleetChipSlotItem> _chipSlotList;
    private _SelectChipDetail _oldChipDetail;
    private _SelectChipDetail _newChipDetail;
    private Button _btnCompare;
    private Button _btnFoldCompare;
    
    private GameObject _objComparePanel;
    private Button _btnUpgrade;
    private Button _btnEquip;
    private Button _btnUnLoad;
    private GameObject _objDetailPanel;
    private GameObject _objFreeTips;
    private JDText _textSortType;
    private Button _btnSort;
    
    private JDText _textScreenType;
    private string _screenTag = string.Empty;
    private Button _btnScreen;
    
    private ListView _listViewSelectChip;
    private int _teamId;
    private int _selectSlot;
    private int _sortType;
    private P_FleetChipInfo _selectInfo;

    
    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _btnChipTips = transform.Find<Button>("Menu/Image/ButtonTips");
        // List order differs from child names: index 0 is child 02, 1 is 03 and 2 is 01, and
        // RefreshTeamSlot numbers them by index, so slot 1 is object 02.
        _chipSlotList = new List<_FleetChipSlotItem>
        {
            transform.Find("Menu/Icon/02").gameObject.AddBehaviour<_FleetChipSlotItem>(),
            transform.Find("Menu/Icon/03").gameObject.AddBehaviour<_FleetChipSlotItem>(),
            transform.Find("Menu/Icon/01").gameObject.AddBehaviour<_FleetChipSlotItem>(),
        };
        _oldChipDetail = transform.Find("Tips/01").gameObject.AddBehaviour<_SelectChipDetail>();
        _newChipDetail = transform.Find("Mid/Busy/ChipInfo").gameObject.AddBehaviour<_SelectChipDetail>();
        _btnCompare = transform.Find<Button>("Mid/Busy/ButtonCompare");
        _btnFoldCompare = transform.Find<Button>("Tips/ButtonFold");
        _objComparePanel = transform.Find<GameObject>("Tips");
        _btnUpgrade = transform.Find<Button>("Mid/Busy/ButtonReform");
        _btnEquip = transform.Find<Button>("Mid/Busy/ButtonEquip");
        _btnUnLoad = transform.Find<Button>("Mid/Busy/ButtonUnload");
        _objDetailPanel = transform.Find<GameObject>("Mid/Busy");
        _objFreeTips = transform.Find<GameObject>("Mid/FreeText");
        _textSortType = transform.Find<JDText>("Bag/Sort/ButtonSort/Text");
        _btnSort = transform.Find<Button>("Bag/Sort/ButtonSort");
        _textScreenType = transform.Find<JDText>("Bag/Sort/ButtonScreen/Text");
        _btnScreen = transform.Find<Button>("Bag/Sort/ButtonScreen");
        _listViewSelectChip = ListView.Create<_SelectFleetChipItem>(transform.Find("Bag/Scroll View"));
    }
    
    protected override void OnCreate()
    {
        InitButtons();
        InitEvents();
    }

    private void InitButtons()
    {
        _btnCompare.onClick.AddListener(() => { OpenComparePanel(); });
        _btnFoldCompare.onClick.AddListener(() => { CloseComparePanel(); });
        _btnUpgrade.onClick.AddListener(() => { DialogManager.Show<_D_ChipGradeUp>().OnShow(_selectInfo); });
        _btnEquip.onClick.AddListener(() =>
        {
            // Equips the selected chip into the current team and slot; the compare panel folds
            // when the completion callback runs.
            Singleton<FleetChipInfo>.Instance.PutOnFleetChip(_selectInfo.id, _teamId, _selectSlot, () =>
            {
                this.CloseComparePanel();
            });
        });
        _btnUnLoad.onClick.AddListener(() =>
        {
            // The chip is held locally and the selection cleared first, so later refreshes show
            // the free-slot tips rather than the removed chip.
            P_FleetChipInfo unloadTmp = _selectInfo;
            _selectInfo = null;
            Singleton<FleetChipInfo>.Instance.TakeOffFleetChip(unloadTmp.id, _teamId, () =>
            {
                this.CloseComparePanel();
            });
        });
        
        _btnSort.onClick.AddListener(() =>
        {
            // Toggles between 0 (type order) and 1 (level order).
            _sortType = _sortType == 0 ? 1 : 0;
            RefreshSelectChipList();
        });
        _btnScreen.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_ScreenChip>().OnShow(_screenTag, (tag) =>
            {
                _screenTag = tag;
                // After a new screen tag is picked, the selection resets to the chip equipped in
                // the current slot before detail and list are redrawn.
                _selectInfo = _chipSlotList[_selectSlot - 1].ChipInfo;
                RefreshSelectChipDetail();
                RefreshSelectChipList();
            });
        });

        _btnChipTips.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(Lang.Get("芯片加成"),
                Singleton<FleetChipInfo>.Instance.GetTeamChipAttriText(_teamId), _btnChipTips.transform.position,
                 Direction.LeftDown, 250f, new Vector2(-25, -25));
        });
    }

    private void InitEvents()
    {
        EventCenter.Instance.FleetChipUpdate.AddListener(() =>
        {
            // Updates while hidden are skipped; OnShow rebuilds everything when the dialog opens
            // again.
            if (!IsShowing)
            {
                return;
            }

            if (_selectInfo != null)
            {
                // The selection is looked up again by id so changes such as a new level are shown.
                _selectInfo = Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectInfo.id);
            }
            RefreshTeamSlot();
            RefreshSelectChipDetail();
            RefreshSelectChipList();
        });
    }
    
    public void OnShow(int team_id, int slot)
    {
        _teamId = team_id;
        _selectSlot = slot;
        RefreshTeamSlot();
        _selectInfo = _chipSlotList[_selectSlot - 1].ChipInfo;
        RefreshSelectChipDetail();
        RefreshSelectChipList();
        CloseComparePanel();
    }
    
    private void RefreshTeamSlot()
    {
        for (int i = 0; i < _chipSlotList.Count; i++)
        {
            _FleetChipSlotItem chipSlotItem = _chipSlotList[i];
            // Slots are numbered index + 1, and each item gets the current slot and OnSelectSlot
            // as its click handler.
            chipSlotItem.Refresh(_teamId, i + 1, OnSelectSlot);
            chipSlotItem.OnSelect(_selectSlot);
        }
    }

    private void RefreshSelectChipDetail()
    {
        // The chip equipped in the current slot; with none there is nothing to compare, so the
        // compare panel closes.
        P_FleetChipInfo oldChipInfo = _chipSlotList[_selectSlot - 1].ChipInfo;
        if (oldChipInfo != null)
        {
            _oldChipDetail.Refresh(oldChipInfo, _teamId);
        }
        else
        {
            CloseComparePanel();
        }

        if (this._selectInfo != null)
        {
            _objDetailPanel.SetActive(true);
            _objFreeTips.SetActive(false);
            _newChipDetail.Refresh(_selectInfo, _teamId);
            // Selecting the chip already equipped here offers Unload instead of Equip and folds
            // the compare panel; any other chip offers Equip.
            if (oldChipInfo != null && oldChipInfo.id == _selectInfo.id)
            {
                _btnEquip.gameObject.SetActive(false);
                _btnUnLoad.gameObject.SetActive(true);
                CloseComparePanel();
            }
            else
            {
                _btnEquip.gameObject.SetActive(true);
                _btnUnLoad.gameObject.SetActive(false);
            }
        }
        else
        {
            // With nothing selected both panels hide and the free-slot tips show.
            _objDetailPanel.SetActive(false);
            _objComparePanel.SetActive(false);
            _objFreeTips.SetActive(true);
        }
    }
    
    private void RefreshSelectChipList()
    {
        List<P_FleetChipInfo> allChips = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        List<P_FleetChipInfo> shownChips = new List<P_FleetChipInfo>();
        // The screen button shows the active tag, or the default label when there is none.
        _textScreenType.text = string.IsNullOrEmpty(_screenTag) ? Lang.Get("筛选") : _screenTag;
        for (int i = 0; i < allChips.Count; i++)
        {
            P_FleetChipInfo chipInfo = allChips[i];
            // Only chips whose config slot equals the current slot are listed; a non-empty screen
            // tag also requires the chip's name tag to match exactly.
            if (Cfg.FleetChip.GetChipData(chipInfo.chip_id).slot == _selectSlot)
            {
                if (string.IsNullOrEmpty(_screenTag))
                {
                    shownChips.Add(allChips[i]);
                }
                else
                {
                    string tag = Cfg.FleetChip.GetNameTag(chipInfo.chip_id);
                    if (tag == _screenTag)
                        shownChips.Add(allChips[i]);
                }
            }
        }
        
        
        _textSortType.text = _sortType == 0 ? Lang.Get("类型排序") : Lang.Get("等级排序");
        // Descending order: type order compares suit_id first and level order compares lv first,
        // then both fall back to quality and then num, highest first. In level order a +5 chip
        // comes before a +3 chip whatever their quality, and two +5 chips are ordered by quality.
        shownChips.Sort((a, b) =>
        {
            cfg_team_chip cfgA = Cfg.FleetChip.GetChipData(a.chip_id);
            cfg_team_chip cfgB = Cfg.FleetChip.GetChipData(b.chip_id);
            if (_sortType == 0)
            {
                if (cfgA.suit_id != cfgB.suit_id)
                {
                    return cfgB.suit_id.CompareTo(cfgA.suit_id);
                }
            }
            else if (_sortType == 1)
            {
                if (a.lv != b.lv)
                {
                    return b.lv.CompareTo(a.lv);
                }
            }

            if (cfgA.quality != cfgB.quality)
            {
                return cfgB.quality.CompareTo(cfgA.quality);
            }

            if (a.num != b.num)
            {
                return b.num.CompareTo(a.num);
            }

            return 0;
        });
        
        // The list is rebuilt from scratch; each item gets the current selection to compare with
        // and OnSelectChip as its click handler.
        _listViewSelectChip.Clear();
        for (int i = 0; i < shownChips.Count; i++)
        {
            _SelectFleetChipItem selectItem = _listViewSelectChip.AddItem<_SelectFleetChipItem>();
            selectItem.Refresh(shownChips[i], _selectInfo, OnSelectChip);
        }
    }

    private void OnSelectSlot(int slot)
    {
        // Clicking the slot already shown does nothing; otherwise the slot's equipped chip becomes
        // the selection and the bag list switches to chips of that slot.
        if (_selectSlot == slot)
        {
            return;
        }

        _selectSlot = slot;
        RefreshTeamSlot();
        _selectInfo = _chipSlotList[_selectSlot - 1].ChipInfo;
        RefreshSelectChipDetail();
        RefreshSelectChipList();
        CloseComparePanel();
    }
    
    private void OnSelectChip(P_FleetChipInfo selectInfo)
    {
        _selectInfo = selectInfo;
        // Every list item gets the new chip id so it can set its own selected look.
        for (int i = 0; i < _listViewSelectChip.ItemCount; i++)
        {
            _SelectFleetChipItem selectItem = (_SelectFleetChipItem) _listViewSelectChip._listItems[i];
            selectItem.SetSelect(selectInfo.id);
        }
        RefreshSelectChipDetail();
        P_FleetChipInfo oldInfo = _chipSlotList[_selectSlot - 1].ChipInfo;
        // The compare panel opens only when a different chip is equipped in this slot.
        if (oldInfo != null && oldInfo.id != _selectInfo.id)
        {
            OpenComparePanel();
        }
        else
        {
            CloseComparePanel();
        }
    }

    private void OpenComparePanel()
    {
        _objComparePanel.SetActive(true);
        // While the panel is open its own button hides; CloseComparePanel decides whether it comes
        // back.
        _btnCompare.gameObject.SetActive(false);
    }

    private void CloseComparePanel()
    {
        _objComparePanel.SetActive(false);
        var oldInfo = _chipSlotList[_selectSlot - 1].ChipInfo;
        // The compare button shows only while the slot holds a chip other than the selection.
        _btnCompare.gameObject.SetActive(oldInfo != null && oldInfo.id != _selectInfo.id);
    }

    protected override void OnClose()
    {
        // The screen filter resets on close, while the sort type is kept for the next opening.
        _screenTag = string.Empty;
    }
}
