// Stand-in for Unity's UnityEngine.WWW: real HTTP GET (POST with a form) in the background; env WWW_HOST (host:port) redirects every request, keeping path, query and Host header.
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
            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
            request.Headers.Host = new Uri(url).Authority;
            request.Content = form == null ? null : new FormUrlEncodedContent(form.fields);
            Task.Run(() => Fetch(request));
        }

        public bool isDone
        {
            get
            {
                return done;
            }
        }

        public string text
        {
            get
            {
                return done ? result : "";
            }
        }

        public override bool keepWaiting
        {
            get
            {
                return !done;
            }
        }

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

        private async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    // A failed status or any exception leaves text empty with nothing reported;
                    // Unity's WWW exposes the failure in its error property.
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
                request.Dispose();
                done = true;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
