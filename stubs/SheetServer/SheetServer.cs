// Local replacement for the Google Sheets CSV export that ReadGoogleSheets downloads: serves the game's shipped
// table files on 127.0.0.1 at the export path (/spreadsheets/d/<sheet>/export?format=csv&gid=<gid>), answering
// <folder>/<gid>.csv, or 404 when there is no such file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class SheetServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;

        /// <summary>Starts serving folder on a free local port.</summary>
        public SheetServer(string folder)
        {
            this.folder = folder;
            Port = FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; }

        /// <summary>The export address in ReadGoogleSheets.SheetUrl's form: {0} sheet id, {1} gid.</summary>
        public string UrlFormat => $"http://127.0.0.1:{Port}/spreadsheets/d/{{0}}/export?format=csv&gid={{1}}";

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string gid = context.Request.QueryString["gid"] ?? "";
            string file = Path.Combine(folder, Path.GetFileName(gid) + ".csv");
            bool found = context.Request.Url.AbsolutePath.EndsWith("/export") && gid.Length > 0 && File.Exists(file);
            byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not found");
            context.Response.StatusCode = found ? 200 : 404;
            context.Response.ContentType = found ? "text/csv; charset=utf-8" : "text/plain";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }
    }
}
