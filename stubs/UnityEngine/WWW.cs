// Stand-in for the Unity engine: WWW, a real HTTP request (System.Net.Http) that runs on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private byte[] response_bytes = new byte[0];
        private string response_error;
        private Dictionary<string, string> response_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            Task.Run(() => Send(request));
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    Dictionary<string, string> found = new Dictionary<string, string>();
                    found["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers) found[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    foreach (var header in response.Content.Headers) found[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    response_headers = found;
                    response_bytes = body;
                    if (!response.IsSuccessStatusCode) response_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                response_error = e.Message;
            }
            finally
            {
                request.Dispose();
                done = true;
            }
        }

        public override bool keepWaiting { get { return !done; } }

        public bool isDone { get { return done; } }

        // Null while the request runs or when it succeeded.
        public string error { get { return done ? response_error : null; } }

        public byte[] bytes { get { return done ? response_bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!done) return "";
                string s = Encoding.UTF8.GetString(response_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Dictionary<string, string> responseHeaders { get { return done ? response_headers : new Dictionary<string, string>(); } }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
