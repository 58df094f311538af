/*
 * Coroutine helpers for form POSTs and image downloads that report back through callbacks; each
 * must be run with StartCoroutine. Post resolves an action name to a URL through NetworkModel and
 * parses the reply as JSON. It passes the dictionary to AppModel.loadFromJson and then to onDone.
 * PostHttp posts to the given string as the URL and hands the raw request to its callbacks.
 * GetImage fetches an image by name with the legacy WWW class. In the two POST helpers only
 * network errors reach onError, so an HTTP error status still takes the success path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MiniJSON;

class EasyRequest
{

    public static IEnumerator Post(String action, WWWForm formData, Action<Dictionary<string, object>> onDone = null, Action<UnityWebRequest> onError = null)
    {
        String url = NetworkModel.Instance.getEndpoint(action);
        var req = UnityWebRequest.Post(url, formData);
        yield return req.SendWebRequest();

        if (req.isNetworkError)
        {
            Debug.Log("Got Error: " + req.error);
            if (onError != null)
            {
                 onError(req);
            }
        }
        else
        {
            // When the reply is not a JSON object the as cast yields null, and that null is still
            // passed to loadFromJson and onDone.
            Dictionary<string, object> dict = MiniJSON.Json.Deserialize(req.downloadHandler.text) as Dictionary<string, object>;
            // The text is read before Dispose because disposing also releases the download
            // handler.
            req.Dispose();
            AppModel.Instance.loadFromJson(dict);
            if (onDone != null)
            {
                onDone(dict);
            }
        }
    }

    public static IEnumerator PostHttp(String action, WWWForm formData, Action<UnityWebRequest> onDone = null,
                                       Action<UnityWebRequest> onError = null) {
        var req = UnityWebRequest.Post(action, formData);
        yield return req.SendWebRequest();

        if (req.isNetworkError)
        {
            Debug.Log("Got Error: " + req.error);
            if (onError != null)
            {
                onError(req);
            }
        }
        else
        {
            if (onDone != null)
            {
                onDone(req);
            }
        }
    }

    public static IEnumerator GetImage(String name, Action<WWW, String> onDone = null, Action<String, String> onError = null)
    {
        String url = NetworkModel.Instance.getImgEndpoint(name);
        WWW req = new WWW(url);
        yield return req;

        if (req.error != null)
        {
            Debug.Log("Got Error: " + req.error);
            if (onError != null)
            {
                onError(req.error, name);
            }
            req.Dispose();
        }
        else
        {
            if (onDone != null)
            {
                // On success the WWW is not disposed here, so onDone receives it live and can read
                // the downloaded data from it.
                onDone(req, name);
            }
        }
    }

}
