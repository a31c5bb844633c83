/*
 * Stands in for the device SDK when neither mobile platform applies. Login, account switching and
 * payment are simulated with a local account object and confirm dialogs, and their results go to
 * the SDKCallback handlers. Device queries return fixed placeholders, and the language comes from
 * Unity's language setting. File copy, cafe, screenshot and event-logging calls are forwarded to a
 * PlatformAndroid created on first use. Construction instantiates the LocalAccount prefab from
 * Resources, so that prefab must exist.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Local Editor Platform Implementation
/// </summary>
public class PlatformLocal : IPlatform
{
    public static string TestPlatformName = "local";

    /// <summary>
    /// Returned by the placeholder device getters and used as the dialog title, so callers see the
    /// text "null" rather than a null reference.
    /// </summary>
    private const string DefaultValueString = "null";
    private LocalAccount _localAccount;
    private SDKCallback _sdkCallback;

    private IPlatform _readPlatform;

    /// <summary>
    /// Builds the PlatformAndroid on first access and reuses it afterwards. Its constructor
    /// replaces the static Java class handle that every PlatformAndroid member shares.
    /// </summary>
    private IPlatform realPlatform
    {
        get
        {
            if (_readPlatform == null)
            {
                _readPlatform = new PlatformAndroid();
            }
            return _readPlatform;
        }
    }

    public PlatformLocal()
    {
        Debug.Log("PlatformLocal Constructor.");
        // Instantiates the prefab at Resources path Login/LocalAccount and keeps its LocalAccount
        // component. DoLogin later reads the static Account and Passwords values of LocalAccount.
        _localAccount = GameObject.Instantiate(Resources.Load<GameObject>("Login/LocalAccount")).GetComponent<LocalAccount>();
        _sdkCallback = new SDKCallback();
    }

#region Actual API

    public void CopyAssetBundleZip(string path)
    {
        realPlatform.CopyAssetBundleZip(path);
    }

    public void InitNaverCafe()
    {
        realPlatform.InitNaverCafe();
    }

    public void ShareScreenshots(string imgPath)
    {
        realPlatform.ShareScreenshots(imgPath);
    }

    public void OpenNaverCafe()
    {
        realPlatform.OpenNaverCafe();
    }

    public string getPlatformName()
    {
        return PlatformType.Local.ToString().ToLower();
    }

    public string GetChannel()
    {
        return "local";
    }

    /// <summary>
    /// The GAME_SERVER environment variable (as in Config) points the server list at another host.
    /// </summary>
    public virtual string GetMainServerUrl()
    {
        var host = System.Environment.GetEnvironmentVariable("GAME_SERVER");
        // With no variable set, the built-in host is used. Either way "/api/server_list" is
        // appended, so the variable should hold scheme, host and port with no trailing slash, or
        // the result gets a double slash.
        return (host ?? "http://10.30.42.140:9999") + "/api/server_list";
    }

    public string GetPlatformOSType()
    {
        return "win";
    }

    /// <summary>
    /// The channel-based login, switch and logout calls ignore the channel and run the plain local
    /// flows.
    /// </summary>
    public void DoLoginWithChannel(string channel)
    {
        DoLogin();
    }

    public void SwitchAccountWithChannel(string channel)
    {
        SwitchAccount();
    }

    public void SwitchChannelAccountInGame(string channel)
    {
        SwitchAccount();
    }

    public void LogoutChannelAccount(string channel)
    {
        OnGameLogout();
    }

    /// <summary>
    /// Passes a login record straight to the OnLogin handler. The local account name serves as both
    /// id and account, and the stored password serves as session. code and msg keep their defaults,
    /// 0 and null.
    /// </summary>
    public void DoLogin()
    {
        var callback = _sdkCallback.OnLogin;
        callback(new P_LoginData
        {
            login_id = LocalAccount.Account,
            login_account = LocalAccount.Account,
            login_session = LocalAccount.Passwords
        });
    }

    public void SwitchAccount()
    {
        ShowSwitchAccount(_sdkCallback.OnLogin);
    }

    /// <summary>
    /// Shows a confirmation dialog. Confirming runs DoLogin, and cancelling does nothing.
    /// </summary>
    void ShowSwitchAccount(Action<P_LoginData> callback)
    {
        ConfirmCancelDialog.Show(DefaultValueString, "SwitchAccount?",
            () =>
            {
                DoLogin();
            },
                () =>
                {

                }
                );
    }


    /// <summary>
    /// Confirming does nothing. Only cancelling calls the OnPay handler, with a P_SdkParamWithFunc
    /// whose callback is null and whose otherParams holds the cancel text.
    /// </summary>
    public void DoPay(P_PaymentSendData data)
    {
        var callback = _sdkCallback.OnPay;
        ConfirmCancelDialog.Show(DefaultValueString, "Purchase?",
            () =>
            {
            },
                () =>
                {
                    callback(new P_SdkParamWithFunc { otherParams = "User Cancel Ali Pay" });
                }
                );

    }

    public string GetDeviceModel()
    {
        return DefaultValueString;
    }
    public string GetDevicePushId()
    {
        return DefaultValueString;
    }

    public string GetDeviceId()
    {
        return DefaultValueString;
    }

    public string GetPackageName()
    {
        return Application.identifier;
    }

    public string GetDeviceIdIMEI()
    {
        return DefaultValueString;
    }

    public string GetDeviceIdfa()
    {
        return DefaultValueString;
    }

    /// <summary>
    /// Runs the callback at once when one is given. url, mode and force are not used.
    /// </summary>
    public void DoPackageUpdate(string url, int mode, int force, Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public void SubmitUinfo(P_DTData data)
    {
    }

    public void CreateUinfo(P_DTData data)
    {

    }

    public void CompleteGuide()
    {
    }

    public void GameInitSuccess()
    {
    }

    /// <summary>
    /// In the editor the language comes from LanguageType.Editor, otherwise from the device. Four
    /// languages map to their own codes, so Korean gives "ko_kr". Any other language, such as
    /// French, falls to "en_us".
    /// </summary>
    public string GetLanguage()
    {
        SystemLanguage language;
        if (Application.isEditor)
        {
            language = LanguageType.Editor;
        }
        else
        {
            language = Application.systemLanguage;
        }

        string lang;
        switch (language)
        {
            case SystemLanguage.ChineseTraditional:
                lang = "zh_tw";
                break;
            case SystemLanguage.Korean:
                lang = "ko_kr";
                break;
            case SystemLanguage.Japanese:
                lang = "ja_jp";
				break;
			case SystemLanguage.ChineseSimplified:
                lang = "zh_cn";
                break;
            default:
                lang = "en_us";
                break;
        }

        Debug.Log("Current Language:" + lang);
        return lang;
    }

    public void OpenCustomerService(P_ServiceParams data)
    {
        // Only uname and uid are taken from data. The rest of the query is fixed text appended
        // as-is.
        Application.OpenURL("http://cs.example/web/mailsubmit.html" + "?username=" + data.uname + "&uid=" + data.uid + "&email=support@mail.example" + "&identity=couple" + "&sid=sid" + "&sname=sname");
    }

    public void PlatformLogEvent(string eventName, string extra)
    {
        // Forwards to the lazily created PlatformAndroid first, then logs to the Unity console.
        this.realPlatform.PlatformLogEvent(eventName, extra);
        Debug.Log("PlatformLogEvent: " + eventName + ", extra: " + extra);
    }

    public void AFLogEvent(string eventName, string extra)
    {
        this.realPlatform.AFLogEvent(eventName, extra);
        Debug.Log("AF_Log: " + eventName + ", extra: " + extra);
    }


    public string GetInitTime()
    {
        return string.Empty;
    }


    public string GetAppCountry()
    {
        // Uses LangManager's default language string as the country value.
        return LangManager.DefaultLang;
    }

    public bool IsNeedSdkExit()
    {
        return false;
    }

    public void DoSdkExit()
    {
    }

    public string GetClipBoardString()
    {
        return string.Empty;
    }

    public string GetLogoType()
    {
        return "2";
    }

    public P_SDKConfig GetSDKConfig()
    {
        // Built from LangManager's current settings rather than read from an SDK. DefaultLang
        // therefore matches what GetAppCountry returns.
        return new P_SDKConfig()
        {
            DefaultLang = LangManager.DefaultLang,
            LangMode = (int)LangManager.LangMode
        };
    }

    public void OnGameLogout()
    {
    }

    public bool IsCoverRelogin()
    {
        return false;
    }

    public bool IsOversea()
    {
        return false;
    }

    public void GetProductList()
    {
    }

    #endregion Actual API

    #region Test Helper API

    private static Dictionary<int, int> RechargeMap = new Dictionary<int, int>
    {
        {1,100},
        {2,250},
        {3,500},
        {4,1000},
        {5,2500},
        {6,5000},
        {7,10000},
        {8,25000}
    };

    #endregion

}
