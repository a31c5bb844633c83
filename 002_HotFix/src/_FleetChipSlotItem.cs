/*
 * Shows one chip slot of a fleet team. Refresh looks up the team's chips and shows either the
 * equipped chip's icon, name, quality colours and level, or the empty state. Clicks have two
 * modes: with a callback they report the slot number to the caller, and without one a filled slot
 * opens the chip preview and an empty slot opens chip selection for that team and slot. OnSelect
 * highlights this item only when its slot matches the given one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _FleetChipSlotItem : JDBehaviour
{
    #region Variables

    private Image _iconChip;

    private Image _iconQua;

    private JDText _textName;

    private JDText _textLv;

    private Button _btnBusy;
    private Button _btnFree;

    private GameObject _objBusy;
    private GameObject _objFree;

    private GameObject _objInvalidTip;

    private GameObject _objSelect;

    private P_FleetChipInfo _chipInfo;

    private int _teamId;

    private int _slot;

    /// <summary>
    /// Set on each Refresh; when it is null, clicks open dialogs instead of reporting the slot.
    /// </summary>
    private System.Action<int> _callback;

    #endregion

    #region PropertyAccess

    public P_FleetChipInfo ChipInfo
    {
        get { return _chipInfo; }
    }

    public int Slot
    {
        get { return _slot; }
    }

    #endregion

    #region Override

    public override void Awake()
    {
        _iconChip = transform.Find<Image>("Busy/Icon/ImageIcon", true);
        _iconQua = transform.Find<Image>("Busy/Icon/ImageQua", true);
        _textName = transform.Find<JDText>("Busy/TextChipName", true);
        _textLv = transform.Find<JDText>("Busy/Icon/TextLv", true);
        _btnBusy = transform.Find<Button>("Busy/Icon/ImageIcon", true);
        _btnFree = transform.Find<Button>("Free/Icon", true);
        _objBusy = transform.Find("Busy").gameObject;
        _objFree = transform.Find("Free").gameObject;
        // The invalid tip and the select mark may be absent from the prefab; every later use
        // checks them for null.
        _objInvalidTip = transform.Find<GameObject>("Busy/InvalidTip", false);
        _objSelect = transform.Find<GameObject>("Select", false);

        _btnBusy.onClick.AddListener(() =>
        {
            if (_callback == null)
            {
                DialogManager.Show<_D_PreviewChipDetail>().OnShowDetail(ChipInfo);
            }
            else
            {
                _callback(_slot);
            }
        });

        _btnFree.onClick.AddListener(ChangeSlotChip);
    }

    #endregion

    #region Function

    private void ChangeSlotChip()
    {
        if (_callback == null)
        {
            DialogManager.Show<_D_SelectFleetChip>().OnShow(_teamId, _slot);
        }
        else
        {
            _callback(_slot);
        }
    }

    #endregion

    #region 界面操作

    public void Refresh(int teamId, int slot, System.Action<int> callback = null)
    {
        _teamId = teamId;
        _slot = slot;
        _chipInfo = null;
        _callback = callback;
        // The first chip whose slot_id equals the slot wins; with no match, _chipInfo stays null
        // and the free state shows.
        List<P_FleetChipInfo> chipList = Singleton<FleetChipInfo>.Instance.FindChipInfoByTeamId(teamId);
        for (int i = 0; i < chipList.Count; i++)
        {
            P_FleetChipInfo chipInfo = chipList[i];
            if (chipInfo.slot_id == slot)
            {
                _chipInfo = chipInfo;
                break;
            }
        }
        if (_chipInfo != null)
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);
            _iconChip.sprite = Cfg.FleetChip.GetChipIcon(_chipInfo.chip_id);
            _textName.text = Cfg.FleetChip.GetChipName(_chipInfo.chip_id, _chipInfo.lv);
            int quality = Cfg.FleetChip.GetQuality(_chipInfo.chip_id);
            // The quality frame uses the HSV colour variant, while the name uses the plain quality
            // colour.
            _iconQua.color = _ColorConfig.GetQuaColorHSV(quality);
            _textName.color = _ColorConfig.GetQuaColor(quality);
            // A chip at level 3 shows "+3".
            _textLv.text = string.Format("+{0}", _chipInfo.lv);
            if (_objInvalidTip != null)
            {
                // The tip shows when FleetChipInfo reports that the chip's captain condition is
                // not met.
                _objInvalidTip.SetActive(!Singleton<FleetChipInfo>.Instance.CheckChipCaptainCondition(_chipInfo));
            }
        }
        else
        {
            _objBusy.SetActive(false);
            _objFree.SetActive(true);
        }

        // Each refresh clears the highlight; OnSelect must be called again to mark the slot.
        if (_objSelect != null)
        {
            _objSelect.SetActive(false);
        }
    }

    #endregion

    public void OnSelect(int slot)
    {
        if (_objSelect == null)
        {
            return;
        }
        _objSelect.SetActive(_slot == slot);
    }
}
