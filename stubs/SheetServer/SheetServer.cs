// Local replacement for the Google Sheets CSV export that ReadGoogleSheets downloads: serves the game's shipped
// table files on 127.0.0.1 at the export path (/spreadsheets/d/<sheet>/export?format=csv&gid=<gid>), answering
// <folder>/<gid>.csv, or 404 when there is no such file.
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class SheetServer : LocalServer
    {
        readonly string folder;

        /// <summary>Starts serving folder on a free local port.</summary>
        public SheetServer(string folder) => this.folder = folder;

        /// <summary>The export address in ReadGoogleSheets.SheetUrl's form: {0} sheet id, {1} gid.</summary>
        public string UrlFormat => $"http://127.0.0.1:{Port}/spreadsheets/d/{{0}}/export?format=csv&gid={{1}}";

        protected override async Task Answer(HttpListenerContext context)
        {
            string gid = context.Request.QueryString["gid"] ?? "";
            string file = Path.Combine(folder, Path.GetFileName(gid) + ".csv");
            bool found = context.Request.Url.AbsolutePath.EndsWith("/export") && gid.Length > 0 && File.Exists(file);
            byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not found");
            context.Response.StatusCode = found ? 200 : 404;
            context.Response.ContentType = found ? "text/csv; charset=utf-8" : "text/plain";
            context.Response.ContentLength64 = body.Length;
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }
}
