/*
 * Creates objects and calls methods by name in separately loaded code; the opaque object from
 * GetMethod is what InvokeCached accepts.
 */
namespace RaiderHeroes.App.Scripts
{
    public interface ICodeLoader
    {
        object CreateInstance(string type);
        void Invoke(object instance, string method, params object[] methodParams);
        object GetMethod(object instance, string method, int paramCount);
        void InvokeCached(object instance, object method, params object[] methodParams);
        void InvokeStaticMethod(string className, string funcName);
    }
}
