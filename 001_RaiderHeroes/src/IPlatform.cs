using System;

public static class PlatfomConfig
{
    // do not change. The gameObject name MUST be 'Main'
    public const string GAMEOBJECT_NAME = "Main";
}

public enum PlatformType
{
    Local = 0,
    Android = 1,
    Ios = 2,
    Editor = 3,
}

public interface PlatformSdkListener
{
    void onCallBack(int code, string msg);
}

public class PlatformSdk
{
    private static IPlatform mInstance;

    public static readonly PlatformType PlatformType =
#if UNITY_ANDROID
        PlatformType.Android;
#elif UNITY_IOS
        PlatformType.Ios;
#else
        PlatformType.Local;
#endif

    public static IPlatform Switch(PlatformType type)
    {
        mInstance = null;
        switch (type)
        {
            case PlatformType.Local:
                mInstance = new PlatformLocal();
                break;
#if UNITY_ANDROID           
            case PlatformType.Android:
                mInstance = new PlatformAndroid();
                break;
#elif UNITY_IOS
            case PlatformType.Ios:
                mInstance = new PlatformIos();
                break;
#endif
            default:
                throw new InvalidOperationException("Invalid platform type:" + type);
        }
        return mInstance;
    }

    public static IPlatform GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = Switch(PlatformType);
        }

        return mInstance;
    }
}
