// Stand-in for the breached-password range API (GET range/{first 5 hex of SHA-1}): answers "SUFFIX:COUNT"
// lines for the SHA-1 hashes it was given at start ("HASH" or "HASH:COUNT").
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DalveVel.Servers
{
    internal static class PwnedRangeServer
    {
        public static void Map(WebApplication app, IEnumerable<string> hashes)
        {
            var counts = new Dictionary<string, int>();
            foreach (var line in hashes.Select(h => h.Trim()).Where(h => h.Length >= 40))
            {
                var parts = line.Split(':');
                counts[parts[0].ToUpperInvariant()] = parts.Length > 1 && int.TryParse(parts[1], out var count) ? count : 1;
            }
            app.MapGet("/range/{prefix}", (string prefix) =>
            {
                prefix = prefix.ToUpperInvariant();
                if (prefix.Length != 5 || !prefix.All(Uri.IsHexDigit))
                    return Results.BadRequest("The hash prefix was not in a valid format");
                var lines = counts.Where(c => c.Key.StartsWith(prefix)).Select(c => $"{c.Key.Substring(5)}:{c.Value}");
                return Results.Text(string.Join("\r\n", lines), "text/plain");
            });
        }
    }
}
