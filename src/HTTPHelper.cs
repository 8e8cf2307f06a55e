using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts a protocol's fields to the server and hands the finished request to OnHttpRequest, or
/// null when the request failed.
/// </summary>
public class HTTPHelper : SingletonGameObject<HTTPHelper>
{
    public delegate void HttpRequestDelegate(API_ID id, WWW www);
    public HttpRequestDelegate OnHttpRequest;

    public void post(API_ID id, string url, Dictionary<string, object> data)
    {
        var form = new WWWForm();
        foreach (var pair in data)
        {
            form.AddField(pair.Key, pair.Value == null ? string.Empty : pair.Value.ToString());
        }

        StartCoroutine(WaitForRequest(id, new WWW(url, form)));
    }

    IEnumerator WaitForRequest(API_ID id, WWW www)
    {
        yield return www;

        OnHttpRequest(id, string.IsNullOrEmpty(www.error) ? www : null);
    }
}
