// Stand-in for the engine's WWW and WWWForm: real HTTP requests through HttpClient. The request
// starts when the WWW is made, and a coroutine that yields it resumes once it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>
    /// Only isDone, text and error are given here; Unity's WWW also exposes bytes, responseHeaders,
    /// progress and more.
    /// </summary>
    public class WWW
    {
        // A server on this machine, such as the game server's stand-in, may answer with a
        // certificate that it made itself.
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => errors == SslPolicyErrors.None || request.RequestUri.IsLoopback
        });

        private readonly Task request;

        public WWW(string url) : this(url, (HttpContent)null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields))
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, WithHeaders(new ByteArrayContent(postData), headers))
        {
        }

        private WWW(string url, HttpContent content)
        {
            request = Fetch(url, content);
        }

        private static HttpContent WithHeaders(HttpContent content, Dictionary<string, string> headers)
        {
            foreach (KeyValuePair<string, string> header in headers)
            {
                content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return content;
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string text { get; private set; }

        public string error { get; private set; }

        private async Task Fetch(string url, HttpContent content)
        {
            try
            {
                using (HttpResponseMessage response = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                text = string.Empty;
                error = e.Message;
            }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
