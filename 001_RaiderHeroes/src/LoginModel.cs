/// <summary>
/// The login step of the start.
/// </summary>
public class LoginModel
{
    public static LoginModel Instance { get; } = new LoginModel();

    /// <summary>
    /// The login scene is where the game starts: the state becomes LOGIN.
    /// </summary>
    public void OnLoadLoginScene()
    {
        __Game__.Instance.CurrentGameState = GameState.LOGIN;
    }
}
