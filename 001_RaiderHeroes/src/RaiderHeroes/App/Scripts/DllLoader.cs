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
        /// The build puts HotFix.dll and HotFix.pdb in StreamingAssets.
        /// </summary>
        private static byte[] LoadDllOrPdb(bool isDll) => 
            File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, isDll ? "HotFix.dll" : "HotFix.pdb"));
    }
}
