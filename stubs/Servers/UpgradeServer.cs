// Stand-in for the Xamarin Upgrade Service (XUS) and the blob store it hands out: api/Upgrade/{operation}
// (create upgrade, SAS address, process database, progress) and the blob PUT the Azure.Storage.Blobs client
// makes to the SAS address (path-style, as for a storage emulator: /{account}/{container}/{blob}?sig=...).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DalveVel.Servers
{
    internal static class UpgradeServer
    {
        private class Upgrade
        {
            public string Progress = "AwaitingUpload";
            public string Signature;
            public byte[] Blob;
        }

        public class ProcessRequest
        {
            public Guid UpgradeId { get; set; }
            public string Platform { get; set; }
        }

        public static void Map(WebApplication app)
        {
            var upgrades = new Dictionary<Guid, Upgrade>();

            IResult Progress(Guid id, Upgrade upgrade) => Results.Json(new { UpgradeId = id, Progress = upgrade.Progress });

            IResult Unknown() => Results.Json(new { Message = "Upgrade not found" }, statusCode: StatusCodes.Status404NotFound);

            app.MapPost("/api/Upgrade/CreateUpgrade", () =>
            {
                var id = Guid.NewGuid();
                var upgrade = new Upgrade();
                lock (upgrades)
                    upgrades[id] = upgrade;
                return Progress(id, upgrade);
            });

            app.MapGet("/api/Upgrade/GenerateSasUri", (Guid upgradeId, HttpRequest request) =>
            {
                lock (upgrades)
                {
                    if (!upgrades.TryGetValue(upgradeId, out var upgrade))
                        return Unknown();
                    upgrade.Signature = Guid.NewGuid().ToString("N");
                    var expiry = DateTimeOffset.UtcNow.AddMinutes(15).ToString("yyyy-MM-ddTHH:mm:ssZ");
                    return Results.Json($"{request.BaseUrl()}devstoreaccount1/upgrades/{upgradeId}.zip?sv=2021-08-06&sr=b&sp=cw&se={Uri.EscapeDataString(expiry)}&sig={upgrade.Signature}");
                }
            });

            app.MapPut("/devstoreaccount1/upgrades/{blob}", async (string blob, string sig, HttpRequest request, HttpResponse response) =>
            {
                var body = new MemoryStream();
                await request.Body.CopyToAsync(body);
                lock (upgrades)
                {
                    // Only the sig value is compared, and only with the one GenerateSasUri last
                    // handed out. The expiry (se) and permissions (sp) in the address are not
                    // checked, and no x-ms-blob-type header is required. Azure Storage refuses an
                    // expired SAS address with 403 and a Put Blob without x-ms-blob-type with 400.
                    if (!Guid.TryParse(Path.GetFileNameWithoutExtension(blob), out var id) || !upgrades.TryGetValue(id, out var upgrade)
                        || upgrade.Signature == null || upgrade.Signature != sig)
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    upgrade.Blob = body.ToArray();
                }
                response.Headers.ETag = $"\"0x{DateTime.UtcNow.Ticks:X}\"";
                response.Headers.LastModified = DateTimeOffset.UtcNow.ToString("R");
                response.Headers["x-ms-request-id"] = Guid.NewGuid().ToString();
                response.Headers["x-ms-version"] = request.Headers["x-ms-version"].ToString();
                response.Headers["x-ms-request-server-encrypted"] = "false";
                return Results.StatusCode(StatusCodes.Status201Created);
            });

            app.MapPost("/api/Upgrade/ProcessDatabase", (ProcessRequest body) =>
            {
                lock (upgrades)
                {
                    if (!upgrades.TryGetValue(body.UpgradeId, out var upgrade))
                        return Unknown();
                    if (upgrade.Progress != "AwaitingUpload" || upgrade.Blob == null)
                        return Results.Json(new { Message = "Database not uploaded" }, statusCode: StatusCodes.Status400BadRequest);
                    upgrade.Progress = "Processing";
                    // The upload is the zip of the old app's database files; it is read in the background.
                    Task.Run(() =>
                    {
                        string progress;
                        try
                        {
                            using (var zip = new ZipArchive(new MemoryStream(upgrade.Blob)))
                                progress = zip.Entries.Any(e => e.Name.EndsWith(".db") && e.Length > 0) ? "Finished" : "Unknown";
                        }
                        catch (InvalidDataException)
                        {
                            progress = "Unknown";
                        }
                        lock (upgrades)
                            upgrade.Progress = progress;
                    });
                    return Results.Ok();
                }
            });

            app.MapGet("/api/Upgrade/GetProgress", (Guid upgradeId) =>
            {
                lock (upgrades)
                    return upgrades.TryGetValue(upgradeId, out var upgrade) ? Progress(upgradeId, upgrade) : Unknown();
            });
        }
    }
}
