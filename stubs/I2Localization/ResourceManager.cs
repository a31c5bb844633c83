// A stand-in of the I2 Localization asset's resource manager, written from the project's callers
// (global, as they name it): the loader that localized assets come from. No loader is set on this
// host, so pInstance stays null until one is.
public interface IResourceManager_Bundles
{
    T LoadFromBundle<T>(string path) where T : UnityEngine.Object;
}

public static class ResourceManager
{
    public static IResourceManager_Bundles pInstance;
}
