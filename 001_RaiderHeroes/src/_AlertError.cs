/// <summary>
/// An alert that reports an error.
/// </summary>
public class _AlertError : _AlertBase
{
}
