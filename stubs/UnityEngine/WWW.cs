// Stand-in for the Unity engine: WWW, a real HTTP request made at once (GAME_SERVER_URL redirects it), so a coroutine yielding it resumes with the reply.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        byte[] bytes = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; private set; }
        /// <summary>
        /// This is always false because the constructor has already waited for the reply; Unity's
        /// WWW keeps a coroutine waiting until its download is done.
        /// </summary>
        public override bool keepWaiting => false;

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri address = new Uri(url);
                string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                if (!string.IsNullOrEmpty(server))
                {
                    Uri target = new Uri(server);
                    address = new UriBuilder(address) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
                }
                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, address);
                // A body goes as a form unless the headers say otherwise.
                if (postData != null) { request.Content = new ByteArrayContent(postData); request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded"); }
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using HttpResponseMessage response = sClient.Send(request);
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        // Form-style escaping: UTF-8 bytes as %XX, spaces as '+'.
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
