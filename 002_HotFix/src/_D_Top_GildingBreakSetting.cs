/*
 * Lets the player switch each of two gilding-break types on or off. Each setting is stored as a
 * player flag named CanBreakGildingType_ followed by the slot index, 0 or 1. OnShow hands each row
 * its index, and the row reads its flag and shows either its open or its close control. A click
 * writes the new value back through PlayerFlagsInfo, and the row redraws once that update reports
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class _D_Top_GildingBreakSetting : Dialog
{
    private List<_GildingBreakSettingItem> _listSettings;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listSettings = new List<_GildingBreakSettingItem>
        {
            transform.Find("Main/Scroll View/Viewport/Content/01").gameObject.AddBehaviour<_GildingBreakSettingItem>(),
            transform.Find("Main/Scroll View/Viewport/Content/02").gameObject.AddBehaviour<_GildingBreakSettingItem>()
        };
        _btnClose = transform.Find<Button>("CloseButton");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        for (int i = 0; i < _listSettings.Count; i++)
        {
            _listSettings[i].Refresh(i);
        }
    }
}

class _GildingBreakSettingItem : JDBehaviour
{
    private Button _btnOpen;
    private Button _btnClose;
    private JDText _textOpenText;
    private JDText _textCloseText;

    private int _selectType;

    public override void Awake()
    {
        _btnOpen = transform.Find<Button>("Button_Open");
        _btnClose = transform.Find<Button>("Button_Close");
        _textOpenText = transform.Find<JDText>("Text_Selected");
        _textCloseText = transform.Find<JDText>("Text_Default");
        // The visible button writes the opposite state: the open button, shown while open, stores
        // 0, and the close button stores 1. Refresh runs in the completion callback, so the
        // display follows the stored value.
        _btnOpen.onClick.AddListener(() =>
        {
            string flagKey = "CanBreakGildingType_" + _selectType;
            Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey(flagKey, "0", () => Refresh(_selectType));
        });

        _btnClose.onClick.AddListener(() =>
        {
            string flagKey = "CanBreakGildingType_" + _selectType;
            Singleton<PlayerFlagsInfo>.Instance.AddOrUpdateKey(flagKey, "1", () => Refresh(_selectType));
        });
    }

    public void Refresh(int type)
    {
        // _selectType is kept so the click handlers build the same flag key as this read.
        _selectType = type;
        string flagKey = "CanBreakGildingType_" + _selectType;
        // A flag above zero counts as open, and so does a missing flag, since the default is 1.
        int defaultValue = 1;
        bool isOpen = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt(flagKey, defaultValue) > 0;
        this._btnOpen.gameObject.SetActive(isOpen);
        _textOpenText.gameObject.SetActive(isOpen);
        this._btnClose.gameObject.SetActive(!isOpen);
        this._textCloseText.gameObject.SetActive(!isOpen);
    }
}
