/*
 * Shows a countdown toward a millisecond timestamp in a Text on the same object. Set starts it,
 * and Update recomputes the remaining time but redraws only when the whole-second value changes.
 * Once the remainder reaches zero, Update disables the component and runs the end callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _TextCountTime : MonoBehaviour
{
    private bool _enableUpdate;
    private long _targetTs;
    private int _dTs;
    private string _timeDesc;
    private string _endDesc;
    private Action _endCallback;

    private void Awake()
    {
        _enableUpdate = false;
    }

    public void Set(long targetTs, string timeDesc = "{0}", string endDesc = null, Action endCallBack = null)
    {
        enabled = true;
        _enableUpdate = true;
        _targetTs = targetTs;
        _timeDesc = timeDesc;
        _endDesc = endDesc;
        _endCallback = endCallBack;
    }

    public void Pause()
    {
        _enableUpdate = false;
    }

    private void Update()
    {
        if (_enableUpdate) {
            _enableUpdate = false;
            // Remaining milliseconds truncated to whole seconds; for example, 5,750 ms becomes
            // 5,000.
            int dTs = (int)(_targetTs - DateTimeHelper.NowMS) / 1000 * 1000;
            if (_dTs/1000 != dTs/1000) {
                _dTs = dTs;
                GetComponent<Text>().text = string.Format(_timeDesc, CountTime_HMS(_dTs));
                if (_dTs <= 0) {
                    enabled = false;
                    _enableUpdate = false;
                    _endCallback?.Invoke();
                }
            }
            _enableUpdate = true;
        }
    }

    private string CountTime_HMS(int dts)
    {
        if (dts < 0) {
            return _endDesc ?? "00:00:00";
        }
        // Both units round up by one: 1.5 h gives hour 2 and "2h", 30 min gives min 31 and "31m",
        // and 25 h gives hour 26 and "1d".
        int hour = dts /3600000 + 1;
        int min = dts %3600000 / 60000 + 1;
        if (hour >= 24) {
            return $"{(hour/24)}d";
        } else if(hour >1){
            return $"{hour}h";
        } else {
            return $"{min}m";
        }
    }
}
