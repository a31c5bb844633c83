/*
 * Game phases in one enum. Values are implicit, so inserting or reordering members changes every
 * later number; INIT is 0 and Logouting is 18.
 */
namespace RaiderHeroes.App.Scripts
{
    using Protocols;

    public enum GameState
    {
        INIT,
        CHECK_LANG,
        CHECK_VERSION,
        LOGIN,
        LOADING,
        IN_GAME,
        LOGOUT,
        // The hot-fix game's states, from 7 on.
        Uninitialized,
        EnterGame,
        LoadedFirstScene,
        LoadedUinfo,
        InGame,
        InCity,
        InBattle,
        Battle,
        CITY,
        GameRun,
        Play,
        Logouting
    }
}
