/*
 * Starts an HttpListener on a free loopback port and serves requests from a background loop,
 * answering each with the status and body given to the constructor. It records each request's path
 * and body for the test to check. Disposing closes the listener, and any failure of
 * GetContextAsync ends the loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Fenrinia.Tests;

/// <summary>
/// A listener on 127.0.0.1 that answers every request with one status and body, and keeps the
/// last request's path and body.
/// </summary>
public sealed class OneAnswerListener : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public string Url { get; }
    public string LastPath, LastBody;

    public OneAnswerListener(int status, string body)
    {
        // Binding to port 0 lets the system choose a free port; the probe is stopped at once so
        // the HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(Url);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                LastPath = context.Request.Url.AbsolutePath;
                LastBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        });
    }

    public void Dispose() => listener.Close();
}
