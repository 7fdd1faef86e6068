// Stand-in for the Unity engine: UnityEngine.Networking (real HTTP to the host named by GAME_SERVER).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        internal override bool IsDone() { return task.IsCompleted; }
    }

    public class UnityWebRequest
    {
        /// <summary>
        /// Each request times out after five seconds, whereas a UnityWebRequest has no timeout
        /// unless one is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url, method;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public void SetRequestHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Every request goes to GAME_SERVER: only scheme, host and port are replaced.
            var server = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080");
            var target = new UriBuilder(url) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri;
            var request = new HttpRequestMessage(new HttpMethod(method), target);
            if (uploadHandler != null) request.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var h in headers)
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return new UnityWebRequestAsyncOperation { task = Task.Run(() => Send(request)) };
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                // A phone without network fails at once, as when the server can't be reached.
                if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("No network");
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                if (downloadHandler != null) downloadHandler.text = body;
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }
}
