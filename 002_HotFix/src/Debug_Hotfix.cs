using System.Diagnostics;
using UnityEngine;

/// <summary>
/// 修改Debug类
/// </summary>
internal class Debug
{
    [Conditional("LOG_ON")]
    public static void Log(object message)
    {
#if LOG_ON
        UnityEngine.Debug.Log(message);
#endif
    }

    [Conditional("LOG_ON")]
    public static void Log(object message, Object context)
    {
#if LOG_ON
        UnityEngine.Debug.Log(message, context);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogError(object message)
    {
#if LOG_ON
        UnityEngine.Debug.LogError(message);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogError(object message, Object context)
    {
#if LOG_ON
        UnityEngine.Debug.LogError(message, context);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogErrorFormat(object message, params object[] args)
    {
#if LOG_ON
        UnityEngine.Debug.LogErrorFormat((string)message, args);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogException(System.Exception exception)
    {
#if LOG_ON
        UnityEngine.Debug.LogException(exception);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogException(System.Exception exception, Object context)
    {
#if LOG_ON
        UnityEngine.Debug.LogException(exception, context);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogWarning(object message)
    {
#if LOG_ON
        UnityEngine.Debug.LogWarning(message);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogWarning(object message, Object context)
    {
#if LOG_ON
        UnityEngine.Debug.LogWarning(message, context);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogFormat(string format, params object[] args)
    {
#if LOG_ON
        UnityEngine.Debug.LogFormat(format, args);
#endif
    }
    [Conditional("LOG_ON")]
    public static void LogFormat(Object context, string format, params object[] args)
    {
#if LOG_ON
        UnityEngine.Debug.LogFormat(context, format, args);
#endif
    }

    [Conditional("LOG_ON")]
    public static void LogWarningFormat(string format, params object[] args)
    {
#if LOG_ON
        UnityEngine.Debug.LogWarningFormat(format, args);
#endif
    }

    [Conditional("LOG_ON")]
    public static void ClearDeveloperConsole()
    {
        
    }
    
    public static void Assert(bool b, string msg="")
    {
    }
    }
/// <summary>
/// 自定义_调用栈输出
/// </summary>
public static class OutputCallStack
{
    public static void LogCallStack(object instance)
    {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
        UnityEngine.Debug.LogFormat("----{0}----==StackTrace==:\n{1}", instance, st.ToString());
    }

    public static bool IsNotNull(object target,string format,params object[] args)
    {
        if (target == null)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
            return false;
        }
        return true;
    }

    public static bool IsNotNull(GameObject gameObject,object target, string format, params object[] args)
    {
        if (target == null)
        {
            UnityEngine.Debug.LogWarningFormat(gameObject,format, args);
            return false;
        }
        return true;
    }
}
