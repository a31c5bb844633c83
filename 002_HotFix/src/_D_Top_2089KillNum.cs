/*
 * Shows activity 2089's enemy-troop kill count as text and as a progress bar. A cursor label
 * follows the bar's fill end. The dialog closes itself at once when the activity is absent.
 */
using UnityEngine;
using UnityEngine.UI;
public class _D_Top_2089KillNum : Dialog
{
	Text _textKillNum;
	Slider _sliderProcess;
	RectTransform _rectSlider;
	Transform _cursor;
	Text _textCursor;
	Button _btnOk;

    /// <summary>
    /// Kill count at which the bar reads full.
    /// </summary>
    readonly int MaxSliderKillNum = 80000000;

	public override bool IsFullScreen()
	{
		return false;
	}

	protected override void InitRef()
	{
		_textKillNum = transform.Find<Text>("T_Main/Mid/Text/TextKillNum");
		_sliderProcess = transform.Find<Slider>("T_Main/Mid/Slider");
		_rectSlider = _sliderProcess.GetComponent<RectTransform>();
		_cursor = transform.Find("T_Main/Mid/Slider/Cursor");
		_textCursor = transform.Find<Text>("T_Main/Mid/Slider/Cursor/Text");
		_btnOk = transform.Find<Button>("T_Main/BtnOk");
	}
	protected override void OnCreate()
	{
		_btnOk.onClick.AddListener(Close);
	}

	public void OnShow()
	{
		ActivityInfo ai = Singleton<ActivityManager>.Instance.GetActivityInfo(Cfg.Activity2089.ACT_2089);
		if (ai == null)
		{
			Close();
			return;
		}
		long killNum = ((ActInfo_2089)ai).Info.kill_num;
		_textKillNum.text = Lang.Get("星球战中已消耗敌方兵力：{0}", GLobal.NumFormat(killNum));
		// 20,000,000 kills give 0.25. Anything above 80,000,000 is held at 1.
		_sliderProcess.value = killNum > MaxSliderKillNum ? 1f : (float)killNum / MaxSliderKillNum;
		// The scale factor keeps the cursor inside a 2-unit margin on the bar. With a width of
		// 404, an empty fill puts the cursor at (0-202)*400/404+2 = -198 and a full fill puts it
		// at 202.
		float rightOffset = (_rectSlider.rect.width - 4) / _rectSlider.rect.width;
		_cursor.localPosition = new Vector3((_sliderProcess.fillRect.rect.width - _rectSlider.rect.width / 2) * rightOffset + 2, _cursor.localPosition.y, 0);
		_textCursor.text = GLobal.NumFormat(killNum);
	}
}
