namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using UnityEngine;

    internal class Debug
    {
        [Conditional("LOG_ON")]
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        [Conditional("LOG_ON")]
        public static void Log(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.Log(message, context);
        }

        [Conditional("LOG_ON")]
        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        [Conditional("LOG_ON")]
        public static void LogError(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogError(message, context);
        }

        [Conditional("LOG_ON")]
        public static void LogErrorFormat(object message, params object[] args)
        {
            UnityEngine.Debug.LogErrorFormat(message.ToString(), args);
        }

        [Conditional("LOG_ON")]
        public static void LogException(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

        [Conditional("LOG_ON")]
        public static void LogException(Exception exception, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogException(exception, context);
        }

        [Conditional("LOG_ON")]
        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        [Conditional("LOG_ON")]
        public static void LogWarning(object message, UnityEngine.Object context)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }

        [Conditional("LOG_ON")]
        public static void LogFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogFormat(format, args);
        }

        [Conditional("LOG_ON")]
        public static void LogWarningFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        [Conditional("LOG_ON")]
        public static void ClearDeveloperConsole()
        {
#if UNITY_EDITOR
            Assembly assembly = Assembly.GetAssembly(typeof(UnityEditor.Editor));
            Type type = assembly.GetType("UnityEditor.LogEntries");
            MethodInfo method = type.GetMethod("Clear", BindingFlags.Static | BindingFlags.Public);
            method.Invoke(null, null);
#endif
        }

        public static void Assert(bool b, string msg="")
        {
            if (!b)
            {
                throw new Exception(msg);
            }
        }
    }
}
