/*
 * Holds the settings of a simple hint. Awake sets a 2-second time and a 200-unit rise. Show clears
 * the flags, parents the hint under Root keeping its local layout, reapplies those settings and
 * activates it. The setters return the hint so calls can be chained.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _HintOld : MonoBehaviour
{
    /// <summary>
    /// Inside this class, Time names this field, not UnityEngine.Time.
    /// </summary>
    public float Time = 1;
    public float Distance = 20;

    private Transform _transform;
    private const int DefaultFontSize = 30;
    private const int DefaultTime = 2;
    private const int DefaultDistance = 200;

    private System.Action<_HintOld> _onDestroy;

    private bool _toShow;
    private System.Action _onShow;

    public Transform Root { get; set; }

    void Awake()
    {
        Time = DefaultTime;
        Distance = DefaultDistance;
    }

    public void Show()
    {
        Reset();

        _transform = this.transform;
        // false keeps the local position, rotation and scale rather than the world ones.
        _transform.SetParent(Root, false);

        SetTime(Time).SetDistance(Distance);
        gameObject.SetActive(true);

        _toShow = true;
    }

    void DoShow()
    {

    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// 指定字体大小
    /// </summary>
    public _HintOld SetFontSize(int fontSize)
    {

        return this;
    }

    /// <summary>
    /// 指定上升距离
    /// </summary>
    public _HintOld SetDistance(float dis)
    {
        Distance = dis;
        return this;
    }

    /// <summary>
    /// 指定动画时间
    /// </summary>
    public _HintOld SetTime(float time)
    {
        Time = time;
        return this;
    }



    public void Reset()
    {
        _toShow = false;
        _onShow = null;
    }

    public void SetDestroyCallback(System.Action<_HintOld> callback)
    {
        _onDestroy = callback;
    }

    public void SetOnShowCallback(System.Action callback)
    {
        _onShow = callback;
    }
}
