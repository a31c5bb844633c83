/*
 * Shows the remaining lock time until a server timestamp. JDTimer refreshes it once per second,
 * and the dialog closes once the end time has passed.
 */
using System;
using UnityEngine.UI;

public class _D_CountDown : Dialog
{
	private JDTimer _timer;

	private long _endTs;

	private Text _countDownText;

	protected override void InitRef()
	{
		_countDownText = UguiExtension.Find<JDText>(transform, "Main/Scroll View/Viewport/Content/Text");
		_timer = new JDTimer();
	}

	public override bool IsFullScreen() {
        return false;
    }

    protected override void OnCreate()
	{
	}

	public void OnShow(long ts)
	{
		_endTs = ts;

		RefreshCountDown(TimeManager.ServerTimestamp);
	}

	public override void Update()
	{
		if (this._timer.PerSecond())
		{
			RefreshCountDown(TimeManager.ServerTimestamp);
		}
	}

	private void RefreshCountDown(long ts)
	{
		int dt = (int)(_endTs - ts);
		if (dt < 0)
		{
			Close();
		}

		// Example: dt 90061 shows 1天01:01:01. The arguments are passed seconds first to match {0}
		// to {3}.
		TimeSpan ts2 = new TimeSpan(0, 0, dt);

		_countDownText.text = string.Format(Lang.Get("黑洞处于锁定状态，剩余时间\n{3}天{2:D2}:{1:D2}:{0:D2}"), ts2.Seconds, ts2.Minutes, ts2.Hours, ts2.Days);
	}
}
