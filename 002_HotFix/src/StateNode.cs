/// <summary>
/// Holds a name and an optional IStateCore and forwards OnEnter, Update, OnLeave and Kill to it.
/// With no core, Update reports Running and the other calls do nothing, which is why
/// TileStateComponent also checks StateCore for null to detect an empty node. SetupCore swaps the
/// core without calling OnLeave or OnEnter and returns the node for chaining.
/// </summary>
public class StateNode
{
    public string Name { get; private set; }

    public IStateCore StateCore { get; private set; }

    public StateNode(string name)
    {
        Name = name;
    }

    /// <summary>
    /// This overload sets both Name and StateCore.
    /// </summary>
    public StateNode(string name, IStateCore core)
    {
        Name = name;
        StateCore = core;
    }

    public StateNode SetupCore(IStateCore core)
    {
        this.StateCore = core;
        return this;
    }

    protected internal virtual void OnEnter()
    {
        if (StateCore != null)
        {
            StateCore.OnEnter();
        }
    }

    public Result Update(float deltaTime)
    {
        if (StateCore != null)
        {
            return StateCore.Update(deltaTime);
        }
        return Result.Running;
    }

    protected internal virtual void OnLeave()
    {
        if (StateCore != null)
        {
            StateCore.OnLeave();
        }
    }

    protected internal virtual void Kill(bool isComplete)
    {
        if (StateCore != null)
        {
            StateCore.Kill(isComplete);
        }
    }
}
