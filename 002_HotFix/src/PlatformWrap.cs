/*
 * Caches two answers from the platform SDK. The platform name is re-queried while it is null or
 * empty; the IsOversea flag is queried once and then reused.
 */
using UnityEngine;



public static class PlatformWrap
{
    private static string _platformName;
    private static bool _overseaInited;
    private static bool _isOversea;

    public static string GetPlatformName()
    {
        if (string.IsNullOrEmpty(_platformName))
        {
            _platformName = PlatformSdk.GetInstance().getPlatformName();
        }
        return _platformName;
    }

    public static bool IsOversea()
    {
        if (!_overseaInited)
        {
            _isOversea = PlatformSdk.GetInstance().IsOversea();
            _overseaInited = true;
        }
        return _isOversea;
    }
}
