using System;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class JDResources
{
    /// <summary>
    /// The bundle holding the platform's AssetBundleManifest.
    /// </summary>
    private const string NAME_OF_EDITOR = "StandaloneWindows";

    /// <summary>
    /// The bundle holding the ResLookup asset.
    /// </summary>
    private const string NAME_OF_R = "r";

    private static string NAME_OF_AB(string name)
    {
        return name.ToLower() + ".ab";
    }

    /// <summary>
    /// Without USING_ENCRYPT the bundle files keep their own names.
    /// </summary>
    private static string GetEncryptAssetName(string assetBundleName)
    {
        return assetBundleName;
    }

    private static Object LoadAssetFromAssetBundle(AssetBundle assetBundle, string assetName, Type type)
    {
        return assetBundle.LoadAsset(assetName, type);
    }

    /// <summary>
    /// Loads an asset the build ships under Resources, kept in CachedAssets (sprites under
    /// "name[Sprite]", as UnloadAsset removes them).
    /// </summary>
    public static T Load<T>(string assetName) where T : Object
    {
        var key = typeof(T) == typeof(Sprite) ? $"{assetName}[Sprite]" : assetName;
        if (!(CachedAssets.TryGetValue(key, out Object ret) && ret is T))
        {
            CachedAssets[key] = ret = Resources.Load<T>(assetName);
        }
        return (T)ret;
    }
}
