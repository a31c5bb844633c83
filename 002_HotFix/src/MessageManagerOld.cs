/// <summary>
/// The former floating-message API, still called by the debug panel and the game's start and
/// logout; it shows through MessageManager, which holds the state.
/// </summary>
public static class MessageManagerOld
{
    public static void Init()
    {
    }

    public static void Show(string format, params object[] args)
    {
        MessageManager.Show(format, args);
    }

    public static void Destroy()
    {
    }
}
