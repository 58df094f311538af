// Stand-in for UnityEngine.Networking's UnityWebRequest, DownloadHandler and the send operation: real HTTP on a Task through one shared HttpClient (honours http_proxy); only Post, no headers, upload handlers, timeouts or certificate settings.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        internal static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly HttpMethod method;
        readonly HttpContent content;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }            // connection failure, or "HTTP/1.1 <code> <reason>"
        public bool isNetworkError { get; private set; }     // the server could not be reached

        internal UnityWebRequest(string url, HttpMethod method, HttpContent content)
        {
            this.url = url;
            this.method = method;
            this.content = content;
        }

        public static UnityWebRequest Post(string uri, WWWForm postData) { return new UnityWebRequest(uri, HttpMethod.Post, postData.toContent()); }

        // Starts the request; the returned operation's isDone turns true when it has finished.
        public UnityWebRequestAsyncOperation SendWebRequest() { return new UnityWebRequestAsyncOperation(Task.Run(send)); }

        public void Dispose() { content?.Dispose(); }

        async Task send()
        {
            try
            {
                using (var request = new HttpRequestMessage(method, url) { Content = content })
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        error = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task task;
        internal UnityWebRequestAsyncOperation(Task task) { this.task = task; }
        public override bool isDone { get { return task.IsCompleted; } }
    }
}
