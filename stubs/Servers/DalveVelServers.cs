// Stand-in for the app's servers: starts account, data, upgrade, breached-password and web-page servers
// in one ASP.NET Core app on 127.0.0.1 (usable in-process by tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DalveVel.Servers
{
    public static class DalveVelServers
    {
        /// <summary>
        /// Starts the servers on 127.0.0.1:port (0 picks a free port). breachedHashes: SHA-1 hex hashes
        /// ("HASH" or "HASH:COUNT"); mail: where the mails are written (the console by default).
        /// </summary>
        public static WebApplication Start(int port, IEnumerable<string> breachedHashes = null, TextWriter mail = null)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();

            var store = new AccountStore(mail ?? Console.Out);
            app.Use(async (context, next) =>
            {
                if (context.Request.Path.StartsWithSegments("/api") && RequestSignature.Check(context.Request) is string failure)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    await context.Response.WriteAsJsonAsync(new { Message = failure });
                    return;
                }
                await next();
            });
            AccountServer.Map(app, store);
            DataServer.Map(app, store);
            UpgradeServer.Map(app);
            PwnedRangeServer.Map(app, breachedHashes ?? Enumerable.Empty<string>());
            WebPages.Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>The address the servers answer on, ending with "/".</summary>
        public static string BaseUrl(this WebApplication app) => app.Urls.First().TrimEnd('/') + "/";

        internal static string BaseUrl(this HttpRequest request) => $"{request.Scheme}://{request.Host}/";
    }
}
