// Stand-in for UnityEngine's obsolete WWW and WWWForm: WWW starts a real HTTP GET on construction (through UnityWebRequest's client) and a coroutine yielding it waits until it is done; only `error` is kept (no text, texture or headers); a WWWForm holds no fields (src adds none) and posts as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation operation;

        public WWW(string url)
        {
            request = new UnityWebRequest(url, HttpMethod.Get, null);
            operation = request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !operation.isDone; } }
        public string error { get { return operation.isDone ? request.error : null; } }
        public void Dispose() { request.Dispose(); }
    }

    public class WWWForm
    {
        internal HttpContent toContent() { return new FormUrlEncodedContent(new Dictionary<string, string>()); }
    }
}
