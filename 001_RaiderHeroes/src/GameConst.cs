using UnityEngine;

/// <summary>
/// Where asset bundles are read: updated bundles in the writable folder, shipped ones in
/// StreamingAssets.
/// </summary>
public static class GameConst
{
    public static readonly string ABSOLUTE_RUNTIME_PATH = Application.persistentDataPath + "/AssetBundles/";
    public static readonly string RELATIVE_RUNTIME_PATH = Application.streamingAssetsPath + "/AssetBundles/";
    public static readonly string RELATIVE_RUNTIME_PATH_AOT = RELATIVE_RUNTIME_PATH;
}
