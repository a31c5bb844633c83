using System.Collections.Generic;

/// <summary>
/// Named state machines; a machine's state is an object whose type names the state.
/// </summary>
public class FSMSystem
{
    private static readonly Dictionary<string, FSMSystem> Machines = new Dictionary<string, FSMSystem>();

    public object currentState;

    /// <summary>
    /// The machine of that name, made on first use.
    /// </summary>
    public static FSMSystem GetFSM(string name)
    {
        if (!Machines.TryGetValue(name, out var fsm))
        {
            Machines[name] = fsm = new FSMSystem();
        }
        return fsm;
    }

    public string GetStateName(object state)
    {
        return state == null ? null : state.GetType().Name;
    }
}
