/// <summary>
/// The login step of the start. The hot-fix game shows the login screen itself; the model only
/// notes that the start went to login.
/// </summary>
public class LoginModel
{
    public static LoginModel Instance { get; } = new LoginModel();

    public bool LoginSceneLoaded { get; private set; }

    public void OnLoadLoginScene()
    {
        LoginSceneLoaded = true;
    }
}
