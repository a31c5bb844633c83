namespace RaiderHeroes.App.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Asset that maps asset and scene names to asset bundle names. _list is the serialized source
    /// of the lookup.
    /// </summary>
    public class JDResourcesLookup : ScriptableObject
    {
        [SerializeField]
        private List<AssetPathPair> _list;
        private bool _inited;
        private readonly Dictionary<string, string> _assetToBundleMap;

        private void InitInternal()
        {
        }

        public string GetAssetBundleName(string assetName) => 
            null;

        public string GetSceneAssetBundleName(string sceneName) => 
            null;
    }
}
