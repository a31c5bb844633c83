/*
 * RPC helpers that wrap BaseRpc.Send. The generic Send checks the result code and routes errors to
 * a callback or the default handler. On success it converts the reply data to T, then on the main
 * thread runs protocol postprocessing before the success callback. The JsonData overload hands the
 * parsed raw message to its callback without checking the result code.
 */
using System;
using System.Collections;
using UnityEngine;

public class Rpc
{
    public static void SendWithTouchBlocking<T>(string func, string paramsJsonString, Action<T> callback, Action<string> errorCallback = null)
    {
        Send<T>(func, paramsJsonString, callback, errorCallback, true, true, 0);
    }

    public static void Send<T>(string func, string paramsJsonString, Action<T> callback, Action<string> errorCallback = null, bool showLoading = true, bool touchBlocking = false, int socketIndex = 0)
    {
        BaseRpc.Send(func, paramsJsonString, new Action<JDSocket, string>((socket, message) =>
        {
            // Any result code other than 1 is an error; the error text is element 1 of the message
            // parsed as a JSON array.
            if (BaseRpc.GetResultCode(message) != 1)
            {
                string error = LitJson.JsonMapper.ToObject(message)[1].ToString();
                if (errorCallback != null)
                {
                    string msg = Lang.TranslateJsonString(error, false);
                    socket.RunInMainThread(() => errorCallback(msg));
                    return;
                }
                // Without an errorCallback, the default handler runs directly inside the socket
                // callback, not through RunInMainThread.
                BaseRpc.DefaultErrorHandle(error);
                return;
            }

            string data = BaseRpc.GetData(message);
            object result = null;
            // int and long replies are parsed as plain numbers, a string reply is read as the plain
            // text and P_None leaves the result null; every other type goes through the JSON mapper.
            Type resultType = typeof(T);
            if (resultType == typeof(int))
                result = int.Parse(data);
            else if (resultType == typeof(long))
                result = long.Parse(data);
            else if (resultType == typeof(string))
                result = (string)LitJson.JsonMapper.ToObject(message)[1];
            else if (resultType != typeof(P_None))
                result = LitJson.JsonMapper.ToObject<T>(data);

            // Deserialization runs before this hop and outside the try. Only failures in
            // Postprocess or the callback reach the alert, which gets the function name and at
            // most the first 500 characters of data.
            socket.RunInMainThread(() =>
            {
                try
                {
                    Postprocess(result);
                    callback((T)result);
                }
                catch (Exception e)
                {
                    string info = string.Format("Func={0},Data={1}", func, data.Substring(0, Mathf.Min(data.Length, 500)));
                    ExceptionExtension_Script.ShowAlert(e, info, false, true);
                }
            });
        }), showLoading, touchBlocking);
    }

    //对反序列化结果及列表中的元素执行后处理
    private static void Postprocess(object obj)
    {
        // The result itself gets OnToObject and, when it is a list, so does each direct element.
        // Nested lists are not walked, and a null result does nothing.
        if (obj is IProtocolPostprocess)
            (obj as IProtocolPostprocess).OnToObject();

        if (obj is IList)
        {
            IList list = obj as IList;
            for (int i = 0; i < list.Count; i++)
            {
                object element = list[i];
                if (element is IProtocolPostprocess)
                    (element as IProtocolPostprocess).OnToObject();
            }
        }
    }

    public static void SendWithTouchBlocking(string func, string paramsJsonString, Action<LitJson.JsonData> callback)
    {
        Send(func, paramsJsonString, callback, true, true, 0);
    }

    public static void Send(string func, string paramsJsonString, Action<LitJson.JsonData> callback, bool isShowLoading = true, bool isTouchBlocking = false, int socketIndex = 0)
    {
        BaseRpc.Send(func, paramsJsonString, new Action<JDSocket, string>((socket, message) =>
        {
            try
            {
                // The whole message is parsed, result code included, so the callback must check
                // for success itself.
                LitJson.JsonData data = LitJson.JsonMapper.ToObject(message);
                socket.RunInMainThread(() =>
                {
                    if (callback != null)
                        callback(data);
                });
            }
            catch (Exception)
            {
                // A parse failure is swallowed: an empty action is queued on the main thread, and
                // callback never runs.
                socket.RunInMainThread(() => { });
            }
        }), isShowLoading, isTouchBlocking);
    }

    public static T ToObject<T>(LitJson.JsonData data)
    {
        // Round-trips through JSON text so LitJson can map already parsed JsonData onto T.
        return LitJson.JsonMapper.ToObject<T>(data.ToJson());
    }
}
