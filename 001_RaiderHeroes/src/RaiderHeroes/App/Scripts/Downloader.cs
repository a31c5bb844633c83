/*
 * Fetches URLs with UnityWebRequest inside coroutines on this component and hands each outcome to
 * a callback as a DownloadResult. The single-URL Download runs one request. The list Download
 * joins root and file names into URLs and fetches them strictly one after another, stopping when
 * the per-file callback returns false. _totalBytes, set by either Download, is the base for
 * progress: Update rescales the running request's fraction into _doneBytes, and in list mode each
 * file without an error also adds its given size.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Networking;
    using UnityEngine.UI;

    public class Downloader : MonoBehaviour
    {
        private UnityWebRequest _webRequest;
        private int _totalBytes;
        private int _doneBytes;

        private void Update()
        {
            if ((this._webRequest != null) && !this._webRequest.isDone)
            {
                this.RefreSlider();
            }
        }

        private void RefreSlider()
        {
            // downloadProgress is a 0 to 1 fraction, so 0.25 of a 4000-byte total gives 1000.
            this._doneBytes = (int) (((double) this._webRequest.downloadProgress) * this._totalBytes);
        }

        private IEnumerator DoDownload(string url, Action<DownloadResult> onFinish)
        {
            this._webRequest = UnityWebRequest.Get(url);
            yield return this._webRequest.SendWebRequest();
            DownloadResult result = this.CreateDownloadResult(this._webRequest);
            // The request is disposed and cleared before onFinish runs, so the callback must read
            // the DownloadResult, not the request.
            this._webRequest.Dispose();
            this._webRequest = null;
            if (onFinish != null)
            {
                onFinish(result);
            }
        }

        private DownloadResult CreateDownloadResult(UnityWebRequest req)
        {
            DownloadResult result = new DownloadResult();
            result.Url = req.url;
            result.StatusCode = req.responseCode;
            result.ContinueDownloading = true;
            // An error text or an HTTP error status sends the result down the failure path, where
            // Data stays null; Data is read only when neither is present and the request is done.
            if (!string.IsNullOrEmpty(req.error) || req.isHttpError)
            {
                result.Error = req.error;
                Debug.LogError(req.url);
                if (req.isHttpError)
                {
                    result.StatusCode = req.responseCode;
                }
                Debug.LogErrorFormat("Download Error {0}, ErrorMessage:{1}, InitId:{2}", new object[] { req.url, req.error, Application.absoluteURL });
            }
            else if (req.isDone)
            {
                result.Data = req.downloadHandler.data;
                result.StatusCode = req.responseCode;
            }
            return result;
        }

        private IEnumerator DoDownload(string[] urls, int[] bytes, Func<int, DownloadResult, bool> onOneFinish)
        {
            for (int i = 0; i < urls.Length; i++)
            {
                bool keepGoing = false;
                // Yielding the inner coroutine makes the loop wait for it; the callback's answer
                // lands in keepGoing, and false ends the list, leaving later files unfetched.
                yield return DoDownload(urls[i], delegate (DownloadResult ret) {
                    keepGoing = onOneFinish(i, ret);
                    if (ret.Error == null)
                    {
                        // The size counted is the caller's figure from bytes, not the length
                        // actually received.
                        this._doneBytes += bytes[i];
                    }
                });
                if (!keepGoing)
                {
                    yield break;
                }
            }
        }

        /// <summary>
        /// files and bytes are parallel, so bytes needs at least as many entries as files. Root R
        /// and file a.bin give the URL R/a.bin.
        /// </summary>
        public void Download(string urlRoot, string[] files, int[] bytes, Func<int, DownloadResult, bool> onOneFinish)
        {
            string[] urls = new string[files.Length];
            this._totalBytes = 0;
            for (int i = 0; i < files.Length; i++)
            {
                urls[i] = urlRoot + '/' + files[i];
                this._totalBytes += bytes[i];
            }
            // The coroutine lives on this component, so deactivating or destroying its GameObject
            // stops the remaining downloads.
            base.StartCoroutine(this.DoDownload(urls, bytes, onOneFinish));
        }

        public void Download(string url, int bytes, Action<DownloadResult> onFinish)
        {
            // bytes only sets the progress base; with 0 the computed progress stays 0.
            this._totalBytes = bytes;
            base.StartCoroutine(this.DoDownload(url, onFinish));
        }

        /// <summary>
        /// Url and StatusCode are set for every request; Data is filled only when no error was
        /// seen.
        /// </summary>
        public class DownloadResult
        {
            public byte[] Data;
            public string Error;
            public string Url;
            public long StatusCode;
            public bool ContinueDownloading;
        }
    }
}
