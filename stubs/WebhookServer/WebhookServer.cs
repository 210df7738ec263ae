// Local replacement for the chat service's webhook that DiscordWebhook posts to: listens on 127.0.0.1, answers
// 204 No Content as the service does, and keeps every message body it receives.
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class WebhookServer : LocalServer
    {
        /// <summary>The webhook address to post to.</summary>
        public string Url => $"http://127.0.0.1:{Port}/api/webhooks/local/token";

        /// <summary>The bodies received, in order.</summary>
        public ConcurrentQueue<string> Received { get; } = new ConcurrentQueue<string>();

        protected override async Task Answer(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream))
                Received.Enqueue(await reader.ReadToEndAsync());
            context.Response.StatusCode = 204;
            context.Response.Close();
        }
    }
}
