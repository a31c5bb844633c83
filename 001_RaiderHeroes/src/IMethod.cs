using System.Collections;

/// <summary>
/// A method handle of the reflection mode, without arguments; it hands back the method's
/// coroutine, or null for a method that has none.
/// </summary>
public interface IMethod
{
    IEnumerator Invoke(object instance);
}

/// <summary>
/// A method handle of the reflection mode, with one argument.
/// </summary>
public interface IMethodOne<T>
{
    void Invoke(object instance, T arg);
}
