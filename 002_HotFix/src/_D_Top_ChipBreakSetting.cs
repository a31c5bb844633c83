/*
 * Shows one toggle row per chip quality, starting at Quality.A, for whether the break dialog's
 * one-click fill may pick chips of that quality. Each row reads and writes a player flag named
 * CanBreakChipQua_ followed by the quality number. OnShow must run after opening so that every row
 * is bound to its quality.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_Top_ChipBreakSetting : Dialog
{
    public override bool IsFullScreen()
    {
        return false;
    }

    private List<_ChipBreakSettingItem> _listSettings;

    private Button _btnClose;

    protected override void InitRef()
    {
        // Four rows are built here. OnShow binds row i to quality (int)Quality.A + i, so the row
        // order sets which quality each row edits.
        _listSettings = new List<_ChipBreakSettingItem>
        {
            transform.Find("Main/Scroll View/Viewport/Content/01").gameObject.AddBehaviour<_ChipBreakSettingItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/02").gameObject.AddBehaviour<_ChipBreakSettingItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/03").gameObject.AddBehaviour<_ChipBreakSettingItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/04").gameObject.AddBehaviour<_ChipBreakSettingItem>(),

        };

        _btnClose = transform.Find<Button>("CloseButton", true);
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        for (var i = 0; i < _listSettings.Count; i++)
        {
            _listSettings[i].Refresh(i + (int) Quality.A);
        }
    }
}

internal class _ChipBreakSettingItem : JDBehaviour
{
    private Button _btnOpen;

    private Button _btnClose;

    private Text _textOpenText;

    private Text _textCloseText;

    /// <summary>
    /// Quality this row edits, set by Refresh. The button handlers build the flag key from it.
    /// </summary>
    private int _selectQua;

    public override void Awake()
    {
        _btnOpen = transform.Find<Button>("Button_Open", true);
        _btnClose = transform.Find<Button>("Button_Close", true);
        _textOpenText = transform.Find<Text>("Text_Selected", true);
        _textCloseText = transform.Find<Text>("Text_Default", true);

        // The Open button is visible while the quality is enabled, so pressing it stores 0 and
        // turns the quality off.
        _btnOpen.onClick.AddListener(() =>
        {
            var key = $"CanBreakChipQua_{_selectQua}";
            // The row is redrawn from the stored flag once the server has accepted the write, so the
            // buttons show what was actually saved.
            Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey(key, 0.ToString(), () => Refresh(_selectQua));
        });

        // The Close button stores 1, which enables the quality, and then redraws from the stored
        // flag.
        _btnClose.onClick.AddListener(() =>
        {
            var key = $"CanBreakChipQua_{_selectQua}";
            Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey(key, 1.ToString(), () => Refresh(_selectQua));
        });
    }

    /// <summary>
    /// Uses the same default as the one-click fill: with no stored flag, a quality is enabled below
    /// S and disabled at S and above. One button and label pair is shown, and the other is hidden.
    /// </summary>
    public void Refresh(int qua)
    {
        _selectQua = qua;
        var key = $"CanBreakChipQua_{_selectQua}";
        var enableQualitItem = (_selectQua >= (int) Quality.S) ? 0 : 1;
        var canBreakQuality = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt(key, enableQualitItem) > 0;

        _btnOpen.gameObject.SetActive(canBreakQuality);
        _textOpenText.gameObject.SetActive(canBreakQuality);
        _btnClose.gameObject.SetActive(!canBreakQuality);
        _textCloseText.gameObject.SetActive(!canBreakQuality);
    }
}
