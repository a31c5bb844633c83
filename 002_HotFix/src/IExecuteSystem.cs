/// <summary>
/// System lifecycle contract with activate, deactivate and clear calls, plus an Execute step.
/// </summary>
public interface IExecuteSystem
{
    void Activate();

    void Deactivate();

    void Clear();

    void Execute();
}
