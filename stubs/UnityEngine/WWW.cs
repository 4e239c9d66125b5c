// Stand-in for the game engine's (Unity's) WWW web request: the request runs over HTTP on a
// background task; a coroutine waits on it with `yield return www` and reads error and text on
// the main thread. A POST when postData is given, a GET otherwise.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        volatile bool done;
        string errorText;
        byte[] result = new byte[0];

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    result = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (TaskCanceledException)
            {
                errorText = "Request timeout";
            }
            catch (Exception e)
            {
                errorText = "Cannot connect to destination host: " + e.Message;
            }
            done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        /// <summary>Null on success; otherwise "404 Not Found", "Request timeout" or "Cannot connect ...".</summary>
        public string error { get { return done ? errorText : null; } }
        public byte[] bytes { get { return done ? result : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(result) : string.Empty; } }
        public override bool keepWaiting { get { return !done; } }

        public void Dispose() { }
    }
}
