// Stand-in for the game's own server (outside code that is not rebuilt): serves the files of a folder
// (languagesV2.txt, loc<ID>.txt) over HTTP on 127.0.0.1, on a free port; a missing file is a 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;

        /// <summary>The address to give TranslateUpdater.serverUrl, e.g. "http://127.0.0.1:40123".</summary>
        public string Url { get; }

        public GameServer(string folder)
        {
            this.folder = Path.GetFullPath(folder);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try
                {
                    string name = Path.GetFileName(Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath));
                    string file = Path.Combine(folder, name);
                    if (name.Length > 0 && File.Exists(file))
                    {
                        byte[] body = File.ReadAllBytes(file);
                        ctx.Response.ContentType = "text/plain; charset=utf-8";
                        ctx.Response.ContentLength64 = body.Length;
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else ctx.Response.StatusCode = 404;
                }
                catch (Exception) { ctx.Response.StatusCode = 500; }
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
