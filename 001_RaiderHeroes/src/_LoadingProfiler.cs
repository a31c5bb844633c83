/*
 * Registers the first instance as Instance in Awake and offers static setters for the connect,
 * login, entry loading, user info and scene load times, whose bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于测试登录过程的时间
/// </summary>
public class _LoadingProfiler : MonoBehaviour
{
    private static _LoadingProfiler _instance;

    public static _LoadingProfiler Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    public static void SetTimeConnect(float time)
    {
    }

    public static void SetTimeLogin(float time)
    {
    }

    public static void SetTimeEntryLoading(float time)
    {
    }

    public static void SetTimeUinfo(float time)
    {
    }

    public static void SetTimeLoadScene(float time)
    {
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
