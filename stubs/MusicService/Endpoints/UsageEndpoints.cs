// Part of the stand-in for the music web service: usage data, the user history it receives (gzipped), session
// logs, client logs.
using System.Globalization;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class UsageEndpoints
    {
        /// <summary>A platform's session is logged at most once in this period; a sooner one is refused (429).</summary>
        private static readonly TimeSpan SessionPeriod = TimeSpan.FromMinutes(1);

        private static readonly string[] Severities = { "fatal", "error", "warning" };

        public static void Map(WebApplication app)
        {
            app.MapPost("/users/{userId}/history", History);
            app.MapPut("/users/{userId}/sessions/{platform}/garvato", LogSession);
            app.MapPost("/logs", Logs);
        }

        /// <summary>
        /// POST 2.x/users/{id|-}/history/[?sessionid] with a (gzipped) {"items":[userevent...]}: keeps the events (an event
        /// without a session id gets the query's) and answers 202. The whole batch is rejected (400) when it is not such a list,
        /// or an event has no deviceid, action or datetime, or names a product the catalogue doesn't hold.
        /// </summary>
        private static async Task<IResult> History(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserOf(context);
            if (user == null)
            {
                return Reply.Error(401, "a token of this user is required");
            }

            JsonObject body;
            var stream = ((string)context.Request.Headers.ContentEncoding ?? string.Empty).Contains("gzip", StringComparison.OrdinalIgnoreCase)
                ? new GZipStream(context.Request.Body, CompressionMode.Decompress)
                : context.Request.Body;
            try
            {
                body = await JsonNode.ParseAsync(stream) as JsonObject;
            }
            catch (Exception e) when (e is JsonException || e is InvalidDataException)
            {
                body = null;
            }

            var events = body?["items"] as JsonArray;
            if (events == null || events.Count == 0 || !events.All(e => e is JsonObject item && IsValidEvent(item, catalogue)))
            {
                return Reply.Error(400, "batch rejected");
            }

            var sessionId = context.Query("sessionid");
            lock (user)
            {
                foreach (var userEvent in events)
                {
                    var copy = userEvent.DeepClone();
                    if (sessionId != null && copy["sessionid"] == null)
                    {
                        copy["sessionid"] = sessionId;
                    }

                    user.HistoryEvents.Add(copy);
                }
            }

            return Reply.Status(202);
        }

        private static bool IsValidEvent(JsonObject userEvent, Catalogue catalogue)
        {
            var productId = (string)userEvent["product"]?["id"];
            return (string)userEvent["type"] == "userevent"
                && !string.IsNullOrEmpty((string)userEvent["deviceid"])
                && !string.IsNullOrEmpty((string)userEvent["action"]) && (string)userEvent["action"] != "unknown"
                && DateTime.TryParse((string)userEvent["datetime"], CultureInfo.InvariantCulture, DateTimeStyles.None, out _)
                && (userEvent["product"] == null || (productId != null && (catalogue.Tracks.ContainsKey(productId) || catalogue.Albums.ContainsKey(productId) || catalogue.Artists.ContainsKey(productId))));
        }

        /// <summary>PUT users/{id}/sessions/{platform}/garvato/: 204, or 429 when that platform's session was logged less than SessionPeriod ago.</summary>
        private static IResult LogSession(string userId, string platform, HttpContext context, UserStore users)
        {
            var user = users.UserFor(context, userId);

            var now = DateTime.UtcNow;
            lock (user)
            {
                if (user.SessionsLogged.TryGetValue(platform, out var last) && now - last < SessionPeriod)
                {
                    return Reply.Error(429, "session already logged");
                }

                user.SessionsLogged[platform] = now;
            }

            return Reply.Status(204);
        }

        /// <summary>
        /// POST logs/ {"items":[{"client","instance","severity","category","message","datetime","stack"?,"context"?}]}: keeps each
        /// item and answers 201 {"received": count}; 400 when an item has no client or message, or a severity other than
        /// fatal, error or warning.
        /// </summary>
        private static async Task<IResult> Logs(HttpContext context, UserStore users)
        {
            var items = (await context.ReadJsonAsync())?["items"] as JsonArray;
            if (items == null || !items.All(i => i is JsonObject && !string.IsNullOrEmpty((string)i["client"]) && !string.IsNullOrEmpty((string)i["message"]) && Severities.Contains((string)i["severity"])))
            {
                return Reply.Error(400, "log items rejected");
            }

            foreach (var item in items)
            {
                users.ClientLogs.Enqueue(item.DeepClone());
            }

            return Reply.Of(new JsonObject { ["received"] = items.Count }, 201);
        }
    }
}
