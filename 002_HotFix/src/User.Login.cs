/// <summary>
/// 当前登录的玩家。The account's sign-in (login_*, kept over a logout so that the game can sign in
/// again) and the player chosen on the server (cleared by Destroy on logout).
/// </summary>
public static class User
{
    public static int Uid;
    public static string Uidkey;
    public static string role_create_ts;
    public static bool IsNewAccount;

    public static string login_id;
    public static string login_session;
    public static string login_channel;
    public static string login_account;

    /// <summary>
    /// A sign-in in progress; it becomes login_* once the server accepts it.
    /// </summary>
    public static string login_id_temp;
    public static string login_session_temp;
    public static string login_channel_temp;

    /// <summary>
    /// The server being played on, and the one to enter after a logout for a server change.
    /// </summary>
    public static BattleServerInfo BattleServer;
    public static BattleServerInfo ReloginServer;

    public static bool AutoLogin;
    /// <summary>
    /// Enter the game again right after the next logout (a language or server change).
    /// </summary>
    public static bool AutoEntryGame;

    public static void Destroy()
    {
        Uid = 0;
        Uidkey = null;
        role_create_ts = null;
        IsNewAccount = false;
    }
}
