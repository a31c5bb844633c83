using System;
using UnityEngine;

/// <summary>
/// A spinning loading alert; Show names it and closes it after a time.
/// </summary>
public class _AlertLoading : _AlertBase
{
    private static _AlertLoading _instance;

    /// <summary>
    /// The shared loading alert, made from the AlertLoading prefab on first use.
    /// </summary>
    public static _AlertLoading Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = JDResources.LoadInstance<GameObject>("AlertLoading").GetComponent<_AlertLoading>();
            }
            return _instance;
        }
    }

    private Action _onTimeout;
    private float _time;

    public void Show(string alertName, string msg, float time, Action onTimeout)
    {
        name = alertName;
        SetText(msg);
        _time = time;
        _onTimeout = onTimeout;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The background blocks touches behind the alert while enabled.
    /// </summary>
    public void SetBackgroundEnable(bool enable)
    {
        transform.Find("Background").gameObject.SetActive(enable);
    }

    private void Update()
    {
        if (_time <= 0)
        {
            return;
        }
        _time -= Time.deltaTime;
        if (_time <= 0)
        {
            if (_onTimeout != null)
            {
                _onTimeout();
            }
            Close();
        }
    }
}
