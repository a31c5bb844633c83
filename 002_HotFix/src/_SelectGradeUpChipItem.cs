/*
 * Draws one chip slot in a selection grid. Refresh binds a chip and a click callback and draws the
 * icon, quality color, level and team badge. RefreshBlank shows an empty slot. OnSelect toggles
 * the highlight by comparing a given chip with the bound one. Clicking the icon reports the bound
 * chip to the callback; blank slots ignore clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 芯片选择
/// </summary>
public class _SelectGradeUpChipItem : ListItem
{
    public RectTransform RectTransform { get; private set; }
    P_FleetChipInfo _chipInfo;

    private Image _imgIcon;

    private Image _imgQua;

    private Button _btnSelect;

    private GameObject _objBusy;

    private GameObject _objFree;

    private GameObject _objSelectTag;

    Text _textLv;
    
    Image _imgFleetCornerBack;
    Text _textFleet;

    public P_FleetChipInfo ChipInfo { get { return _chipInfo; } }

    private Action<P_FleetChipInfo> _selectCallback;

    public override void OnCreate()
    {
        _imgIcon = transform.Find<Image>("Busy/ImageIcon", true);
        _imgQua = transform.Find<Image>("Busy/ImageQua", true);
        // The select button sits on the icon object, so clicking the icon triggers selection.
        _btnSelect = transform.Find<Button>("Busy/ImageIcon", true);
        _objSelectTag = transform.Find("Select").gameObject;
        _objBusy = transform.Find("Busy").gameObject;
        _objFree = transform.Find("Free").gameObject;
        _textLv = transform.Find<Text>("Busy/TextLv", true);

        _imgFleetCornerBack = transform.Find<Image>("Busy/FleetBack");
        _textFleet = transform.Find<Text>("Busy/FleetBack/FleetText");
      

        RectTransform = gameObject.GetComponent<RectTransform>();

        _btnSelect.onClick.AddListener(OnSelected);
    }

    void OnSelected()
    {
        // Blank slots hold null, so their clicks are ignored.
        if (_chipInfo != null)
        {
            _selectCallback?.Invoke(_chipInfo);
        }
    }

    public void Refresh(P_FleetChipInfo chipInfo, Action<P_FleetChipInfo> selectCallback)
    {
        _chipInfo = chipInfo;
        _selectCallback = selectCallback;
        // Rebinding always clears the highlight; the caller must call OnSelect afterwards to
        // restore it.
        _objSelectTag.SetActive(false);
        _objBusy.SetActive(true);
        _objFree.SetActive(false);

        _imgIcon.sprite = Cfg.FleetChip.GetChipIcon(chipInfo.chip_id);

        int cfgQua = Cfg.FleetChip.GetQuality(chipInfo.chip_id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(cfgQua);

        // Level 0 shows nothing; level 3 shows "+3".
        _textLv.text = chipInfo.lv > 0 ? string.Format("+{0}", chipInfo.lv) : string.Empty;
      

        // The team badge appears only for chips assigned to a team (team_id > 0). Its color comes
        // from a quality value derived from the team id.
        _imgFleetCornerBack.gameObject.SetActive(_chipInfo.team_id > 0);

        if (_chipInfo.team_id > 0)
        {
            int team = GameRules.TeamIdToQua(_chipInfo.team_id);
            _imgFleetCornerBack.color = _ColorConfig.GetQuaColorHSV(team);
            _textFleet.text = ShipYardInfo.Instance.GetFleetNameOfPosByTeamId(_chipInfo.team_id);
        }
        
    }

    public void RefreshBlank()
    {
        _chipInfo = null;
        _objSelectTag.SetActive(false);
        _objBusy.SetActive(false);
        _objFree.SetActive(true);
    }

    public void OnSelect(P_FleetChipInfo selectChipInfo)
    {
        // Highlights this slot only when the given chip equals the bound one.
        _objSelectTag.SetActive(selectChipInfo == _chipInfo);
    }
}
