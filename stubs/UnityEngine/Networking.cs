// Stand-in for the Unity engine (Unity is the host and is not rebuilt): WWW, WWWForm and UnityWebRequest over HttpClient (proxy from env http_proxy).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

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

        public bool HttpError => done && networkError == null && responseCode >= 400;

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

    // GET, or POST of a form (application/x-www-form-urlencoded); yield it in a coroutine to wait for the reply.
    public sealed class WWW : CustomYieldInstruction, IDisposable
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

        public bool isDone => transfer.done;

        public string text => transfer.Text;

        public string error => transfer.Error;

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private readonly WebTransfer transfer;

        internal DownloadHandler(WebTransfer transfer)
        {
            this.transfer = transfer;
        }

        public string text => transfer.Text;
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;

        public override bool isDone => request.isDone;
    }

    public sealed class UnityWebRequest : IDisposable
    {
        private readonly WebTransfer transfer = new WebTransfer();
        private readonly string url;
        private readonly WWWForm form;
        private bool sent;

        public DownloadHandler downloadHandler { get; private set; }

        private UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
            downloadHandler = new DownloadHandler(transfer);
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData ?? new WWWForm());
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (!sent)
            {
                sent = true;
                transfer.Start(url, form);
            }
            return new UnityWebRequestAsyncOperation { request = this };
        }

        public bool isDone => transfer.done;

        public bool isNetworkError => transfer.done && transfer.networkError != null;

        public bool isHttpError => transfer.HttpError;

        public string error => transfer.Error;

        public long responseCode => transfer.responseCode;

        public void Dispose()
        {
        }
    }
}
