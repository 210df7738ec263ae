// What the local replacements for outside servers share: an HTTP listener on a free port of 127.0.0.1 that
// answers each request as the replacement says.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace StandIn
{
    public abstract class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        protected LocalServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; }

        protected abstract Task Answer(HttpListenerContext context);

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
                // Requests are answered one at a time: the next request is not taken until Answer
                // for this one has finished.
                await Answer(context);
            }
        }

        public void Dispose()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }
    }
}
