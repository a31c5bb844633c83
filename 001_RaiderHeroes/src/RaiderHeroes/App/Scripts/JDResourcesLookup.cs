/*
 * A ScriptableObject mapping asset paths to asset bundle names from a serialized list of pairs.
 * The map is built on the first lookup, and a path missing from it gives null. Scene names use the
 * same map.
 */
namespace RaiderHeroes.App.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;

    public partial class JDResourcesLookup : ScriptableObject
    {
        [SerializeField]
        private List<AssetPathPair> _list;
        private bool _inited;
        private readonly Dictionary<string, string> _assetToBundleMap;

        private void InitInternal()
        {
            if (_inited)
            {
                return;
            }
            _inited = true;
            foreach (var pair in _list)
            {
                // Indexer assignment lets a later pair with the same path overwrite an earlier one
                // instead of throwing.
                _assetToBundleMap[pair.path] = pair.bundle;
            }
        }

        public string GetAssetBundleName(string assetName)
        {
            InitInternal();
            return _assetToBundleMap.TryGetValue(assetName, out var abName) ? abName : null;
        }

        public string GetSceneAssetBundleName(string sceneName) => 
            GetAssetBundleName(sceneName);
    }
}
