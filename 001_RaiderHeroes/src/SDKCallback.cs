using System;
using UnityEngine;

/// <summary>
/// Receives the platform SDK's results and hands them to the game's listeners.
/// </summary>
public class SDKCallback
{
    public static event Action<P_LoginData> OnLoginCallback;
    public static Action OnChannelAccountChange;
    public static Action OnSdkAccountChange;
    public static Action OnExitGame;
    public static Action OnShareScreenshots;

    public void OnLogin(P_LoginData data)
    {
        if (OnLoginCallback != null)
        {
            OnLoginCallback(data);
        }
    }

    public void OnPay(P_SdkParamWithFunc data)
    {
        Debug.Log("pay: " + data.otherParams);
    }
}
