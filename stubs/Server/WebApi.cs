// Stand-in for the game's server: its plain HTTP part — sign-in ("token"), the web API
// ("api/<command type>", JSON in and out) and the downloadable content ("content/...").
using System;
using System.IO;
using System.Threading.Tasks;
using Assets._GarvoVoLibs.Net;
using Assets._GarvoVoLibs.Net.AccessToken;
using ddNet.BaseLogic.ddNetApiCommands.Replys;
using ddNet.Logic.Base.ddNetApiCommands;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class WebApi
    {
        public static void Map(WebApplication app)
        {
            var state = app.Services.GetRequiredService<ServerState>();
            var tokens = app.Services.GetRequiredService<Tokens>();
            var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("GameServer.WebApi");

            // The hub connection needs a valid access token.
            app.Use(async (context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/signalr"))
                {
                    var account = tokens.Validate(context.Request.Headers["Authorization"]);
                    if (account == null || !Known(state, account.Value))
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        return;
                    }
                    context.Items["account"] = account.Value;
                }
                await next();
            });

            // The server's address answers a plain GET: the client's reachability check
            // (InternetReachabilityVerifier) proves the net by reaching it.
            app.MapGet("/", () => "ok");

            app.MapPost("/token", async context =>
            {
                var body = await ReadJson(context);
                var deviceId = body == null ? null : (string)body["DeviceId"];
                if (string.IsNullOrWhiteSpace(deviceId))
                {
                    await Answer(context, StatusCodes.Status400BadRequest, new AccessTokenReply { Error = "DeviceId missing" });
                    return;
                }
                Account account;
                lock (state.Lock)
                {
                    account = state.SignIn(deviceId, (string)body["DeviceType"]);
                }
                log.LogInformation("Device {Device} signed in as {Account}", deviceId, account.Id);
                await Answer(context, StatusCodes.Status200OK, new AccessTokenReply { AccessToken = tokens.Issue(account.Id) });
            });

            app.MapPost("/api/{command}", async context =>
            {
                var command = (string)context.Request.RouteValues["command"];
                var account = tokens.Validate(context.Request.Headers["Authorization"]);
                if (account != null && !Known(state, account.Value))
                {
                    account = null;
                }
                var body = await ReadJson(context);
                if (body == null)
                {
                    await Answer(context, StatusCodes.Status400BadRequest, "no JSON object");
                    return;
                }
                switch (command)
                {
                    case "UploadLogApiCommand":
                        var report = (UploadLogApiCommand)JsonHelper.Deserialize(body, typeof(UploadLogApiCommand));
                        lock (state.Lock)
                        {
                            state.BugReports.Add(report);
                        }
                        log.LogInformation("Bug report from {Account}: {Text}", account, report.BugReport);
                        await Answer(context, StatusCodes.Status200OK, new EmptyApiReply());
                        return;
                    case "MergeKeySetRequestCommand":
                        if (account == null)
                        {
                            await Answer(context, StatusCodes.Status401Unauthorized, "sign in first");
                            return;
                        }
                        string key;
                        lock (state.Lock)
                        {
                            var owner = state.Accounts[account.Value];
                            key = owner.MergeKey ?? (owner.MergeKey = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant());
                        }
                        await Answer(context, StatusCodes.Status200OK, new MergeKeySetReply { MergeKey = key });
                        return;
                    default:
                        if (command.EndsWith("Event", StringComparison.Ordinal))
                        {
                            // Analytics events are kept as they came.
                            lock (state.Lock)
                            {
                                state.Events.Add(new System.Collections.Generic.KeyValuePair<string, JObject>(command, body));
                            }
                            await Answer(context, StatusCodes.Status200OK, new EmptyApiReply());
                            return;
                        }
                        await Answer(context, StatusCodes.Status404NotFound, "unknown command " + command);
                        return;
                }
            });

            app.MapGet("/content/{**path}", async context =>
            {
                var path = (string)context.Request.RouteValues["path"] ?? string.Empty;
                var root = Path.GetFullPath(state.ContentFolder);
                var file = Path.GetFullPath(Path.Combine(root, path));
                if (!file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
                context.Response.ContentType = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "application/octet-stream";
                await context.Response.SendFileAsync(file);
            });
        }

        private static bool Known(ServerState state, Guid account)
        {
            lock (state.Lock)
            {
                return state.Accounts.ContainsKey(account);
            }
        }

        private static async Task<JObject> ReadJson(HttpContext context)
        {
            using (var reader = new StreamReader(context.Request.Body))
            {
                var text = await reader.ReadToEndAsync();
                try
                {
                    return JObject.Parse(text);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private static Task Answer(HttpContext context, int status, object answer)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(JsonHelper.Serialize(answer));
        }
    }
}
