// Stand-in for the app vendor's web servers (licensing, media, version and reporting),
// for local runs and tests only. Answers by path; the host name is ignored.

using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace VendorServer
{
    public static class Server
    {
        public const int I_VIDEO_BYTES = 64 * 1024; // size of the blank placeholder video

        // Starts the server on http://127.0.0.1:iPort in the background; Dispose stops it.
        public static IDisposable Start(int iPort, string sFolder)
        {
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(o => o.Listen(IPAddress.Loopback, iPort));
            builder.Services.AddSingleton<IHostLifetime, NoLifetime>(); // no console signal handling
            WebApplication app = builder.Build();
            var state = new State { sFolder = sFolder };
            app.Run(ctx => Handle(ctx, state));
            app.StartAsync().GetAwaiter().GetResult();
            return new Stopper { app = app };
        }

        class State
        {
            public string sFolder;
            public readonly object oLock = new object();
            public readonly Dictionary<string, List<Row>> dictRows = new Dictionary<string, List<Row>>();
        }

        record Row(long ts, long v, long s);

        static async Task Handle(HttpContext ctx, State state)
        {
            int iStatus = 404;
            string sBody = "";
            try
            {
                (iStatus, sBody) = await Answer(ctx, state);
            }
            catch (Exception ex)
            {
                iStatus = 500;
                sBody = ex.Message;
            }
            Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Path + ctx.Request.QueryString + " "
                + (iStatus == -1 ? ctx.Response.StatusCode : iStatus));
            Console.Out.Flush();
            if (iStatus == -1) return; // body already written (video)
            ctx.Response.StatusCode = iStatus;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            byte[] aBody = Encoding.UTF8.GetBytes(sBody);
            ctx.Response.ContentLength = aBody.Length;
            await ctx.Response.Body.WriteAsync(aBody);
        }

        static async Task<(int, string)> Answer(HttpContext ctx, State state)
        {
            string sPath = ctx.Request.Path.Value ?? "";
            IQueryCollection query = ctx.Request.Query;
            string[] aParts = sPath.Trim('/').Split('/');

            switch (sPath)
            {
                case "/public/register_email.php":
                    return (200, query.ContainsKey("pin") ? "status:4" : "status:3");
                case "/public/register_lic.php":
                    return (200, "status:0"); // always refuses; never issues a licence
                case "/public/departments.php":
                    return (200, "");
                case "/public/logo.php":
                    return (404, "");
            }

            if (aParts.Length == 3 && aParts[0] == "data" && aParts[1] == "3.7" && aParts[2].EndsWith(".mp4"))
            {
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "video/mp4";
                ctx.Response.ContentLength = I_VIDEO_BYTES;
                if (!HttpMethods.IsHead(ctx.Request.Method))
                    await ctx.Response.Body.WriteAsync(new byte[I_VIDEO_BYTES]);
                return (-1, null);
            }

            if (aParts.Length == 2 && aParts[0] == "latest" && aParts[1].EndsWith(".txt")
                && !aParts[1].StartsWith(".") && !aParts[1].Contains('\\') && !aParts[1].Contains('%'))
            {
                string sFile = Path.Combine(state.sFolder, "latest", aParts[1]);
                if (!File.Exists(sFile)) return (404, "");
                return (200, File.ReadAllText(sFile));
            }

            if (aParts.Length == 5 && aParts[0] == "get_ref" && HttpMethods.IsGet(ctx.Request.Method))
            {
                long lMax = 0;
                lock (state.oLock)
                {
                    if (state.dictRows.TryGetValue(aParts[3], out List<Row> listRows))
                        foreach (Row row in listRows) lMax = Math.Max(lMax, row.ts);
                }
                return (200, "OK " + lMax);
            }

            if (aParts.Length == 2 && aParts[0] == "upload" && HttpMethods.IsPost(ctx.Request.Method))
            {
                if (!ctx.Request.HasFormContentType) return (400, "no form");
                IFormCollection form = await ctx.Request.ReadFormAsync();
                List<Row> listNew = ParseRows(form["data"].ToString());
                if (listNew == null) return (400, "malformed data");
                string sUser = aParts[1];
                lock (state.oLock)
                {
                    if (!state.dictRows.TryGetValue(sUser, out List<Row> listRows))
                        state.dictRows[sUser] = listRows = new List<Row>();
                    listRows.AddRange(listNew);
                    var sb = new StringBuilder();
                    foreach (Row row in listNew)
                        sb.Append(sUser).Append(' ').Append(JsonSerializer.Serialize(row)).Append('\n');
                    File.AppendAllText(Path.Combine(state.sFolder, "uploads.log"), sb.ToString());
                }
                return (200, "OK");
            }

            return (404, "");
        }

        // Parses [{"ts":1700000000,"v":0,"s":1}, ...]; null when malformed.
        static List<Row> ParseRows(string sData)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(sData);
                if (doc.RootElement.ValueKind != JsonValueKind.Array) return null;
                var listRows = new List<Row>();
                foreach (JsonElement el in doc.RootElement.EnumerateArray())
                {
                    if (el.ValueKind != JsonValueKind.Object || !el.TryGetProperty("ts", out JsonElement ts)) return null;
                    listRows.Add(new Row(ts.GetInt64(), Number(el, "v"), Number(el, "s")));
                }
                return listRows;
            }
            catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is FormatException)
            {
                return null;
            }
        }

        static long Number(JsonElement el, string sName) =>
            el.TryGetProperty(sName, out JsonElement val) ? val.GetInt64() : 0;

        class Stopper : IDisposable
        {
            public WebApplication app;
            public void Dispose()
            {
                if (app == null) return;
                app.StopAsync().GetAwaiter().GetResult();
                ((IDisposable)app).Dispose();
                app = null;
            }
        }

        class NoLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
            public Task StopAsync(CancellationToken token) => Task.CompletedTask;
        }
    }
}
