/// <summary>
/// The second event hub, beside EventCenter: the SDK's answers, the server list and the game's
/// scene, dialog and loading changes.
/// </summary>
public class MainEventCenter
{
    private static MainEventCenter _instance;

    /// <summary>
    /// Created on first read; Destroy drops it with its listeners.
    /// </summary>
    public static MainEventCenter Instance
    {
        get { return _instance ?? (_instance = new MainEventCenter()); }
    }

    public readonly JDEvent DialogShow = new JDEvent("DialogShow");
    public readonly JDEvent DialogClose = new JDEvent("DialogClose");
    public readonly JDEvent LoadingFinish = new JDEvent("LoadingFinish");
    public readonly JDEvent RefreshServerList = new JDEvent("RefreshServerList");
    public readonly JDEvent SwitchFpsShown = new JDEvent("SwitchFpsShown");
    public readonly JDEvent<string, string> SceneSwitch = new JDEvent<string, string>("SceneSwitch");
    /// <summary>
    /// code 1 is a paid order, -1 one that was not paid; msg is the SDK's text.
    /// </summary>
    public readonly JDEvent<int, string> ClientRechargeCallback = new JDEvent<int, string>("ClientRechargeCallback");
    /// <summary>
    /// code 1 carries the store's products as a JSON array in msg.
    /// </summary>
    public readonly JDEvent<int, string> ProductListCallback = new JDEvent<int, string>("ProductListCallback");

    public static void Destroy()
    {
        _instance = null;
    }
}
