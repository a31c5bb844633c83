using System;

/// <summary>
/// Receives the platform SDK's answers (a platform reports through its own instance) and hands
/// them to the game through the static callbacks, which the game sets.
/// </summary>
public class SDKCallback
{
    /// <summary>
    /// A finished SDK sign-in. A code of -1 is a failed one and is not passed on.
    /// </summary>
    public static Action<P_LoginData> OnLoginCallback;
    /// <summary>
    /// Set by an account action in the game before it asks the SDK to sign in with a channel.
    /// </summary>
    public static Action OnChannelAccountChange;
    public static Action OnSdkAccountChange;
    public static Action OnExitGame;
    public static Action OnShareScreenshots;

    public void OnLogin(P_LoginData data)
    {
        if (data.code == -1)
        {
            UnityEngine.Debug.LogWarning("SDK login failed: " + data.msg);
            return;
        }

        if (OnLoginCallback != null)
        {
            OnLoginCallback(data);
        }
    }

    /// <summary>
    /// A payment that comes back without the SDK server's callback data was not paid.
    /// </summary>
    public void OnPay(P_SdkParamWithFunc data)
    {
        MainEventCenter.Instance.ClientRechargeCallback.Broadcast(string.IsNullOrEmpty(data.callback) ? -1 : 1, data.otherParams);
    }
}
