// Stand-in for Unity's WWW and WWWForm (not Unity's code): a real HTTP request done in the background;
// a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static int inFlight;
        /// <summary>How many requests are still out.</summary>
        public static int InFlight { get { return inFlight; } }
        readonly Task task;
        byte[] body = new byte[0];
        string err;

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }

        WWW(string url, HttpContent post)
        {
            System.Threading.Interlocked.Increment(ref inFlight);
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = post == null ? await client.GetAsync(url) : await client.PostAsync(url, post);
                    body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
                finally { System.Threading.Interlocked.Decrement(ref inFlight); }
            });
        }

        internal bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? err : null; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(body) : ""; } }
        /// <summary>
        /// Dispose does nothing here and the request keeps running, while Unity's WWW aborts an
        /// unfinished download.
        /// </summary>
        public void Dispose() { }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }
}
