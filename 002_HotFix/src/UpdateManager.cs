using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs callbacks at server timestamps (seconds), checked once per server second. The events
/// belong to one login: a new TimeManager (after a logout) starts an empty UpdateManager.
/// </summary>
public class UpdateManager
{
    private static UpdateManager _instance;

    private readonly TimeManager _timeManager;
    private readonly SortedDictionary<long, List<Action>> _events = new SortedDictionary<long, List<Action>>();

    public static UpdateManager Instance
    {
        get
        {
            if (_instance == null || _instance._timeManager != TimeManager.Instance)
            {
                _instance = new UpdateManager();
            }
            return _instance;
        }
    }

    private UpdateManager()
    {
        _timeManager = TimeManager.Instance;
        _timeManager.TimePassSecond += OnSecond;
    }

    public void AddEvent(long ts, Action callback)
    {
        if (!_events.TryGetValue(ts, out var callbacks))
        {
            callbacks = new List<Action>();
            _events.Add(ts, callbacks);
        }
        callbacks.Add(callback);
    }

    public bool ContainEvent(long ts, Action callback)
    {
        return _events.TryGetValue(ts, out var callbacks) && callbacks.Contains(callback);
    }

    public void RemoveEvent(long ts, Action callback)
    {
        if (_events.TryGetValue(ts, out var callbacks))
        {
            callbacks.Remove(callback);
        }
    }

    /// <summary>
    /// Each due timestamp is removed before its callbacks run, in time order, so a callback may
    /// add itself again for a later time.
    /// </summary>
    private void OnSecond(long now)
    {
        while (_events.Count > 0)
        {
            var first = _events.First();
            if (first.Key > now)
            {
                break;
            }
            _events.Remove(first.Key);
            foreach (var callback in first.Value)
            {
                callback();
            }
        }
    }
}
