using System;

/// <summary>
/// The client's HTTP calls.
/// </summary>
public static class HttpClient
{
    /// <summary>
    /// Asks the update URL of Config about the major version; onReply gets the reply's body.
    /// </summary>
    public static void CheckUpdate(string major, Action<string> onReply)
    {
        _JDHttp.Instance.Send("", Config.GetServerUpdateUrl() + "?major=" + major, (error, text) => onReply(text));
    }
}
