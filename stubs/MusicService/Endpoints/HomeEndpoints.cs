// Part of the stand-in for the music web service: the user's home screen, its items the catalogue's
// mixes, tagged and time-stamped from the user's touches; a timestamp asks only for what changed since.
using System.Globalization;
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class HomeEndpoints
    {
        private const string TimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";

        public static void Map(WebApplication app)
        {
            app.MapGet("/homescreen", (HttpContext context, Catalogue catalogue, UserStore users) => Homescreen(context, catalogue, users.UserOf(context), null));
            app.MapPut("/homescreen", async (HttpContext context, Catalogue catalogue, UserStore users) =>
                Homescreen(context, catalogue, users.UserOf(context), (string)(await context.ReadJsonAsync())?["touched"] ?? string.Empty));
        }

        /// <summary>
        /// GET homescreen?territory&amp;timestamp, PUT homescreen?territory {"touched": item id}: 200 {"timestamp","items"}, the
        /// mixes as "curatedmix" items, those touched first with the tag "recentlyplayed" and the touch time; with a
        /// timestamp only the items newer than it, 304 when there are none. 401 unsigned, 404 for a territory without a
        /// store or an unknown item touched. The reply's timestamp is that of the newest item (the next chain token).
        /// </summary>
        private static IResult Homescreen(HttpContext context, Catalogue catalogue, UserState user, string touched)
        {
            if (user == null)
            {
                return Reply.Error(401, "sign in for the home screen");
            }

            if (ViewsEndpoints.Territory(catalogue, context.Query("territory")?.ToLowerInvariant(), null) == null)
            {
                return Reply.Error(404, "no store found");
            }

            Dictionary<string, DateTime> touches;
            lock (user)
            {
                if (touched != null)
                {
                    if (!catalogue.Mixes.ContainsKey(touched))
                    {
                        return Reply.Error(404, "no home screen item " + touched);
                    }

                    // Whole seconds: the client reads a timestamp back through a JSON date token, which keeps no milliseconds.
                    var now = DateTime.UtcNow;
                    user.HomeTouches[touched] = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
                }

                touches = new Dictionary<string, DateTime>(user.HomeTouches);
            }

            var published = DateTime.Parse((string)catalogue.Root["homepublished"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            var since = DateTime.TryParse(context.Query("timestamp"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var time) ? time : (DateTime?)null;
            var items = catalogue.Mixes.Values
                .Select(m => (Mix: m, Time: touches.TryGetValue((string)m["id"], out var at) ? at : published))
                .OrderByDescending(i => i.Time).ThenByDescending(i => (int?)i.Mix["playscore"] ?? 0)
                .ToList();
            var newest = items.Max(i => i.Time);
            items = items.Where(i => since == null || i.Time > since).ToList();
            if (since != null && items.Count == 0)
            {
                return Reply.Status(304);
            }

            var json = items.Select(i =>
            {
                var item = catalogue.MixJson((string)i.Mix["id"], context.BaseUrl());
                var tag = touches.ContainsKey((string)i.Mix["id"]) ? "RecentlyPlayed" : (bool?)i.Mix["prerelease"] == true ? "Fresh" : ((int?)i.Mix["playscore"] ?? 0) >= 40 ? "Popular" : "Featured";
                item["type"] = "curatedmix";
                item["tag"] = new JsonObject { ["id"] = tag.ToLowerInvariant(), ["name"] = tag };
                item["timestamp"] = i.Time.ToString(TimeFormat, CultureInfo.InvariantCulture);
                return (JsonNode)item;
            });
            return Reply.Of(new JsonObject { ["timestamp"] = newest.ToString(TimeFormat, CultureInfo.InvariantCulture), ["items"] = new JsonArray(json.ToArray()) });
        }
    }
}
