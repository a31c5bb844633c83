namespace RaiderHeroes.App.Scripts
{
    using System.Reflection;
    using UnityEngine;

    /// <summary>
    /// ICodeLoader over an assembly loaded at run time through HybridCLR.
    /// </summary>
    public class HybridCodeLoader : ICodeLoader
    {
        private Assembly _asm = null;

        public HybridCodeLoader()
        {
            // AOT metadata must be in place before the assembly loads, so its generic code over
            // AOT types can run.
            LoadMetadataForAOTAssemblies();
            // LoadDll's bytes pass through SerializeEx.ToBytes before Assembly.Load.
            this._asm = Assembly.Load(SerializeEx.ToBytes(DllLoader.LoadDll()));
        }

        private static void LoadMetadataForAOTAssemblies()
        {
        }

        public object CreateInstance(string type) => 
            null;

        public void Invoke(object instance, string method, params object[] methodParams)
        {
        }

        public object GetMethod(object instance, string method, int paramCount) => 
            null;

        public void InvokeCached(object instance, object method, params object[] methodParams)
        {
        }

        public void InvokeStaticMethod(string className, string funcName)
        {            
        }
    }
}
