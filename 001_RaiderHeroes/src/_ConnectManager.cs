using System;

/// <summary>
/// The connection steps to the servers; ToState moves to a step.
/// </summary>
public class _ConnectManager
{
    public enum SIType
    {
        Proxy_Game
    }

    public static _ConnectManager Instance { get; } = new _ConnectManager();

    public SIType State { get; private set; }

    /// <summary>
    /// Moves to state; onDone runs when it is reached. force moves even to the current state.
    /// </summary>
    public void ToState(SIType state, Action onDone, bool force)
    {
        if (State == state && !force)
        {
            return;
        }
        State = state;
        if (onDone != null)
        {
            onDone();
        }
    }
}
