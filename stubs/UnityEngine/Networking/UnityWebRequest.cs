// Stand-in of the engine: UnityEngine.Networking.UnityWebRequest over real HTTP (System.Net.Http). The request runs in the
// background and is seen done by the frame loop, at the end of a frame after its answer came.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        /// <summary>Null on success; the connection's error, or the HTTP status line for an error status.</summary>
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public float downloadProgress => isDone ? 1f : 0f;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            var task = Fetch();
            void Poll()
            {
                if (!task.IsCompleted) { EngineLoop.AtEndOfFrame(Poll); return; }
                isDone = true;
                op.isDone = true;
            }
            EngineLoop.AtEndOfFrame(Poll);
            return op;
        }

        async Task Fetch()
        {
            try
            {
                using var response = await s_client.GetAsync(url);
                responseCode = (long)response.StatusCode;
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
    }
}
