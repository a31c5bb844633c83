/// <summary>
/// The game's managers that live across scenes.
/// </summary>
public static class GameMgr
{
    public class LoginManager
    {
        /// <summary>
        /// True once the player has logged in; a restart then goes straight to the world.
        /// </summary>
        public bool IsLogin { get; set; }
    }

    public static LoginManager LoginMgr { get; private set; } = new LoginManager();

    public static void Initialize()
    {
        LoginMgr = new LoginManager();
    }
}
