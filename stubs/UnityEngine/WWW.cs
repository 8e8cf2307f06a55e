// Stand-in for Unity's WWW and WWWForm (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Real HTTP to loopback hosts only, done at once in the constructor (so the frame waits for
    /// it, up to 10 s); any other host gets an error without a request.
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        public WWW(string url) : this(url, (HttpContent)null)
        {
        }

        /// <summary>
        /// Posts the form's fields, url-encoded.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields))
        {
        }

        private WWW(string url, HttpContent content)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                error = "Malformed URL";
                return;
            }
            if (!uri.IsLoopback)
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = content };
                using (HttpResponseMessage response = client.Send(request))
                using (MemoryStream ms = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(ms);
                    bytes = ms.ToArray();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
            {
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public bool isDone => true;
        public string text => Encoding.UTF8.GetString(bytes);

        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// Only the namespace is referenced by the game; requests go through WWW.
    /// </summary>
    public class UnityWebRequest
    {
    }
}
