namespace RaiderHeroes.App.Scripts
{
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Supplies the bytes that HybridCodeLoader loads as an assembly.
    /// </summary>
    public static class DllLoader
    {
        public static byte[] LoadDll() => 
            LoadDllOrPdb(true);

        public static byte[] LoadPdb() => 
            LoadDllOrPdb(false);

        /// <summary>
        /// The build puts HotFix.dll and HotFix.pdb in StreamingAssets; a hot update's patch of them
        /// (HotUpdateManager's hot-fix folder) is read instead.
        /// </summary>
        private static byte[] LoadDllOrPdb(bool isDll)
        {
            string file = isDll ? "HotFix.dll" : "HotFix.pdb";
            string patch = Path.Combine(Application.persistentDataPath, "hotfix", file);
            if (File.Exists(patch))
            {
                Debugger.LogHotfix("load patch " + patch);
                return File.ReadAllBytes(patch);
            }
            return File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, file));
        }
    }
}
