/*
 * Records each subscription as a small pair object holding the source and the listener, so one
 * RemoveAllEvents call can undo them all. Every Add method subscribes first and then records,
 * covering JDEvent with zero to four arguments, BufferedEvent, push op codes, Status listeners and
 * the TimeManager tick events. Each pair's Remove calls the matching removal on the same source
 * with the same delegate instance. The remover owns only its list; the sources themselves stay
 * alive after removal.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// One recorded subscription that knows how to undo itself.
/// </summary>
public abstract class JDEventPair
{
    /// <summary>
    /// Each subclass stores what its own removal call needs, so RemoveAllEvents can treat every
    /// kind alike.
    /// </summary>
    public abstract void Remove();
}
/// <summary>
/// Holds the same array passed at subscribe time, so changing it afterwards changes what Remove
/// unsubscribes.
/// </summary>
public class PushEventPair1 : JDEventPair
{
    public int[] opCodes;
    public Action<int, string> listener;
    public override void Remove()
    {
        EventCenter.Instance.RemovePushListener(opCodes, listener);
    }
}
public class PushEventPair0 : JDEventPair
{
    /// <summary>
    /// Single-code variant: removes through the int overload, matching AddPushEvent(Int32, ...).
    /// </summary>
    public int opCode;
    public Action<int, string> listener;
    public override void Remove()
    {
        EventCenter.Instance.RemovePushListener(opCode, listener);
    }
}
public class BufferedEventPair0 : JDEventPair
{
    public BufferedEvent jdEvent;
    public Action listener;
    public override void Remove()
    {
        jdEvent.RemoveListener(listener);
    }
}
public class JDEventPair0 : JDEventPair
{
    public JDEvent jdEvent;
    public Action listener;
    public override void Remove()
    {
        jdEvent.RemoveListener(listener);
    }
}
public class JDEventPair0<T> : JDEventPair
{
    /// <summary>
    /// One generic pair per JDEvent arity, so the listener's type matches RemoveListener exactly
    /// without casts.
    /// </summary>
    public JDEvent<T> jdEvent;
    public Action<T> listener;
    public override void Remove()
    {
        jdEvent.RemoveListener(listener);
    }
}
public class JDEventPair0<T1, T2> : JDEventPair
{
    public JDEvent<T1, T2> jdEvent;
    public Action<T1, T2> listener;
    public override void Remove()
    {
        jdEvent.RemoveListener(listener);
    }
}
public class JDEventPair0<T1, T2, T3> : JDEventPair
{
    public JDEvent<T1, T2, T3> jdEvent;
    public Action<T1, T2, T3> listener;
    public override void Remove()
    {
        jdEvent.RemoveListener(listener);
    }
}
public class JDEventPair0<T1, T2, T3, T4> : JDEventPair
{
    public JDEvent<T1, T2, T3, T4> jdEvent;
    public Action<T1, T2, T3, T4> listener;
    public override void Remove()
    {
        jdEvent.RemoveListener(listener);
    }
}
public class StatusPair0<T> : JDEventPair
{
    /// <summary>
    /// Listeners take two values of T, as Action&lt;T, T&gt;; the pair keeps that delegate for
    /// RemoveStatusListener.
    /// </summary>
    public Status<T> status;
    public Action<T, T> listener;
    public override void Remove()
    {
        status.RemoveStatusListener(listener);
    }
}
public class TimePassPair0 : JDEventPair
{
    /// <summary>
    /// No source field: TimePass belongs to the TimeManager singleton, which is read again when
    /// Remove runs.
    /// </summary>
    public Action<long> listener;
    public override void Remove()
    {
        // Unsubscribing with -= needs a delegate equal to the one added; the stored listener is
        // that exact instance.
        TimeManager.Instance.TimePass -= listener;
    }
}
public class TimePassSecondPair0 : JDEventPair
{
    public Action<long> listener;
    public override void Remove()
    {
        TimeManager.Instance.TimePassSecond -= listener;
    }
}
/// <summary>
/// Collects subscriptions so an owner can drop them all with one RemoveAllEvents call.
/// </summary>
public class JDEventRemover
{
    /// <summary>
    /// Insertion order is the removal order; entries are never looked up, only walked.
    /// </summary>
    private readonly List<JDEventPair> jdEvents = new List<JDEventPair>();
    /// <summary>
    /// Subscribes at once and records the pair; the same listener added twice is subscribed and
    /// recorded twice.
    /// </summary>
    public void AddEvent(JDEvent jdevent, Action listener)
    {
        // Subscribing before recording means a throw from AddListener leaves nothing recorded, so
        // RemoveAllEvents never removes a listener that was never added.
        jdevent.AddListener(listener);
        JDEventPair0 jdEventPair = new JDEventPair0()
        {
            jdEvent = jdevent,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddEvent<T>(JDEvent<T> jdevent, Action<T> listener)
    {
        jdevent.AddListener(listener);
        JDEventPair0<T> jdEventPair = new JDEventPair0<T>()
        {
            jdEvent = jdevent,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddEvent<T1,T2>(JDEvent<T1,T2> jdevent, Action<T1,T2> listener)
    {
        jdevent.AddListener(listener);
        JDEventPair0<T1,T2> jdEventPair = new JDEventPair0<T1, T2>()
        {
            jdEvent = jdevent,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddEvent<T1,T2,T3>(JDEvent<T1,T2,T3> jdevent, Action<T1,T2,T3> listener)
    {
        jdevent.AddListener(listener);
        JDEventPair0<T1,T2,T3> jdEventPair = new JDEventPair0<T1, T2, T3>()
        {
            jdEvent = jdevent,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddEvent<T1,T2,T3,T4>(JDEvent<T1,T2,T3,T4> jdevent, Action<T1,T2,T3,T4> listener)
    {
        jdevent.AddListener(listener);
        JDEventPair0<T1, T2, T3, T4> jdEventPair = new JDEventPair0<T1, T2, T3, T4>()
        {
            jdEvent = jdevent,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    /// <summary>
    /// BufferedEvent is a separate type from JDEvent, so it needs its own method and pair, though
    /// both take a plain Action.
    /// </summary>
    public void AddBufferedEvent(BufferedEvent bufferedEvent, Action listener)
    {
        bufferedEvent.AddListener(listener);
        BufferedEventPair0 jdEventPair = new BufferedEventPair0()
        {
            jdEvent = bufferedEvent,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddPushEvent(Int32 opCode, Action<int, string> listener)
    {
        // The same op code added twice records two pairs, and RemoveAllEvents then calls
        // RemovePushListener twice.
        EventCenter.Instance.AddPushListener(opCode, listener);
        PushEventPair0 jdEventPair = new PushEventPair0()
        {
            opCode = opCode,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddPushEvent(Int32[] opCodes, Action<int, string> listener)
    {
        EventCenter.Instance.AddPushListener(opCodes, listener);
        PushEventPair1 jdEventPair = new PushEventPair1()
        {
            opCodes = opCodes,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddStatusListener<T>(Status<T> status, Action<T, T> listener)
    {
        status.AddStatusListener(listener);
        StatusPair0<T> jdEventPair = new StatusPair0<T>()
        {
            status = status,
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddTimePassEvent(Action<long> listener)
    {
        // += appends to the delegate's invocation list, so the same listener added twice runs
        // twice per tick.
        TimeManager.Instance.TimePass += listener;
        TimePassPair0 jdEventPair = new TimePassPair0()
        {
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }
    public void AddTimePassSecondEvent(Action<long> listener)
    {
        TimeManager.Instance.TimePassSecond += listener;
        TimePassSecondPair0 jdEventPair = new TimePassSecondPair0()
        {
            listener = listener
        };
        jdEvents.Add(jdEventPair);
    }

    /// <summary>
    /// Removes in subscription order and then forgets them; a second call does nothing.
    /// </summary>
    public void RemoveAllEvents()
    {
        // A Remove that throws stops the walk before Clear, leaving every pair, including those
        // already removed, still recorded.
        jdEvents.ForEach((eventPair) => {
            eventPair.Remove();
        });
        // Clearing lets the remover be reused: later Add calls start a fresh set.
        jdEvents.Clear();
    }
}
