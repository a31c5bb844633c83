using System;
using System.Collections.Generic;

public enum EventEnum
{
    CORE_CHECK_STREAMING_ASSETS_CLEAR
}

/// <summary>
/// Events of the main assembly by id.
/// </summary>
public static class EventDispatcher
{
    public static readonly Dictionary<int, Action> Listeners = new Dictionary<int, Action>();

    public static void TriggerEvent(int id)
    {
        if (Listeners.TryGetValue(id, out var listeners) && listeners != null)
        {
            listeners();
        }
    }
}
