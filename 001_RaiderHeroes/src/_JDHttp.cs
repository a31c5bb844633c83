using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// http请求
/// </summary>
public class _JDHttp : MonoBehaviour
{
    private static _JDHttp _instance;

    public static _JDHttp Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    void Awake()
    {
        // The first instance wins; later ones stay alive but are not registered.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private static IEnumerator DoSend(string loadingText, string url, Action<string, string> callback)
    {
        _AlertLoading loading = _AlertLoading.Instance;
        // Loading alert times out after 15 s; the request itself has no timeout here.
        loading.Show("HttpLoading", loadingText, 15f, null);

        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        // Hidden before the callback, which may show it again for its next request; destroyed already after its timeout.
        if (loading != null)
        {
            loading.gameObject.SetActive(false);
        }

        if (callback != null)
        {
            // The callback gets the body text, plus the error string, which is null on success.
            callback(request.downloadHandler.text, request.error);
        }

        // Disposed after the callback, so the callback must not keep the request.
        request.Dispose();
    }

    public void Send(string loadingText, string url, Action<string, string> callBack)
    {
        StartCoroutine(DoSend(loadingText, url, callBack));
    }
}
