/*
 * Declares what a platform SDK bridge must provide to the game. It covers device, package, channel
 * and locale facts returned as strings, and account actions (login, switching, logout) with or
 * without a channel name. It also covers payment and package update, reporting of user data and
 * named events, and a few yes-or-no queries about the running build.
 */
namespace Protocols.PlatformSdk
{
    using Protocols;
    using System;

    public interface IPlatform
    {
        string getPlatformName();
        string GetChannel();
        string GetMainServerUrl();
        string GetPlatformOSType();        
        /// <summary>
        /// These channel variants take a channel name, unlike DoLogin and SwitchAccount.
        /// </summary>
        void DoLoginWithChannel(string channel);
        void SwitchAccountWithChannel(string channel);
        void SwitchChannelAccountInGame(string channel);
        void LogoutChannelAccount(string channel);
        void DoLogin();
        void SwitchAccount();
        void DoPay(P_PaymentSendData data);
        string GetDeviceModel();
        string GetDevicePushId();
        string GetDeviceId();
        string GetPackageName();
        string GetDeviceIdIMEI();
        string GetDeviceIdfa();
        /// <summary>
        /// callback may be left out, as it defaults to null.
        /// </summary>
        void DoPackageUpdate(string url, int mode, int force, Action callback = null);
        void SubmitUinfo(P_DTData data);
        void CreateUinfo(P_DTData data);
        void CompleteGuide();
        void GameInitSuccess();
        string GetLanguage();
        void OpenCustomerService(P_ServiceParams data);
        void PlatformLogEvent(string eventName, string extra);        
        void AFLogEvent(string eventName, string extra);        
        string GetInitTime();
        string GetAppCountry();
        bool IsNeedSdkExit();
        void DoSdkExit();
        string GetClipBoardString();
        string GetLogoType();
        P_SDKConfig GetSDKConfig();
        void OnGameLogout();
        bool IsCoverRelogin();
        bool IsOversea();
        void CopyAssetBundleZip(string path);
        void InitNaverCafe();
        void ShareScreenshots(string imgPath);
        void OpenNaverCafe();
        void GetProductList();
    }
}
