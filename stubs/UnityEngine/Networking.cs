// Stand-in for the Unity engine (Unity is the host and is not rebuilt): WWW and WWWForm over HttpClient (proxy from env http_proxy).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    // GET, or POST of a form (application/x-www-form-urlencoded); yield it in a coroutine to wait for the reply.
    public sealed class WWW : CustomYieldInstruction
    {
        private readonly WebTransfer transfer = new WebTransfer();

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            transfer.Start(url, form);
        }

        public override bool keepWaiting => !transfer.done;

        public string text => transfer.Text;

        public string error => transfer.Error;
    }
}

// The namespace that UIChatPanel names in a using directive.
namespace UnityEngine.Networking
{
    // One HTTP exchange run on another thread; done flips when the reply (or the failure) arrives.
    internal sealed class WebTransfer
    {
        private static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        public volatile bool done;
        public byte[] data = new byte[0];
        public long responseCode;
        public string reasonPhrase = "";
        public string networkError;

        // One client per proxy value; http_proxy is read for every request.
        private static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "";
            lock (clients)
            {
                HttpClient client;
                if (!clients.TryGetValue(proxy, out client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (proxy.Length > 0)
                    {
                        handler.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false };
                        handler.UseProxy = true;
                    }
                    else
                    {
                        handler.UseProxy = false;
                    }
                    client = new HttpClient(handler);
                    clients[proxy] = client;
                }
                return client;
            }
        }

        public void Start(string url, WWWForm form)
        {
            HttpClient client = Client();
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (form != null)
                    {
                        request.Content = new FormUrlEncodedContent(form.fields);
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        responseCode = (long)response.StatusCode;
                        reasonPhrase = response.ReasonPhrase ?? "";
                        data = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception e)
                {
                    networkError = e.Message;
                }
                finally
                {
                    done = true;
                }
            });
        }

        public string Text => done ? Encoding.UTF8.GetString(data) : "";

        public string Error
        {
            get
            {
                if (!done)
                {
                    return null;
                }
                if (networkError != null)
                {
                    return networkError;
                }
                return responseCode >= 400 ? responseCode + " " + reasonPhrase : null;
            }
        }
    }
}
