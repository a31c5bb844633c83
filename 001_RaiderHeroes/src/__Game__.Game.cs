using System;
using UnityEngine;

public partial class __Game__
{
    /// <summary>
    /// Makes the hot-fix Game through the code loader, keeps the handles of the methods called
    /// every frame, and wakes the game.
    /// </summary>
    private void InitGame()
    {
        var loader = ARPG_Hotfix.MethodCaller.Loader;
        _game = loader.CreateInstance("Game");
        _methodUpdate = loader.GetMethod(_game, "Update", 0);
        _methodCoroutine = loader.GetMethod(_game, "Coroutine", 0);
        _methodAppFocus = loader.GetMethod(_game, "OnApplicationFocus", 1);
        loader.Invoke(_game, "Awake");
    }

    /// <summary>
    /// A forced update leaves the game on OK; otherwise OK and Cancel both go on into the game.
    /// </summary>
    private void ShowUpdateError(string msg, bool isForce, UpdateType type)
    {
        _AlertBase.SelectAlert(type.ToString(), msg, "OK", isForce ? null : "Cancel", isForce ? Application.Quit : StartGame, StartGame);
    }

    /// <summary>
    /// The start's HTTP calls.
    /// </summary>
    private static class HttpClient
    {
        /// <summary>
        /// Asks the update URL of Config about the major version; onReply gets the reply's body.
        /// </summary>
        public static void CheckUpdate(string major, Action<string> onReply)
        {
            _JDHttp.Instance.Send("", Config.GetServerUpdateUrl() + "?major=" + major, (text, error) => onReply(text));
        }
    }

    /// <summary>
    /// Loads the scenes of the game.
    /// </summary>
    private class SceneManager
    {
        public static readonly SceneManager Instance = new SceneManager();

        public void LoadGameScene(int scene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(((SceneEnum)scene).ToString());
        }
    }
}
