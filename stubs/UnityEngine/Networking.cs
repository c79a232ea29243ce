// Part of the headless stand-in for the game engine: UnityWebRequest and WWW doing real HTTP, completed on the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation op;
        Task<(long code, byte[] body, Dictionary<string, string> headers, string error)> task;
        CancellationTokenSource cts;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.ToString(); }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Progress is 0 until the request finishes and then jumps to 1, unlike Unity, which
        /// reports the fraction downloaded while the transfer runs.
        /// </summary>
        public float downloadProgress => isDone ? 1 : 0;
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        /// <summary>
        /// The version argument is dropped and only the CRC is passed on, so nothing is cached by
        /// version as Unity does.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => GetAssetBundle(uri, crc);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? "").Replace("%3D", "=").Replace("%26", "&"))));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            r.uploadHandler.contentType = formData.headers["Content-Type"];
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm();
            foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        public UnityWebRequestAsyncOperation Send() => SendWebRequest();
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            cts = new CancellationTokenSource();
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            var body = uploadHandler?.data;
            var contentType = uploadHandler?.contentType ?? GetRequestHeader("Content-Type");
            var headers = requestHeaders.ToList();
            var m = method; var u = url; var token = cts.Token;
            task = Task.Run(() => Execute(m, u, body, contentType, headers, token));
            Player.pollers.Add(Poll);
            return op;
        }

        static async Task<(long, byte[], Dictionary<string, string>, string)> Execute(string method, string url, byte[] body, string contentType, List<KeyValuePair<string, string>> headers, CancellationToken token)
        {
            try
            {
                var u = new Uri(url);
                if (u.IsFile) return File.Exists(u.LocalPath) ? (200L, File.ReadAllBytes(u.LocalPath), new Dictionary<string, string>(), null) : (0L, new byte[0], new Dictionary<string, string>(), "Cannot open file " + u.LocalPath);
                using (var req = new HttpRequestMessage(new HttpMethod(method), u))
                {
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (!string.IsNullOrEmpty(contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) { req.Content.Headers.Remove("Content-Type"); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); } }
                        else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (var resp = await client.SendAsync(req, token).ConfigureAwait(false))
                    {
                        var data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) rh[h.Key] = string.Join(", ", h.Value);
                        return ((long)resp.StatusCode, data, rh, null);
                    }
                }
            }
            catch (OperationCanceledException) { return (0L, new byte[0], null, "Request timeout"); }
            catch (HttpRequestException e) { return (0L, new byte[0], null, "Cannot connect to destination host (" + e.Message + ")"); }
            catch (Exception e) { return (0L, new byte[0], null, e.Message); }
        }

        void Poll()
        {
            if (task == null || !task.IsCompleted) return;
            Player.pollers.Remove(Poll);
            var (code, body, headers, err) = task.Result;
            task = null;
            Finish(code, body, headers, err);
        }

        void Finish(long code, byte[] body, Dictionary<string, string> headers, string err)
        {
            if (isDone) return;
            responseCode = code;
            responseHeaders = headers;
            downloadedBytes = (ulong)body.Length;
            uploadedBytes = (ulong)(uploadHandler?.data?.Length ?? 0);
            if (err != null) { error = err; result = Result.ConnectionError; }
            else if (code >= 400) { error = "HTTP/1.1 " + code + " " + ReasonOf(code); result = Result.ProtocolError; }
            else result = Result.Success;
            if (err == null) downloadHandler?.Deliver(body);
            isDone = true;
            op.Complete();
        }
        static string ReasonOf(long code) => Enum.IsDefined(typeof(System.Net.HttpStatusCode), (int)code) ? ((System.Net.HttpStatusCode)(int)code).ToString() : "Error";

        public void Abort()
        {
            if (op == null || isDone) return;
            cts?.Cancel();
            Player.pollers.Remove(Poll);
            task = null;
            Finish(0, new byte[0], null, "Request aborted");
        }
        public void Dispose()
        {
            if (op != null && !isDone) Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;
        public bool isDone { get; private set; }
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() => received;
        protected virtual string GetText() { var d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d); }
        protected virtual float GetProgress() => isDone ? 1 : 0;
        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) => ReceiveContentLength((int)contentLength);
        protected virtual void CompleteContent() { }
        internal virtual void Deliver(byte[] body)
        {
            received = body;
            isDone = true;
        }
        protected void DeliverChunks(byte[] body, byte[] buffer)
        {
            ReceiveContentLengthHeader((ulong)body.Length);
            var size = buffer != null && buffer.Length > 0 ? buffer.Length : 65536;
            for (int off = 0; off < body.Length; off += size)
            {
                var n = Math.Min(size, body.Length - off);
                var chunk = buffer != null && buffer.Length >= n ? buffer : new byte[n];
                Array.Copy(body, off, chunk, 0, n);
                if (!ReceiveData(chunk, n)) break;
            }
            CompleteContent();
        }
        public virtual void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
    public class DownloadHandlerScript : DownloadHandler
    {
        readonly byte[] buffer;
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { buffer = preallocatedBuffer; }
        protected override byte[] GetData() => null;
        internal override void Deliver(byte[] body)
        {
            // The body reaches ReceiveData only after the whole response has arrived, cut into
            // slices of the preallocated buffer's size (or 65536 bytes without one) within a
            // single player-loop step, unlike Unity, which calls ReceiveData as data streams in.
            try { DeliverChunks(body, buffer); }
            catch (Exception e) { Debug.LogException(e); }
            base.Deliver(null);
        }
    }
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Deliver(byte[] body) { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))); File.WriteAllBytes(path, body); base.Deliver(null); }
    }
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string url;
        /// <summary>
        /// The crc is ignored here, so a mismatching bundle still loads, unlike Unity, which fails
        /// the download on a CRC mismatch.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { this.url = url; }
        public AssetBundle assetBundle { get; private set; }
        internal override void Deliver(byte[] body)
        {
            base.Deliver(body);
            var tmp = Path.Combine(Application.temporaryCachePath, Guid.NewGuid().ToString("N"));
            File.WriteAllBytes(tmp, body);
            assetBundle = AssetBundle.LoadFromFile(tmp);
            File.Delete(tmp);
        }
    }
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        /// <summary>
        /// Each read gives a new blank 4x4 texture whenever data arrived, and the readable flag is
        /// ignored, unlike Unity, which decodes the downloaded image once.
        /// </summary>
        public Texture2D texture => data != null ? new Texture2D(4, 4) : null;
    }
    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        /// <summary>
        /// Upload progress is fixed at 1, even before sending, unlike Unity, which reports how much
        /// of the body has been sent.
        /// </summary>
        public float progress => 1;
        public virtual void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; contentType = "application/octet-stream"; }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----headless" + Guid.NewGuid().ToString("N");
        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, string value, Encoding e) => fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => fields.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        bool Multipart => fields.Any(f => f.file != null);
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = Multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" };
        public byte[] data
        {
            get
            {
                if (!Multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\n");
                    W("Content-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"" : "") + "\r\n");
                    W("Content-Type: " + (f.mime ?? "text/plain; charset=\"utf-8\"") + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }
        public string url { get; }
        public bool isDone => request.isDone;
        public override bool keepWaiting => !request.isDone;
        public float progress => request.downloadProgress;
        public string error => request.error;
        public string text => request.downloadHandler.text ?? "";
        public byte[] bytes => request.downloadHandler.data ?? new byte[0];
        public Dictionary<string, string> responseHeaders => request.GetResponseHeaders() ?? new Dictionary<string, string>();
        /// <summary>
        /// Always a new blank 4x4 texture, whatever was downloaded, unlike Unity, which decodes the
        /// response bytes as an image.
        /// </summary>
        public Texture2D texture => new Texture2D(4, 4);
        public AssetBundle assetBundle
        {
            get
            {
                var tmp = Path.Combine(Application.temporaryCachePath, Guid.NewGuid().ToString("N"));
                File.WriteAllBytes(tmp, bytes);
                var b = AssetBundle.LoadFromFile(tmp);
                File.Delete(tmp);
                return b;
            }
        }
        public void Dispose() => request.Dispose();
    }
}
