// Stand-in for the content server: serves a folder's files (manifest.json, bundles) over HTTP GET on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

public class ContentServer
{
    private readonly string folder;
    private readonly Dictionary<string, int> requests = new Dictionary<string, int>();
    private HttpListener listener;

    public ContentServer(string folder)
    {
        this.folder = folder;
    }

    // How many times a file (its path under the folder) was asked for.
    public int Requests(string path)
    {
        int count;
        lock (requests)
            return requests.TryGetValue(path, out count) ? count : 0;
    }

    public void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var serving = listener;
        new Thread(() => Serve(serving)) { IsBackground = true, Name = "ContentServer" }.Start();
    }

    public void Stop()
    {
        listener?.Close();
        listener = null;
    }

    private void Serve(HttpListener serving)
    {
        while (serving.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = serving.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
            lock (requests)
                requests[path] = Requests(path) + 1;
            var file = Path.Combine(folder, path);
            var bytes = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
            context.Response.StatusCode = File.Exists(file) ? 200 : 404;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
