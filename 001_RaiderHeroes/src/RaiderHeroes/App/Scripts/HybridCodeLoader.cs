/*
 * Loads the hot-fix assembly from the bytes DllLoader returns, passed through SerializeEx.ToBytes,
 * then creates its types and calls its methods by reflection. The constructor must finish before
 * CreateInstance or InvokeStaticMethod is used, since both look types up in _asm.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Reflection;
    using UnityEngine;

    public class HybridCodeLoader : ICodeLoader
    {
        private Assembly _asm = null;

        public HybridCodeLoader()
        {
            LoadMetadataForAOTAssemblies();
            this._asm = Assembly.Load(SerializeEx.ToBytes(DllLoader.LoadDll()));
        }

        private static void LoadMetadataForAOTAssemblies()
        {
        }

        public object CreateInstance(string type) => 
            Activator.CreateInstance(this._asm.GetType(type));

        public void Invoke(object instance, string method, params object[] methodParams)
        {
            // The method is searched on every call; for repeated calls, GetMethod once and
            // InvokeCached skip the search.
            this.InvokeCached(instance, this.GetMethod(instance, method, methodParams.Length), methodParams);
        }

        /// <summary>
        /// The instance's method (its own or inherited) of that name and parameter count.
        /// </summary>
        public object GetMethod(object instance, string method, int paramCount) => 
            Array.Find(instance.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance),
                m => m.Name == method && m.GetParameters().Length == paramCount);

        public void InvokeCached(object instance, object method, params object[] methodParams)
        {
            ((MethodInfo) method).Invoke(instance, methodParams);
        }

        public void InvokeStaticMethod(string className, string funcName)
        {            
            // Only a static method with no parameters can be called this way.
            this._asm.GetType(className).GetMethod(funcName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }
    }
}
