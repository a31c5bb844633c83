/*
 * Runs callbacks after one frame or after a delay, using coroutines on an object that survives
 * scene loads. Instance creates a Scheduler object on first use when no component registered
 * itself in Awake.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 计时器
/// </summary>
public class _Scheduler : MonoBehaviour
{
    private static _Scheduler _instance;

    public static _Scheduler Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject SF_Manager_Go = new GameObject();
                // AddComponent runs Awake right away, which already registers this component and
                // marks the object to survive scene loads.
                _instance = SF_Manager_Go.AddComponent<_Scheduler>();
                SF_Manager_Go.gameObject.name = "Scheduler";
                DontDestroyOnLoad(SF_Manager_Go);
            }
            return _instance;
        }
    }

    public void OnDestroy()
    {
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// 下一帧执行的函数
    /// </summary>
    /// <param name="callback"></param>
    public void PerformInNextFrame(Action callback)
    {
        StartCoroutine(_PerformInNextFrame(callback));
    }

    IEnumerator _PerformInNextFrame(Action callback)
    {
        yield return 0;
        if (null != callback)
        {
            callback();
        }
    }

    /// <summary>
    /// Keep the returned Coroutine to cancel it with Stop. The wait uses scaled time, so it
    /// lengthens when Time.timeScale is lowered.
    /// </summary>
    public Coroutine PerformWithDelay(float delayTime, Action callback)
    {
        return StartCoroutine(_Delay(callback,delayTime));
    }

    public void Stop(Coroutine coroutine)
    {
        StopCoroutine(coroutine);
    }

    IEnumerator _Delay(Action callback, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (null != callback)
        {
            callback();
        }
    }
}
