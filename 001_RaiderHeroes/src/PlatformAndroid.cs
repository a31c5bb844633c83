/*
 * Forwards the platform calls to static methods of one Java class through Unity's JNI wrapper.
 * Calls that carry a data object first turn it into JSON with LitJson and pass that string.
 * Getters hand back whatever string the Java method returns. The Java class handle is a static
 * field set in the constructor, so an instance must be built before any other member runs, and all
 * instances share the latest handle. DoSdkExit and IsNeedSdkExit share a UTC time kept in
 * PlayerPrefs.
 */
using System;
using LitJson;
using UnityEngine;

public partial class PlatformAndroid : IPlatform
{
    /// <summary>
    /// Device description strings filled by GetDeviceInfo, mostly pairs of SystemInfo values joined
    /// with a comma.
    /// </summary>
    private class DeviceInfo
    {
        public string Device;
        public string Gpu;
        public string GLESVersion;
        public string Cpu;
        public string TotalMemory;
        public string OS;
        public string Screen;
        public string Channel;
        public string Platform;
    }

    /// <summary>
    /// Set only by the constructor; every member that reaches Java goes through this one handle.
    /// </summary>
    private static AndroidJavaClass _jc;

    public PlatformAndroid()
    {
        _jc = new AndroidJavaClass("com.frame.FrameManager");
    }

    public void CopyAssetBundleZip(string path)
    {
        _jc.CallStatic("copyAssetBundleZip", path);
    }
    
    public void InitNaverCafe()
    {
        
    }

    // 截图分享
    public void ShareScreenshots(string imgPath)
    {
    }

    public void OpenNaverCafe()
    {
    }

    public string getPlatformName()
    {
        return PlatformType.Android.ToString().ToLower();
    }

    /// <summary>
    /// Getters like this one return the Java string unchanged, with no null or empty check on this
    /// side.
    /// </summary>
    public string GetChannel()
    {
        return _jc.CallStatic<string>("getChannel");
    }

    public string GetMainServerUrl()
    {
        return _jc.CallStatic<string>("getMainServerUrl");
    }

    public string GetPlatformOSType()
    {
        return "android";
    }

    public void DoLoginWithChannel(string channel)
    {
    }

    public void SwitchAccountWithChannel(string channel)
    {
    }

    public void SwitchChannelAccountInGame(string channel)
    {
        _jc.CallStatic("switchChannelAccountInGame", channel);
    }

    public void LogoutChannelAccount(string channel)
    {
        _jc.CallStatic("onLogoutChannel", channel);
    }

    public void DoLogin()
    {
    }

    public void SwitchAccount()
    {
    }

    /// <summary>
    /// The whole payment object goes across as one JSON string whose keys are the field names of
    /// P_PaymentSendData, so renaming a field changes the key the Java side receives.
    /// </summary>
    public void DoPay(P_PaymentSendData data)
    {
        _jc.CallStatic("doPay", JsonMapper.ToJson(data));
    }

    public string GetDeviceModel()
    {
        return _jc.CallStatic<string>("getDeviceModel");
    }

    public string GetDevicePushId()
    {
        return _jc.CallStatic<string>("getDevicePushId");
    }

    public string GetDeviceId()
    {
        return _jc.CallStatic<string>("getDeviceId");
    }

    public string GetPackageName()
    {
        return _jc.CallStatic<string>("getPackageName");
    }

    public string GetDeviceIdIMEI()
    {
        return _jc.CallStatic<string>("getCIDInfo");
    }

    public string GetDeviceIdfa()
    {
        return _jc.CallStatic<string>("getADID");
    }

    /// <summary>
    /// The three arguments are packed into a P_UpdateParams JSON object with keys url, mode and
    /// force.
    /// </summary>
    public void DoPackageUpdate(string url, int mode, int force, Action callback = null)
    {
        P_UpdateParams param = new P_UpdateParams()
        {
            url = url,
            mode = mode,
            force = force
        };

        string jsonStr = JsonMapper.ToJson(param);
        _jc.CallStatic("onDoPackageUpdate", jsonStr);
    }

    /// <summary>
    /// SubmitUinfo and CreateUinfo send the same P_DTData JSON and differ only in the Java method
    /// they call.
    /// </summary>
    public void SubmitUinfo(P_DTData data)
    {
        string jsonStr = JsonMapper.ToJson(data);
        _jc.CallStatic("onSubmitUData", jsonStr);
    }

    public void CreateUinfo(P_DTData data)
    {
        string jsonStr = JsonMapper.ToJson(data);
        _jc.CallStatic("onCreateUData", jsonStr);
    }

