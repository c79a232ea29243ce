// Base of the stand-in servers: an HTTP listener on 127.0.0.1 that hands each request to Answer, on its own thread.
using System;
using System.Net;
using System.Threading;

public abstract class LocalHttpServer
{
    private HttpListener listener;

    public string Url { get; private set; }

    public void Start(int port)
    {
        Url = $"http://127.0.0.1:{port}/";
        listener = new HttpListener();
        listener.Prefixes.Add(Url);
        listener.Start();
        var serving = listener;
        new Thread(() => Serve(serving)) { IsBackground = true, Name = GetType().Name }.Start();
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
            Answer(context);
        }
    }

    protected abstract void Answer(HttpListenerContext context);
}
