// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP request on another thread (POST of the form fields, GET without a form);
// URLs under https://www.game-server.example/ go to env GAME_WEB (default http://127.0.0.1:8080/).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ThreadPriority also has Low and BelowNormal; this stub has only Normal and High.
    /// </summary>
    public enum ThreadPriority { Normal = 2, High = 4 }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var kv in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public sealed class WWW : IDisposable
    {
        /// <summary>
        /// Requests here give up after 30 seconds and report "Request timeout"; Unity's WWW has no
        /// timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        const string GameServer = "https://www.game-server.example/";
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        readonly CancellationTokenSource cts = new CancellationTokenSource();

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            string target = Rewrite(url);
            byte[] payload = form?.data;
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage resp;
                    if (form != null)
                    {
                        var content = new ByteArrayContent(payload);
                        content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        resp = await client.PostAsync(target, content, cts.Token).ConfigureAwait(false);
                    }
                    else resp = await client.GetAsync(target, cts.Token).ConfigureAwait(false);
                    body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.Message; }
                finally { done = true; }
            });
        }

        static string Rewrite(string url)
        {
            if (url != null && url.StartsWith(GameServer, StringComparison.OrdinalIgnoreCase))
            {
                var b = Environment.GetEnvironmentVariable("GAME_WEB");
                if (string.IsNullOrEmpty(b)) b = "http://127.0.0.1:8080/";
                if (!b.EndsWith("/")) b += "/";
                return b + url.Substring(GameServer.Length);
            }
            return url;
        }

        public string url { get; }
        public bool isDone => done;
        public string error => done ? err : null;
        public string text => done ? Encoding.UTF8.GetString(body) : "";
        /// <summary>
        /// Only stored in this stub and never read; it has no effect on the request.
        /// </summary>
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public void Dispose() { if (!done) cts.Cancel(); }
    }
}
