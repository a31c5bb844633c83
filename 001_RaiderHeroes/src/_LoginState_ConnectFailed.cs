/// <summary>
/// The Login machine's state after a failed connect, where the login screen offers a retry.
/// </summary>
public class _LoginState_ConnectFailed
{
}
