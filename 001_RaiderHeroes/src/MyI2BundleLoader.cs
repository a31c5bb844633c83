/*
 * Answers I2 bundle requests by passing the path to JDResources.Load; RegisterABI2Source logs an
 * error when ResourceManager.pInstance is not this type, and it checks only once.
 */
using UnityEngine;

public class MyI2BundleLoader : IResourceManager_Bundles
{
    private static bool _registered = false;

    public static void RegisterABI2Source()
    {
        if (_registered)
        {
            return;
        }
        if (ResourceManager.pInstance is not MyI2BundleLoader)
        {
            Debug.LogError("未自定义 I2 AB加载，请检查 ResManager2");
        }
        _registered = true;
    }

    public T LoadFromBundle<T>(string path) where T : UnityEngine.Object
    {
        return JDResources.Load<T>(path);
    }
}
