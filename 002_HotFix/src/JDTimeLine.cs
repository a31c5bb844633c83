/*
 * Start sorts the entries by time and records Time.time; each Update then fires, in order, every
 * entry whose time has passed, several in one frame if needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callbacks at set times after Start; the owner calls Update each frame.
/// </summary>
public class JDTimeLine
{
    readonly List<JDTimeLineArg> _args = new List<JDTimeLineArg>();
    float _startTime;
    /// <summary>
    /// -1 means not started or cleared; Update does nothing until Start.
    /// </summary>
    int _next = -1;

    public void Add(JDTimeLineArg arg)
    {
        _args.Add(arg);
    }

    public void Clear()
    {
        _args.Clear();
        _next = -1;
    }

    public void Start()
    {
        // List.Sort is not stable, so entries with equal times may fire in any order.
        _args.Sort((a, b) => a.Time.CompareTo(b.Time));
        _startTime = Time.time;
        _next = 0;
    }

    public void Update()
    {
        if (_next < 0)
            return;
        float elapsed = Time.time - _startTime;
        while (_next >= 0 && _next < _args.Count && _args[_next].Time <= elapsed)
        {
            JDTimeLineArg arg = _args[_next++];
            if (arg.Callback != null)
                arg.Callback();
        }
    }
}

public class JDTimeLineArg
{
    public float Time;
    public Action Callback;
}
