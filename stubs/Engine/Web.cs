// Stand-in for the Unity engine's web layer: real HTTP through HttpClient. A request for a host that
// is not this machine goes to IXNENO_BACKEND (the stand-in server, path and query kept); unset, it
// fails as with no network. A request completes before simulated time moves on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<(string name, string value)> fields = new List<(string, string)>();
        internal readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        public void AddField(string name, string value) => fields.Add((name, value ?? ""));
        public void AddField(string name, int value) => fields.Add((name, value.ToString()));
        public void AddBinaryData(string name, byte[] data, string fileName = null, string mimeType = null) =>
            files.Add((name, data ?? new byte[0], fileName ?? name + ".dat", mimeType ?? "application/octet-stream"));
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var m = new MultipartFormDataContent();
            foreach (var f in fields) m.Add(new StringContent(f.value), f.name);
            foreach (var f in files) { var c = new ByteArrayContent(f.data); c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime); m.Add(c, f.name, f.file); }
            return m;
        }
    }

    internal static class Net
    {
        static readonly HttpClient client = new HttpClient();
        internal static Uri Route(string url)
        {
            var u = new Uri(url);
            if (u.IsLoopback) return u;
            var backend = Environment.GetEnvironmentVariable("IXNENO_BACKEND");
            if (string.IsNullOrEmpty(backend)) throw new HttpRequestException("Cannot resolve destination host");
            return new Uri(new Uri(backend), u.PathAndQuery);
        }
        /// <summary>Sends at once; returns status, body and error (null when a response came).</summary>
        internal static (long code, byte[] body, string error) Send(HttpMethod method, string url, HttpContent content, Dictionary<string, string> headers, int timeout)
        {
            try
            {
                var req = new HttpRequestMessage(method, Route(url)) { Content = content };
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                    { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                // A timeout of 0 or less becomes 30 seconds, while in Unity a timeout of 0 means
                // there is no timeout.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                var res = client.SendAsync(req, cts.Token).GetAwaiter().GetResult();
                return ((long)res.StatusCode, res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult(), null);
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is UriFormatException)
            {
                return (0, new byte[0], e is OperationCanceledException ? "Request timeout" : e.Message);
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                var path = Uri.UnescapeDataString(url.Substring(7));
                if (File.Exists(path)) bytes = File.ReadAllBytes(path); else { bytes = new byte[0]; error = "Cannot read " + path; }
                return;
            }
            var r = Net.Send(HttpMethod.Get, url, null, new Dictionary<string, string>(), 0);
            bytes = r.body;
            error = r.error ?? (r.code >= 400 ? "HTTP/1.1 " + r.code : null);
        }
        /// <summary>
        /// This is always true because the constructor has already fetched or read everything,
        /// while Unity's WWW completes over later frames.
        /// </summary>
        public bool isDone => true;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); if (!t.LoadImage(bytes)) t = Texture2D.ErrorTexture(); return t; } }
        public AudioClip GetAudioClip(bool threeD = false) => AudioClip.FromWav(bytes, Path.GetFileName(url));
        public void Dispose() { }
    }

    public static class JsonUtility
    {
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization s)
            { var p = base.CreateProperty(m, s); p.Readable = p.Writable = true; return p; }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields(), Error = (s, e) => e.ErrorContext.Handled = true };
        /// <summary>As Unity's: public and [SerializeField] fields by name; a mismatched value is skipped.</summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }
}

namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        /// <summary>
        /// Nothing here calls ValidateCertificate, so certificateHandler has no effect on a
        /// request, unlike Unity, which consults it for each HTTPS certificate.
        /// </summary>
        protected virtual bool ValidateCertificate(byte[] certificateData) => true;
        public void Dispose() { }
    }
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] d) => data = d;
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        internal override void Receive(byte[] d) { base.Receive(d); texture = new Texture2D(2, 2); texture.LoadImage(d); }
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpMethod method;
        readonly WWWForm form;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url { get; set; }
        public int timeout;
        public DownloadHandler downloadHandler = new DownloadHandlerBuffer();
        public CertificateHandler certificateHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isDone { get; private set; }
        UnityWebRequest(HttpMethod m, string url, WWWForm form) { method = m; this.url = url; this.form = form; }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(HttpMethod.Get, url, null);
        public static UnityWebRequest Post(string url, WWWForm form) => new UnityWebRequest(HttpMethod.Post, url, form);
        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // The request runs to the end inside this call, so isDone and the response are set
            // before the caller yields, while Unity sends the request in the background.
            var r = Net.Send(method, url, form?.Content(), headers, timeout);
            responseCode = r.code;
            isNetworkError = r.error != null;
            error = r.error ?? (r.code >= 400 ? "HTTP/1.1 " + r.code : null);
            downloadHandler?.Receive(r.body);
            isDone = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Complete();
            return op;
        }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string url) { var r = UnityWebRequest.Get(url); r.downloadHandler = new DownloadHandlerTexture(); return r; }
    }
}
