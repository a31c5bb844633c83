namespace RaiderHeroes.App.Scripts
{
    /// <summary>
    /// Supplies the bytes that HybridCodeLoader loads as an assembly.
    /// </summary>
    public static class DllLoader
    {
        public static byte[] LoadDll() => 
            LoadDllOrPdb(true);

        public static byte[] LoadPdb() => 
            LoadDllOrPdb(false);

        private static byte[] LoadDllOrPdb(bool isDll) => 
            null;
    }
}
