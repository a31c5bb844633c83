/// <summary>
/// Invocation outcome with Idle as the zero default, followed by Success, Running and Failure.
/// </summary>
public enum InvokeResult
{
    Idle,
    Success,
    Running,
    Failure
}
