/// <summary>
/// Sets up the loading of resources: localized assets load through JDResources.
/// </summary>
public static class ResourcesManager
{
    public static void Init()
    {
        MyI2BundleLoader.RegisterABI2Source();
    }
}
