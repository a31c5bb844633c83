/*
 * Registry of module singletons keyed by their Type, holding at most one module per type. Modules
 * are created on request, or lazily by GetModule. Each gets Begin right after registration and End
 * when it is removed or when Destroy tears all of them down. OnLoadingFinish is broadcast to every
 * registered module.
 */
using System.Collections.Generic;
using System;

public static class MainContext
{
    private static readonly Dictionary<Type, ISingleton> allSingeltons = new Dictionary<Type, ISingleton>();

    public static ISingleton CreateModule(Type type)
    {
        var module = (ISingleton)Activator.CreateInstance(type);
        // Dictionary.Add throws if the type is already registered. Registering before calling
        // Begin lets Begin fetch its own module without creating a second one.
        allSingeltons.Add(type, module);
        module.Begin();
        return module;
    }

    public static T CreateModule<T>() where T : class, ISingleton, new()
    {
        Type type = typeof(T);
        if (allSingeltons.ContainsKey(type))
        {
            throw new Exception(type.Name + " is already existed");
        }

        var module = new T();
        allSingeltons.Add(type, module);
        module.Begin();
        return module;
    }

    public static void RemoveModule<T>() where T : ISingleton
    {
        var type = typeof(T);
        if (allSingeltons.ContainsKey(type))
        {
            allSingeltons[type].End();
            allSingeltons.Remove(type);
        }
    }

    public static T GetModule<T>() where T : class, ISingleton, new()
    {
        ISingleton value;
        Type type = typeof(T);
        if (!allSingeltons.TryGetValue(type, out value))
        {
            return CreateModule<T>();
        }

        return value as T;
    }

    public static void Update()
    {
    }

    public static void CoroutineUpdate()
    {
    }

    //清除全部物件
    public static void Destroy()
    {
        // End runs while the values are being enumerated, so an End that adds or removes modules
        // would make the enumeration throw.
        foreach (var singleton in allSingeltons.Values)
        {
            singleton.End();
        }

        allSingeltons.Clear();
    }

    public static void OnLoadingFinish()
    {
        foreach (var pair in allSingeltons)
        {
            pair.Value.OnLoadingFinish();
        }
    }
}
