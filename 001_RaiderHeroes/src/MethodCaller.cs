namespace ARPG_Hotfix
{
    /// <summary>
    /// Calls into the hot-fix assembly. Init loads it once through the code loader; later calls
    /// keep it, as a loaded assembly stays loaded.
    /// </summary>
    public static class MethodCaller
    {
        public static ICodeLoader Loader { get; private set; }

        public static void Init()
        {
            if (Loader == null)
            {
                Loader = new HybridCodeLoader();
            }
        }
    }
}
