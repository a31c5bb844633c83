/// <summary>
/// The state of the UI packages (UGUI text resources) across reloads of the C# code.
/// </summary>
public static class PackageManager
{
    public static bool CsharpReloaded { get; private set; }
    public static bool Initialized { get; private set; }

    public static void SetCsharpReloaded()
    {
        CsharpReloaded = true;
    }

    public static void Initialization()
    {
        Initialized = true;
    }
}
