namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One entry of the lookup: an asset or scene name and the asset bundle that holds it.
    /// </summary>
    [Serializable]
    public class AssetPathPair
    {
        public string path;
        public string bundle;
    }

    public partial class JDResourcesLookup
    {
        /// <summary>
        /// Scene name to the shared asset bundles the scene needs loaded before its own.
        /// </summary>
        public readonly Dictionary<string, List<string>> Lut = new Dictionary<string, List<string>>();

        public JDResourcesLookup()
        {
            _assetToBundleMap = new Dictionary<string, string>();
        }

        public bool TryGetVal(string assetName, out string abName)
        {
            abName = GetAssetBundleName(assetName);
            return abName != null;
        }
    }
}
