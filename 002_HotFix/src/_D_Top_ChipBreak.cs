/*
 * Lets the player pick up to six chips to break down into crystals, and shows the expected yield.
 * The selection lives in the dialog's _selectIds list, and each of the six slot items receives
 * that same list on every redraw. Tapping a slot opens a picker whose result comes back as the
 * ChipBreakItemSelect event, which replaces the list and redraws. The one-click button fills the
 * list from the player's chips using per-quality flags stored under CanBreakChipQua_ keys, which
 * the settings dialog edits. OnShow is the single redraw path: it refreshes the slots first and
 * then the yield text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ChipBreak : Dialog
{
    public override bool IsFullScreen()
    {
        return false;
    }

    /// <summary>
    /// Ids of the chips chosen for breaking, in slot order, so index i is drawn in slot i. It is
    /// cleared after a break is issued and on close.
    /// </summary>
    private List<int> _selectIds = new List<int>();

    /// <summary>
    /// Cap on the selection, matching the six slot objects built in InitRef. One-click stops adding
    /// once this many ids are held.
    /// </summary>
    private readonly int _MaxSelectChipCount = 6;

    /// <summary>
    /// Lower end of the quality range the one-click fill scans. Both ends are inclusive.
    /// </summary>
    private readonly int _MinSelectChipQua = (int) Quality.A;

    private readonly int _MaxSelectChipQua = (int) Quality.SSR;

    private List<_ChipBreakSlotItem> _listChipBreakSlot;

    private Text _textExpect;

    private Button _btnOnelickSet;

    private Button _btnBreak;

    private Button _btnSetting;

    protected override void InitRef()
    {
        // Slot order here sets which selected id each slot shows, because UpdateSelectList pairs
        // slot i with _selectIds[i].
        _listChipBreakSlot = new List<_ChipBreakSlotItem>
        {
            transform.Find("Main/Main/01").gameObject.AddBehaviour<_ChipBreakSlotItem>(),
            transform.Find("Main/Main/02").gameObject.AddBehaviour<_ChipBreakSlotItem>(),
            transform.Find("Main/Main/03").gameObject.AddBehaviour<_ChipBreakSlotItem>(),
            transform.Find("Main/Main/04").gameObject.AddBehaviour<_ChipBreakSlotItem>(),
            transform.Find("Main/Main/05").gameObject.AddBehaviour<_ChipBreakSlotItem>(),
            transform.Find("Main/Main/06").gameObject.AddBehaviour<_ChipBreakSlotItem>(),
        };

        _textExpect = transform.Find<Text>("Main/Main/Text/TextExpect", true);

        _btnOnelickSet = transform.Find<Button>("Main/Main/BtnOneClickSet", true);

        _btnBreak = transform.Find<Button>("Main/Main/BtnBreak", true);

        _btnSetting = transform.Find<Button>("Main/Tipsbtn", true);
    }

    protected override void OnCreate()
    {
        // The picker opened from a slot broadcasts the chosen ids. They are copied into a new list
        // so the dialog owns its own selection, and then everything is redrawn.
        AddEvent<int[]>(EventCenter.Instance.ChipBreakItemSelect, list =>
        {
            _selectIds = list.ToList();
            OnShow();
        });

        // Any chip data update redraws the slots and totals from current chip info.
        AddEvent(EventCenter.Instance.FleetChipUpdate, () =>
        {
            OnShow();
        });

        _btnOnelickSet.onClick.AddListener(() =>
        {
            // Builds the set of qualities the player allows for auto-selection. A quality with no
            // stored flag defaults to 1 (allowed) below S and to 0 (not allowed) at S and above. A
            // stored value above zero enables the quality.
            var canBreakQualityList = new HashSet<int>();
            for (var i = _MinSelectChipQua; i <= _MaxSelectChipQua; i++)
            {
                var key = $"CanBreakChipQua_{i}";
                var enableQualitItem = (i >= (int) Quality.S) ? 0 : 1;
                if (Singleton<PlayerFlagsInfo>.Instance.GetFlagInt(key, enableQualitItem) > 0)
                {
                    canBreakQualityList.Add(i);
                }
            }

            // The previous selection is dropped, so one-click replaces the selection rather than
            // adding to it.
            _selectIds.Clear();
            var chipInfoList = Singleton<FleetChipInfo>.Instance.ChipInfoList;
            // Sort order: chips with isDogFood false come first, then lower quality values, then
            // lower ids. For example, a chip of lower quality with id 7 sorts before a
            // higher-quality chip with id 3, so lower qualities fill the six slots first.
            chipInfoList.Sort((a, b) =>
            {
                if (a.isDogFood && !b.isDogFood)
                    return 1;

                if (!a.isDogFood && b.isDogFood)
                    return -1;

                var qua1 = a.qua;
                var qua2 = b.qua;
                if (qua1 != qua2)
                {
                    return qua1.CompareTo(qua2);
                }

                return a.id.CompareTo(b.id);
            });
            // A chip is taken only if it is not dog food, has team_id zero or less, and has an
            // allowed quality. After six chips, later matches are ignored.
            for (var i = 0; i < chipInfoList.Count; i++)
            {
                var chip = chipInfoList[i];
                if (!chip.isDogFood &&
                    chip.team_id <= 0 &&
                    canBreakQualityList.Contains(chip.qua))
                {
                    if (_selectIds.Count >= _MaxSelectChipCount)
                    {
                        break;
                    }

                    _selectIds.Add(chip.id);
                }
            }

            // An empty result still falls through to OnShow, which redraws the slots as empty.
            if (_selectIds.Count == 0)
            {
                Alert.Ok(Lang.Get("指挥官当前没有用于拆解的芯片"));
            }

            OnShow();
        });

        _btnBreak.onClick.AddListener(() =>
        {
            // With nothing selected, the player is warned and the handler stops before any break
            // request.
            if (_selectIds.Count == 0)
            {
                Alert.Ok(Lang.Get("请选择需要拆解的芯片"));
                return;
            }

            var opcode = (int) P_NotHintTipsOpcode.ChipBreakTips;
            // The stored prompt flag for this opcode decides between breaking at once and asking
            // through a yes/no dialog first.
            var hasNoLongerShow = Uinfo.Instance.Prompt.GetValue(opcode);
            if (!hasNoLongerShow)
            {
                var hasBusy = false;
                // Any selected chip with a non-zero team_id blocks the whole break. Nothing is
                // sent, and the selection is kept because the return comes before the clear.
                for (var i = 0; i < _selectIds.Count; i++)
                {
                    var chipInfo = Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectIds[i]);
                    if (chipInfo.team_id != 0)
                    {
                        hasBusy = true;
                        break;
                    }
                }

                if (hasBusy)
                {
                    Alert.Ok(Lang.Get("所选部分芯片正装备在舰队中，无法被拆解"));
                    return;
                }

                // The selection is cleared after the request is issued, but the view is not
                // redrawn at this point.
                Singleton<FleetChipInfo>.Instance.ChipBreak(_selectIds);
                _selectIds.Clear();
            }
            else
            {
                // The dialog's checkbox starts from the current flag. On Yes, the checkbox state
                // is saved under the same opcode, and then the same team check and break run.
                var alert = _AlertWithPrompt.YesNo(Lang.Get("拆解后所选芯片将会消失，是否确定拆解"),
                    prompt: hasNoLongerShow);
                alert.SetYesCallbackWithPrompt(() =>
                {
                    Singleton<PromptInfo>.Instance.SetPrompt(opcode, alert.setPrompt);
                    alert.Close();

                    var hasBusy = false;
                    for (var i = 0; i < _selectIds.Count; i++)
                    {
                        var chipInfo = Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectIds[i]);
                        if (chipInfo.team_id != 0)
                        {
                            hasBusy = true;
                            break;
                        }
                    }

                    if (hasBusy)
                    {
                        Alert.Ok(Lang.Get("所选部分芯片正装备在舰队中，无法被拆解"));
                        return;
                    }

                    Singleton<FleetChipInfo>.Instance.ChipBreak(_selectIds);
                    _selectIds.Clear();

                });
            }
        });

        _btnSetting.onClick.AddListener(() =>
        {
            // The settings dialog needs OnShow to draw its rows from the stored flags.
            DialogManager.Show<_D_Top_ChipBreakSetting>().OnShow();
        });
    }

    /// <summary>
    /// Redraws the slots before the yield text; both read _selectIds and current chip info.
    /// </summary>
    public void OnShow()
    {
        UpdateSelectList();
        UpdateTotalGetExpect();
    }

    protected override void OnClose()
    {
        // Closing discards the selection, so a reopened dialog starts with empty slots.
        _selectIds.Clear();
    }


    /// <summary>
    /// Each slot gets the chip for its index, or null when the selection is shorter, which shows
    /// the empty look. Every slot also gets the same list reference, which it hands to the picker
    /// as the current choice.
    /// </summary>
    private void UpdateSelectList()
    {
        for (var i = 0; i < _listChipBreakSlot.Count; i++)
        {
            var chipInfo = _selectIds.Count > i ? Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectIds[i]) : null;
            _listChipBreakSlot[i].Refresh(chipInfo, _selectIds);
        }
    }

    /// <summary>
    /// Sums the break reward of every selected chip by reward item, skipping rewards that are null
    /// or are any other item. For example, chips giving 5, 5 and 2 normal crystals give
    /// totalCrystal 12 and totalECrystal 0, so the single-item line shows icon 1 x12.
    /// </summary>
    private void UpdateTotalGetExpect()
    {
        var _icon01 = Cfg.Item.GetItemData(ItemId.ChipChangeCrystal).icon2;
        var _icon02 = Cfg.Item.GetItemData(ItemId.ChipChangeECrystal).icon2;
        
        var totalCrystal = 0;
        var totalECrystal = 0;
        for (var i = 0; i < _selectIds.Count; i++)
        {
            var chipInfo = Singleton<FleetChipInfo>.Instance.FindChipInfo(_selectIds[i]);
            var reward = Cfg.FleetChip.GetMaterialRewardByChipBreak(chipInfo.chip_id);
            if (reward == null)
                continue;

            if (reward.id == ItemId.ChipChangeCrystal)
            {
                totalCrystal += reward.count;
            }
            else if (reward.id == ItemId.ChipChangeECrystal)
            {
                totalECrystal += reward.count;
            }
        }

        // The format depends on which totals are positive: both, only the first, only the second,
        // or neither. With neither, the text is emptied.
        if (totalCrystal > 0 && totalECrystal > 0)
        {
            _textExpect.text = Lang.Get("本次拆解预计获得{0}x{1}，{2}x{3}", 
                "<MixType = Image content=Item/" + _icon01 + "/>",
                totalCrystal,
                "<MixType = Image content=Item/" + _icon02 + "/>",
                totalECrystal
            );
        }
        else if (totalCrystal > 0)
        {
            _textExpect.text = Lang.Get("本次拆解预计获得{0}x{1}", 
                "<MixType = Image content=Item/" + _icon01 + "/>",
                totalCrystal);
        }
        else if (totalECrystal > 0)
        {
            _textExpect.text = Lang.Get("本次拆解预计获得{0}x{1}",
                "<MixType = Image content=Item/" + _icon02 + "/>",
                totalECrystal);
        }
        else
        {
            _textExpect.text = string.Empty;
        }
    }
}

internal class _ChipBreakSlotItem : JDBehaviour
{
    private Image _icon;

    private Image _iconQua;

    private Text _textLv;

    private Button _btnSelect;

    private GameObject _objBusy;

    private GameObject _objFree;

    /// <summary>
    /// Chip shown in this slot, or null for an empty slot. It is set only through Refresh.
    /// </summary>
    public P_FleetChipInfo ChipInfo;

    private List<int> _selectIds; //组件不保存数据，由dialog外部进行设置

    private readonly int _MaxSelectChipCount = 6;

    /// <summary>
    /// Wires the select button once; the slot has no data until Refresh is called.
    /// </summary>
    public override void Awake()
    {
        _icon = transform.Find<Image>("Busy/Img_icon", true);
        _iconQua = transform.Find<Image>("Busy/Img_qua", true);
        _textLv = transform.Find<Text>("Busy/Text", true);
        _btnSelect = transform.Find<Button>("Btn_change", true);
        _objBusy = transform.Find<GameObject>("Busy", true);
        _objFree = transform.Find<GameObject>("Free", true);
        _btnSelect.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Null switches to the Free look. Otherwise the Busy look shows the icon and a quality colour
    /// looked up by chip_id, plus a +level label only when lv is above zero.
    /// </summary>
    public void Refresh(P_FleetChipInfo chipInfo, List<int> selectIds)
    {
        ChipInfo = chipInfo;
        _selectIds = selectIds;
        if (ChipInfo == null)
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
        }
        else
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);
            var qua = Cfg.FleetChip.GetQuality(ChipInfo.chip_id);
            _icon.sprite = Cfg.FleetChip.GetChipIcon(ChipInfo.chip_id);
            _iconQua.color = _ColorConfig.GetQuaColorHSV(qua);
            _textLv.text = ChipInfo.lv > 0 ? Lang.Get("+{0}", ChipInfo.lv) : string.Empty;
        }
    }

    /// <summary>
    /// Opens the chip picker only if at least one chip has team_id zero or less. The picker's
    /// result is turned into an id array and broadcast, and the owning dialog's listener then
    /// replaces its selection.
    /// </summary>
    private void OnClick()
    {
        var hasCanBreakChip = false;
        var chipInfoList = Singleton<FleetChipInfo>.Instance.ChipInfoList;
        for (var i = 0; i < chipInfoList.Count; i++)
        {
            if (chipInfoList[i].team_id <= 0)
            {
                hasCanBreakChip = true;
                break;
            }
        }

        if (!hasCanBreakChip)
        {
            Alert.Ok(Lang.Get("指挥官当前没有用于拆解的芯片"));
        }
        else
        {
            DialogManager.Show<_D_Top_SelectBreakChip>().OnShow(_selectIds, list =>
            {
                var ids = new int[list.Count];
                for (var i = 0; i < list.Count; i++)
                {
                    ids[i] = list[i].id;
                }

                EventCenter.Instance.ChipBreakItemSelect.Broadcast(ids);
            });
        }
    }
}
