// Stand-in for Unity's WWW (headless engine stand-in): real HTTP through HttpClient, finished in
// the background; a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task request;
        private byte[] body = new byte[0];

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            request = Send(url, postData, headers);
        }

        private async Task Send(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
                if (postData != null)
                    message.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (var response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    // Content-Type and Content-Length sit in response.Content.Headers, so they
                    // never appear here, though Unity's WWW lists them.
                    foreach (var h in response.Headers)
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (TaskCanceledException)
            {
                error = "Request timed out";
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public string url { get; private set; }

        public bool isDone { get { return request.IsCompleted; } }

        /// <summary>
        /// This is only ever 0 or 1; Unity's WWW reports the downloaded fraction.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        public string error { get; private set; }

        public Dictionary<string, string> responseHeaders { get; private set; }

        public byte[] bytes { get { return isDone ? body : new byte[0]; } }

        public string text { get { return isDone ? Encoding.UTF8.GetString(body) : ""; } }

        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
    }
}
