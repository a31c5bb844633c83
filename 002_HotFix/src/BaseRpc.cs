using System;
using LitJson;

/// <summary>
/// Calls a server function over the default socket. The reply is a JSON array: element 0 is the
/// result code (1 is success), element 1 the data or the error text.
/// </summary>
public static class BaseRpc
{
    // The network indicator entry shared by all requests.
    private const int LoadingIndex = 0;

    public static void Init()
    {
        Clear();
    }

    /// <summary>
    /// Restarts the default socket's message index and drops the replies still awaited.
    /// </summary>
    public static void Clear()
    {
        JDSocket socket = _JDSocketManager.Instance.DefaultSocket;
        if (socket != null)
            socket.Reset(0);
    }

    public static int IncreaseIndex()
    {
        return ++_JDSocketManager.Instance.DefaultSocket.Index;
    }

    /// <summary>
    /// showLoading shows the network indicator and touchBlocking blocks touches until the reply.
    /// </summary>
    public static void Send(string func, string paramsJsonString, Action<JDSocket, string> callback, bool showLoading, bool touchBlocking)
    {
        if (showLoading)
            _NetworkLoading.Instance.Show(LoadingIndex, 15f);
        if (touchBlocking)
            _TouchBlockLayer.Instance.SetBlock(true);

        JDSocket socket = _JDSocketManager.Instance.DefaultSocket;
        socket.DoSend(new ResultData { key = func, value = paramsJsonString }, (s, message) =>
        {
            if (showLoading)
                _NetworkLoading.Instance.Hide(LoadingIndex);
            if (touchBlocking)
                _TouchBlockLayer.Instance.SetBlock(false);
            callback(s, message);
        }, null, socket.JdController);
    }

    public static int GetResultCode(string message)
    {
        return (int)JsonMapper.ToObject(message)[0];
    }

    /// <summary>
    /// Element 1 as JSON text, or an empty string when the reply has none.
    /// </summary>
    public static string GetData(string message)
    {
        JsonData reply = JsonMapper.ToObject(message);
        return reply.Count > 1 ? reply[1].ToJson() : "";
    }

    public static void DefaultErrorHandle(string error)
    {
        Alert.Ok(Lang.TranslateJsonString(error, false));
    }
}
