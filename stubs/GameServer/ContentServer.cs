// Stand-in for the content server: serves a folder's files (manifest.json, bundles) over HTTP GET on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

public class ContentServer : LocalHttpServer
{
    private readonly string folder;
    private readonly Dictionary<string, int> requests = new Dictionary<string, int>();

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

    protected override void Answer(HttpListenerContext context)
    {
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
