using System;
using UnityEngine;
using UnityEngine.UI;

public class _TextCountNum : MonoBehaviour
{
    private bool _enableUpdate;
    private long _targetNum;
    private long _originNum;
    private long _dNum;
    private float _durTime;
    private float _valueTime;
    private string _numDesc;
    private System.Action _endCallback;

    // Use this for initialization
    void Awake()
    {
    }

    // direct set num string to display
    public void Set(string str)
    {
        _enableUpdate = false;
        GetComponent<Text>().text = str;
    }

    /// <summary>
    /// set a num value and param to control the way show the changing num during durTime,
    /// call Act to show the changining.
    /// </summary>
    /// <param name="originNum">start num</param>
    /// <param name="targetNum">end num</param>
    /// <param name="durTime">how long should the num animation show</param>
    /// <param name="numDesc">desc str used to show how the num change</param>
    public void Set(long originNum, long targetNum, float durTime = 1.0f, string numDesc = "{0}", System.Action endCallBack = null)
    {
        _targetNum = targetNum;
        _dNum = targetNum - originNum;
        _originNum = originNum;
        // A null numDesc keeps the previous format, which is null until first set.
        if (numDesc != null)
        {
            _numDesc = numDesc;
        }

        _durTime = durTime;
        _endCallback = endCallBack;
    }

    // show directly
    public void Act()
    {
        // A zero or negative duration writes the final value at once, with no callback.
        if (_durTime > 0)
        {
            _enableUpdate = true;
            _valueTime = 0.0f;
        }
        else
        {
            GetComponent<Text>().text = string.Format(_numDesc, _targetNum);
        }
    }

    public void Pause()
    {
        _enableUpdate = false;
    }

    void Update()
    {
        if (_enableUpdate)
        {
            _valueTime += Time.deltaTime;
            // Clamped so the last frame lands on the target, e.g. 0 to 100 over 1 s shows 50 at
            // 0.5 s.
            var rate = Mathf.Clamp01(_valueTime / _durTime);
            // The cast drops the fraction, so the count lags up to one below the target until rate
            // hits 1.
            var shownValue = (long)(_originNum + _dNum * rate);
            GetComponent<Text>().text = string.Format(_numDesc, shownValue);
            if (rate >= 1)
            {
                _enableUpdate = false;
                if (_endCallback != null)
                {
                    _endCallback();
                }
            }
        }
    }
}
