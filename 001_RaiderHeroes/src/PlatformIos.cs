/*
 * Sends each platform call to one native function linked into the iOS build. Each call passes a
 * function-name string and a single string argument and gets a string back. Data objects and the
 * two log-event arguments are first turned into JSON with LitJson. Calls with nothing to send pass
 * an empty string, and void members ignore the returned string. DoSdkExit saves a UTC time in
 * PlayerPrefs that IsNeedSdkExit later compares with the clock.
 */
using System;
using System.Runtime.InteropServices;
using LitJson;
using UnityEngine;

public class PlatformIos : IPlatform
{
    /// <summary>
    /// "__Internal" binds to a function compiled into the app binary itself rather than a separate
    /// library. The first argument picks which native action runs, and the second carries its only
    /// payload.
    /// </summary>
    [DllImport("__Internal")]
    static extern string UnityOcBridge(string funcName, string param);
    

    public void CopyAssetBundleZip(string path)
    {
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
        return PlatformType.Ios.ToString().ToLower();
    }

    public string GetChannel()
    {
        return UnityOcBridge("getChannel", "");
    }

    public string GetMainServerUrl()
    {
        return UnityOcBridge("getMainServerUrl", "");
    }

    public string GetPlatformOSType()
    {
        return "ios";
    }

    /// <summary>
    /// The channel string is sent as the raw argument, not wrapped in JSON. The same holds for the
    /// other channel calls.
    /// </summary>
    public void DoLoginWithChannel(string channel)
    {
        UnityOcBridge("onLoginWithChannel", channel);
    }

    public void SwitchAccountWithChannel(string channel)
    {
        UnityOcBridge("onSwitchWithChannel", channel);
    }

    public void SwitchChannelAccountInGame(string channel)
    {
        UnityOcBridge("onSwitchWithChannelInGame", channel);
    }

    public void LogoutChannelAccount(string channel)
    {
        UnityOcBridge("onLogoutChannel", channel);
    }

    public void DoLogin()
    {
    }

    public void SwitchAccount()
    {
    }

    /// <summary>
    /// Sends the same JSON payload as Android's doPay, but under the name onPurchase.
    /// </summary>
    public void DoPay(P_PaymentSendData data)
    {
        string json = JsonMapper.ToJson(data);
        UnityOcBridge("onPurchase", json);
    }

    public string GetDeviceModel()
    {
        return UnityOcBridge("getDeviceModel", "");
    }
    public string GetDevicePushId()
    {
        return UnityOcBridge("getDevicePushId", "");
    }

    public string GetDeviceId()
    {
        return UnityOcBridge("getDeviceId", "");
    }

    public string GetPackageName()
    {
        return UnityOcBridge("getPackageName", "");
    }

    public string GetDeviceIdIMEI()
    {
        return UnityOcBridge("getDeviceIdIMEI", "");
    }

    public string GetDeviceIdfa()
    {
        return UnityOcBridge("getDeviceIdIfa", "");
    }

    /// <summary>
    /// The update arguments go as a P_UpdateParams JSON object with keys url, mode and force.
    /// </summary>
    public void DoPackageUpdate(string url, int mode, int force, Action callback = null)
    {
        P_UpdateParams updateParams = new P_UpdateParams()
        {
            url = url,
            mode = mode,
            force = force
        };

        string json = JsonMapper.ToJson(updateParams);
        UnityOcBridge("goPackageUpdate", json);
    }

    public void SubmitUinfo(P_DTData data)
    {
        string json = JsonMapper.ToJson(data);
        UnityOcBridge("onSubmitUData", json);
    }

    public void CreateUinfo(P_DTData data)
    {
        string json = JsonMapper.ToJson(data);
        UnityOcBridge("onCreateUData", json);
    }

    public void CompleteGuide()
    {
        UnityOcBridge("onCompleteGuide", "");
    }

    public void GameInitSuccess()
    {
        UnityOcBridge("onGameInitSucess", "");
    }

    public string GetLanguage()
    {
        return UnityOcBridge("getLanguageCode", "");
    }

    public void OpenCustomerService(P_ServiceParams data)
    {
        string json = JsonMapper.ToJson(data);
        UnityOcBridge("onOpenCustomService", json);
    }

    /// <summary>
    /// The bridge takes a single argument, so both strings travel inside one JSON object. For
    /// example, eventName "login" with extra "{}" becomes {"eventName":"login","extra":"{}"}.
    /// </summary>
    public void PlatformLogEvent(string eventName, string extra)
    {
        var jsonData = new
        {
            eventName = eventName,
            extra = extra
        };

        string json = JsonMapper.ToJson(jsonData);

        UnityOcBridge("doLogEvent", json);
    }

    /// <summary>
    /// Built the same way as PlatformLogEvent, but sent to doAfSdkLog with the extra value
    /// included.
    /// </summary>
    public void AFLogEvent(string eventName, string extra)
    {
        var jsonData = new
        {
            eventName = eventName,
            extra = extra
        };

        string json = JsonMapper.ToJson(jsonData);

        UnityOcBridge("doAfSdkLog", json);
    }


    public string GetInitTime()
    {
        return UnityOcBridge("getInitTime", "");
    }


    public string GetAppCountry()
    {
        return UnityOcBridge("getAppCountry", "");
    }

    /// <summary>
    /// True only if a prior DoSdkExit stored a time and fewer than Display_SdkExit_MaxSecond
    /// seconds have passed. For example, a time stored 10 s ago with a limit of 30 gives true.
    /// Text that cannot be read as a time gives false.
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

            // This is now minus the saved time, in seconds. Both come from DateTime.UtcNow, and a
            // saved time ahead of the clock gives a negative value that passes the check.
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
        // The time is saved before the native exit call, so it is recorded whatever that call then
        // does.
        PlayerPrefs.SetString(PlayerPrefsKeys.LastExitTimeKeyStr, System.DateTime.UtcNow.ToString());
        UnityOcBridge("onExitSdk", "");
    }

    public string GetClipBoardString()
    {
        return UnityOcBridge("getClipBoardText", "");
    }

    public string GetLogoType()
    {
        return UnityOcBridge("getLogoType", "");
    }

    public P_SDKConfig GetSDKConfig()
    {
        // The native side must return JSON with DefaultLang and LangMode keys, which LitJson maps
        // onto the fields by name.
        string jsonStr = UnityOcBridge("getSDKConfig", "");
        return JsonMapper.ToObject<P_SDKConfig>(jsonStr);
    }

    public void OnGameLogout()
    {
        UnityOcBridge("onLogout", "");
    }

    /// <summary>
    /// Fixed at false; no native call is made here.
    /// </summary>
    public bool IsCoverRelogin()
    {
        return false;
    }

    public bool IsOversea()
    {
        //Return 0(国内)，1(海外)
        return UnityOcBridge("isOversea", "") == "1";
    }

    /// <summary>
    /// Only asks the native side to fetch products; nothing is returned to the caller here.
    /// </summary>
    public void GetProductList()
    {
        UnityOcBridge("getProductList", "");
    }
}
