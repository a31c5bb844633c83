/*
 * Shows a text notice with a "don't show again today" checkbox stored in PlayerPrefs. The stored
 * value is the day of the year when the box is ticked and -1 when it is cleared. DontShowToday
 * lets callers check that value before opening the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_Notice : Dialog
{
    private const string NoticeKey = "NoticeDay";

    [SerializeField] private Text _contentText;
    [SerializeField] private Button _getBtn;

    private Button _btnCheckBox;
    private GameObject _imgTick;

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Immediately; }
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _contentText = transform.Find<Text>("Main/Scroll View/Viewport/Content");
        _getBtn = transform.Find<Button>("Main/Button");
        _btnCheckBox = transform.Find<Button>("Main/Bottom_inf/Btn_CheckBox");
        _imgTick = transform.Find<GameObject>("Main/Bottom_inf/Img_Tick");
    }

    protected override void OnCreate()
    {
        _getBtn.onClick.AddListener(Close);
        _btnCheckBox.onClick.AddListener(() =>
        {
            // The toggle flips the current stored state and writes it back, so the tick survives
            // reopening the dialog on the same day.
            var tick = GetCheckBoxValue();
            UpdateCheckBox(!tick);
            WriteToFile(!tick);
        });
    }

    public void OnShow( News notice)
    {
        if (notice == null)
        {
            throw new Exception("The notic info must not be null!");
        }
        _contentText.text = notice.news;
        UpdateCheckBox(GetCheckBoxValue());
    }

    private static bool GetCheckBoxValue()
    {
        var today = DateTime.Now.DayOfYear;
        // The box is ticked only when the saved day equals today's day of the year. Saved on day
        // 45, it reads true on day 45 and false on day 46, and the -1 default never matches.
        return PlayerPrefs.GetInt(NoticeKey, -1) == today;
    }

    private void UpdateCheckBox(bool tick)
    {
        _imgTick.gameObject.SetActive(tick);
    }

    private void WriteToFile(bool tick)
    {
        if (tick)
        {
            PlayerPrefs.SetInt(NoticeKey, DateTime.Now.DayOfYear);
        }
        else
        {
            PlayerPrefs.SetInt(NoticeKey, -1);
        }
    }

    public static bool DontShowToday()
    {
        return GetCheckBoxValue();
    }
}
