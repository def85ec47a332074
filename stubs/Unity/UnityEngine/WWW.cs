// Stand-in for Unity's UnityEngine.WWW: real HTTP GET (POST with a form) in the background; env WWW_HOST (host:port) redirects every request, keeping path and query.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private volatile string result = "";

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            string target = Redirect(url);
            HttpContent content = form == null ? null : new FormUrlEncodedContent(form.fields);
            Task.Run(() => Fetch(target, content));
        }

        public bool isDone => done;
        public string text => done ? result : "";
        public override bool keepWaiting => !done;

        private static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            Uri to;
            if (string.IsNullOrEmpty(host) || !Uri.TryCreate("http://" + host, UriKind.Absolute, out to))
            {
                return url;
            }
            UriBuilder b = new UriBuilder(url) { Host = to.Host, Port = to.Port };
            return b.Uri.AbsoluteUri;
        }

        private async Task Fetch(string target, HttpContent content)
        {
            try
            {
                using (HttpResponseMessage response = content == null
                    ? await client.GetAsync(target, cancel.Token)
                    : await client.PostAsync(target, content, cancel.Token))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        result = await response.Content.ReadAsStringAsync(cancel.Token);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                content?.Dispose();
                done = true;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