    public void CompleteGuide()
    {
        _jc.CallStatic("onCompleteGuide");
    }

    public void GameInitSuccess()
    {
        _jc.CallStatic("onGameInitSucess");
    }

    static DeviceInfo GetDeviceInfo()
    {
        SystemInfo sysInfo = null;
        sysInfo = new SystemInfo();
        DeviceInfo info = new DeviceInfo();
        info.Device = sysInfo.BrandName + "," + sysInfo.DeviceModelName;
        info.Gpu = sysInfo.DeviceGpusName + "," + sysInfo.DeviceVersion;
        info.GLESVersion = sysInfo.GPUMemorySize.ToString();
        info.Cpu = sysInfo.CpuCores + "," + sysInfo.CpuType;
        info.TotalMemory = sysInfo.Memory.ToString();
        info.OS = sysInfo.Name + "," + sysInfo.Version;
        // Written as width, " * ", height, for example "1080 * 1920".
        info.Screen = Screen.width + " * " + Screen.height;
        info.Channel = "\"\"";
        info.Platform = "";

        return info;
    }

    public string GetLanguage()
    {
        return _jc.CallStatic<string>("getLanguage");
    }

    public void OpenCustomerService(P_ServiceParams data)
    {
        string jsonStr = JsonMapper.ToJson(data);
        _jc.CallStatic("onOpenCustomService", jsonStr);
    }

    /// <summary>
    /// Name and extra go as two separate Java string arguments rather than as JSON.
    /// </summary>
    public void PlatformLogEvent(string eventName, string extra)
    {
        _jc.CallStatic("doLogEvent", eventName, extra);
    }

    public void AFLogEvent(string eventName, string extra)
    {
        _jc.CallStatic("doAfSdkLog", eventName);
    }

    public string GetInitTime()
    {
        return _jc.CallStatic<string>("getInitTime");
    }

    public string GetAppCountry()
    {
        return _jc.CallStatic<string>("getAppCountry");
    }



    /// <summary>
    /// Reads the UTC time that DoSdkExit saved and returns true only while fewer than
    /// Display_SdkExit_MaxSecond seconds have passed. A missing key or text that cannot be parsed
    /// gives false. Example with a limit of 30: saved 45 s ago gives 45 &lt; 30, false; saved 12 s
    /// ago gives true.
    /// </summary>
    public bool IsNeedSdkExit()
    {
        string startTime = PlayerPrefs.GetString(PlayerPrefsKeys.LastExitTimeKeyStr, "");

        if (string.IsNullOrEmpty(startTime))
        {
            return false;
        }
        else
        {
            DateTime now_dt = System.DateTime.UtcNow;
            DateTime old_dt;
            if (!DateTime.TryParse(startTime, out old_dt))
            {
                return false;
            }

            // Both times are UTC, so the difference is elapsed time. A saved time later than the
            // clock gives a negative count, which is below any positive limit and so returns true.
            double timestamp = (now_dt - old_dt).TotalSeconds;

            if (timestamp < ModelHelper.InitConfig.Display_SdkExit_MaxSecond)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public void DoSdkExit()
    {
        // Stored with ToString() in the current culture, and read back by DateTime.TryParse in
        // IsNeedSdkExit.
        PlayerPrefs.SetString(PlayerPrefsKeys.LastExitTimeKeyStr, System.DateTime.UtcNow.ToString());
        // The time is saved before the Java exit call, so it is recorded whatever that call then
        // does.
        _jc.CallStatic("onExitSdk");
    }

    public string GetClipBoardString()
    {
        return _jc.CallStatic<string>("getClipBoardText");;
    }

    public string GetLogoType()
    {
        return _jc.CallStatic<string>("getLogoType");
    }

    public P_SDKConfig GetSDKConfig()
    {
        string jsonStr =  _jc.CallStatic<string>("getSDKConfig");
        // LitJson fills DefaultLang and LangMode by matching key names. LangMode needs a JSON
        // number to fill the int.
        return JsonMapper.ToObject<P_SDKConfig>(jsonStr);
    }

    public void OnGameLogout()
    {
        _jc.CallStatic("onLogout");
    }


    /// <summary>
    /// Only the exact string "1" counts as true. "0", any other text or a null result all give
    /// false.
    /// </summary>
    public bool IsCoverRelogin()
    {
        return _jc.CallStatic<string>("isCoverRelogin") == "1";
    }

    public bool IsOversea()
    {
        // Return 0(国内)，1(海外)
        return _jc.CallStatic<string>("isOversea") == "1";
    }

    public void GetProductList()
    {
        _jc.CallStatic("getProductList");
    }
}
