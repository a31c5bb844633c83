/*
 * Shows a countdown to a target server timestamp in a Text, as hours, minutes and seconds. Set
 * arms the countdown, Update redraws it and must be called by the owner, and Pause stops the
 * redrawing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class _TimeLabel
{
    public _TimeLabel(Text text)
    {
        _text = text;
    }

    public Text _text;
    private bool _enableUpdate = false;
    private long _targetTs = 0;
    private int _dTs = 0;
    private string _timeDesc;
    private string _endDesc;
    private Action _endCallback;

    public void Set(long targetTs, string timeDesc = "{0}", string endDesc = null, Action endCallBack = null)
    {
        _targetTs = targetTs;
        _timeDesc = timeDesc;
        _endDesc = endDesc;
        _endCallback = endCallBack;
        _enableUpdate = true;
    }

    public void Pause()
    {
        _enableUpdate = false;
    }

    public void Update()
    {
        if (_enableUpdate)
        {
            // Treats the difference as seconds, and clamps past targets to 0.
            _dTs = (int)Mathf.Max(0, _targetTs - TimeManager.ServerTimestamp);
            if (_dTs == 0 && _endDesc != null)
            {
                _text.text = _endDesc;
                // With an end callback, the label calls it once and pauses. Without one, it keeps
                // writing the end text on every update. With no end text at all, it shows
                // 00:00:00.
                if(_endCallback != null)
                {
                    _endCallback();
                    Pause();
                }
            }
            else
            {
                _text.text = string.Format(_timeDesc, CountTime_HMS(_dTs));
            }
        }
    }

    string CountTime_HMS(int dts)
    {
        int _dts = Mathf.Max(0, dts);
        int second = _dts % 60;
        int minute = (_dts / 60) % 60;
        int hour = (_dts / 3600);
        // 3725 seconds gives 01:02:05. Hours are not wrapped, so 90000 gives 25:00:00.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }
}
