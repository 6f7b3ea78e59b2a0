// Stand-in for the Data Management Service (DMS): POST api/DataSync with the user's access token (Bearer).
// Keeps each user's test, symptom, device and cycle-setup records by RecordId, each with the transaction
// number (STN) it was last written at, and answers with the records changed since the client's LastSyncSTN.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DalveVel.Servers
{
    internal class UserData
    {
        public int Stn;
        public readonly Dictionary<string, Dictionary<string, (int Stn, JsonObject Record)>> Kinds = DataServer.Kinds.ToDictionary(k => k, k => new Dictionary<string, (int, JsonObject)>());
    }

    internal static class DataServer
    {
        public static readonly string[] Kinds = { "TestRecords", "SymptomRecords", "DeviceRecords", "CycleSetupRecords" };

        public static void Map(WebApplication app, AccountStore store)
        {
            app.MapPost("/api/DataSync", (JsonObject body, HttpRequest request) =>
            {
                var auth = request.Headers.Authorization.ToString();
                var token = auth.StartsWith("Bearer ") ? auth.Substring(7) : null;
                lock (store.Lock)
                {
                    if (token == null || !store.AccessTokens.TryGetValue(token, out var userId))
                        return Results.Json(new { Message = "Access token expired" }, statusCode: StatusCodes.Status401Unauthorized);
                    if (body["UserId"]?.GetValue<Guid>() != userId || store.Accounts.All(a => a.UserId != userId))
                        return Results.Json(new { Result = "Failed", Reason = "UserNotFound" });
                    if (!store.Data.TryGetValue(userId, out var data))
                        store.Data[userId] = data = new UserData();

                    var lastSyncStn = body["LastSyncSTN"]?.GetValue<int?>() ?? 0;
                    var written = new HashSet<string>();
                    foreach (var kind in Kinds)
                    {
                        foreach (var record in (body[kind] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        {
                            var id = record["RecordId"]?.GetValue<string>();
                            if (id == null)
                                continue;
                            // An older copy of a record does not overwrite a newer one.
                            if (data.Kinds[kind].TryGetValue(id, out var known) && Modified(known.Record) > Modified(record))
                                continue;
                            data.Kinds[kind][id] = (++data.Stn, (JsonObject)record.DeepClone());
                            written.Add(kind + id);
                        }
                    }

                    var answer = new JsonObject();
                    foreach (var kind in Kinds)
                        answer[kind] = new JsonArray(data.Kinds[kind].Where(r => r.Value.Stn > lastSyncStn && !written.Contains(kind + r.Key))
                            .OrderBy(r => r.Value.Stn).Select(r => (JsonNode)r.Value.Record.DeepClone()).ToArray());
                    answer["UserId"] = userId.ToString();
                    answer["LastSyncSTN"] = data.Stn;
                    answer["Result"] = "OK";
                    return Results.Json(answer);
                }
            });
        }

        private static DateTimeOffset Modified(JsonObject record) =>
            DateTimeOffset.TryParse(record["Modified"]?.ToString(), out var modified) ? modified : DateTimeOffset.MinValue;
    }
}
